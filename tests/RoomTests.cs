/*
 * Tests the menus from the first screen to the match: name entry, the main screen and lobby GUI,
 * the battle mode room panel, the ready room and the in-match scoreboard. Tests drive the game
 * with Run command lines and read labels with Text. Captions and Control read only the last GUI
 * frame, so they reflect what was most recently drawn. Other players and their rooms are simulated
 * with "other" commands.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RoomTests : World
{
	/// <summary>
	/// Reaches the room creation panel through the demo and battle mode buttons.
	/// </summary>
	static void Battle() { Host.Start(); Run("wait", "click \"Try Demo Button\"", "click \"Battle Mode Button\""); }
	static List<string> Captions(string kind) { return GUI.lastFrame.FindAll(c => c.kind == kind).ConvertAll(c => c.caption); }
	/// <summary>
	/// Returns null when no control in the last frame has the caption, which lets tests assert that
	/// a message is gone.
	/// </summary>
	static GUIControl Control(string caption) { return GUI.lastFrame.Find(c => c.caption == caption); }

	[Fact]
	public void CreatingARoomStepsItsSettingsAndEntersTheReadyRoom()
	{
		Battle();
		// Five plus clicks on each setting, then four more score clicks, read as 16 players, score
		// 500 and 16:00.
		for (int i = 0; i < 5; i++) Run("click \"Players Plus Button\"", "click \"Score Plus Button\"", "click \"Time Plus Button\"");
		Run("click \"Score Plus Button\"", "click \"Score Plus Button\"", "click \"Score Plus Button\"", "click \"Score Plus Button\"");
		Assert.Equal(new string[] { "16", "500", "16:00" }, new string[] { Text("PlayerLabel"), Text("ScoreLabel"), Text("TimeLabel") });
		for (int i = 0; i < 7; i++) Run("click \"Players Minus Button\"", "click \"Time Minus Button\"");
		Run("click \"Score Minus Button\"");
		Assert.Equal(new string[] { "4", "450", "4:00" }, new string[] { Text("PlayerLabel"), Text("ScoreLabel"), Text("TimeLabel") });
		// With no map or game type picked, Start Room creates no room.
		Run("click \"Start Room Button\"", "frames 3");
		Assert.Null(PhotonNetwork.room);
		Run("pick Maplist Industrial", "pick GameTypeList \"Capture The Flag\"", "click \"Start Room Button\"", "frames 3");
		Assert.Equal("ReadyRoom", Application.loadedLevelName);
		Assert.Equal("scene industrial_final", Text("Level"));
		Room room = PhotonNetwork.room;
		Assert.Equal(4, room.maxPlayers);
		// A time of 4:00 is stored as 240 seconds.
		Assert.Equal(new object[] { "scene industrial_final", 2, 450, 240f, 10 }, new object[] { room.customProperties["LevelName"], room.customProperties["GameType"], room.customProperties["ScoreLimit"], room.customProperties["TimeLimit"], room.customProperties["RespawnWait"] });
	}

	[Fact]
	public void TheRoomListShowsOtherPlayersRoomsAndJoinsThem()
	{
		Battle();
		// Quoted arguments keep their spaces and apostrophes. The list shows the map's display
		// name and one of eight places taken.
		Run("other room Bob \"Bob's\" 8 \"scene warehouse\"", "frames 2");
		Assert.Equal(new string[] { "Warehouse", "1 / 8" }, new string[] { Text("MapNameLabel"), Text("MaxPlayersLabel") });
		Assert.Equal("Bob's", Find("Join Button").GetComponent<JoinButton>().serverName);
		Run("click \"Join Button\"", "frames 2");
		Assert.Equal("ReadyRoom", Application.loadedLevelName);
		Assert.Equal("scene warehouse", Text("Level"));
		// Bob, who made the room, comes before the local player.
		Assert.Equal(new string[] { "Bob", PhotonNetwork.playerName }, System.Array.ConvertAll(PhotonNetwork.playerList, p => p.name));
	}

	[Fact]
	public void NameEntryWaitsForTheConnectionThenNamesThePlayerAndSwapsMenus()
	{
		Scenes.Register();
		EngineHost.LoadScene("MainMenu");
		// Clicking Connect first only shows the name panel; after three frames the typed name is
		// accepted.
		Run("click \"Connect Button\"");
		Assert.True(Active("NameEntryPanel"));
		Run("frames 3", "type \"Name Input\" Ann", "click \"Connect Button\"");
		Assert.Equal("Ann", PhotonNetwork.playerName);
		Assert.False(Active("NameEntryPanel"));
		Assert.True(Active("MainScreenMenu(Clone)"));
		EngineHost.Reset();
		// An empty name falls back to Guest followed by one or two digits.
		NameEntry(string.Empty);
		Assert.Matches("^Guest[0-9]{1,2}$", PhotonNetwork.playerName);
	}

	[Fact]
	public void TheMainScreenLeadsToTheLobbyAndBack()
	{
		NameEntry("Ann");
		Assert.Equal(new List<string> { "Lobby", "Quick Match" }, Captions("Toolbar"));
		Run("gui Lobby");
		Assert.Equal(new List<string> { "Room List", "Create Room" }, Captions("Toolbar"));
		Run("gui \"To main screen\"");
		Assert.Equal(new List<string> { "Lobby", "Quick Match" }, Captions("Toolbar"));
	}

	[Fact]
	public void TheLobbyListsFiltersAndJoinsRooms()
	{
		NameEntry("Ann");
		Run("other room Bob Factory 8 \"scene industrial_final\"", "other room Cat Depot 6 \"scene warehouse\"", "gui Lobby");
		Assert.Equal(new List<string> { "Map Selection", "Factory", "1/8", "scene industrial_final", "Depot", "1/6", "scene warehouse", "Join Game", "To main screen" }, Captions("Button"));
		Run("gui \"Map Selection\"");
		// "gui #n" clicks by control index. The untitled button in Map Selection filters the list
		// down to the industrial map.
		Run("gui #" + GUI.lastFrame.FindIndex(c => c.kind == "Button" && c.caption == string.Empty));
		Assert.Equal(new List<string> { "scene industrial_final", "Factory", "1/8", "scene industrial_final", "Join Game", "To main screen" }, Captions("Button"));
		Run("gui Factory");
		// A clicked room turns green to mark it as selected.
		Assert.Equal(Color.green, Control("Factory").color);
		Run("gui \"Join Game\"", "frames 2");
		Assert.Equal("ReadyRoom", Application.loadedLevelName);
		Assert.Equal("Factory", PhotonNetwork.room.name);
	}

	[Fact]
	public void TheLobbyChecksANewRoomBeforeCreatingIt()
	{
		NameEntry("Ann");
		Run("other room Bob Taken 8 \"scene industrial_final\"", "gui Lobby", "gui \"Create Room\"");
		Assert.Equal(Color.red, Control("Must enter a name").color);
		// Two numbers-only hints show before anything is typed.
		Assert.Equal(2, Captions("Label").FindAll(c => c == "Type numbers only please").Count);
		Run("guitype RoomName: Taken", "guitype \"Max Players:\" 8", "guitype \"Score Limit\" 900");
		Assert.NotNull(Control("Room already exists, enter a different name"));
		// A score of 900 breaks the 1 to 500 rule and Taken matches Bob's room, so Create room!
		// makes nothing.
		Assert.Equal(Color.red, Control("Must be between 1 and 500").color);
		Run("gui \"Create room!\"");
		Assert.Null(PhotonNetwork.room);
		Run("guitype RoomName: Mine", "guitype \"Score Limit\" 300");
		// A fresh name and a score of 300 clear every warning.
		Assert.Empty(Captions("Label").FindAll(c => c.StartsWith("Must") || c.StartsWith("Type") || c.StartsWith("Room already")));
		Run("gui \"Create room!\"", "frames 2");
		Assert.Equal("Mine", PhotonNetwork.room.name);
		Assert.Equal(8, PhotonNetwork.room.maxPlayers);
		Assert.Equal("scene industrial_final", Text("Level"));
		Run("click \"Ready Button\"", "frames 100");
		Assert.Equal("scene industrial_final", Application.loadedLevelName);
	}

	[Fact]
	public void QuickMatchMakesARoomWhenNoneIsOpenAndJoinsOneThatIs()
	{
		NameEntry("Ann");
		// ClickControl takes the control's index in the last GUI frame.
		EngineHost.ClickControl(GUI.lastFrame.FindIndex(c => c.caption == "Quick Match"));
		Frames(1);
		// With no open room, quick match shows Connecting. It then creates a ten-player room in
		// TestMatchScene and resumes the message queue.
		Assert.NotNull(Control("Connecting"));
		Run("frames 2");
		Assert.Equal("TestMatchScene", Application.loadedLevelName);
		Assert.Equal(10, PhotonNetwork.room.maxPlayers);
		Assert.Null(Control("Connecting"));
		Assert.True(PhotonNetwork.isMessageQueueRunning);
		EngineHost.Reset();
		NameEntry("Ann");
		// With Bob's Open room listed, quick match joins that room instead.
		Run("other room Bob Open 8 TestMatchScene", "gui \"Quick Match\"", "frames 2");
		Assert.Equal("Open", PhotonNetwork.room.name);
		Assert.Equal("TestMatchScene", Application.loadedLevelName);
	}

	[Fact]
	public void TheReadyRoomShowsEachPlayerAndStartsTheMatchWhenAllAreReady()
	{
		Battle();
		Run("pick Maplist Warehouse", "click \"Start Room Button\"", "frames 3");
		// Row 2 is the local player and row 3 is Bob, who joins next.
		Assert.Equal(new string[] { PhotonNetwork.playerName, "Waiting", "Lvl 1" }, new string[] { Text("PlayerName#2"), Text("ReadyLabel#2"), Text("Player Level#2") });
		Run("other join Bob", "frames 2");
		Assert.Equal(new string[] { "Bob", "Waiting" }, new string[] { Text("PlayerName#3"), Text("ReadyLabel#3") });
		Run("click \"Ready Button\"", "frames 100");
		Assert.Equal("Ready!", Text("ReadyLabel#2"));
		// The local player's ready alone keeps the ready room, even after 100 frames; Bob's ready
		// starts the match.
		Assert.Equal("ReadyRoom", Application.loadedLevelName);
		Run("other ready Bob");
		Assert.Equal("scene warehouse", Application.loadedLevelName);
		Assert.Equal(RoomState.IN_MATCH, RoomManager.state);
		Assert.False(ReadyRoom.instance.enabled);
	}

	[Fact]
	public void TabTogglesTheScoreboardWithARowPerPlayer()
	{
		Host.Start();
		// The login makes alice the player name shown on the scoreboard.
		Run("wait", "type UsernameLabel alice", "type PasswordLabel wonder", "click \"Login Button\"", "wait", "wait", "click \"Battle Mode Button\"");
		Run("pick Maplist Industrial", "click \"Start Room Button\"", "frames 3", "other join Bob", "click \"Ready Button\"", "frames 100", "other ready Bob");
		Camera camera = Find("ScoreBoard_").transform.Find("Camera").camera;
		// Tab toggles the scoreboard's camera, which is hidden at match start.
		Assert.False(camera.enabled);
		Run("key Tab");
		Assert.True(camera.enabled);
		Assert.Equal(new string[] { "alice", "0", "0", "0", "1200" }, new string[] { Text("Name"), Text("Points"), Text("Out"), Text("Ratio"), Text("PP") });
		Assert.Equal("Bob", Text("Name#2"));
		Run("key Tab");
		Assert.False(camera.enabled);
	}
}
