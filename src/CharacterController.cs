/*
 * Base class for a player's in-world character. It links itself to its PlayerController through
 * the static playerPair lookup keyed by selfPlayer, shows name and hp, and records planets it
 * overlaps for its player. Hp arrives in two ways: the owner streams it in OnPhotonSerializeView,
 * and the RpcCharacterChange RPC applies a Hashtable of changed keys. The warning-range methods
 * are empty virtual hooks. CharacterWarningRangeController forwards its child trigger events into
 * them, and subclasses override them.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CharacterController : MonoBehaviourPunCallbacks, IPunObservable
{
    // HandleCharater data
    public object selfPlayer;
    public PlayerController selfPlayerController;
    public PlanetController closestPlanet;
    public GameObject attackDirectionObject;
    public GameObject attackArrowObject;

    public GameObject crosshairPrefab;
    public GameObject closedPlanetCrosshair;

    public float speed;
    public float hp;
    public float hpMax;
    public bool isControl;

    // HandleDisplay data
    public TextMeshPro nameText;
    public TextMeshPro hpText;
    public GameObject hpBar;

    public Animator characterAnimator;

    public Camera characterCamera;

    public List<PlanetController> closedPlanetList;


    // Start is called before the first frame update
    protected virtual void Start()
    {
        // selfPlayer must already be set, for example by the "SelfPlayer" RPC, and be a key in
        // playerPair before Start runs; otherwise the dictionary lookup throws.
        selfPlayerController = PlayerController.playerPair[selfPlayer];
        transform.parent = selfPlayerController.transform;
        hp = hpMax;

        nameText.color = selfPlayerController.powerColor;
        // A Photon player shows its nickname; any other selfPlayer is cast to string, such as the
        // "AIplayer:" names made in GameSceneManager.
        nameText.text = (selfPlayer is Photon.Realtime.Player) ? ((Photon.Realtime.Player)selfPlayer).NickName : (string)selfPlayer;
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        hpText.text = "Hp:" + hp.ToString() + "/" + hpMax.ToString();
        // The bar's width is the hp fraction: hp 30 with hpMax 120 scales x to 0.25.
        hpBar.transform.localScale = new Vector3(hp / hpMax, 1, 1);
    }

    public virtual void OnWarningRangeTriggerEnter(Collider2D collision)
    {

    }

    public virtual void OnWarningRangeTriggerStay(Collider2D collision)
    {

    }

    public virtual void OnWarningRangeTriggerExit(Collider2D collision)
    {
    
    }

    public virtual void OnTriggerStay2D(Collider2D collision)
    {
        if (!photonView.IsMine)
            return;

        // Each planet is set up once per player; the Contains check stops later frames of the same
        // overlap from repeating the setup.
        if (collision.tag == "Planet" && !selfPlayerController.planetControllerList.Contains(collision.GetComponent<PlanetController>()))
        {
            selfPlayerController.planetControllerList.Add(collision.GetComponent<PlanetController>());

            if (collision.GetComponent<PlanetController>().ownerPlayer == selfPlayer)
            {
                // The player's own planets start at investigation level 5 with 1000 of this
                // player's army. Other planets start at 0.
                selfPlayerController.planetInvestigationLevelPair[collision.GetComponent<PlanetController>()] = 5;
                collision.GetComponent<PlanetController>().ownerLeftArmy[selfPlayer] = 1000;
            }
            else
            {
                selfPlayerController.planetInvestigationLevelPair[collision.GetComponent<PlanetController>()] = 0;
                collision.GetComponent<PlanetController>().ownerLeftArmy[selfPlayer] = 0;
            }
            // The whole ownerLeftArmy dictionary is sent so other clients see the new entry.
            Tool.RpcUploadInfo(collision.GetComponent<PlanetController>().photonView, "RpcPlanetPropertiesChange", "ownerLeftArmy", collision.GetComponent<PlanetController>().ownerLeftArmy);
        }
    }
    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(hp);
        }
        else
        {
            hp = (float)stream.ReceiveNext();
        }
    }

    [PunRPC]
    public virtual void RpcCharacterChange(ExitGames.Client.Photon.Hashtable changedProps)
    {
        // Only keys present in the table change; a missing key keeps the current value.
        hp = changedProps.ContainsKey("Hp") ? (float)changedProps["Hp"] : hp;
        selfPlayer = changedProps.ContainsKey("SelfPlayer") ? changedProps["SelfPlayer"] : selfPlayer;

        if (changedProps.ContainsKey("SpriteName"))
        {
            // The sprite is loaded from the Resources folder under "Image/" plus the given name.
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/" + (string)changedProps["SpriteName"]);
        }

    }

}
