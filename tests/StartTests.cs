using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void NewPlayerOpensHome()
    {
        OpenHome();
        Assert.True(File.Exists(Path.Combine(Data, "gamesave")));
        Assert.Equal(500, Player.GetPlayerCoins());
        Assert.Equal(1, Player.GetChapaLevel(0));
        Assert.True(Player.IsFormationUnlocked(0) && Player.IsFormationUnlocked(1));
        Assert.NotNull(DataSaver.Instance.rate);
        Assert.Contains("Loaded", GameObject.Find("LoadingScreenCanvas").GetComponent<Animator>().triggers);
    }
}
