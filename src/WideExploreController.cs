/*
 * Implements a detection circle. On the owning client, when an enemy mothership enters the
 * trigger, it places a warning marker on screen in the mothership's direction, showing the
 * distance. It also sets the player's found-target flag and points the player's AI at that
 * mothership.
 */
using UnityEngine;
using TMPro;

public class WideExploreController : SkillEntity
{
    public WarningUIController warningUIPrefab;
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
   
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Copies on other clients ignore hits, so each warning appears only for the circle's
        // owner.
        if (!photonView.IsMine)
            return;
        if (collision.GetComponent<MothershipController>() && collision.GetComponent<MothershipController>().selfPlayer != selfPlayer)
        {
            var distanceVector = collision.transform.position - transform.position;
            // The marker sits 30% of the screen height from the centre, in the target's direction.
            // For example, a 1080-pixel-high screen gives 324 pixels.
            var offset = Screen.height* 0.3f * Vector3.Normalize(distanceVector);
            var instancePosition = new Vector3(Screen.width * 0.5f,Screen.height * 0.5f,0) + offset;
            // The distance is truncated to a whole number before "ly" is appended.
            Instantiate(warningUIPrefab, instancePosition, Quaternion.identity, selfPlayerController.selfInterface.transform).distanceText.text = ((int)distanceVector.magnitude).ToString()+"ly";
            selfPlayerController.playerAnimator.SetBool("Is_foundTarget", true);
            selfPlayerController.aiController.targetCharacter = collision.GetComponent<MothershipController>();
            selfPlayerController.aiController.targetPosition = collision.transform.position;
        }
    }
}
