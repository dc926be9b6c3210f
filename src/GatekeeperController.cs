/*
 * A gate character whose camera a player can pan within cameraRange of it. When its hp reaches
 * zero on the owning client, it opens. While it is open, characters in its warning range are
 * recorded. After a ten-second countdown, the recorded owners are announced as winners, networked
 * players get a score written to the user table, and this client loads RoomScene. The static
 * instance holds the most recently awakened gate; GameSceneManager checks it to decide whether a
 * gate must be spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MySql.Data.MySqlClient;
using Photon;
using Photon.Pun;

public class GatekeeperController : CharacterController
{
    public static GatekeeperController instance;

    public List<object> closePlayerList = new List<object>();
    public float cameraRange;
    public float repairGateInterval;
    float nextRepairGateTime;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        if (!photonView.IsMine)
            return;

        // An orthographic size is half the visible height, so the view spans cameraRange above and
        // below its centre.
        characterCamera.orthographicSize = cameraRange;
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        // Only the owner pans, and only once base Start has set selfPlayerController.
        if (!photonView.IsMine|| selfPlayerController == null)
            return;

        ExecuteAction();

    }


    public void ExecuteAction()
    {
        Vector3 moveVector = selfPlayerController.inputVector * speed * Time.deltaTime;
        // The camera's own z is kept so the clamp below works in the x-y plane only.
        Vector3 targetPosition = new Vector3(transform.position.x, transform.position.y, characterCamera.transform.position.z);
        Vector3 originalPosition = characterCamera.transform.position + moveVector;
        // Joystick input moves the camera, which is held within a circle of radius cameraRange
        // around the gate. With range 10, a camera 12 units away is pulled back to 10 along the
        // same direction.
        characterCamera.transform.position = targetPosition + Vector3.ClampMagnitude(originalPosition - targetPosition, cameraRange);
    }


    public override void OnWarningRangeTriggerStay(Collider2D collision)
    {
        if (!photonView.IsMine)
            return;

        // Owners are recorded only while the gate is open, and each owner only once.
        if (collision.tag == "Character" && characterAnimator.GetBool("Is_open") && !closePlayerList.Contains(collision.GetComponent<CharacterController>().selfPlayer))
        {
            closePlayerList.Add(collision.GetComponent<CharacterController>().selfPlayer);
        }
    }

    public override void OnTriggerStay2D(Collider2D collision)
    {
        if (!photonView.IsMine)
            return;

        // Any trigger overlap checks whether the gate should open; hp itself is lowered through
        // RpcCharacterChange.
        UpdateGateAttribute();
    }

    public void UpdateGateAttribute()
    {
        if (!photonView.IsMine)
            return;

        // The "Is_open" flag guards the opening, so the countdown coroutine starts once.
        if (!characterAnimator.GetBool("Is_open"))
        {
            if (hp <= 0)
            {
                isControl = false;
                characterAnimator.SetBool("Is_open", true);
                StartCoroutine(CloseGateCountdown());
            }
        }
    }

    IEnumerator CloseGateCountdown()
    {
        // Counts from 10 down to 0: eleven notices, one second apart, sent to all clients.
        for (int i = 10; i >= 0; i--)
        {
            selfPlayerController.photonView.RPC("RpcUpdateNoticeText", RpcTarget.All, "宇宙橋將於" + i.ToString() + "秒後關閉");
            yield return new WaitForSeconds(1);

        }

        string text = "獲勝者:\n";
        foreach (object player in closePlayerList)
        {
            // Networked players are labelled with their nickname; other entries use ToString.
            text += (player is Photon.Realtime.Player) ? "玩家:" + ((Photon.Realtime.Player)player).NickName + "\n" : "電腦:" + player?.ToString() + "\n";
        }
        selfPlayerController.photonView.RPC("RpcUpdateNoticeText", RpcTarget.All, text);

        yield return new WaitForSeconds(3);
        GameOverAccessDatabase();
    }

    public void GameOverAccessDatabase()
    {
        foreach (object player in closePlayerList)
        {
            if (!(player is Photon.Realtime.Player))
                continue;

            MySqlConnection connection = Tool.CreateMysqlConnection();
            connection.Open();
            // Shifts the five recent-score columns down by one, drops the oldest, and stores the
            // new score first.
            MySqlCommand sqlCommand = new MySqlCommand("update user set recentScore5 = recentScore4, recentScore4 = recentScore3, recentScore3 = recentScore2, recentScore2 = recentScore1, recentScore1 = @score where account = @account", connection);
            // The score is 20 divided by the whole list count in integer division, so 3 entries,
            // AI included, give 6 each.
            sqlCommand.Parameters.AddWithValue("score", 20 / closePlayerList.Count);
            sqlCommand.Parameters.AddWithValue("account", ((Photon.Realtime.Player)player).NickName);
            sqlCommand.ExecuteNonQuery();
            connection.Close();
        }

        // A plain SceneManager load, so only this client changes scene here.
        SceneManager.LoadScene("RoomScene");
    }
}
