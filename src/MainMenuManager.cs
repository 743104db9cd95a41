/*
 * Runs a multi-panel main menu. Start looks up every widget by scene name, then MainMenuSetup
 * hides all panels except login and starts a web version check. Login posts the credentials to a
 * web endpoint and counts failed tries; on success it fetches a numeric player id and shows the
 * server panel, while the demo path skips login and uses a random name. Choosing a region rewrites
 * the Photon settings and disconnects, and the disconnect callback then reconnects to that region.
 * Room settings are stepped within fixed ranges and broadcast through Messenger, and FixedUpdate
 * refreshes ping, the room list and quality labels for whichever panel is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    /// <summary>
    /// Only America and Europe have connection settings in this class; choosing Asia records the
    /// choice but leads to no connect call, and BattleModeClick answers it with the server warning.
    /// </summary>
    private enum Server
    {
        America,
        Europe,
        Asia
    }

    /// <summary>
    /// Europe is the default, so BattleModeClick and TryDemoClick work before any region button is
    /// pressed.
    /// </summary>
    private Server selectedServer = Server.Europe;
    private MenuHelper MenuHelper;

    /// <summary>
    /// Assigned in the inspector; every entry is hidden together by MainMenuSetup and again when
    /// the version check fails.
    /// </summary>
    public GameObject[] allPanels;
    private GameObject loginMenuPanel;
    private GameObject roomMenuPanel;
    private GameObject serverMenuPanel;
    private GameObject mainMenuPanel;
    private GameObject characterMenuPanel;
    private GameObject optionsMenuPanel;

    UISprite backGroundSprite;

    GameObject battleLabel;
    GameObject sportLabel;

    UILabel qualityLabel;
    UILabel antiAliasingLabel;
    UILabel playerNameLabel;
    UILabel timeLabel;

    AudioSource introMusic;
    /// <summary>
    /// Set once battle mode is entered; from then on Update lowers the intro music volume every
    /// frame.
    /// </summary>
    bool fadeMusic = false;

    TweenColor sportModeWarning;

    GameObject versionFailedPanel;

    UILabel usernameLabel;
    UILabel passwordLabel;

    GameObject usernameWarning;
    GameObject passwordWarning;

    GameObject mapList;

    /// <summary>
    /// Index 0 is America, 1 Europe and 2 Asia, matching the order Start fills them; FixedUpdate
    /// writes only the first two.
    /// </summary>
    UILabel[] pingLabels = new UILabel[3];

    /// <summary>
    /// Remaining login tries; LoginFailed lowers it by one per failure, and LoginClick stops
    /// sending requests once it reaches zero.
    /// </summary>
    int loginAttempts = 10;

    public AudioClip loginFailClip;
    public AudioClip loginSuccessClip;

    UIPopupList levelInput;

    /// <summary>
    /// Stepped by 2 between 4 and 16; for example, from 8, two minus clicks give 6 then 4, and
    /// further clicks leave it at 4.
    /// </summary>
    int maxPlayers = 8;
    /// <summary>
    /// Stepped by 50 between 100 and 500.
    /// </summary>
    int scoreLimit = 100;
    /// <summary>
    /// Match length in seconds, stepped by 120 between 240 and 960; 480 is shown as 8:00.
    /// </summary>
    int timeLimitInput = 480;
    /// <summary>
    /// Copied from timeLimitInput only when a room is started.
    /// </summary>
    float timeLimit = 480;
    string pickedLevel = "Free 4 All";

    List<GameObject> createdRooms = new List<GameObject>();
	
	UILabel playersLabel;
    UILabel scoreLabel;

    UIPopupList gameTypeList;

    /// <summary>
    /// The array reference last returned by PhotonNetwork.GetRoomList; UpdateRooms compares
    /// references, not contents, to decide whether to rebuild the rows.
    /// </summary>
    public RoomInfo[] lastRoomList;

    string version;

    public Transform backgroundAnimation;
    public Transform scaleObject;

    public Color[] paintballColors;

    Color selectedColor;

    public GameObject paintballObject;

    GameObject colorPickerPanel;

    string versionResult;

    string userResult;
    string userID;

    bool colorsCreated;

    int respawnWait;

    NetGameType pickedGameType;

    UIGrid serverGrid;

    GameObject serverGridGO;

    public GameObject roomLine;

    void Start()
    {
        // GameObject.Find only returns active objects, so every lookup here must run while the
        // panels are still shown, before MainMenuSetup hides them.
        pingLabels[0] = GameObject.Find("AmericaPingLabel").GetComponent<UILabel>();
        pingLabels[1] = GameObject.Find("EuropePingLabel").GetComponent<UILabel>();
        pingLabels[2] = GameObject.Find("AsiaPingLabel").GetComponent<UILabel>();

        loginMenuPanel = GameObject.Find("LoginMenuPanel");
        roomMenuPanel = GameObject.Find("RoomPanel");
        serverMenuPanel = GameObject.Find("ServerMenuPanel");
        mainMenuPanel = GameObject.Find("MainMenuPanel");
        backGroundSprite = GameObject.Find("backGroundSprite").GetComponent<UISprite>();
        battleLabel = GameObject.Find("Battle Mode Label");
        sportLabel = GameObject.Find("Sport Mode Label");
        serverGridGO = GameObject.Find("ServerGrid");
        characterMenuPanel = GameObject.Find("CharacterCustomPanel");
        optionsMenuPanel = GameObject.Find("OptionsMenuPanel");
        serverGrid = GameObject.Find("ServerGrid").GetComponent<UIGrid>();
        scoreLabel = GameObject.Find("ScoreLabel").GetComponent<UILabel>();
        playersLabel = GameObject.Find("PlayerLabel").GetComponent<UILabel>();
        qualityLabel = GameObject.Find("QualityLabel").GetComponent<UILabel>();
        antiAliasingLabel = GameObject.Find("AALabel").GetComponent<UILabel>();
        levelInput = GameObject.Find("Maplist").GetComponent<UIPopupList>();
        mapList = GameObject.Find("Maplist");
        MenuHelper = GameObject.Find("MenuHelper").GetComponent<MenuHelper>();
        gameTypeList = GameObject.Find("GameTypeList").GetComponent<UIPopupList>();
        playerNameLabel = GameObject.Find("Player Name").GetComponent<UILabel>();
        timeLabel = GameObject.Find("TimeLabel").GetComponent<UILabel>();
        sportModeWarning = GameObject.Find("SportModeWarning").GetComponent<TweenColor>();
        versionFailedPanel = GameObject.Find("VersionFailedPanel");
        usernameLabel = GameObject.Find("UsernameLabel").GetComponent<UILabel>();
        passwordLabel = GameObject.Find("PasswordLabel").GetComponent<UILabel>();
        usernameWarning = GameObject.Find("UsernameIncorrect");
        passwordWarning = GameObject.Find("PasswordIncorrect");
        introMusic = GetComponent<AudioSource>();
        // Version string sent by CheckVersion and also passed to each Photon connect call.
        version = FPSCoordinator.instance.m_currentNetVersion;
        colorPickerPanel = GameObject.Find("ColorPickerPanel");
        // Called last because it deactivates the panels the lookups above depend on.
        MainMenuSetup();
    }

    void Update()
    {
        if(fadeMusic)
        {
            // At 0.06 per second, full volume fades to silence in about 16.7 seconds; Unity clamps
            // AudioSource.volume at zero, so further frames have no effect.
            introMusic.volume -= 0.06f * Time.deltaTime;
        }   
    }

    public void MainMenuSetup()
    {
        PlayerStatistics.Init();
        UIPopupList mapListPopup = mapList.GetComponent<UIPopupList>();
        // The popup lists display names; StartRoomClick maps the chosen entry back to a scene name
        // through FindLevelNameByDisplayName.
        foreach(MenuHelper.Level map in MenuHelper.levels)
        {
            mapListPopup.items.Add(map.nametoDisplay);
        }
        // The coroutine runs on its own, so setup continues at once; a failed check later hides
        // whatever panels were shown here.
        StartCoroutine(CheckVersion());
        // Integer division sizes the background from the screen in pixels: at 1280x720 the scale
        // is (-130, 1, -74), and the negative values mirror the mesh.
        backgroundAnimation.localScale = new Vector3((-Screen.width / 10 - 2), 1, (-Screen.height / 10 - 2));
        // Distance 0.5 / tan(fov/2) makes a unit-high object fill the camera's vertical view
        // exactly; with a 60 degree field of view this is about 0.866.
        scaleObject.localPosition = new Vector3(0, 0, 0.5f / Mathf.Tan(Camera.main.fieldOfView / 2 * Mathf.Deg2Rad));
        scaleObject.localEulerAngles = new Vector3(-90, 0, 0);
        scaleObject.localScale = new Vector3(1, 1, 1);

        // Hide everything first so that only the login panel is visible afterwards.
        foreach (GameObject panel in allPanels)
        {
            NGUITools.SetActive(panel, false);
        }

        NGUITools.SetActive(loginMenuPanel, true);
        NGUITools.SetActive(versionFailedPanel, false);

        backGroundSprite.gameObject.GetComponent<TweenColor>().enabled = true;
    }

    /// <summary>
    /// Posts the client version and treats any reply text other than "1" as an outdated client: it
    /// shows the failure panel and hides all menu panels. A request error is logged only after that
    /// check.
    /// </summary>
    IEnumerator CheckVersion()
    {
        WWWForm form = new WWWForm();            
        form.AddField("version", version); 
        string url = "http://portal.example/versioncheck.php";
        WWW w = new WWW(url, form);
        yield return w;
        versionResult = w.text;
        if (versionResult != "1")
        {
            NGUITools.SetActive(versionFailedPanel, true);
            foreach (GameObject panel in allPanels)
            {
                NGUITools.SetActive(panel, false);
            }
        }
        if (w.error != null)
        {
            Debug.Log("There was an error checking the version: " + w.error);
        }

    }

    private void VersionFailedClick()
    {
        Application.OpenURL("http://www.portal.example/download");
    }
    private void BattleModeMouseOver()
    {
        NGUITools.SetActive(battleLabel, true);        
    }

    private void BattleModeHoverMouseOut()
    {
        NGUITools.SetActive(battleLabel, false);
    }

    /// <summary>
    /// Only America or Europe lets the player into the main and room panels with their point totals
    /// shown; other regions play the server warning instead. Names containing "Demo" stop before
    /// the rank lookup, and a null rank, meaning no entry in the rank table matches the player's
    /// points, is logged and leaves the level label unchanged.
    /// </summary>
    private void BattleModeClick()
    {
        if (selectedServer == Server.Europe || selectedServer == Server.America)
        {
            NGUITools.SetActive(serverMenuPanel, false);
            NGUITools.SetActive(mainMenuPanel, true);
            NGUITools.SetActive(roomMenuPanel, true);
            NGUITools.SetActive(optionsMenuPanel, false);
            NGUITools.SetActive(characterMenuPanel, false);
            playerNameLabel.text = PhotonNetwork.player.name;
            GameObject.Find("P-Points Stats").GetComponent<UILabel>().text = PlayerStatistics.instance.pPoints.ToString();
            GameObject.Find("P-Coins Stats").GetComponent<UILabel>().text = PlayerStatistics.instance.cPoints.ToString();

            // Starts the intro music fade in Update; nothing in this class turns it off again.
            fadeMusic = true;

			// TryDemoClick names demo players "Demo" plus a number, so they skip the rank lookup;
			// any other name containing "Demo" skips it too.
			if (PhotonNetwork.playerName.Contains("Demo"))
				return;
			
            MenuHelper.PlayerRank level = MenuHelper.GetLevel();

            if (level == null)
            {
                Debug.Log("Level is null!");
                return;
            }

            GameObject.Find("Player Level").GetComponent<UILabel>().text = level.level + " - " + level.levelName;

        } else
        {
            GameObject.Find("SelectServerWarning").GetComponent<TweenColor>().Play(true);
        }
        
    }

    /// <summary>
    /// Switches the warning tween to ease out and plays it backwards, hiding the warning that
    /// BattleModeClick played forwards.
    /// </summary>
    private void ServerTweenFinish()
    {
        TweenColor warningTween = GameObject.Find("SelectServerWarning").GetComponent<TweenColor>();
        warningTween.method = UITweener.Method.EaseOut;
        warningTween.Play(false);
    }

    private void SportModeMouseOver()
    {
        NGUITools.SetActive(sportLabel, true);
    }

    private void SportModeMouseOut()
    {
        NGUITools.SetActive(sportLabel, false);
    }

    private void SportModeClick()
    {
        sportModeWarning.Play(true);
    }

    /// <summary>
    /// Reverses the sport mode warning tween that SportModeClick played forwards, easing it out.
    /// </summary>
    private void SportTweenFinish()
    {
        sportModeWarning.method = UITweener.Method.EaseOut;
        sportModeWarning.Play(false);
    }

    /// <summary>
    /// selectedServer must be set before Disconnect, because OnDisconnectedFromPhoton reads it to
    /// choose which region to reconnect to.
    /// </summary>
    private void OnAmericaClick()
    {
        PhotonNetwork.PhotonServerSettings.AppID = "YOUR_PHOTON_APP_ID_US";
        PhotonNetwork.PhotonServerSettings.ServerAddress = "app-us.exitgamescloud.com";
        selectedServer = Server.America;
        PhotonNetwork.Disconnect();
    }

    private void OnEuropeClick()
    {
        PhotonNetwork.PhotonServerSettings.AppID = "YOUR_PHOTON_APP_ID_EU";
        PhotonNetwork.PhotonServerSettings.ServerAddress = "app.exitgamescloud.com";
        selectedServer = Server.Europe;
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// Records the choice only; the current connection is kept and nothing reconnects.
    /// </summary>
    private void OnAsiaClick()
    {
        selectedServer = Server.Asia;
    }

    /// <summary>
    /// Photon calls this after any disconnect, including the ones the region buttons trigger; it
    /// reconnects to America or Europe and does nothing for Asia.
    /// </summary>
    private void OnDisconnectedFromPhoton()
    {
        if(selectedServer == Server.America)
        {
            PhotonNetwork.Connect("app-us.exitgamescloud.com", 5055, "YOUR_PHOTON_APP_ID_US", FPSCoordinator.instance.m_currentNetVersion);
        } else if (selectedServer == Server.Europe)
        {
            PhotonNetwork.Connect("app.exitgamescloud.com", 5055, "YOUR_PHOTON_APP_ID_EU", FPSCoordinator.instance.m_currentNetVersion);
        }
    }

    /// <summary>
    /// Connects directly to the selected region without a login, gives the player a random demo
    /// name and goes straight to the server panel.
    /// </summary>
    private void TryDemoClick()
    {
        if (selectedServer == Server.America)
        {
            PhotonNetwork.Connect("app-us.exitgamescloud.com", 5055, "YOUR_PHOTON_APP_ID_US", FPSCoordinator.instance.m_currentNetVersion);
        }
        else if (selectedServer == Server.Europe)
        {
            PhotonNetwork.Connect("app.exitgamescloud.com", 5055, "YOUR_PHOTON_APP_ID_EU", FPSCoordinator.instance.m_currentNetVersion);
        }

        // Unity's integer Random.Range excludes its upper bound, so names run from Demo1 to
        // Demo998.
        PhotonNetwork.player.name = "Demo" + Random.Range(1, 999).ToString();

        NGUITools.SetActive(loginMenuPanel, false);
        NGUITools.SetActive(serverMenuPanel, true);
        NGUITools.SetActive(battleLabel, false);
        NGUITools.SetActive(sportLabel, false);

        FPSCoordinator.instance.SetPlayerName(PhotonNetwork.player.name);

    }

    /// <summary>
    /// In the editor this opens the full registration page; in the web player it opens a relative
    /// path from the hosting page through JavaScript; other platforms do nothing.
    /// </summary>
    private void RegisterClick()
    {
        if (Application.isEditor)
        {
            Application.OpenURL("www.portal.example/my-account/register");
        } else if (Application.isWebPlayer)
        {
            Application.ExternalEval("window.open('/my-account/register','Register')");
        }
    }

    private void ForgotPasswordClick()
    {
        if (Application.isEditor)
        {
            Application.OpenURL("www.portal.example/my-account?view=reset");
        }
        else if (Application.isWebPlayer)
        {
            Application.ExternalEval("window.open('/my-account?view=reset','Forgot Password')");
        }
    }

    /// <summary>
    /// Sends a request only while tries remain; at exactly zero it shows the limit message instead.
    /// </summary>
    private void LoginClick()
    {
        if(loginAttempts > 0)
        {
            StartCoroutine(LoginCheck());
        } else if (loginAttempts == 0)
        {
            passwordWarning.GetComponent<UILabel>().text = "Maximum login attempts reached";
            passwordWarning.animation.Play();
        }
    }

    /// <summary>
    /// Posts the entered name and password and reads the reply by substring. The three checks are
    /// independent, so a reply containing several keywords runs each matching branch, and a reply
    /// with none of them changes nothing beyond the connection warning.
    /// </summary>
    IEnumerator LoginCheck()
    {
        WWWForm form = new WWWForm();            
        form.AddField("name", usernameLabel.text);
        form.AddField("password", passwordLabel.text);
        string url = "https://portal.example/webplayer/Login.php";
        WWW w = new WWW(url, form);
        yield return w;
        if (w.error != null)
        {
            usernameWarning.GetComponent<UILabel>().text = "Problem connecting...";
            usernameWarning.animation.Play();
        }
        userResult = w.text; 
        
        if (userResult.Contains("Username"))
        {
            LoginFailed(true);
        }
        if (userResult.Contains("Password"))
        {
            LoginFailed(false);
        }
        if (userResult.Contains("Success"))
        {
            StartCoroutine(LoginSuccess());
        }
    }

    /// <summary>
    /// After a successful login, fetches the player's numeric id by name. int.Parse throws on text
    /// that is not a whole number, which ends the coroutine before the statistics, name and panels
    /// are updated. On success it shows the server panel and clears both input labels.
    /// </summary>
    IEnumerator LoginSuccess()
    {
        NGUITools.PlaySound(loginSuccessClip);
        WWWForm form = new WWWForm();
        form.AddField("name", usernameLabel.text);
        string url = "http://portal.example/webplayer/getid.php";
        WWW w = new WWW(url, form);
        yield return w;       
        if (w.error != null)
        {
            Debug.Log(w.error); 
        }
        userID = w.text;
        int id = int.Parse(userID);
        PlayerStatistics.instance.LoggedIn(id);
        FPSCoordinator.instance.SetPlayerName(usernameLabel.text);
        playerNameLabel.text = PhotonNetwork.playerName;

        NGUITools.SetActive(loginMenuPanel, false);
        NGUITools.SetActive(serverMenuPanel, true);
        NGUITools.SetActive(battleLabel, false);
        NGUITools.SetActive(sportLabel, false);
        usernameLabel.text = string.Empty;
        passwordLabel.text = string.Empty;

        
    }

    /// <summary>
    /// Shows the count left after this failure before decrementing: with 10 tries left, the warning
    /// reads "Attempts left: 9" and the counter becomes 9. Only the field named in the reply is
    /// cleared.
    /// </summary>
    private void LoginFailed(bool user)
    {
        NGUITools.PlaySound(loginFailClip);
        if (user)
        {
            usernameWarning.GetComponent<UILabel>().text = "Username incorrect. Attempts left: " + (loginAttempts - 1).ToString();
            usernameWarning.animation.Play();
            loginAttempts--;
            usernameLabel.text = string.Empty;
        } else if (!user)
        {
            passwordWarning.GetComponent<UILabel>().text = "Password incorrect. Attempts left: " + (loginAttempts - 1).ToString();
            passwordWarning.animation.Play();
            loginAttempts--;
            passwordLabel.text = string.Empty;
        } else
        {
            return;
        }
        
    }

    /// <summary>
    /// Each of these tab handlers shows one content panel and hides the other two along with the
    /// color picker.
    /// </summary>
    private void CharacterPanelClick()
    {

        NGUITools.SetActive(roomMenuPanel, false);
        NGUITools.SetActive(optionsMenuPanel, false);
        NGUITools.SetActive(colorPickerPanel, false);
        NGUITools.SetActive(characterMenuPanel, true);
    }

    private void RoomPanelClick()
    {

        NGUITools.SetActive(characterMenuPanel, false);
        NGUITools.SetActive(optionsMenuPanel, false);
        NGUITools.SetActive(colorPickerPanel, false);
        NGUITools.SetActive(roomMenuPanel, true);
    }

    private void OptionsClick()
    {
        NGUITools.SetActive(optionsMenuPanel, true);
        NGUITools.SetActive(roomMenuPanel, false);
        NGUITools.SetActive(characterMenuPanel, false);
        NGUITools.SetActive(colorPickerPanel, false);
    }

    private void LogOutClick()
    {
        NGUITools.SetActive(colorPickerPanel, false);
        PlayerStatistics.instance.LoggedOut();
    }



    /// <summary>
    /// On the first call the picker panel is activated before GameObject.Find, because Find cannot
    /// see the grid while it is inactive. One paintball is created per configured color, parented
    /// with unit scale, and the grid is laid out again. Later calls only reopen the panel with the
    /// paintballs already built.
    /// </summary>
    private void CreateColors()
    {
       
        if(!colorPickerPanel.active && !colorsCreated)
        {
            colorsCreated = true;

            NGUITools.SetActive(colorPickerPanel, true);

            GameObject grid = GameObject.Find("ColorPickerGrid");
        
            foreach (Color color in paintballColors)
            {
                GameObject paintball = (GameObject)Instantiate(paintballObject, grid.transform.position, Quaternion.identity);
                paintball.transform.parent = grid.transform;
                paintball.transform.localScale = new Vector3(1, 1, 1);
                paintball.GetComponentInChildren<UISlicedSprite>().color = color;
            }

            grid.GetComponent<UIGrid>().Reposition();
        } else if (colorsCreated)
        {
            NGUITools.SetActive(colorPickerPanel, true);
        }

    }
		
    /// <summary>
    /// Applies the color to the player statistics, sends it to the server and closes the picker.
    /// </summary>
    public void SetColour(Color color)
    {
        selectedColor = color;  
        PlayerStatistics.instance.paintballColor = selectedColor;
        SaveColor(color);
        NGUITools.SetActive(colorPickerPanel, false);
    }

    /// <summary>
    /// Stores the color as six hex digits, for example pure red as FF0000, in the player's
    /// "paintball_color" column.
    /// </summary>
    public void SaveColor(Color color)
    {
        string hex = MenuHelper.RGBToHex(color);

        StartCoroutine(MenuHelper.SendData("paintball_color", hex));
    }

    /// <summary>
    /// Passing false tells Unity not to apply the expensive changes such as anti-aliasing when the
    /// level changes.
    /// </summary>
    private void QualityPlusClick()
    {
        QualitySettings.IncreaseLevel(false);
    }

    private void QualityMinusClick()
    {
        QualitySettings.DecreaseLevel(false);
    }

    /// <summary>
    /// Steps anti-aliasing 0 to 2 to 4 to 8 and stays at 8; any other current value is only logged.
    /// </summary>
    private void AAPlusClick()
    {
        switch (QualitySettings.antiAliasing)
        {
            case 0:
                QualitySettings.antiAliasing = 2;
                break;
            case 2:
                QualitySettings.antiAliasing = 4;
                break;
            case 4:
                QualitySettings.antiAliasing = 8;
                break;
            case 8:
                break;
            default:
                Debug.Log("Error setting AA, AA is: " + QualitySettings.antiAliasing);
                break;
        }

    }

    /// <summary>
    /// Steps anti-aliasing down from 8 to 4 to 2 to 0 and stays at 0; unexpected values are only
    /// logged.
    /// </summary>
    private void AAMinusClick()
    {
        switch (QualitySettings.antiAliasing)
        {
            case 0:
                break;
            case 2:
                QualitySettings.antiAliasing = 0;
                break;
            case 4:
                QualitySettings.antiAliasing = 2;
                break;
            case 8:
                QualitySettings.antiAliasing = 4;
                break;
            default:
                Debug.Log("Error setting AA, AA is: " + QualitySettings.antiAliasing);
                break;
        }
    }

    private void OnSensitivityChange(float val)
    {
        // The slider value is scaled by 10 on both axes, so 0.5 gives a sensitivity of (5, 5).
        Vector2 newSensitivity = new Vector2(val * 10, val * 10);
        FPSCoordinator.instance.sensitivity = newSensitivity;
    }

    private void PlayersMinusClick()
    {
        if (maxPlayers > 4)
        {
            maxPlayers -= 2;
        } else
        {
            return;
        }
        UpdatePlayersLabel();
    }

    private void PlayersPlusClick()
    {
        if (maxPlayers < 16)
        {
            maxPlayers += 2;
        }
        else
        {
            return;
        }

        UpdatePlayersLabel();
    }

    private void ScoreMinusClick()
    {
        if (scoreLimit > 100)
        {
            scoreLimit -= 50;
        }
        UpdateScoreLabel();
    }

    private void ScorePlusClick()
    {
        if (scoreLimit < 500)
        {
            scoreLimit += 50;
        }
        UpdateScoreLabel();
    }

    private void TimeMinusClick()
    {
        if (timeLimitInput > 240)
        {
            timeLimitInput -= 120;
        }
        Debug.Log(timeLimitInput);
        UpdateTimeLabel();
    }

    private void TimePlusClick()
    {
        if (timeLimitInput < 960)
        {
            timeLimitInput += 120;
        }
        Debug.Log(timeLimitInput);
        UpdateTimeLabel();
    }

    private void UpdatePlayersLabel()
    {
        playersLabel.text = maxPlayers.ToString();
    }

    private void UpdateScoreLabel()
    {
        scoreLabel.text = scoreLimit.ToString();
    }

    private void UpdateTimeLabel()
    {
        // Integer minutes; the 120-second steps keep the limit a whole number of minutes, so 600
        // shows as 10:00.
        int minutes = timeLimitInput / 60;
        timeLabel.text = minutes.ToString() + ":00";
    }

    private void StartRoomClick()
    {
        // Maps the popup's display name back to a scene name; the method returns early when that
        // name contains "Select".
        pickedLevel = MenuHelper.FindLevelNameByDisplayName(levelInput.selection);

        if(pickedLevel.Contains("Select"))
        {
            return;
        }

        ReadyRoom.instance.levelToLoad = pickedLevel;
        // The game type is matched by substring; when neither option matches, the type from the
        // previous start is kept.
        if (gameTypeList.selection.Contains("Free 4 All"))
        {
            pickedGameType = NetGameType.FreeForAll;
        }
        else if (gameTypeList.selection.Contains("Capture The Flag"))
        {
            pickedGameType = NetGameType.CaptureTheFlag;
        }

        timeLimit = timeLimitInput;

        CreateRoomSettings crs = new CreateRoomSettings();
        crs.m_maxPlayers = maxPlayers;
        crs.m_scoreLimit = scoreLimit;
        // The respawn wait is fixed at 10 for every room created here.
        crs.m_respawnWait = 10;
        crs.m_levelName = pickedLevel;
        crs.m_gameType = pickedGameType;
        crs.m_timeLimit = timeLimit;

        // The settings leave this class only through the Messenger "CreateRoom" event.
        Messenger.Broadcast<CreateRoomSettings>("CreateRoom", crs);
    }

    /// <summary>
    /// Rebuilds the room rows when Photon returns a different array: old rows are destroyed, then
    /// one row per room shows the map display name, the players as count / max, and the room name
    /// the join button will use. The grid is laid out again on every call.
    /// </summary>
    private void UpdateRooms()
    {
        RoomInfo[] roomsList = PhotonNetwork.GetRoomList();
        if (roomsList != lastRoomList)
        {
            if (createdRooms.Count > 0)
            {
                for (int i = 0; i < createdRooms.Count; i++)
                {
                    Destroy(createdRooms[i]);
                }
                createdRooms.Clear();
            }

            for (int i = 0; i < roomsList.Length; i++)
            {
                GameObject line = (GameObject)Instantiate(roomLine, new Vector3(0, 0, 0), Quaternion.identity);
                line.transform.parent = serverGridGO.transform;
                line.transform.localScale = new Vector3(1, 1, 1);
                line.transform.Find("MapNameLabel").GetComponent<UILabel>().text = MenuHelper.FindLevelDisplayNameByName(RoomManager.GetRoomLevel(roomsList[i]));
                line.transform.Find("MaxPlayersLabel").GetComponent<UILabel>().text = roomsList[i].playerCount + " / " + roomsList[i].maxPlayers;
                line.transform.Find("Join Button").GetComponent<JoinButton>().serverName = roomsList[i].name;

                createdRooms.Add(line);
            }
        }
        // Remembered so that the next call can tell whether Photon returned the same array.
        lastRoomList = roomsList;

        serverGrid.Reposition();
    }

    private void JoinButtonClick(string _name)
    {
        // Passes the room name chosen by a row's join button through the Messenger "JoinRoom"
        // event.
        Messenger.Broadcast<string>("JoinRoom", _name);
    }

    /// <summary>
    /// Runs at the fixed physics rate. While the server panel is open only the selected region's
    /// ping label is updated, the room list is refreshed while the room panel is open, and the
    /// quality and anti-aliasing labels follow the current settings while the options panel is
    /// open.
    /// </summary>
    void FixedUpdate()
    {
        if (serverMenuPanel.active && selectedServer == Server.America)
        {
            pingLabels[0].text = PhotonNetwork.GetPing().ToString();
        }
        if (serverMenuPanel.active && selectedServer == Server.Europe)
        {
            pingLabels[1].text = PhotonNetwork.GetPing().ToString();
        }
        if (roomMenuPanel.active)
        {
            UpdateRooms();
        }
        if (optionsMenuPanel.active)
        {
            qualityLabel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
            antiAliasingLabel.text = QualitySettings.antiAliasing + "X";
        }
    }

}
