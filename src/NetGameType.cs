/// <summary>
/// Game types, in the order of LobbyScreen's selection grid.
/// </summary>
public enum NetGameType
{
	FreeForAll,
	TeamMatch,
	CaptureTheFlag
}
