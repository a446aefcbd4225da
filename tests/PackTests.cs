/*
 * Tests of buying and opening packs: bought packs queue in SobresPorAbrir, and the opening
 * animation advances by StepUp calls or by its own timer. OpenFinished reveals the drawn caps and
 * moves on to the next queued pack. The pack number picks the tier, in groups of three, and pack %
 * 3 picks the size: 1, 3 or 5 caps. Private lists, card texts, Animator ints and triggers are read
 * through Get.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PackTests : GameTest
{
    static SobreOpeningManager Packs => Find<SobreOpeningManager>();
    static OpenSobreScript Opening => Get<OpenSobreScript>(Packs, "sobreOpenHelper");
    /// <summary>
    /// The caps drawn for the pack at the head of the queue.
    /// </summary>
    static List<int> Drawn => Get<List<List<int>>>(Packs, "UnlockedChapas")[0];
    static Animator TopBar => Packs.GetComponent<Animator>();

    /// <summary>The "Sobre" animation shows the pack, as it does at each start.</summary>
    static void ShowPack()
    {
        // Turning the object off and on again re-runs its enable path, which starts the opening
        // display.
        Opening.gameObject.SetActive(false);
        Opening.gameObject.SetActive(true);
    }

    [Fact]
    public void PackBoughtWhileOneOpensWaitsItsTurn()
    {
        OpenHome();
        Packs.AddNewSobre(0);
        ShowPack();
        // The first pack starts opening before the second is bought, so the second must wait in
        // the queue.
        Opening.StepUp(0);
        Packs.AddNewSobre(2);
        Assert.Equal(new[] { 0, 2 }, Get<List<int>>(Packs, "SobresPorAbrir"));
        // CantidadChapas is pack % 3, the size index: 0 means one cap and 2 means five.
        Assert.Equal(0, TopBar.ints["CantidadChapas"]);
        Opening.StepUp(1);
        Opening.StepUp(2);
        Assert.Single(Get<UnityEngine.UI.Image>(Opening, "TopPart").GetComponent<Animation>().played);
        // One "Sobre" trigger for each pack shown.
        Assert.Equal(2, TopBar.triggers.Count(t => t == "Sobre"));

        // Finishing the first pack moves on to pack 2, so the size index becomes 2.
        Packs.OpenFinished();
        Assert.Equal(2, TopBar.ints["CantidadChapas"]);
        var five = Drawn.ToArray();
        var cards = Get<SobreOpeningManager.ChapaRefs[]>(Packs, "referenciasChapas");
        // The card labels list the drawn caps' names in draw order.
        Assert.Equal(five.Select(c => Find<ChapaMenuController>().ChapasArray[c].ChapaName), cards.Select(r => r.nameText.text));
        ShowPack();
        Opening.StepUp(0); Opening.StepUp(1); Opening.StepUp(2);
        Packs.OpenFinished();
        Assert.Empty(Get<List<int>>(Packs, "SobresPorAbrir"));

        var levels = Enumerable.Range(0, Home.Caps).Select(Player.GetChapaLevel).ToArray();
        // The starting cap at level 1, plus one level for each of the 1 + 5 caps drawn.
        Assert.Equal(1 + 6, levels.Sum());
        Restart();
        Assert.Equal(levels, Enumerable.Range(0, Home.Caps).Select(Player.GetChapaLevel));
    }

    [Fact]
    public void PackOpensByItselfAfterSixSeconds()
    {
        OpenHome();
        Packs.AddNewSobre(0);
        ShowPack();
        // At 5.9 s nothing has moved; by 6.5 s the opening has run through to step 3 by itself.
        Engine.Run(5.9f);
        Assert.Equal(0, Get<int>(Opening, "step"));
        Engine.Run(0.6f);
        Assert.Equal(3, Get<int>(Opening, "step"));
        Assert.Contains("Sobre", TopBar.triggers);
    }

    [Fact]
    public void SelectingTheNewCapClearsTheBadge()
    {
        OpenHome();
        Packs.AddNewSobre(3);
        // Pack 3 draws a single rare cap, which becomes the only new-cap notification.
        int cap = Drawn[0];
        var badge = Get<GameObject>(Find<GameSystem>(), "newChapasBadge");
        Assert.True(badge.activeSelf);
        Assert.Equal(new[] { cap }, MultiplayerParams.Instance.GetNewChapasNotifications());
        Find<ChapaMenuController>().ChapasArray[cap].Select();
        Assert.Empty(MultiplayerParams.Instance.GetNewChapasNotifications());
        Assert.False(badge.activeSelf);
    }

    [Theory]
    [InlineData(0, 1, 0, Home.Basic)]
    [InlineData(1, 3, 0, Home.Basic)]
    [InlineData(2, 5, 0, Home.Basic)]
    [InlineData(3, 1, Home.Basic, Home.Basic + Home.Rare)]
    [InlineData(4, 3, Home.Basic, Home.Basic + Home.Rare)]
    [InlineData(5, 5, Home.Basic, Home.Basic + Home.Rare)]
    [InlineData(6, 1, Home.Basic + Home.Rare, Home.Caps)]
    [InlineData(7, 3, Home.Basic + Home.Rare, Home.Caps)]
    [InlineData(8, 5, Home.Basic + Home.Rare, Home.Caps)]
    public void PackDrawsByTierAndSize(int pack, int caps, int first, int end)
    {
        OpenHome();
        Packs.AddNewSobre(pack);
        Assert.Equal(caps, Drawn.Count);
        Assert.All(Drawn, c => Assert.InRange(c, first, end - 1));
        // Each drawn cap adds one level, repeats included, on top of the starting cap's 1.
        Assert.Equal(1 + caps, Enumerable.Range(0, Home.Caps).Sum(Player.GetChapaLevel));
        Assert.Equal(pack % 3, TopBar.ints["CantidadChapas"]);
    }

    [Theory]
    [InlineData(0, "New!")]
    [InlineData(1, "Level up!")]
    [InlineData(9, "Max Level")]
    [InlineData(10, "Max Level")]
    public void RevealTellsWhatThePackDid(int level, string text)
    {
        OpenHome();
        var levels = Get<List<int>>(Player, "levelChapas");
        while (levels.Count < Home.Caps) levels.Add(0);
        for (int cap = Home.Basic + Home.Rare; cap < Home.Caps; cap++) levels[cap] = level;
        Packs.AddNewSobre(6);
        var card = Get<SobreOpeningManager.ChapaRefs[]>(Packs, "referenciasChapas")[0];
        Assert.Equal(text, card.newOrLevelText.text);
        Assert.Equal(System.Math.Min(level + 1, 10).ToString(), card.levelText.text);
    }
}
