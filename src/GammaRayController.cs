/*
 * Damages other players' characters inside the ray's trigger, at most once per rayDamageInterval.
 * Characters are collected into a list while they stay inside and removed when they leave. Only
 * the owning client runs this.
 */
using System.Collections.Generic;
using UnityEngine;

public class GammaRayController : SkillEntity
{
    List<CharacterController> targetCharacterControllerList = new List<CharacterController>();
    public float rayDamageInterval;
    float nextRayDamageTime;

    public override void Start()
    {
        base.Start();
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {

    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        if (!photonView.IsMine)
            return;

        if (collision.tag == "Character")
        {
            // A character is added the first time it stays inside; the Contains check keeps each
            // one listed once.
            if (!collision.GetComponent<CharacterController>().selfPlayer.Equals(selfPlayer) && !targetCharacterControllerList.Contains(collision.GetComponent<CharacterController>()))
            {
                targetCharacterControllerList.Add(collision.GetComponent<CharacterController>());
            }
            // One shared timer governs all targets, so an interval of 0.5 costs each listed target
            // damage twice a second, however many stay callbacks arrive.
            if (Time.time >= nextRayDamageTime)
            {
                nextRayDamageTime = Time.time + rayDamageInterval;
                foreach (CharacterController targetCharacterController in targetCharacterControllerList)
                {
                    // The new hp is the local copy minus damage, sent under the "Hp" key that
                    // RpcCharacterChange reads.
                    Tool.RpcUploadInfo(targetCharacterController.photonView, "RpcCharacterChange", "Hp", targetCharacterController.hp - damage);
                }
            }

        }
    }
    public void OnTriggerExit2D(Collider2D collision)
    {
        if (!photonView.IsMine)
            return;

        if (collision.tag == "Character")
        {
            CharacterController characterController = collision.GetComponent<CharacterController>();
            // Own-side characters are never listed, so only other characters need removing.
            if (characterController.selfPlayer != selfPlayer)
            {
                targetCharacterControllerList.Remove(characterController);
            }
        }
    }
}
