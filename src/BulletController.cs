/*
 * Moves a networked projectile and applies its damage to other players' characters. Only the
 * owning client pushes the rigidbody, schedules destruction after existTime seconds and reports
 * hits. Every client tints bullets whose owner is not the local player. selfPlayer is written and
 * read in OnPhotonSerializeView. Damage is sent through Tool.RpcUploadInfo as the target's new hp
 * under the "Hp" key.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletController : MonoBehaviourPunCallbacks
{

    public float existTime;
    public float timer;
    public float speed;
    public float damage;
    public Vector3 attackVector;
    public object selfPlayer;
    // Start is called before the first frame update
    void Start()
    {
        InitBullet();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void InitBullet()
    {
        // The tint marks bullets that belong to someone other than the local player.
        if(selfPlayer != PhotonNetwork.LocalPlayer)
        {
            GetComponent<SpriteRenderer>().color = new Vector4(255, 0, 0, 255);
        }
       
        if (!photonView.IsMine)
            return;

        // One AddForce at start gives the whole push; Update adds nothing afterwards.
        transform.GetComponent<Rigidbody2D>().AddForce(attackVector * speed);
        StartCoroutine(DestroyDelay(existTime));
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (!photonView.IsMine)
            return;

        // Hits on a character with the same selfPlayer are ignored. A hit on anyone else sends hp
        // minus damage and then removes the bullet on the network.
        if (collision.gameObject.tag == "Character" && collision.gameObject.GetComponent<CharacterController>().selfPlayer != selfPlayer)
        {
            Tool.RpcUploadInfo(collision.gameObject.GetComponent<CharacterController>().photonView, "RpcCharacterChange", "Hp", collision.gameObject.GetComponent<CharacterController>().hp - damage);
            PhotonNetwork.Destroy(this.gameObject);
        }
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!photonView.IsMine)
            return;

        // A trigger overlap deals the same damage but does not destroy the bullet, so it keeps
        // hitting until DestroyDelay removes it.
        if (collision.gameObject.tag == "Character" && !collision.gameObject.GetComponent<CharacterController>().selfPlayer.Equals(selfPlayer))
        {
            Tool.RpcUploadInfo(collision.gameObject.GetComponent<CharacterController>().photonView, "RpcCharacterChange", "Hp", collision.gameObject.GetComponent<CharacterController>().hp - damage);
           
        }
    }
    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(selfPlayer);
        }
        else
        {
            selfPlayer = stream.ReceiveNext();
        }
    }
    IEnumerator DestroyDelay(float time)
    {
        // The timer starts in InitBullet, which only the owner reaches, so only the owner destroys
        // the bullet.
        yield return new WaitForSeconds(time);
        PhotonNetwork.Destroy(this.gameObject);
    }
}
