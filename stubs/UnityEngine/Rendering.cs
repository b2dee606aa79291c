// Stand-in for UnityEngine: renderers, materials, meshes, terrain and render/quality/lightmap settings (state only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		internal Renderer instanceOf;

		public Material() { name = "Default-Material"; }
		public Material(Material source)
		{
			name = source.name;
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
			mainTextureOffset = source.mainTextureOffset;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
	}

	public class Renderer : Component
	{
		Material[] shared;

		public bool enabled { get; set; } = true;

		public Material[] sharedMaterials
		{
			get
			{
				if (shared == null) shared = new[] { new Material() };
				return (Material[])shared.Clone();
			}
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
		public Material sharedMaterial
		{
			get { Material[] m = sharedMaterials; return m.Length > 0 ? m[0] : null; }
			set { Material[] m = sharedMaterials; if (m.Length == 0) m = new Material[1]; m[0] = value; shared = m; }
		}
		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				Material[] m = sharedMaterials;
				for (int i = 0; i < m.Length; i++)
					if (m[i] != null && m[i].instanceOf != this)
					{
						m[i] = new Material(m[i]) { instanceOf = this };
						m[i].name += " (Instance)";
					}
				shared = (Material[])m.Clone();
				return m;
			}
			set { sharedMaterials = value; }
		}
		/// <summary>
		/// Centred on the transform with the lossy scale as its size, as though every mesh were a
		/// unit cube; Unity uses the mesh's actual world bounds.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public sealed class MeshRenderer : Renderer { }
	public sealed class SkinnedMeshRenderer : Renderer { }

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];

		/// <summary>
		/// Only vertices are combined and mergeSubMeshes is ignored; Unity also combines triangles
		/// and the other vertex data.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var all = new List<Vector3>();
			foreach (CombineInstance ci in combine)
				if (ci.mesh != null)
					foreach (Vector3 v in ci.mesh.vertices) all.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
			vertices = all.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		Mesh own;

		public Mesh sharedMesh { get; set; }
		public Mesh mesh
		{
			get
			{
				if (own != null && ReferenceEquals(own, sharedMesh)) return own;
				own = new Mesh { name = sharedMesh != null ? sharedMesh.name + " Instance" : "" };
				if (sharedMesh != null) own.vertices = (Vector3[])sharedMesh.vertices.Clone();
				sharedMesh = own;
				return own;
			}
			set { sharedMesh = value; own = value; }
		}
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public sealed class LightmapData { }

	public sealed class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	public sealed class RenderSettings
	{
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity { get; set; } = 0.01f;
	}

	public sealed class QualitySettings
	{
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = levelNames.Length - 1;

		public static string[] names { get { return (string[])levelNames.Clone(); } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, levelNames.Length - 1); }

		internal static void Reset() { level = levelNames.Length - 1; }
	}

	public sealed class Terrain : Behaviour
	{
		public static Terrain activeTerrain
		{
			get
			{
				// The loaded scene's own terrain comes before one kept from an earlier scene.
				Terrain found = null;
				foreach (Object o in FindObjectsOfType(typeof(Terrain)))
				{
					Terrain t = (Terrain)o;
					if (t.enabled && t.gameObject.activeInHierarchy) found = t;
				}
				return found;
			}
		}

		// The terrain is flat, its top at the object's height (as TerrainCollider's bounds).
		public float SampleHeight(Vector3 worldPosition) { return transform.position.y; }
	}
}
