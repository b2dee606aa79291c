/*
 * Loads a single asset, as a coroutine, from a bundle file in the application data folder and
 * stores it in Obj. Obj stays null if the download fails. Callers yield on LoadBundle and then
 * read Obj.
 */
using System;
using System.Collections;
using UnityEngine;

public class AssetBundleLoader
{
	private const string ServerUrl = "https://assets.example/bundles/";
	public UnityEngine.Object Obj;

	public IEnumerator LoadBundle<T>(int version, string assetName, string fileName) where T : UnityEngine.Object
	{
		this.Obj = null;
		string url = string.Empty;
		if (!Application.isWebPlayer)
		{
			url = "file://";
		}
		url += Application.dataPath + "/" + fileName + ".unity3d";
		WWW download;
		
		// With caching on, it waits until the cache is ready and passes version, so a bundle
		// already cached at that version is not downloaded again.
		if (Caching.enabled)
		{
			while (!Caching.ready)
			{
				yield return null;
			}

			download = WWW.LoadFromCacheOrDownload(url, version);
		}
		else
		{
			download = new WWW(url);
		}

		yield return download;
		if (download.error != null)
		{
			download.Dispose();
		}
		else
		{
			AssetBundle bundle = download.assetBundle;
			download.Dispose();
			download = null;
			
			// An empty assetName returns the bundle's main asset; otherwise the named asset of
			// type T is loaded.
			if (string.IsNullOrEmpty(assetName))
			{
				this.Obj = bundle.mainAsset;
			}
			else
			{
				AssetBundleRequest request = bundle.LoadAsync(assetName, typeof(T));
				yield return request;
				this.Obj = request.asset;
			}

			// Unload(false) frees the bundle but keeps assets already loaded from it, such as Obj.
			bundle.Unload(false);
		}
	}
}
