/*
 * Moves a scout drone in a straight line from its owner's aim, and on the owning client puts a
 * distance marker on screen for each planet it touches. The drone destroys itself over the network
 * five seconds after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using TMPro;

public class ScoutDroneController : CharacterController
{
    public WarningUIController warningUIPrefab;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();

        // Heading and velocity are set on every client before the ownership check, so each copy
        // moves along the owner's aim direction.
        transform.rotation = selfPlayerController.selfCharacterController.attackDirectionObject.transform.rotation;
        GetComponent<Rigidbody2D>().velocity = transform.right * speed;

        if (!photonView.IsMine)
        {
            return;
        }

        // Only the owner schedules the destroy, since PhotonNetwork.Destroy removes the drone for
        // every client.
        StartCoroutine(DestroySelfTime(5f));

    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!photonView.IsMine)
        {
            return;
        }

        // Only objects carrying a PlanetController trigger a marker; other colliders are ignored.
        if (collision.GetComponent<PlanetController>())
        {
            Vector3 distanceVector = collision.transform.position - selfPlayerController.selfCharacterController.transform.position;
            // The marker sits 0.3 of the screen height from the screen center, toward the planet:
            // on a 1920x1080 screen with the planet to the right, that gives (1284, 540).
            Vector3 offset = 0.3f * Screen.height * Vector3.Normalize(distanceVector);
            Vector3 instancePosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0) + offset;
            WarningUIController warningUIInstance = Object.Instantiate(warningUIPrefab, instancePosition, Quaternion.identity, PlayerController.playerPair[photonView.Owner].selfInterface.transform);
            // The distance is measured from the owner's character, not the drone, and truncated to
            // a whole number.
            warningUIInstance.distanceText.text = ((int)distanceVector.magnitude).ToString() + "ly";
        }
    }

    IEnumerator DestroySelfTime(float time)
    {
        yield return new WaitForSeconds(time);
        PhotonNetwork.Destroy(gameObject);
    }
}
