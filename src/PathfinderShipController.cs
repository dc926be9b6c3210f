/*
 * A networked character for the pathfinder ship. On the owning client it moves by the player's
 * input each frame while isControl is set. When a character enters its warning range, it hands
 * that character to the player's AI controller as the target and sets the animator's found-target
 * flag.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;


public class PathfinderShipController : CharacterController
{



    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        if (!photonView.IsMine) { return; }
        if (isControl) { ExecuteAction(); }
    }
    public void ExecuteAction()
    {
        Vector2 aimVector = selfPlayerController.inputVector;
        // This is the same frame-scaled movement as the mothership, without turning or gas
        // effects.
        Vector3 distanceVector = aimVector * speed * Time.deltaTime;
        transform.position += distanceVector;
    }
    public override void OnWarningRangeTriggerEnter(Collider2D collision)
    {
        if (!photonView.IsMine) { return; }
        //攻擊範圍
        if (collision.GetComponent<CharacterController>())
        {
            // Without an AI controller, a sighted character is ignored.
            if (selfPlayerController.aiController != null)
            {
                selfPlayerController.aiController.targetCharacter = collision.GetComponent<CharacterController>();
                selfPlayerController.playerAnimator.SetBool("Is_foundTarget", true);
                print("發現目標角色");
            }
        }
    }

}
