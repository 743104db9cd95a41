/*
 * Shows a player scoreboard, toggled by Tab, by enabling a child camera and filling a grid with
 * one line per Photon player. One instance is found lazily by the GameObject name "ScoreBoard_"
 * and cached in a static field. Each frame Update either shows or hides it; showing rebuilds the
 * lines when the player array changes, rewrites every line's name and scores from PlayerManager,
 * then repositions the grid. Start looks up the camera and grid that both the show and hide paths
 * use.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreBoard : MonoBehaviour {
	private static ScoreBoard m_instance = null;
	private static GameObject m_instanceGO = null;

	private bool m_showScoreboard = false;

	private Camera m_camera = null;

	public GameObject m_playerLine = null;
	private GameObject m_grid = null;
	private bool m_updateScoreboard = false;
	/// <summary>
	/// Last player array seen, compared by reference to decide when to rebuild the lines.
	/// </summary>
	private PhotonPlayer[]				lastList = null;
	private List< GameObject >			createdPlayers = new List< GameObject >();
	//---------------------------------------------------------------
	public static ScoreBoard instance
	{
		get{
			if( m_instance == null )
			{
				m_instance = GameObject.Find("ScoreBoard_").GetComponent<ScoreBoard>(); 
			}
			
			return m_instance;
		}
	}
	//---------------------------------------------------------------
	public static GameObject	instanceGO
	{
		get { return instance.gameObject; }
	}
	//---------------------------------------------------------------
	public static void Release()
	{
		if( m_instance != null )
		{
			Destroy( m_instance.gameObject );
		}
	}
	//---------------------------------------------------------------
	public void	OnApplicationQuit()
	{
		// Clears the static cache on quit so the next lookup searches the scene again.
		m_instance = null;
	}
	//---------------------------------------------------------------
	public bool	showScoreboard
	{
		get{ return m_showScoreboard; }
		set { m_showScoreboard = value; }
	}
	//---------------------------------------------------------------
	void Start() 
	{
		m_camera = gameObject.transform.FindChild("Camera").gameObject.GetComponent<Camera>();
		m_grid = GameObject.Find("ScoreboardGrid");

		// Starts hidden by disabling the camera.
		CloseScoreboard();
	}
	//---------------------------------------------------------------
	void Update () 
	{
		if( Input.GetKeyDown(KeyCode.Tab) )
		{
			m_showScoreboard = !m_showScoreboard;
		}

		if( m_showScoreboard )
		{
			ShowScoreboard();
		}
		else if( !m_showScoreboard )
		{
			CloseScoreboard();
		}
	}
	//-----------------------------------------------------------------------
	public	void	ShowScoreboard()
	{
		m_camera.enabled = true;

		PhotonPlayer[]	list = PhotonNetwork.playerList;
		// Reference comparison: the lines are destroyed and recreated whenever playerList returns
		// a different array instance, even if it holds the same players.
		if( list != lastList )
		{
			if( createdPlayers.Count > 0 )
			{
				for( int i = 0; i < createdPlayers.Count; i ++ )
				{
					Destroy( createdPlayers[ i ]);
				}
				createdPlayers.Clear();
			}

			for( int i = 0; i < list.Length; i ++ )
			{
				GameObject playerLine = (GameObject)Instantiate(m_playerLine, new Vector3(0,0,0), Quaternion.identity );
				createdPlayers.Add( playerLine );

				// Lines are parented to the grid, which Reposition lays out at the end of this
				// method.
				playerLine.transform.parent = m_grid.transform;
				playerLine.transform.localScale = new Vector3(0.6f,0.6f,0.6f);
				playerLine.transform.FindChild( "Name" ).GetComponent<UILabel>().text = PhotonNetwork.playerList[i].name;
				playerLine.transform.FindChild( "Points" ).GetComponent<UILabel>().text = PlayerManager.GetGoalScore( PhotonNetwork.playerList[i] ).ToString();
				playerLine.transform.FindChild( "Out" ).GetComponent<UILabel>().text = PlayerManager.GetDeathCount( PhotonNetwork.playerList[i] ).ToString();
				playerLine.transform.FindChild( "Ratio" ).GetComponent<UILabel>().text = PlayerManager.GetKillDeathRatio( PhotonNetwork.playerList[i] );
				playerLine.transform.FindChild( "PP" ).GetComponent<UILabel>().text = PlayerManager.GetPlayerPoints( PhotonNetwork.playerList[i] ).ToString();
			}
		}

		// Text is rewritten every frame so score changes appear without a rebuild; line i is
		// filled from playerList[i], so this relies on the line count matching the current list.
		for( int i = 0; i < createdPlayers.Count; i ++ )
		{			
			createdPlayers[ i ].transform.FindChild( "Name" ).GetComponent<UILabel>().text = PhotonNetwork.playerList[i].name;
			createdPlayers[ i ].transform.FindChild( "Points" ).GetComponent<UILabel>().text = PlayerManager.GetGoalScore( PhotonNetwork.playerList[i] ).ToString();
			createdPlayers[ i ].transform.FindChild( "Out" ).GetComponent<UILabel>().text = PlayerManager.GetDeathCount( PhotonNetwork.playerList[i] ).ToString();
			createdPlayers[ i ].transform.FindChild( "Ratio" ).GetComponent<UILabel>().text = PlayerManager.GetKillDeathRatio( PhotonNetwork.playerList[i] );
			createdPlayers[ i ].transform.FindChild( "PP" ).GetComponent<UILabel>().text = PlayerManager.GetPlayerPoints( PhotonNetwork.playerList[i] ).ToString();
		}

		lastList = list;

		m_grid.GetComponent<UIGrid>().Reposition();
	}
	//-----------------------------------------------------------------------
	public	void CloseScoreboard()
	{
		m_camera.enabled = false;
	}
}
