/*
 * Tests of first start and saving: a new player's save file and top bar, the loading screen, the
 * order of ad events in the log, coins and billetes across a restart, migration of an older save
 * file, and deleting the save data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SaveGameFree;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>What the game logs while it runs, as the host prints it.</summary>
    internal static string Logged(Action run)
    {
        // The previous writer is restored in finally, so later output goes back to the host even
        // if run throws.
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { run(); } finally { Console.SetOut(old); }
        return log.ToString();
    }

    static NewPlayerSaveData Saved() => Saver.Load<NewPlayerSaveData>("gamesave", PathType.PersistentDataPath);

    [Fact]
    public void NewPlayerOpensHome()
    {
        string log = Logged(() => OpenHome());
        var save = Saved();
        // A new player starts with 500 coins and cap 0 at level 1.
        Assert.Equal((500, 1, Player.GetPlayerName()), (save.money, save.chapas[0], save.playerName));
        // Formations 0 and 1 start unlocked and formation 2 starts locked.
        Assert.True(save.formations[0] && save.formations[1] && !save.formations[2]);
        var bar = TopBarScript.instance;
        Assert.Equal((Player.GetPlayerName(), "500"), (Get<Text>(bar, "playerName").text, Get<Text>(bar, "coinsText").text));
        Assert.Same(DataSaver.Instance.rate, Get<RateManager>(Find<RateUIManager>(), "rate"));
        Assert.Contains("Loaded", GameObject.Find("LoadingScreenCanvas").GetComponent<Animator>().triggers);
        // The three ad events must appear in this order; (.|\n)* allows any text, including line
        // breaks, between them.
        Assert.Matches("HandleAdLoaded(.|\n)*HandleOnAdOpened(.|\n)*HandleOnAdClosed(.|\n)*Tapdaq interstitial start: shown", log);
        Assert.StartsWith("Tip: ", Get<Text>(Find<LoadingScreenTips>(), "tipsText").text);

        string name = Player.GetPlayerName();
        Restart();
        Assert.Equal(name, Player.GetPlayerName());
        Assert.Equal(name, Get<Text>(TopBarScript.instance, "playerName").text);
    }

    [Fact]
    public void CoinsAndBilletesSurviveARestartAndShowInTheBar()
    {
        OpenHome();
        Player.AddCoinsToPlayer(2500, false);
        Player.AddbilletesToPlayer(200);
        Restart();
        // 500 + 2500 gives 3000; the bar formats it with group separators through "N0".
        Assert.Equal((3000, 200), (Player.GetPlayerCoins(), Player.GetPlayerBilletes()));
        var bar = TopBarScript.instance;
        Assert.Equal((3000.ToString("N0"), "200"), (Get<Text>(bar, "coinsText").text, Get<Text>(bar, "moneyText").text));
    }

    [Fact]
    public void OldSaveIsMigrated()
    {
        var old = new PlayerSaveData("Veteran") { money = 1234, mission = 7 };
        old.SetListaChapas(new List<int> { 2, 0, 0, 4 });
        old.chapas.Add(20, 3);   // past a new player's 15 caps
        old.SetListaFormations(new List<bool> { true, true, false, true });
        // The old file is written before startup so that loading finds it and migrates it.
        Saver.Save(old, "GEIMSEIF", PathType.PersistentDataPath);
        OpenHome();
        Assert.Equal(("Veteran", 1234, 4, 7), (Player.GetPlayerName(), Player.GetPlayerCoins(), Player.GetChapaLevel(3), Player.mission));
        Assert.True(Player.IsFormationUnlocked(3) && Player.GetChapaLevel(20) == 3);
        // After migration the old file is gone and the new save holds the same name and money.
        Assert.False(File.Exists(Path.Combine(Data, "GEIMSEIF")));
        Assert.Equal(("Veteran", 1234), (Saved().playerName, Saved().money));
    }

    [Fact]
    public void DeleteSaveDataResetsAndRewrites()
    {
        OpenHome();
        string name = Player.GetPlayerName();
        Player.UnlockFormation(5);
        DataSaver.Instance.DeleteSaveData();
        Assert.NotEqual(name, Player.GetPlayerName());
        Assert.Equal(0, Player.GetChapaLevel(0));
        Assert.False(Player.IsFormationUnlocked(5));
        var save = Saved();
        // The reset data is written straight back to the save file.
        Assert.Equal((Player.GetPlayerName(), 0, false), (save.playerName, save.chapas[0], save.formations[5]));
    }
}
