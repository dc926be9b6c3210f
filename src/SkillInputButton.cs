/*
 * Connects an on-screen skill button to its skill: it registers with the player's controller and
 * passes pointer down, drag and up to the skill.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SkillInputButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public PlayerController selfPlayerController;
    public SkillTemplate connectedSkill;

    void Start()
    {
        // Registers in the controller's button list in Start, so the controller must already be
        // assigned in the scene.
        selfPlayerController.inputControlButtonList.Add(gameObject);
    }

    public void OnPointerDown(PointerEventData eventData) 
    {
        connectedSkill.OnPointerDownSkill();
    }
    public void OnDrag(PointerEventData eventData)
    {
        // The aim direction runs from the character to the mouse's world point on the client
        // camera; z is set to zero and the result normalized, so it is a unit vector in the 2D
        // plane.
        Vector3 directionVector = selfPlayerController.clientCamera.ScreenToWorldPoint(Input.mousePosition) - selfPlayerController.selfCharacterController.transform.position;
        directionVector = new Vector3(directionVector.x, directionVector.y, 0).normalized;
        connectedSkill.OnDragSkill(directionVector);
    }
    public virtual void OnPointerUp(PointerEventData eventData) 
    {
        connectedSkill.OnPointerUpSkill();
    }
}
