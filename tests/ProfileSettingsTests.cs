/*
 * Tests of the profile panel, the name-editing rules, sound settings that persist across a
 * restart, the scrolling credits and icons in Settings, and the rate and quit buttons. Panels are
 * activated with SetActive so their enable logic runs, and their serialized fields are read
 * through Get.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProfileSettingsTests : GameTest
{
    /// <summary>
    /// Transform.Find also reaches inactive children, which GameObject.Find cannot, so the closed
    /// menus can still be found under the canvas.
    /// </summary>
    static T Menu<T>(string name) where T : Component =>
        GameObject.Find("Canvas-Main").transform.Find(name).GetComponent<T>();

    /// <summary>
    /// Returns the notification text and, through shown, whether the notification is visible; the
    /// text can be left over from before, so callers compare it only when shown is true.
    /// </summary>
    static string Note(out bool shown)
    {
        var gs = Find<GameSystem>();
        shown = Get<GameObject>(gs, "notification").activeSelf;
        return Get<Text>(gs, "notificationText").text;
    }

    [Theory]
    [InlineData(0, 0, "0")]
    [InlineData(3, 0, "0")]
    [InlineData(4, 1, "1 (25%)")]
    public void ProfileShowsThePlayer(int games, int won, string wins)
    {
        OpenHome();
        Player.billetes = 5; Player.totalgames = games; Player.wongames = won; Player.goals = 9;
        var profile = Menu<ProfileUIController>("Profile");
        profile.gameObject.SetActive(true);
        Assert.Equal((Player.GetPlayerName(), "500", "5", games.ToString(), wins, "9"),
            (Get<Text>(profile, "name").text, Get<Text>(profile, "coins").text, Get<Text>(profile, "billetes").text,
             Get<Text>(profile, "totalgames").text, Get<Text>(profile, "wongames").text, Get<Text>(profile, "goals").text));
        // Cap 0 is a new player's selected cap, so its design sprite must be the exact one the
        // profile shows.
        Assert.Same(Find<ChapaMenuController>().ChapasArray[0]._Design.sprite, Get<Image>(profile, "designChapa").sprite);
    }

    /// <summary>null types nothing: the field keeps the name EditNameButton put there.</summary>
    [Theory]
    [InlineData("Al", null)]
    [InlineData("Al'x", "Do not use special characters")]
    [InlineData("Al\\x", "Do not use special characters")]
    [InlineData("Al/x", "Do not use special characters")]
    [InlineData("ThisNameIsTooLong", "Name is too long.")]
    [InlineData(null, null)]
    [InlineData("Pepe", null)]
    public void NameRules(string typed, string note)
    {
        OpenHome();
        string before = Player.GetPlayerName();
        var profile = Menu<ProfileUIController>("Profile");
        profile.gameObject.SetActive(true);
        profile.EditNameButton();
        if (typed != null) Get<InputField>(profile, "nameInput").text = typed;
        profile.CheckInputText();
        string after = typed == "Pepe" ? "Pepe" : before;
        Assert.Equal(after, Player.GetPlayerName());
        Assert.Equal(after, Get<Text>(TopBarScript.instance, "playerName").text);
        string text = Note(out bool shown);
        // A notification appears exactly when a rule rejects the name.
        Assert.Equal(note != null, shown);
        if (shown) Assert.Equal(note, text);
    }

    [Fact]
    public void SoundSettingsHoldAfterRestart()
    {
        OpenHome();
        var ui = Menu<SettingsUIController>("Settings/SettingsPanel");
        ui.gameObject.SetActive(true);
        // Each switch toggles, so one switch before the restart mutes the effects and silences the
        // music, and a second switch after it restores them.
        ui.SwitchSFX();
        ui.SwitchMusic();
        Restart();
        var sfx = SFX.Instance.GetComponent<AudioSource>();
        var music = Camera.main.GetComponent<AudioSource>();
        Assert.Equal((true, 0f), (sfx.mute, music.volume));
        ui = Menu<SettingsUIController>("Settings/SettingsPanel");
        ui.gameObject.SetActive(true);
        // One frame lets the panel set its button sprites from the saved settings.
        Engine.Step();
        Assert.Same(ui.off_button, Get<Image>(ui, "soundButton").sprite);
        ui.SwitchSFX();
        ui.SwitchMusic();
        // Switching back gives unmuted effects, music at 0.25 and both preferences saved as 1.
        Assert.Equal((false, .25f, 1, 1), (sfx.mute, music.volume, PlayerPrefs.GetInt("SFX"), PlayerPrefs.GetInt("Music")));
        Assert.Same(ui.on_button, Get<Image>(ui, "musicButton").sprite);
    }

    [Fact]
    public void CreditsAndIconsScrollWhileOpen()
    {
        OpenHome();
        var ui = Menu<SettingsUIController>("Settings/SettingsPanel");
        var credits = Get<RectTransform>(ui, "credits");
        var icons = Get<RectTransform>(ui, "iconsScroll");
        var first = icons.GetChild(0);
        ui.gameObject.SetActive(true);
        Engine.Run(2f);
        Assert.InRange(credits.localPosition.y, 30f, 50f);
        Assert.InRange(icons.localPosition.x, -50f, -30f);
        Engine.Run(2f);
        // Icons that scroll off are moved to the end of the row, so after 4 s the first icon is
        // third and the row's x is back in range.
        Assert.Same(first, icons.GetChild(2));
        Assert.InRange(icons.localPosition.x, -72f, 0f);
        Engine.Run(4f);
        // The credits wrap around, coming back down into 0–20 after 8 s.
        Assert.InRange(credits.localPosition.y, 0f, 20f);
        ui.gameObject.SetActive(false);
        var stopped = credits.localPosition;
        Engine.Run(1f);
        // Deactivating the panel stops the scrolling.
        Assert.Equal(stopped, credits.localPosition);
    }

    [Fact]
    public void StoreAndQuitButtons()
    {
        OpenHome();
        Menu<SettingsUIController>("Settings/SettingsPanel").RateButton();
        Assert.Equal("market://details?id=com.example.tabletopsoccer", Application.lastOpenedURL);
        var scaler = Find<ButtonScaler>();
        Assert.False(scaler.QuitWindow.gameObject.activeSelf);
        // Holding Escape for one frame must open the quit window.
        Input.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Assert.True(scaler.QuitWindow.gameObject.activeSelf);
        scaler.QuitGame();
        Assert.True(Application.quitRequested);
    }
}
