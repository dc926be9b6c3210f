using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class PathfinderShip : SkillTemplate
{
    public Camera rowPlayerCamera;
    public CharacterController rowCharacterController;
    public Vector3 arrivedPosition;

    public override void UseSkill()
    {
        selfPlayerController.clientCamera.enabled = false;
        selfPlayerController.selfCharacterController.isControl = false;
        //spawn Pathfinder
        if (rowCharacterController == null)
        {
            GameObject spawnPathfinderPrefab = PhotonNetwork.Instantiate("PathfinderShip", selfPlayerController.selfCharacterController.transform.position, Quaternion.identity);
            PathfinderShipController spawnPathfinderController = spawnPathfinderPrefab.GetComponent<PathfinderShipController>();
            Tool.RpcUploadInfo(spawnPathfinderController.photonView, "RpcCharacterChange", "SelfPlayer", selfPlayerController.selfPlayer);
            //出生 起始
            rowPlayerCamera = selfPlayerController.clientCamera;
            selfPlayerController.clientCamera = spawnPathfinderController.characterCamera;
            rowCharacterController = selfPlayerController.selfCharacterController;
            selfPlayerController.selfCharacterController = spawnPathfinderController;
        }
        else
        {
            PhotonNetwork.Destroy(selfPlayerController.selfCharacterController.gameObject);
            selfPlayerController.clientCamera = rowPlayerCamera;
            rowPlayerCamera = null;
            selfPlayerController.selfCharacterController = rowCharacterController;
            rowCharacterController = null;
        }
        selfPlayerController.clientCamera.enabled = true;
        selfPlayerController.selfCharacterController.isControl = true;
    }
}
