/*
 * Runs the login screen, which checks or creates accounts in a MySQL user table before connecting
 * to Photon. A matching login sets the Photon nickname to the account and calls
 * ConnectUsingSettings. The two test buttons do the same with a generated or fixed nickname and
 * turn on testSwitch. Once Photon reports the master connection, a coroutine joins the lobby and
 * then either loads LobbyScene or, in test mode, joins or creates room "Test" and loads RoomScene.
 * Login and register both send HashPassword's output, so they must hash the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using MySql.Data.MySqlClient;
public class StartSceneManager : MonoBehaviourPunCallbacks
{
    public TMP_InputField playerAccountInputField, playerPasswordInputField;
    public TextMeshProUGUI actionTipsText;
    public bool testSwitch;
    public MySqlConnection mysql;
    public override void OnConnectedToMaster()
    {
        StartCoroutine(LoadRoomSceneAndLobbyScene());
    }
    IEnumerator LoadRoomSceneAndLobbyScene()
    {
        // Each step waits a fixed second rather than waiting for a Photon callback.
        yield return new WaitForSeconds(1f);
        PhotonNetwork.JoinLobby();
        if (testSwitch)
        {
            yield return new WaitForSeconds(1f);
            // Uses default room options, so every tester lands in the same "Test" room.
            PhotonNetwork.JoinOrCreateRoom("Test", new RoomOptions(), null);
            yield return new WaitForSeconds(1f);
            PhotonNetwork.LoadLevel("RoomScene");
        }
        else
        {
            PhotonNetwork.LoadLevel("LobbyScene");
        }

    }
    public void OnClickLogin()
    {
        try
        {
            MySqlConnection mysql = Tool.CreateMysqlConnection();
            mysql.Open();
            // Login succeeds when any row matches both the account and the hash; only the first
            // row is read.
            MySqlCommand mysqlcmd = new MySqlCommand("select*from user where account=@account and password=@password", mysql);
            //訊息放在資料庫中要用到parameter
            mysqlcmd.Parameters.AddWithValue("account", playerAccountInputField.text);
            mysqlcmd.Parameters.AddWithValue("password", HashPassword(playerAccountInputField.text, playerPasswordInputField.text));
            MySqlDataReader dr = mysqlcmd.ExecuteReader();
            if (dr.Read())
            {
                PhotonNetwork.LocalPlayer.NickName = playerAccountInputField.text;
                PhotonNetwork.ConnectUsingSettings();
            }
            else
            {
                // A wrong account and a wrong password give the same message.
                actionTipsText.text = "Account or password is incorrect!";
            }
            mysql.Close();
        }
        catch (MySqlException)
        {            
            actionTipsText.text = "無法連結資料庫!";
        }        
    }
    public void OnClickRegister()
    {
        // Only registration rejects empty fields; login sends them to the query as they are.
        if (playerAccountInputField.text == "" || playerPasswordInputField.text == "")
        {
            actionTipsText.text = "Account or password cannot be empty!";
            return;
        }
        try
        {
            using MySqlConnection mysql = Tool.CreateMysqlConnection();
            mysql.Open();
            // New accounts start with all five recent score columns set to 0.
            MySqlCommand mysqlcmd = new MySqlCommand("insert into user set account=@account, password=@password, recentScore1=0,recentScore2=0,recentScore3=0,recentScore4=0,recentScore5=0", mysql);
            mysqlcmd.Parameters.AddWithValue("account", playerAccountInputField.text);
            mysqlcmd.Parameters.AddWithValue("password", HashPassword(playerAccountInputField.text, playerPasswordInputField.text));
            mysqlcmd.ExecuteNonQuery();
            actionTipsText.text = "sucess to create account:" + playerAccountInputField.text;
            mysql.Close();
        }
        catch (MySqlException)
        {           
            actionTipsText.text = "無法連結資料庫!";
        }
       

    }
    static string HashPassword(string account, string password)
    {
        //資料庫只存密碼的雜湊(以帳號加鹽), 同 db/schema.sql 的 SHA2(CONCAT(account, password), 256)
        byte[] hash = System.Security.Cryptography.SHA256.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(account + password));
        // BitConverter gives uppercase pairs joined by dashes; removing the dashes and lowering
        // the case gives 64 lowercase hex characters.
        return System.BitConverter.ToString(hash).Replace("-", "").ToLower();
    }
    public void OnClickJoinTestAsMothership()
    {
        testSwitch = true;
        // Integer Range excludes its upper bound, so the suffix is a four-digit number from 1000
        // to 9999.
        PhotonNetwork.LocalPlayer.NickName = "Player:" + Random.Range(1000, 10000).ToString();

        PhotonNetwork.ConnectUsingSettings();
    }
    public void OnClickJoinTestAsGatekeeper()
    {
        testSwitch = true;
        // Every tester who uses this button gets the same nickname.
        PhotonNetwork.LocalPlayer.NickName = "Gatekeeper";
        PhotonNetwork.ConnectUsingSettings();
    }
}
