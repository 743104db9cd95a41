using UnityEngine;
using System.Collections;

/// <summary>
/// Persistent network coordinator: sets the player's name and creates or joins rooms for the menus,
/// then takes the player into the ready room.
/// </summary>
public class FPSCoordinator : MonoBehaviour
{
	private static FPSCoordinator m_instance;

	public static FPSCoordinator instance
	{
		get {
			if(m_instance == null) {
				m_instance = new GameObject("FPSCoordinatorSingleton").AddComponent<FPSCoordinator>();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// The game version that the portal's version check and the connect use.
	/// </summary>
	public string m_currentNetVersion = "2.0";

	public Vector2 sensitivity = new Vector2(5, 5);

	/// <summary>
	/// True from a create or join request of ours until its room is entered.
	/// </summary>
	private bool m_enteringRoom = false;

	//---------------------------------------------------------------
	public static void Release()
	{
		if(m_instance != null) {
			Destroy(m_instance.gameObject);
		}
	}
	//---------------------------------------------------------------
	void Awake()
	{
		DontDestroyOnLoad(this);

		Messenger.AddListener<string>("SetPlayerName", SetPlayerName);
		Messenger.AddListener<CreateRoomSettings>("CreateRoom", CreateRoom);
		Messenger.AddListener<string>("JoinRoom", JoinRoom);

		Messenger.MarkAsPermanent("SetPlayerName");
		Messenger.MarkAsPermanent("CreateRoom");
		Messenger.MarkAsPermanent("JoinRoom");
	}
	//---------------------------------------------------------------
	void OnDestroy()
	{
		Messenger.RemoveListener<string>("SetPlayerName", SetPlayerName);
		Messenger.RemoveListener<CreateRoomSettings>("CreateRoom", CreateRoom);
		Messenger.RemoveListener<string>("JoinRoom", JoinRoom);
	}
	//---------------------------------------------------------------
	public void OnApplicationQuit()
	{
		m_instance = null;
	}
	//---------------------------------------------------------------
	public void SetPlayerName(string name)
	{
		PhotonNetwork.playerName = name;
	}
	//---------------------------------------------------------------
	private void CreateRoom(CreateRoomSettings settings)
	{
		Hashtable props = new Hashtable();
		props.Add("LevelName", settings.m_levelName);
		props.Add("GameType", (int)settings.m_gameType);
		props.Add("ScoreLimit", settings.m_scoreLimit);
		props.Add("TimeLimit", settings.m_timeLimit);
		props.Add("RespawnWait", settings.m_respawnWait);

		m_enteringRoom = PhotonNetwork.CreateRoom(settings.m_roomName, true, true, settings.m_maxPlayers, props);
	}
	//---------------------------------------------------------------
	private void JoinRoom(string roomName)
	{
		m_enteringRoom = PhotonNetwork.JoinRoom(roomName);
	}
	//---------------------------------------------------------------
	void OnPhotonJoinRoomFailed()
	{
		m_enteringRoom = false;
	}
	//---------------------------------------------------------------
	void OnJoinedRoom()
	{
		// A quick match joins on its own and stays where it is.
		if(!m_enteringRoom) {
			return;
		}
		m_enteringRoom = false;

		ReadyRoom.instance.levelToLoad = RoomManager.GetRoomLevel(PhotonNetwork.room);
		PlayerManager.SetPlayerPoints(PhotonNetwork.player, PlayerStatistics.instance.pPoints);
		Application.LoadLevel("ReadyRoom");
	}
}
