/*
 * Drives a computer-controlled player by using its skills the way a touch would: press, drag in a
 * direction, then release. Start only puts the animator in the "AIIdle" state. AIIdle uses an
 * exploring skill. AIWarning fires a random attack skill at targetPosition, sometimes triggers a
 * random undeveloped technology, then clears the animator's "Is_foundTarget" flag. Every action
 * goes through selfPlayerController's technology tree.
 */
using UnityEngine;
using Photon.Pun;

public class AIController : MonoBehaviourPunCallbacks
{
    public PlayerController selfPlayerController;

    public CharacterController targetCharacter;
    public Vector3 targetPosition;
    // Start is called before the first frame update
    void Start()
    {   
        selfPlayerController.playerAnimator.Play("AIIdle");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AIIdle()
    {
        // Only the first exploring skill is used, so that list needs at least one entry.
        selfPlayerController.selfTechnologyTree.exploringTypeSkillList[0].OnPointerDownSkill();
        // The drag direction is a random unit vector, so the skill goes off the same distance in
        // any direction.
        selfPlayerController.selfTechnologyTree.exploringTypeSkillList[0].OnDragSkill(Random.insideUnitCircle.normalized);
        selfPlayerController.selfTechnologyTree.exploringTypeSkillList[0].OnPointerUpSkill();
    }

    public void AIWarning()
    {
        // 發射炸彈
        int index = Random.Range(0, selfPlayerController.selfTechnologyTree.attackTypeSkillList.Count);
        // Random.Range with ints excludes its upper bound, so index is always a valid position in
        // a non-empty attack list.
        selfPlayerController.selfTechnologyTree.attackTypeSkillList[index].OnPointerDownSkill();
        // The direction runs from the player's own character toward targetPosition, normalized so
        // distance has no effect.
        selfPlayerController.selfTechnologyTree.attackTypeSkillList[index].OnDragSkill((targetPosition - selfPlayerController.selfCharacterController.transform.position).normalized);
        selfPlayerController.selfTechnologyTree.attackTypeSkillList[index].OnPointerUpSkill();
        // 發射星球砲台
        if (selfPlayerController.selfTechnologyTree.undevelopedTechnologyList.Count > 0)
        {
            int technologyIndex = Random.Range(0, selfPlayerController.selfTechnologyTree.undevelopedTechnologyList.Count);
            // Passing null as the pointer data triggers the chosen technology as if it had been
            // clicked.
            selfPlayerController.selfTechnologyTree.undevelopedTechnologyList[technologyIndex].OnPointerUp(null);
        }
        selfPlayerController.playerAnimator.SetBool("Is_foundTarget", false);
    }
}
