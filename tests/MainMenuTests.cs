/*
 * Scripts the main menu end to end. Menu starts the host and waits, then Run feeds text commands
 * (type, click, hover, press, send, wait, frames) to the interface. Tests read back which panels
 * are active, label text, opened pages, and the PlayerStatistics and PhotonNetwork state. Login
 * fills both fields, clicks the login button and waits twice. The tests cover a failed version
 * check, good and bad logins, demo play, server choice, panel switching, colour saving and the
 * options page.
 */
using System;
using UnityEngine;
using Xunit;

public class MainMenuTests : World
{
	static void Menu() { Host.Start(); Run("wait"); }
	static void Login(string name, string password) { Run("type UsernameLabel " + name, "type PasswordLabel " + password, "click \"Login Button\"", "wait", "wait"); }

	[Fact]
	public void AnUnreachablePortalShowsTheDownloadPanel()
	{
		// The portal address points at a loopback port where nothing listens, so the version check
		// fails and the download panel replaces the login panel.
		Environment.SetEnvironmentVariable("PORTAL_URL", "http://127.0.0.1:1");
		Menu();
		Assert.True(Active("VersionFailedPanel"));
		Assert.False(Active("LoginMenuPanel"));
		Run("click \"Download Button\"");
		Assert.Contains("http://www.portal.example/download", Application.opened);
	}

	[Fact]
	public void AGoodLoginFetchesTheStatisticsAndOpensTheServerPanel()
	{
		Menu();
		Assert.False(Active("VersionFailedPanel"));
		Login("carol", "singer");
		Assert.True(Active("ServerMenuPanel"));
		Assert.False(Active("LoginMenuPanel"));
		Assert.Equal("carol", PhotonNetwork.playerName);
		// The stored values come back as ID 3, 5000 points, 250 coins and level 5, which the
		// Battle Mode page shows with a rank name added to the level.
		Assert.Equal(new int[] { 3, 5000, 250, 5 }, new int[] { PlayerStatistics.instance.playerID, PlayerStatistics.instance.pPoints, PlayerStatistics.instance.cPoints, PlayerStatistics.instance.level });
		Assert.Equal(new Color(0, 0, 1), PlayerStatistics.instance.paintballColor);
		Run("click \"Battle Mode Button\"");
		Assert.Equal(new string[] { "carol", "5000", "250", "5 - Captain" }, new string[] { Text("Player Name"), Text("P-Points Stats"), Text("P-Coins Stats"), Text("Player Level") });
		// A player whose points were never written still gets the values after them.
		Run("click \"Log Out Button\"");
		Login("dave", "diver");
		Assert.Equal(new int[] { 0, 20, 2 }, new int[] { PlayerStatistics.instance.pPoints, PlayerStatistics.instance.cPoints, PlayerStatistics.instance.level });
		Assert.Equal(new Color(1, 1, 0), PlayerStatistics.instance.paintballColor);
	}

	[Fact]
	public void WrongLoginsWarnWithAttemptsLeftUntilTheMaximum()
	{
		Menu();
		Login("alice", "nope");
		// A wrong password uses one attempt, leaving 9, and clears the password field; an unknown
		// user uses another, leaving 8, and clears the username field.
		Assert.Equal("Password incorrect. Attempts left: 9", Text("PasswordIncorrect"));
		Assert.Equal(string.Empty, Text("PasswordLabel"));
		Login("nobody", "nope");
		Assert.Equal("Username incorrect. Attempts left: 8", Text("UsernameIncorrect"));
		Assert.Equal(string.Empty, Text("UsernameLabel"));
		// Eight more failures use up the rest (1 + 1 + 8 = 10), so the following click is refused
		// with the maximum message and the warning flashes.
		for (int i = 0; i < 8; i++) Login("alice", "nope");
		Run("click \"Login Button\"");
		Assert.Equal("Maximum login attempts reached", Text("PasswordIncorrect"));
		Assert.True(Find("PasswordIncorrect").animation["WarningFlash"].enabled);
	}

	[Fact]
	public void RegisterAndForgotPasswordOpenTheirPages()
	{
		Menu();
		Run("click \"Register Button\"", "click \"Forgot Password Button\"", "click \"Website Button\"");
		// Pages are recorded in the order clicked; the first two are JavaScript window.open calls
		// and the last is a plain address.
		Assert.Equal(new string[] { "window.open('/my-account/register','Register')", "window.open('/my-account?view=reset','Forgot Password')", "http://www.portal.example" }, Application.opened.ToArray());
	}

	[Fact]
	public void TryDemoConnectsAGuestAndOpensTheServerPanel()
	{
		Menu();
		Run("click \"Try Demo Button\"", "frames 3");
		// A guest is named Demo followed by one to three digits and is connected within three
		// frames.
		Assert.Matches("^Demo[0-9]{1,3}$", PhotonNetwork.playerName);
		Assert.True(Active("ServerMenuPanel"));
		Assert.Equal(ConnectionState.Connected, PhotonNetwork.connectionState);
		Run("click \"Battle Mode Button\"");
		// A guest has no level, so the level label stays empty.
		Assert.Equal(string.Empty, Text("Player Level"));
	}

	[Fact]
	public void ChoosingAmericaReconnectsThereAndShowsItsPing()
	{
		Menu();
		Run("click \"Try Demo Button\"", "click \"America Button\"", "frames 5");
		Assert.Equal(ConnectionState.Connected, PhotonNetwork.connectionState);
		// Choosing America reconnects to the US server address within five frames and fills the
		// ping label with digits only.
		Assert.Equal("app-us.exitgamescloud.com", PhotonNetwork.PhotonServerSettings.ServerAddress);
		Assert.Matches("^[0-9]+$", Text("AmericaPingLabel"));
	}

	[Fact]
	public void BattleModeHoverLabelsAndTheWarningTweens()
	{
		Menu();
		Run("click \"Try Demo Button\"", "hover \"Battle Mode Button\" on");
		Assert.True(Active("Battle Mode Label"));
		Run("hover \"Battle Mode Button\" off", "hover \"Sport Mode Button\" on");
		Assert.False(Active("Battle Mode Label"));
		Assert.True(Active("Sport Mode Label"));
		Run("click \"Sport Mode Button\"", "frames 30");
		// After Sport Mode is clicked, the warning's colour tween has settled on ease-out within
		// 30 frames.
		Assert.Equal(UITweener.Method.EaseOut, Find("SportModeWarning").GetComponent<TweenColor>().method);
		Run("click \"Asia Button\"", "click \"Battle Mode Button\"");
		Assert.False(Active("MainMenuPanel"));
		TweenColor warning = Find("SelectServerWarning").GetComponent<TweenColor>();
		// Choosing a server and then Battle Mode leaves the main menu and starts the select-server
		// warning on a linear tween. Sixty frames later it is ease-out, with the label back to
		// white.
		Assert.True(warning.enabled);
		Assert.Equal(UITweener.Method.Linear, warning.method);
		Run("frames 60");
		Assert.Equal(UITweener.Method.EaseOut, warning.method);
		Assert.Equal(Color.white, warning.GetComponent<UILabel>().color);
	}

	[Fact]
	public void PanelsSwitchAndLogOutClearsTheStatistics()
	{
		Menu();
		Login("alice", "wonder");
		Run("click \"Battle Mode Button\"");
		Assert.True(Active("RoomPanel"));
		Assert.False(Active("OptionsMenuPanel"));
		Run("click \"Character Button\"");
		Assert.True(Active("CharacterCustomPanel"));
		Assert.False(Active("RoomPanel"));
		Transform model = Find("Character Model").transform;
		float before = model.localEulerAngles.y;
		Run("press \"Turn Left Button\" on", "frames 48", "press \"Turn Left Button\" off");
		// 60 degrees a second held for 50 frames, beside the model's own spin of 10 a second
		Assert.Equal(60 + 10.4f, model.localEulerAngles.y - before, 1);
		Run("click \"Options Button\"");
		Assert.True(Active("OptionsMenuPanel"));
		Assert.False(Active("CharacterCustomPanel"));
		Run("click \"Room Button\"", "click \"Log Out Button\"");
		Assert.True(Active("RoomPanel") == false && Active("LoginMenuPanel"));
		// Logging out zeroes the ID, points and coins in PlayerStatistics.
		Assert.Equal(new int[] { 0, 0, 0 }, new int[] { PlayerStatistics.instance.playerID, PlayerStatistics.instance.pPoints, PlayerStatistics.instance.cPoints });
	}

	[Fact]
	public void AChosenPaintballColourIsSavedAsHexAndComesBackOnLogin()
	{
		Menu();
		Login("bob", "builder");
		Run("click \"Battle Mode Button\"", "click \"Character Button\"", "click \"Paintball Colour Button\"");
		Transform grid = Find("ColorPickerGrid").transform;
		Color[] swatches = new Color[grid.childCount];
		for (int i = 0; i < swatches.Length; i++) swatches[i] = grid.GetChild(i).GetComponentInChildren<UISlicedSprite>().color;
		Assert.Equal(new Color[] { Color.red, Color.green, new Color(0, 0, 1), Color.yellow, Color.white }, swatches);
		// #FF8000 parses as 255, 128 and 0, so green is 128/255, and the picker panel closes after
		// the send.
		Run("send MainMenuManager SetColour #FF8000", "wait");
		Assert.False(Active("ColorPickerPanel"));
		Assert.Equal(new Color(1, 128 / 255f, 0), PlayerStatistics.instance.paintballColor);
		// The local colour is overwritten with white, so after logging in again the value must
		// come from the saved copy.
		PlayerStatistics.instance.paintballColor = Color.white;
		Run("click \"Log Out Button\"");
		Login("bob", "builder");
		Assert.Equal(new Color(1, 128 / 255f, 0), PlayerStatistics.instance.paintballColor);
		// A channel between two hex steps rounds to the nearer one.
		Find("MainMenuManager").SendMessage("SetColour", new Color(0.3125f, 0.5f, 0));
		Run("wait", "click \"Battle Mode Button\"", "click \"Log Out Button\"");
		Login("bob", "builder");
		Assert.Equal(new Color(80 / 255f, 128 / 255f, 0), PlayerStatistics.instance.paintballColor);
	}

	[Fact]
	public void OptionsStepQualityAndAntiAliasingAndSetTheSensitivity()
	{
		Menu();
		Run("click \"Try Demo Button\"", "click \"Battle Mode Button\"", "click \"Options Button\"");
		Assert.Equal(new string[] { "Good", "0X" }, new string[] { Text("QualityLabel"), Text("AALabel") });
		// Three quality steps up from Good reach Fantastic, and two anti-aliasing steps reach 4X.
		// One quality step down gives Beautiful, and three anti-aliasing steps down stop at 0X,
		// the lowest value.
		Run("click \"Quality Plus Button\"", "click \"Quality Plus Button\"", "click \"Quality Plus Button\"", "click \"AA Plus Button\"", "click \"AA Plus Button\"");
		Assert.Equal(new string[] { "Fantastic", "4X" }, new string[] { Text("QualityLabel"), Text("AALabel") });
		Run("click \"Quality Minus Button\"", "click \"AA Minus Button\"", "click \"AA Minus Button\"", "click \"AA Minus Button\"");
		Assert.Equal(new string[] { "Beautiful", "0X" }, new string[] { Text("QualityLabel"), Text("AALabel") });
		// A sensitivity of 0.5 becomes 5 on both axes of FPSCoordinator's sensitivity.
		Run("send MainMenuManager OnSensitivityChange 0.5");
		Assert.Equal(new Vector2(5, 5), FPSCoordinator.instance.sensitivity);
	}
}
