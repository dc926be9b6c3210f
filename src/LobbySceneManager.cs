/*
 * Runs the lobby. It shows the player's summed recent score from the database, creates or joins a
 * named room, and rebuilds a button list of rooms whenever Photon sends a room list. Joining a
 * room loads RoomScene through PhotonNetwork.LoadLevel.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using MySql.Data.MySqlClient;

public class LobbySceneManager : MonoBehaviourPunCallbacks
{
    public TMP_InputField inputRoomName;
    public GameObject roomListTop;
    public GameObject roomButton;
    public float roomButtonDistance;

    public List<RoomInfo> roomList;

    public TextMeshProUGUI score;

    // Start is called before the first frame update
    void Start()
    {
        // Without a Photon connection there is no nickname to look up and no lobby, so the client
        // goes back to the start scene.
        if(!PhotonNetwork.IsConnected)
        {
            PhotonNetwork.LoadLevel("StartScene");
            return;
        }

        try
        {
            MySqlConnection connection = Tool.CreateMysqlConnection();
            connection.Open();
            // Adds up the five recent scores for the account named by the Photon nickname.
            MySqlCommand sqlCommand = new MySqlCommand("select sum(recentScore1+recentScore2+recentScore3+recentScore4+recentScore5) as recentScore from user where account=@account", connection);
            sqlCommand.Parameters.AddWithValue("account", PhotonNetwork.LocalPlayer.NickName);
            MySqlDataReader reader = sqlCommand.ExecuteReader();
            reader.Read();
            score.text = reader["recentScore"].ToString();
            connection.Close();
        }
        catch (MySqlException)
        {
            // A database error only changes the label; the rest of the lobby still works.
            score.text = "無法連結資料庫!";
        }



    }

    public void OnClickCreateRoom()
    {
        PhotonNetwork.CreateRoom(inputRoomName.text);
    }

    public void OnClickJoinRoom(string roomName)
    {
        PhotonNetwork.JoinRoom(roomName);
    }

    public void OnClickRefresh()
    {
        UpdateLobbyInfo();
    }

    public void UpdateLobbyInfo()
    {
        // Old buttons are found by the "room" tag, so the button prefab needs that tag or each
        // refresh adds more buttons.
        foreach (GameObject gameObject in GameObject.FindGameObjectsWithTag("room"))
        {
            Destroy(gameObject);
        }

        // Buttons are placed by list index, so skipped empty rooms leave gaps: room i sits i *
        // roomButtonDistance below the top.
        for (int i = 0; i < roomList.Count; i++)
        {

            if (roomList[i].PlayerCount > 0)
            {
                GameObject roomObject = Instantiate(roomButton, roomListTop.transform);
                roomObject.transform.localPosition += new Vector3(0, -i * roomButtonDistance, 0);
                roomObject.name = roomList[i].Name;
                roomObject.transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text = roomObject.name;
                // The lambda captures roomObject, which is declared inside the loop, so each
                // button joins its own room.
                roomObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { OnClickJoinRoom(roomObject.name); });
            }

        }
    }
    #region  PunCallbacks

    public override void OnConnectedToMaster()
    {
    }

    public override void OnJoinedLobby()
    {
    }

    public override void OnJoinedRoom()
    {
        PhotonNetwork.LoadLevel("RoomScene");
    }

    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        // Photon's list is kept as given so that a manual refresh can redraw it.
        this.roomList = roomList;
        UpdateLobbyInfo();
    }

    #endregion
}
