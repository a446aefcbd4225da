/*
 * Tests of tournament mode: a bracket of 16 distinct caps out of 32, four rounds played in
 * LocalScene against the scheduled rival, progress stored in tournamentState and PlayerPrefs, a
 * reward paid in fifths, and the retry or cancel choice after a loss. Kickoff presses Play and
 * waits for the match to begin, Goal waits until a goal can count, and Win scores twice and
 * returns Home.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TournamentTests : MatchTest
{
    static bool In(string scene) => SceneManager.GetActiveScene().name == scene;

    static string PlayLabel(TournamentController tc) => Get<Button>(tc, "playButton").GetComponentInChildren<Text>().text;

    /// <summary>Play on the panel; runs until the match has begun.</summary>
    static GlobalGameManager Kickoff()
    {
        Find<TournamentController>().PlayButton();
        Assert.True(Engine.RunUntil(() => In("LocalScene"), 3));
        var gm = Find<GlobalGameManager>();
        Assert.True(Engine.RunUntil(() => gm.gameHasBegun, 5));
        return gm;
    }

    /// <summary>Once a shot has passed the turn (a goal straight from the kick-off is a foul), the ball enters a goal.</summary>
    static void Goal(GlobalGameManager gm, string goal)
    {
        // Waits until no goal is pending and no foul is possible, so the goal counts as a normal
        // score.
        Assert.True(Engine.RunUntil(() => !GlobalGameManager.goalHappened && !Get<bool>(gm, "_foulAvailable"), 30));
        GameObject.FindGameObjectWithTag("ball").SendMessage("OnTriggerEnter", GameObject.Find(goal).GetComponent<Collider>());
    }

    static void Win(GlobalGameManager gm)
    {
        // Two goals reach the goal limit of 2 and win the match.
        Goal(gm, "OpponentGoal");
        Goal(gm, "OpponentGoal");
        BackHome();
    }

    [Fact]
    public void FourWinsTakeTheCupAndItsReward()
    {
        OpenHome();
        for (int round = 1; round <= 4; round++)
        {
            var tc = Find<TournamentController>();
            int me = tc.indice_player_position[round - 1];
            // XOR with 1 gives the paired slot: slot 6 plays slot 7, and slot 7 plays slot 6.
            int rival = tc.indicesTorneo[me ^ 1];
            var gm = Kickoff();
            Assert.Equal(rival, MultiplayerParams.Instance.GetOpponentChapa());
            Assert.Equal(Call(tc, "GetAttributes", 0), MultiplayerParams.Instance.GetChapaP2());
            Assert.Equal(2, gm.goalLimit);
            Win(gm);
            Assert.Equal(round, TournamentController.tournamentState);
            Assert.Equal(round, PlayerPrefs.GetInt("PlayerWins"));
            // After each win the state, the stored wins and the stored level all equal the number
            // of rounds won.
            Assert.Equal(round, PlayerPrefs.GetInt("numeronivel"));
        }
        var panel = Find<TournamentController>();
        Assert.Equal("Reward", PlayLabel(panel));
        Assert.Equal((2, "Mission 2"), (Player.GetMission(), Get<Text>(Find<TournamentScript>(), "titleText").text));
        // The rate date is set two days back so the rate window may open after the reward.
        Set(DataSaver.Instance.rate, "date", DateTime.UtcNow.AddDays(-2));
        int coins = Player.GetPlayerCoins();
        panel.PlayButton();
        Engine.Run(2.5f);
        // The first cup pays 1000 coins, and the state then becomes -1.
        Assert.Equal(coins + 1000, Player.GetPlayerCoins());
        Assert.True(Get<GameObject>(Find<RateUIManager>(), "rateWindow").activeSelf);
        Assert.Equal(-1, TournamentController.tournamentState);
    }

    [Fact]
    public void LostMatchRetriedThenCancelledEndsTheCup()
    {
        OpenHome();
        Win(Kickoff());
        var gm = Kickoff();
        Goal(gm, "PlayerGoal");
        Goal(gm, "PlayerGoal");
        Assert.True(Engine.RunUntil(() => gm.retryMission.activeSelf, 5));
        int coins = Player.GetPlayerCoins();
        // A retry costs 100 coins and restarts the match.
        gm.AcceptOneMoreShot();
        Assert.Equal(coins - 100, Player.GetPlayerCoins());
        Assert.True(Engine.RunUntil(() => gm.gameHasBegun, 5));
        Goal(gm, "PlayerGoal");
        Goal(gm, "PlayerGoal");
        Assert.True(Engine.RunUntil(() => gm.retryMission.activeSelf, 5));
        // Cancelling ends the cup with state -1; back at Home it resets to 0 with a fresh 16-cap
        // bracket.
        gm.Cancel();
        Assert.Equal(-1, TournamentController.tournamentState);
        BackHome();
        Assert.Equal(0, TournamentController.tournamentState);
        Assert.Equal(16, Find<TournamentController>().indicesTorneo.Count);
        Assert.Equal("START", PlayLabel(Find<TournamentController>()));
    }

    /// <summary>A won round moves the bracket on once; a later Home start after another match restarts the cup.</summary>
    [Fact]
    public void AWinMovesTheBracketOnOnce()
    {
        OpenHome();
        Win(Kickoff());
        Assert.Equal(1, TournamentController.tournamentState);
        // Playing another match from Home while the cup is in progress restarts the cup.
        PlayFromHome(0);
        Gm.WinGameNow();
        BackHome();
        Assert.Equal(0, TournamentController.tournamentState);
        Assert.Equal("START", PlayLabel(Find<TournamentController>()));
    }

    /// <summary>Each reopening of the panel draws anew; the rounds are then played out as the panel fills them.</summary>
    [Fact]
    public void BracketHoldsDistinctCapsAndThePlayerGoesThrough()
    {
        OpenHome();
        var tc = Find<TournamentController>();
        int me = Player.GetSelectedChapa();
        for (int draw = 0; draw < 20; draw++)
        {
            tc.gameObject.SetActive(false);
            tc.gameObject.SetActive(true);
            var field = tc.indicesTorneo.ToList();
            // 16 distinct caps, each in 0–31.
            Assert.Equal(16, field.Distinct().Count(c => c >= 0 && c < 32));
            Assert.Equal(me, field[tc.indice_player_position[0]]);
            int stage = 1;
            foreach (var round in new[] { "CuartosRandomized", "SemisRandomized", "FinalRandomized" })
            {
                Call(tc, round);
                var next = tc.indicesTorneo.ToList();
                Assert.Equal(field.Count / 2, next.Count);
                // Each round keeps one cap from every pair, so the field halves 16, 8, 4, 2, and
                // next[p] comes from field[2p] or field[2p+1].
                for (int p = 0; p < next.Count; p++) Assert.Contains(next[p], new[] { field[2 * p], field[2 * p + 1] });
                Assert.Equal(me, next[tc.indice_player_position[stage++]]);
                field = next;
            }
        }
    }

    /// <summary>Back from a won final: the cup of the missions sets the reward, paid a fifth every 0.2 s.</summary>
    [Theory]
    [InlineData(10, 1000)]
    [InlineData(11, 2000)]
    [InlineData(55, 6000)]
    public void RewardIsTheCupTimesStartRewardPaidInFifths(int mission, int reward)
    {
        OpenHome();
        Player.SetMission(mission);
        TournamentController.tournamentState = 3;
        TournamentController.won = true;
        OpenHome();
        Assert.Equal(mission + 1, Player.GetMission());
        int coins = Player.GetPlayerCoins();
        Find<TournamentController>().PlayButton();
        Engine.Run(0.3f);
        // After 0.3 s one fifth is paid, 400 of 2000 for mission 11, and by 1.3 s the full reward
        // is paid.
        Assert.Equal(coins + reward / 5, Player.GetPlayerCoins());
        Engine.Run(1);
        Assert.Equal(coins + reward, Player.GetPlayerCoins());
    }
}
