using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Decal manager, hosts decal paint prefabs
/// </summary>
public class DecalManager : MonoBehaviour
{
	#region Members

	/// <summary>
	/// Particle emmitter
	/// </summary>
	ParticleEmitter m_particleEmitter;

	/// <summary>
	/// Instance variable
	/// </summary>
	static DecalManager m_instance;

	/// <summary>
	/// Decal splat
	/// </summary>
	List<Particle> m_splats = new List<Particle>();
		
	#endregion

	#region Properties

	/// <summary>
	/// Instance property.
	/// </summary>
	public static DecalManager Instance
	{
		// Null until an instance has run Awake; this getter never creates one.
		get { return m_instance; }
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{
		// A later instance destroys its own GameObject and returns before registering any
		// listener.
		if (m_instance != null)
		{
			Destroy(gameObject);
			return;
		}

		m_instance = this;

		// Gather the particle emmiter and all of the splat particles
		m_particleEmitter = particleEmitter;

		// Listener arguments are position then normal, matching CreateSplat.
		Messenger.AddListener<Vector3, Vector3>("DecalManager:CreateSplat", CreateSplat);
	}

	/// <summary>
	/// Raises the application quit event.
	/// </summary>
	public void OnApplicationQuit()
	{
		// Cleared on quit so Instance returns null afterwards.
		m_instance = null;
	}

	/// <summary>
	/// Creates a splat on the object
	/// </summary>
	public void CreateSplat(Vector3 position, Vector3 normal)
	{
		Particle particle = new Particle();
		particle.position = position;
		particle.rotation = Random.Range(0, 360);
		m_splats.Add(particle);
		m_particleEmitter.particles = m_splats.ToArray();
	}

	/// <summary>
	/// Initialize the decal manager.
	/// </summary>
	public void Initialize()
	{

	}

	#endregion
}
