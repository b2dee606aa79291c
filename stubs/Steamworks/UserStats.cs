// Stand-in for Steamworks.NET: the signed-in user, user stats, achievements and leaderboards.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
	public static class SteamUser
	{
		public static CSteamID GetSteamID()
		{
			SteamStandIn.Need();
			return new CSteamID(SteamStandIn.User);
		}
	}

	public static class SteamUserStats
	{
		static readonly Dictionary<ulong, List<LeaderboardEntry_t>> downloads = new Dictionary<ulong, List<LeaderboardEntry_t>>();
		static readonly Dictionary<ulong, List<int[]>> downloadDetails = new Dictionary<ulong, List<int[]>>();
		static ulong nextDownload;

		internal static void ResetDownloads()
		{
			downloads.Clear();
			downloadDetails.Clear();
		}

		public static bool RequestCurrentStats()
		{
			SteamStandIn.Need();
			ulong user = SteamStandIn.User;
			SteamStandIn.Queue(delegate {
				SteamStandIn.Current = SteamStandIn.Clone(SteamStandIn.StoredUser(user));
			});
			UserStatsReceived_t r = new UserStatsReceived_t();
			r.m_eResult = EResult.k_EResultOK;
			Callback<UserStatsReceived_t>.Post(r);
			return true;
		}

		/// <summary>
		/// A stat that was never set returns false here, while Steamworks returns true and the
		/// default value for any stat defined for the app.
		/// </summary>
		public static bool GetStat(string pchName, out int pData)
		{
			SteamStandIn.Need();
			pData = 0;
			return SteamStandIn.Current != null && SteamStandIn.Current.Ints.TryGetValue(pchName, out pData);
		}

		public static bool SetStat(string pchName, int nData)
		{
			SteamStandIn.Need();
			if (SteamStandIn.Current == null) return false;
			SteamStandIn.Current.Ints[pchName] = nData;
			return true;
		}

		/// <summary>
		/// Returns true whenever stats are loaded, even for an unknown name, which reads as not
		/// achieved; Steamworks returns false for a name the app does not define.
		/// </summary>
		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			SteamStandIn.Need();
			pbAchieved = SteamStandIn.Current != null && SteamStandIn.Current.Achievements.ContainsKey(pchName);
			return SteamStandIn.Current != null;
		}

		/// <summary>
		/// Accepts any name and records it, while Steamworks returns false for an achievement the
		/// app does not define.
		/// </summary>
		public static bool SetAchievement(string pchName)
		{
			SteamStandIn.Need();
			if (SteamStandIn.Current == null) return false;
			if (!SteamStandIn.Current.Achievements.ContainsKey(pchName))
				SteamStandIn.Current.Achievements[pchName] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			return true;
		}

		public static bool StoreStats()
		{
			SteamStandIn.Need();
			if (SteamStandIn.Current == null) return false;
			SteamStandIn.Data.Users[SteamStandIn.User.ToString()] = SteamStandIn.Clone(SteamStandIn.Current);
			SteamStandIn.Save();
			UserStatsStored_t r = new UserStatsStored_t();
			r.m_eResult = EResult.k_EResultOK;
			Callback<UserStatsStored_t>.Post(r);
			return true;
		}

		public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
		{
			SteamStandIn.Need();
			LeaderboardFindResult_t r = new LeaderboardFindResult_t();
			BoardData b;
			if (string.IsNullOrEmpty(pchLeaderboardName) || eLeaderboardSortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodNone)
				return CallResult<LeaderboardFindResult_t>.Post(r);
			if (!SteamStandIn.Data.Boards.TryGetValue(pchLeaderboardName, out b))
			{
				b = new BoardData();
				b.Id = ++SteamStandIn.Data.NextBoard;
				b.Sort = (int)eLeaderboardSortMethod;
				SteamStandIn.Data.Boards[pchLeaderboardName] = b;
				SteamStandIn.Save();
			}
			r.m_hSteamLeaderboard = new SteamLeaderboard_t(b.Id);
			r.m_bLeaderboardFound = 1;
			return CallResult<LeaderboardFindResult_t>.Post(r);
		}

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			SteamStandIn.Need();
			LeaderboardScoreUploaded_t r = new LeaderboardScoreUploaded_t();
			BoardData b = Board(hSteamLeaderboard);
			if (b == null) return CallResult<LeaderboardScoreUploaded_t>.Post(r);
			ulong user = SteamStandIn.User;
			EntryData e = b.Entries.FirstOrDefault(x => x.User == user);
			bool better = e == null || (b.Sort == (int)ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? nScore < e.Score : nScore > e.Score);
			if (eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate || better)
			{
				if (e == null)
				{
					e = new EntryData();
					e.User = user;
					b.Entries.Add(e);
				}
				int n = pScoreDetails == null ? 0 : Math.Min(Math.Min(cScoreDetailsCount, pScoreDetails.Length), 64);
				e.Score = nScore;
				e.Details = pScoreDetails == null ? new int[0] : pScoreDetails.Take(n).ToArray();
				e.Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				SteamStandIn.Save();
			}
			r.m_bSuccess = 1;
			r.m_nGlobalRankNew = Ranked(b).IndexOf(e) + 1;
			return CallResult<LeaderboardScoreUploaded_t>.Post(r);
		}

		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			SteamStandIn.Need();
			LeaderboardScoresDownloaded_t r = new LeaderboardScoresDownloaded_t();
			r.m_hSteamLeaderboard = hSteamLeaderboard;
			BoardData b = Board(hSteamLeaderboard);
			if (b == null) return CallResult<LeaderboardScoresDownloaded_t>.Post(r);
			List<EntryData> ranked = Ranked(b);
			int first = 1, last = 0;
			if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal)
			{
				first = Math.Max(1, nRangeStart);
				last = Math.Min(ranked.Count, nRangeEnd);
			}
			else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
			{
				int own = ranked.FindIndex(x => x.User == SteamStandIn.User) + 1;
				if (own > 0)
				{
					first = Math.Max(1, own + nRangeStart);
					last = Math.Min(ranked.Count, own + nRangeEnd);
				}
			}
			List<LeaderboardEntry_t> list = new List<LeaderboardEntry_t>();
			List<int[]> details = new List<int[]>();
			for (int i = 0; i < ranked.Count; i++)
			{
				EntryData e = ranked[i];
				bool take = eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends
					? e.User == SteamStandIn.User || SteamStandIn.Friends.ContainsKey(e.User)
					: i + 1 >= first && i + 1 <= last;
				if (!take) continue;
				LeaderboardEntry_t le = new LeaderboardEntry_t();
				le.m_steamIDUser = new CSteamID(e.User);
				le.m_nGlobalRank = i + 1;
				le.m_nScore = e.Score;
				list.Add(le);
				details.Add(e.Details);
			}
			ulong h = ++nextDownload;
			downloads[h] = list;
			downloadDetails[h] = details;
			r.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(h);
			r.m_cEntryCount = list.Count;
			return CallResult<LeaderboardScoresDownloaded_t>.Post(r);
		}

		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			SteamStandIn.Need();
			pLeaderboardEntry = new LeaderboardEntry_t();
			List<LeaderboardEntry_t> list;
			if (!downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out list) || index < 0 || index >= list.Count) return false;
			pLeaderboardEntry = list[index];
			int[] d = downloadDetails[hSteamLeaderboardEntries.m_SteamLeaderboardEntries][index];
			if (pDetails != null) Array.Copy(d, pDetails, Math.Min(d.Length, Math.Min(cDetailsMax, pDetails.Length)));
			return true;
		}

		static BoardData Board(SteamLeaderboard_t h)
		{
			return SteamStandIn.Data.Boards.Values.FirstOrDefault(b => b.Id == h.m_SteamLeaderboard);
		}

		static List<EntryData> Ranked(BoardData b)
		{
			IOrderedEnumerable<EntryData> sorted = b.Sort == (int)ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending
				? b.Entries.OrderBy(e => e.Score)
				: b.Entries.OrderByDescending(e => e.Score);
			return sorted.ThenBy(e => e.Time).ToList();
		}
	}
}
