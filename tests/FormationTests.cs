/*
 * Buys and selects formations from Home's formation menu, paying in coins or billetes. The tests
 * check that purchases reach the save file and are still shown after a trip through a match and
 * back to Home. An entry's Action buys a locked formation when the balance allows and selects it.
 * A failed purchase leaves a message in GameSystem's noCurrencyText.
 */
using SaveGameFree;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FormationTests : MatchTest
{
    [Fact]
    public void PlayerUnlocksFormationsWithCoinsAndBilletes()
    {
        OpenHome();
        var f = Find<FormationMenuController>().FormacionesArray;
        Assert.False(Get<GameObject>(f[0], "buyZone").activeSelf);
        Assert.True(Get<GameObject>(f[3], "buyZone").activeSelf);
        Assert.Equal(4500.ToString("N0"), Get<Text>(f[3], "costText").text);

        var gs = Find<GameSystem>();
        f[3].Action(); // 4,500 coins with 500
        Assert.Equal("You don't have enough coins!", Get<Text>(gs, "noCurrencyText").text);
        f[16].Action(); // 600 billetes with none
        Assert.Equal("You don't have enough tickets!", Get<Text>(gs, "noCurrencyText").text);
        Assert.False(Player.IsFormationUnlocked(3) || Player.IsFormationUnlocked(16));

        // 4,500 added to the 500 a fresh player holds makes 5,000. The purchase leaves 500 and
        // also selects formation 3.
        Player.AddCoinsToPlayer(4500);
        f[3].Action();
        Assert.True(Player.IsFormationUnlocked(3));
        Assert.Equal((500, 3), (Player.GetPlayerCoins(), Player.GetSelectedFormation()));
        Assert.False(Get<GameObject>(f[3], "buyZone").activeSelf);

        Player.AddbilletesToPlayer(700);
        f[16].Action();
        Assert.Equal((100, 16), (Player.GetPlayerBilletes(), Player.GetSelectedFormation()));
        // Reading the save file through SaveGameFree shows that both unlocks and both balances
        // were stored, not only held in memory.
        var save = Saver.Load<NewPlayerSaveData>("gamesave", PathType.PersistentDataPath);
        Assert.True(save.formations[3] && save.formations[16]);
        Assert.Equal((500, 100), (save.money, save.billetes));

        f[1].Select();
        Assert.Equal(1, Player.GetSelectedFormation());
    }

    [Fact]
    public void BackFromAMatchTheMenuShowsWhatThePlayerOwns()
    {
        OpenHome();
        // 4,000 plus the starting 500 is exactly formation 3's price of 4,500.
        Player.AddCoinsToPlayer(4000);
        Find<FormationMenuController>().FormacionesArray[3].Action();
        PlayFromHome(0);
        Gm.LeaveGameButton();
        Gm.LeaveGame(true);
        BackHome(5);

        var f = Find<FormationMenuController>().FormacionesArray;
        Assert.False(Get<GameObject>(f[3], "buyZone").activeSelf);
        Assert.True(Get<GameObject>(f[17], "buyZone").activeSelf);
        Assert.Equal(600.ToString("N0"), Get<Text>(f[17], "costText").text);
        // Selecting formation 17, which is still locked, leaves formation 3 selected.
        f[17].Select();
        Assert.Equal(3, Player.GetSelectedFormation());
    }
}
