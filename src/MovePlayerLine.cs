using UnityEngine;

public class MovePlayerLine : MonoBehaviour {
	
	/// <summary>
	/// Positions the row for the player leaderboard so it's in the right place
	/// </summary>
	void Start () {
		// Fixed offset relative to the parent row container.
		gameObject.transform.localPosition = new Vector3(0, 0, -35);
		gameObject.transform.localRotation = Quaternion.identity;
	}

}
