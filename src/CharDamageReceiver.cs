using UnityEngine;

/// <summary>
/// Takes paintball hits for the player it belongs to.
/// </summary>
public class CharDamageReceiver : MonoBehaviour
{
	/// <summary>
	/// The player hit through this receiver.
	/// </summary>
	public PhotonPlayer owner;

	/// <summary>
	/// Called on the shooter's own client: the owner is out once more, and the local shooter gets
	/// the damage, rounded, as goal score.
	/// </summary>
	public void RecordHit(float damage)
	{
		PlayerManager.SetDeathCount(owner, PlayerManager.GetDeathCount(owner) + 1);
		PlayerManager.SetGoalScore(PhotonNetwork.player, PlayerManager.GetGoalScore(PhotonNetwork.player) + Mathf.RoundToInt(damage));
	}
}
