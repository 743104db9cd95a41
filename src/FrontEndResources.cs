using UnityEngine;

/// <summary>
/// The front end scene's images: one per level of the lobby's level picker.
/// </summary>
public class FrontEndResources : MonoBehaviour
{
	private static FrontEndResources m_instance;

	public static FrontEndResources instance
	{
		get { return m_instance; }
	}

	public Texture2D[] m_levelImages;

	void Awake()
	{
		m_instance = this;
	}
}
