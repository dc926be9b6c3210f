/*
 * Collects static helpers used across gameplay and UI. RpcUploadInfo wraps one key and value in a
 * Photon Hashtable and calls the named RPC on every client; other classes use it to push property
 * changes into their Rpc...Change methods. CreateMysqlConnection builds a connection from fixed
 * settings. IsRectTransformOverlap compares the screen rectangles of two UI elements.
 * ClosestObject and CanvasSortOrderExchange pick the nearer of two objects and swap canvas orders.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Photon.Pun;
using ExitGames.Client.Photon;
using MySql.Data.MySqlClient;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class Tool
{
    public static GameObject ClosestObject(GameObject selfObject,GameObject objectA,GameObject objectB)
    {
        // On equal distances objectB is returned.
        if ((objectA.transform.position - selfObject.transform.position).magnitude < (objectB.transform.position - selfObject.transform.position).magnitude)
        {
            return objectA;
        }
        else
        {
            return objectB;
        }
    }
    public static void RpcUploadInfo(PhotonView targetPhotonView, string targetRpcMethod,string targetKey,object value)
    {
        var hash = new Hashtable();
        hash[targetKey] = value;
        // RpcTarget.All also runs the method on the calling client; the receiver gets a Hashtable
        // with a single key.
        targetPhotonView.RPC(targetRpcMethod, RpcTarget.All, hash);
    }
    /// <summary>
    /// Returns the connection unopened; callers must Open it themselves.
    /// </summary>
    public static MySqlConnection CreateMysqlConnection()
    {
        //開始設定MySQL
        string host = "127.0.0.1";
        string port = "3306";
        string database = "user";
        string user = "root";
        string password = "password";
        //開始連結MySQL
        return new MySqlConnection("server=" + host + ";" + //伺服器
                                "port=" + port + ";" + //PORT碼
                                "database=" + database + ";" + //資料庫名稱
                                "user=" + user + ";" + //用戶名稱
                                "password=" + password + ";" +
                                "allowuservariables=true");
    }

    public static bool IsRectTransformOverlap( GameObject objectA, GameObject objectB)
    {
        RectTransform rectTransformA = objectA.GetComponent<RectTransform>();
        Vector3[] cornersA = new Vector3[4];
        rectTransformA.GetWorldCorners(cornersA);
        // A null camera treats the world corners as overlay-canvas screen points. Corner 0 is
        // bottom-left and corner 2 is top-right, so a rotated element is reduced to the box
        // between those two points.
        Vector2 minPosA = RectTransformUtility.WorldToScreenPoint(null, cornersA[0]);
        Vector2 maxPosA = RectTransformUtility.WorldToScreenPoint(null, cornersA[2]);
        Rect rectA = new Rect(minPosA, maxPosA - minPosA);

        RectTransform rectTransformB = objectB.GetComponent<RectTransform>();
        Vector3[] cornersB = new Vector3[4];
        rectTransformB.GetWorldCorners(cornersB);
        Vector2 minPosB = RectTransformUtility.WorldToScreenPoint(null, cornersB[0]);
        Vector2 maxPosB = RectTransformUtility.WorldToScreenPoint(null, cornersB[2]);
        Rect rectB = new Rect(minPosB, maxPosB - minPosB);

        return rectA.Overlaps(rectB);      
    }
    public static void CanvasSortOrderExchange(GameObject objectA,GameObject objectB)
    {
        // Both objects need a Canvas; the first order is held in a temporary so the two values
        // swap.
        int sortingOrderA = objectA.GetComponent<Canvas>().sortingOrder;
        objectA.GetComponent<Canvas>().sortingOrder = objectB.GetComponent<Canvas>().sortingOrder;
        objectB.GetComponent<Canvas>().sortingOrder = sortingOrderA;

    }
}
