/// <summary>
/// NORMAL while players gather in the ready room; IN_MATCH while a match level loads or runs.
/// </summary>
public enum RoomState
{
	NORMAL,
	IN_MATCH
}
