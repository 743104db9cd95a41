/*
 * Flips the local Photon player's ready flag two seconds after the ready button is clicked; each
 * click starts its own delayed flip.
 */
using UnityEngine;
using System.Collections;

public class ReadyRoomHelper : MonoBehaviour {

	public void ReadyButtonClick()
    {
        StartCoroutine(WaitForSound());
    }

    IEnumerator WaitForSound()
    {
        yield return new WaitForSeconds(2);
        if (PlayerManager.GetIsReady(PhotonNetwork.player))
        {
            PlayerManager.SetIsReady(PhotonNetwork.player, false);
        }
        else
        {
            PlayerManager.SetIsReady(PhotonNetwork.player, true);
        }
    }


}
