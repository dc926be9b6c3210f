/*
 * A planet variant whose owning client adds a zero power entry for the unowned "Local" key at
 * setup. Its coexist action turns on the signal animation and aims the attack direction at the
 * gatekeeper, tilted randomly up to 45 degrees either way.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NeutronStarController : PlanetController
{
    public override void InitPlanet()
    {
        base.InitPlanet();
        if (photonView.IsMine)
        {
            ownerPowerNumber.Add("Local", 0);
        }
    }
    public override void CoexistFromPlayer(PlayerController actionPlayerController)
    {
        planetAnimator.SetBool("Is_SignalActive", true);
        Quaternion randomAngle = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-45f, 45f));
        attackDirectionObject.transform.right = randomAngle * (GatekeeperController.instance.transform.position - transform.position);
    }
}
