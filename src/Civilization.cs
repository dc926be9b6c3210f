/*
 * An editor-creatable asset linking a technology tree to another Civilization; it holds no logic.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Civilization", menuName = "ScriptableObjects/Civilization")]
public class Civilization : ScriptableObject
{
    public Civilization additionalCivilization;
    public TechnologyTree selfTechnologyTree;


    public void OnEnable()
    {
    }
}
