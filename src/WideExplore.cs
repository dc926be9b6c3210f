/*
 * Implements an exploring skill. Start spawns a networked detection circle, tells it its owner and
 * scales it by level; UseSkill fires the circle's animation trigger.
 */
using UnityEngine;
using Photon.Pun;

public class WideExplore : SkillTemplate
{
    public override void Start()
    {
        base.Start();
        skillEntity = PhotonNetwork.Instantiate("WideExploreCircle", Vector3.zero, Quaternion.identity).GetComponent<SkillEntity>();
        Tool.RpcUploadInfo(skillEntity.photonView, "RpcSkillEntityChange", "SelfPlayer", selfPlayerController.selfPlayer);
        // Each level above 1 adds 50% to the scale: level 1 gives ×1, level 3 ×2, and the
        // Gatekeeper's level 6 ×3.5.
        skillEntity.transform.localScale *= (1 + (level - 1) * 0.5f);
    }

    public override void UseSkill()
    {
        skillEntity.GetComponent<Animator>().SetTrigger("WideExploreStart");
    }
}
