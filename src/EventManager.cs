/*
 * Keeps one EventTracker per event name in a static dictionary, so any code can look a tracker up
 * by name. m_events starts null and must be assigned before any method is called, since every
 * method reads it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventManager	
{
	public static Dictionary<string, EventTracker> m_events = null;

	//---------------------------------------------------------------
	public static void	RegisterTracker( EventTracker tracker )
	{
		// A duplicate name keeps the first tracker and only logs a warning.
		if( m_events.ContainsKey( tracker.eventName ) == false )
		{
			m_events.Add( tracker.eventName, tracker );
		}
		else
		{
			Debug.LogWarning("Tried To Register '" + tracker.eventName + "'.  That event is already registered" );
		}
	}
	//---------------------------------------------------------------
	public static void	UnRegisterTracker( EventTracker tracker )
	{
		if( m_events.ContainsKey( tracker.eventName ) )
		{
			m_events.Remove( tracker.eventName );
		}
		else
		{
			Debug.LogWarning("Tried To UnRegister '" + tracker.eventName + "'.  No event by this name to UnRegister." );
		}
	}
	//---------------------------------------------------------------
	public static EventTracker	GetTracker( string message )
	{
		if( m_events.ContainsKey( message ) )
		{
			return m_events[ message ];
		}

		// A missing name yields null, so callers must check the result.
		Debug.LogWarning("No event named '" + message + "' is registered with the EventManager" );
		return null;
	}
}
