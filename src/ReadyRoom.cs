/*
 * Persistent singleton for the ready room: in the "ReadyRoom" scene it shows one NGUI row per room
 * player with a Ready or Waiting label. When every player reads ready it sets RoomManager.state to
 * IN_MATCH and loads levelToLoad. Start publishes the local player's "IsReady" as false, and
 * OnLevelWasLoaded rebinds the scene's grid, template row and labels. Update turns the component
 * off whenever the room state is not NORMAL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ReadyRoom : MonoBehaviour {
	
	private static ReadyRoom m_instance;
	
	public static ReadyRoom instance {
		get {
			if(m_instance == null) {
				m_instance = new GameObject("ReadyRoomSingleton").AddComponent<ReadyRoom>();
			}
			return m_instance;
		}
	}
	
	private bool m_inFilter = false;
	private Rect m_playerListBGRect = new Rect(0, 100, 500, 400);
	private string m_levelToLoad;

    public GameObject playerLine;
    public UIGrid playerGrid;
    private UILabel levelNameLabel;
    private UILabel playerNameLabel;
    private PhotonPlayer[] lastPlayerList = null;

    public string levelToLoad {
		
		get{ return m_levelToLoad; }
		set{ m_levelToLoad = value; }
		
	}
	
	private List<GameObject> createdPlayers = new List<GameObject>();


	private void Awake() {
		

		// Keeps the singleton alive across the load into the match level.
		DontDestroyOnLoad (this);
		
		// Places the rect's centre at 60% of the screen width; at 1280 wide, x = 768 - 250 = 518.
		m_playerListBGRect.x = Screen.width * 0.6f - m_playerListBGRect.width * 0.5f;
		m_playerListBGRect.y = Screen.height * 0.5f - m_playerListBGRect.height * 0.5f; 

        InitializeListeners();
	}
	
	// Use this for initialization
	void Start () {
		Hashtable tb = new Hashtable();
		tb.Add("IsReady", false);
		PhotonNetwork.player.SetCustomProperties(tb);

        playerLine = GameObject.Find("PlayerLine");
        // Scenes without a PlayerGrid leave playerGrid unset here; OnLevelWasLoaded looks it up
        // again when the ReadyRoom scene loads.
        if (GameObject.Find("PlayerGrid") == null)
        {
            return;
        }
        playerGrid = GameObject.Find("PlayerGrid").GetComponent<UIGrid>();
    }
	
	private void InitializeListeners() {
		Messenger.AddListener("ReadyRoom.Enable", Enable);
		Messenger.AddListener("ReadyRoom.Disable", Disable);
		
		Messenger.MarkAsPermanent("ReadyRoom.Enable");
		Messenger.MarkAsPermanent("ReadyRoom.Disable");
	}
	
	public void OnApplicationQuit() {
		m_instance = null;	
	}
	
	void Update () {
		if(RoomManager.state == RoomState.NORMAL) {
			Enable();
		}
		else {
			// Disabling stops Update as well, so turning the room back on relies on the
			// "ReadyRoom.Enable" message or on setting enabled from outside, as
			// LobbyScreen.OnJoinedRoom does.
			Disable();
		}
	}

    void FixedUpdate()
    {

        int i = 0;
        if (Application.loadedLevelName == "ReadyRoom") 
        {

            PhotonPlayer[] players = PhotonNetwork.playerList;
            // Compares array references, so the rows are rebuilt whenever playerList returns a
            // different array object, not only when players change.
            if (players != lastPlayerList)
            {
                if (createdPlayers.Count > 0)
                {

                    for (i = 0; i < createdPlayers.Count; i++)
                    {
                        Destroy(createdPlayers[i]);
                    }
                    createdPlayers.Clear();
                }

                for (i = 0; i < players.Length; i++)
                {
                    GameObject player = Instantiate(playerLine, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                    player.transform.parent = playerGrid.transform;
                    // The scale of 250 is applied after parenting, so it is relative to the grid.
                    player.transform.localScale = new Vector3(250, 250, 1);
                    player.transform.FindChild("PlayerName").GetComponent<UILabel>().text = PhotonNetwork.playerList[i].name;
                    Debug.Log("Added player: " + PhotonNetwork.playerList[i].name);
                    player.transform.FindChild("Player Level").GetComponent<UILabel>().text = "Lvl 1"; 
                    createdPlayers.Add(player);


                }
                lastPlayerList = players;
            }

            // Lays the rows out again every tick so new rows take their place in the grid.
            playerGrid.Reposition();
            for (i = 0; i < players.Length; i++)
            {
                // A missing row ends this tick early, which also skips the all-ready check below
                // until the rows are rebuilt.
                if (createdPlayers[i] == null)
                {
                    return;
                }
                else
                {
                    if (PlayerManager.GetIsReady(PhotonNetwork.playerList[i]))
                    {
                        createdPlayers[i].transform.Find("Ready").FindChild("ReadyLabel").gameObject.GetComponent<UILabel>().text = "Ready!";
                    }
                    else
                    {
                        createdPlayers[i].transform.Find("Ready").FindChild("ReadyLabel").gameObject.GetComponent<UILabel>().text = "Waiting";
                    }
                }
            }

            // Every player is ready: the match starts.
            bool allReady = true;
            for (i = 0; i < players.Length; i++)
            {
                // With an empty player list the loop never runs, so allReady stays true.
                allReady &= PlayerManager.GetIsReady(players[i]);
            }
            if (allReady)
            {
                RoomManager.state = RoomState.IN_MATCH;
                // levelToLoad has to be set through the property beforehand, since nothing here
                // assigns it.
                Application.LoadLevel(levelToLoad);
            }
        }
    }
    

	private void Enable() {
		this.enabled = true;
	}
	
	private void Disable() {
		this.enabled = false;	
	}

    void OnLevelWasLoaded()
    {
        if (Application.loadedLevelName == "ReadyRoom")
        {
            playerLine = GameObject.Find("PlayerLine");
            playerGrid = GameObject.Find("PlayerGrid").GetComponent<UIGrid>();
            levelNameLabel = GameObject.Find("Level").GetComponent<UILabel>();
            playerNameLabel = GameObject.Find("Name").GetComponent<UILabel>();
            // The level label shows the raw levelToLoad string.
            levelNameLabel.text = levelToLoad;
            playerNameLabel.text = PhotonNetwork.player.name;
    // Cleared, so the next FixedUpdate builds the rows of the players already in the room.
    lastPlayerList = null;
        }

    }
}
