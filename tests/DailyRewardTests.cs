/*
 * Tests the daily reward calendar on the Home screen across simulated days. NextDay rewrites the
 * saved count of days taken and marks the last claim as yesterday, then restarts on the same data
 * folder so that Home offers the calendar again. The tests read the calendar, its day cells, its
 * offers and the pack queue through reflection. They check the coins, billetes and packs paid for
 * a given count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DailyRewardTests : GameTest
{
    static DailyRewardsSetup Daily => Find<DailyRewardsSetup>();
    static GameObject Calendar => Get<GameObject>(Daily, "TheObject");
    static List<int> Packs => Get<List<int>>(Find<SobreOpeningManager>(), "SobresPorAbrir");

    /// <summary>The game starts again on the next day, the save holding this many days taken.</summary>
    void NextDay(int taken)
    {
        Call(Player, "SetDailyReward", taken);
        // Yesterday's day of year makes the restarted Home treat today as a new day. The save must
        // come before Restart, because the fresh world reads the data folder.
        Call(Player, "SetLastDay", DateTime.Now.AddDays(-1).DayOfYear);
        DataSaver.Instance.SavePlayerData();
        Restart();
    }

    [Fact]
    public void CollectThreeDays()
    {
        OpenHome();
        Assert.True(Calendar.activeSelf);
        Daily.Collect();
        // 600 is the 500 a fresh player holds plus the 100 paid for day 0, the first row of
        // CollectPaysByDayCount.
        Assert.Equal(600, Player.GetPlayerCoins());
        Assert.False(Calendar.activeSelf);

        NextDay(1);
        Assert.True(Calendar.activeSelf);
        Daily.Collect();
        Assert.Equal(15, Player.GetPlayerBilletes());
        Assert.Contains(Get<GameObject[]>(Daily, "offers"), o => o.activeSelf);

        NextDay(6);
        var days = Get<Transform>(Daily, "TheParent");
        // Each of the six days already taken shows its fifth child, and the seventh day shows its
        // first child with its button clickable.
        for (int i = 0; i < 6; i++) Assert.True(days.GetChild(i).GetChild(4).gameObject.activeSelf);
        Assert.True(days.GetChild(6).GetChild(0).gameObject.activeSelf);
        Assert.True(days.GetChild(6).GetComponent<Button>().interactable);
        Daily.Collect();
        Assert.Equal(new[] { 2 }, Packs);
        Assert.Equal(7, Player.GetCurrentDailyReward());
    }

    [Fact]
    public void SameDayAfterRestartShowsNoCalendar()
    {
        OpenHome();
        Daily.Collect();
        Restart();
        Assert.False(Calendar.activeSelf);
        Assert.Equal(600, Player.GetPlayerCoins());
    }

    [Fact]
    public void FirstSessionShowsNoCalendar()
    {
        MultiplayerParams.Instance.SetFirstSession(true);
        OpenHome();
        Assert.False(Calendar.activeSelf);
    }

    [Theory]
    [InlineData(0, 100, 0, -1)]
    [InlineData(4, 200, 0, -1)]
    [InlineData(1, 0, 15, -1)]
    [InlineData(3, 0, 20, -1)]
    [InlineData(6, 0, 0, 2)]
    [InlineData(13, 0, 0, 4)]
    [InlineData(20, 0, 0, 6)]
    public void CollectPaysByDayCount(int taken, int coins, int billetes, int pack)
    {
        OpenHome();
        Call(Player, "SetDailyReward", taken);
        // Home checked the calendar when it opened, using the old count, so the check runs again
        // after the count is changed.
        Daily.CheckDailyReward();
        Daily.Collect();
        Assert.Equal(500 + coins, Player.GetPlayerCoins());
        Assert.Equal(billetes, Player.GetPlayerBilletes());
        Assert.Equal(pack < 0 ? new int[0] : new[] { pack }, Packs);
    }
}
