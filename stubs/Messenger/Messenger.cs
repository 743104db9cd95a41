// Stand-in for the Messenger event bus (outside code): typed listeners by event name, broadcast,
// and permanent events kept across level loads.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Messenger
{
	static Dictionary<string, Delegate> s_events = new Dictionary<string, Delegate>();
	static HashSet<string> s_permanent = new HashSet<string>();
	static MessengerLevelWatch s_watch;

	static void Add(string eventType, Delegate listener)
	{
		if (s_watch == null) s_watch = new GameObject("MessengerLevelWatch").AddComponent<MessengerLevelWatch>();
		Delegate existing;
		if (s_events.TryGetValue(eventType, out existing) && existing != null && existing.GetType() != listener.GetType())
			throw new InvalidOperationException("Listener for event '" + eventType + "' has signature " + listener.GetType().Name + ", but its listeners are " + existing.GetType().Name);
		s_events[eventType] = Delegate.Combine(existing, listener);
	}

	static Delegate Get(string eventType)
	{
		Delegate d;
		s_events.TryGetValue(eventType, out d);
		return d;
	}

	public static void AddListener(string eventType, Action handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Action<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Action<T, U> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V>(string eventType, Action<T, U, V> handler) { Add(eventType, handler); }

	public static void RemoveListener(string eventType, Action handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(string eventType, Action<T> handler) { Remove(eventType, handler); }

	static void Remove(string eventType, Delegate handler)
	{
		Delegate d = Get(eventType);
		// A missing event is skipped without error here, unlike the community Advanced C#
		// Messenger, which throws when removing a listener from an event type it does not know.
		if (d != null) s_events[eventType] = Delegate.Remove(d, handler);
	}

	public static void Broadcast(string eventType)
	{
		Delegate d = Get(eventType);
		if (d != null) ((Action)d)();
	}

	public static void Broadcast<T>(string eventType, T arg)
	{
		Delegate d = Get(eventType);
		if (d != null) ((Action<T>)d)(arg);
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		Delegate d = Get(eventType);
		if (d != null) ((Action<T, U>)d)(arg1, arg2);
	}

	public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
	{
		Delegate d = Get(eventType);
		if (d != null) ((Action<T, U, V>)d)(arg1, arg2, arg3);
	}

	public static void MarkAsPermanent(string eventType) { s_permanent.Add(eventType); }

	/// <summary>Every event not marked permanent loses its listeners.</summary>
	public static void Cleanup()
	{
		foreach (string name in new List<string>(s_events.Keys))
			if (!s_permanent.Contains(name)) s_events.Remove(name);
	}

	internal static void Clear()
	{
		s_events.Clear();
		s_permanent.Clear();
	}
}

/// <summary>Lives in the current scene: when a level load destroys it, the scene's listeners go.</summary>
public class MessengerLevelWatch : MonoBehaviour
{
	bool m_quitting;
	void OnApplicationQuit() { m_quitting = true; Messenger.Clear(); }
	void OnDestroy() { if (!m_quitting) Messenger.Cleanup(); }
}
