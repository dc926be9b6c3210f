/*
 * Sits on a planet's separate warning-range collider and forwards its stay and exit trigger events
 * to the planet. This lets PlanetController tell this range apart from its own OnTriggerEnter2D
 * area.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class PlanetWarningRangeController : MonoBehaviour
{
    public PlanetController selfPlanetController;
    
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        selfPlanetController.OnWarningRangeTriggerStay(collision);
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        selfPlanetController.OnWarningRangeTriggerExit(collision);
    }
}
