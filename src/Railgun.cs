/*
 * Fires a spread of networked bullets whose count, damage and scale all follow the skill level.
 */
using Photon.Pun;
using UnityEngine;

public class Railgun : SkillTemplate
{
    public override void UseSkill()
    {
        // Level 3 gives three bullets, each with damage 3 and three times the prefab's scale;
        // level 0 fires nothing.
        for (int i = 0; i < level; i++) 
        {
            // Every bullet spawns at the same point, offset from the character by attackVector.
            Vector3 instancePosition = selfPlayerController.selfCharacterController.transform.position + attackVector;
            BulletController bulletControllerInstance = PhotonNetwork.Instantiate("Bullet", instancePosition, Quaternion.identity).GetComponent<BulletController>();
            bulletControllerInstance.selfPlayer = selfPlayerController.selfPlayer;
            bulletControllerInstance.damage = level;

            //Set bullet velocity
            Vector3 bulletVelocity = Quaternion.Euler(0, 0, Random.Range(-10, 10)) * attackVector;
            bulletControllerInstance.attackVector = Vector3.Normalize(bulletVelocity);

            //Set bullet scale
            bulletControllerInstance.transform.localScale *= level;
        }
    }
}
