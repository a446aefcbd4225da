using System;
using System.Collections.Generic;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsRateTests : GameTest
{
    [Theory]
    [InlineData(1, 5, 500, "You have received 5 tickets!")]
    [InlineData(2, 0, 600, "You have received 100 coins!")]
    public void RewardedAdPaysByType(int type, int billetes, int coins, string text)
    {
        // Type 1 pays 5 tickets and type 2 pays 100 coins on top of the 500 that a new player
        // starts with.
        OpenHome();
        Find<AdsManager>().ShowRewardedVideo(type);
        Engine.Run(.5f);
        var gs = Find<GameSystem>();
        var window = Get<GameObject>(gs, "rewardWindow");
        Assert.Equal((billetes, coins, text, true), (Player.billetes, Player.coins, Get<Text>(gs, "rewardText").text, window.activeSelf));
        var bar = TopBarScript.instance;
        Assert.Equal((coins.ToString("N0"), billetes.ToString()), (Get<Text>(bar, "coinsText").text, Get<Text>(bar, "moneyText").text));
        // The fifth child of the window's first child is the button whose click must hide the
        // window.
        window.transform.GetChild(0).GetChild(4).GetComponent<Button>().onClick.Invoke();
        Assert.False(window.activeSelf);
    }

    [Theory]
    [InlineData(true, "Couldn't fetch adv.")]
    [InlineData(false, "Couldn't complete incetivized adv.")]
    public void FailedRewardedAdGivesNothing(bool fetchFails, string note)
    {
        OpenHome();
        // The fetch or the show is made to fail once, before the call, so each note text matches
        // one kind of failure.
        if (fetchFails) HZIncentivizedAd.FailNextFetch(); else HZIncentivizedAd.IncompleteNextShow();
        var ads = Find<AdsManager>();
        ads.ShowRewardedVideo(1);
        Engine.Run(.5f);
        var gs = Find<GameSystem>();
        Assert.Equal((0, 500, note), (Player.billetes, Player.coins, Get<Text>(gs, "notificationText").text));
        Assert.False(Get<GameObject>(ads, "loadAdPanel").activeSelf || gs._viewingAd);
    }

    [Fact]
    public void LoadingPanelDotsRunThenCloseAfterTenSeconds()
    {
        OpenHome();
        var ads = Find<AdsManager>();
        ads.ShowRewardedVideo(2);
        // With no display listener the ad never reports back, so only the ten-second timeout can
        // close the panel.
        HZIncentivizedAd.RemoveDisplayListener(); // no ad state ever comes back
        float start = Time.time;
        var panel = Get<GameObject>(ads, "loadAdPanel");
        var text = Get<Text>(ads, "loadingText");
        var seen = new SortedSet<string>();
        Assert.True(Engine.RunUntil(() => { seen.Add(text.text); return !panel.activeSelf; }, 12f));
        Assert.Equal(new[] { "Loading ad", "Loading ad.", "Loading ad..", "Loading ad..." }, seen);
        Assert.InRange(Time.time - start, 10f, 10.4f);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void InterstitialUnlessNoAds(int noAds, bool shown)
    {
        OpenHome();
        PlayerPrefs.SetInt("NOADS", noAds);
        string log = StartTests.Logged(() => Find<AdsManager>().ShowInterstitial());
        Assert.Equal(shown, log.Contains("Heyzap interstitial: shown"));
    }

    static void BuyCap(int i)
    {
        // Opens the buy window for cap i and buys it; Player must already hold enough coins for
        // the purchase to go through.
        Find<ChapaMenuController>().ChapasArray[i].ShowBuyDialogue();
        Find<ChapaBuyer>().BuyChapa();
    }

    /// <summary>A cap bought asks for a rating when due; the next purchase does not.</summary>
    [Theory]
    [InlineData(false, false, 2, true)]
    [InlineData(true, false, 2, false)]
    [InlineData(false, true, 2, false)]
    [InlineData(false, false, .5, false)]
    public void RatePromptOnlyWhenDue(bool rated, bool never, double daysAgo, bool opens)
    {
        OpenHome();
        var rate = DataSaver.Instance.rate;
        Set(rate, "rated", rated);
        Set(rate, "neverAsk", never);
        // The date of the last request is 2 days back for the due case; half a day back counts as
        // too recent to ask.
        Set(rate, "date", DateTime.UtcNow.AddDays(-daysAgo));
        Player.coins = 10000;
        var ui = Find<RateUIManager>();
        var window = Get<GameObject>(ui, "rateWindow");
        BuyCap(1);
        Assert.Equal(opens, window.activeSelf);
        // Later closes the prompt, so the second purchase tests that no rating is asked again
        // right away.
        ui.Later();
        BuyCap(2);
        Assert.Equal(1, Player.GetChapaLevel(2));
        Assert.False(window.activeSelf);
    }

    [Theory]
    [InlineData("RateNow", true, false)]
    [InlineData("Later", false, false)]
    [InlineData("Never", false, true)]
    public void RateAnswerIsKeptAcrossRestart(string button, bool rated, bool never)
    {
        OpenHome();
        DataSaver.Instance.rate.ShowWindow();
        var ui = Find<RateUIManager>();
        Assert.True(Get<GameObject>(ui, "rateWindow").activeSelf);
        Call(ui, button);
        Assert.False(Get<GameObject>(ui, "rateWindow").activeSelf);
        Assert.Equal(rated, Application.lastOpenedURL == "market://details?id=com.example.tabletopsoccer");
        var date = Get<DateTime>(DataSaver.Instance.rate, "date");
        // The answer and its date must survive Restart; they are read back from the new DataSaver
        // instance.
        Restart();
        var rate = DataSaver.Instance.rate;
        Assert.Equal((rated, never, date), (Get<bool>(rate, "rated"), Get<bool>(rate, "neverAsk"), Get<DateTime>(rate, "date")));
    }
}
