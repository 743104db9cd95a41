/*
 * Wraps a Photon RoomInfo so it can be drawn as one row of a room list with immediate-mode GUI and
 * joined. Each ToGUI call splits the given rect into columns, drawing either buttons or plain
 * labels, and returns true when any button in the row was clicked during this GUI pass, so the
 * caller can then call Connect.
 */
using UnityEngine;

public class FPSNetRoom
{
	private RoomInfo	m_room = null;
	//-------------------------------------------------------------
	public	FPSNetRoom( RoomInfo room )
	{
		m_room = room;
	}
	//-------------------------------------------------------------
	public	string	name
	{
		get{ return m_room.name; }
	}
	//-------------------------------------------------------------
	public RoomInfo	roomInfo
	{
		get{ return m_room; }
	}
	//-------------------------------------------------------------
	public	bool	ToGUI( Rect rect, bool asLabel )
	{
		bool ret = false;

		float x = rect.x;
		// Columns take 40%, 10% and 50% of the width; for a 200-wide rect that is 80, 20 and 100
		// wide, starting at x, x+80 and x+100.
		Rect r = new Rect( rect.x, rect.y, rect.width * 0.4f, rect.height );
		if( asLabel == false )
		{
			if( GUI.Button( r, new GUIContent( m_room.name )))
			{
				ret = true;
			}
		}
		else
		{
			GUI.Label( r, new GUIContent( m_room.name ));
		}
		x += (rect.width * 0.4f);

		r = new Rect( x, rect.y, rect.width * 0.1f, rect.height );
		if( asLabel == false )
		{
			if( GUI.Button( r, new GUIContent( m_room.playerCount.ToString() + "/" + m_room.maxPlayers.ToString() )))
			{
				ret = true;
			}
		}
		else
		{
			GUI.Label( r, new GUIContent( m_room.playerCount.ToString() + "/" + m_room.maxPlayers.ToString() ));
		}
		x += r.width;

		r = new Rect( x, rect.y, rect.width * 0.5f, rect.height );
		if( asLabel == false )
		{
			// The third column shows the room's "LevelName" custom property, cast to string.
			if( GUI.Button( r, new GUIContent( (string)m_room.customProperties[ "LevelName" ] )))
			{
				ret = true;
			}
		}
		else
		{
			GUI.Label( r, new GUIContent( (string)m_room.customProperties[ "LevelName" ] ));
		}

		return ret;
	}
	//-------------------------------------------------------------
	public	bool	ToGUI( Rect rect, bool asLabel, GUIStyle style )
	{
		bool ret = false;

		float x = rect.x;
		Rect r = new Rect( rect.x, rect.y, rect.width * 0.4f, rect.height );
		if( asLabel == false )
		{
			if( GUI.Button( r, new GUIContent( m_room.name ), style ))
			{
				ret = true;
			}
		}
		else
		{
			GUI.Label( r, new GUIContent( m_room.name ), style );
		}
		x += (rect.width * 0.4f);

		r = new Rect( x, rect.y, rect.width * 0.1f, rect.height );
		if( asLabel == false )
		{
			if( GUI.Button( r, new GUIContent( m_room.playerCount.ToString() + "/" + m_room.maxPlayers.ToString() ), style ))
			{
				ret = true;
			}
		}
		else
		{
			// In label mode this overload draws a "Players" heading instead of the count, and it
			// has no level column.
			GUI.Label( r, new GUIContent( "Players" ), style );
		}

		return ret;
	}
	//----------------------------------------------------------------
	public void	Connect()
	{
		PhotonNetwork.JoinRoom( m_room );
	}
}
