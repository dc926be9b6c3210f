/*
 * Converts objects to and from byte arrays with BinaryFormatter, builds Photon hashtables from
 * alternating key/value arrays, and finds players by nickname. SerVector3 holds a vector's three
 * floats and converts to and from Vector3 implicitly.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.IO;
using ExitGames.Client.Photon;
using Photon.Realtime;
using Photon.Pun;

public static class Serializable
{
    // serialize : pojo -> byte[]
    public static byte[] ObjectToByteArray(System.Object obj)
    {
        BinaryFormatter bf = new BinaryFormatter();
        using (var ms = new MemoryStream())
        {
            bf.Serialize(ms, obj);
            return ms.ToArray();
        }
    }

    //deserialize : byte[] -> pojo
    public static System.Object ByteArrayToObject(byte[] arrBytes)
    {
        using (var memStream = new MemoryStream())
        {
            var binForm = new BinaryFormatter();
            // The bytes are written into the stream and then rewound to the start, because
            // Deserialize reads from the current position.
            memStream.Write(arrBytes, 0, arrBytes.Length);
            memStream.Seek(0, SeekOrigin.Begin);
            var obj = binForm.Deserialize(memStream);
            return obj;
        }
    }

    // hashtable
    public static Hashtable WrapToHash(object[] key_value_array)
    {
        ExitGames.Client.Photon.Hashtable tb = new Hashtable();
        // Entries are read in key/value pairs; an odd-length array runs out of range when reading
        // the value for its last key.
        for (int i = 0; i < key_value_array.Length; i += 2)
        {
            tb.Add(key_value_array[i], key_value_array[i + 1]);
        }
        return tb;
    }

    /// <summary>
    /// Extension method on string; leading and trailing whitespace on both names is ignored, the
    /// first match wins, and null is returned when no player matches.
    /// </summary>
    public static Player GetPlayerByName(this string _nickName)
    {

        foreach (Player p in PhotonNetwork.PlayerList)
        {
            if (p.NickName.Trim() == _nickName.Trim()) return p;
        }

        return null;
    }
}

[System.Serializable]
public class SerVector3
{
    public float x, y, z;
    public SerVector3(Vector3 value)
    {
        this.x = value.x;
        this.y = value.y;
        this.z = value.z;
    }

    public static implicit operator Vector3(SerVector3 value)
    {
        return new Vector3(value.x, value.y, value.z);
    }

    public static implicit operator SerVector3(Vector3 value)
    {
        return new SerVector3(value);
    }
}
