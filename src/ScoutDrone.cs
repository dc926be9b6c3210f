/*
 * Spawns a networked scout drone near the character and passes the owner's selfPlayer to it
 * through an RPC.
 */
using Photon.Pun;
using UnityEngine;

public class ScoutDrone : SkillTemplate
{
    public override void UseSkill()
    {
        // The spawn point is random within a 4-by-4 square centered on the character.
        Vector3 randomOffset = new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);
        Vector3 instancePosition = selfPlayerController.selfCharacterController.transform.position + randomOffset;

        // Tool.RpcUploadInfo gets the drone's view, the RPC name and one key/value pair that sets
        // its SelfPlayer.
        Tool.RpcUploadInfo(PhotonNetwork.Instantiate("ScoutDrone", instancePosition, Quaternion.identity).GetComponent<ScoutDroneController>().photonView, "RpcCharacterChange","SelfPlayer", selfPlayerController.selfPlayer);
    }
}
