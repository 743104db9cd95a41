/*
 * Unity component holding a player prefab and an entering-match flag; its Awake, CreatePlayer and
 * DestroyPlayer bodies are empty.
 */
using UnityEngine;

public class FPSClient : MonoBehaviour {
	public GameObject m_playerPrefab;


	private bool			m_enteringMatch = false;


	void Awake() 
	{
	}
	//---------------------------------------------------------------
	public void	DestroyPlayer()
	{

	}
	//---------------------------------------------------------------
	public void CreatePlayer()
	{

	}
}
