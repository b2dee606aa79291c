/*
 * Merges the meshes of active static children into one new child mesh per material, cutting the
 * number of renderers. The first pass collects the materials used by qualifying renderers. The
 * second pass groups each qualifying mesh under its renderer's first material, with a matrix
 * expressed in this object's space, and hides the original renderer. Then one "Combined mesh"
 * child is built per material.
 */
using UnityEngine;
using System.Collections.Generic;

// Combines the meshes of active static children into one mesh per material.

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{
	void Start ()
	{
		// The world-to-local matrix times each child's local-to-world matrix puts the child's
		// vertices into this object's space. That matches the combined child, which sits at
		// identity local position, rotation and scale.
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Dictionary<Material, List<CombineInstance>> combineInstanceArrays = new Dictionary<Material, List<CombineInstance>>();
 
		MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
		foreach ( MeshRenderer meshRenderer in meshRenderers ) {

			if(!meshRenderer.gameObject.isStatic || !meshRenderer.gameObject.activeSelf) continue;
			// Every material on a renderer becomes a key, but meshes are filed only under the
			// renderer's first shared material.
			foreach( Material material in meshRenderer.sharedMaterials ){
				if(material!=null && !combineInstanceArrays.ContainsKey(material)){
					combineInstanceArrays.Add(material, new List<CombineInstance>());
				}
			}
		}
		
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		foreach ( MeshFilter meshFilter in meshFilters )
		{
			if(meshFilter.sharedMesh == null || !meshFilter.gameObject.isStatic || !meshFilter.gameObject.activeSelf || meshFilter.renderer == null || meshFilter.renderer.sharedMaterial == null) continue;
			
			CombineInstance combineInstance = new CombineInstance();
			combineInstance.mesh = meshFilter.sharedMesh;
			combineInstance.transform = myTransform * meshFilter.transform.localToWorldMatrix;
			// The key already exists, because this renderer passed the same static, active and
			// non-null material checks in the first pass.
			combineInstanceArrays[meshFilter.renderer.sharedMaterial].Add(combineInstance);
			// The original is hidden so it is not drawn twice on top of the combined copy.
			meshFilter.renderer.enabled = false;
		}
		foreach(Material material in combineInstanceArrays.Keys)
		{
			GameObject go = new GameObject("Combined mesh");
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			MeshFilter filter = go.AddComponent<MeshFilter>();
			// With both flags true, all instances merge into one submesh with their matrices
			// applied.
			filter.mesh.CombineMeshes(combineInstanceArrays[material].ToArray(), true, true);
			MeshRenderer combinedMeshRenderer = go.AddComponent<MeshRenderer>();
			combinedMeshRenderer.material = material;
		}
	}
}
