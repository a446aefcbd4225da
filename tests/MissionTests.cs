using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The mission screen in Home and the mission match (mode 4) it starts.</summary>
public class MissionTests : GameTest
{
    static TournamentScript Screen => Find<TournamentScript>();
    static string Text(object o, string field) => Get<Text>(o, field).text;
    static TournamentScript.MissionChapas Mission(int n) => Get<TournamentScript.MissionChapas[]>(Screen, "ChapasData")[n - 1];
    static GameObject Cap => GameObject.FindGameObjectsWithTag("Player").First(u => u.activeSelf);

    /// <summary>Play on the mission screen, then run until the match has started.</summary>
    static GlobalGameManager Play()
    {
        Screen.SendChapasDataToGame();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "LocalScene", 3));
        Assert.True(Engine.RunUntil(() => GlobalGameManager.canBeginGame, 5));
        Engine.Run(1);
        return Find<GlobalGameManager>();
    }

    /// <summary>A finger on the cap, dragged to a point behind it and lifted: a shot away from that point.</summary>
    static void Shoot(Vector3 pull) => Drag(Cap, -pull);

    /// <summary>A soft shot that scores nothing, then the table settles.</summary>
    static void Miss(GlobalGameManager gm)
    {
        Shoot(new Vector3(0.2f, 0, 0));
        Assert.True(Engine.RunUntil(() => GlobalGameManager.playersTurn || gm.retryMission.activeSelf, 15));
    }

    static void BackHome()
    {
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 10));
        Engine.Run(3);
    }

    [Fact]
    public void MissionWonAndCollected()
    {
        OpenHome();
        var mission = Mission(1);
        Assert.Equal("Mission 1", Text(Screen, "titleText"));
        Assert.Equal("Score 1 Goal with " + mission.maxShots + " Shots", Text(Screen, "descriptionText"));
        Assert.Equal("500", Text(Screen, "rewardText"));

        var gm = Play();
        Assert.Equal(MultiplayerParams.GameMode.OfflineMission, GlobalGameManager.gameMode);
        Assert.Equal(mission.maxShots, Get<int>(gm, "maxShots"));
        var ball = GameObject.FindGameObjectWithTag("ball");
        var spot = mission.ChapaPos.Last();
        Assert.Equal(new Vector2(spot.x, spot.y), (Vector2)ball.transform.position);
        Assert.Equal(new Vector2(mission.ChapaPos[0].x, mission.ChapaPos[0].y), (Vector2)Cap.transform.position);
        Assert.Equal(mission.myChapas, GameObject.FindGameObjectsWithTag("Player").Count(u => u.activeSelf));

        Shoot(new Vector3(1, 0, 0));
        Assert.Equal(1, gm.currentShots);
        ball.SendMessage("OnTriggerEnter", GameObject.Find("OpponentGoal").GetComponent<Collider>());
        Assert.True(Engine.RunUntil(() => gm.victoryNotification.activeSelf, 3));
        Assert.Equal("VICTORY", gm.victoryNotification.transform.GetChild(3).GetComponent<Text>().text);
        BackHome();

        Assert.Equal(2, Player.GetMission());
        Assert.Equal("Mission 1 (Completed)", Text(Screen, "titleText"));
        Screen.CollectCoins();
        Assert.True(Engine.RunUntil(() => Player.GetPlayerCoins() == 1000, 2));
        Assert.False(Get<Button>(Screen, "collectButton").interactable);   // paid: not again while the coins fly
        Engine.Run(4);
        Assert.Equal(1000, Player.GetPlayerCoins());
        Assert.Equal("Mission 2", Text(Screen, "titleText"));
        Assert.Same(Screen.cups[0], Get<Image>(Screen, "TrophyImg").sprite);
        var dots = Get<Image[]>(Screen, "dots");
        Assert.Same(Get<Sprite>(Screen, "completedDot"), dots[0].sprite);
        Assert.Same(Get<Sprite>(Screen, "activeDot"), dots[1].sprite);
    }

    /// <summary>
    /// Back from mission N won, the screen pays 500 + 250 for each cup of ten missions before N's;
    /// x2 pays twice after the rewarded ad is watched, nothing when it is not.
    /// </summary>
    [Theory]
    [InlineData(1, "once", 500)]
    [InlineData(15, "once", 750)]
    [InlineData(45, "x2", 3000)]
    [InlineData(45, "x2 unwatched", 0)]
    public void RewardByMission(int won, string collect, int paid)
    {
        OpenHome();
        Player.SetMission(won + 1);
        DataSaver.Instance.SavePlayerData();
        TournamentScript.missionDone = true;
        OpenHome();
        Assert.Equal("Mission " + won + " (Completed)", Text(Screen, "titleText"));
        int coins = Player.GetPlayerCoins();
        if (collect == "once") Screen.CollectCoins();
        else
        {
            if (collect != "x2") Heyzap.HZIncentivizedAd.IncompleteNextShow();
            Screen.CollectCoinsx2();
        }
        Engine.Run(5);
        Assert.Equal(coins + paid, Player.GetPlayerCoins());
        OpenHome(5); // back in Home, nothing is paid again
        Assert.Equal(coins + paid, Player.GetPlayerCoins());
    }

    /// <summary>
    /// The mission ends on its last shot, not before; a retry for 300 coins gives one shot more,
    /// with fewer coins it gives nothing, and Cancel goes back to Home with the mission unplayed.
    /// </summary>
    [Fact]
    public void ShotsUsedUpEndTheMission()
    {
        OpenHome();
        int max = Mission(1).maxShots;
        var gm = Play();
        for (int shot = 1; shot < max; shot++)
        {
            Miss(gm);
            Assert.True(GlobalGameManager.playersTurn);
            Assert.False(gm.retryMission.activeSelf);
            Assert.Equal(shot + "/" + max, gm.playerGoalsText.text + "/" + gm.opponentGoalsText.text);
        }
        Miss(gm);
        Assert.True(gm.retryMission.activeSelf);
        Assert.Equal("MISSION FAIL", gm.victoryNotification.transform.GetChild(3).GetComponent<Text>().text);

        gm.AcceptOneMoreShot();
        Assert.Equal(200, Player.GetPlayerCoins());
        Assert.False(gm.retryMission.activeSelf);
        Miss(gm);
        Assert.True(gm.retryMission.activeSelf);
        Assert.Equal(max + 1, gm.currentShots);

        gm.AcceptOneMoreShot();
        Assert.Equal(200, Player.GetPlayerCoins());
        Assert.True(gm.retryMission.activeSelf);
        Assert.False(GlobalGameManager.playersTurn);

        gm.Cancel();
        BackHome();
        Assert.Equal("Mission 1", Text(Screen, "titleText"));
    }
}
