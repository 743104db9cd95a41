/*
 * Test driver that keeps speeding up its own transform forward by 0.5 units per second each
 * second, and feeds that movement to one AnicClip.
 */
using UnityEngine;

public class CharAnimController : MonoBehaviour
{	

	private AnicClip m_walkForward;
	
	float speed;
	
	void Start()
	{
		 m_walkForward = new AnicClip(transform.root, animation["WalkForward"],4.1f, Vector3.forward, 0.05f, 2, 1);
	}
	void Update()
	{
		speed += 0.5f * Time.deltaTime;
		m_walkForward.Update();
		transform.Translate(0,0, speed * Time.deltaTime);
	}
}
