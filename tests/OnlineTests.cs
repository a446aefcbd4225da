/*
 * Tests of online play in which the test acts as the other player: it opens or joins rooms for the
 * rival, delivers RPCs as if the rival sent them, and reads back the RPCs this client sent. The
 * helpers find views, fetch the last RPC sent under a name, wait for a scene, set up a match on
 * the cheapest card, and fake shots or goals. Meet must follow OpenHome, and RPCs to the "MP" view
 * only make sense once MultiplayerScene is active.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Online play through the Photon stand-in; the test plays the other player.</summary>
public class OnlineTests : GameTest
{
    /// <summary>
    /// GameObject.Find only sees active objects in loaded scenes, so this throws if the named
    /// object is missing or inactive.
    /// </summary>
    static PhotonView View(string name) => GameObject.Find(name).GetComponent<PhotonView>();

    /// <summary>
    /// Takes the latest send of that method, so after repeated shots or goals it reflects the
    /// newest one; null means the method was never sent, which tests use to prove nothing was
    /// relayed.
    /// </summary>
    static SentRpc Sent(string method) => PhotonNetwork.SentRPCs.LastOrDefault(r => r.method == method);

    /// <summary>
    /// Runs frames up to a limit of 15 and returns whether the scene became active in that time.
    /// </summary>
    static bool InScene(string name) => Engine.RunUntil(() => SceneManager.GetActiveScene().name == name, 15);

    /// <summary>The 100-coin card in Home; the rival (who opened the room when this client is not the master) sends its cap 3, level 2, formation 5.</summary>
    static void Meet(bool master)
    {
        // The non-master case needs the rival's room to exist before the card is chosen, so this
        // client joins it instead of creating one.
        if (!master) PhotonNetwork.OpenRoomByOtherPlayer("Rival");
        Find<VSWindow>().SetGameMode(0);
        Engine.Run(1);
        // For the master case, this client's own room exists after the frame, so the rival can now
        // join it.
        if (master) PhotonNetwork.JoinOtherPlayer("Rival");
        // Argument order is cap, name, level, formation; TheMasterIsP1 checks the cap and
        // formation against this.
        PhotonNetwork.DeliverRPC(View("PhotonConnection"), "ReceiveOpponent", 3, "Rival", 2, 5);
    }

    /// <summary>A finger picks the cap, drags back to the left and lets go: a shot to the right.</summary>
    static void Flick(GameObject cap) => Drag(cap, new Vector3(-1.5f, 0, 0));

    static void BallIn(string goalTag) => GameObject.FindGameObjectWithTag("ball")
        .SendMessage("OnTriggerEnter", GameObject.FindGameObjectWithTag(goalTag).GetComponent<Collider>());

    [Fact]
    public void MasterWinsTwoNilAfterACancelledSearch()
    {
        OpenHome();
        var vs = Find<VSWindow>();
        // Card 1 costs 1000 coins, more than a new player's 500, so the bet is refused and no
        // connection is made.
        vs.SetGameMode(1);
        Engine.Run(1);
        Assert.Equal("You don't have enough coins to bet!", Get<Text>(Find<GameSystem>(), "notificationText").text);
        Assert.False(PhotonNetwork.connected);

        // With no room to join, this client creates one and becomes master.
        vs.SetGameMode(0);
        Engine.Run(1);
        Assert.True(PhotonNetwork.isMasterClient);
        Find<MultiplayerManager>().CancelSearchOpponent();
        Engine.Run(1);
        Assert.False(PhotonNetwork.connected);
        Assert.Contains("BackFromOnline", GameObject.Find("Canvas-Main").GetComponent<Animator>().triggers);

        Meet(true);
        // The pot shown is two 100-coin fees.
        Assert.True(Engine.RunUntil(() => vs.JoinedGoldAmount.text == "200", 5));
        Assert.True(InScene("MultiplayerScene"));
        Engine.Run(0.5f);
        PhotonNetwork.DeliverRPC(View("MP"), "OpponentLoadedLevel");
        Assert.NotNull(Sent("FetchUnits"));
        // 500 starting coins less the 100 fee gives 400.
        Assert.Equal(400, Player.GetPlayerCoins());
        Engine.Run(3.5f);
        Assert.True(GlobalGameManager.canBeginGame && GlobalGameManager.playersTurn);
        Assert.Single(Get<GameObject>(Find<MPGameUI>(), "waitingPlayerPanel").GetComponent<Animation>().played);
        // The rival's units take the P2 stats that were set from the rival's ReceiveOpponent.
        Assert.Equal(MultiplayerParams.Instance.GetChapaP2(), PlayerAI.player2Team[0].GetComponent<UnitStatLoader>().stats);

        Flick(PlayerAI.playerTeam[2]);
        // The last argument is the shooting unit's index, 2 here, in the same place the rival's
        // shot below passes its unit 1.
        Assert.Equal(2, Sent("SendOpponentShoot").args[3]);
        Assert.True(Engine.RunUntil(() => GlobalGameManager.opponentsTurn, 15));
        Assert.NotNull(Sent("PassTurnAfterShoot"));

        var rival = PlayerAI.player2Team[1].transform;
        float x = rival.position.x;
        // A force of -20 on x must move the rival's unit left within a single physics step.
        PhotonNetwork.DeliverRPC(View("MP"), "SendOpponentShoot", -20f, 0f, 0f, 1);
        Engine.Step();
        Assert.True(rival.position.x < x);
        Assert.True(Engine.RunUntil(() => GlobalGameManager.playersTurn, 15));

        // Two goals reach the limit, so the match ends after the second and no turn is waited for.
        for (int goal = 0; goal < 2; goal++)
        {
            Flick(PlayerAI.playerTeam[2]);
            Engine.Run(0.5f);
            BallIn("opponentGoalTrigger");
            // The master relays its own goal with argument 0.
            Assert.Equal(0, Sent("GoalScored").args[0]);
            // The rival's kick-off runs out of time and the turn comes back.
            Assert.True(goal == 1 || Engine.RunUntil(() => GlobalGameManager.playersTurn, 30));
        }
        Assert.True(InScene("Home"));
        Assert.False(PhotonNetwork.inRoom || PhotonNetwork.connected);
        // 400 plus the 200 prize gives 600.
        Assert.Equal(600, Player.GetPlayerCoins());
        Assert.Equal((1, 1, 2), (Player.wongames, Player.totalgames, Player.goals));
    }

    [Fact]
    public void RivalLeavingTheSearchTakesTheMenuBack()
    {
        OpenHome();
        Meet(false);
        Engine.Run(1);
        PhotonNetwork.OtherPlayerLeaves();
        Engine.Run(1);
        Assert.False(PhotonNetwork.connected);
        Assert.Contains("BackFromOnline", GameObject.Find("Canvas-Main").GetComponent<Animator>().triggers);
        Assert.Equal("Your opponent has left", Get<Text>(Find<GameSystem>(), "notificationText").text);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Fees are 100, 1000 and 5000; the prize and the displayed pot are both twice the fee. The
    /// extra 5000 coins make every card affordable.
    /// </summary>
    [Theory]
    [InlineData(0, 100)]
    [InlineData(1, 1000)]
    [InlineData(2, 5000)]
    public void FeeAndPrizeFollowTheCard(int card, int fee)
    {
        OpenHome();
        Player.AddCoinsToPlayer(5000);
        var vs = Find<VSWindow>();
        vs.SetGameMode(card);
        Engine.Run(1);
        Assert.True(PhotonNetwork.inRoom);
        Assert.Equal(GameMode.P2P, MultiplayerParams.Instance.GetGameMode());
        Assert.Equal((fee, 2 * fee, 2 * fee), (MultiplayerParams.Instance.GetModeFee(), MultiplayerParams.Instance.GetModePrize(), vs.PlayersGold));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheMasterIsP1(bool master)
    {
        OpenHome();
        Meet(master);
        Assert.Equal(master, PhotonNetwork.isMasterClient);
        var vs = Find<VSWindow>();
        var mine = (Player.GetSelectedFormation(), Player.GetPlayerName());
        // For example, as master P1 is this player's own formation and name and P2 is (5,
        // "Rival"); as non-master the pair is swapped.
        var (p1, p2) = master ? (mine, (5, "Rival")) : ((5, "Rival"), mine);
        Assert.Equal(p1, (MultiplayerParams.Instance.GetFormationP1(), vs.P1Name.text));
        Assert.Equal(p2, (MultiplayerParams.Instance.GetFormationP2(), vs.P2Name.text));
        Assert.Equal(3, MultiplayerParams.Instance.GetOpponentChapa());
    }

    [Fact]
    public void TheOtherSideScoresOnlyWhatTheMasterRelays()
    {
        OpenHome();
        Meet(false);
        Engine.Run(5);
        // The level is loaded here by hand because the master would normally cause it.
        PhotonNetwork.LoadLevel("MultiplayerScene");
        Engine.Step();
        // What the master's instantiations make on this client.
        PhotonNetwork.Instantiate("Ball", new Vector3(0, -1, -0.5f), Quaternion.Euler(Vector3.zero), 0);
        // Five units per side, ten instantiations in all, the same as the master's spawns.
        foreach (var unit in new[] { "MasterUnit", "HostedUnit" })
            for (int i = 0; i < 5; i++) PhotonNetwork.Instantiate(unit, Vector3.zero, Quaternion.Euler(Vector3.zero), 0);
        PhotonNetwork.DeliverRPC(View("MP"), "FetchUnits");
        Engine.Run(3.5f);
        PhotonNetwork.DeliverRPC(View("MP"), "PassTurnAfterShoot");
        Engine.Run(0.5f);

        var gm = Find<GlobalGameManager>();
        // On the non-master a ball entering a goal trigger neither changes the score nor sends
        // GoalScored.
        BallIn("playerGoalTrigger");
        Engine.Run(0.5f);
        Assert.Equal("0-0", gm.playerGoalsText.text + "-" + gm.opponentGoalsText.text);
        Assert.Null(Sent("GoalScored"));
        PhotonNetwork.DeliverRPC(View("MP"), "GoalScored", 1);
        Engine.Run(0.5f);
        Assert.Equal("0-1", gm.playerGoalsText.text + "-" + gm.opponentGoalsText.text);

        // Left early: the profile gains this client's goal, not the session's finished matches.
        GlobalGameManager.totalWins = 3;
        gm.LeaveGame(true);
        Assert.True(InScene("Home"));
        Assert.Equal((1, 1), (Player.totalgames, Player.goals));
    }
}
