/*
 * One row of the planet management panel. On Start it shows the planet's sprite and id, and
 * colours the icon background by the planet's relation to the panel's player. An owned planet gets
 * green plus a copy of every building prefab from the player's technology tree, each tied to this
 * planet. An unowned planet with no defending army gets blue; anything else gets red.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class PlanetManagementUnitController : MonoBehaviour
{
    public PlayerController selfPlayerController;
    public PlanetController selfPlanetController;

    public Image planetIcon,planetIconbackground;
    public GameObject buildingFrame;
    public TextMeshProUGUI planetNameText;

    void Start()
    {
        planetIcon.sprite = selfPlanetController.GetComponent<SpriteRenderer>().sprite;
        planetNameText.text = selfPlanetController.planetID.ToString();
        if (selfPlanetController.ownerPlayer == selfPlayerController.selfPlayer)
        {
            for (int i = 0; i < selfPlayerController.selfTechnologyTree.planetBuildingList.Count; i++)
            {
                PlanetBuildingTemplate spawnBuilding = Instantiate(selfPlayerController.selfTechnologyTree.planetBuildingList[i], buildingFrame.transform);
                spawnBuilding.selfPlanetController = selfPlanetController;
                // Buildings are spaced 20 units apart by index: index 0 stays at the prefab
                // position and index 2 moves 40 units right.
                spawnBuilding.transform.localPosition += new Vector3(i * 20, 0f, 0f);
            }
            planetIconbackground.color = Color.green;
        }
        else if (selfPlanetController.ownerPlayer.Equals("Local") && selfPlanetController.defendArmy <= 0)
        {
            planetIconbackground.color = Color.blue;
        }
        else
        {
            planetIconbackground.color = Color.red;
        }
    }
}
