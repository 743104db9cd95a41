/*
 * Keeps per-player values as custom properties under fixed string keys. Each setter sends a
 * one-entry table for its key, and each getter reads that key back through one generic lookup.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Reads and writes a player's custom properties; a key not yet set reads as false or 0.
/// </summary>
public static class PlayerManager
{
	//---------------------------------------------------------------
	static T Get<T>(PhotonPlayer player, string key)
	{
		object value = player.customProperties[key];
		// A missing key gives null, which is not T, so it reads as false or 0. A value of another
		// type, such as a float under GoalScore, also reads as 0.
		return value is T ? (T)value : default(T);
	}
	//---------------------------------------------------------------
	static void Set(PhotonPlayer player, string key, object value)
	{
		// A table with a single key updates only that property and leaves the player's other
		// properties as they are.
		Hashtable tb = new Hashtable();
		tb.Add(key, value);
		player.SetCustomProperties(tb);
	}
	//---------------------------------------------------------------
	public static bool GetIsReady(PhotonPlayer player) { return Get<bool>(player, "IsReady"); }
	public static void SetIsReady(PhotonPlayer player, bool ready) { Set(player, "IsReady", ready); }
	//---------------------------------------------------------------
	public static int GetGoalScore(PhotonPlayer player) { return Get<int>(player, "GoalScore"); }
	public static void SetGoalScore(PhotonPlayer player, int score) { Set(player, "GoalScore", score); }
	//---------------------------------------------------------------
	public static int GetDeathCount(PhotonPlayer player) { return Get<int>(player, "DeathCount"); }
	public static void SetDeathCount(PhotonPlayer player, int deaths) { Set(player, "DeathCount", deaths); }
	//---------------------------------------------------------------
	public static int GetPlayerPoints(PhotonPlayer player) { return Get<int>(player, "PlayerPoints"); }
	public static void SetPlayerPoints(PhotonPlayer player, int points) { Set(player, "PlayerPoints", points); }
	//---------------------------------------------------------------
	/// <summary>
	/// Goal score over deaths with two decimals; the goal score itself while there are no deaths.
	/// </summary>
	public static string GetKillDeathRatio(PhotonPlayer player)
	{
		int deaths = GetDeathCount(player);
		if (deaths == 0)
		{
			// With no deaths the ratio is just the goal score. For example, 5 gives "5".
			return GetGoalScore(player).ToString();
		}
		// For example, a goal score of 7 and 2 deaths gives 3.5, printed as "3.50". The decimal
		// separator follows the current culture.
		return ((float)GetGoalScore(player) / deaths).ToString("0.00");
	}
}
