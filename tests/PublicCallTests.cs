/*
 * Calls shared helpers directly: byte serialization of a vector, building a hash from alternating
 * keys and values, finding a player by name and finding the closest object. It also sets a field
 * through an RPC, opens a MySQL connection, tests rect transform overlap and swaps canvas sort
 * orders.
 */
using System.Data;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class PublicCallTests : HostTest
{
    [Fact]
    public void SerializableCalls()
    {
        var bytes = Serializable.ObjectToByteArray(new SerVector3(new Vector3(1, 2, 3)));
        Vector3 back = (SerVector3)Serializable.ByteArrayToObject(bytes);
        Assert.Equal(new Vector3(1, 2, 3), back);

        // Items alternate key then value, so four items give two entries: a to 1 and b to 2.
        var hash = Serializable.WrapToHash(new object[] { "a", 1, "b", 2 });
        Assert.Equal(2, hash["b"]);
        Assert.Equal(2, hash.Count);

        Run("room room carol");
        PhotonNetwork.JoinRoom("room");
        // The name is matched after trimming its spaces, and an unknown name gives null.
        Assert.Equal("carol", " carol ".GetPlayerByName().NickName);
        Assert.Null("dave".GetPlayerByName());
    }

    [Fact]
    public void ToolCalls()
    {
        GameObject self = new GameObject("self"), a = new GameObject("a"), b = new GameObject("b");
        a.transform.position = new Vector3(3, 0);
        b.transform.position = new Vector3(0, -2);
        // b lies 2 from self and a lies 3, so b is closest.
        Assert.Same(b, Tool.ClosestObject(self, a, b));

        var player = new GameObject("player", typeof(PhotonView), typeof(PlayerController));
        // The call names a field of the player, here metalCount, and sets it to 7.
        Tool.RpcUploadInfo(player.GetComponent<PhotonView>(), "RpcPlayerChange", "metalCount", 7);
        Assert.Equal(7, player.GetComponent<PlayerController>().metalCount);

        using (var connection = Tool.CreateMysqlConnection())
        {
            connection.Open();
            Assert.Equal(ConnectionState.Open, connection.State);
        }

        GameObject r1 = new GameObject("r1", typeof(RectTransform), typeof(Canvas)), r2 = new GameObject("r2", typeof(RectTransform), typeof(Canvas));
        r2.transform.position = new Vector3(90, 90);
        Assert.True(Tool.IsRectTransformOverlap(r1, r2));
        r2.transform.position = new Vector3(110, 0);
        Assert.False(Tool.IsRectTransformOverlap(r1, r2));

        r2.GetComponent<Canvas>().sortingOrder = 5;
        // The exchange swaps the two canvases' sort orders, 0 and 5.
        Tool.CanvasSortOrderExchange(r1, r2);
        Assert.Equal(5, r1.GetComponent<Canvas>().sortingOrder);
        Assert.Equal(0, r2.GetComponent<Canvas>().sortingOrder);
    }
}
