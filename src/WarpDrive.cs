/*
 * Implements a skill that charges a jump while held and then moves the character in steps. While
 * pressed, jumpDistance grows by level units per second. Release runs the base flow, which calls
 * UseSkill, and UseSkill starts a coroutine that splits the distance into jumpInterval steps 0.1
 * seconds apart. Each step leaves a networked shadow at the position being left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Photon.Pun;
public class WarpDrive : SkillTemplate
{
    public float jumpDistance;
    public int jumpInterval;
    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
        if (isPress)
        {
            // For example, level 3 held for 2 seconds gives a 6-unit jump. It grows only while a
            // paid press is active.
            jumpDistance += Time.deltaTime * level;
        }
    }
    //override function
    public override void OnPointerDownSkill()
    {
        base.OnPointerDownSkill();
        // Reset after the base call, so it happens even when the press was not paid for.
        jumpDistance = 0;
    }
    public override void OnPointerUpSkill()
    {
        base.OnPointerUpSkill();
    }
    public override void UseSkill()
    {
        StartCoroutine(JumpShadow(0.1f));
    }
    //function
    IEnumerator JumpShadow(float time)
    {
        // A jumpInterval of 0 skips the loop, so the character does not move.
        for (int i = 0; i < jumpInterval; i++)
        {
            var shadow = PhotonNetwork.Instantiate("WarpShadow",selfPlayerController.selfCharacterController.transform.position,Quaternion.identity).GetComponent<WarpShadowController>();
            // The direction is read on every step, so turning the aim mid-jump bends the path. For
            // example, 6 units over 3 steps moves 2 units per step.
            selfPlayerController.selfCharacterController.transform.position += selfPlayerController.selfCharacterController.attackDirectionObject.transform.right * jumpDistance / jumpInterval;
            // The shadow was spawned before the move, so it marks the old position; its owner and
            // sprite name are sent by RPC.
            Tool.RpcUploadInfo(shadow.photonView, "RpcCharacterChange", "SelfPlayer", selfPlayerController.selfPlayer);
            Tool.RpcUploadInfo(shadow.photonView, "RpcCharacterChange", "SpriteName", selfPlayerController.selfCharacterController.GetComponent<SpriteRenderer>().sprite.name);
            yield return new WaitForSeconds(time);
        }
        yield break;
    }
}
