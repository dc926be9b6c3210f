/*
 * A skill that switches the local player between their own ship and a networked pathfinder ship.
 * The first use spawns the pathfinder and stores the original camera and character, then points
 * the player controller's camera and controlled character at the new ship. The next use destroys
 * the pathfinder and puts both back. Control and camera are turned off before the swap and turned
 * on again for whichever ship is current afterwards.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class PathfinderShip : SkillTemplate
{
    public Camera originalPlayerCamera;
    public CharacterController originalCharacterController;
    public Vector3 arrivedPosition;

    public override void UseSkill()
    {
        selfPlayerController.clientCamera.enabled = false;
        selfPlayerController.selfCharacterController.isControl = false;
        //spawn Pathfinder
        if (originalCharacterController == null)
        {
            GameObject spawnPathfinderPrefab = PhotonNetwork.Instantiate("PathfinderShip", selfPlayerController.selfCharacterController.transform.position, Quaternion.identity);
            PathfinderShipController spawnPathfinderController = spawnPathfinderPrefab.GetComponent<PathfinderShipController>();
            Tool.RpcUploadInfo(spawnPathfinderController.photonView, "RpcCharacterChange", "SelfPlayer", selfPlayerController.selfPlayer);
            //出生 起始
            originalPlayerCamera = selfPlayerController.clientCamera;
            selfPlayerController.clientCamera = spawnPathfinderController.characterCamera;
            originalCharacterController = selfPlayerController.selfCharacterController;
            selfPlayerController.selfCharacterController = spawnPathfinderController;
        }
        else
        {
            // At this point selfCharacterController is the pathfinder, so this destroys it on all
            // clients before the saved references are restored and cleared.
            PhotonNetwork.Destroy(selfPlayerController.selfCharacterController.gameObject);
            selfPlayerController.clientCamera = originalPlayerCamera;
            originalPlayerCamera = null;
            selfPlayerController.selfCharacterController = originalCharacterController;
            originalCharacterController = null;
        }
        selfPlayerController.clientCamera.enabled = true;
        selfPlayerController.selfCharacterController.isControl = true;
    }
}
