/*
 * Moves a networked mothership by its player's input, keeps a crosshair on the nearest planet
 * trigger it overlaps, and removes the ship over the network once its hp is zero or below.
 * Movement, planet tracking and death checks run only on the client that owns the photonView.
 * Update calls ExecuteAction each frame while isControl is set. The trigger callbacks fill
 * closedPlanetList and closestPlanet, which the base CharacterController declares. Leaving any
 * planet trigger clears the crosshair and asks the player controller to refresh its data.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MothershipController : CharacterController
{
    /// <summary>
    /// movingDirectionObject is turned to face the input, and movingGasObject is shown only while
    /// the input is non-zero.
    /// </summary>
    public GameObject movingDirectionObject, movingGasObject;
    public WarpShadowController mothershipWarpShadow;



    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        if (photonView.IsMine)
        {
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        // Remote copies stop here, so only the owning client applies local input to the ship.
        if (!photonView.IsMine) { return; }
        if (isControl) { ExecuteAction(); }
    }
    public void ExecuteAction()
    {
        Vector2 aimVector = selfPlayerController.inputVector;
        // The step scales with frame time: input (1, 0), speed 5 and deltaTime 0.02 give a step of
        // (0.1, 0, 0); the Vector2 becomes a Vector3 with z of 0.
        Vector3 distanceVector = aimVector * speed * Time.deltaTime;
        transform.position += distanceVector;
        if (selfPlayerController.inputVector != Vector2.zero)
        {
            // Setting transform.right points the object's local x axis along the input, so the
            // direction marker faces where the ship moves.
            movingDirectionObject.transform.right = selfPlayerController.inputVector;
            // The activeSelf checks skip SetActive when the object is already in the wanted state,
            // which would otherwise happen every frame.
            if (!movingGasObject.activeSelf) { movingGasObject.SetActive(true); }
        }
        else
        {
            if (movingGasObject.activeSelf) { movingGasObject.SetActive(false); }
        }
    }
    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (photonView.IsMine)
        {
            // Death is checked on contact as well as in OnTriggerStay2D, so hp lowered by other
            // code takes effect at the next collision or trigger overlap.
            if (hp <= 0)
            {
                ShipDeath();
            }
        }
    }
    public void ShipDeath()
    {
        // PhotonNetwork.Destroy removes the ship on every client, not only locally.
        PhotonNetwork.Destroy(gameObject);
    }
    IEnumerator MoveSpawnWarpShadow()
    {
        // Each pass replaces the previous warp shadow with a new networked one at the player's
        // current character. It then sends the owner and the sprite name to all clients. The loop
        // repeats every 0.3 seconds until the coroutine is stopped.
        while (true)
        {
            if (mothershipWarpShadow != null) { PhotonNetwork.Destroy(mothershipWarpShadow.gameObject); }
            GameObject spawnWarpShadowPrefab = PhotonNetwork.Instantiate("WarpShadow", selfPlayerController.selfCharacterController.transform.position, Quaternion.identity);
            mothershipWarpShadow = spawnWarpShadowPrefab.GetComponent<WarpShadowController>();
            Tool.RpcUploadInfo(mothershipWarpShadow.photonView, "RpcCharacterChange", "SelfPlayer", selfPlayer);
            Tool.RpcUploadInfo(mothershipWarpShadow.photonView, "RpcCharacterChange", "SpriteName", GetComponent<SpriteRenderer>().sprite.name);
            yield return new WaitForSeconds(0.3f);
        }
    }

    public override void OnTriggerStay2D(Collider2D collision)
    {
        if (!photonView.IsMine) { return; }
        base.OnTriggerStay2D(collision);
        //情報提供
        if (collision.tag == "Planet")
        {
            if (!closedPlanetList.Contains(collision.GetComponent<PlanetController>()))
            {
                closedPlanetList.Add(collision.GetComponent<PlanetController>());
            }
            if (closestPlanet == null)
            {
                closestPlanet = collision.GetComponent<PlanetController>();
                Destroy(closedPlanetCrosshair);
                closedPlanetCrosshair = Instantiate(crosshairPrefab, collision.transform.position, Quaternion.identity);
            }
            else
            {
                // Another planet becomes the target only when Tool.ClosestObject picks it over the
                // current one. Each change replaces the local crosshair with a new one on that
                // planet.
                if (Tool.ClosestObject(gameObject, closestPlanet.gameObject, collision.gameObject) == collision.gameObject)
                {
                    closestPlanet = collision.GetComponent<PlanetController>();
                    Destroy(closedPlanetCrosshair);
                    closedPlanetCrosshair = Instantiate(crosshairPrefab, collision.transform.position, Quaternion.identity);
                }
            }
        }

        if (hp <= 0)
        {
            ShipDeath();
        }
    }
    public void OnTriggerExit2D(Collider2D collision)
    {
        if (!photonView.IsMine) { return; }
        if (collision.tag == "Planet")
        {
            // Any planet exit clears the target, even while another planet is still overlapped;
            // OnTriggerStay2D picks a target again on a later physics step.
            Destroy(closedPlanetCrosshair);
            closestPlanet = null;
            selfPlayerController.RefreshData();
        }
    }
}
