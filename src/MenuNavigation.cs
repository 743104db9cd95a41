using UnityEngine;

/// <summary>
/// Add this script to any button to switch to another menu.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Switch menu")]
public class MenuNavigation : MonoBehaviour
{
	
	GameObject currentMenu;
	
	//Put the menu you want to switch to here
	public GameObject nextMenuPanel;
	
	void Start () 
	{
		//finds the current menu the button is a part of
		currentMenu = transform.parent.gameObject;
	}

	void OnClick () 
	{
		
        // The next panel is shown before this one is hidden.
        NGUITools.SetActive(nextMenuPanel, true);
		
        NGUITools.SetActive(currentMenu, false);
		
	}
	
}
