// Stand-in for Steamworks.NET: SteamAPI start-up and the Callback / CallResult dispatch (run by SteamAPI.RunCallbacks).
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init() { return SteamStandIn.Init(); }
		public static void RunCallbacks() { SteamStandIn.RunCallbacks(); }
		public static void Shutdown() { SteamStandIn.Shutdown(); }
	}

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		static readonly List<Callback<T>> registered = new List<Callback<T>>();
		static bool hooked;
		DispatchDelegate func;

		public static Callback<T> Create(DispatchDelegate func)
		{
			if (!hooked)
			{
				hooked = true;
				SteamStandIn.Clearers.Add(registered.Clear);
			}
			Callback<T> cb = new Callback<T>();
			cb.func = func;
			registered.Add(cb);
			return cb;
		}

		public void Unregister() { registered.Remove(this); }

		internal static void Post(T param)
		{
			SteamStandIn.Queue(delegate {
				foreach (Callback<T> cb in registered.ToArray())
					if (cb.func != null) cb.func(param);
			});
		}
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		static readonly List<CallResult<T>> waiting = new List<CallResult<T>>();
		static bool hooked;
		APIDispatchDelegate func;
		ulong call;

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			if (!hooked)
			{
				hooked = true;
				SteamStandIn.Clearers.Add(waiting.Clear);
			}
			CallResult<T> cr = new CallResult<T>();
			cr.func = func;
			return cr;
		}

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null) this.func = func;
			call = hAPICall.m_SteamAPICall;
			if (!waiting.Contains(this)) waiting.Add(this);
		}

		internal static SteamAPICall_t Post(T param)
		{
			ulong h = SteamStandIn.NextCall();
			SteamStandIn.Queue(delegate {
				foreach (CallResult<T> cr in waiting.ToArray())
				{
					if (cr.call != h) continue;
					waiting.Remove(cr);
					if (cr.func != null) cr.func(param, false);
				}
			});
			return new SteamAPICall_t(h);
		}
	}
}
