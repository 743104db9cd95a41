/*
 * Main screen in immediate-mode GUI with two choices, Lobby and Quick Match, that hands control
 * over through Messenger: it broadcasts the target's enable message and then its own
 * "MainScreen.Disable". Its Update uses the same reconnect loop as the menu button: it reconnects
 * with send rates of 20 while disconnected and enables FPSCoordinator only once m_spinOnConnection
 * has gone back to false.
 */
using UnityEngine;

public class MainScreen : MonoBehaviour 
{  

	
	public Rect m_toolBarRect = new Rect(0, 0, 200, 100);
	
	private string[] m_toolBarChoices = {"Lobby", "Quick Match"};
	
	private bool m_spinOnConnection = true;
	
	// Use this for initialization
	void Awake () 
	{
		InitializeListeners();
		
		m_spinOnConnection = false;
	}	
	
	void Start () 
	{	
		FPSCoordinator.Release();
	}
	
	private void InitializeListeners() {
		Messenger.AddListener("MainScreen.Enable", Enable);
		Messenger.AddListener("MainScreen.Disable", Disable);
	}
	
	void Update () {
		if(PhotonNetwork.connectionState == ConnectionState.Disconnected) {
			
			PhotonNetwork.sendRate = 20;
			PhotonNetwork.sendRateOnSerialize = 20;
			
			m_spinOnConnection = true;
			PhotonNetwork.ConnectUsingSettings("2.0");
		}
		
		else if(PhotonNetwork.connectionState == ConnectionState.Connected) {
			
			m_spinOnConnection = false;
			
		}
		
		if (!m_spinOnConnection) {
			FPSCoordinator.instance.enabled = true;	
		}
			
	}
	
	void OnGUI() {
		// Passing -1 as the selection keeps no button highlighted and returns a valid index only
		// on the frame a button is clicked.
		int choice = GUI.Toolbar(m_toolBarRect, -1, m_toolBarChoices);
		if(choice == 0) {
			Messenger.Broadcast("LobbyScreen.Enable");
			Messenger.Broadcast("MainScreen.Disable");
		}
		else if(choice == 1) {
			Messenger.Broadcast("QuickMatch.Enable");
			Messenger.Broadcast("MainScreen.Disable");
		}
	}
	
	void OnConnectedToPhoton() 
	{
		m_spinOnConnection = false;
	}
	
	private void Enable() {
		this.enabled = true;
	}
	
	private void Disable() {
		this.enabled = false;	
	}
}
