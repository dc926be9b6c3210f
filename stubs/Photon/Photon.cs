// Stand-in for Photon PUN 2: one local client, with the room server kept in this process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }
}

namespace Photon.Realtime
{
    public class Player
    {
        public string NickName = "";
        public bool IsLocal => this == Pun.PhotonNetwork.LocalPlayer;
        public bool IsMasterClient => Pun.PhotonNetwork.CurrentRoom?.Players.FirstOrDefault() == this;
    }

    public class RoomInfo
    {
        public string Name;
        /// <summary>
        /// Fixed at 0 in this stub, whereas PUN's RoomInfo.PlayerCount reports the room's players;
        /// Room overrides it with its list's count.
        /// </summary>
        public virtual int PlayerCount => 0;
    }

    public class Room : RoomInfo
    {
        public List<Player> Players = new List<Player>();
        public override int PlayerCount => Players.Count;
    }

    public class RoomOptions { }
    public class TypedLobby { }
}

namespace Photon.Pun
{
    public enum RpcTarget { All }

    [AttributeUsage(AttributeTargets.Method)] public class PunRPC : Attribute { }

    public interface IPunObservable { void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info); }

    // With one client no view is sent to another, so nothing is ever written or read.
    public class PhotonStream
    {
        readonly Queue<object> data = new Queue<object>();
        public bool IsWriting;
        public void SendNext(object value) => data.Enqueue(value);
        public object ReceiveNext() => data.Dequeue();
    }

    public struct PhotonMessageInfo { }

    public class PhotonView : MonoBehaviour
    {
        public Player Owner;
        public bool IsMine => Owner == null ? PhotonNetwork.IsMasterClient : Owner.IsLocal;

        // Runs at once, here, on each script of this object with a [PunRPC] method of that name.
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = Engine.Method(script.GetType(), methodName);
                if (method != null && method.IsDefined(typeof(PunRPC), true)) Engine.Call(script, method, parameters);
            }
        }
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public PhotonView photonView => GetComponentInParent<PhotonView>();
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
    }

    public static class PhotonNetwork
    {
        // The server's rooms; the host's room command adds rooms with other players as other clients would.
        public static List<Room> Rooms = new List<Room>();
        public static Player LocalPlayer = new Player();
        public static Room CurrentRoom;
        public static bool IsConnected, InLobby;

        public static Player[] PlayerList => CurrentRoom?.Players.ToArray() ?? new Player[0];
        public static bool IsMasterClient => LocalPlayer.IsMasterClient;

        public static void Reset()
        {
            Rooms.Clear();
            LocalPlayer = new Player();
            CurrentRoom = null;
            IsConnected = InLobby = false;
        }

        // Each callback reaches every live callback object on the next frame.
        static void Callback(Action<MonoBehaviourPunCallbacks> call)
        {
            Engine.NextFrame(() =>
            {
                foreach (MonoBehaviourPunCallbacks target in UnityEngine.Object.FindObjectsOfType<MonoBehaviourPunCallbacks>())
                {
                    if (target.isActiveAndEnabled) Engine.Run(() => call(target));
                }
            });
        }

        public static void ConnectUsingSettings()
        {
            IsConnected = true;
            Callback(c => c.OnConnectedToMaster());
        }

        public static void JoinLobby()
        {
            InLobby = true;
            Callback(c => c.OnJoinedLobby());
            RoomListChanged();
        }

        static void RoomListChanged()
        {
            List<RoomInfo> list = Rooms.Cast<RoomInfo>().ToList();
            if (InLobby) Callback(c => c.OnRoomListUpdate(list));
        }

        public static Room AddRoom(string name, params Player[] players)
        {
            var room = new Room { Name = name, Players = players.ToList() };
            Rooms.Add(room);
            RoomListChanged();
            return room;
        }

        // A name that is taken creates nothing; the client leaves the lobby before its room is listed.
        public static void CreateRoom(string roomName)
        {
            if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
            // A taken name just returns here, whereas PUN reports it through OnCreateRoomFailed.
            if (Rooms.Any(r => r.Name == roomName)) return;
            InLobby = false;
            Join(AddRoom(roomName));
        }

        public static void JoinRoom(string roomName)
        {
            Room room = Rooms.FirstOrDefault(r => r.Name == roomName);
            // An unknown room does nothing here, whereas PUN calls OnJoinRoomFailed.
            if (room != null) Join(room);
        }

        public static void JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            if (Rooms.Any(r => r.Name == roomName)) JoinRoom(roomName);
            else CreateRoom(roomName);
        }

        static void Join(Room room)
        {
            CurrentRoom?.Players.Remove(LocalPlayer);
            room.Players.Add(LocalPlayer);
            CurrentRoom = room;
            InLobby = false;
            Callback(c => c.OnJoinedRoom());
        }

        public static void LoadLevel(string levelName) => UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabName), position, rotation);
            foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true)) view.Owner = LocalPlayer;
            return go;
        }

        /// <summary>
        /// Destroys only the local object. PUN's Destroy also removes it on the other clients and
        /// logs an error for objects this client may not destroy.
        /// </summary>
        public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);
    }
}
