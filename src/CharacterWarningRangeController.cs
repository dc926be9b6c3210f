using UnityEngine;

public class CharacterWarningRangeController : MonoBehaviour
{
    public CharacterController selfCharacterController;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        selfCharacterController.OnWarningRangeTriggerEnter(collision);
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        selfCharacterController.OnWarningRangeTriggerStay(collision);
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        selfCharacterController.OnWarningRangeTriggerExit(collision);
    }
}
