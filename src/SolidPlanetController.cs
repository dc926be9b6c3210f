/*
 * Implements a planet whose owner setup and siege fighting run only on the client that owns its
 * photonView. InitPlanet gives a new planet a random "Local" power entry. BreakdownFromPlayer lets
 * a player spend 5 metal to add 100 attacking army and register a breakdown speed.
 * UpdatePlanetAttribute then wears down defendArmy and each attacker's army until the defence
 * reaches zero and the animator enters BreakdownMode. CoexistFromPlayer toggles CoexistMode for
 * the owner and adds power for anyone else. Dictionary changes are sent to all clients through
 * Tool.RpcUploadInfo and "RpcPlanetPropertiesChange".
 */
using UnityEngine;
using Photon.Pun;
using ExitGames.Client.Photon;
public class SolidPlanetController : PlanetController
{
    public override void InitPlanet()
    {
        base.InitPlanet();
        //set owner
        if (photonView.IsMine)
        {
            // A non-empty power map means the owner was already set, so the random roll is
            // skipped.
            if (ownerPowerNumber.Count > 0)
                return;
            // Integer Range(0,100) returns 0 to 99, and <=50 accepts 51 of those values. About 51%
            // of planets start with 50 local power and 100 defenders; the rest get 0 power and
            // keep their current defendArmy.
            if (UnityEngine.Random.Range(0, 100) <= 50)
            {
                ownerPowerNumber.Add("Local", 50f);
                defendArmy = 100;
            }
            else
                ownerPowerNumber.Add("Local", 0f);

        }
    }
    public override void UpdatePlanetAttribute()
    {
        base.UpdatePlanetAttribute();
        //check breakdown
        if (photonView.IsMine)
        {
            // Attackers are taken from ownerBreakdownSpeed's keys; BreakdownFromPlayer always
            // fills ownerLeftArmy for the same player in the same call.
            foreach (var item in ownerBreakdownSpeed.Keys)
            {
                if (ownerLeftArmy[item] > 0)
                {
                    // The army ratio shifts losses by 30% per unit of ratio. For example, 200
                    // attackers against 100 defenders gives 1 + (2 - 1) * 0.3 = 1.3. Defenders
                    // then lose 5 to 10 times 1.3, and attackers lose 5 to 10 divided by 1.3.
                    // Equal armies give 1.
                    float attackAdvantage = Mathf.Clamp(1 + (ownerLeftArmy[item] / defendArmy - 1) * 0.3f, 0, 100);
                    // Clamped at zero and then truncated to int.
                    defendArmy = (int)Mathf.Clamp(defendArmy - UnityEngine.Random.Range(5f, 10f) * attackAdvantage, 0, 100000);
                    ownerLeftArmy[item] = Mathf.Clamp(ownerLeftArmy[item] - UnityEngine.Random.Range(5f, 10f) / attackAdvantage, 0, 100000);
                    if (defendArmy <= 0)
                    {
                        planetAnimator.SetBool("BreakdownMode", true);
                    }
                }
            }
        }
    }
    public override void BreakdownFromPlayer(PlayerController actionPlayerController)
    {
        // Attacks stop being accepted once BreakdownMode is on; each call costs 5 metal.
        if(!planetAnimator.GetBool("BreakdownMode") && actionPlayerController.metalCount>=5)
        {
            actionPlayerController.metalCount -= 5;
            // The first call gives the player 100 army, and each later call adds 100 more.
            ownerLeftArmy[actionPlayerController.selfPlayer] = ownerLeftArmy.ContainsKey(actionPlayerController.selfPlayer)?ownerLeftArmy[actionPlayerController.selfPlayer]+100:100;
            Tool.RpcUploadInfo(photonView, "RpcPlanetPropertiesChange", "ownerLeftArmy", ownerLeftArmy);
            // An existing speed is kept and a new attacker gets 10, so repeat calls never change
            // it.
            ownerBreakdownSpeed[actionPlayerController.selfPlayer] = ownerBreakdownSpeed.ContainsKey(actionPlayerController.selfPlayer)? ownerBreakdownSpeed[actionPlayerController.selfPlayer]:10;
            Tool.RpcUploadInfo(photonView, "RpcPlanetPropertiesChange", "ownerBreakdownSpeed", ownerBreakdownSpeed);
        }
    }
    public override void CoexistFromPlayer(PlayerController actionPlayerController)
    {
        if(ownerPlayer==actionPlayerController.selfPlayer)
        {
            // For the owner this toggles CoexistMode: it turns on only when neither mode is set,
            // turns off if it was already on, and stays off while BreakdownMode is set.
            planetAnimator.SetBool("CoexistMode",(!planetAnimator.GetBool("BreakdownMode") && !planetAnimator.GetBool("CoexistMode")));
        }
        else
        {
            // A non-owner gains 100 power per call, starting from 100.
            ownerPowerNumber[actionPlayerController.selfPlayer] = ownerPowerNumber.ContainsKey(actionPlayerController.selfPlayer)?ownerPowerNumber[actionPlayerController.selfPlayer] + 100:100;
            Tool.RpcUploadInfo(photonView, "RpcPlanetPropertiesChange", "ownerPowerNumber", ownerPowerNumber);
        }
    }
}
