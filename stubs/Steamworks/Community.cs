// Stand-in for Steamworks.NET: friends and avatars, the overlay (recorded only), workshop items and screenshots.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace Steamworks
{
	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			SteamStandIn.Need();
			return SteamStandIn.Persona;
		}

		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			SteamStandIn.Need();
			return SteamStandIn.NameOf(steamIDFriend.m_SteamID);
		}

		public static int GetMediumFriendAvatar(CSteamID steamIDFriend)
		{
			SteamStandIn.Need();
			// Always gives a 64x64 image at once, a square tinted from the ID. Steam can instead
			// return 0 when there is no avatar, or -1 while it loads and then post
			// AvatarImageLoaded_t.
			return SteamUtils.AvatarOf(steamIDFriend.m_SteamID);
		}

		public static void ActivateGameOverlayToWebPage(string pchURL)
		{
			SteamStandIn.Need();
			SteamStandIn.LastOverlay = pchURL;
			SteamStandIn.Print("Steam overlay: " + pchURL);
		}
	}

	public static class SteamUtils
	{
		const int AvatarSize = 64;
		static readonly List<byte[]> images = new List<byte[]>();
		static readonly Dictionary<ulong, int> avatars = new Dictionary<ulong, int>();

		internal static void ResetImages()
		{
			images.Clear();
			avatars.Clear();
		}

		internal static int AvatarOf(ulong user)
		{
			int handle;
			if (avatars.TryGetValue(user, out handle)) return handle;
			byte r = (byte)(64 + user % 192), g = (byte)(64 + (user >> 8) % 192), b = (byte)(64 + (user >> 16) % 192);
			byte[] rgba = new byte[AvatarSize * AvatarSize * 4];
			for (int i = 0; i < AvatarSize * AvatarSize; i++)
			{
				bool border = i % AvatarSize < 4 || i % AvatarSize >= AvatarSize - 4 || i / AvatarSize < 4 || i / AvatarSize >= AvatarSize - 4;
				rgba[i * 4] = border ? (byte)(r / 2) : r;
				rgba[i * 4 + 1] = border ? (byte)(g / 2) : g;
				rgba[i * 4 + 2] = border ? (byte)(b / 2) : b;
				rgba[i * 4 + 3] = 255;
			}
			images.Add(rgba);
			handle = images.Count;
			avatars[user] = handle;
			return handle;
		}

		public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
		{
			SteamStandIn.Need();
			bool ok = iImage > 0 && iImage <= images.Count;
			pnWidth = ok ? (uint)AvatarSize : 0;
			pnHeight = pnWidth;
			return ok;
		}

		public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
		{
			SteamStandIn.Need();
			if (iImage <= 0 || iImage > images.Count || pubDest == null) return false;
			byte[] src = images[iImage - 1];
			if (nDestBufferSize < src.Length || pubDest.Length < src.Length) return false;
			Array.Copy(src, pubDest, src.Length);
			return true;
		}
	}

	public static class SteamUGC
	{
		class Update
		{
			public ulong Item;
			public string Title, Description, Content, Preview;
			public int Visibility = -1;
			public List<string> Tags;
		}

		static readonly Dictionary<ulong, Update> updates = new Dictionary<ulong, Update>();
		static ulong nextUpdate;

		internal static void ResetUpdates() { updates.Clear(); }

		/// <summary>
		/// eFileType is ignored here, while Steam creates an item of that type.
		/// </summary>
		public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
		{
			SteamStandIn.Need();
			CreateItemResult_t r = new CreateItemResult_t();
			if (nConsumerAppId.m_AppId != SteamStandIn.AppId)
			{
				r.m_eResult = EResult.k_EResultInvalidParam;
				return CallResult<CreateItemResult_t>.Post(r);
			}
			ItemData item = new ItemData();
			item.Id = 100000000UL + ++SteamStandIn.Data.NextItem;
			item.Owner = SteamStandIn.User;
			SteamStandIn.Data.Items.Add(item);
			SteamStandIn.Save();
			r.m_eResult = EResult.k_EResultOK;
			r.m_nPublishedFileId = new PublishedFileId_t(item.Id);
			return CallResult<CreateItemResult_t>.Post(r);
		}

		public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
		{
			SteamStandIn.Need();
			ItemData item = Item(nPublishedFileID);
			if (nConsumerAppId.m_AppId != SteamStandIn.AppId || item == null || item.Owner != SteamStandIn.User)
				return new UGCUpdateHandle_t(ulong.MaxValue);
			Update u = new Update();
			u.Item = item.Id;
			updates[++nextUpdate] = u;
			return new UGCUpdateHandle_t(nextUpdate);
		}

		public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) { return Edit(handle, u => u.Title = pchTitle); }
		public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) { return Edit(handle, u => u.Description = pchDescription); }
		public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) { return Edit(handle, u => u.Visibility = (int)eVisibility); }
		public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) { return Edit(updateHandle, u => u.Tags = new List<string>(pTags)); }
		public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) { return Edit(handle, u => u.Content = pszContentFolder); }
		public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) { return Edit(handle, u => u.Preview = pszPreviewFile); }

		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
		{
			SteamStandIn.Need();
			SubmitItemUpdateResult_t r = new SubmitItemUpdateResult_t();
			Update u;
			if (!updates.TryGetValue(handle.m_UGCUpdateHandle, out u))
			{
				r.m_eResult = EResult.k_EResultInvalidParam;
				return CallResult<SubmitItemUpdateResult_t>.Post(r);
			}
			updates.Remove(handle.m_UGCUpdateHandle);
			bool contentOk = u.Content == null || Directory.Exists(u.Content) || File.Exists(u.Content);
			if (!contentOk || (u.Preview != null && !File.Exists(u.Preview)))
			{
				r.m_eResult = EResult.k_EResultFileNotFound;
				return CallResult<SubmitItemUpdateResult_t>.Post(r);
			}
			ItemData item = Item(new PublishedFileId_t(u.Item));
			string dir = Path.Combine(SteamStandIn.DataPath, "steam_workshop", item.Id.ToString());
			if (u.Content != null)
			{
				string content = Path.Combine(dir, "content");
				if (Directory.Exists(content)) Directory.Delete(content, true);
				Directory.CreateDirectory(content);
				if (File.Exists(u.Content)) File.Copy(u.Content, Path.Combine(content, Path.GetFileName(u.Content)));
				else CopyFolder(u.Content, content);
				item.Folder = content;
				item.Size = (ulong)new DirectoryInfo(content).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
			}
			if (u.Preview != null)
			{
				Directory.CreateDirectory(dir);
				item.Preview = Path.Combine(dir, "preview" + Path.GetExtension(u.Preview));
				File.Copy(u.Preview, item.Preview, true);
			}
			if (u.Title != null) item.Title = u.Title;
			if (u.Description != null) item.Description = u.Description;
			if (u.Visibility >= 0) item.Visibility = u.Visibility;
			if (u.Tags != null) item.Tags = u.Tags;
			item.Updated = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			SteamStandIn.Save();
			r.m_eResult = EResult.k_EResultOK;
			if (u.Content != null)
			{
				ItemInstalled_t installed = new ItemInstalled_t();
				installed.m_nPublishedFileId = new PublishedFileId_t(item.Id);
				Callback<ItemInstalled_t>.Post(installed);
			}
			return CallResult<SubmitItemUpdateResult_t>.Post(r);
		}

		/// <summary>
		/// Counts the items this user made as subscribed. Steam counts the user's subscriptions,
		/// which need not be the user's own items.
		/// </summary>
		public static uint GetNumSubscribedItems()
		{
			SteamStandIn.Need();
			return (uint)SteamStandIn.Data.Items.Count(i => i.Owner == SteamStandIn.User);
		}

		public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
		{
			SteamStandIn.Need();
			uint n = 0;
			foreach (ItemData i in SteamStandIn.Data.Items)
			{
				if (i.Owner != SteamStandIn.User) continue;
				if (n >= cMaxEntries || n >= pvecPublishedFileID.Length) break;
				pvecPublishedFileID[n++] = new PublishedFileId_t(i.Id);
			}
			return n;
		}

		public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
		{
			SteamStandIn.Need();
			ItemData item = Item(nPublishedFileID);
			bool ok = item != null && item.Folder != null && Directory.Exists(item.Folder) && item.Folder.Length < cchFolderSize;
			punSizeOnDisk = ok ? item.Size : 0;
			pchFolder = ok ? item.Folder : null;
			punTimeStamp = ok ? item.Updated : 0;
			return ok;
		}

		static ItemData Item(PublishedFileId_t id)
		{
			return SteamStandIn.Data.Items.FirstOrDefault(i => i.Id == id.m_PublishedFileId);
		}

		static bool Edit(UGCUpdateHandle_t handle, Action<Update> edit)
		{
			SteamStandIn.Need();
			Update u;
			if (!updates.TryGetValue(handle.m_UGCUpdateHandle, out u)) return false;
			edit(u);
			return true;
		}

		static void CopyFolder(string from, string to)
		{
			foreach (string d in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
				Directory.CreateDirectory(Path.Combine(to, Path.GetRelativePath(from, d)));
			foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
				File.Copy(f, Path.Combine(to, Path.GetRelativePath(from, f)));
		}
	}

	public static class SteamScreenshots
	{
		public static ScreenshotHandle WriteScreenshot(byte[] pubRGB, uint cubRGB, int nWidth, int nHeight)
		{
			SteamStandIn.Need();
			if (pubRGB == null || nWidth <= 0 || nHeight <= 0 || cubRGB < (uint)(nWidth * nHeight * 3) || pubRGB.Length < cubRGB)
				return new ScreenshotHandle(0);
			uint n = ++SteamStandIn.Data.Screenshots;
			string dir = Path.Combine(SteamStandIn.DataPath, "steam_screenshots");
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, n + ".png");
			using (FileStream fs = File.Create(path))
				new ImageWriter().WritePng(pubRGB, nWidth, nHeight, ColorComponents.RedGreenBlue, fs);
			SteamStandIn.Save();
			SteamStandIn.Print("Steam screenshot saved: " + path);
			return new ScreenshotHandle(n);
		}
	}
}
