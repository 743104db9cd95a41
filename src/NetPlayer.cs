using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A player's networked state on the player object.
/// </summary>
public class NetPlayer : MonoBehaviour
{
	/// <summary>
	/// Every live NetPlayer.
	/// </summary>
	public static List<NetPlayer> allPlayers = new List<NetPlayer>();

	public PhotonPlayer player;
	public bool crouching;
	public bool prone;

	public bool standing
	{
		get { return !crouching && !prone; }
	}

	void Awake()
	{
		allPlayers.Add(this);
	}

	void OnDestroy()
	{
		allPlayers.Remove(this);
	}
}
