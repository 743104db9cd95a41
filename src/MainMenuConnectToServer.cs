/*
 * Handles the main menu's connect button and keeps the Photon connection alive meanwhile. Every
 * frame, a Disconnected state sets both send rates to 20 and starts ConnectUsingSettings("2.0");
 * m_spinOnConnection then stays true until the state reads Connected or OnConnectedToPhoton fires,
 * and FPSCoordinator is enabled only while it is false. A click counts only while connected: it
 * publishes the player name through the "SetPlayerName" message, hides thisMenu and spawns
 * nextMenu.
 */
using UnityEngine;

public class MainMenuConnectToServer : MonoBehaviour 
{  

	public UIInput input;
	public GameObject thisMenu;
	public GameObject nextMenu;
	public GameObject nextMenu1;
    public GameObject nextMenu2;
	
	private bool m_spinOnConnection = true;
	
	private string m_playerName = "Enter Your Name";
	
	// Use this for initialization
	void Awake () 
	{
		InitializeListeners();
		// With the flag false, the first Update enables FPSCoordinator unless the state is already
		// Disconnected.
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
	
	void OnClick()
	{
		if(PhotonNetwork.connectionState == ConnectionState.Connected)
		{


			// An empty input gives a name like "Guest42"; Random.Range with int arguments returns
			// 0 to 99.
			if (!string.IsNullOrEmpty(input.text)) {
				m_playerName = input.text;
			} else {
				m_playerName = "Guest" + Random.Range(0,100);
			}
        	Debug.Log(m_playerName);
			// set up player info here before starting up the game
			Messenger.Broadcast<string>("SetPlayerName", m_playerName);
			
			NGUITools.SetActive(thisMenu, false);
			
			Debug.Log ("Beggining");
			Instantiate (nextMenu);
			Debug.Log ("End");

            Debug.Log(m_playerName);
			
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
