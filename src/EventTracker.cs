/*
 * Counts how often a named Messenger event fires: the constructor subscribes Trigger to that event
 * and registers the tracker by name with EventManager. Subclasses override OnTrigger to react
 * after each count increment.
 */
using UnityEngine;

public class EventTracker	
{
	protected string	m_messageName;
	protected int		m_triggerCount = 0;
	//---------------------------------------------------------------
	public EventTracker( string _eventName )
	{
		m_messageName = _eventName;

		Messenger.AddListener( _eventName, Trigger );
		// The Messenger listener is already added even if EventManager refuses this name as a
		// duplicate.
		EventManager.RegisterTracker( this );
	}
	//---------------------------------------------------------------
	public string	eventName
	{
		get { return m_messageName; }
	}
	//---------------------------------------------------------------
	private void	Trigger()
	{
		Debug.Log( "Event '" + m_messageName + "' was triggered" );
		m_triggerCount ++;
		OnTrigger();
	}
	//---------------------------------------------------------------
	public virtual void	OnTrigger(){}
}
