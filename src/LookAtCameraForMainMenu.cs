using UnityEngine;

public class LookAtCameraForMainMenu : MonoBehaviour 
{
	public Transform target;
	public float speed;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Spins about the local Y axis at speed degrees per second, smoothed against frame spikes.
		transform.Rotate(0,speed * Time.smoothDeltaTime,0);
	}
}
