/*
 * Coordinates a multiplayer match over Photon RPCs. Each client announces its scene load with a
 * buffered OpponentLoadedLevel. Once both have loaded, the master asks GlobalGameManager to
 * instance players. A buffered FetchUnits RPC makes the receiving side load units and start the
 * game. GameBegin charges the mode fee and starts a three-second countdown in Update that ends by
 * setting GlobalGameManager.canBeginGame. Shots, goals, turn passes and formation changes are then
 * mirrored to the other client through the Send methods and their matching RPC handlers.
 */
using UnityEngine;

public class MultiplayerLevelManager : Photon.PunBehaviour
{

    private bool _hasLoaded = false,
                 _opponentLoaded = false;

    [SerializeField]
    private MPGameUI ui;

    private float beginTime;
    private bool _counting = false;

    [SerializeField]
    private GlobalGameManager gm;

    void Awake()
    {
        ui.WaitForOpponent();
        _hasLoaded = false;
    }

    void Start()
    {
        //rpc to let the master client know this game play scene has been loaded
        _hasLoaded = true;
        // OthersBuffered keeps the call on the server, so an opponent whose scene loads later
        // still receives it.
        photonView.RPC("OpponentLoadedLevel", PhotonTargets.OthersBuffered, new object[0]);
        // gm is looked up by object name here, replacing the serialized reference; handlers that
        // use gm need Start to have run.
        gm = GameObject.Find("_GameController").GetComponent<GlobalGameManager>();

        GameObject.Find("LoadingScreenCanvas").GetComponent<Animator>().SetTrigger("Loaded");
    }

    private void StartGame()
    {
        MultiplayerParams.Instance.localPlayer.RemoveCoinsFromPlayer(MultiplayerParams.Instance.GetModeFee());
    }

    void BeginCountDown()
    {
        _counting = true;
        beginTime = Time.time;
    }

    void Update()
    {
        if (_counting)
        {
            // 1.2 s after BeginCountDown this passes 1.8, shown as "2"; at 3 s the panel is hidden
            // and the game may begin.
            if (Time.time - beginTime < 3)
            {
                ui.UpdateTime(3 - ( Time.time - beginTime));
            }
            else
            {
                _counting = false;
                ui.GameHasBegun();
                GlobalGameManager.canBeginGame = true;
            }
            
        }
    }

    internal void SendShootInfo(Vector3 outPower, int unitIndex)
    {
        // The Vector3 is sent as three floats and rebuilt in SendOpponentShoot.
        photonView.RPC("SendOpponentShoot", PhotonTargets.Others, outPower.x, outPower.y, outPower.z, unitIndex);
    }

    internal void CanFetchUnits()
    {
        PlayerAI.LoadChapaDesign();
        photonView.RPC("FetchUnits", PhotonTargets.OthersBuffered, new object[0]);
    }

    internal void SendGoalScored(int whoScored)
    {
        photonView.RPC("GoalScored", PhotonTargets.Others, whoScored);
    }

    internal void SendPassTurn()
    {
        photonView.RPC("PassTurnAfterShoot", PhotonTargets.Others, new object[0]);
    }

    internal void SendShot()
    {
        photonView.RPC("ShotHappened", PhotonTargets.Others, new object[0]);
    }

    [PunRPC]
    private void OpponentLoadedLevel()
    {
        _opponentLoaded = true;
        // Only the master acts, and only once its own Start has set _hasLoaded.
        if (PhotonNetwork.isMasterClient && _hasLoaded)
        {
            gm.CanInstancePlayers();//player has send that they have instance this game object, so send ours
        }
    }

    [PunRPC]
    private void SendOpponentShoot(float forceX, float forceY, float forceZ, int id)
    {
        Vector3 force = new Vector3(forceX, forceY, forceZ);
        PlayerAI.RemoteShoot(force, id);
        // Both turn flags are cleared, as in ShotHappened.
        GlobalGameManager.playersTurn = false;
        GlobalGameManager.opponentsTurn = false;
    }

    [PunRPC]
    private void FetchUnits()
    {
        PlayerAI.FetchUnits();
        StartCoroutine(gm.StartGame());
    }

    [PunRPC]
    private void GoalScored(int whoScored)
    {
        // 0 maps to "Player", and any other value maps to "Opponent".
        if (whoScored==0)
        {
            StartCoroutine(gm.managePostGoal("Player"));
        } else
        {
            StartCoroutine(gm.managePostGoal("Opponent"));
        }
    }

    [PunRPC]
    private void PassTurnAfterShoot()
    {
        StartCoroutine(gm.managePostShoot(""));
    }

    [PunRPC]
    private void ShotHappened()
    {
        GlobalGameManager.playersTurn = false;
        GlobalGameManager.opponentsTurn = false;
    }

    [PunRPC]
    private void OpponentModifiedFormation(int ind)
    {
        if (PhotonNetwork.isMasterClient)
        {
            //remote player is not master client
            PlayerAI.player2Formation = ind;
        } else
        {
            //remote player is MC
            PlayerAI.playerFormation = ind;
        }
    }

    internal void GameBegin()
    {
        // Every client that calls GameBegin pays the mode fee; the non-master loads units first.
        if (!PhotonNetwork.isMasterClient)
        {
            //if not master client load previously players and start game
            PlayerAI.FetchUnits();
        }
        MultiplayerParams.Instance.localPlayer.RemoveCoinsFromPlayer(MultiplayerParams.Instance.GetModeFee());
        ui.GameCanBegin();
        BeginCountDown();
    }

    internal void PlayerChangedFormation(int formationIndex)
    {
        photonView.RPC("OpponentModifiedFormation", PhotonTargets.Others, formationIndex);
    }
}
