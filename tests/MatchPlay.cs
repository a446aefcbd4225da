using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>A local match as a player plays it: Home's buttons, touches on the caps, goal triggers sent to the ball as the engine would.</summary>
public abstract class MatchTest : GameTest
{
    protected const string RightGoal = "opponentGoalTrigger", LeftGoal = "playerGoalTrigger";
    protected static GlobalGameManager Gm => Find<GlobalGameManager>();
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static string Score => Gm.playerGoalsText.text + "-" + Gm.opponentGoalsText.text;
    protected static string Result => Gm.victoryNotification.activeSelf ? Gm.victoryNotification.transform.GetChild(3).GetComponent<Text>().text : "";
    protected static bool Turn => GlobalGameManager.playersTurn || GlobalGameManager.opponentsTurn;
    protected static Vector3 Velocity(GameObject unit) => unit.GetComponent<Rigidbody>().velocity;

    /// <summary>Home, the mode's button, the setup window, Play, and on until the clock runs.</summary>
    protected static void StartMatch(int mode, Action<LocalWindowSetup> setup = null)
    {
        OpenHome();
        PlayFromHome(mode, setup);
    }

    /// <summary>From the Home on screen: the mode's button, the setup window, Play, and on until the clock runs.</summary>
    protected static void PlayFromHome(int mode, Action<LocalWindowSetup> setup = null)
    {
        var home = Find<GameSystem>();
        home.OpenLocalMatch(mode);
        Engine.Step();
        setup?.Invoke(Find<LocalWindowSetup>());
        home.PlayLocal();
        Assert.True(Engine.RunUntil(() => Scene == "LocalScene" && Gm.timerText.text != "- : --", 5));
    }

    /// <summary>Runs until the match has loaded Home again, then a second for its Start.</summary>
    protected static void BackHome(float seconds = 15)
    {
        Assert.True(Engine.RunUntil(() => Scene == "Home", seconds));
        Engine.Run(1);
    }

    /// <summary>A finger on the cap, dragged dx along x, lifted after hold seconds.</summary>
    protected static void Flick(GameObject cap, float dx, float hold = 0.4f) => Drag(cap, new Vector3(dx, 0, 0), hold);

    /// <summary>The side to play shoots: a player by touch, the CPU by itself.</summary>
    protected static void Shoot()
    {
        if (GlobalGameManager.playersTurn) Flick(PlayerAI.playerTeam[0], -0.5f);
        else if (GlobalGameManager.gameMode == MultiplayerParams.GameMode.Friend) Flick(PlayerAI.player2Team[0], 0.5f);
        Assert.True(Engine.RunUntil(() => !Turn, 2));
    }

    /// <summary>A shot, and the turn passes once the table is still.</summary>
    protected static void Pass()
    {
        Shoot();
        Assert.True(Engine.RunUntil(() => Turn, 15));
    }

    /// <summary>A shot that puts the ball in the goal 0.5 s later; then play resumes or the match ends.</summary>
    protected static void Goal(string trigger)
    {
        Shoot();
        Engine.Run(0.5f);
        BallIn(trigger);
        Assert.True(Engine.RunUntil(() => Turn || Result != "", 5));
    }

    /// <summary>The ball rolls into the goal.</summary>
    protected static void BallIn(string trigger)
    {
        var goal = GameObject.FindGameObjectWithTag(trigger);
        var ball = GameObject.FindGameObjectWithTag("ball");
        ball.transform.position = goal.transform.position;
        ball.SendMessage("OnTriggerEnter", goal.GetComponent<Collider>());
    }

    /// <summary>A goal after a turn has passed: no foul is available.</summary>
    protected static void Counted(string trigger)
    {
        Pass();
        Goal(trigger);
    }
}
