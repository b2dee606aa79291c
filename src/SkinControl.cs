/*
 * Chooses and applies the ostrich skin texture once, at Awake. A saved oSkin index other than 0 or
 * 99 is kept only if its achievement (48 plus the index) is achieved; negative values pass
 * unchecked. The chosen texture replaces _MainTex on the first transform, searched depth-first,
 * whose name contains the given bone name, on each of its materials whose name contains
 * ToonOstrich.
 */
using System;
using UnityEngine;

public class SkinControl : MonoBehaviour
{
	public GUIContent[] SkinsMap;
	
	private SteamManager steamManager;

	public SkinControl()
	{
	}

	private void Awake()
	{
		this.steamManager = UnityEngine.Object.FindObjectOfType(typeof(SteamManager)) as SteamManager;
		int skinIndex = PlayerPrefs.GetInt("oSkin", 0);
		// For example, oSkin 2 survives only with achievement 50, and otherwise falls back to skin
		// 0.
		if (skinIndex > 0 && skinIndex != 99 && !this.steamManager.IsAchieved((SteamManager.Achievement)(48 + skinIndex)))
		{
			skinIndex = 0;
		}
		Texture image = null;
		// A negative index uses the current subscribed Workshop skin when its slot is in range and
		// has a texture. Indices 0 to 10 use SkinsMap, and everything else uses
		// defaultWorkshopTexture: 99, 11 and up, or a negative index without a usable item.
		if (skinIndex < 0 && this.steamManager.UgcCurrentSkinIndex >= 0 && this.steamManager.UgcCurrentSkinIndex < this.steamManager.ugcSubscribedItems.Length && this.steamManager.ugcSubscribedItems[this.steamManager.UgcCurrentSkinIndex] != null && this.steamManager.ugcSubscribedItems[this.steamManager.UgcCurrentSkinIndex].skinTexture != null)
		{
			image = this.steamManager.ugcSubscribedItems[this.steamManager.UgcCurrentSkinIndex].skinTexture;
		}
		else if (skinIndex < 11 && skinIndex >= 0)
		{
			image = this.SkinsMap[skinIndex].image;
		}
		else
        {
			image = this.steamManager.defaultWorkshopTexture;
		}
		// A null texture leaves the materials as they are.
		if (image != null)
		{
			Transform skinBone = this.SearchHierarchyForBone(base.gameObject.transform, "_duToonOstrich_25176");
			Material[] materials = skinBone.gameObject.renderer.materials;
			for (int i = 0; i < materials.Length; i++)
			{
				Material material = materials[i];
				if (material.name.Contains("ToonOstrich"))
				{
					material.SetTexture("_MainTex", image);
				}
			}
		}
	}

	public Transform SearchHierarchyForBone(Transform current, string name)
	{
		if (current.name.Contains(name))
		{
			return current;
		}
		for (int i = 0; i < current.childCount; i++)
		{
			Transform found = this.SearchHierarchyForBone(current.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
