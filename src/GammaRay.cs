/*
 * Gamma-ray skill. On start it creates one networked ray owned by the same player, scales its size
 * by level, and sets damage to 1 plus 0.5 per level above 1 (level 3 gives 2). Using the skill
 * only fires the ray animator's "GammaRayStart" trigger.
 */
using Photon.Pun;
using UnityEngine;

public class GammaRay : SkillTemplate
{
    public override void Start()
    {
        base.Start();
        skillEntity = PhotonNetwork.Instantiate("GammaRay", Vector3.zero, Quaternion.identity, 0).GetComponent<SkillEntity>();
        Tool.RpcUploadInfo(skillEntity.photonView, "RpcSkillEntityChange", "SelfPlayer", selfPlayerController.selfPlayer);
        skillEntity.transform.localScale *= level;
        skillEntity.damage = 1 + (level-1) * 0.5f;
    }
    
    public override void UseSkill()
    {
        skillEntity.GetComponent<Animator>().SetTrigger("GammaRayStart");
    }
}
