using UnityEngine;

public class MiningUpgrade : PlanetBuildingTemplate
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public override void OnPointerDownBuilding()
    {
        selfPlanetController.miningSpeed += 1;
    }

}
