// Stand-in for UnityEngine: WWW (reads file:// URLs and plain paths for real; no network) and the asset-bundle types.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		readonly byte[] data;

		public WWW(string url) : this(url, false) { }
		WWW(string url, bool wantBundle)
		{
			this.url = url;
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7))
				: url.Contains("://") ? null : url;
			if (path != null && OperatingSystem.IsWindows() && path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
			if (path == null) error = "Could not resolve host: no network";
			else if (!File.Exists(path)) error = "Couldn't open file " + path;
			else if (wantBundle) error = "Failed to decompress data for the AssetBundle '" + url + "'.";
			else data = File.ReadAllBytes(path);
		}

		/// <summary>
		/// Never yields a bundle: any existing file sets error, and assetBundle is always null.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, true); }

		public string url { get; }
		public string error { get; }
		/// <summary>
		/// Always true because the file is read in the constructor; Unity's WWW finishes later, in
		/// the background.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				LoadImageIntoTexture(tex);
				return tex;
			}
		}
		public AssetBundle assetBundle { get { return null; } }
		public void LoadImageIntoTexture(Texture2D tex) { if (data != null) tex.LoadImage(data); }
		public void Dispose() { }
	}

	public sealed class AssetBundle : Object
	{
		public Object mainAsset { get { return null; } }
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get { return null; } }
	}
}
