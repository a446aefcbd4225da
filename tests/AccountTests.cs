using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Account sync: DataBaseManager's public calls against the GameServer stand-in.</summary>
public class AccountTests : ServerTest
{
    /// <summary>
    /// True while GameSystem's connectionErrorWindow is active; the failure test hides it between
    /// steps so each later wait needs a new error.
    /// </summary>
    static bool ErrorShown => Get<GameObject>(Find<GameSystem>(), "connectionErrorWindow").activeSelf;

    [Fact]
    public void KnownDeviceLogsIn()
    {
        Post("CreateUserID.php", "unique_id", "phone-1");
        Post("CreateUserData.php", "id", "1", "name", "Ana");
        Post("UpdateUserCurrency.php", "id", "1", "coins", "1234", "billetes", "7");
        // Cap levels as a JSON object keyed by cap index: cap 0 at level 2 and cap 20 at level 3,
        // which the asserts below read back.
        Post("SetUserChapas.php", "id", "1", "chapasJSON", "{ \"0\":\"2\",\"20\":\"3\" }");
        Post("SetUserFormations.php", "id", "1", "formationsJSON", "[0,1,5]");
        OpenHomeOnServer();
        Player.SetChapaSelected(20);   // picked on this device before
        SystemInfo.deviceUniqueIdentifier = "phone-1";
        var loading = GameObject.Find("LoadingScreenCanvas").GetComponent<Animator>();
        // Cleared so that the later check for "Loaded" can pass only from a trigger set by this
        // login.
        loading.triggers.Clear();

        Db.GetUser("phone-1");
        Db.UpdateUserCurrency();   // started before the login's first answer
        // Waits on formation 5, from the posted list, as the sign that the login has applied the
        // server data.
        Until(() => Player.IsFormationUnlocked(5));

        Assert.Equal(("Ana", 1234, 7, 1), (Player.GetPlayerName(), Player.coins, Player.billetes, Player.id));
        // Formation 2 is not in the posted list [0,1,5], so it must stay locked.
        Assert.Equal((2, 3, 20, false), (Player.GetChapaLevel(0), Player.GetChapaLevel(20), Player.GetSelectedChapa(), Player.IsFormationUnlocked(2)));
        Assert.Equal("3", Get<UnityEngine.UI.Text>(Find<ChapaMenuController>().ChapasArray[20], "LevelText").text);   // menus refreshed
        Assert.Equal(("Home", true), (SceneManager.GetActiveScene().name, loading.triggers.Contains("Loaded")));
    }

    /// <summary>Both start on a second device: an unknown one, and one whose id has no data row.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NewOrBrokenAccountIsCreatedAndStartsTheTutorial(bool knownIdWithoutData)
    {
        Post("CreateUserID.php", "unique_id", knownIdWithoutData ? "phone-2" : "phone-1");
        OpenHomeOnServer();
        SystemInfo.deviceUniqueIdentifier = "phone-2";

        if (knownIdWithoutData) Db.GetUser("phone-2");
        else Db.GetFBUser("fb-unknown");   // falls back to the device id, which the server does not know
        // Reaching LocalScene marks that the new account was made and the tutorial started.
        Until(() => SceneManager.GetActiveScene().name == "LocalScene");

        // The new account takes id 2, since one id row already exists in both cases.
        Assert.Equal("2", Post("GetUserID.php", "unique_id", "phone-2"));
        Assert.Contains("\"Name\":\"Guest2\"", Post("GetUserData.php", "id", "2"));
        Assert.Equal(("{ }", "[0]"), (Post("GetUserChapas.php", "id", "2"), Post("GetUserFormations.php", "id", "2")));
        // Shows what became of id 1: phone-1's row is untouched and still takes a data row, while
        // the broken account's id 1 does not.
        Assert.Equal(knownIdWithoutData ? "FAIL" : "OK", Post("CreateUserData.php", "id", "1", "name", "x"));
        Assert.True(MultiplayerParams.Instance.IsFirstSession());
        Assert.Equal((2, 500, MultiplayerParams.GameMode.Tutorial), (Player.id, Player.coins, MultiplayerParams.Instance.GetGameMode()));
    }

    [Fact]
    public void ChapasFormationsAndUpdatesGoToTheServerAndBack()
    {
        Post("CreateUserID.php", "unique_id", "phone-1");
        Post("CreateUserData.php", "id", "1", "name", "Guest1");
        OpenHomeOnServer();
        SystemInfo.deviceUniqueIdentifier = "phone-1";
        Player.SetDBIndex(1);
        Player.SetPlayerName("Bea");
        (Player.coins, Player.billetes, Player.wongames, Player.totalgames, Player.goals, Player.mission) = (321, 4, 2, 6, 11, 3);
        Player.LevelUpChapa(3); Player.LevelUpChapa(3); Player.LevelUpChapa(20);
        Player.UnlockFormation(7); Player.UnlockFormation(23);

        Db.SetChapasData();
        // The expected JSON has cap 0 at level 1, which the test never sets, beside cap 3 levelled
        // twice and cap 20 once.
        Until(() => Post("GetUserChapas.php", "id", "1") == "{ \"0\":\"1\",\"3\":\"2\",\"20\":\"1\" }");
        Db.SetFormationsData();
        // Formations 0 and 1 are unlocked without any call here; 7 and 23 come from
        // UnlockFormation above.
        Until(() => Post("GetUserFormations.php", "id", "1") == "[0,1,7,23]");
        foreach (var (call, field) in new[] { ("UpdateUserName", "Bea"), ("UpdateUserCurrency", "\"Billetes\":\"4\""),
            ("UpdateUserMissionProgress", "\"mission\":\"3\""), ("UpdateUserStatistics", "\"goals\":\"11\"") })
        {
            // Each upload is invoked by name and then polled until its own field appears, so a
            // check cannot pass on an earlier upload's row.
            Call(Db, call);
            Until(() => Post("GetUserData.php", "id", "1").Contains(field));
        }

        MultiplayerParams.Instance.localPlayer = new PlayerData();   // another install of the same device
        Db.GetUser("phone-1");
        // Formation 23 was the last one unlocked above, so it signals that the reload finished.
        Until(() => Player.IsFormationUnlocked(23));
        Assert.Equal(("Bea", 321, 4, 2, 6, 11, 3), (Player.GetPlayerName(), Player.coins, Player.billetes, Player.wongames, Player.totalgames, Player.goals, Player.mission));
        Assert.Equal((1, 2, 1, true, false), (Player.GetChapaLevel(0), Player.GetChapaLevel(3), Player.GetChapaLevel(20), Player.IsFormationUnlocked(7), Player.IsFormationUnlocked(2)));
        Assert.DoesNotContain(server.FieldsSeen, field => field.StartsWith("db_"));   // no database credentials travel
    }

    [Fact]
    public void ServerDownEndsInTheConnectionError()
    {
        Post("CreateUserID.php", "unique_id", "phone-3");
        Post("CreateUserData.php", "id", "1", "name", "Cris");
        OpenHomeOnServer();
        // Only the chapas endpoint fails, so the login gets its first answers and then breaks.
        server.Failing.Add("GetUserChapas.php");
        Db.GetUser("phone-3");   // the login fails half way
        Until(() => ErrorShown);
        Get<GameObject>(Find<GameSystem>(), "connectionErrorWindow").SetActive(false);
        // Once the server is stopped, every later call gets no answer.
        server.Stop();
        SystemInfo.deviceUniqueIdentifier = "phone-3";

        Db.GetUser("phone-3");   // no answer, so it tries CreateUser
        Until(() => ErrorShown);
        Get<GameObject>(Find<GameSystem>(), "connectionErrorWindow").SetActive(false);
        Db.DeleteUser("phone-3");
        Until(() => ErrorShown);
    }
}
