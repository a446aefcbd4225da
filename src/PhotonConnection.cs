using UnityEngine;

/// <summary>
/// Online matchmaking: connects for the chosen region and stake, joins a waiting room or opens one,
/// and swaps cap, name, cap level and formation with the rival through an RPC on its own view. It
/// is made on first use and kept across scenes, so match scenes can show its notifications too.
/// </summary>
public class PhotonConnection : Photon.PunBehaviour
{
    private const string gameVersion = "1.0";

    /// <summary>
    /// Both clients make this view at run time, so it carries a fixed id that scene views leave
    /// free.
    /// </summary>
    private const int viewId = 999;

    private static PhotonConnection _instance;

    /// <summary>
    /// True from TryPlayMode until the match loads, a cancel, or a failure.
    /// </summary>
    private bool _searching;

    public static PhotonConnection Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject holder = new GameObject("PhotonConnection");
                DontDestroyOnLoad(holder);
                holder.AddComponent<PhotonView>().viewID = viewId;
                _instance = holder.AddComponent<PhotonConnection>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// mode is 2 or 3 (OnlineMode). The game version names region and mode, so only players who
    /// picked the same card meet.
    /// </summary>
    public void TryPlayMode(int mode)
    {
        _searching = true;
        PhotonNetwork.automaticallySyncScene = true;
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.JoinRandomRoom();
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings(gameVersion + "_" + (int)MultiplayerParams.Instance.GetRegion() + "_" + mode);
        }
    }

    public override void OnConnectedToMaster()
    {
        if (_searching)
        {
            PhotonNetwork.JoinRandomRoom();
        }
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        if (_searching)
        {
            PhotonNetwork.CreateRoom(null);
        }
    }

    /// <summary>
    /// The room's creator is the master and plays as P1.
    /// </summary>
    public override void OnCreatedRoom()
    {
        MultiplayerManager manager = FindObjectOfType<MultiplayerManager>();
        manager.RoomCreated();
        manager.SetLocalChapaAsP1();
    }

    /// <summary>
    /// Joining someone's room makes this client P2; the master is already there, so it is sent
    /// this player's data now.
    /// </summary>
    public override void OnJoinedRoom()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            FindObjectOfType<MultiplayerManager>().SetLocalChapaAsP2();
            SendLocalPlayer();
        }
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (_searching)
        {
            SendLocalPlayer();
        }
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        if (_searching)
        {
            _searching = false;
            PhotonNetwork.Disconnect();
            BackFromOnline();
        }
        ShowNotification("Your opponent has left");
    }

    public override void OnDisconnectedFromPhoton()
    {
        if (_searching)
        {
            _searching = false;
            BackFromOnline();
            ShowNotification("Connection lost");
        }
    }

    private void SendLocalPlayer()
    {
        PlayerData player = MultiplayerParams.Instance.localPlayer;
        photonView.RPC("ReceiveOpponent", PhotonTargets.Others, player.GetSelectedChapa(), player.GetPlayerName(), player.GetSelectedChapaLevel(), player.GetSelectedFormation());
    }

    /// <summary>
    /// The rival's data: the master takes it as P2, the other client as P1.
    /// </summary>
    [PunRPC]
    private void ReceiveOpponent(int chapaIndex, string opponentName, int chapaLevel, int formation)
    {
        MultiplayerManager manager = FindObjectOfType<MultiplayerManager>();
        if (PhotonNetwork.isMasterClient)
        {
            manager.SetOpponentChapaAsP2(chapaIndex, opponentName, chapaLevel, formation);
        }
        else
        {
            manager.SetOpponentChapaAsP1(chapaIndex, opponentName, chapaLevel, formation);
        }
        manager.OpponentHasConnected();
    }

    /// <summary>
    /// Both clients call this when the versus screen is done; the master loads the match and the
    /// other client follows it.
    /// </summary>
    public void ReadyToLoadLevel()
    {
        _searching = false;
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.LoadLevel("MultiplayerScene");
        }
    }

    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>
    /// Used by the cancel of the search, which also takes the menu back.
    /// </summary>
    public void Disconnect()
    {
        _searching = false;
        PhotonNetwork.Disconnect();
        BackFromOnline();
    }

    /// <summary>
    /// Home has a notification toast, and so has a match.
    /// </summary>
    public void ShowNotification(string text)
    {
        GameSystem home = FindObjectOfType<GameSystem>();
        if (home != null)
        {
            home.ShowNotification(text);
            return;
        }
        GlobalGameManager match = FindObjectOfType<GlobalGameManager>();
        if (match != null)
        {
            match.ShowNotification(text);
        }
    }

    /// <summary>
    /// Only Home has the online menu to go back from.
    /// </summary>
    private void BackFromOnline()
    {
        MultiplayerManager manager = FindObjectOfType<MultiplayerManager>();
        if (manager != null)
        {
            manager.BackFromOnline();
        }
    }
}
