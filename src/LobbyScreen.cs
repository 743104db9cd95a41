/*
 * Draws a lobby panel in immediate-mode GUI where the player browses Photon rooms, filters them by
 * level, creates a new room or goes back to the main screen. Awake places the panel, registers a
 * listener for the "LobbyScreen.Enable" message and then turns the component off, so nothing is
 * drawn until that message arrives. While enabled, FixedUpdate and Photon's room-list callbacks
 * rebuild m_rooms from PhotonNetwork.GetRoomList, and OnGUI draws either the room list, the create
 * form or the level picker from that list and the form fields. Joining and creating are not done
 * here: the panel broadcasts "JoinRoom" or "CreateRoom" through Messenger, and OnJoinedRoom hands
 * over to the ReadyRoom singleton and hides the lobby.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyScreen : MonoBehaviour {

	private static LobbyScreen m_instance;
	
	/// <summary>
	/// Lazily creates a GameObject carrying a LobbyScreen when no instance is stored, so the first
	/// access also runs that component's Awake and leaves it disabled.
	/// </summary>
	public static LobbyScreen instance {
		get {
			if(m_instance == null) {
				m_instance = new GameObject("LobbyScreenSingleton").AddComponent<LobbyScreen>();
			}
			return m_instance;
		}
	}
	
	/// <summary>
	/// Clears the static reference at quit so the getter no longer hands out this component.
	/// </summary>
	public void OnApplicationQuit() {
		m_instance = null;	
	}

	/// <summary>
	/// Index into m_levels; -1 means no level was picked, and room creation then falls back to
	/// m_levels[0].
	/// </summary>
	private int m_pickedLevel = -1;
	/// <summary>
	/// Each entry i is drawn with FrontEndResources.instance.m_levelImages[i], so that array needs
	/// at least as many textures as this one has names.
	/// </summary>
	private string[] m_levels = {"scene industrial_final"};
	/// <summary>
	/// Doubles as the filter button's label and as the "no filter" value: the room list only
	/// filters while this is not exactly "Map Selection".
	/// </summary>
	private string m_levelFilter = "Map Selection"; 
	private bool m_inLevelFilter = false;
	private Vector2 m_levelPickerScrollPos = Vector2.zero;
	
	private Rect m_serverListBGRect = new Rect(0, 0, 500, 400);
	private Vector2 m_serverListScrollPos = Vector2.zero;
	
	private List<FPSNetRoom> m_rooms; 
   
   	/// <summary>
   	/// Stays -1 until a row is clicked; the Join button does nothing while it is -1.
   	/// </summary>
   	private int m_selectedRoom = -1;
	private string m_selectedRoomName = string.Empty;
   
   	private string[] m_tabs = {"Room List", "Create Room"};
	private int m_activeTab = 0;
	
    private string m_newRoomName = string.Empty;
	private string m_newRoomMaxPlayers = string.Empty;
	/// <summary>
	/// Written by int.TryParse every frame the form is drawn; a failed parse leaves 0 here.
	/// </summary>
	private int m_newRoomActualMaxPlayers = 0;
	
	private string m_newRoomScoreLimit = string.Empty;
	private int m_newRoomActualScoreLimit = 0;
	
	/// <summary>
	/// Index into the three game-type labels, cast straight to NetGameType on creation, so 0, 1 and
	/// 2 become that enum's values 0, 1 and 2.
	/// </summary>
	private int m_selectedGameType = 0;
	
	// Use this for initialization
	void Awake () {
		
		// Centres the panel; the x set here is replaced on the first OnGUI, which pins the panel
		// to the right edge, while the centred y is kept. For a 1280x720 screen y becomes 360 -
		// 200 = 160.
		m_serverListBGRect.x = Screen.width * 0.5f - m_serverListBGRect.width * 0.5f;
		m_serverListBGRect.y = Screen.height * 0.5f - m_serverListBGRect.height * 0.5f; 
 		
        m_rooms = new List<FPSNetRoom>();

        InitializeListeners();
        // Runs after the listener is added, so the component starts off but can still be turned on
        // by the message.
        Disable();
	}
	
	void Start () {

	}
	
	private void InitializeListeners() {
		Messenger.AddListener("LobbyScreen.Enable", Enable);
	}
	
	void Update () {
		
	}
	
	void OnGUI() {
		
		// Right-aligns the panel with a 10-pixel margin every frame so it follows screen resizes;
		// at a width of 1280, x = 1280 - 500 - 10 = 770.
		m_serverListBGRect.x = Screen.width - m_serverListBGRect.width - 10;
				
		Rect tabRect = new Rect(m_serverListBGRect);
		// Puts the 30-pixel toolbar directly above the panel.
		tabRect.y -= 30f;// toolbar height
		tabRect.height = 30f;
		// Hiding the tabs while the level picker is open keeps the tab from changing until a level
		// is chosen.
		if(!m_inLevelFilter) {
			m_activeTab = GUI.Toolbar(tabRect, m_activeTab, m_tabs);
		}
		
		GUI.Box(m_serverListBGRect, new GUIContent());
		// The picker is opened only from the room-list tab, so tab 0 has to step aside for it to
		// draw in the same area.
		if(m_activeTab == 0 && !m_inLevelFilter) {
			RoomListScreen();
		}
		else if (m_activeTab == 1) {
			CreateRoomScreen();
		}
		
		
		if(m_inLevelFilter)
			DisplayLevelPicker();
		
		// The back button sits 5 pixels below the panel, 170 pixels in from its left edge.
		Rect backBtnRect = new Rect(m_serverListBGRect.x + 170f, m_serverListBGRect.y + m_serverListBGRect.height + 5f, 150f, 30f);
		
		if(GUI.Button(backBtnRect, new GUIContent("To main screen"))) {
			Messenger.Broadcast("MainScreen.Enable");
			// Broadcasts before disabling itself, so the main screen is already turned on when
			// this panel stops drawing.
			Disable();
		}
	}
	
	/// <summary>
	/// Shows one clickable picture per level inside the panel area; clicking one makes that level
	/// the filter and closes the picker.
	/// </summary>
	void DisplayLevelPicker() {
		
		// Content height reserves half the panel width per level image, for example 2 images x 250
		// = 500 pixels for a 500-wide panel.
		m_levelPickerScrollPos = GUI.BeginScrollView( m_serverListBGRect, m_levelPickerScrollPos, new Rect(0, 0, m_serverListBGRect.width - 20, FrontEndResources.instance.m_levelImages.Length * (m_serverListBGRect.width * 0.5f)));
		
		Rect levelPicBoxRect = new Rect(5, 5, m_serverListBGRect.width - 20, (m_serverListBGRect.width - 15) *0.5f);
		
		for(int i = 0; i < m_levels.Length; i++) {
			
			// A copy of the box style is made per row, so setting its background texture leaves
			// the shared skin untouched.
			GUIStyle levelPicStyle = new GUIStyle(GUI.skin.box);
			levelPicStyle.normal.background = FrontEndResources.instance.m_levelImages[i];
			
			// Tints the currently picked level green; the tint is reset after the button so later
			// rows draw normally.
			if(m_pickedLevel == i) {
				GUI.color = Color.green;
			}
			
			if(GUI.Button(levelPicBoxRect, string.Empty, levelPicStyle)) {
				m_pickedLevel = i;
				m_levelFilter = m_levels[i];
				m_inLevelFilter = false;
				// The reset is repeated here because the break skips the reset at the end of the
				// loop body.
				GUI.color = Color.white;
				break;
			}
			
			// Rows are 0.5 x (width + 20) apart, 260 pixels for a width of 500, while each picture
			// is (500 - 15) x 0.5 = 242.5 tall, leaving a gap of 17.5.
			levelPicBoxRect.y += ((m_serverListBGRect.width + 20) * 0.5f);
			
			GUI.color = Color.white;
		}
		
		GUI.EndScrollView();
		
	}
	
	/// <summary>
	/// Draws the filter button, a yellow header row and one row per room matching the filter, with
	/// a Join button under the list.
	/// </summary>
	void RoomListScreen() {
		
		Rect selectLevelBtnRect = new Rect(m_serverListBGRect.x + 5, m_serverListBGRect.y + 5, 130f, 25);
		// The button's label is the current filter, so after a pick it shows the chosen level's
		// name instead of "Map Selection".
		if(GUI.Button(selectLevelBtnRect, m_levelFilter)) {
			m_inLevelFilter = true;
		}
		/* get room level filter screen */
		
		/* special header for room listing */
		Rect roomListHeaderRect = new Rect(0, 0, m_serverListBGRect.width - 20, 25f);
		
		RoomInfo headerInfo = new RoomInfo("Room Name", null); /* it's just as easy, not to mention less hackish, to create a dummy RoomInfo with "Room Name" as a name */
		
		GUIStyle headerStyle = new GUIStyle(GUI.skin.box);
		headerStyle.fontSize = 16;
		headerStyle.alignment = TextAnchor.UpperLeft;
		/* end special header */
		
		
		/* actual room listing */
		Rect roomListBGRect = new Rect(m_serverListBGRect);
		// Together with the next line, shrinks the list area from the top by 35 pixels so the list
		// starts below the filter button.
		roomListBGRect.y = roomListBGRect.y + 35f; /* use a lower offset because we have the level filter button at the top */
		roomListBGRect.height = roomListBGRect.height - 35f;
		
		/* added 1 to the height to make room for the special header */
		m_serverListScrollPos = GUI.BeginScrollView( roomListBGRect, m_serverListScrollPos, new Rect(0, 0, roomListBGRect.width, (m_rooms.Count + 1) * 25.0f ) );
		
			GUI.color = Color.yellow;
			// The header is drawn through the same FPSNetRoom.ToGUI as the real rows, so its
			// columns line up with them.
			new FPSNetRoom(headerInfo).ToGUI(roomListHeaderRect, true, headerStyle);
			GUI.color = Color.white;
		
			for(int i = 0; i < m_rooms.Count; i++) {
				// Rooms on other levels are skipped before the row position moves, so shown rows
				// pack together with no gaps.
				if(m_levelFilter != "Map Selection" && RoomManager.GetRoomLevel(m_rooms[i].roomInfo) != m_levelFilter)
					continue;
				
				// The header rect is reused as a cursor: the first shown room lands 25 pixels
				// below the header, the next at 50, and so on.
				roomListHeaderRect.y += 25f;
			
				if(m_rooms[i].name == m_selectedRoomName) {
					GUI.color = Color.green;
				}
					
				// A true return from ToGUI is taken as a click on that row.
				if(m_rooms[i].ToGUI(roomListHeaderRect, false)) {
				
					// The name is what gets joined and highlighted, since m_rooms is rebuilt every
					// FixedUpdate and the index can later point at a different room.
					m_selectedRoom = i;
					m_selectedRoomName = m_rooms[i].name;
				}
			
				GUI.color = Color.white;
			
			}
		
		GUI.EndScrollView();
		
		// Places the Join button 5 pixels below the list area, aligned with its left edge.
		Rect joinGameRect = new Rect(roomListBGRect.x, roomListBGRect.y + roomListBGRect.height + 5f, 150f, 30f);
		
		// The button is drawn every frame, since it is evaluated before the selection check.
		if(GUI.Button(joinGameRect, new GUIContent("Join Game")) && m_selectedRoom != -1) {
			Messenger.Broadcast<string>("JoinRoom", m_selectedRoomName);
		}
	}
	
	/// <summary>
	/// Draws the create form every frame and re-checks every field each time: roomCreationIsOk
	/// starts true and each failed check clears it, so the create button acts only when all checks
	/// pass.
	/// </summary>
	void CreateRoomScreen() {
		
		bool roomCreationIsOk = true;
		
		Rect roomNameLabelRect = new Rect(m_serverListBGRect.x + 5f, m_serverListBGRect.y + 25f, 150f, 20f);
		Rect roomNameFieldRect = new Rect(m_serverListBGRect.x + 5f, m_serverListBGRect.y + 45f, 150f, 20f);
		
		GUI.Label(roomNameLabelRect, new GUIContent("RoomName:"));		
		m_newRoomName = GUI.TextField(roomNameFieldRect, m_newRoomName);
		
		bool clashingRoomName = false;
		// Names are checked against Photon's current room list, not m_rooms, with an exact,
		// case-sensitive comparison.
		RoomInfo[] roomInfo = PhotonNetwork.GetRoomList();
		for(int i = 0; i < roomInfo.Length; i++) {
			if(roomInfo[i].name == m_newRoomName) {
				clashingRoomName = true;
			}
		}
		
		// The empty-name message takes priority; the clash message is only shown for a non-empty
		// name.
		if(m_newRoomName.Length == 0) {
			Rect errorLabel = new Rect(roomNameFieldRect);
			errorLabel.x += 5f + roomNameFieldRect.width;
			
			GUI.color = Color.red;
			GUI.Label(errorLabel, new GUIContent("Must enter a name"));
			GUI.color = Color.white;
			
			roomCreationIsOk = false;
		}
		
		else if(clashingRoomName) {
			Rect errorLabel = new Rect(roomNameFieldRect);
			errorLabel.x += 5f + roomNameFieldRect.width;
			
			GUI.color = Color.red;
			GUI.Label(errorLabel, new GUIContent("Room already exists, enter a different name"));
			GUI.color = Color.white;
			
			roomCreationIsOk = false;
		}
		
		Rect maxPlayerRect = new Rect(m_serverListBGRect.x + 5f, m_serverListBGRect.y + 75f, 150f, 20f);
		Rect maxPlayerTFRect = new Rect(m_serverListBGRect.x + 5f, m_serverListBGRect.y + 95f, 150f, 20f);
		
		GUI.Label(maxPlayerRect, new GUIContent("Max Players:"));
		m_newRoomMaxPlayers = GUI.TextField(maxPlayerTFRect, m_newRoomMaxPlayers);
		// An empty field fails the parse, so the number error shows until digits are typed.
		if(!int.TryParse( m_newRoomMaxPlayers, out m_newRoomActualMaxPlayers)) {
			Rect errorLabel = new Rect(maxPlayerTFRect);
			errorLabel.x += 5f + maxPlayerTFRect.width;
			GUI.color = Color.red;
			GUI.Label(errorLabel, new GUIContent("Type numbers only please"));
			GUI.color = Color.white;
			
			roomCreationIsOk = false;
		}
		
		string[] gameTypeSelectionText = { "Free For All", "Team Match", "Team Capture The Flag" };
		
		Rect gameTypeLabelRect = new Rect(m_serverListBGRect.x + 5f, m_serverListBGRect.y + 155f, 150f, 20f);
		Rect gameTypeSelectionRect = new Rect(m_serverListBGRect.x + 5f, m_serverListBGRect.y + 175f, m_serverListBGRect.width - 10f, 20f);
		
		GUI.Label(gameTypeLabelRect, new GUIContent("Game Type"));
		m_selectedGameType = GUI.SelectionGrid(gameTypeSelectionRect, m_selectedGameType, gameTypeSelectionText, gameTypeSelectionText.Length);
		
		Rect scoreLimitLabelRect = new Rect(m_serverListBGRect.x + 5f, m_serverListBGRect.y + 195f, 150f, 20f);
		Rect scoreLimitFieldRect = new Rect(m_serverListBGRect.x + 5f, m_serverListBGRect.y + 215f, 150f, 20f);
		
		GUI.Label(scoreLimitLabelRect, new GUIContent("Score Limit"));
		m_newRoomScoreLimit = GUI.TextField(scoreLimitFieldRect, m_newRoomScoreLimit);
		
		// Examples: "abc" gives the number error, "0" or "501" gives the range error, and "500"
		// passes.
		if(!int.TryParse( m_newRoomScoreLimit, out m_newRoomActualScoreLimit)) {
			/* nonnumber entered */
			Rect errorLabel = new Rect(scoreLimitFieldRect);
			errorLabel.x += 5f + scoreLimitFieldRect.width;
			GUI.color = Color.red;
			GUI.Label(errorLabel, new GUIContent("Type numbers only please"));
			GUI.color = Color.white;
			
			roomCreationIsOk = false;
		}
		
		else if(m_newRoomActualScoreLimit < 1 || m_newRoomActualScoreLimit > 500) {
			
			Rect errorLabel = new Rect(scoreLimitFieldRect);
			errorLabel.x += 5f + scoreLimitFieldRect.width;
			// The label is widened by 100 pixels because this message is longer than the field.
			errorLabel.width += 100f;
			
			GUI.color = Color.red;
			GUI.Label(errorLabel, new GUIContent("Must be between 1 and 500"));
			GUI.color = Color.white;
			
			roomCreationIsOk = false;
		}
		
		// The create button sits 40 pixels above the bottom of the panel.
		Rect createRoomBtn = new Rect(m_serverListBGRect.x + 5f, m_serverListBGRect.y + m_serverListBGRect.height - 40f, 150f, 30f);
		
		if((GUI.Button(createRoomBtn, new GUIContent("Create room!")) && (roomCreationIsOk))) {
			
			CreateRoomSettings crSettings = new CreateRoomSettings();
			crSettings.m_maxPlayers = m_newRoomActualMaxPlayers;
			crSettings.m_scoreLimit = m_newRoomActualScoreLimit;
			crSettings.m_gameType = (NetGameType)m_selectedGameType;
			crSettings.m_roomName = m_newRoomName;
			// Respawn wait is always 10 here; the form has no field for it.
			crSettings.m_respawnWait = 10;
			crSettings.m_levelName = m_pickedLevel < 0 ? m_levels[0] : m_levels[m_pickedLevel];
			Debug.Log(m_newRoomName);
			// Broadcasts the settings; the room is created by whoever listens for "CreateRoom".
			Messenger.Broadcast<CreateRoomSettings>("CreateRoom", crSettings);
		}
		
		
		
	}
	
	/// <summary>
	/// Rebuilds the room list every physics step, but only while the component is enabled.
	/// </summary>
	void FixedUpdate() {
		UpdateLocalRooms();
	}
	
	private void Enable() {
		this.enabled = true;
	}
	
	private void Disable() {
		this.enabled = false;	
	}
	
	/// <summary>
	/// Refreshes the list as soon as Photon reports a room list instead of waiting for the next
	/// physics step.
	/// </summary>
	private void OnReceivedRoomList() {
		Debug.Log("Got room list");
        UpdateLocalRooms();
	}

    private void OnReceivedRoomListUpdate() {
        Debug.Log("Got room list update");
        UpdateLocalRooms();
    }
    /// <summary>
    /// Going through ReadyRoom.instance creates that singleton if it does not exist yet, then turns
    /// it on before the lobby hides itself.
    /// </summary>
    private void OnJoinedRoom() {
		ReadyRoom.instance.enabled = true;
		Disable();
	}
	
	/// <summary>
	/// Clears the list and wraps each RoomInfo again, so m_rooms mirrors Photon's list and a given
	/// index can point at a different room after each rebuild.
	/// </summary>
	private void UpdateLocalRooms() {
		m_rooms.Clear();
		RoomInfo[] roomInfo = PhotonNetwork.GetRoomList();
		for(int i = 0; i < roomInfo.Length; i++) {
			m_rooms.Add(new FPSNetRoom(roomInfo[i]));
		}
	}

}
