// The technology tree, the civilization, the skills and what they load; the planet management and power bar prefabs.
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;

public static partial class Prefabs
{
    static Civilization civilization;
    static PlanetManagementUnitController planetManagementUnit;
    static PowerRatioBarShow powerRatioBar;

    static void BuildSkills()
    {
        civilization = ScriptableObject.CreateInstance<Civilization>();
        civilization.selfTechnologyTree = Go("TechnologyTree", root, typeof(RectTransform), typeof(TechnologyTree)).GetComponent<TechnologyTree>();

        planetManagementUnit = Add<PlanetManagementUnitController>("PlanetManagementUnit", root);
        planetManagementUnit.planetIconbackground = planetManagementUnit.gameObject.AddComponent<Image>();
        planetManagementUnit.planetIcon = Add<Image>("planetIcon", planetManagementUnit.transform);
        planetManagementUnit.planetNameText = Add<TextMeshProUGUI>("planetNameText", planetManagementUnit.transform);
        planetManagementUnit.buildingFrame = Go("buildingFrame", planetManagementUnit.transform, typeof(RectTransform));

        powerRatioBar = Add<PowerRatioBarShow>("PowerRatioBar", root);
        powerRatioBar.gameObject.AddComponent<Image>();
        powerRatioBar.ownerText = Add<TextMeshProUGUI>("ownerText", powerRatioBar.transform);
        powerRatioBar.ownerText.enabled = false;
    }
}
