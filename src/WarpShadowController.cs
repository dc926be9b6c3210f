/*
 * Controls a networked afterimage of a player's character. Start looks up the owning
 * PlayerController from selfPlayer, so selfPlayer must be set before Start runs. The owning client
 * counts down existTime and then destroys the object on every client. RpcCharacterChange applies
 * owner, sprite and hp updates, and passes hp on to the real character.
 */
using System.Collections;
using UnityEngine;

using Photon.Pun;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
public class WarpShadowController : CharacterController
{
    public float existTime;
    public float timer;
    // Start is called before the first frame update
    protected override void Start()
    {
        selfPlayerController = PlayerController.playerPair[selfPlayer];
        // The shadow is parented under the owning player's object.
        transform.parent = selfPlayerController.transform;
        hp = selfPlayerController.selfCharacterController.hp;
    }

    // Update is called once per frame
    protected override void Update()
    {
        // Only the owning client runs the timer; PhotonNetwork.Destroy removes the object on all
        // clients.
        if (photonView.IsMine)
        {
            timer += Time.deltaTime;
            if (timer >= existTime)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }
    }
    [PunRPC]
    public override void RpcCharacterChange(Hashtable changedProps)
    {
        if (changedProps.ContainsKey("Hp"))
        {
            hp = (float)changedProps["Hp"];
            // An hp change on the shadow is copied to the real character, so hitting the shadow
            // also changes the character's hp.
            selfPlayerController.selfCharacterController.hp = hp;
        }
        // If the key is absent, the current owner is kept.
        selfPlayer = changedProps.ContainsKey("SelfPlayer") ? changedProps["SelfPlayer"] : selfPlayer;
        if (changedProps.ContainsKey("SpriteName"))
        {
            // The sprite is loaded by name from the Resources "Image" folder.
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/" + (string)changedProps["SpriteName"]);
        }
    }
}
