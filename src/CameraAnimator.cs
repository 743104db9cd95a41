/*
 * Adds walk bob and roll to a camera transform, timed by the walk clip's normalized time. It is
 * serializable so an owning component can hold and set it up in the inspector. Initialize must run
 * before Update: it finds the Animation and records the camera's rest local pose. Each Update
 * rebuilds the pose from that rest state, and sprinting scales both effects by 1.7.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraAnimator
{
	public Transform m_camera;
	private Vector3 m_camBindPose = Vector3.zero;
	private Quaternion m_camBindRotation = Quaternion.identity;
	
	public string m_walkAnimation;
	public string m_runAnimation;
	
	public float m_bounceMagnitude;
	public float m_twistMagnitude;
	
	Animation m_animation;
	
	bool m_walking;
	bool m_sprinting;
	public bool sprinting{get{return m_sprinting;}set{m_sprinting = value;}}
	
	public void Initialize(Transform tForm)
	{
		m_animation = tForm.gameObject.GetComponent<Animation>();
		m_camBindPose = m_camera.localPosition;
		m_camBindRotation = m_camera.localRotation;
	}
	
	public void Update()
	{
		float speedMod = 1.0f;
		if(m_sprinting){speedMod = 1.7f;}
		
		// The sine has a period of one cycle, so any whole-number offset in this value gives the
		// same pose.
		float cycle = m_animation[m_walkAnimation].normalizedTime;//cycle of 0->1
		
		Quaternion twist = Quaternion.AngleAxis(Mathf.Sin(cycle * Mathf.PI * 2) * speedMod * m_twistMagnitude, Vector3.forward);
		// Applied to the rotation captured at Initialize, so the twist does not accumulate across frames.
		m_camera.localRotation = m_camBindRotation * twist;
		
		// The absolute sine gives two bounces per cycle. For example, at cycle 0.25 the lift is
		// the full magnitude times speedMod, and at 0.5 it is zero.
		float bounceAmnt = Mathf.Abs(Mathf.Sin(cycle * Mathf.PI * 2)) * m_bounceMagnitude * speedMod;
		m_camera.localPosition = m_camBindPose + new Vector3(0, bounceAmnt, 0);
	}
}
