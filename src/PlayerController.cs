/*
 * Runs one player's or AI's side of a networked match: it registers the controller in a shared
 * static lookup, sets up camera, input and interface for the owning client, and keeps the resource
 * counters on screen. Unity calls Start, which runs InitPlayer and then InitPanel; after that,
 * button handlers change panelType or targetPlanet and call RefreshData, which rebuilds the top
 * panel from planet data. Resource counts and the player's color reach other clients through
 * OnPhotonSerializeView, and RPCs can replace selfPlayer, the metal count or the notice text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using Photon.Realtime;
using Photon.Pun;
using UnityEngine.InputSystem;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviourPunCallbacks, IPunObservable
{
    /// <summary>
    /// Shared by every controller in the scene, keyed by selfPlayer (a Photon Player or another
    /// object for AI). Other classes use it to find a controller and its powerColor, so each key
    /// must be registered before those lookups run.
    /// </summary>
    public static Dictionary<object, PlayerController> playerPair = new Dictionary<object, PlayerController>();
    /// <summary>
    /// Bars built by the last level-2 refresh of the information panel; each refresh destroys them
    /// before building new ones.
    /// </summary>
    public List<PowerRatioBarShow> powerRatioBar = new List<PowerRatioBarShow>();

    public static int playerAmount;
    public static int aiAmount;

    /// <summary>
    /// Identity of this side: a Photon Player for a human, or some other object for AI; InitPlayer
    /// uses this to pick the setup path.
    /// </summary>
    public object selfPlayer;
    public CharacterController selfCharacterController;
    public AIController aiController;
    public Animator playerAnimator;
    public Civilization selfCivilization;
    public TechnologyTree selfTechnologyTree;
    public Image planetFrameBackground;
    public Image planetFrameIcon;
    public Camera clientCamera;
    public AudioListener clientAudioListener;
    public AudioSource clientAudioSource;
    public PlanetController targetPlanet;
    public PlanetManagementUnitController planetManagementUnitPrefab;

    public List<GameObject> inputControlButtonList = new List<GameObject>();
    public List<PlanetController> planetControllerList = new List<PlanetController>();
    public List<PlanetManagementUnitController> planetManagementUnitList = new List<PlanetManagementUnitController>();
    /// <summary>
    /// Investigation level per planet, read without a key check by RefreshData and the coexist
    /// button, so targetPlanet must already have an entry. Level 1 shows hp, resources and army;
    /// level 2 also shows the domination bars.
    /// </summary>
    public Dictionary<PlanetController, int> planetInvestigationLevelPair = new Dictionary<PlanetController, int>();

    public int metalCount;
    public int gasCount;
    public int nuclearCount;
    public int panelType; //0-NO INFO 1-INFO 2-TECHNOLOGY 3-PLANET
    public Color powerColor;
    public Vector2 inputVector;
    public PowerRatioBarShow powerRatioBarPrefab;
    public Button closestPlanetButton;

    public GameObject selfInterface;
    public GameObject inputControlSet;
    public GameObject topPanel;
    public GameObject restartButton;
    public GameObject planetPanel;
    public GameObject planetHpBar;
    public GameObject planetDefendRatioBar;
    public GameObject planetCoexistButton;
    public GameObject skillPanelContent;
    public GameObject technologyPanelContent;
    public GameObject powerRatioFrame;
    public GameObject planetManagementPanel;
    public GameObject planetManagementPanelContent;
    public GameObject descriptionFrame;
    public TextMeshProUGUI resourceTableMetalCountText;
    public TextMeshProUGUI resourceTableGasCountText;
    public TextMeshProUGUI resourceTableNuclearCountText;
    public TextMeshProUGUI planetHpText;
    public TextMeshProUGUI planetDefendRatioText;
    public TextMeshProUGUI planetPowerPercentText;
    public TextMeshProUGUI planetMetalCountText;
    public TextMeshProUGUI planetGasCountText;
    public TextMeshProUGUI planetNuclearCountText;
    public TextMeshProUGUI noticeText;

    // Start is called before the first frame update
    void Start()
    {
        // InitPlayer must run first: it registers this controller in playerPair and hides or shows
        // the interface before InitPanel builds the technology tree.
        InitPlayer();
        InitPanel();
    }

    // Update is called once per frame
    void Update()
    {
        // Only the owning client shows resource counts; remote copies get their counts from
        // OnPhotonSerializeView, but their interface is deactivated.
        if (!photonView.IsMine)
        {
            return;
        }

        resourceTableMetalCountText.text = "Metal:" + metalCount.ToString();
        resourceTableGasCountText.text = "Gas:" + gasCount.ToString();
        resourceTableNuclearCountText.text = "Nuclear:" + nuclearCount.ToString();

    }

    public void OnMove(InputAction.CallbackContext callback)
    {
        // Stored for other code to read; this class only records the latest value.
        this.inputVector = callback.ReadValue<Vector2>();
    }

    //-----------------------------------------Basic methods------------------------------------- 

    public void InitPlayer()
    {
        // Hidden by default and shown again only for a human player on the master client.
        restartButton.SetActive(false);

        if (photonView.IsMine)
        {
            //Random color
            float colorR = UnityEngine.Random.Range(0f, 1f);
            float colorG = UnityEngine.Random.Range(0f, 1f);
            float colorB = UnityEngine.Random.Range(0f, 1f);
            powerColor = new Color(colorR, colorG, colorB);

            //Player init settings
            if (selfPlayer is Player)
            {
                clientCamera.enabled = true;
                clientAudioListener.enabled = true;
                // Enables input only on the owning human's client, so every other copy of this
                // prefab ignores device input.
                GetComponent<PlayerInput>().enabled = true;
                restartButton.SetActive(PhotonNetwork.IsMasterClient);
            }
            else
            {
                aiController.enabled = true;
                // The AI's interface stays active but becomes invisible and takes no clicks or
                // raycasts, unlike a remote player's, which is deactivated.
                selfInterface.GetComponent<CanvasGroup>().alpha = 0;
                selfInterface.GetComponent<CanvasGroup>().blocksRaycasts = false;
                selfInterface.GetComponent<CanvasGroup>().interactable = false;
            }

        }
        else
        {
            selfInterface.SetActive(false);
        }

        // Dictionary.Add throws on a duplicate key, so each selfPlayer can register only one
        // controller.
        playerPair.Add(selfPlayer, this);
        // Humans get "player:" plus their nickname; any other selfPlayer uses its ToString().
        transform.name = (selfPlayer as Player) != null ? "player:" + (selfPlayer as Player).NickName : selfPlayer.ToString();
    }

    public void InitPanel()
    {
        if (!photonView.IsMine)
        {
            return;
        }

        // Each owner gets its own copy of the civilization's technology tree under the technology
        // panel, linked back to this controller.
        selfTechnologyTree = Instantiate(selfCivilization.selfTechnologyTree, technologyPanelContent.transform);
        selfTechnologyTree.selfPlayerController = this;
    }

    public void RefreshData()
    {   
        //Hide all panel first
        for (int i = 0; i < 4; i++) 
        {
            topPanel.transform.GetChild(i).GetComponent<CanvasGroup>().alpha = 0;
            topPanel.transform.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        //Show the panel what player selects
        if (panelType > 0)
        {
            topPanel.GetComponent<CanvasGroup>().alpha = 1;
            topPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;

            topPanel.transform.GetChild(panelType - 1).GetComponent<CanvasGroup>().alpha = 1;
            topPanel.transform.GetChild(panelType - 1).GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        else
        {
            topPanel.GetComponent<CanvasGroup>().alpha = 0;
            topPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        //PlanetInfomation panel(Level 1)
        if (panelType == 1)
        {
            //Closest planet button
            if (selfCharacterController.closestPlanet != null)
            {
                // The button's image shows the closest planet even when another planet is the
                // current target.
                closestPlanetButton.GetComponent<Image>().sprite = selfCharacterController.closestPlanet.GetComponent<SpriteRenderer>().sprite;
            }

            //Refresh planet frame
            if (targetPlanet == null)
            {
                if (selfCharacterController.closestPlanet != null)
                {
                    targetPlanet = selfCharacterController.closestPlanet;
                }
                else 
                {
                    topPanel.transform.GetChild(0).GetComponent<CanvasGroup>().alpha = 0;
                    topPanel.transform.GetChild(0).GetComponent<CanvasGroup>().blocksRaycasts = false;
                    return;
                }

            }

            //Planet frame background color change
            if (targetPlanet.ownerPlayer == selfPlayer)
            {
                planetFrameBackground.color = Color.green;
            }
            else if (targetPlanet.ownerPlayer.Equals("Local") && !targetPlanet.planetAnimator.GetBool("WarningMode"))
            {
                planetFrameBackground.color = Color.blue;
            }
            else
            {
                planetFrameBackground.color = Color.red;
            }

            //Base information
            planetFrameIcon.sprite = targetPlanet.GetComponent<SpriteRenderer>().sprite;

            // These placeholders show for planets still at level 0 and are overwritten by the
            // level checks below.
            planetHpText.text = "Hp:????/????";
            planetHpBar.transform.localScale = Vector3.one;

            planetPowerPercentText.text = "Domination:";

            planetDefendRatioText.text = "ATK/DEF:?";

            planetMetalCountText.text = "Metal:?";
            planetGasCountText.text = "Gas:?";
            planetNuclearCountText.text = "Nuclear:?";

            planetCoexistButton.GetComponentInChildren<TextMeshProUGUI>().text = "Investigate";

            //Destroy all bar and clear the list
            foreach (PowerRatioBarShow powerRatioBarInstance in powerRatioBar)
            {
                Destroy(powerRatioBarInstance.gameObject);
            }
            powerRatioBar.Clear();

            //Skill info level with planet's info level
            if (planetInvestigationLevelPair[targetPlanet] >= 1)
            {
                //Refresh hp and hp bar
                planetHpText.text = "Hp:" + targetPlanet.hp.ToString() + "/" + targetPlanet.hpMax.ToString();
                // The bar width is hp over hpMax, for example 30 of 120 gives 0.25; the float cast
                // keeps the division from truncating to 0.
                planetHpBar.transform.localScale = new Vector3((float)targetPlanet.hp / targetPlanet.hpMax, 1f, 1f);

                //Refresh metal,gas,nuclear
                planetMetalCountText.text = "Metal:" + targetPlanet.metalCount.ToString();
                planetGasCountText.text = "Gas:" + targetPlanet.gasCount.ToString();
                planetNuclearCountText.text = "Nuclear:" + targetPlanet.nuclearCount.ToString();

                //Refresh Army Statistics
                planetDefendRatioText.text = "ATK/DEF:" + ((int)targetPlanet.ownerLeftArmy[selfPlayer]).ToString() + "/" + targetPlanet.defendArmy;
                // With no army of this side left, the bar is collapsed to zero instead of scaled
                // by a ratio.
                if (targetPlanet.ownerLeftArmy[selfPlayer] > 0)
                {
                    planetDefendRatioBar.transform.localScale = new Vector3(targetPlanet.ownerLeftArmy[selfPlayer] / (targetPlanet.ownerLeftArmy[selfPlayer] + targetPlanet.defendArmy), 1f, 1f);
                }
                else 
                {
                    planetDefendRatioBar.transform.localScale = Vector3.zero;
                }

                //Skill info level with planet's info level
                if (planetInvestigationLevelPair[targetPlanet] >= 2)
                {
                    //Refresh all Power
                    float powerSum = 0;
                    foreach (float power in targetPlanet.ownerPowerNumber.Values)
                    {
                        powerSum += power;
                    }

                    //Refresh Power bar
                    float lastedValue = 0;
                    foreach (KeyValuePair<object, float> pair in targetPlanet.ownerPowerNumber)
                    {
                        PowerRatioBarShow powerRatioBarInstance = Instantiate(powerRatioBarPrefab, powerRatioFrame.transform.position, Quaternion.identity, powerRatioFrame.transform);
                        if (lastedValue > 0)
                        {
                            powerRatioBarInstance.transform.localScale = new Vector3(powerRatioBarInstance.transform.localScale.x * (powerSum - lastedValue) / powerSum, powerRatioBarInstance.transform.localScale.y, 1);
                        }
                        lastedValue += pair.Value;
                        powerRatioBar.Add(powerRatioBarInstance);

                        Player player = pair.Key as Player;
                        if (player != null)
                        {
                            // The bar color comes from the owning player's registered controller,
                            // so each Player key in ownerPowerNumber must also be in playerPair.
                            Color color = playerPair[player].powerColor;

                            powerRatioBarInstance.GetComponent<Image>().color = color;
                            powerRatioBarInstance.owner = player;
                            powerRatioBarInstance.name = player.NickName;

                            // Adds a colored "name(percent%)" entry; with powers 30 and 70 the
                            // first reads 30%, and a zero sum shows 100% so nothing divides by
                            // zero.
                            planetPowerPercentText.text += string.Format("<color=#{0}>{1}({2}%)</color>", ColorUtility.ToHtmlStringRGB(color), player.NickName, powerSum > 0 ? (int)(pair.Value / powerSum * 100f) : 100);
                        }
                        else
                        {
                            powerRatioBarInstance.name = "Local";

                            planetPowerPercentText.text += string.Format("Local({0}%)", powerSum > 0 ? (int)(pair.Value / powerSum * 100f) : 100);
                        }

                    }

                    //Only the domination can change the button
                    if (targetPlanet.ownerPlayer == selfPlayer)
                    {
                        planetCoexistButton.GetComponent<Image>().color = Color.green;
                        planetCoexistButton.GetComponentInChildren<TextMeshProUGUI>().text = targetPlanet.GetComponent<Animator>().GetBool("CoexistMode") ? "Cancel" : "Coexist";

                    }
                    else
                    {
                        planetCoexistButton.GetComponent<Image>().color = Color.blue;
                    }
                }
            }
        }

        //PlanetManagement panel(Level 3)
        if (panelType == 3)
        {
            //Destroy all planet unit and clear the list
            foreach (PlanetManagementUnitController planetManagementUnitInstance in planetManagementUnitList)
            {
                Destroy(planetManagementUnitInstance.gameObject);
            }
            planetManagementUnitList.Clear();

            //Build all planet unit and push in the list
            for (int i = 0; i < planetControllerList.Count; i++)
            {
                //Create planet unit in the panel
                PlanetManagementUnitController planetManagementUnitInstance = Instantiate(planetManagementUnitPrefab, planetManagementPanelContent.transform);
                // Each unit is moved down by its own height times its index; with 80-unit-tall
                // rows, the third unit sits at -160.
                Vector3 offset = new Vector3(0, i * -planetManagementUnitInstance.GetComponent<RectTransform>().rect.height, 0);
                planetManagementUnitInstance.transform.localPosition += offset;
                planetManagementUnitList.Add(planetManagementUnitInstance);

                //Set the planet unit data(self player/planet controller)
                planetManagementUnitInstance.selfPlayerController = this;
                planetManagementUnitInstance.selfPlanetController = planetControllerList[i];
            }
        }
    }

    //-----------------------------------------OnClick methods-------------------------------------
    public void OnClickPanelButton(int panelType)
    {
        // The parameter shadows the field, so this assignment is needed for RefreshData to see the
        // new panel.
        this.panelType = panelType;
        RefreshData();
    }

    public void OnClickPlanetPanelBreakdownButton()
    {
        if (targetPlanet != null)
        {
            targetPlanet.BreakdownFromPlayer(this);
        }
        RefreshData();
    }

    public void OnClickPlanetPanelCoexistButton()
    {
        if (targetPlanet != null)
        {
            // Clicks raise the investigation level by one until it reaches 2; from then on each
            // click asks the planet to coexist with this side.
            if (planetInvestigationLevelPair[targetPlanet] < 2) 
            {
                planetInvestigationLevelPair[targetPlanet]++;
            }
            else
            {
                targetPlanet.CoexistFromPlayer(this);
            }
        }
        RefreshData();
    }

    public void OnClickClosestPlanetButton()
    {
        if (selfCharacterController.closestPlanet != null)
        {
            targetPlanet = selfCharacterController.closestPlanet;
        }
        RefreshData();
    }

    public void OnClickRestartButton()
    {
        // Loads the room scene by name only on this client; the button is visible only to the
        // master client.
        SceneManager.LoadScene("RoomScene");
    }

    //-------------------------------------------RPC methods--------------------------------------------
    [PunRPC]
    public void RpcUpdateNoticeText(string receiveNoticeString)
    {
        // Writes to the local client's own controller rather than this instance, so the notice
        // shows on whichever client receives the call.
        playerPair[PhotonNetwork.LocalPlayer].noticeText.text = receiveNoticeString;
    }

    [PunRPC]
    public void RpcPlayerChange(Hashtable changedProps)
    {
        // Only the "SelfPlayer" and "metalCount" keys are read; a missing key keeps the current
        // value.
        selfPlayer = changedProps.ContainsKey("SelfPlayer") ? changedProps["SelfPlayer"] : selfPlayer;
        metalCount = changedProps.ContainsKey("metalCount") ? (int)changedProps["metalCount"] : metalCount;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            // Sends only the RGB of the color as a Vector3; the receiving side reads the values
            // back in this same order: color, metal, gas, nuclear.
            stream.SendNext(new Vector3(powerColor.r, powerColor.g, powerColor.b));
            stream.SendNext(metalCount);
            stream.SendNext(gasCount);
            stream.SendNext(nuclearCount);
        }
        else
        {
            Vector3 colorVector3 = (Vector3)stream.ReceiveNext();
            metalCount = (int)stream.ReceiveNext();
            gasCount = (int)stream.ReceiveNext();
            nuclearCount = (int)stream.ReceiveNext();

            // The Color(r, g, b) constructor sets alpha to 1, so received colors are always
            // opaque.
            Color receiveColor = new Color(colorVector3.x, colorVector3.y, colorVector3.z);
            if (powerColor != receiveColor)
            {
                powerColor = receiveColor;
            }
        }
    }
}
