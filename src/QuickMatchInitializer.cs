/*
 * Starts a quick match: on "QuickMatch.Enable" it pauses Photon's message queue and loads
 * TestMatchScene. After the load it resumes the queue and joins a random room, creating one when
 * that join fails, and shows a "Connecting" box until OnJoinedRoom clears m_enabled.
 */
using UnityEngine;

public class QuickMatchInitializer : MonoBehaviour {

	private bool m_enabled = false;
	
	public float m_searchTimeout = 2f;
	
	// Use this for initialization
	void Awake () {
		InitializeListeners();	
		
		// The object has to survive the scene load to receive OnLevelWasLoaded and the join
		// callbacks.
		DontDestroyOnLoad(this.gameObject);
	}
	
	private void InitializeListeners() {
		Messenger.AddListener("QuickMatch.Enable", Enable);
	}
	
	void OnGUI() {
		
		if(m_enabled) {
			
			Rect boxRect = new Rect(Screen.width * 0.5f - 80f, Screen.height * 0.5f - 30f, 160f, 60f);
			GUI.Box(boxRect, new GUIContent(string.Empty));
	
			boxRect = new Rect(Screen.width * 0.5f - 40f, Screen.height * 0.5f - 10f, 80f, 20f);
			GUI.Label(boxRect, "Connecting");
		}
	}
	
		
	private void CreateGame() {
		PhotonNetwork.CreateRoom(string.Empty, true, true, 10);
	}
	
	private void Enable() {
		m_enabled = true;
		Debug.Log("Enable in QuickConnect called");
		// Incoming Photon messages are held back while the scene loads and are let through again
		// in OnLevelWasLoaded.
		PhotonNetwork.isMessageQueueRunning = false;
		Application.LoadLevel("TestMatchScene");
	}
	
	void OnLevelWasLoaded() {
		// Other scene loads are ignored unless a quick match is pending.
		if(!m_enabled)
			return;
		PhotonNetwork.isMessageQueueRunning = true;
		PhotonNetwork.JoinRandomRoom();
	}
	
	void OnPhotonRandomJoinFailed() {
		CreateGame();
	}
	
	void OnJoinedRoom() {
		m_enabled = false;
	}
}
