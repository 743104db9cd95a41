using UnityEngine;

/// <summary>
/// Static state of the room the player is in.
/// </summary>
public static class RoomManager
{
	public static RoomState state = RoomState.NORMAL;
	//---------------------------------------------------------------
	/// <summary>
	/// The room's "LevelName" custom property, or null when it has none.
	/// </summary>
	public static string GetRoomLevel(RoomInfo room)
	{
		return room.customProperties["LevelName"] as string;
	}
}
