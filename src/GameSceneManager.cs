/*
 * Sets up a match scene. It returns to the lobby when no room is joined, resets the static player
 * counters, builds walls around the play rectangle and spawns each client's own player.
 * SpawnCharacter walks the room's player list one second per entry and spawns only on the local
 * client's turn, so clients create their players at staggered times. After the walk, only the
 * master client scatters planets and creates a gate if none exists. Spawn points are random within
 * the rectangle from startBoundary to endBoundary, and the walls treat startBoundary as the
 * lower-left corner.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MySql.Data.MySqlClient;

public class GameSceneManager : MonoBehaviourPunCallbacks
{
    public GameObject startBoundary;
    public GameObject endBoundary;
    public GameObject boundaryObject;
    public float planetSpawnDensity;

    private void Awake()
    {
        // Without a room there are no Photon players to spawn, so the scene is left before any
        // setup runs.
        if(PhotonNetwork.CurrentRoom == null)
        {
            SceneManager.LoadScene("LobbyScene");
            return;
        }

        // These statics outlive scene loads, so the player table and counters are reset for the
        // new match.
        PlayerController.playerPair.Clear();
        PlayerController.playerAmount = 0;
        PlayerController.aiAmount = 0;

        // StartCoroutine runs the body up to its first yield at once, so a local player listed
        // first is spawned before InitMap builds the walls.
        StartCoroutine(SpawnCharacter());
        InitMap();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void InitMap()
    {
        Vector3 boundaryLocalScale = boundaryObject.transform.localScale;
        // This corner-to-corner vector gives the play area's width in x and height in y.
        Vector3 boundaryVector = endBoundary.transform.position - startBoundary.transform.position;
        // Walls sit one wall thickness outside the area; the bottom wall starts one thickness left
        // of and below the start corner.
        GameObject bottomBoundary = Instantiate(boundaryObject, new Vector3(startBoundary.transform.position.x - boundaryLocalScale.x, startBoundary.transform.position.y - boundaryLocalScale.y, 0), Quaternion.identity);
        GameObject topBoundary = Instantiate(boundaryObject, new Vector3(startBoundary.transform.position.x - boundaryLocalScale.x, endBoundary.transform.position.y, 0), Quaternion.identity);
        // The left wall starts at the same point as the bottom wall and differs only in being
        // stretched vertically.
        GameObject leftBoundary = Instantiate(boundaryObject, new Vector3(startBoundary.transform.position.x - boundaryLocalScale.x, startBoundary.transform.position.y - boundaryLocalScale.y, 0), Quaternion.identity);
        GameObject rightBoundary = Instantiate(boundaryObject, new Vector3(startBoundary.transform.position.x + boundaryVector.x, startBoundary.transform.position.y, 0), Quaternion.identity);

        // Example: an area width of 100 with wall scale x of 2 gives horizontal walls 104 long,
        // which covers both corners.
        bottomBoundary.transform.localScale = new Vector3(boundaryVector.x + 2 * boundaryLocalScale.x, boundaryLocalScale.y, 1);
        topBoundary.transform.localScale = new Vector3(boundaryVector.x + 2 * boundaryLocalScale.x, boundaryLocalScale.y, 1);
        leftBoundary.transform.localScale = new Vector3(boundaryLocalScale.x, boundaryVector.y + boundaryLocalScale.y, 1);
        rightBoundary.transform.localScale = new Vector3(boundaryLocalScale.x, boundaryVector.y + boundaryLocalScale.y, 1);

        bottomBoundary.name = "bottomBoundary";
        topBoundary.name = "topBoundary";
        leftBoundary.name = "leftBoundary";
        rightBoundary.name = "rightBoundary";
    }
    public void InitPlanet()
    {
        // The planet count grows with the diagonal length: a diagonal of 200 at density 0.5 gives
        // 100.
        int planetAmount = (int)((endBoundary.transform.position - startBoundary.transform.position).magnitude * planetSpawnDensity);

        // Starting at 1 makes IDs begin at 1, so a planetAmount of 100 yields 99 planets.
        for (int i = 1; i < planetAmount; i++)
        {
            float x = UnityEngine.Random.Range(startBoundary.transform.position.x, endBoundary.transform.position.x);
            float y = UnityEngine.Random.Range(startBoundary.transform.position.y, endBoundary.transform.position.y);
            PlanetController planetController;
            // Range(0, 10) returns 0 to 9, so about 8 spawns in 10 are ordinary planets and the
            // rest are neutron stars.
            if (UnityEngine.Random.Range(0, 10) < 8)
            {
                planetController = PhotonNetwork.Instantiate("Planet", new Vector3(x, y, 0), Quaternion.identity, 0).GetComponent<PlanetController>();
            }
            else
            {
                planetController = PhotonNetwork.Instantiate("NeutronStar", new Vector3(x, y, 0), Quaternion.identity, 0).GetComponent<PlanetController>();
            }
            planetController.planetID = i;
        }
    }

    public void SpawnPlayer()
    {
        // A player nicknamed "Gatekeeper" takes the gate role only while this client has no gate
        // instance; everyone else gets a mothership.
        if (PhotonNetwork.LocalPlayer.NickName != "Gatekeeper" || GatekeeperController.instance != null)
        {
            float spawnX, spawnY;
            spawnX = UnityEngine.Random.Range(startBoundary.transform.position.x, endBoundary.transform.position.x);
            spawnY = UnityEngine.Random.Range(startBoundary.transform.position.y, endBoundary.transform.position.y);
            // The player object is created at the origin and only its character child is moved to
            // the random point.
            PlayerController playerController = PhotonNetwork.Instantiate("PlayerMothership", Vector3.zero, Quaternion.identity, 0).GetComponent<PlayerController>();

            playerController.selfCharacterController.transform.position = new Vector3(spawnX, spawnY, 0);
            // The owner is sent to both the player and character objects so that every client keys
            // them by this Photon player.
            Tool.RpcUploadInfo(playerController.photonView, "RpcPlayerChange", "SelfPlayer", PhotonNetwork.LocalPlayer);
            Tool.RpcUploadInfo(playerController.selfCharacterController.photonView, "RpcCharacterChange", "SelfPlayer", PhotonNetwork.LocalPlayer);
            // A home planet is created under the character, given this player with 1000 power, and
            // tied to the player through CoexistFromPlayer.
            PlanetController bornPlanetController = PhotonNetwork.Instantiate("Planet", playerController.selfCharacterController.transform.position, Quaternion.identity, 0).GetComponent<PlanetController>();
            bornPlanetController.ownerPowerNumber.Add(PhotonNetwork.LocalPlayer, 1000);
            Tool.RpcUploadInfo(bornPlanetController.photonView, "RpcPlanetPropertiesChange", "ownerPlayer", PhotonNetwork.LocalPlayer);
            bornPlanetController.CoexistFromPlayer(playerController);
        }
        else
        {
            float spawnX, spawnY;
            spawnX = (startBoundary.transform.position.x + endBoundary.transform.position.x) / 2;
            spawnY = (startBoundary.transform.position.y + endBoundary.transform.position.y) / 2;
            PlayerController playerController = PhotonNetwork.Instantiate("PlayerGate", Vector3.zero, Quaternion.identity, 0).GetComponent<PlayerController>();
            GatekeeperController gatekeeperController = playerController.GetComponentInChildren<GatekeeperController>();
            gatekeeperController.transform.position = new Vector3(spawnX, spawnY, 0);
            Tool.RpcUploadInfo(playerController.photonView, "RpcPlayerChange", "SelfPlayer", PhotonNetwork.LocalPlayer);
            Tool.RpcUploadInfo(playerController.selfCharacterController.photonView, "RpcCharacterChange", "SelfPlayer", PhotonNetwork.LocalPlayer);
            for (int i = 0; i < 3; i++)
            {
                // Three planets are placed at random offsets within cameraRange of the world
                // origin.
                Vector2 pos = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(0, gatekeeperController.cameraRange);

                PhotonNetwork.Instantiate("Planet", new Vector3(pos.x, pos.y, 0), Quaternion.identity, 0);
            }
        }


    }

    public void SpawnGate()
    {
        // The master creates an AI-run gate only when no gate exists after all players have
        // spawned.
        if (GatekeeperController.instance == null)
        {
            float spawnX, spawnY;

            spawnX = (startBoundary.transform.position.x + endBoundary.transform.position.x) / 2;
            spawnY = (startBoundary.transform.position.y + endBoundary.transform.position.y) / 2;

            PlayerController playerController = PhotonNetwork.Instantiate("PlayerGate", Vector3.zero, Quaternion.identity, 0).GetComponent<PlayerController>();
            GatekeeperController gatekeeperController = playerController.GetComponentInChildren<GatekeeperController>();
            gatekeeperController.transform.position = new Vector3(spawnX, spawnY, 0);

            // The AI owner is the string "AIplayer:" plus the current aiAmount, for example
            // "AIplayer:0"; CharacterController shows this string as the name.
            Tool.RpcUploadInfo(playerController.photonView, "RpcPlayerChange", "SelfPlayer", "AIplayer:" + PlayerController.aiAmount.ToString());
            Tool.RpcUploadInfo(playerController.selfCharacterController.photonView, "RpcCharacterChange", "SelfPlayer", "AIplayer:" + PlayerController.aiAmount.ToString());
        }
    }
    IEnumerator SpawnCharacter()
    {
        foreach (Photon.Realtime.Player player in PhotonNetwork.PlayerList)
        {
            if (player.IsLocal)
            {
                SpawnPlayer();
            }
            // The wait follows every listed player, local or not, so the walk takes one second per
            // player.
            yield return new WaitForSeconds(1);
        }

        if (PhotonNetwork.LocalPlayer.IsMasterClient)
        {
            // Planets and the gate are created only after the staggered player spawns have
            // finished.
            InitPlanet();
            SpawnGate();
        }
    }
}
