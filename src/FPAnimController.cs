/*
 * Animates a first-person weapon view from values other scripts send through Messenger events.
 * Awake registers the handlers and reads both cameras' starting FOVs, so those transforms must be
 * assigned by then. The handlers store velocity, turn rate and caps, or start the reload and fire
 * clips. FixedUpdate picks the walk and idle weights, sway, aim-down-sight progress and movement
 * drift. Update then places the gun camera from the shared m_sightInterp and m_driftAmmnt, sets
 * the main camera FOV and runs the camera animator.
 */
using UnityEngine;

public class FPAnimController : MonoBehaviour
{
	//WholeBodyMovement inputs
	public AnimationClip m_defaultAnim; // Unused - here for sentimental purposes however
	public Transform m_gunPivot;
	
	public Vector2 m_maxWepSwayRate = new Vector2(15,15);
	public Vector2 m_maxWepSwayAmmount = new Vector2(4,6);
	
	private float m_maxWalkSpeed = 6;
	
	Animation m_animation;
	
	Vector3 m_latestVelocity;
	Vector3 m_turnRate;
	
	float m_walkSpeedLevel;//[0,1]
	
	float m_walkLength;
	float m_runLength;
	
	Vector2 m_aggregateSway = new Vector2();
	Vector3 m_driftAggregate = Vector3.zero;
	Vector3 m_driftAmmnt = Vector3.zero;
	
	public float velocity
	{
		get
		{
			return m_latestVelocity.magnitude;
		}
	}
	
	public float velocityLevel
	{
		get
		{
			// Not clamped: a speed of 9 with the default cap of 6 gives 1.5.
			return m_latestVelocity.magnitude/m_maxWalkSpeed;
		}
	}
	
	void Awake()
	{
		Messenger.AddListener<Vector3>("FPAC.SetVelocityVector",SetVelocityVector);
		Messenger.MarkAsPermanent("FPAC.SetVelocityVector");
		
		Messenger.AddListener<bool>("FPAC.SetSprint",SetSprint);
		Messenger.AddListener<float>("FPAC.StartReload",StartReloading);
		Messenger.AddListener<float>("FPAC.StartFire",StartFire);
		Messenger.AddListener<float>("FPAC.SetVelocityCaps",SetVelocityCaps);
		Messenger.AddListener<Vector3>("FPAC.SetTurnRate",SetTurnRate);
		Messenger.AddListener("FPAC.KillObject",KillObject);
		Messenger.AddListener<bool>("FPAC.SetSighted",SetSighted);
		
		Messenger.MarkAsPermanent("FPAC.SetSprint");
		Messenger.MarkAsPermanent("FPAC.StartReload");
		Messenger.MarkAsPermanent("FPAC.StartFire");
		Messenger.MarkAsPermanent("FPAC.SetVelocityCaps");
		Messenger.MarkAsPermanent("FPAC.SetTurnRate");
		Messenger.MarkAsPermanent("FPAC.KillObject");
		Messenger.MarkAsPermanent("FPAC.SetSighted");
		
		m_animation = gameObject.GetComponent<Animation>();
		m_animation.Stop(); //Stop Playing - not sure whether the default leftover is esseltial or not
		
		// These are the base values for zooming. Full sight lowers the gun camera by 25 and the
		// main camera by 24.
		m_originalFOV = m_gunCam.camera.fov;
		m_mainOriginalFOV = m_mainCam.camera.fov;
	}
	
	//Camera Animation
	public CameraAnimator m_camAnimator;
	
	void Start()
	{
		m_camAnimator.Initialize(transform);
	}
		
	void Update()
	{
		//AIM DOWN SIGHT
		Vector3 home = m_homePosition.position;
		Vector3 sight = m_sightPosition.position;
		Vector3 diff = sight - home;
		
		// This replaces the position FixedUpdate set, adding the drift offset that FixedUpdate
		// leaves out.
		m_gunCam.position = home + diff*m_sightInterp + m_driftAmmnt;
		
		m_camAnimator.Update();
		
		//want to interpolate between the main camera FOV
		m_mainCam.camera.fov = m_mainOriginalFOV - m_sightInterp*24;
		
		if(m_animation["Reload"].enabled)
		{
			
		}
	}
	
	void FixedUpdate()
	{
		Debug.Log(velocity);
		
		// Walk and idle weights are left alone while sighted or while reload or fire is playing,
		// so those clips keep control until they end.
		if(!m_sighted && !m_animation["Reload"].enabled && !m_animation["Fire"].enabled)
		{
			if(velocity > 0.05f)
			{
				m_animation.Blend("Walking", 1, 0.2f);
				m_animation.Blend("rifle_hip_idle", 0, 0.2f);
			}                                                               
			else                                                            
			{                                                               
				m_animation.Blend("Walking", 0, 0.2f);
				m_animation.Blend("rifle_hip_idle",1, 0.2f);
			}
		}
		
		// Walk playback follows speed. For example, 3 with a cap of 6 plays at 0.65.
		m_animation["Walking"].speed = velocityLevel*1.3f;
		
		//SWAY
		Vector2 vec = m_turnRate;
		vec.x = vec.x/m_maxWepSwayRate.x;
		vec.y = vec.y/m_maxWepSwayRate.y;
		vec.x = vec.x * m_maxWepSwayAmmount.x;
		vec.y = vec.y * m_maxWepSwayAmmount.y;
		
		// Leaky accumulator. Holding an input v steady settles where s = 0.98s + 0.0784v, so s =
		// 3.92v; v = 4 settles near 15.7 degrees. With no input it decays by 2% per step.
		m_aggregateSway += vec * 0.08f;
		m_aggregateSway *= 0.98f;
		
		// The gun camera's local rotation is reset each step, and the sway goes on the pivot
		// instead.
		m_gunCam.localRotation = Quaternion.identity;
		
		Quaternion sway1 = Quaternion.AngleAxis(-m_aggregateSway.x,Vector3.up);
		Quaternion sway2 = Quaternion.AngleAxis(m_aggregateSway.y*0.7f,Vector3.right);
		
		m_gunPivot.localRotation = sway2 * sway1;
		
		//AIM DOWN SIGHT
		if(m_sighted)
		{
			// Reaching full sight takes 1 / m_sightSpeed seconds. For example, a speed of 4 takes
			// 0.25 s before the clamp stops it.
			m_sightTimer += m_sightSpeed * Time.deltaTime;
			
		}
		else
		{
			m_sightTimer -= m_sightSpeed * Time.deltaTime;
		}
		m_sightTimer = Mathf.Clamp01(m_sightTimer);
		
		Vector3 home = m_homePosition.position;
		Vector3 sight = m_sightPosition.position;
		Vector3 diff = sight - home;
		
		float timeRatio = m_sightTimer;
		m_sightInterp = timeRatio = Maths.Hermite(0,1,timeRatio);
		m_gunCam.position = home + diff*timeRatio;
		m_gunCam.camera.fov = m_originalFOV - timeRatio*25;
		
		
		//DRIFT - AKA reacting to forward and backward movement
		
		//almost. when weapon is down, it should equal 0,0,0, but then it lerps to the other extreme when it moves forwards
		if(m_latestVelocity.x > 0.05)
		{
			m_driftAggregate.x += 0.1f*Maths.Hermite(0,1,m_latestVelocity.x/m_maxWalkSpeed);
		}
		if(m_latestVelocity.x < -0.05)
		{
			m_driftAggregate.x += -0.1f*Maths.Hermite(0,1,m_latestVelocity.x/m_maxWalkSpeed);
		}
		
		if(m_latestVelocity.z > 0.05)
		{
			m_driftAggregate.z += 0.1f*Maths.Hermite(0,1,m_latestVelocity.z/m_maxWalkSpeed);
		}
		if(m_latestVelocity.z < -0.05)
		{
			m_driftAggregate.z += -0.1f*Maths.Hermite(0,1,m_latestVelocity.z/m_maxWalkSpeed);
		}
		m_driftAggregate *= 0.9f;
		// At full sight this is 1 - 0.95 = 0.05, so drift is cut to 5% of its hip value. The 0.9
		// decay above pulls it back toward zero once movement stops.
		float driftDecrease = 1 - 0.95f*m_sightInterp;
		
		m_driftAmmnt = m_driftAggregate * (0.1f * driftDecrease);
	}
	
	public void SetVelocityVector(Vector3 vector)
	{
		m_latestVelocity = vector;
	}
	
	public void SetTurnRate(Vector3 vector)
	{
		m_turnRate = vector;
	}
	public void SetSprint(bool sprinting)
	{
		m_camAnimator.sprinting = sprinting;
	}
	public void StartReloading(float speed)
	{
		// Reloading ends sighting and fades walk and idle to zero. SetSighted and StartFire return
		// early while Reload is enabled.
		m_sighted = false;
		m_animation.Play("Reload");
		m_animation["Reload"].speed = speed;
		m_animation.Blend("rifle_hip_idle", 0, 0.2f);
		m_animation.Blend("Walking", 0, 0.2f);
	}
	
	public void StartFire(float speed)
	{
		if(m_animation["Reload"].enabled)
		{
			return;
		}
		m_animation.Play("Fire");
		m_animation["Fire"].speed = speed;
		m_animation.Blend("rifle_hip_idle", 0, 0.2f);
		m_animation.Blend("Walking", 0, 0.2f);
	}
	
	public void SetVelocityCaps(float walking)
	{
		m_maxWalkSpeed = walking;
	}
	public void KillObject()
	{
		Destroy(gameObject);
	}
	// The events are permanent, so their listeners outlive a level load; they go with this object.
	void OnDestroy()
	{
		Messenger.RemoveListener<Vector3>("FPAC.SetVelocityVector",SetVelocityVector);
		Messenger.RemoveListener<bool>("FPAC.SetSprint",SetSprint);
		Messenger.RemoveListener<float>("FPAC.StartReload",StartReloading);
		Messenger.RemoveListener<float>("FPAC.StartFire",StartFire);
		Messenger.RemoveListener<float>("FPAC.SetVelocityCaps",SetVelocityCaps);
		Messenger.RemoveListener<Vector3>("FPAC.SetTurnRate",SetTurnRate);
		Messenger.RemoveListener("FPAC.KillObject",KillObject);
		Messenger.RemoveListener<bool>("FPAC.SetSighted",SetSighted);
	}
	//AIM DOWN SIGHT
	
	public Transform m_homePosition;
	public Transform m_sightPosition;
	public Transform m_gunCam;
	public Transform m_mainCam;
	
	bool m_sighted;
	
	float m_sightTimer;
	
	public float m_sightSpeed;
	
	float m_originalFOV;
	float m_mainOriginalFOV;
	
	float m_sightInterp;
		   	
	public void SetSighted(bool sighted)
	{
		
		if(m_animation["Reload"].enabled)
		{
			return;
		}
		// Runs only on the change into sighting. FixedUpdate then leaves these weights as set
		// until sighting ends.
		if(!m_sighted && sighted)
		{
			//On sighted
			m_animation.Blend("Walking", 1, 0.2f);
			m_animation.Blend("rifle_hip_idle", 0.1f, 0.2f);
		}
		
		m_sighted = sighted;
	}
	
	public void HideGunClip()
	{
		// Only the renderer is switched, so the object and its transform keep following the
		// animation.
		m_GunClip.GetComponent<MeshRenderer>().enabled = false;
	}
	
	public void ShowGunClip()
	{
		m_GunClip.GetComponent<MeshRenderer>().enabled = true;
	}
	
	public void HideHandClip()
	{
		m_HandClip.GetComponent<MeshRenderer>().enabled = false;	
	}
	
	public void ShowHandClip()
	{
		m_HandClip.GetComponent<MeshRenderer>().enabled = true;
	}
	
	public Transform m_GunClip;
	public Transform m_HandClip;
}
