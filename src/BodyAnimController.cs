/*
 * Plays weapon and stance animations on the character's Animation component. Start finds the
 * NetPlayer under the root object and the Animation component, then sets up the weapon clips so
 * they can play over the locomotion clips. Callers ask for swap, reload and fire animations by
 * GunType through the public Start methods, which cross-fade the matching clip names. Update
 * compares NetPlayer's crouch, prone and standing flags with last frame's values, so stance
 * cross-fades start only on the frame a flag turns true. While prone, it also blends the crawl
 * clips from the root's movement since the last frame. The previous-frame fields are written at
 * the end of Update, and the next frame's tests depend on them.
 */
using UnityEngine;

public class BodyAnimController : MonoBehaviour
{
	NetPlayer m_netPlayer;
	Animation m_animation;
	
	LegAnimator m_legAnimator;
	
	Transform m_rootTransform;
	/// <summary>
	/// Zero until the first Update ends, so the first frame's delta is the root's whole world
	/// position.
	/// </summary>
	Vector3 m_lastPosition;
	
	bool m_prevCrouch;
	bool m_prevProne;
	bool m_prevStanding;
	bool m_prevRight;
	bool m_prevLeft;
	bool m_prevForward;
	bool m_prevBack;
	
	bool m_proneForward, m_proneBackward, m_proneRight, m_proneLeft;

	public Transform m_mixingTransformRoot;
	
	private string m_putRifleAway = "rifle_put_away";
	private string m_pullRifleOut = "rifle_pull_out";
	private string m_putPistolAway = "pistol_put_away";
	private string m_pullPistolOut = "pistol_pull_out";
	
	private string m_fireRifle = "rifle_hip_fire";
	private string m_reloadRifle = "rifle_reload";
	private string m_pistolFire = "pistol_hip_fire";
	private string m_reloadPistol = "pistol_reload";
	
	private string m_rifleIdle = "rifle_hip_idle";
	private string m_pistolIdle = "pistol_hip_fire";

	void Start()
	{
		m_netPlayer = transform.root.GetComponentInChildren<NetPlayer>();
		m_animation = gameObject.GetComponent<Animation>();
		m_rootTransform = transform.root;
		PrepareUpperBodyAnimations();
	}
	private void PrepareUpperBodyAnimations()
	{
		// Without a mixing root, the weapon clips keep their default wrap mode and layer, and they
		// animate every bone. With one, each clip named below must exist on the Animation
		// component.
		if(m_mixingTransformRoot !=null)
		{
			//SET WRAPMODES
			m_animation[m_putRifleAway].wrapMode = WrapMode.Once;
			// Pull-out and reload clips use ClampForever, so they hold their last pose until
			// another cross-fade replaces them. Put-away and fire clips use Once and stop at their
			// end.
			m_animation[m_pullRifleOut].wrapMode = WrapMode.ClampForever;
			m_animation[m_putPistolAway].wrapMode = WrapMode.Once;
			m_animation[m_pullPistolOut].wrapMode = WrapMode.ClampForever;
			
			m_animation[m_reloadPistol].wrapMode = WrapMode.ClampForever;
			m_animation[m_reloadRifle].wrapMode = WrapMode.ClampForever;
			m_animation[m_pistolFire].wrapMode = WrapMode.Once;
			m_animation[m_fireRifle].wrapMode = WrapMode.Once;
			
			//SET MIXING TRANSFORM
			m_animation[m_putRifleAway].AddMixingTransform(m_mixingTransformRoot);
			// Limits each weapon clip to m_mixingTransformRoot and the bones below it, so the legs
			// keep their locomotion pose.
			m_animation[m_pullRifleOut].AddMixingTransform(m_mixingTransformRoot);
			m_animation[m_putPistolAway].AddMixingTransform(m_mixingTransformRoot);
			m_animation[m_pullPistolOut].AddMixingTransform(m_mixingTransformRoot);
			
			m_animation[m_reloadPistol].AddMixingTransform(m_mixingTransformRoot);
			m_animation[m_reloadRifle].AddMixingTransform(m_mixingTransformRoot);
			m_animation[m_fireRifle].AddMixingTransform(m_mixingTransformRoot);
			m_animation[m_pistolFire].AddMixingTransform(m_mixingTransformRoot);
			
			//SET LAYERS
			m_animation[m_putRifleAway].layer = 1;
			m_animation[m_pullRifleOut].layer = 1;
			m_animation[m_putPistolAway].layer = 1;
			m_animation[m_pullPistolOut].layer = 1;
			
			m_animation[m_fireRifle].layer = 1;
			m_animation[m_reloadRifle].layer = 1;
			m_animation[m_pistolFire].layer = 1;
			m_animation[m_reloadPistol].layer = 1;
		}
	}
	
	public void ShowPistol()
	{
	}
	
	public void ShowRifle()
	{
	}
	public void StartSwapWeaponAnimations(GunType weaponID)
	{
		switch(weaponID)
		{
		case GunType.Rifle:
			// The put-away fade starts now, and the queued pull-out starts only after it finishes.
			// GunType values other than these two do nothing.
			m_animation.CrossFade(m_putPistolAway, 0.2f);
			m_animation.CrossFadeQueued(m_pullRifleOut, 0.2f);
			break;
		case GunType.Pistol:
			m_animation.CrossFade(m_putRifleAway, 0.2f);
			m_animation.CrossFadeQueued(m_pullPistolOut, 0.2f);
			break;
		}
	}
	
	public void StartWeaponReloadAnimation(GunType weaponID)
	{
		Debug.Log(weaponID.ToString());
		switch(weaponID)
		{
		case GunType.Rifle:
			// Rewinding is needed because a ClampForever reload stays at its end after the last
			// reload and would otherwise not replay.
			m_animation[m_reloadRifle].normalizedTime = 0.0f;
			m_animation.CrossFade(m_reloadRifle, 0.2f);
			break;
		case GunType.Pistol:
			m_animation[m_reloadPistol].normalizedTime = 0.0f;
			m_animation.CrossFade(m_reloadPistol, 0.2f);
			break;
		}
	}
	public void StartWeaponFireAnimation(GunType weaponID)
	{
		switch(weaponID)
		{
		case GunType.Rifle:
			m_animation.CrossFade(m_fireRifle, 0.8f);
			break;
		case GunType.Pistol:
			m_animation.CrossFade(m_pistolFire, 0.8f);
			break;
		}
	}
	void Update()
	{
		Vector3 relativeVelocity = m_rootTransform.position - m_lastPosition;
		
		bool standing = !m_netPlayer.crouching && !m_netPlayer.prone;
	
		// Crouch is tested first, so if crouch and prone both turn on in the same frame, only the
		// crouch fade runs.
		if(m_prevCrouch != m_netPlayer.crouching && m_netPlayer.crouching == true) //started crouching
		{
			m_animation.CrossFade("LocoCrouch", 0.4f);
		}
		else if (m_prevProne != m_netPlayer.prone && m_netPlayer.prone == true) // ISN'T PRONE -> BUT IS PRONE -> HAS GONE PRONE
		{
			m_animation.CrossFade("LocoCrouch", 0f);
			m_animation.CrossFade("LocoStand",0f);
			m_animation.CrossFade("prone_idle",1f);


		}
		else if( m_prevStanding != m_netPlayer.standing && m_netPlayer.standing == true)// WASNT STANDING -> IS STANDING
		{
			m_animation.CrossFade("LocoStand", 1.0f);
		}
		
		
		// In the root's local frame, z is its forward movement and x its sideways movement for
		// this frame.
		relativeVelocity = m_rootTransform.InverseTransformDirection(relativeVelocity);
		
		
		// This runs on every prone frame, so the direction blends follow each frame's movement.
		// The threshold is 0.01 units per frame.
		if(m_netPlayer.prone == true) // FOR PRONE MOVING animations. this slightly goes against the idea of one controller per animation
		{
			// Each flag makes its Blend call run once when a direction starts, rather than every
			// frame.
			if(relativeVelocity.z > 0.01f && m_proneForward == false)
			{
				m_proneForward = true;
				m_animation.Blend("prone_for",1);
			}
			if(relativeVelocity.x < -0.01f && m_proneLeft == false)
			{
				m_proneLeft = true;
				m_animation.Blend("prone_left",1);
			}
			if(relativeVelocity.z < -0.01f && m_proneBackward == false)
			{
				m_proneBackward = true;
				m_animation.Blend("prone_back",1);
			}
			if(relativeVelocity.x > 0.01f && m_proneRight == false)
			{
				m_proneRight = true;
				m_animation.Blend("prone_right",1);
			}
			//fade out...
			if(Mathf.Abs(relativeVelocity.z) < 0.01f && m_proneForward == true)
			{
				m_proneForward = false;
				m_animation.Blend("prone_for",0);
			}
			if(Mathf.Abs(relativeVelocity.z) < 0.01f && m_proneBackward == true)
			{
				m_proneBackward = false;
				m_animation.Blend("prone_back",0);
			}
			if(Mathf.Abs(relativeVelocity.x) < 0.01f && m_proneLeft == true)
			{
				m_proneLeft = false;
				m_animation.Blend("prone_left",0);
			}
			if(Mathf.Abs(relativeVelocity.x) < 0.01f && m_proneRight == true)
			{
				m_proneRight = false;
				m_animation.Blend("prone_right",0);
			}
		}
		
		// Stored last so that the next Update's edge tests compare against this frame.
		m_prevCrouch = m_netPlayer.crouching;
		m_prevProne = m_netPlayer.prone;
		m_prevStanding = standing;
		m_lastPosition = m_rootTransform.position;
	}
}
