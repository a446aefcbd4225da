using UnityEngine;
using Heyzap;
using Xunit;

public class MatchEndTests : MatchTest
{
    [Fact]
    public void WinTwoOneWithAFoulAndCollect()
    {
        StartMatch(0);
        Goal(RightGoal);                                   // the kick-off shot: a foul
        var sounds = SFX.Instance.GetComponent<AudioSource>().oneShots;
        Assert.Empty(sounds);
        Pass();
        Goal(RightGoal);
        Assert.Equal("1-0", Score);
        Assert.Contains(Get<AudioClip>(SFX.Instance, "goal"), sounds);
        Assert.True(Get<GameObject>(Gm, "goalNotification").activeSelf);
        Pass();
        Counted(LeftGoal);                                 // the CPU's shot
        Assert.Equal("1-1", Score);
        Pass();
        Counted(RightGoal);                                // the player's shot
        Assert.Equal("VICTORY", Result);
        Assert.Equal(1, MultiplayerParams.Instance.GetMatchState());

        Assert.True(Engine.RunUntil(() => Scene == "Home", 8));
        Engine.Run(1);
        var popUp = Find<PopUpWinController>();
        Assert.True(popUp.popUpWindow.activeSelf);
        popUp.Collect();
        Engine.Run(2);
        Assert.Equal(1000, Player.GetPlayerCoins());
        Assert.False(popUp.popUpWindow.activeSelf);
    }

    [Fact]
    public void BallHitsReachTheBallRotator()
    {
        StartMatch(0);
        var ball = GameObject.FindGameObjectWithTag("ball");
        var rb = ball.GetComponent<Rigidbody>();
        Vector3 at = ball.transform.position;
        void Hit(GameObject other, Vector3 side) =>
            ball.SendMessage("OnCollisionEnter", new Collision(other, new[] { new ContactPoint(at + side * 0.5f) }));

        rb.velocity = new Vector3(10, 0, 0);
        Hit(GameObject.Find("WallRight"), Vector3.right);    // a fast wall hit: 1% faster, once
        Hit(GameObject.Find("WallRight"), Vector3.right);
        Assert.Equal(10.1f, rb.velocity.x, 3);

        Vector3 toGoal = GameObject.Find("opponentGoalCenter").transform.position - at;
        ball.SendMessage("OnTriggerEnter", GameObject.FindGameObjectWithTag("corner").GetComponent<Collider>());
        Hit(GameObject.Find("WallRight"), Vector3.right);    // after a corner the wall turns it toward the goal
        Assert.True(Vector3.Angle(rb.velocity, toGoal) < Vector3.Angle(Vector3.right, toGoal));

        rb.velocity = Vector3.zero;
        var cap = PlayerAI.playerTeam[0];
        cap.GetComponent<Rigidbody>().velocity = new Vector3(25, 0, 0);
        Hit(cap, -Vector3.right);                              // a fast cap pushes it away from the contact
        Assert.True(rb.velocity.x > 0);
    }

    [Theory]
    [InlineData(false, RightGoal, "0-0", false)]   // the kick-off shot: a foul, the turn is lost
    [InlineData(true, RightGoal, "1-0", false)]    // the CPU conceded: its turn
    [InlineData(true, LeftGoal, "0-1", true)]      // the player conceded: the player's turn
    public void GoalOrFoul(bool afterATurn, string goal, string score, bool playerToPlay)
    {
        StartMatch(0);
        if (afterATurn) Pass();
        Goal(goal);
        Assert.Equal(score, Score);
        Assert.Equal(playerToPlay, GlobalGameManager.playersTurn);
        Assert.Equal(afterATurn ? "" : "Foul! Turn lost", Gm.notification.activeSelf ? Gm.notificationText.text : "");
        Assert.Equal(new Vector3(0, -1, -0.5f), GameObject.FindGameObjectWithTag("ball").transform.position);
    }

    [Theory]
    [InlineData(3, 3)]
    [InlineData(9, 5)]   // at most 5
    public void GoalLimit(int matchGoals, int limit)
    {
        StartMatch(0, window => MultiplayerParams.Instance.SetMatchGoals(matchGoals));
        for (int i = 1; i < limit; i++) Counted(RightGoal);
        Assert.Equal("", Result);
        Counted(RightGoal);
        Assert.Equal("VICTORY", Result);
    }

    /// <summary>P: a counted goal for player one, C: for the other side, W: the cheat, L: leaving from the pause panel,
    /// T: the clock runs out, B: the ball then rolls into player one's goal.</summary>
    [Theory]
    [InlineData(0, "CC", "DEFEAT", 250, 2)]
    [InlineData(0, "CTB", "DEFEAT", 250, 2)]   // a goal after time counts for nothing
    [InlineData(0, "", "DRAW", 500, 0)]        // on time
    [InlineData(0, "W", "VICTORY", 500, 1)]
    [InlineData(0, "L", "", 500, 0)]
    [InlineData(1, "PP", "VICTORY", 500, 0)]
    [InlineData(1, "", "DRAW", 500, 0)]
    public void ResultByMode(int mode, string play, string result, int coins, int state)
    {
        StartMatch(mode);
        foreach (char c in play)
        {
            if (c == 'P') Counted(RightGoal);
            if (c == 'C') Counted(LeftGoal);
            if (c == 'W') Gm.WinGameNow();
            if (c == 'L') { Gm.LeaveGameButton(); Gm.LeaveGame(true); }
            if (c == 'T') Assert.True(Engine.RunUntil(() => Result != "", 125));
            if (c == 'B') BallIn(LeftGoal);
        }
        Assert.True(Engine.RunUntil(() => Scene == "Home" || Result != "", 125));
        Assert.Equal(result, Scene == "Home" ? "" : Result);
        Assert.True(Engine.RunUntil(() => Scene == "Home", 8));
        Assert.Equal(coins, Player.GetPlayerCoins());
        Assert.Equal(state, MultiplayerParams.Instance.GetMatchState());
    }

    [Theory]
    [InlineData(true, 1000)]
    [InlineData(false, 500)]   // the ad was not watched to the end
    public void WinPopUpPays(bool adCompleted, int reward)
    {
        MultiplayerParams.Instance.SetMatchState(1);
        OpenHome();
        if (!adCompleted) HZIncentivizedAd.IncompleteNextShow();
        Find<AdsManager>().ShowRewardedVideo(3);
        Engine.Run(1);
        Find<PopUpWinController>().Collect();
        Engine.Run(2);
        Assert.Equal(500 + reward, Player.GetPlayerCoins());
        Restart(); // what was paid is kept
        Assert.Equal(500 + reward, Player.GetPlayerCoins());
    }
}
