/*
 * A base for clickable planet building UI items. A pointer press adds the building to its planet's
 * planetBuildingList only if it is not there yet. OnPointerDownBuilding runs only on that first
 * press, so subclasses that override it get a one-time hook per building.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class PlanetBuildingTemplate : MonoBehaviour,
     IPointerDownHandler, IPointerUpHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// This must be assigned before the first press; PlanetManagementUnitController sets it when it
    /// spawns the item.
    /// </summary>
    public PlanetController selfPlanetController;
    public int level;

    public void OnDrag(PointerEventData eventData)
    {

    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (!selfPlanetController.planetBuildingList.Contains(this))
        {
            selfPlanetController.planetBuildingList.Add(this);
            OnPointerDownBuilding();
        }
    }
    public virtual void OnPointerDownBuilding()
    {

    }

    public void OnPointerEnter(PointerEventData eventData)
    {

    }

    public void OnPointerExit(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }

    private void Start()
    {

    }

    private void Update()
    {

    }


}
