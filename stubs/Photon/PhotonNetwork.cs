// Stands in for Photon PUN classic's PhotonNetwork, PhotonPlayer, PhotonTargets and [PunRPC]: a plain
// single-client cloud. Connecting succeeds; a random join fails while no room is open; creating a room
// makes this client the master. The other player is played by the host or a test (OpenRoomByOtherPlayer,
// JoinOtherPlayer, OtherPlayerLeaves, DeliverRPC, SentRPCs). Callbacks reach every active Photon.PunBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum PhotonTargets { Others = 1, OthersBuffered = 4 }

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute
{
}

public class PhotonPlayer
{
    public int ID { get; internal set; }

    internal PhotonPlayer(int id)
    {
        ID = id;
    }
}

/// <summary>An RPC this client sent (stand-in record for tests).</summary>
public class SentRpc
{
    public string method;
    public object[] args;
}

public static class PhotonNetwork
{
    static PhotonPlayer openRoomOwner;   // the other player whose room is open for JoinRandomRoom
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
        player.ID = -1;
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

    // ---- host/test-facing: the other player ----

    /// <summary>Another player has opened a room: the next JoinRandomRoom joins it, this client not being master.</summary>
    public static void OpenRoomByOtherPlayer(string nickName)
    {
        openRoomOwner = new PhotonPlayer(1);
    }

    /// <summary>Another player joins the room this client is in: OnPhotonPlayerConnected.</summary>
    public static PhotonPlayer JoinOtherPlayer(string nickName)
    {
        if (!inRoom) throw new InvalidOperationException("JoinOtherPlayer: this client is in no room");
        PhotonPlayer joined = new PhotonPlayer(player.ID == 1 ? 2 : 1);
        Raise(b => b.OnPhotonPlayerConnected(joined));
        return joined;
    }

    /// <summary>The other player leaves the room; this client becomes master: OnPhotonPlayerDisconnected.</summary>
    public static void OtherPlayerLeaves()
    {
        isMasterClient = true;
        Raise(b => b.OnPhotonPlayerDisconnected(new PhotonPlayer(player.ID == 1 ? 2 : 1)));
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
        player = new PhotonPlayer(-1);
        openRoomOwner = null;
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
