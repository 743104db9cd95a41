// Stand-in for the Photon network client and the Photon cloud (a game's server): an in-process lobby that
// keeps rooms and players by server address and game version, and sends PUN's callbacks by message name.
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Keeps every lobby, room and player in static fields of this process, keyed by address, port and
/// game version. PUN's callbacks go out by SendMessage from a queue that is drained on each
/// PhotonHandler Update. PUN itself gets them over the network from a Photon server, so players of
/// other clients exist here only when made through PhotonNetwork.Server.
/// </summary>
public enum ConnectionState { Disconnected, Connecting, Connected }

public class ServerSettings
{
	public string AppID = "YOUR_PHOTON_APP_ID_EU";
	public string ServerAddress = "app.exitgamescloud.com";
	public int ServerPort = 5055;
}

public class PhotonPlayer
{
	public string name;
	public readonly bool isLocal;
	public Hashtable customProperties = new Hashtable();

	public PhotonPlayer(bool isLocal, string name) { this.isLocal = isLocal; this.name = name; }

	/// <summary>Merges the given keys into the player's properties.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		foreach (DictionaryEntry e in propertiesToSet) customProperties[e.Key] = e.Value;
		PhotonNetwork.Changed(PhotonNetwork.RoomOf(this));
	}

	public override string ToString() { return name; }
}

public class RoomInfo
{
	protected Hashtable m_properties;
	public string name;
	public int maxPlayers;
	public bool open = true;
	public bool visible = true;

	public RoomInfo(string roomName, Hashtable properties)
	{
		name = roomName;
		m_properties = properties ?? new Hashtable();
	}

	public Hashtable customProperties { get { return m_properties; } }
	/// <summary>
	/// A RoomInfo that is not a Room always reports 0 players here, where in PUN it holds the count
	/// sent with the room list.
	/// </summary>
	public virtual int playerCount { get { return 0; } }
}

public class Room : RoomInfo
{
	internal List<PhotonPlayer> m_players = new List<PhotonPlayer>();
	internal PhotonPlayer[] m_playerArray = new PhotonPlayer[0];
	internal string m_lobby;

	internal Room(string lobby, string roomName, Hashtable properties, int maxPlayers) : base(roomName, properties)
	{
		m_lobby = lobby;
		this.maxPlayers = maxPlayers;
	}

	public override int playerCount { get { return m_players.Count; } }
}

/// <summary>Ticks the client each frame; a quit ends the session and clears the server.</summary>
public class PhotonHandler : MonoBehaviour
{
	void Update() { PhotonNetwork.Tick(); }
	void OnApplicationQuit() { PhotonNetwork.Reset(); }
}

public static class PhotonNetwork
{
	class Lobby
	{
		public List<Room> rooms = new List<Room>();
		public int version;
		public RoomInfo[] visible = new RoomInfo[0];
	}

	static Dictionary<string, Lobby> s_lobbies = new Dictionary<string, Lobby>();
	static Queue<KeyValuePair<string, object>> s_callbacks = new Queue<KeyValuePair<string, object>>();
	static PhotonHandler s_handler;
	static string s_lobbyKey;
	static int s_connectFrames;
	static int s_seenVersion = -1;
	static int s_roomCounter;
	static Stopwatch s_pingClock;
	static int s_ping;
	static PhotonPlayer[] s_alone;

	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static ConnectionState connectionState { get; private set; }
	public static int sendRate = 20;
	public static int sendRateOnSerialize = 10;
	public static bool isMessageQueueRunning = true;
	public static PhotonPlayer player = new PhotonPlayer(true, string.Empty);
	public static Room room { get; private set; }

	public static string playerName { get { return player.name; } set { player.name = value; } }

	/// <summary>The players of the joined room, the local one included; the same array until the list changes.</summary>
	public static PhotonPlayer[] playerList
	{
		get
		{
			if (room != null) return room.m_playerArray;
			if (s_alone == null || s_alone[0] != player) s_alone = new PhotonPlayer[] { player };
			return s_alone;
		}
	}

	static void Handler()
	{
		if (s_handler != null) return;
		s_handler = new GameObject("PhotonMono").AddComponent<PhotonHandler>();
		Object.DontDestroyOnLoad(s_handler);
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		return Connect(PhotonServerSettings.ServerAddress, PhotonServerSettings.ServerPort, PhotonServerSettings.AppID, gameVersion);
	}

	/// <summary>The address is only a name that keys the lobby: no traffic leaves the process.</summary>
	public static bool Connect(string serverAddress, int port, string appID, string gameVersion)
	{
		if (connectionState != ConnectionState.Disconnected)
		{
			UnityEngine.Debug.LogWarning("Connect() while " + connectionState);
			return false;
		}
		Handler();
		s_lobbyKey = serverAddress + ":" + port + "|" + gameVersion;
		connectionState = ConnectionState.Connecting;
		// No server is contacted: the second Tick after this call turns the state to Connected and
		// queues OnConnectedToPhoton and OnReceivedRoomList, where PUN waits for the server's
		// answer.
		s_connectFrames = 2;
		return true;
	}

	public static void Disconnect()
	{
		if (connectionState == ConnectionState.Disconnected) return;
		Leave(player);
		connectionState = ConnectionState.Disconnected;
		s_seenVersion = -1;
		Send("OnDisconnectedFromPhoton");
	}

	/// <summary>The measured round trip to the stand-in server, in milliseconds.</summary>
	public static int GetPing() { return s_ping; }

	public static RoomInfo[] GetRoomList()
	{
		return connectionState == ConnectionState.Connected ? LobbyOf(s_lobbyKey).visible : new RoomInfo[0];
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		return CreateRoom(roomName, isVisible, isOpen, maxPlayers, null);
	}

	/// <summary>An empty name gets a unique one; an existing name fails. The creator joins the room.</summary>
	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties)
	{
		if (!InLobby("CreateRoom")) return false;
		Room created = MakeRoom(s_lobbyKey, roomName, maxPlayers, customRoomProperties);
		if (created == null) return false;
		created.visible = isVisible;
		created.open = isOpen;
		Enter(created, player);
		room = created;
		Send("OnJoinedRoom");
		return true;
	}

	public static bool JoinRoom(RoomInfo roomToJoin) { return JoinRoom(roomToJoin.name); }

	/// <summary>Fails for a full, closed or missing room.</summary>
	public static bool JoinRoom(string roomName)
	{
		if (!InLobby("JoinRoom")) return false;
		Room target = Find(s_lobbyKey, roomName);
		if (!CanJoin(target)) { Send("OnPhotonJoinRoomFailed"); return false; }
		Enter(target, player);
		room = target;
		Send("OnJoinedRoom");
		return true;
	}

	/// <summary>Joins an open room with space, else sends OnPhotonRandomJoinFailed.</summary>
	public static bool JoinRandomRoom()
	{
		if (!InLobby("JoinRandomRoom")) return false;
		foreach (Room r in LobbyOf(s_lobbyKey).rooms)
			if (CanJoin(r)) return JoinRoom(r.name);
		Send("OnPhotonRandomJoinFailed");
		return false;
	}

	static bool InLobby(string operation)
	{
		if (connectionState == ConnectionState.Connected && room == null) return true;
		UnityEngine.Debug.LogError(operation + " needs a connection, outside a room");
		return false;
	}

	static bool CanJoin(Room r) { return r != null && r.open && r.playerCount < r.maxPlayers; }

	static void Send(string message) { s_callbacks.Enqueue(new KeyValuePair<string, object>(message, null)); }

	internal static void Tick()
	{
		if (connectionState == ConnectionState.Connecting && --s_connectFrames <= 0)
		{
			connectionState = ConnectionState.Connected;
			Send("OnConnectedToPhoton");
			Send("OnReceivedRoomList");
			s_seenVersion = LobbyOf(s_lobbyKey).version;
		}
		if (connectionState == ConnectionState.Connected)
		{
			// This ping is only the time between two Ticks, about one frame, not the round trip to
			// a server that PUN's GetPing reports.
			if (s_pingClock != null) s_ping = (int)s_pingClock.ElapsedMilliseconds;
			s_pingClock = Stopwatch.StartNew();
			int version = LobbyOf(s_lobbyKey).version;
			if (room == null && version != s_seenVersion) Send("OnReceivedRoomListUpdate");
			s_seenVersion = version;
		}
		while (isMessageQueueRunning && s_callbacks.Count > 0)
		{
			KeyValuePair<string, object> call = s_callbacks.Dequeue();
			HashSet<GameObject> receivers = new HashSet<GameObject>();
			foreach (Object o in Object.FindObjectsOfType(typeof(MonoBehaviour))) receivers.Add(((Component)o).gameObject);
			foreach (GameObject go in receivers) go.SendMessage(call.Key, call.Value, SendMessageOptions.DontRequireReceiver);
		}
	}

	static Lobby LobbyOf(string key)
	{
		Lobby lobby;
		if (!s_lobbies.TryGetValue(key, out lobby)) s_lobbies[key] = lobby = new Lobby();
		return lobby;
	}

	static Room Find(string lobby, string roomName)
	{
		foreach (Room r in LobbyOf(lobby).rooms) if (r.name == roomName) return r;
		return null;
	}

	static Room MakeRoom(string lobby, string roomName, int maxPlayers, Hashtable properties)
	{
		if (string.IsNullOrEmpty(roomName))
			do { roomName = "Room " + (++s_roomCounter); } while (Find(lobby, roomName) != null);
		if (Find(lobby, roomName) != null) return null;
		Room r = new Room(lobby, roomName, properties, maxPlayers);
		LobbyOf(lobby).rooms.Add(r);
		Changed(r);
		return r;
	}

	static void Enter(Room r, PhotonPlayer p)
	{
		r.m_players.Add(p);
		Changed(r);
	}

	internal static Room RoomOf(PhotonPlayer p)
	{
		foreach (Lobby lobby in s_lobbies.Values)
			foreach (Room r in lobby.rooms) if (r.m_players.Contains(p)) return r;
		return null;
	}

	static void Leave(PhotonPlayer p)
	{
		Room r = RoomOf(p);
		if (r == null) return;
		r.m_players.Remove(p);
		if (p == player) room = null;
		if (r.m_players.Count == 0) LobbyOf(r.m_lobby).rooms.Remove(r);
		Changed(r);
	}

	/// <summary>A room changed: its player array and its lobby's list are new arrays.</summary>
	internal static void Changed(Room r)
	{
		if (r == null) return;
		r.m_playerArray = r.m_players.ToArray();
		Lobby lobby = LobbyOf(r.m_lobby);
		lobby.version++;
		lobby.visible = lobby.rooms.FindAll(x => x.visible).ToArray();
	}

	internal static void Reset()
	{
		s_lobbies.Clear();
		s_callbacks.Clear();
		s_handler = null;
		s_lobbyKey = null;
		s_seenVersion = -1;
		s_roomCounter = 0;
		s_pingClock = null;
		s_ping = 0;
		room = null;
		connectionState = ConnectionState.Disconnected;
		isMessageQueueRunning = true;
		player = new PhotonPlayer(true, string.Empty);
		PhotonServerSettings = new ServerSettings();
	}

	/// <summary>Server side, for other players: a room they make, in the lobby the local client uses.</summary>
	public static class Server
	{
		static string Lobby() { return s_lobbyKey ?? PhotonServerSettings.ServerAddress + ":" + PhotonServerSettings.ServerPort + "|"; }

		public static bool CreateRoom(string playerName, string roomName, int maxPlayers, Hashtable properties)
		{
			Room r = MakeRoom(Lobby(), roomName, maxPlayers, properties);
			if (r != null) Enter(r, new PhotonPlayer(false, playerName));
			return r != null;
		}

		/// <summary>Joins the named room, or the local player's room when none is named.</summary>
		public static bool JoinRoom(string playerName, string roomName)
		{
			Room r = roomName == null ? room : Find(Lobby(), roomName);
			if (!CanJoin(r)) return false;
			Enter(r, new PhotonPlayer(false, playerName));
			return true;
		}

		public static PhotonPlayer FindPlayer(string playerName)
		{
			foreach (Lobby lobby in s_lobbies.Values)
				foreach (Room r in lobby.rooms)
					foreach (PhotonPlayer p in r.m_players) if (p.name == playerName && !p.isLocal) return p;
			return null;
		}

		public static void Leave(string playerName)
		{
			PhotonPlayer p = FindPlayer(playerName);
			if (p != null) PhotonNetwork.Leave(p);
		}
	}
}
