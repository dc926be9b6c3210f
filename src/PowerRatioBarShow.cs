/*
 * Shows and hides the owner's name when the pointer enters or leaves one domination bar, tinted
 * with that owner's registered color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class PowerRatioBarShow : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    public TextMeshProUGUI ownerText;
    public Photon.Realtime.Player owner;

    public void OnPointerEnter(PointerEventData eventData)
    {
        ownerText.enabled = true;
        if (owner != null)
        {
            ownerText.text = owner.NickName;
            // The lookup needs the owner to be registered in playerPair; a bar without an owner
            // shows "Local" in the label's current color.
            ownerText.color = PlayerController.playerPair[owner].powerColor;
        }
        else 
        {
            ownerText.text = "Local";
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ownerText.enabled = false;
    }
}
