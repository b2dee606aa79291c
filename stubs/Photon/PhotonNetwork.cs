// Stand-in for Photon Unity Networking 1.x: PhotonNetwork against an in-process server (rooms, matchmaking, RPC, callbacks).
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityStub;

/// <summary>
/// No Photon server is contacted: rooms and players live in static collections, and each answer PUN
/// would get from the server is a step queued on incoming and run by PhotonHost.Dispatch on a later
/// frame.
/// </summary>
public static class PhotonNetwork
{
	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	static ConnectionState state;
	static PhotonPlayer local;
	static Room current;
	static int lastRoom;
	internal static Dictionary<int, PhotonPlayer> players;
	internal static List<Room> server;
	internal static Queue<System.Action> incoming;
	internal static List<GameObject> networkObjects;
	internal static string playerPrefabName;

	static PhotonNetwork() { Clear(); }

	internal static void Clear()
	{
		state = ConnectionState.Disconnected;
		local = new PhotonPlayer(1, "");
		players = new Dictionary<int, PhotonPlayer> { { 1, local } };
		current = null;
		lastRoom = 0;
		server = new List<Room>();
		incoming = new Queue<System.Action>();
		networkObjects = new List<GameObject>();
		playerPrefabName = null;
		isMessageQueueRunning = true;
		offlineMode = false;
		autoCleanUpPlayerObjects = true;
	}

	public static bool connected { get { return state == ConnectionState.Connected; } }
	public static ConnectionState connectionState { get { return state; } }
	public static bool isMasterClient { get { return current != null && current.master == local; } }
	public static bool isMessageQueueRunning { get; set; }
	/// <summary>
	/// Only stored here; in PUN, turning offline mode on fakes a connection so rooms can be made
	/// without a server.
	/// </summary>
	public static bool offlineMode { get; set; }
	public static bool autoCleanUpPlayerObjects { get; set; }
	public static string playerName { get { return local.name; } set { local.name = value; } }
	public static PhotonPlayer player { get { return local; } }
	public static Room room { get { return current; } }

	public static PhotonPlayer[] otherPlayers
	{
		get
		{
			var others = new List<PhotonPlayer>();
			if (current != null) foreach (PhotonPlayer p in current.players) if (p != local) others.Add(p);
			return others.ToArray();
		}
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (state != ConnectionState.Disconnected) return Fail("ConnectUsingSettings", "already " + state);
		state = ConnectionState.Connecting;
		incoming.Enqueue(() =>
		{
			state = ConnectionState.Connected;
			Send("OnConnectedToPhoton");
			incoming.Enqueue(() => Send("OnJoinedLobby"));
		});
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!connected || current != null) return Fail("CreateRoom", current != null ? "already in a room" : "not connected");
		RoomOptions options = roomOptions ?? new RoomOptions();
		// A null name becomes room1, room2 and so on, and an empty one stays empty; Photon's
		// server gives a room asked for with null or an empty name a GUID name instead.
		string name = roomName ?? "room" + (++lastRoom);
		incoming.Enqueue(() =>
		{
			if (server.Exists(r => r.roomName == name)) { Send("OnPhotonCreateRoomFailed"); return; }
			var room = new Room { roomName = name, maxPlayers = options.maxPlayers, isOpen = options.isOpen, isVisible = options.isVisible, master = local };
			if (options.customRoomProperties != null) foreach (var kv in options.customRoomProperties) room.properties[kv.Key] = kv.Value;
			if (options.customRoomPropertiesForLobby != null) room.lobbyProperties = options.customRoomPropertiesForLobby;
			room.players.Add(local);
			server.Add(room);
			Enter(room);
			Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!connected || current != null) return Fail("JoinRandomRoom", current != null ? "already in a room" : "not connected");
		incoming.Enqueue(() =>
		{
			Room room = server.Find(r => Matches(r, expectedCustomRoomProperties, expectedMaxPlayers));
			if (room == null) { Send("OnPhotonRandomJoinFailed"); return; }
			room.players.Add(local);
			Enter(room);
			Send("OnJoinedRoom");
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (current == null) return Fail("LeaveRoom", "not in a room");
		Room room = current;
		incoming.Enqueue(() =>
		{
			if (current != room) return;
			Exit();
			Send("OnLeftRoom");
			incoming.Enqueue(() => { if (connected && current == null) Send("OnJoinedLobby"); });
		});
		return true;
	}

	public static void Disconnect()
	{
		if (state == ConnectionState.Disconnected || state == ConnectionState.Disconnecting) return;
		Close(null);
	}

	// A lost connection (peer drop): what was still to come is lost, OnConnectionFail comes before the disconnect's messages.
	internal static void Drop() { Close(DisconnectCause.TimeoutDisconnect); }

	static void Close(object lostBy)
	{
		state = ConnectionState.Disconnecting;
		incoming.Clear();
		incoming.Enqueue(() =>
		{
			if (lostBy != null) Send("OnConnectionFail", lostBy);
			bool wasInRoom = current != null;
			if (wasInRoom) Exit();
			state = ConnectionState.Disconnected;
			if (wasInRoom) Send("OnLeftRoom");
			Send("OnDisconnectedFromPhoton");
		});
	}

	public static void LoadLevel(string levelName) { Application.LoadLevel(levelName); }

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		// The group argument is ignored here; in PUN it sets the interest group of the new
		// object's views.
		if (current == null) { Fail("Instantiate(" + prefabName + ")", "not in a room"); return null; }
		GameObject go = Spawn(prefabName, position, rotation, local);
		if (go != null && playerPrefabName == null) playerPrefabName = prefabName;
		return go;
	}

	public static void Destroy(GameObject targetGo)
	{
		if (targetGo == null) return;
		PhotonView view = targetGo.GetComponent<PhotonView>();
		if (current != null && view != null && !view.isMine) { Fail("Destroy(" + targetGo.name + ")", "not the owner"); return; }
		networkObjects.Remove(targetGo);
		Object.Destroy(targetGo);
	}

	public static void RemoveRPCs(PhotonPlayer targetPlayer)
	{
		// Nothing is buffered: All, Others and MasterClient calls are never kept for later joiners.
	}

	internal static PhotonPlayer FindPlayer(int id)
	{
		PhotonPlayer p;
		return players.TryGetValue(id, out p) ? p : null;
	}

	static bool Fail(string operation, string why)
	{
		Engine.Print("PhotonNetwork." + operation + " failed: " + why);
		return false;
	}

	internal static bool Matches(Room room, Hashtable expected, byte maxPlayers)
	{
		if (!room.isOpen || !room.isVisible || (room.maxPlayers > 0 && room.players.Count >= room.maxPlayers)) return false;
		if (maxPlayers != 0 && room.maxPlayers != maxPlayers) return false;
		if (expected != null)
			foreach (var kv in expected)
				if (System.Array.IndexOf(room.lobbyProperties, kv.Key as string) < 0 || !Equals(room.properties[kv.Key], kv.Value)) return false;
		return true;
	}

	static void Enter(Room room)
	{
		current = room;
		playerPrefabName = null;
	}

	static void Exit()
	{
		current.players.Remove(local);
		if (current.master == local) current.master = current.players.Count > 0 ? current.players[0] : null;
		if (current.players.Count == 0) server.Remove(current);
		current = null;
		if (autoCleanUpPlayerObjects) DestroyOwnedBy(null);
	}

	internal static void DestroyOwnedBy(PhotonPlayer owner)
	{
		foreach (GameObject go in networkObjects.ToArray())
		{
			PhotonView view = go == null ? null : go.GetComponent<PhotonView>();
			if (go == null || owner == null || (view != null && view.ownerId == owner.ID))
			{
				networkObjects.Remove(go);
				if (go != null) Object.Destroy(go);
			}
		}
	}

	internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner)
	{
		GameObject prefab = Engine.GetPrefab(prefabName);
		if (prefab == null) { Fail("Instantiate(" + prefabName + ")", "no prefab of that name"); return null; }
		PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
		var saved = new int[views.Length];
		for (int i = 0; i < views.Length; i++)
		{
			saved[i] = views[i].ownerId;
			views[i].ownerId = owner.ID;
		}
		GameObject go;
		try { go = (GameObject)Object.Instantiate(prefab, position, rotation); }
		finally
		{
			for (int i = 0; i < views.Length; i++) views[i].ownerId = saved[i];
		}
		networkObjects.Add(go);
		return go;
	}

	internal static void Dispatch()
	{
		for (int n = incoming.Count; n > 0 && isMessageQueueRunning && incoming.Count > 0; n--) incoming.Dequeue()();
	}

	internal static void SendRpc(PhotonView view, string method, PhotonTargets target, object[] args)
	{
		if (current == null) { Fail("RPC " + method, "not in a room"); return; }
		bool runHere = target == PhotonTargets.All || (target == PhotonTargets.MasterClient && isMasterClient);
		bool sendOut = target != PhotonTargets.MasterClient || !isMasterClient;
		if (runHere) RunRpc(view, method, args);
		// Calls for other players are only recorded in PhotonHost.SentRpcs and printed; nothing
		// runs them for the partner.
		if (sendOut && current.players.Count > 1) PhotonHost.Sent(method + "(" + Format(args) + ")");
	}

	internal static bool RunRpc(PhotonView view, string method, object[] args)
	{
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
			foreach (MethodInfo m in Methods(mb, method))
				if (m.IsDefined(typeof(RPC), true) && Fits(m.GetParameters(), args))
				{
					Call(mb, m, args);
					found = true;
					break;
				}
		if (!found) Fail("RPC " + method + "(" + Format(args) + ")", "no [RPC] method of that name and those argument types on " + view.name);
		return found;
	}

	static bool Fits(ParameterInfo[] ps, object[] args)
	{
		if (ps.Length != args.Length) return false;
		for (int i = 0; i < ps.Length; i++)
			if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
		return true;
	}

	internal static void Send(string callback, params object[] args)
	{
		foreach (Object o in Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
		{
			var mb = (UnityEngine.MonoBehaviour)o;
			if (mb == null) continue;
			foreach (MethodInfo m in Methods(mb, callback))
			{
				int count = m.GetParameters().Length;
				if (count != 0 && count != args.Length) continue;
				Call(mb, m, count == 0 ? null : args);
				break;
			}
		}
	}

	internal static IEnumerable<MethodInfo> Methods(object target, string name)
	{
		for (System.Type t = target.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(Members))
				if (m.Name == name) yield return m;
	}

	static void Call(object target, MethodInfo m, object[] args)
	{
		try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
		catch (System.Exception e) { Engine.LogException(e); }
	}

	internal static string Format(object[] args)
	{
		var parts = new string[args.Length];
		for (int i = 0; i < args.Length; i++)
		{
			object a = args[i];
			if (a is Vector3) { Vector3 v = (Vector3)a; parts[i] = Num(v.x) + "," + Num(v.y) + "," + Num(v.z); }
			else if (a is Quaternion) { Quaternion q = (Quaternion)a; parts[i] = Num(q.x) + "," + Num(q.y) + "," + Num(q.z) + "," + Num(q.w); }
			else if (a is float) parts[i] = Num((float)a);
			else if (a is bool) parts[i] = (bool)a ? "true" : "false";
			else parts[i] = a == null ? "null" : a.ToString();
		}
		return string.Join(", ", parts);
	}

	static string Num(float f) { return f.ToString(CultureInfo.InvariantCulture); }
}
