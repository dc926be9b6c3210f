/*
 * Models one node of a technology tree UI, together with records that tie technology levels to
 * skills and planet buildings, and the TechnologyTree that holds the shared lists. On Start, each
 * node registers with its parent tree and colours itself: green when developed, blue when every
 * prerequisite is at its top level, and red otherwise. A click develops an available node, or
 * raises a developed node's level up to descriptionStringList.Count - 1. Each level change runs
 * TechnologyUpdate, which spawns a skill or building when its first listed level is reached and
 * raises its level at later listed levels. Hovering shows the per-level descriptions coloured by
 * progress.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TechnologyTemplate : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public TechnologyTree selfTechnologyTree;
    public List<TechnologyTemplate> preTechnologyList;
    public List<TechnologyTemplate> postTechnologyList;
    public List<SkillUpgradeRequirement> skillRequirementList;
    public List<PlanetBuildingUpgradeRequirement> planetBuildingRequirementList;

    public bool isDeveloped;
    public bool isPointerStay;
    public int level;
    public List<string> descriptionStringList;

    // Start is called before the first frame update
    void Start()
    {
        // The TechnologyTree must sit on the direct parent object.
        selfTechnologyTree = transform.parent.GetComponent<TechnologyTree>();
        selfTechnologyTree.undevelopedTechnologyList.Add(this);
        CheckCondition();
        // Runs with the current level, 0 unless set in the Inspector, so requirements whose first
        // level is 0 are granted at Start.
        TechnologyUpdate();
    }
    private void Update()
    {
        if (isPointerStay)
        {
            selfTechnologyTree.selfPlayerController.descriptionFrame.transform.position = Input.mousePosition;
            selfTechnologyTree.selfPlayerController.descriptionFrame.GetComponent<RectTransform>().pivot = new Vector2((Input.mousePosition.x > Screen.width / 2) ? 1 : 0, (Input.mousePosition.y > Screen.height / 2) ? 1 : 0);

        }
    }
    //function
    public void CheckCondition()
    {
        if (isDeveloped)
        {
            // Developing a node puts it at level 1 and moves it into the developed list.
            level = 1;
            //switch list
            selfTechnologyTree.undevelopedTechnologyList.Remove(this);
            selfTechnologyTree.developedTechnologyList.Add(this);
            //set color
            GetComponent<Image>().color = Color.green;
            return;
        }
        else if (preTechnologyList.All(n => n.level >= n.descriptionStringList.Count-1))
        {
            GetComponent<Image>().color = Color.blue;
            return;
        }       
        GetComponent<Image>().color = Color.red;
    }
    public void TechnologyUpdate()
    {
        foreach (var item in skillRequirementList)
        {
            if(item.requiredTechnologyLevelList[0] == level)
            {
                Vector3 offset = Vector3.zero;
                // Clones the prefab into the skill panel, then replaces getSkill with the clone,
                // so later level raises change the live skill and not the prefab.
                var skill = Instantiate(item.getSkill, selfTechnologyTree.selfPlayerController.skillPanelContent.transform);
                item.getSkill = skill;
                skill.selfPlayerController = selfTechnologyTree.selfPlayerController;
                switch (item.getSkill.skillType)
                {
                    case SkillTemplate.SkillType.Moving:
                        // Each skill type has its own row, 200 units below the one before, and
                        // each new skill sits 200 units right of the last. For example, the third
                        // attack skill gets (400, -400, 0).
                        offset = new Vector3(selfTechnologyTree.movingTypeSkillList.Count * 200, 0, 0);
                        selfTechnologyTree.movingTypeSkillList.Add(skill);
                        break;
                    case SkillTemplate.SkillType.Exploring:
                        offset = new Vector3(selfTechnologyTree.exploringTypeSkillList.Count * 200, -200, 0);
                        selfTechnologyTree.exploringTypeSkillList.Add(skill);
                        break;
                    case SkillTemplate.SkillType.Attack:
                        offset = new Vector3(selfTechnologyTree.attackTypeSkillList.Count * 200, -400, 0);
                        selfTechnologyTree.attackTypeSkillList.Add(skill);
                        break;
                    case SkillTemplate.SkillType.Unit:
                        offset = new Vector3(selfTechnologyTree.unitTypeSkillList.Count * 200, -600, 0);
                        selfTechnologyTree.unitTypeSkillList.Add(skill);
                        break;
                }
                skill.transform.localPosition += offset;
            }
            else if(item.requiredTechnologyLevelList.Contains(level))
            {
                // Each later level found in the list raises the spawned skill's level by one.
                item.getSkill.level ++;
            }
        }
        foreach (var item in planetBuildingRequirementList)
        {
            if (item.requiredTechnologyLevelList[0] == level)
            {
                selfTechnologyTree.planetBuildingList.Add(Instantiate(item.getPlanetBuilding, selfTechnologyTree.selfPlayerController.planetManagementPanel.transform));
                // The offset is taken after the add, so the first building sits at 0, the second
                // at 200, and so on.
                Vector3 offset = new Vector3((selfTechnologyTree.planetBuildingList.Count-1) * 200, 0, 0);
                selfTechnologyTree.planetBuildingList[selfTechnologyTree.planetBuildingList.Count - 1].transform.localPosition += offset;
            }
            else if (item.requiredTechnologyLevelList.Contains(level))
            {
                item.getPlanetBuilding.level ++;
            }
        }
    }
    //IEventSystemHandler
    public void OnPointerDown(PointerEventData eventData)
    {

    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // An undeveloped node can be developed only when every prerequisite is at its top level.
        if (!isDeveloped && (preTechnologyList.Count==0 || preTechnologyList.All(n=>n.level>=n.descriptionStringList.Count-1)))
        {
            isDeveloped = true;
            CheckCondition();
            TechnologyUpdate();
        }
        else if (isDeveloped && level < descriptionStringList.Count-1)
        {
            level++;
            TechnologyUpdate();
            foreach (var item in postTechnologyList)
            {
                item.CheckCondition();
            }
        }
        // Redraws the description so it shows the new level straight away.
        OnPointerEnter(eventData);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        selfTechnologyTree.selfPlayerController.descriptionFrame.SetActive(true);
        string description = descriptionStringList[0];
        for (int i = 1; i < descriptionStringList.Count; i++)
        {
            string color = "";
            if (level >= i)
            {
                color = ColorUtility.ToHtmlStringRGB(Color.green);
            }
            else if (level >= i - 1)
            {
                color = ColorUtility.ToHtmlStringRGB(Color.blue);
            }
            else
            {
                color = ColorUtility.ToHtmlStringRGB(Color.red);
            }
            description += "\n<color=#" + color + ">" + descriptionStringList[i] + "</color>";
        }
        selfTechnologyTree.selfPlayerController.descriptionFrame.GetComponentInChildren<TextMeshProUGUI>().text = description;

        isPointerStay = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        selfTechnologyTree.selfPlayerController.descriptionFrame.SetActive(false);
        isPointerStay = false;
    }
}
[System.Serializable]
public class SkillUpgradeRequirement
{
    public SkillTemplate getSkill;
    public List<int> requiredTechnologyLevelList;
}
[System.Serializable]
public class PlanetBuildingUpgradeRequirement
{
    public PlanetBuildingTemplate getPlanetBuilding;
    public List<int> requiredTechnologyLevelList;
}
/// <summary>
/// Holds state shared by all nodes in the tree. The per-type skill lists' counts set where the next
/// skill of that type is placed, and planetBuildingList does the same for buildings.
/// </summary>
public class TechnologyTree : MonoBehaviour
{
    public List<TechnologyTemplate> undevelopedTechnologyList = new List<TechnologyTemplate>();
    public List<TechnologyTemplate> developedTechnologyList = new List<TechnologyTemplate>();
    public List<SkillTemplate> movingTypeSkillList = new List<SkillTemplate>();
    public List<SkillTemplate> exploringTypeSkillList = new List<SkillTemplate>();
    public List<SkillTemplate> attackTypeSkillList = new List<SkillTemplate>();
    public List<SkillTemplate> unitTypeSkillList = new List<SkillTemplate>();
    public List<PlanetBuildingTemplate> planetBuildingList = new List<PlanetBuildingTemplate>();

    public PlayerController selfPlayerController;
    void Awake()
    { 

    }
    void Start()
    {
    }

    void Update()
    {
    }

}
