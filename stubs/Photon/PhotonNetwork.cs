// Stands in for Photon PUN classic's PhotonNetwork, PhotonPlayer, PhotonTargets and [PunRPC]: a plain
// single-client cloud. Connecting succeeds; a random join fails while no room is open; creating a room
// makes this client the master. The other player is played by the host or a test (OpenRoomByOtherPlayer,
// JoinOtherPlayer, OtherPlayerLeaves, DeliverRPC, SentRPCs). Callbacks reach every active Photon.PunBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute
{
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; set; }

    internal PhotonPlayer(int id, string nickName)
    {
        ID = id;
        NickName = nickName;
    }
}

/// <summary>An RPC this client sent (stand-in record for tests).</summary>
public class SentRpc
{
    public PhotonView view;
    public string method;
    public PhotonTargets target;
    public object[] args;
}

public static class PhotonNetwork
{
    static PhotonPlayer openRoomOwner;   // the other player whose room is open for JoinRandomRoom
    static PhotonPlayer other;           // the other player in our room
    static int session;                  // bumped by Disconnect and reset: answers on their way are dropped
    static int lastViewId;

    static PhotonNetwork()
    {
        ResetStandIn();
        Engine.OnReset += ResetStandIn;
    }

    public static bool automaticallySyncScene { get; set; }
    public static bool isMasterClient { get; private set; }
    public static bool connected { get; private set; }
    public static bool inRoom { get; private set; }
    public static PhotonPlayer player { get; private set; }
    public static List<SentRpc> SentRPCs { get; } = new List<SentRpc>();

    public static string playerName
    {
        get { return player.NickName; }
        set { player.NickName = value; }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected) return false;
        Answer(() =>
        {
            if (connected) return;
            connected = true;
            Raise(b => b.OnConnectedToMaster());
        });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!connected || inRoom) return false;
        Answer(() =>
        {
            if (inRoom) return;
            if (openRoomOwner == null)
            {
                Raise(b => b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }));
                return;
            }
            other = openRoomOwner;
            openRoomOwner = null;
            EnterRoom(false);
        });
        return true;
    }

    public static bool CreateRoom(string roomName)
    {
        if (!connected || inRoom) return false;
        Answer(() =>
        {
            if (inRoom) return;
            other = null;
            EnterRoom(true);
        });
        return true;
    }

    static void EnterRoom(bool master)
    {
        inRoom = true;
        isMasterClient = master;
        player.ID = master ? 1 : 2;
        if (master) Raise(b => b.OnCreatedRoom());
        Raise(b => b.OnJoinedRoom());
    }

    public static bool LeaveRoom()
    {
        if (!inRoom) return false;
        inRoom = isMasterClient = false;
        other = null;
        player.ID = -1;
        NextFrame.Run(() => Raise(b => b.OnLeftRoom()));
        return true;
    }

    public static void Disconnect()
    {
        if (!connected) return;
        LeaveRoom();
        connected = false;
        session++;
        NextFrame.Run(() => Raise(b => b.OnDisconnectedFromPhoton()));
    }

    public static void LoadLevel(string name)
    {
        SceneManager.LoadScene(name);
    }

    /// <summary>Builds the prefab with the host's builder; its PhotonViews get fresh viewIDs and this player as owner.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        GameObject go = Engine.InstantiatePrefab(prefabName, position, rotation);
        if (go == null) return null;
        foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
        {
            for (Transform t = view.transform; t != null; t = t.parent)
            {
                if (t == go.transform)
                {
                    view.viewID = ++lastViewId;
                    view.ownerId = player.ID;
                    break;
                }
            }
        }
        return go;
    }

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] args)
    {
        SentRPCs.Add(new SentRpc { view = view, method = methodName, target = target, args = args });
        if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered ||
            target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer)
            DeliverRPC(view, methodName, args);
    }

    // ---- host/test-facing: the other player ----

    /// <summary>Another player has opened a room: the next JoinRandomRoom joins it, this client not being master.</summary>
    public static void OpenRoomByOtherPlayer(string nickName)
    {
        openRoomOwner = new PhotonPlayer(1, nickName);
    }

    /// <summary>Another player joins the room this client is in: OnPhotonPlayerConnected.</summary>
    public static PhotonPlayer JoinOtherPlayer(string nickName)
    {
        if (!inRoom) throw new InvalidOperationException("JoinOtherPlayer: this client is in no room");
        other = new PhotonPlayer(player.ID == 1 ? 2 : 1, nickName);
        PhotonPlayer joined = other;
        Raise(b => b.OnPhotonPlayerConnected(joined));
        return joined;
    }

    /// <summary>The other player leaves the room (this client becomes master): OnPhotonPlayerDisconnected.</summary>
    public static void OtherPlayerLeaves()
    {
        PhotonPlayer left = other;
        if (left == null) return;
        other = null;
        isMasterClient = true;
        Raise(b => b.OnPhotonPlayerDisconnected(left));
    }

    /// <summary>An RPC arrives for the view: its [PunRPC] method of that name runs on the view's GameObject.</summary>
    public static void DeliverRPC(PhotonView view, string methodName, params object[] args)
    {
        args = args ?? new object[0];
        foreach (UnityEngine.MonoBehaviour component in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            if (component.gameObject != view.gameObject) continue;
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public |
                                                              BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.IsDefined(typeof(PunRPC), false) &&
                        method.GetParameters().Length == args.Length)
                    {
                        method.Invoke(component, args);
                        return;
                    }
                }
            }
        }
        Debug.Log("PhotonView " + view.viewID + " has no [PunRPC] method " + methodName + " for " + args.Length + " arguments");
    }

    /// <summary>Fresh state for a test (also run by Engine.Reset).</summary>
    public static void ResetStandIn()
    {
        automaticallySyncScene = connected = inRoom = isMasterClient = false;
        player = new PhotonPlayer(-1, "");
        openRoomOwner = other = null;
        SentRPCs.Clear();
        session++;
        lastViewId = 1000;
    }

    static void Answer(Action action)
    {
        int asked = session;
        NextFrame.Run(() => { if (session == asked) action(); });
    }

    static void Raise(Action<Photon.PunBehaviour> callback)
    {
        foreach (Photon.PunBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>())
            if (behaviour != null) callback(behaviour);
    }
}
