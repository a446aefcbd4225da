using System;
using System.Linq;
using SaveGameFree;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CapTests : GameTest
{
    static string[] Shown(ChapaBuyer.ChapaInfoData d) => new[] { d.level.text, d.attackValue.text, d.defValue.text, d.effValue.text };

    static string[] Shown(ChapaMenu c) => new[] { Get<Text>(c, "LevelText").text, Get<Text>(c, "AtkText").text, Get<Text>(c, "DefText").text, Get<Text>(c, "EffText").text };

    [Fact]
    public void PlayerBuysUpgradesAndSelectsCaps()
    {
        OpenHome();
        var caps = Find<ChapaMenuController>().ChapasArray;
        var buyer = Find<ChapaBuyer>();
        var grey = Get<Material>(caps[1], "GreyScaleMat");
        Assert.Null(caps[0]._Design.material);
        Assert.Same(grey, caps[1]._Design.material);

        caps[1].ShowBuyDialogue(); // a basic defence cap, not owned: 1,500 with 500 coins
        Assert.True(buyer.buyPanel.activeSelf);
        Assert.Equal(Shown(caps[1]), Shown(buyer.currentChapa));
        buyer.BuyChapa();
        Assert.False(buyer.buyPanel.activeSelf);
        Assert.True(Get<GameObject>(Find<GameSystem>(), "noCurrencyWindow").activeSelf);
        Assert.Equal((500, 0), (Player.GetPlayerCoins(), Player.GetChapaLevel(1)));

        Player.AddCoinsToPlayer(4000);
        Set(DataSaver.Instance.rate, "date", DateTime.UtcNow.AddDays(-2));
        caps[1].ShowBuyDialogue();
        var next = Shown(buyer.upgradedChapa);
        buyer.BuyChapa();
        Assert.Equal((3000, 1), (Player.GetPlayerCoins(), Player.GetChapaLevel(1)));
        Assert.Null(caps[1]._Design.material);
        Assert.Equal(next, Shown(caps[1]));
        Assert.True(Get<GameObject>(Find<RateUIManager>(), "rateWindow").activeSelf);
        var save = Saver.Load<NewPlayerSaveData>("gamesave", PathType.PersistentDataPath);
        Assert.Equal((3000, 1), (save.money, save.chapas[1]));

        caps[1].ShowBuyDialogue(); // owned now: the window's current stats are the card's
        Assert.Equal(Shown(caps[1]), Shown(buyer.currentChapa));

        caps[1].Select();
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("SelectedChapa"), Player.GetSelectedChapa()));
        Assert.Same(caps[1]._Design.sprite, Get<Image>(TopBarScript.instance, "selectedChapa").sprite);

        caps[2].Select(); // not owned: nothing
        Assert.Equal(1, Player.GetSelectedChapa());

        for (int l = 0; l < 10; l++) Player.LevelUpChapa(30);
        Find<ChapaMenuController>().UpdateChapas();
        buyer.buyPanel.SetActive(false);
        caps[30].ShowBuyDialogue(); // an epic cap at level 10
        Assert.False(buyer.buyPanel.activeSelf);
    }

    /// <summary>
    /// Caps 0..5 are basic caps of the six types, 17 and 20 rare, 27 epic. The card shows the stats
    /// of its own level; a caller giving a level (the upgrade window, the CPU and online opponents)
    /// gets the same stats for that level whatever the card's own.
    /// </summary>
    [Theory]
    [InlineData(0, 10, 10, 8, 8)]
    [InlineData(1, 5, 4, 6, 4)]
    [InlineData(2, 5, 4, 4, 6)]
    [InlineData(3, 5, 5, 5, 4)]
    [InlineData(4, 5, 5, 4, 5)]
    [InlineData(5, 5, 4, 5, 5)]
    [InlineData(17, 0, 4, 5, 5)]
    [InlineData(20, 7, 8, 8, 10)]
    [InlineData(27, 1, 11, 11, 10)]
    public void StatsByTypeRarityAndLevel(int cap, int level, int atk, int def, int eff)
    {
        OpenHome(0.1f);
        var card = Find<ChapaMenuController>().ChapasArray[cap];
        card.UpdateData(level, cap);
        Assert.Equal(new[] { level, atk, def, eff }.Select(v => v.ToString()), Shown(card));
        card.UpdateData(0, cap);
        var a = card.GetChapaAttributes(level);
        Assert.Equal((atk, def, eff), (a.ataque, a.defensa, a.efecto));
    }
}
