// The host's part: builds each scene's objects in code, as the scene files would hold them. Missing art is a
// blank placeholder: blank textures, silent clips of a length.
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// All three names are registered to the same Match builder. The main menu's level list refers
	/// to two of them by name.
	/// </summary>
	public static readonly string[] MatchLevels = { "TestMatchScene", "scene industrial_final", "scene warehouse" };

	/// <summary>The paintball prefab of the match scene last built.</summary>
	public static PaintBall paintBallPrefab;

	public static void Register()
	{
		// Each scene name is tied to a builder method that creates that scene's objects when
		// EngineHost loads it.
		EngineHost.RegisterScene("MainMenu", MainMenu);
		EngineHost.RegisterScene("ReadyRoom", ReadyRoomScene);
		foreach (string level in MatchLevels) EngineHost.RegisterScene(level, Match);
	}

	public static GameObject Make(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the root, where Host.Show starts a tree from it.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static UILabel Label(string name, GameObject parent, string text)
	{
		UILabel label = Make(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>A button whose clicks (or hovers) NGUI sends on to the handler on the target.</summary>
	static GameObject Button(string name, GameObject parent, GameObject target, string function)
	{
		// The button is a bare object with a UIButtonMessage, with no sprite or collider. Host's
		// click line sends OnClick to it directly.
		GameObject button = Make(name, parent);
		Message(button, target, function, UIButtonMessage.Trigger.OnClick);
		return button;
	}

	/// <summary>
	/// Each call adds a separate UIButtonMessage, so one button can carry several triggers, as the
	/// battle and sport buttons do.
	/// </summary>
	static void Message(GameObject button, GameObject target, string function, UIButtonMessage.Trigger trigger)
	{
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		message.trigger = trigger;
	}

	/// <summary>
	/// This makes a silent mono clip at 44100 Hz with seconds × 44100 samples, truncated. For
	/// example, 0.5 s gives 22050 samples and 120 s gives 5,292,000.
	/// </summary>
	public static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

	static TweenColor Tween(GameObject go, GameObject receiver, string callWhenFinished)
	{
		TweenColor tween = go.AddComponent<TweenColor>();
		// The tween is created disabled, so under NGUI it does not play until something enables
		// it. It then runs for half a second toward red and calls callWhenFinished on the
		// receiver. With a null receiver, as on the background, no handler is named.
		tween.enabled = false;
		tween.duration = 0.5f;
		tween.to = Color.red;
		tween.eventReceiver = receiver;
		tween.callWhenFinished = callWhenFinished;
		return tween;
	}

	static void MainMenu()
	{
		GameObject camera = Make("Main Camera", null);
		// The MainCamera tag is what Unity's Camera.main looks up.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		MenuHelper helper = Make("MenuHelper", null).AddComponent<MenuHelper>();
		// The first entry is a placeholder whose display text matches the Maplist's starting
		// selection.
		helper.levels = new MenuHelper.Level[] {
			NewLevel("Select", "Select a map..."), NewLevel("scene industrial_final", "Industrial"), NewLevel("scene warehouse", "Warehouse") };
		// The rank thresholds rise as 0, 500, 1000, 2500 and 5000 points needed.
		helper.playerLevels = new MenuHelper.PlayerRank[] {
			NewRank("Rookie", 1, 0), NewRank("Private", 2, 500), NewRank("Corporal", 3, 1000), NewRank("Sergeant", 4, 2500), NewRank("Captain", 5, 5000) };

		// One blank 256×128 texture is the only level image.
		Make("FrontEndResources", null).AddComponent<FrontEndResources>().m_levelImages = new Texture2D[] { new Texture2D(256, 128) };

		GameObject manager = Make("MainMenuManager", null);
		// The manager's AudioSource holds a 120-second silent clip.
		manager.AddComponent<AudioSource>().clip = Clip("intro music", 120);
		GameObject root = Make("UI Root", null);

		GameObject background = Make("backGroundSprite", root);
		background.AddComponent<UISprite>();
		Tween(background, null, null);
		GameObject backgroundAnimation = Make("BackgroundAnimation", root);
		backgroundAnimation.AddComponent<RotateContainer>().y = 5;
		GameObject scaleObject = Make("ScaleObject", camera);

		GameObject login = Make("LoginMenuPanel", root);
		Label("UsernameLabel", login, string.Empty);
		Label("PasswordLabel", login, string.Empty);
		foreach (string warning in new string[] { "UsernameIncorrect", "PasswordIncorrect" })
			Label(warning, login, string.Empty).gameObject.AddComponent<Animation>().AddClip(new AnimationClip("WarningFlash", 1), "WarningFlash");
		Button("Login Button", login, manager, "LoginClick");
		Button("Register Button", login, manager, "RegisterClick");
		Button("Forgot Password Button", login, manager, "ForgotPasswordClick");
		Button("Try Demo Button", login, manager, "TryDemoClick");
		Make("Website Button", login).AddComponent<LoadWebsiteURL>().url = "http://www.portal.example";

		GameObject versionFailed = Make("VersionFailedPanel", root);
		Label("VersionFailedLabel", versionFailed, "A new version is out: download it to play.");
		Button("Download Button", versionFailed, manager, "VersionFailedClick");

		GameObject server = Make("ServerMenuPanel", root);
		Label("AmericaPingLabel", server, "-");
		Label("EuropePingLabel", server, "-");
		Label("AsiaPingLabel", server, "-");
		Button("America Button", server, manager, "OnAmericaClick");
		Button("Europe Button", server, manager, "OnEuropeClick");
		Button("Asia Button", server, manager, "OnAsiaClick");
		GameObject battle = Button("Battle Mode Button", server, manager, "BattleModeClick");
		// The battle button carries three messages: click, mouse over and mouse out, all aimed at
		// the manager.
		Message(battle, manager, "BattleModeMouseOver", UIButtonMessage.Trigger.OnMouseOver);
		Message(battle, manager, "BattleModeHoverMouseOut", UIButtonMessage.Trigger.OnMouseOut);
		Label("Battle Mode Label", server, "Battle mode: fight other players online");
		GameObject sport = Button("Sport Mode Button", server, manager, "SportModeClick");
		Message(sport, manager, "SportModeMouseOver", UIButtonMessage.Trigger.OnMouseOver);
		Message(sport, manager, "SportModeMouseOut", UIButtonMessage.Trigger.OnMouseOut);
		Label("Sport Mode Label", server, "Sport mode: coming soon");
		// Both warnings finish by calling a handler on the manager, ServerTweenFinish or
		// SportTweenFinish.
		Tween(Label("SelectServerWarning", server, "Select a server first").gameObject, manager, "ServerTweenFinish");
		Tween(Label("SportModeWarning", server, "Sport mode is not available yet").gameObject, manager, "SportTweenFinish");

		GameObject main = Make("MainMenuPanel", root);
		Label("Player Name", main, string.Empty);
		Label("P-Points Stats", main, "0");
		Label("P-Coins Stats", main, "0");
		Label("Player Level", main, string.Empty);
		Button("Character Button", main, manager, "CharacterPanelClick");
		Button("Room Button", main, manager, "RoomPanelClick");
		Button("Options Button", main, manager, "OptionsClick");
		// Log out also has a MenuNavigation whose next panel is the login panel.
		Button("Log Out Button", main, manager, "LogOutClick").AddComponent<MenuNavigation>().nextMenuPanel = login;

		// The room, character and options panels sit under MainMenuPanel, so they are active in
		// the hierarchy only while that panel is active.
		GameObject room = Make("RoomPanel", main);
		Make("ServerGrid", room).AddComponent<UIGrid>();
		UIPopupList maps = Make("Maplist", room).AddComponent<UIPopupList>();
		// Maplist gets no items here, only the selection matching levels[0].
		maps.selection = "Select a map...";
		UIPopupList gameTypes = Make("GameTypeList", room).AddComponent<UIPopupList>();
		gameTypes.items.Add("Free 4 All");
		gameTypes.items.Add("Capture The Flag");
		gameTypes.selection = "Free 4 All";
		// The starting values shown are 8 players, a score of 100 and a time of 8:00.
		Label("PlayerLabel", room, "8");
		Label("ScoreLabel", room, "100");
		Label("TimeLabel", room, "8:00");
		foreach (string step in new string[] { "Players", "Score", "Time" })
		{
			// This loop makes six buttons whose handler names follow the step. For example,
			// "Players Minus Button" calls PlayersMinusClick.
			Button(step + " Minus Button", room, manager, step + "MinusClick");
			Button(step + " Plus Button", room, manager, step + "PlusClick");
		}
		Button("Start Room Button", room, manager, "StartRoomClick");

		GameObject character = Make("CharacterCustomPanel", main);
		GameObject model = Make("Character Model", character);
		model.AddComponent<LookAtCameraForMainMenu>().speed = 10;
		// Two repeat buttons rotate the model, one with left set and one with right set.
		foreach (bool left in new bool[] { true, false })
		{
			UIRepeatButton turn = Make(left ? "Turn Left Button" : "Turn Right Button", character).AddComponent<UIRepeatButton>();
			turn.objectToRotate = model;
			turn.left = left;
			turn.right = !left;
		}
		Button("Paintball Colour Button", character, manager, "CreateColors");

		GameObject options = Make("OptionsMenuPanel", main);
		Label("QualityLabel", options, string.Empty);
		Label("AALabel", options, string.Empty);
		foreach (string setting in new string[] { "Quality", "AA" })
		{
			// This makes four buttons, from QualityPlusClick to AAMinusClick.
			Button(setting + " Plus Button", options, manager, setting + "PlusClick");
			Button(setting + " Minus Button", options, manager, setting + "MinusClick");
		}

		GameObject colours = Make("ColorPickerPanel", root);
		Make("ColorPickerGrid", colours).AddComponent<UIGrid>();

		GameObject nameEntry = Make("NameEntryPanel", root);
		UIInput nameInput = Make("Name Input", nameEntry).AddComponent<UIInput>();
		MainMenuConnectToServer connect = Make("Connect Button", nameEntry).AddComponent<MainMenuConnectToServer>();
		// The connect button reads the name input, and nextMenu is a prefab carrying MainScreen,
		// LobbyScreen and QuickMatchInitializer.
		connect.input = nameInput;
		connect.thisMenu = nameEntry;
		connect.nextMenu = EngineHost.Prefab(() => {
			GameObject next = new GameObject("MainScreenMenu");
			next.AddComponent<MainScreen>();
			next.AddComponent<LobbyScreen>();
			next.AddComponent<QuickMatchInitializer>();
			return next;
		});

		MainMenuManager menu = manager.AddComponent<MainMenuManager>();
		// allPanels holds the login, server, main and colour panels. VersionFailedPanel and
		// NameEntryPanel are not in it.
		menu.allPanels = new GameObject[] { login, server, main, colours };
		menu.backgroundAnimation = backgroundAnimation.transform;
		menu.scaleObject = scaleObject.transform;
		// These are five swatch colours. new Color(0, 0, 1) is blue with alpha 1.
		menu.paintballColors = new Color[] { Color.red, Color.green, new Color(0, 0, 1), Color.yellow, Color.white };
		menu.loginFailClip = Clip("login fail", 0.5f);
		menu.loginSuccessClip = Clip("login success", 0.5f);
		menu.paintballObject = EngineHost.Prefab(() => {
			GameObject swatch = new GameObject("PaintballSwatch");
			Make("Sprite", swatch).AddComponent<UISlicedSprite>();
			return swatch;
		});
		// Each room line prefab has two labels and a JoinButton.
		menu.roomLine = EngineHost.Prefab(() => {
			GameObject line = new GameObject("RoomLine");
			Label("MapNameLabel", line, string.Empty);
			Label("MaxPlayersLabel", line, string.Empty);
			Make("Join Button", line).AddComponent<JoinButton>();
			return line;
		});
	}

	/// <summary>
	/// Pairs a scene name with the text shown for it.
	/// </summary>
	static MenuHelper.Level NewLevel(string name, string display)
	{
		MenuHelper.Level level = new MenuHelper.Level();
		level.name = name;
		level.nametoDisplay = display;
		return level;
	}

	static MenuHelper.PlayerRank NewRank(string name, int level, int ppNeeded)
	{
		MenuHelper.PlayerRank rank = new MenuHelper.PlayerRank();
		rank.levelName = name;
		rank.level = level;
		rank.ppNeeded = ppNeeded;
		return rank;
	}

	/// <summary>
	/// The ready button sends ReadyButtonClick to its own ReadyRoomHelper. PlayerLine is built as a
	/// scene object under the root, with its ReadyLabel under a "Ready" child.
	/// </summary>
	static void ReadyRoomScene()
	{
		GameObject root = Make("UI Root", null);
		Label("Level", root, string.Empty);
		Label("Name", root, string.Empty);
		Make("PlayerGrid", root).AddComponent<UIGrid>();
		GameObject line = Make("PlayerLine", root);
		Label("PlayerName", line, string.Empty);
		Label("Player Level", line, string.Empty);
		Label("ReadyLabel", Make("Ready", line), string.Empty);
		GameObject ready = Make("Ready Button", root);
		ready.AddComponent<ReadyRoomHelper>();
		Message(ready, ready, "ReadyButtonClick", UIButtonMessage.Trigger.OnClick);
	}

	/// <summary>
	/// Builds the same objects for every one of the three match level names.
	/// </summary>
	static void Match()
	{
		GameObject camera = Make("Main Camera", null);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		ScoreBoard board = Make("ScoreBoard_", null).AddComponent<ScoreBoard>();
		Make("Camera", board.gameObject).AddComponent<Camera>();
		// Each score line prefab has five label columns and a MovePlayerLine.
		board.m_playerLine = EngineHost.Prefab(() => {
			GameObject line = new GameObject("ScoreLine");
			foreach (string column in new string[] { "Name", "Points", "Out", "Ratio", "PP" }) Label(column, line, string.Empty);
			line.AddComponent<MovePlayerLine>();
			return line;
		});
		// The grid is a separate root object, not a child of the scoreboard.
		Make("ScoreboardGrid", null).AddComponent<UIGrid>();

		GameObject wall = Make("Wall", null);
		wall.transform.position = new Vector3(0, 0, 20);
		// The wall's box spans x and y from -10 to 10 and z from 19.5 to 20.5, giving shots a
		// surface 20 units ahead of the origin.
		wall.AddComponent<BoxCollider>().size = new Vector3(20, 20, 1);
		wall.AddComponent<MeshRenderer>();

		// The player's first-person arms, their fields set before Awake as the prefab holds them.
		Camera gunCam = Make("GunCam", null).AddComponent<Camera>();
		Transform home = Make("Home", null).transform, sight = Make("Sight", null).transform;
		// Home stays at the origin, and the sight point sits 0.1 up and 0.2 forward.
		sight.position = new Vector3(0, 0.1f, 0.2f);
		Object.Instantiate(EngineHost.Prefab(() => {
			GameObject arms = new GameObject("Arms");
			Animation animation = arms.AddComponent<Animation>();
			// Walking and rifle_hip_idle are one-second looping clips. Reload and Fire are
			// half-second clips that keep the default wrap mode.
			foreach (string loop in new string[] { "Walking", "rifle_hip_idle" })
			{
				animation.AddClip(new AnimationClip(loop, 1), loop);
				animation[loop].wrapMode = WrapMode.Loop;
			}
			foreach (string once in new string[] { "Reload", "Fire" }) animation.AddClip(new AnimationClip(once, 0.5f), once);
			FPAnimController controller = arms.AddComponent<FPAnimController>();
			controller.m_gunPivot = Make("Pivot", arms).transform;
			controller.m_homePosition = home;
			controller.m_sightPosition = sight;
			controller.m_gunCam = gunCam.transform;
			controller.m_mainCam = camera.transform;
			controller.m_sightSpeed = 4;
			// CameraAnimator is a plain object, not a component. It bounces the main camera by 0.1
			// with the Walking animation.
			controller.m_camAnimator = new CameraAnimator();
			controller.m_camAnimator.m_camera = camera.transform;
			controller.m_camAnimator.m_walkAnimation = "Walking";
			controller.m_camAnimator.m_bounceMagnitude = 0.1f;
			controller.m_GunClip = Make("GunClip", arms).transform;
			controller.m_GunClip.gameObject.AddComponent<MeshRenderer>();
			return arms;
		}));

		Make("PaintBallManager", null).AddComponent<PaintBallManager>();
		GameObject decals = Make("DecalManager", null);
		// The decal manager's object carries a ParticleEmitter alongside it.
		decals.AddComponent<ParticleEmitter>();
		decals.AddComponent<DecalManager>();

		// This is overwritten each time a match scene is built. It keeps the PaintBall component
		// of the prefab, not its object.
		paintBallPrefab = EngineHost.Prefab(() => {
			GameObject ball = new GameObject("PaintBall");
			ball.AddComponent<MeshRenderer>().sharedMaterial = new Material("Paint");
			ball.AddComponent<AudioSource>();
			BoxCollider near = ball.AddComponent<BoxCollider>();
			near.isTrigger = true;
			// This is a trigger box 2 units on each side, reaching 1 unit out from the ball's
			// centre.
			near.size = new Vector3(2, 2, 2);
			PaintBall paint = ball.AddComponent<PaintBall>();
			DecalType splat = new DecalType();
			splat.i_material = new Material("Splat");
			// A single splat decal type uses the "Splat" material.
			paint.m_splatPrefab = new DecalType[] { splat };
			paint.m_particleEffect = new GameObject("SplatEffect");
			Make("Drop", paint.m_particleEffect);
			paint.m_shotSoundPrefab = Sound("ShotSound");
			paint.m_impactSoundPrefab = Sound("ImpactSound");
			paint.wooshSounds = new AudioClip[] { Clip("woosh", 0.4f) };
			return ball;
		}).GetComponent<PaintBall>();
	}

	/// <summary>
	/// A sound object holds a 0.3-second silent clip and a ModAudioSource at volume 0.8 and pitch
	/// 1, each with a random value of 0.1.
	/// </summary>
	static GameObject Sound(string name)
	{
		GameObject sound = new GameObject(name);
		sound.AddComponent<AudioSource>().clip = Clip(name, 0.3f);
		ModAudioSource mod = sound.AddComponent<ModAudioSource>();
		mod.m_volume = 0.8f;
		mod.m_volumeRandom = 0.1f;
		mod.m_pitch = 1;
		mod.m_pitchRandom = 0.1f;
		return sound;
	}
}
