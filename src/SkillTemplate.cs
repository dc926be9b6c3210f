/*
 * Drives a draggable skill icon and the skill it fires. Pointer handlers on the icon show a
 * description frame that follows the cursor, and let the player drop the icon onto one of the
 * player's input buttons, which then holds this skill and shows its sprite. The bound skill is
 * then driven by OnPointerDownSkill, OnDragSkill and OnPointerUpSkill. Press pays metalCost and
 * shows the aim arrow, drag sets the aim direction, and release plays skillSound and calls
 * UseSkill, which subclasses override. InitSkill, run from Start, copies the direction and arrow
 * objects these calls need.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;

public class SkillTemplate : MonoBehaviour,IPointerDownHandler, IDragHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public AudioClip skillSound;
    public PlayerController selfPlayerController;
    public SkillEntity skillEntity;
    public GameObject targetSkillInputButton;
    public GameObject attackDirectionObject;
    public GameObject attackArrowObject;
    public Vector3 skillUIPosition;
    public Vector3 attackVector;
    public SkillType skillType;
    public TechnologyTemplate requireTechnology;
    public int level;
    public int metalCost;
    /// <summary>
    /// Set only when a press has paid its cost; it gates OnPointerUpSkill, so a release without a
    /// paid press does nothing.
    /// </summary>
    public bool isPress;
    public bool isPointerStay;
    /// <summary>
    /// Used as a format string: {0} becomes the hex code of red and {1} the level, and literal
    /// backslash-n pairs are turned into real line breaks.
    /// </summary>
    public string descriptionString;
    public enum SkillType { Moving, Exploring, Attack,Unit}

    public virtual void Start()
    {
        InitSkill();
    }
    public virtual void Update()
    {
        if (isPointerStay)
        {
            selfPlayerController.descriptionFrame.transform.position = Input.mousePosition;
            // The pivot is set to the frame corner nearest the screen centre, so the frame opens
            // toward the middle. For example, with the cursor in the right and top halves the
            // pivot is (1,1), and the frame hangs down and left of the cursor.
            selfPlayerController.descriptionFrame.GetComponent<RectTransform>().pivot = new Vector2((Input.mousePosition.x > Screen.width / 2)?1:0, (Input.mousePosition.y > Screen.height / 2) ? 1 : 0);

        }
        

    }
    //function
    public void InitSkill()
    {
        attackDirectionObject = selfPlayerController.selfCharacterController.attackDirectionObject;
        attackArrowObject = selfPlayerController.selfCharacterController.attackArrowObject;
        if (selfPlayerController.selfCharacterController is GatekeeperController)
        {
            // Gatekeeper characters get level 6 here, overriding any level set in the Inspector.
            level = 6;
        }
    }
    //IEventSystemHandler
    public void OnPointerDown(PointerEventData eventData)
    {
        // Remembers the resting position so OnPointerUp can snap the icon back after a drag.
        skillUIPosition = transform.position;
    }
    public void OnDrag(PointerEventData eventData)
    {
        transform.position = Input.mousePosition;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Every input button the icon overlaps on release is bound, so a drop across two buttons
        // binds both and a drop over none binds nothing.
        foreach (GameObject item in selfPlayerController.inputControlButtonList)
        {
            if (Tool.IsRectTransformOverlap(gameObject, item))
            {
                item.GetComponent<SkillInputButton>().connectedSkill = this;
                item.GetComponent<SkillInputButton>().transform.GetChild(0).GetComponent<Image>().sprite = transform.GetChild(0).GetComponent<Image>().sprite;
            }
        }
        // The icon goes back to its start whether or not any button was bound.
        transform.position = skillUIPosition;
    }
    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        selfPlayerController.descriptionFrame.SetActive(true);
        selfPlayerController.descriptionFrame.GetComponentInChildren<TextMeshProUGUI>().text = string.Format(descriptionString, ColorUtility.ToHtmlStringRGB(Color.red), level).Replace("\\n","\n");
        isPointerStay = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        selfPlayerController.descriptionFrame.SetActive(false);
        isPointerStay = false;
    }
    //function
    public virtual void OnPointerDownSkill()
    {
        // Needs both enough metal and a controlled character; otherwise nothing is spent and
        // isPress stays false. Metal is taken on press, before the skill is used.
        if (selfPlayerController.metalCount >= metalCost&&selfPlayerController.selfCharacterController.isControl)
        {
            selfPlayerController.metalCount -= metalCost;
            isPress = true;
            attackArrowObject.SetActive(true);
        }       
    }
    public virtual void OnDragSkill(Vector3 attackVector)
    {
        this.attackVector = attackVector;
        // Turns the direction object so that its local x axis points along the drag vector.
        attackDirectionObject.transform.right = this.attackVector;
    }
    public virtual void OnPointerUpSkill()
    {
        if(isPress)
        {
            isPress = false;
            attackArrowObject.SetActive(false);
            selfPlayerController.clientAudioSource.clip = skillSound;
            selfPlayerController.clientAudioSource.Play();
            // UseSkill runs after the sound starts; the base version does nothing.
            UseSkill();
        }
    }
    //for override function
    public virtual void UseSkill()
    {

    }
}
