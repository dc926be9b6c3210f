/*
 * A networked planet. The owning client rolls its resources, decides ownership from per-owner
 * power, mines metal for its owner, takes breakdown damage and fires bullets at hostile characters
 * in range. OnPhotonSerializeView streams the id, owner, army, power maps and hp to other clients
 * on each sync. RpcPlanetPropertiesChange replaces whichever maps or owner a hashtable carries.
 * Owners are object keys into PlayerController.playerPair, such as a Photon Player, or the string
 * "Local" for no owner. Most actions return at once on clients that do not own the photonView.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlanetController : MonoBehaviourPunCallbacks, IPunObservable
{
    public int planetID;
    public int hp;
    public int hpMax;
    public int size;
    public int metalCount, gasCount, nuclearCount;
    public int miningSpeed;
    public float defendRatio, defendArmy;
    /// <summary>
    /// Keys are owners: UpdatePlanetAttribute reads power to choose the owner, and Breakdowning
    /// reads breakdown speed.
    /// </summary>
    public Dictionary<object, float> ownerPowerNumber = new Dictionary<object, float>();
    public Dictionary<object, float> ownerLeftArmy = new Dictionary<object, float>();
    public Dictionary<object, int> ownerBreakdownSpeed = new Dictionary<object, int>();
    /// <summary>
    /// The string "Local" marks an unowned planet; the checks use Equals, so a string received from
    /// the network still matches by value.
    /// </summary>
    public object ownerPlayer = "Local";
    public PlayerController selfPlayerController;
    public List<PlanetBuildingTemplate> planetBuildingList = new List<PlanetBuildingTemplate>();
    public TextMeshPro controllerNameText;
    public float defendAttackCooldownTimer;


    public Animator planetAnimator;
    public Canvas planetUICanvas;
    public GameObject attackDirectionObject, hpBar, defendTarget;
    public List<CharacterController> defendTargetCharacterList = new List<CharacterController>();

    public void Start()
    {
        InitPlanet();
    }
    public void Update()//Main
    {


    }
    public virtual void InitPlanet()
    {

        // Every client reparents the planet under the GameSceneManager object and points the UI
        // canvas at the local player's client camera.
        gameObject.transform.parent = GameObject.Find("GameSceneManager").transform;
        planetUICanvas.worldCamera = PlayerController.playerPair[PhotonNetwork.LocalPlayer].clientCamera;
        if (photonView.IsMine)
        {
            // Only the owner rolls resources: size 10 to 999, metal 0.5 to 3 times size, gas 0.1
            // to 0.5 times size, nuclear 0 to 9. For example, size 200 and a metal roll of 1.5
            // give metalCount 300 after truncation.
            size = Random.Range(10, 1000);
            metalCount = (int)(size * Random.Range(0.5f, 3));
            gasCount = (int)(size * Random.Range(0.1f, 0.5f));
            nuclearCount = Random.Range(0, 10);
            // hp starts full at hpMax, which comes from the serialized field.
            hp = hpMax;
        }
    }
    public virtual void UpdatePlanetAttribute()
    {
        if (photonView.IsMine)
        {
            planetAnimator.SetBool("DestroyMode", hp <= 0);
            planetAnimator.SetBool("WarningMode", defendArmy > 0);
            // The loop finds the owner with the largest power; because it uses >=, a tie goes to
            // the later entry, and a map where all entries are zero still yields an owner.
            object powerfulOwner = null;
            float maxPower = 0f, sumPower = 0f;
            foreach (KeyValuePair<object, float> pairPower in ownerPowerNumber)
            {
                sumPower += pairPower.Value;
                if (pairPower.Value >= maxPower)
                {
                    powerfulOwner = pairPower.Key;
                    maxPower = pairPower.Value;
                }
            }
            // The strongest owner wins only with at least half the total. A 30, B 50, Local 20
            // gives a sum of 100, and B's 50 >= 50 makes B the owner. A 40, B 35, C 25 gives A 40
            // < 50, so the planet reverts to "Local", as it does when the map is empty.
            object maxPowerOwner = (powerfulOwner != null && ownerPowerNumber[powerfulOwner] >= sumPower / 2) ? powerfulOwner : "Local";
            if (ownerPlayer != maxPowerOwner) { ownerPlayer = maxPowerOwner; }
        }

        // Every client maps the owner key to its PlayerController through playerPair. The label
        // changes only when that controller changes, showing a Photon Player's NickName or else
        // the key's ToString.
        if (!ownerPlayer.Equals("Local"))
        {
            if (selfPlayerController != PlayerController.playerPair[ownerPlayer])
            {
                selfPlayerController = PlayerController.playerPair[ownerPlayer];
                controllerNameText.text = (ownerPlayer is Player) ? (ownerPlayer as Player).NickName : ownerPlayer.ToString();
            }
        }
        else
        {
            if (selfPlayerController != null) { selfPlayerController = null; }
        }

        // The float cast keeps the ratio from truncating: hp 30 of hpMax 120 gives an x scale of
        // 0.25.
        hpBar.transform.localScale = new Vector3((float)hp / hpMax, 1f, 1f);

        // If the local player has this planet selected, the panel is refreshed so it shows the new
        // values.
        if (PlayerController.playerPair[PhotonNetwork.LocalPlayer].targetPlanet == this)
        {
            PlayerController.playerPair[PhotonNetwork.LocalPlayer].RefreshData();
        }
    }
    public virtual void BreakdownFromPlayer(PlayerController actionPlayer)
    {

    }
    public virtual void CoexistFromPlayer(PlayerController actionPlayer)
    {

    }
    /// <summary>
    /// Moves up to miningSpeed metal from the planet to its owner on each call; with 7 metal left
    /// and miningSpeed 10, 7 is moved and metalCount reaches 0.
    /// </summary>
    public void ProduceResource()
    {
        if (!photonView.IsMine) { return; }
        if (!ownerPlayer.Equals("Local"))
        {
            if (metalCount > 0)
            {
                int mineCount = (metalCount >= miningSpeed) ? miningSpeed : metalCount;
                metalCount -= mineCount;
                PlayerController.playerPair[ownerPlayer].metalCount += mineCount;
                // Only Photon Player owners get their new total pushed by RPC; other owner keys
                // keep only the local change.
                if (ownerPlayer is Player)
                {
                    Tool.RpcUploadInfo(PlayerController.playerPair[ownerPlayer].photonView, "RpcPlayerChange", "metalCount", PlayerController.playerPair[ownerPlayer].metalCount);
                }

            }
        }
    }
    /// <summary>
    /// Each owner entry lowers hp by its breakdown speed and sends that owner's player an RPC
    /// setting metalCount to its current value plus the same amount.
    /// </summary>
    public void Breakdowning()
    {
        if (!photonView.IsMine) { return; }
        foreach (var pairBreakdownSpeed in ownerBreakdownSpeed)
        {
            hp -= pairBreakdownSpeed.Value;
            Tool.RpcUploadInfo(PlayerController.playerPair[pairBreakdownSpeed.Key].photonView, "RpcPlayerChange", "metalCount", PlayerController.playerPair[pairBreakdownSpeed.Key].metalCount + pairBreakdownSpeed.Value);
        }
    }
    public void Coexisting()
    {
        if (!photonView.IsMine) { return; }
        // The coexist progress lives in the animator parameter, not in a field; each call adds 50
        // to it.
        planetAnimator.SetFloat("CoexistProgress", planetAnimator.GetFloat("CoexistProgress") + 50);
    }
    public void PlanetDestroy()
    {
        if (!photonView.IsMine) { return; }
        PhotonNetwork.Destroy(gameObject);
    }
    /// <summary>
    /// Spawns a networked bullet one unit from the planet's centre toward defendTarget, aims it
    /// along that direction and passes on the owner when there is one.
    /// </summary>
    public void DefendAttack()
    {
        if (!photonView.IsMine) { return; }
        if (defendTarget != null)
        {
            Vector3 defendDirection = defendTarget.transform.position - transform.position;
            Vector3 spawnPosition = transform.position + defendDirection.normalized;
            GameObject attackbullet = PhotonNetwork.Instantiate("Bullet", spawnPosition, Quaternion.identity);
            BulletController bulletController = attackbullet.GetComponent<BulletController>();
            bulletController.attackVector = Vector3.Normalize(defendDirection);
            if (ownerPlayer != null) { bulletController.selfPlayer = ownerPlayer; }
        }
    }
    /// <summary>
    /// A character entering the planet's own trigger is listed once as a defend candidate unless it
    /// belongs to the owner. The warning-range callbacks then pick defendTarget from this list.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D collision)//Main
    {
        if (!photonView.IsMine) { return; }
        //攻擊
        if (collision.tag == "Character")
        {
            if (!defendTargetCharacterList.Contains(collision.GetComponent<CharacterController>()))
            {
                if (collision.GetComponent<CharacterController>().selfPlayer != ownerPlayer)
                {
                    defendTargetCharacterList.Add(collision.GetComponent<CharacterController>());
                }
            }
        }
    }
    public void OnWarningRangeTriggerStay(Collider2D collision)
    {
        if (!photonView.IsMine) { return; }
        //進入攻擊範圍
        if (collision.tag == "Character")
        {
            // If a listed character is hostile, it becomes defendTarget and turns on DefendMode
            // only when no target is set yet. If it now belongs to the owner, it is dropped from
            // the list and the defence state is cleared.
            if (defendTargetCharacterList.Contains(collision.GetComponent<CharacterController>()))
            {

                if (collision.GetComponent<CharacterController>().selfPlayer != ownerPlayer)
                {
                    if (defendTarget == null)
                    {
                        planetAnimator.SetBool("DefendMode", true);
                        defendTarget = collision.gameObject;
                    }
                }
                else
                {
                    defendTargetCharacterList.Remove(collision.GetComponent<CharacterController>());
                    planetAnimator.SetBool("DefendMode", false);
                    defendTarget = null;
                }
            }
        }
    }
    public void OnWarningRangeTriggerExit(Collider2D collision)
    {
        if (!photonView.IsMine) { return; }
        //離開攻擊範圍
        if (collision.tag == "Character")
        {
            // A leaving candidate is removed from the list, and the defence ends only if it was
            // the current target.
            if (defendTargetCharacterList.Contains(collision.GetComponent<CharacterController>()))
            {
                defendTargetCharacterList.Remove(collision.GetComponent<CharacterController>());
                if (defendTarget == collision.gameObject)
                {
                    planetAnimator.SetBool("DefendMode", false);
                    defendTarget = null;
                }
            }
        }
    }


    /// <summary>
    /// Selects this planet as the local player's target only if it is in their
    /// planetControllerList; panel 1 opens either way.
    /// </summary>
    public void OnClickPlanetButton()
    {
        if (PlayerController.playerPair[PhotonNetwork.LocalPlayer].planetControllerList.Contains(this))
        {
            PlayerController.playerPair[PhotonNetwork.LocalPlayer].targetPlanet = this;
        }
        PlayerController.playerPair[PhotonNetwork.LocalPlayer].OnClickPanelButton(1);
    }

    [PunRPC]
    public void RpcPlanetPropertiesChange(ExitGames.Client.Photon.Hashtable changedProps)
    {
        // Each key present replaces its field with the sent object, and missing keys keep the
        // current value, so a sender can update one map alone.
        ownerPowerNumber = changedProps.ContainsKey("ownerPowerNumber") ? (Dictionary<object, float>)changedProps["ownerPowerNumber"] : ownerPowerNumber;
        ownerLeftArmy = changedProps.ContainsKey("ownerLeftArmy") ? (Dictionary<object, float>)changedProps["ownerLeftArmy"] : ownerLeftArmy;
        ownerBreakdownSpeed = changedProps.ContainsKey("ownerBreakdownSpeed") ? (Dictionary<object, int>)changedProps["ownerBreakdownSpeed"] : ownerBreakdownSpeed;
        ownerPlayer = changedProps.ContainsKey("ownerPlayer") ? changedProps["ownerPlayer"] : ownerPlayer;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The read order must match the write order exactly: id, owner, defendArmy, ownerLeftArmy,
        // defendRatio, ownerPowerNumber, hp, hpMax, ownerBreakdownSpeed. A new field has to go in
        // the same place in both branches.
        if (stream.IsWriting)
        {
            stream.SendNext(planetID);
            stream.SendNext(ownerPlayer);
            stream.SendNext(defendArmy);
            stream.SendNext(ownerLeftArmy);
            stream.SendNext(defendRatio);
            stream.SendNext(ownerPowerNumber);
            stream.SendNext(hp);
            stream.SendNext(hpMax);
            stream.SendNext(ownerBreakdownSpeed);
        }
        else
        {
            planetID = (int)stream.ReceiveNext();
            ownerPlayer = stream.ReceiveNext();
            defendArmy = (float)stream.ReceiveNext();
            ownerLeftArmy = (Dictionary<object, float>)stream.ReceiveNext();
            defendRatio = (float)stream.ReceiveNext();
            ownerPowerNumber = (Dictionary<object, float>)stream.ReceiveNext();
            hp = (int)stream.ReceiveNext();
            hpMax = (int)stream.ReceiveNext();
            ownerBreakdownSpeed = (Dictionary<object, int>)stream.ReceiveNext();
            // On receivers, a non-"Local" owner is resolved to its PlayerController, as in
            // UpdatePlanetAttribute, but the name label is left unchanged.
            if (!ownerPlayer.Equals("Local") && selfPlayerController != PlayerController.playerPair[ownerPlayer])
            {
                selfPlayerController = PlayerController.playerPair[ownerPlayer];
            }
        }
    }
}
