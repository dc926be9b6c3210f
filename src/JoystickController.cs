/*
 * An on-screen joystick that writes a unit direction into the player's inputVector and moves its
 * knob to match. Pressing and dragging set the same value; releasing resets it to zero and
 * recentres the knob.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JoystickController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public PlayerController selfPlayerController;
    public GameObject joystickCore;
    public float joystickRange;

    Vector2 joystickCoreStartPosition;
    // Start is called before the first frame update
    void Start()
    {
        // Records the knob's rest point so releases and offsets are measured from it.
        joystickCoreStartPosition = joystickCore.transform.position;   
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only the direction is kept: normalizing gives full input at any touch distance and
        // always places the knob at joystickRange.
        selfPlayerController.inputVector = (eventData.position - new Vector2(transform.position.x, transform.position.y)).normalized;

        joystickCore.transform.position = joystickCoreStartPosition + selfPlayerController.inputVector * joystickRange;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Zero input stops movement, for example the gate camera's pan.
        selfPlayerController.inputVector = Vector2.zero;

        joystickCore.transform.position = joystickCoreStartPosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        selfPlayerController.inputVector = (eventData.position - new Vector2(transform.position.x, transform.position.y)).normalized;

        joystickCore.transform.position = joystickCoreStartPosition + selfPlayerController.inputVector * joystickRange;
    }
}
