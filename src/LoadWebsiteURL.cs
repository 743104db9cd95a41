/*
 * Opens the URL held in the public url field in the system browser when this object receives an
 * OnClick message.
 */
using UnityEngine;

public class LoadWebsiteURL : MonoBehaviour {

	public string url;
	
	void OnClick () {
	
		Application.OpenURL(url);
	}
}
