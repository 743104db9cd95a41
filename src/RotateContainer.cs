/*
 * Spins this object around its local axes at x, y, z degrees per second.
 */
using UnityEngine;

public class RotateContainer : MonoBehaviour
{
	public float x;
	public float y;
	public float z;

	void Update()
	{
		transform.Rotate(x * Time.deltaTime, y * Time.deltaTime, z * Time.deltaTime);
	}
}
