using UnityEngine;

/// <summary>
/// The join button of a room line in the main menu's room list.
/// </summary>
public class JoinButton : MonoBehaviour
{
	public string serverName;

	/// <summary>
	/// NGUI sends OnClick; the room's name goes to MainMenuManager.JoinButtonClick.
	/// </summary>
	void OnClick()
	{
		MainMenuManager manager = (MainMenuManager)FindObjectOfType(typeof(MainMenuManager));
		manager.SendMessage("JoinButtonClick", serverName);
	}
}
