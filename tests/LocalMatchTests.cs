/*
 * Plays local matches through MatchTest's helpers, in mode 0 against the CPU and mode 1 against a
 * friend. The tests pick caps and formations in the setup window, then check where the teams stand
 * and how a pull and the attack stat turn into a shot. They also check how turns pass when the
 * table stops or the clock runs out. Other tests cover how the in-match formation menu, the cheat
 * panel and the pause panel act on the running match.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalMatchTests : MatchTest
{
    [Fact]
    public void PlayAgainstTheCpu()
    {
        StartMatch(0, window =>
        {
            // In mode 0 the second side's cap name is hidden.
            Assert.Equal("????", Get<Text>(window, "_chapaNameP2").text);
            Player.LevelUpChapa(5);
            window.NextChapa(true);                        // past the locked 1..4
            window.PreviousChapa(true);
            // From cap 0, Next skips the locked 1..4 and lands on 5. Previous skips back to 0, and
            // Previous again wraps round to 5.
            window.PreviousChapa(true);                    // round to 5
            // From formation 0, Previous wraps to 23 and skips the locked ones down to 1, where
            // the player's team is then placed.
            window.PreviousFormation(true);                // past the locked 23..2
        });
        var mp = MultiplayerParams.Instance;
        Assert.Equal(5, Player.GetSelectedChapa());
        Assert.NotEqual(5, mp.GetOpponentChapa());
        for (int i = 0; i < 5; i++)
        {
            var p = FormationManager.getPositionInFormation(PlayerAI.player2Formation, i);
            Assert.Equal(FormationManager.getPositionInFormation(1, i), PlayerAI.playerTeam[i].transform.position);
            // The second team stands at its formation's points, mirrored across x = 0.
            Assert.Equal(new Vector3(-p.x, p.y, p.z), PlayerAI.player2Team[i].transform.position);
        }
        var cpu = PlayerAI.player2Team[0];
        Assert.Equal(mp.designP2.design, cpu.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(mp.GetChapaP2(), cpu.GetComponent<UnitStatLoader>().stats);
        // Assert.Single with a value requires the Loaded trigger to have been set exactly once.
        Assert.Single(GameObject.Find("LoadingScreenCanvas").GetComponent<Animator>().triggers, "Loaded");

        Flick(PlayerAI.playerTeam[0], -1.5f);
        var arrow = GameObject.FindGameObjectWithTag("helperArrow").GetComponent<SpriteRenderer>();
        Assert.Equal(2f, arrow.size.x, 2);                 // drawn at intensity 1 (half the longest pull), gone on release
        Assert.False(arrow.enabled);
        // A pull toward -x shoots the cap toward +x.
        Assert.True(Velocity(PlayerAI.playerTeam[0]).x > 0);
        Assert.True(Engine.RunUntil(() => GlobalGameManager.opponentsTurn, 15));
        Assert.True(Engine.RunUntil(() => !GlobalGameManager.opponentsTurn, 2));
        // Exactly one CPU cap moves faster than 1 unit per second, and its velocity points toward
        // the ball.
        var shooter = PlayerAI.player2Team.Single(u => Velocity(u).sqrMagnitude > 1);
        Assert.True(Vector3.Dot(Velocity(shooter), GameObject.FindGameObjectWithTag("ball").transform.position - shooter.transform.position) > 0);
        Assert.True(Engine.RunUntil(() => GlobalGameManager.playersTurn, 15));
        Engine.Run(19.9f);                                 // no shot: the turn runs out
        // With no shot, the player's turn ends between 19.9 and 20.1 seconds after it began.
        Assert.True(Engine.RunUntil(() => GlobalGameManager.opponentsTurn, 0.2f));
    }

    [Fact]
    public void PlayAgainstAFriend()
    {
        StartMatch(1, window =>
        {
            Player.LevelUpChapa(5);
            window.NextChapa(false);
        });
        Assert.Equal(5, MultiplayerParams.Instance.GetOpponentChapa());
        Pass();
        Pass();
        // The player's cap 0 was flicked toward +x and the friend's toward -x, as Shoot does for
        // each side.
        Assert.True(Velocity(PlayerAI.playerTeam[0]).x > 0 && Velocity(PlayerAI.player2Team[0]).x < 0);
        Assert.True(GlobalGameManager.playersTurn);
    }

    /// <summary>Progress deleted, no cap is unlocked: the friend's side takes cap 0 like the player's.</summary>
    [Fact]
    public void FriendMatchAfterProgressDeleted()
    {
        OpenHome();
        DataSaver.Instance.DeleteSaveData();
        PlayFromHome(1);
        // After the save is deleted, cap 0 is at level 1 and both sides take it.
        Assert.Equal((1, 0, 0), (Player.GetChapaLevel(0), Player.GetSelectedChapa(), MultiplayerParams.Instance.GetOpponentChapa()));
    }

    [Fact]
    public void FormationMenuAndCheatPanel()
    {
        StartMatch(0);
        // 2,000 plus the starting 500 makes 2,500. Buying formation 2 in the match leaves 500, so
        // it costs 2,000.
        Player.AddCoinsToPlayer(2000);
        var menu = Gm.transform.Find("FormationsMenu").gameObject;
        menu.SetActive(true);
        Engine.Step();
        Get<InGameFormation[]>(menu.GetComponent<InGameFormationsManager>(), "formations")[2].Select();
        Assert.True(Player.IsFormationUnlocked(2) && Player.GetPlayerCoins() == 500);
        menu.SetActive(false);

        var tuner = Find<ChapasTuner>();
        tuner.CheatPanel();
        foreach (var (slider, value) in new[] { ("effectP1", 20), ("defP1", 1), ("effectP2", 1), ("defP2", 20) })
            Get<Slider>(tuner, slider).value = value;
        tuner.Apply();
        Assert.Equal(20, PlayerAI.player2Team[4].GetComponent<UnitStatLoader>().stats.defensa);

        // Kick-off goals are fouls. The teams go back to their formations all the same, and the
        // ball's spin follows the effect of the side to play.
        var spin = GameObject.FindGameObjectWithTag("ball").GetComponentInChildren<BallRotator>();
        Goal(RightGoal);
        Assert.Equal(FormationManager.getPositionInFormation(2, 0), PlayerAI.playerTeam[0].transform.position);
        // 0.01 matches the second side's effect of 1, and the 0.05 below matches player one's
        // effect of 20.
        Assert.Equal(0.01f, Get<float>(spin, "torqueFactor"), 4);
        Goal(RightGoal);
        Assert.Equal(0.05f, Get<float>(spin, "torqueFactor"), 4);
    }

    [Fact]
    public void PauseResumeRestartAndMenu()
    {
        StartMatch(0);
        var pause = Find<PauseManager>();
        pause.pauseboton();
        float now = Time.time;
        Engine.Run(1);
        // While the game is paused, Time.time stays where it was.
        Assert.Equal(now, Time.time);
        pause.resumeboton();
        Engine.Run(1);
        Assert.True(Time.time > now);
        pause.restart();
        Assert.True(Engine.RunUntil(() => Find<PauseManager>() != pause && GlobalGameManager.canBeginGame, 3));
        TournamentController.tournamentState = -1;         // no tournament running: no confirmation
        Find<PauseManager>().pauseboton();
        Find<PauseManager>().Menuboton();
        Engine.Step();
        Assert.Equal("Home", Scene);
        Assert.Equal(1, Time.timeScale);
    }

    /// <summary>The impulse is the pull (at most 3) x 7 x the attack factor (1.1 at attack 1 up to 1.3 at 20).</summary>
    [Theory]
    [InlineData(0, 1f, 1, 0.4f, 7.7f)]
    [InlineData(0, 5f, 20, 0.4f, 27.3f)]
    [InlineData(0, 1f, 20, 0.2f, 0f)]                      // lifted before 0.25 s
    [InlineData(1, 1f, 20, 0.4f, 0f)]                      // the friend's cap on the player's turn
    public void ShotFromPullAndAttack(int mode, float pull, int attack, float hold, float speed)
    {
        StartMatch(mode);
        var tuner = Find<ChapasTuner>();
        tuner.CheatPanel();
        // Both sides get the same attack, so the shooting side in either mode uses the row's
        // value.
        Get<Slider>(tuner, "atkP1").value = Get<Slider>(tuner, "atkP2").value = attack;
        tuner.Apply();
        var cap = (mode == 0 ? PlayerAI.playerTeam : PlayerAI.player2Team)[2];
        Flick(cap, -pull, hold);
        // Worked example: 1 x 7 x 1.1 = 7.7, and a pull of 5 held to 3 gives 3 x 7 x 1.3 = 27.3.
        // The x speed is compared to one decimal.
        Assert.Equal(speed, Velocity(cap).x, 1);
    }

    [Fact]
    public void ACancelledTwoFingerAimLeavesTheNextDragPlain()
    {
        StartMatch(0);
        var cap = PlayerAI.playerTeam[2];
        Vector2 at = Camera.main.WorldToScreenPoint(cap.transform.position);
        Drag(cap, Vector3.zero, 0.05f, () =>              // a second finger on the left, both lifted before 0.25 s
        {
            Input.SetTouches(at, Camera.main.WorldToScreenPoint(cap.transform.position - Vector3.right));
            Input.SetButton("Fire2", true);
            Engine.Step();
            Input.SetButton("Fire2", false);
            Engine.Step();
        });
        // The zero pull and the second finger, both lifted early, leave the cap still.
        Assert.Equal(Vector3.zero, Velocity(cap));
        Flick(cap, -1f);
        // The next ordinary flick still shoots, so no state from the cancelled aim carries over.
        Assert.True(Velocity(cap).x > 0);
    }

    [Fact]
    public void TurnPassesOnceStillAndACapInAGoalGoesBack()
    {
        StartMatch(0);
        var cap = PlayerAI.playerTeam[0];
        Flick(cap, -1);
        var goal = GameObject.FindGameObjectWithTag(RightGoal);
        cap.transform.position = goal.transform.position;
        // The cap is placed on the right goal and handed the goal's trigger, as the engine would
        // do when it enters.
        cap.SendMessage("OnTriggerEnter", goal.GetComponent<Collider>());
        Engine.Run(3);
        Assert.False(Turn);                                // still rolling
        Assert.True(Engine.RunUntil(() => Turn, 10));
        Assert.True(Velocity(cap).sqrMagnitude < 0.002f);
        // Once the turn passes, the cap lies at x = 15.5 with y within -3..3.
        Assert.Equal(15.5f, cap.transform.position.x, 2);  // on the goal line
        Assert.InRange(cap.transform.position.y, -3, 3);
    }
}
