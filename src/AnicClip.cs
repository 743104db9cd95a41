using UnityEngine;

/// <summary>
/// One node in a doubly linked chain of speed bands. Each node sets its own state's blend weight
/// and playback speed from the observed speed, then passes the same speed down the chain.
/// </summary>
public class AnicClip
{
 
	/// <summary>
	/// Shared across all instances. Each head clip takes the next number, starting at 1000. Chained
	/// clips copy their head's layer instead of taking a new one.
	/// </summary>
	private static int m_useLayer = 1000;
	public Animation m_animation;
	private AnimationState m_state;
	private AnicClip m_next = null;
	private AnicClip m_prev = null;
	private Transform m_observedTransform;
	private float m_groupMaxVel;

	private float m_blendLength;
	private float m_minSpeed;
	private float m_maxSpeed;
 	
	private Vector3 m_lastPos;
	
	private float m_range;
	
	private int m_layer;
	
	private int layer{
		get{return m_layer;}
		set{m_layer = value;}
	}
	public float groupMaxVel{get{return m_groupMaxVel;}set{m_groupMaxVel = value;}}
	
	public Transform observedTransform {get{return m_observedTransform;}set{m_observedTransform = value;}}
	
	public AnicClip next {get{return m_next;}set{m_next = value;}}
	public AnicClip prev {get{return m_prev;}set{m_prev = value;}}
	
	public AnicClip(Transform observed, AnimationState state, float groupVel, Vector3 axisObserved, float minVelocity, float maxVelocity, float blendLength)
	{
		m_prev = null;
		m_next = null;
		m_observedTransform = observed;
		m_state = state;
		m_layer = m_useLayer;
		m_useLayer ++;
		m_animation = m_observedTransform.GetComponentInChildren<Animation>();
			
		m_minSpeed = minVelocity;
		m_maxSpeed = maxVelocity;
		m_blendLength = blendLength;
		m_groupMaxVel = groupVel;
		// Min and max must differ, or rangePoint divides by zero. For example, 0.05 and 2 give a
		// range of 1.95.
		m_range = m_maxSpeed - m_minSpeed;
	}
	public AnicClip(AnicClip prev, AnimationState state, float minVelocity, float maxVelocity, float blendLength)
	{
		m_next = null;
		m_prev = null;
		m_state = state;
		// Appending replaces whatever prev.next held before, so building the chain twice from one
		// node drops the first branch.
		prev.next = this;
		m_animation = prev.m_animation;
		m_prev = prev;
		m_layer = m_prev.layer;
		m_minSpeed = minVelocity;
		m_maxSpeed = maxVelocity;
		m_blendLength = blendLength;
		m_range = m_maxSpeed - m_minSpeed;
	}
	
	public void Update()
	{
		if(m_animation == null){Debug.Log("No animation component on in observed transform or it's children");return;}
		Vector3 moveDelta = m_observedTransform.position - m_lastPos;
		m_lastPos = m_observedTransform.position;
		Vector3 relVel = m_observedTransform.InverseTransformDirection(moveDelta);
		// Displacement since the last frame divided by deltaTime gives speed in units per second.
		float vel = relVel.magnitude / Time.deltaTime;
		
		UpdateAnimation(m_animation, vel);
	}	
	/// <summary>
	/// Updates the animation - this happens recursively, and works as such:
	/// - First, check to see which state its current point lies inbetween. This is to know what kind of blending it will have to do
	/// if the current speed is within the blend region of the two speeds, it will not update animation, as the two clips will take control of it.
	/// 
	/// </summary>
	/// <param name="animation">
	/// A <see cref="Animation"/>
	/// </param>
	/// <param name="currentSpeed">
	/// A <see cref="System.Single"/>
	/// </param>
	private void UpdateAnimation(Animation animation, float currentSpeed)
	{
		Debug.Log (currentSpeed);
			m_state.enabled = true;
			float lessSpeed = currentSpeed - m_minSpeed;
			// For example, speed 1.0 in the band 0.05 to 2 gives 0.95 / 1.95 ≈ 0.49. Below the
			// minimum it stays at 0, so the clip never plays backwards.
			float rangePoint = Mathf.Max(0, lessSpeed / m_range);
			bool isInBlend = ManageBlend(m_minSpeed, m_maxSpeed, currentSpeed);
			// First test the lower edge of the band, then the upper edge with the bounds swapped.
			if(!isInBlend)
				ManageBlend(m_maxSpeed, m_minSpeed, currentSpeed);
					
			m_state.speed = rangePoint;
			
			// The self check stops a node linked to itself from recursing forever.
			if(m_next != null && m_next != this)
				m_next.UpdateAnimation(animation, currentSpeed);
	}
	/// <summary>
	/// Manages the blend between two animations. Returns whether it is in blend or not.
	/// </summary>
	/// <param name="testPoint">
	/// The first clip's speed.
	/// A <see cref="System.Single"/>
	/// </param>
	/// <param name="other">
	/// The other clip's speed - in order of speed. so min order[testPoint, other] and min order[other, testPoint]
	/// A <see cref="System.Single"/>
	/// </param>
	/// <returns>
	/// Returns whether it is in blend, as this doesn't change the test speed's animation. 
	/// The reason for this is because it is always in the min order.
	/// This therefore checks for currentSpeed &lt; only compared to point and currentSpeed &gt; only compared to other to ensure true positive
	/// </returns>
	private bool ManageBlend(float testPoint, float other, float currentSpeed)
	{
		float blendAmount;
		float testDist = Mathf.Abs(testPoint - currentSpeed);
		if(Mathf.Abs(testPoint - currentSpeed) < m_blendLength)
		{
			// For example, testPoint 2, other 0.05, blend length 1 and speed 1.5 give testDist
			// 0.5. Speed is nearer to other than testPoint is, so the weight is 0.5 + 0.25 = 0.75.
			if(Mathf.Abs(other - currentSpeed) < Mathf.Abs(other - testPoint))
			{
					blendAmount = 0.5f + 0.5f * (testDist / m_blendLength);
			}
			else
			{
					blendAmount = 0.5f - 0.5f * (testDist / m_blendLength);
			}	
			m_animation.Blend(m_state.name, blendAmount);
			return true;
		}
		// Strictly inside the band, outside both blend windows, the clip gets full weight.
		if(((currentSpeed > testPoint) && (currentSpeed < other)) || ((currentSpeed < testPoint) && (currentSpeed > other)))
		{
			blendAmount = 1;
			m_animation.Blend(m_state.name, blendAmount);
			return false;
		}
		else
		{
			// Outside the band the weight drops to 0, but only when a next clip exists. The last
			// clip in the chain keeps its previous weight.
			if(m_next != null)
				m_animation.Blend(m_state.name, 0);
		}
		return false;
	}
}
