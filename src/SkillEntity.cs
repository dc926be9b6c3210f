/*
 * Base for skill objects spawned over the network: in Start it finds the owner's controller and
 * attaches itself to that controller's aim object.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;

public class SkillEntity : MonoBehaviourPunCallbacks
{
    public PlayerController selfPlayerController;

    /// <summary>
    /// Must be set and registered in playerPair before Start runs, because Start looks it up with
    /// no key check.
    /// </summary>
    public object selfPlayer;
    public float damage;

    // Start is called before the first frame update
    public virtual void Start()
    {
        selfPlayerController = PlayerController.playerPair[selfPlayer];
        // worldPositionStays is false, so the entity keeps its local position and rotation
        // relative to the aim object and turns with it.
        transform.SetParent(PlayerController.playerPair[selfPlayer].selfCharacterController.attackDirectionObject.transform, false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    [PunRPC]
    public void RpcSkillEntityChange(Hashtable changedProps)
    {
        // A missing "SelfPlayer" key leaves the current owner unchanged.
        selfPlayer = changedProps.ContainsKey("SelfPlayer") ? changedProps["SelfPlayer"] : selfPlayer;
    }
}
