using UnityEngine;

/// <summary>
/// Unity extensions.
/// </summary>
public static class UnityEx
{
	#region Methods

	/// <summary>
	/// Spawn a gameObject at a specified point
	/// </summary>
	public static GameObject GameObjectAtPoint(GameObject prefab, Vector3 position)
	{
		// Identity rotation, so the prefab's own rotation is not kept.
		return (GameObject)GameObject.Instantiate(prefab, position, Quaternion.identity);
	}

	/// <summary>
	/// Spawn a gameobject at a specified rotation
	/// </summary>
	public static GameObject GameObjectAtPoint(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return (GameObject)GameObject.Instantiate(prefab, position, rotation);
	}

	/// <summary>
	/// Spawn a gameobject at a specific position
	/// </summary>
	public static GameObject GameObjectAtPoint(GameObject prefab, Vector3 position, float destroyIn)
	{
		GameObject instance = (GameObject)GameObject.Instantiate(prefab, position, Quaternion.identity);
		// Removal is scheduled destroyIn seconds ahead and this returns at once, so the caller
		// gets a live object until then.
		GameObject.Destroy(instance, destroyIn);

		return instance;
	}

	/// <summary>
	/// Spawn a gameObject at a specified point and rotation for a specified period of time..
	/// </summary>
	public static GameObject GameObjectAtPoint(GameObject prefab, Vector3 position, Quaternion rotation, float destroyIn)
	{
		// Same as the overload above, with a given rotation.
		GameObject instance = (GameObject)GameObject.Instantiate(prefab, position, rotation);
		GameObject.Destroy(instance, destroyIn);

		return instance;
	}

	#endregion
}
