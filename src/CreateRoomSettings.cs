/*
 * Plain data holder for room creation options, defaulting to an empty room name, a 60 time limit
 * and a 10 respawn wait.
 */
using UnityEngine;

public class CreateRoomSettings
{
	public NetGameType	m_gameType;
	public string		m_roomName = string.Empty;
	
	public int			m_scoreLimit;
	
	public float		m_timeLimit = 60.0f;
	
	public int			m_maxPlayers;
	
	public int			m_respawnWait = 10;
	
	public string		m_levelName;

	public ReadyRoom	readyRoom = null;
}
