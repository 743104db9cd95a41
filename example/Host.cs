// The start: loads the first scene, runs frames, and turns typed lines on standard input into what a player does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Reads standard input one line at a time until it ends, echoing each line after "&gt; "
	/// before running it. A failing line prints its inner exception when there is one and does not
	/// stop the loop, so later lines still run. EngineHost.Quit runs once, only after input is
	/// exhausted.
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try { Execute(line); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e)); }
		}
		EngineHost.Quit();
	}

	public static void Start()
	{
		Scenes.Register();
		EngineHost.LoadScene("MainMenu");
		EngineHost.RunFrames(5);
	}

	/// <summary>Splits on spaces; double quotes keep a name with spaces together.</summary>
	static List<string> Words(string line)
	{
		List<string> words = new List<string>();
		StringBuilder word = null;
		bool quoted = false;
		foreach (char c in line)
		{
			// A quote only flips the quoted flag and starts a word, so "" alone gives an empty
			// word. For example, type "Name Input" Al gives the words type, Name Input and Al.
			if (c == '"') { quoted = !quoted; if (word == null) word = new StringBuilder(); continue; }
			// A space ends the current word only outside quotes, and runs of spaces add no empty
			// words.
			if (c == ' ' && !quoted) { if (word != null) words.Add(word.ToString()); word = null; continue; }
			(word = word ?? new StringBuilder()).Append(c);
		}
		if (word != null) words.Add(word.ToString());
		return words;
	}

	/// <summary>An active object by name; "name#2" is the second active object of that name.</summary>
	public static GameObject Find(string name)
	{
		// The name is split only when a '#' follows at least one character and the rest parses as
		// a number. For example, Button#2 looks for the second active Button: the first match
		// takes index from 2 to 1, and the second takes it to 0 and is returned.
		int index = 1, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
		foreach (GameObject go in EngineHost.objects)
			if (go.name == name && go.activeInHierarchy && --index == 0) return go;
		throw new ArgumentException("no active object '" + name + "'");
	}

	/// <summary>A place in the last frame's immediate-mode controls: "#N", or the first with that caption.</summary>
	static int Control(string target)
	{
		List<GUIControl> controls = GUI.lastFrame;
		int index;
		// "#N" is returned as given. Any other target is matched against captions, and the first
		// equal caption wins.
		if (target.StartsWith("#") && int.TryParse(target.Substring(1), out index)) return index;
		for (int i = 0; i < controls.Count; i++) if (controls[i].caption == target) return i;
		throw new ArgumentException("no control '" + target + "' in the last frame");
	}

	static object Argument(string text)
	{
		float number;
		// Exactly seven characters means "#RRGGBB". For example, #FF8000 gives 0xFF8000, so r =
		// 255/255 = 1, g = 128/255 ≈ 0.502 and b = 0.
		if (text.StartsWith("#") && text.Length == 7)
		{
			int rgb = int.Parse(text.Substring(1), NumberStyles.HexNumber);
			return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
		}
		// The invariant culture makes "0.5" parse the same on every machine locale. Text that is
		// neither a colour nor a number is passed on as a string.
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
		return text;
	}

	public static void Execute(string line)
	{
		List<string> w = Words(line);
		// Blank lines, and lines whose first word starts with //, do nothing and run no frames.
		if (w.Count == 0 || w[0].StartsWith("//")) return;
		// Words from the third on are joined with single spaces, so a text argument needs no
		// quotes. For example, type Field Hello World gives "Hello World".
		string rest = w.Count > 2 ? string.Join(" ", w.GetRange(2, w.Count - 2)) : string.Empty;
		switch (w[0])
		{
			// These three cases return before the two frames at the end, because they advance
			// frames themselves or only print.
			case "frames": EngineHost.RunFrames(int.Parse(w[1])); return;
			case "wait": EngineHost.WaitForWeb(15); EngineHost.RunFrames(2); return;
			case "show": Show(); return;
			// DontRequireReceiver lets click, hover and press hit an object that has no such
			// handler without an error. Hover and press are true only when the third word is
			// exactly "on".
			case "click": Find(w[1]).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); break;
			case "hover": Find(w[1]).SendMessage("OnHover", w[2] == "on", SendMessageOptions.DontRequireReceiver); break;
			case "press": Find(w[1]).SendMessage("OnPress", w[2] == "on", SendMessageOptions.DontRequireReceiver); break;
			// Send uses the default options, so a missing receiver is not silently ignored here. A
			// fourth word goes through Argument first.
			case "send": Find(w[1]).SendMessage(w[2], w.Count > 3 ? Argument(w[3]) : null); break;
			case "type":
				GameObject field = Find(w[1]);
				// A UIInput takes the text ahead of a UILabel on the same object.
				if (field.GetComponent<UIInput>() != null) field.GetComponent<UIInput>().text = rest;
				else field.GetComponent<UILabel>().text = rest;
				break;
			case "pick": Find(w[1]).GetComponent<UIPopupList>().selection = rest; break;
			case "gui": EngineHost.ClickControl(Control(w[1])); break;
			case "guitype":
				int place = Control(w[1]);
				while (GUI.lastFrame[place].kind != "TextField") place++;
				EngineHost.TypeInControl(place, rest);
				break;
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
			case "other": Other(w); break;
			default: throw new ArgumentException("unknown line '" + w[0] + "'");
		}
		// Each action is followed by two frames so that its effects reach the objects before the
		// next line.
		EngineHost.RunFrames(2);
	}

	/// <summary>Other players on the Photon stand-in.</summary>
	static void Other(List<string> w)
	{
		// Each case sets done. When it is false the line prints "refused" instead of throwing.
		bool done;
		switch (w[1])
		{
			case "room":
				Hashtable properties = new Hashtable();
				// The sixth word becomes the room's "LevelName" property, and the fifth word is
				// parsed as an int.
				properties["LevelName"] = w[5];
				done = PhotonNetwork.Server.CreateRoom(w[2], w[3], int.Parse(w[4]), properties);
				break;
			case "join": done = PhotonNetwork.Server.JoinRoom(w[2], w.Count > 3 ? w[3] : null); break;
			case "ready":
				PhotonPlayer player = PhotonNetwork.Server.FindPlayer(w[2]);
				done = player != null;
				// Ready is set only on a player that was found.
				if (done) PlayerManager.SetIsReady(player, true);
				break;
			case "leave": PhotonNetwork.Server.Leave(w[2]); done = true; break;
			default: throw new ArgumentException("unknown other line '" + w[1] + "'");
		}
		if (!done) Console.WriteLine("other " + w[1] + ": refused");
	}

	/// <summary>
	/// Prints the scene name, the active object trees, the last frame's controls with the "#N"
	/// index that gui and guitype accept, the Photon state and room, and the opened list.
	/// </summary>
	static void Show()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName);
		foreach (GameObject go in EngineHost.objects)
			if (go.transform.parent == null) ShowTree(go, 1);
		Console.WriteLine("gui:");
		for (int i = 0; i < GUI.lastFrame.Count; i++) Console.WriteLine("  #" + i + " " + GUI.lastFrame[i]);
		Room room = PhotonNetwork.room;
		Console.WriteLine("photon: " + PhotonNetwork.connectionState + " as '" + PhotonNetwork.playerName + "'" +
			(room == null ? ", in no room" : ", in room '" + room.name + "' " + room.playerCount + " / " + room.maxPlayers + ": " + string.Join(", ", (object[])PhotonNetwork.playerList)));
		Console.WriteLine("opened: " + string.Join(" | ", Application.opened));
	}

	static void ShowTree(GameObject go, int depth)
	{
		// An inactive object hides its whole subtree.
		if (!go.activeInHierarchy) return;
		string text = string.Empty;
		// When an object has several of these components, the later check overwrites the text, so
		// a popup list wins over an input and an input wins over a label.
		if (go.GetComponent<UILabel>() != null) text = ": \"" + go.GetComponent<UILabel>().text + "\"";
		if (go.GetComponent<UIInput>() != null) text = ": \"" + go.GetComponent<UIInput>().text + "\"";
		if (go.GetComponent<UIPopupList>() != null) text = ": [" + go.GetComponent<UIPopupList>().selection + "] of " + string.Join(", ", go.GetComponent<UIPopupList>().items);
		// The indent is two spaces per depth level, so roots, which start at depth 1, get two
		// spaces.
		Console.WriteLine(new string(' ', depth * 2) + go.name + text);
		for (int i = 0; i < go.transform.childCount; i++) ShowTree(go.transform.GetChild(i).gameObject, depth + 1);
	}
}
