using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Paintball manager.
/// </summary>
public class PaintBallManager : MonoBehaviour
{
	#region Members

	/// <summary>
	/// Instance variable
	/// </summary>
	static PaintBallManager m_instance;

	/// <summary>
	/// Paintball list
	/// </summary>
	List<PaintBall> m_paintBalls;

	#endregion

	#region Properties

	/// <summary>
	/// Instance property
	/// </summary>
	public static PaintBallManager Instance
	{
		// Creates a GameObject with this component on first access. AddComponent runs Awake at
		// once, so the listener is registered before this returns.
		get
		{
			if (m_instance == null)
			{
				m_instance = new GameObject("PaintBallManager").AddComponent<PaintBallManager>();
			}

			return m_instance;
		}
	}

	/// <summary>
	/// Add listeners
	/// </summary>
	public void Awake()
	{
		// Every instance registers, but Awake does not set m_instance.
		Messenger.AddListener<PaintBall, Vector3, Vector3>("PaintBallManager:CreatePaintBall", CreatePaintBall);
	}

	/// <summary>
	/// On quit..
	/// </summary>
	public void OnApplicationQuit()
	{
		m_instance = null;
	}

	/// <summary>
	/// Create a paintball
	/// </summary>
	public void CreatePaintBall(PaintBall prefab, Vector3 direction, Vector3 startPosition)
	{
		PaintBall paintBallCopy = (PaintBall)Instantiate(prefab);
		paintBallCopy.transform.position = startPosition;
		paintBallCopy.transform.LookAt(startPosition + direction);

		// Speed is taken from the length of direction, so callers encode speed in it; LookAt uses
		// only its heading.
		paintBallCopy.m_initialVelocity = direction.magnitude;
		paintBallCopy.m_owner = PhotonNetwork.player;
	}

	/// <summary>
	/// Init the paintball object
	/// </summary>
	public void Initialize()
	{

	}

	#endregion
}
