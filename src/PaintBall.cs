using UnityEngine;

/// <summary>
/// Projectile stepped by hand each frame under gravity. For the shooter, the drawn position blends
/// from the fire-point path onto the camera-origin path used for hits.
/// </summary>
public class PaintBall : MonoBehaviour
{
	#region Members

	/// <summary>
	/// Initial firing velocity
	/// </summary>
	public float m_initialVelocity = 230.0f;

	/// <summary>
	/// Static, so every paintball shares it; applied downward per second squared.
	/// </summary>
	static float m_gravityAccel = 9.3f;

	/// <summary>
	/// The actual and virtual positions of the paintballs. The projectile will
	/// use the virtual position as our group does not want to introduce netcode.
	/// However, we block-out the inaccuracies and keep the perceived target in the general
	/// accurate area
	/// </summary>
	[System.NonSerialized] public Vector3 m_actualPos = Vector3.zero;

	/// <summary>
	/// Virtual position
	/// </summary>
	[System.NonSerialized] public Vector3 m_virtualPos = Vector3.zero;

	/// <summary>
	/// Time to merge the actual and virtual positions
	/// </summary>
	public float m_mergePositionTime = 1.0f;

	/// <summary>
	/// Paintball velocity.
	/// </summary>
	[System.NonSerialized] public Vector3 m_velocity = Vector3.zero;

	/// <summary>
	/// Collision ignore-mask
	/// </summary>
	public int m_ignoreLayer = 8;

	/// <summary>
	/// Particle effect to be played on start
	/// </summary>
	public GameObject m_particleEffect;

	/// <summary>
	/// Impact sfx prefab
	/// </summary>
	public GameObject m_impactSoundPrefab;

	/// <summary>
	/// Shot sfx prefab
	/// </summary>
	public GameObject m_shotSoundPrefab;

	/// <summary>
	/// Bullet owner
	/// </summary>
	[System.NonSerialized] public PhotonPlayer m_owner;

	/// <summary>
	/// Bullet damage
	/// </summary>
	public float m_damage = 1.0f;

	/// <summary>
	/// Weather this is its first update
	/// </summary>
	bool m_firstUpdate;

	/// <summary>
	/// Cached prefab transform
	/// </summary>
	Transform m_transform;

	/// <summary>
	/// Fire location
	/// </summary>
	Transform m_firePoint;

	/// <summary>
	/// Empty paint prefabs
	/// </summary>
	public DecalType[] m_splatPrefab;

	/// <summary>
	/// Near miss prefab (wooashh sound effect)
	/// </summary>
	public GameObject m_nearMissWooashPrefab;

	/// <summary>
	/// The range between projectile positions before firing
	/// a near miss event
	/// </summary>
	public float m_nearMissDistance = 5.0f;

	/// <summary>
	/// Position before translation.
	/// </summary>
	Vector3 m_preTranslatePos;

	/// <summary>
	/// Merge position time 
	/// </summary>
	float m_mergePositionMaxTime;

	#endregion

	#region Properties

	public Transform firePoint
	{
		get { return m_firePoint; }
		set { m_firePoint = value; }
	}

	#endregion

	#region Methods

	/// <summary>
	/// m_mergePositionTime counts down in Update, so its starting value is kept as the maximum that
	/// normalises the blend.
	/// </summary>
	void Start()
	{
		m_mergePositionMaxTime = m_mergePositionTime;

		m_transform = transform;

		// Start where the ball was put, heading the way it faces.
		m_actualPos = m_virtualPos = m_transform.position;
		m_velocity = m_transform.forward * m_initialVelocity;
		m_firstUpdate = m_firePoint != null;

		//Destroy bullet after 7 secs...
		Destroy(gameObject, 7.0f);

		// Play the shooting sound
		if (m_firePoint != null)
		{
			// Parented to the fire point so the shot sound follows the gun.
			GameObject soundHook = (GameObject)GameObject.Instantiate(m_shotSoundPrefab, m_firePoint.position, Quaternion.identity);
			soundHook.transform.parent = m_firePoint;

			// Only the local shooter's shots recolour the splat materials and this ball's
			// material.
			if (m_owner == PhotonNetwork.player)
			{
				// Tint the splats and the paintball with the player's color
				foreach (DecalType decalType in m_splatPrefab)
				{
					// HACK, Changing the color like this changes ALL of the materials lol.
					decalType.i_material.color = PlayerStatistics.instance.paintballColor;
					renderer.material.color = PlayerStatistics.instance.paintballColor;
				}
			}
		}
	}

	/// <summary>
	/// Update the tracer
	/// </summary>
	void Update()
	{
		// Integration and collision run only while m_firstUpdate is false; the block below runs
		// when it is true and clears it.
		if (!m_firstUpdate)
		{
			if (audio != null)
			{
				foreach (NetPlayer p in NetPlayer.allPlayers)
				{
					if (p.player == m_owner || p.player != PhotonNetwork.player) continue;
				}
			}

			//Calc acceleration vector
			CalculateAcceleration();

			// Ray origin for ResolveCollisions, so it must be stored before moving.
			m_preTranslatePos = m_actualPos;

			//Update position!
			m_virtualPos += m_velocity * Time.deltaTime;
			// Both positions advance by the same step, so their offset stays fixed and only the
			// blend below closes it.
			m_actualPos += m_velocity * Time.deltaTime;

			m_mergePositionTime = Mathf.Clamp(m_mergePositionTime, 0.0f, m_mergePositionMaxTime);
			m_mergePositionTime -= Time.deltaTime;

			// When the player shoots, don't allow its position to be off from
			// its server position...

			if (m_owner == PhotonNetwork.player)
			{
				// Example: max 1.0 s with 0.75 s left gives t 0.75 and strength 0.25, drawn 25% of
				// the way from virtual to actual. Once time runs out Lerp clamps t, so strength is
				// 1.
				float strength = Mathf.Lerp(1.0f, 0.0f, m_mergePositionTime / m_mergePositionMaxTime);
				Vector3 diff = m_actualPos - m_virtualPos;

				m_transform.position = m_virtualPos + diff * strength;
			}
			else
			{
				// Other players' shots are drawn on the actual path only.
				m_transform.position = m_actualPos;
			}

			// Continously check collisions
			ResolveCollisions();
		}

		// On the first update, start from the fire point
		if (m_firePoint != null && m_firstUpdate)
		{
			// Drawn path starts at the gun while the collision path starts at the main camera.
			m_virtualPos = m_firePoint.position;
			m_actualPos = Camera.main.transform.position;
			transform.position = m_virtualPos;

			m_firstUpdate = false;
		}
	}

	/// <summary>
	/// Calculate acceleration vector
	/// </summary>
	void CalculateAcceleration()
	{
		// Velocity is updated before position in Update, so each step moves with the new velocity.
		m_velocity += Vector3.down * m_gravityAccel * Time.deltaTime;
	}

	/// <summary>
	/// Resolve collisions.
	/// </summary>
	void ResolveCollisions()
	{
		// Ray covers exactly this frame's travel along the actual path, so fast shots can't pass
		// between frames unseen.
		Vector3 delta = m_actualPos - m_preTranslatePos;
		Ray ray = new Ray(m_preTranslatePos, delta);

		RaycastHit hitInfo;

		// Hits every layer except m_ignoreLayer (8 by default), which must be 0 to 31.
		if (Physics.Raycast(ray, out hitInfo, delta.magnitude, ~(1 << m_ignoreLayer)))
		{
			// Looks only on the hit collider itself, not its parents.
			CharDamageReceiver damageReceiver = hitInfo.collider.GetComponent<CharDamageReceiver>();

			if (damageReceiver != null)
			{
				// Only the owner's client applies damage and destroys the ball. Elsewhere, and on
				// the shooter's own receiver, the ball keeps flying.
				if (m_owner.isLocal)
				{
					if (damageReceiver.owner != m_owner)
					{
						damageReceiver.RecordHit(m_damage);
						DoOnHit(hitInfo.point);

						Destroy(gameObject);
					}
				}
			}
			else
			{
				// We hit something that is not a player, leave a splat
				HadCollision(hitInfo, ray.direction);
			}
		}
	}

	/// <summary>
	/// What to do when we had a collision
	/// </summary>
	void HadCollision(RaycastHit hit, Vector3 l_direction)
	{
		// Integer Random.Range excludes the upper bound, so any prefab can be picked; an empty
		// array throws here.
		DecalType prefab = m_splatPrefab[Random.Range(0, m_splatPrefab.Length)];

		// Duplicate material and use that instead of the prefab material because
		// the DecalCreator explodes when using the same material in consecutive calls to CreateMesh()
		Material mat = Instantiate(prefab.i_material) as Material;
		// Clears the bump map on the copy only, leaving the prefab material unchanged.
		mat.SetTexture("_SourceBumpMap", null);

		Mesh mesh = DecalCreator.CreateDecalMesh(prefab, hit.point, l_direction, hit.collider.gameObject);
		DecalCreator.CreateDynamicDecal(mesh, hit.collider.gameObject, prefab, mat);

		// Particle effect
		GameObject particleEffect = (GameObject)Instantiate(m_particleEffect, hit.point, Quaternion.AngleAxis(0, hit.normal));
		// AngleAxis with 0 degrees is identity; this line turns the effect's up axis along the
		// surface normal.
		particleEffect.transform.up = hit.normal;
		// Children stay at the impact point as independent objects.
		particleEffect.transform.DetachChildren();

		// Destroy the bullet
		Destroy(gameObject);
	}

	/// <summary>
	/// Impact sound and particle effects
	/// </summary>
	void DoOnHit(Vector3 position)
	{
		if (m_impactSoundPrefab != null)
		{
			Instantiate(m_impactSoundPrefab, position, Quaternion.identity);
		}
	}

	#endregion

	public AudioClip[] wooshSounds;

	void OnTriggerEnter(Collider col)
	{
		if (col.CompareTag("Player"))
		{
			// Needs a non-empty wooshSounds; any clip can be picked because the upper bound is
			// excluded.
			audio.clip = wooshSounds[Random.Range(0, wooshSounds.Length)];
			audio.Play();
		}
	}
}
