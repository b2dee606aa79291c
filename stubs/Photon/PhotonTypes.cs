// Stand-in for Photon Unity Networking 1.x: Photon.MonoBehaviour, PhotonView, players, rooms, enums and extensions.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public enum PhotonTargets { All, Others, MasterClient }

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

public enum DisconnectCause { TimeoutDisconnect = 1040, DisconnectByServerUserLimit = 1042, MaxCcuReached = 32757 }

public class PhotonView : Photon.MonoBehaviour
{
	internal int ownerId;

	public bool isMine
	{
		get { return ownerId == 0 ? PhotonNetwork.room == null || PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; }
	}

	public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(ownerId); } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.SendRpc(this, methodName, target, parameters ?? new object[0]);
	}

	public static PhotonView Get(GameObject gameObj) { return gameObj.GetComponent<PhotonView>(); }
}

public class PhotonPlayer
{
	/// <summary>
	/// Internal here, while PUN's PhotonPlayer.ID is public, so game code cannot read a player's
	/// number through this stub.
	/// </summary>
	internal readonly int ID;

	internal PhotonPlayer(int id, string name) { ID = id; this.name = name; }

	public string name { get; set; }

	public override string ToString() { return name; }
}

public class RoomInfo
{
	internal string roomName;
	internal int maxPlayers;
	internal bool isOpen = true, isVisible = true;
	internal Hashtable properties = new Hashtable();
	internal string[] lobbyProperties = new string[0];
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer master;

	public Hashtable customProperties { get { return properties; } }
	public int playerCount { get { return players.Count; } }
}

public class Room : RoomInfo
{
	public bool open { get { return isOpen; } set { isOpen = value; } }
	public bool visible { get { return isVisible; } set { isVisible = value; } }
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public int maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class TypedLobby
{
}

public static class Extensions
{
	public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }

	public static bool AlmostEquals(this Quaternion target, Quaternion second, float maxAngle)
	{
		return Quaternion.Angle(target, second) < maxAngle;
	}
}
