// Stand-in for the game engine (UnityEngine): web requests, and the host side that the start and the tests drive.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	/// <summary>A real HTTP POST of the form. PORTAL_URL, where set, replaces the URL's scheme and host.</summary>
	public class WWW
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		Task m_task;
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return m_task.IsCompleted; } }

		public WWW(string url, WWWForm form)
		{
			string portal = Environment.GetEnvironmentVariable("PORTAL_URL");
			if (!string.IsNullOrEmpty(portal))
			{
				Uri u = new Uri(url);
				url = portal.TrimEnd('/') + u.PathAndQuery;
			}
			text = string.Empty;
			m_task = Send(url, form.m_fields);
		}

		async Task Send(string target, List<KeyValuePair<string, string>> fields)
		{
			try
			{
				HttpResponseMessage reply = await s_client.PostAsync(target, new FormUrlEncodedContent(fields)).ConfigureAwait(false);
				text = await reply.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}
	}

	/// <summary>The host's part: scenes by name, the frame loop at a fixed step, the player's clicks, typing and keys.</summary>
	public static class EngineHost
	{
		public static void RegisterScene(string name, Action build) { Application.s_scenes[name] = build; }

		/// <summary>Loads the scene at once, outside a frame.</summary>
		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
			Application.ProcessLevelLoad();
		}

		/// <summary>Objects made inside build are prefabs: not in the scene, only copied by Instantiate.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			Scene.s_buildingPrefab = true;
			try { return build(); }
			finally { Scene.s_buildingPrefab = false; }
		}

		public static void RunFrames(int count) { for (int i = 0; i < count; i++) Scene.Frame(); }

		/// <summary>Runs frames until no coroutine waits on a web request (at most the given seconds of real time).</summary>
		public static void WaitForWeb(float seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			do { System.Threading.Thread.Sleep(2); Scene.Frame(); } while (Scene.WaitingOnWeb() && DateTime.Now < end);
		}

		public static GameObject[] objects { get { return Scene.Snapshot(); } }

		/// <summary>The next frame's immediate-mode control at that place in the last frame's list is clicked.</summary>
		public static void ClickControl(int index) { GUI.s_pendingClick = index; }

		/// <summary>The next frame's text field at that place returns the text.</summary>
		public static void TypeInControl(int index, string text) { GUI.s_pendingType = index; GUI.s_pendingText = text; }

		public static void PressKey(KeyCode key) { Input.Press(key); }

		/// <summary>OnApplicationQuit to every script.</summary>
		public static void Quit() { Scene.SendToAll("OnApplicationQuit"); }

		/// <summary>Quits, then clears the scene, the clock and the settings, for a fresh start.</summary>
		public static void Reset()
		{
			Quit();
			Scene.Clear();
			Application.Reset();
			QualitySettings.Reset();
			Time.time = 0;
		}
	}
}
