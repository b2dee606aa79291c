// Stand-in for Photon Unity Networking 1.x: the driver the host uses for the partner player and the frame/reset hooks.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityStub;

public static class PhotonHost
{
	public static readonly List<string> SentRpcs = new List<string>();
	public static string PartnerPrefab;

	static PhotonPlayer partner;
	static Room partnerRoom, spawnedIn;
	static int lastPlayerId = 1;

	public static void Reset()
	{
		PhotonNetwork.Clear();
		SentRpcs.Clear();
		PartnerPrefab = null;
		partner = null;
		partnerRoom = spawnedIn = null;
		lastPlayerId = 1;
	}

	public static void Dispatch()
	{
		if (!PhotonNetwork.isMessageQueueRunning) return;
		Room room = PhotonNetwork.room;
		string prefab = PartnerPrefab ?? PhotonNetwork.playerPrefabName;
		// A real partner's objects come from its own PhotonNetwork.Instantiate calls; here it gets
		// one copy of PartnerPrefab, or else of the local player's first instantiated prefab, once
		// per room both share, and only after the local player has instantiated one.
		if (partner != null && room != null && partnerRoom == room && spawnedIn != room && PhotonNetwork.playerPrefabName != null)
		{
			spawnedIn = room;
			if (PhotonNetwork.Spawn(prefab, Vector3.zero, Quaternion.identity, partner) != null)
				Engine.Print("[peer] " + partner.name + " instantiated " + prefab);
		}
		PhotonNetwork.Dispatch();
	}

	public static void Join(string name, Hashtable props = null)
	{
		if (partner != null) Leave();
		spawnedIn = null;
		var p = new PhotonPlayer(++lastPlayerId, name);
		PhotonNetwork.players[p.ID] = p;
		Room room = PhotonNetwork.room;
		// The partner's game joins a random room of two filtered on its properties, or makes its own.
		if (room != null && PhotonNetwork.Matches(room, props, 2))
		{
			room.players.Add(p);
			Engine.Print("[peer] " + name + " joins the room");
			PhotonNetwork.incoming.Enqueue(() => PhotonNetwork.Send("OnPhotonPlayerConnected", p));
		}
		else
		{
			room = new Room { roomName = "peer" + p.ID, maxPlayers = 2, master = p };
			if (props != null) foreach (var kv in props) room.properties[kv.Key] = kv.Value;
			var keys = new List<string>();
			foreach (object key in room.properties.Keys) keys.Add(key.ToString());
			room.lobbyProperties = keys.ToArray();
			room.players.Add(p);
			PhotonNetwork.server.Add(room);
			Engine.Print("[peer] " + name + " waits in a room " + Describe(room.properties));
		}
		partner = p;
		partnerRoom = room;
	}

	public static Hashtable Props(params string[] keyEqualsValue)
	{
		var props = new Hashtable();
		foreach (string pair in keyEqualsValue)
		{
			int eq = pair.IndexOf('=');
			if (eq <= 0) continue;
			string text = pair.Substring(eq + 1);
			int i;
			float f;
			bool b;
			object value = text;
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) value = i;
			else if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) value = f;
			else if (bool.TryParse(text, out b)) value = b;
			props[pair.Substring(0, eq)] = value;
		}
		return props;
	}

	public static void Rpc(string method, params string[] args)
	{
		PhotonPlayer p = partner;
		if (p == null || partnerRoom != PhotonNetwork.room || partnerRoom == null) { Engine.Print("[peer] no partner in this room"); return; }
		PhotonNetwork.incoming.Enqueue(() =>
		{
			foreach (GameObject go in PhotonNetwork.networkObjects)
			{
				if (go == null) continue;
				// A real RPC is addressed to one PhotonView; here the call goes to the first view
				// the partner owns that has an [RPC] method whose parameters parse from the given
				// strings.
				foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
				{
					if (view.ownerId != p.ID) continue;
					foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
						foreach (MethodInfo m in PhotonNetwork.Methods(mb, method))
						{
							object[] values;
							if (!m.IsDefined(typeof(RPC), true) || !Parse(m.GetParameters(), args, out values)) continue;
							Engine.Print("[RPC <- partner] " + method + "(" + PhotonNetwork.Format(values) + ")");
							PhotonNetwork.RunRpc(view, method, values);
							return;
						}
				}
			}
			Engine.Print("[peer] no object of " + p.name + " has an [RPC] " + method + " taking " + args.Length + " argument(s) like those");
		});
	}

	public static void Leave()
	{
		PhotonPlayer p = partner;
		Room room = partnerRoom;
		if (p == null) return;
		partner = null;
		partnerRoom = null;
		room.players.Remove(p);
		if (room.master == p) room.master = room.players.Count > 0 ? room.players[0] : null;
		if (room.players.Count == 0) PhotonNetwork.server.Remove(room);
		if (room != PhotonNetwork.room) return;
		PhotonNetwork.incoming.Enqueue(() =>
		{
			if (PhotonNetwork.autoCleanUpPlayerObjects) PhotonNetwork.DestroyOwnedBy(p);
			PhotonNetwork.Send("OnPhotonPlayerDisconnected", p);
		});
	}

	public static void Drop()
	{
		if (!PhotonNetwork.connected) { Engine.Print("[peer] not connected"); return; }
		Engine.Print("[peer] the connection to the server is lost");
		PhotonNetwork.Drop();
	}

	internal static void Sent(string call)
	{
		SentRpcs.Add(call);
		Engine.Print("[RPC -> partner] " + call);
	}

	static bool Parse(ParameterInfo[] ps, string[] args, out object[] values)
	{
		values = new object[ps.Length];
		if (ps.Length != args.Length) return false;
		for (int i = 0; i < ps.Length; i++)
		{
			System.Type t = ps[i].ParameterType;
			string s = args[i];
			float[] n = t == typeof(Vector3) || t == typeof(Quaternion) ? Floats(s) : null;
			int iv;
			float fv;
			bool bv;
			if (t == typeof(string)) values[i] = s;
			else if (t == typeof(int) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out iv)) values[i] = iv;
			else if (t == typeof(float) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out fv)) values[i] = fv;
			else if (t == typeof(bool) && bool.TryParse(s, out bv)) values[i] = bv;
			else if (t == typeof(Vector3) && n != null && n.Length == 3) values[i] = new Vector3(n[0], n[1], n[2]);
			else if (t == typeof(Quaternion) && n != null && n.Length == 4) values[i] = new Quaternion(n[0], n[1], n[2], n[3]);
			else if (t == typeof(Quaternion) && n != null && n.Length == 3) values[i] = Quaternion.Euler(n[0], n[1], n[2]);
			else return false;
		}
		return true;
	}

	static float[] Floats(string s)
	{
		string[] parts = s.Trim('(', ')').Split(',');
		var result = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result[i])) return null;
		return result;
	}

	static string Describe(Hashtable props)
	{
		var parts = new List<string>();
		foreach (var kv in props) parts.Add(kv.Key + "=" + kv.Value);
		return "{" + string.Join(", ", parts) + "}";
	}
}
