/*
 * Builds the Home scene from code: each object is made with Go, and each component is attached
 * with Add, which records game components for Fill. Set wires serialized fields by name, and Build
 * ends with Fill. Fill gives every serialized Object field still empty a blank, or the first
 * recorded component of its type, so the order of Add calls also decides which instance fills such
 * a field. The helpers each build one subtree and return the component that the caller wires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// The "Home" scene: the menus, and the game content the scene keeps (the caps of the catalogue,
/// the formations and the missions). Objects are made in the order their Start methods need:
/// the top bar before the saver, the saver before the menus that read the loaded player.
/// </summary>
public static class Home
{
    /// <summary>Caps 0..15 are basic, 16..25 rare, 26..31 epic (the pack draws use these counts).</summary>
    public const int Basic = 16, Rare = 10, Epic = 6, Caps = Basic + Rare + Epic, Formations = 24;

    /// <summary>
    /// Fill must stay the last call, because it only treats components recorded before it runs and
    /// then clears that list.
    /// </summary>
    public static void Build()
    {
        // The AudioSource on this camera is the music source, handed later to the VS window and to
        // the sound settings.
        var cam = Go("Main Camera", null, "MainCamera");
        cam.AddComponent<Camera>();
        var music = cam.AddComponent<AudioSource>();
        Go("EventSystem").AddComponent<EventSystem>();
        Go("SFX").AddComponent<AudioSource>().gameObject.Add<SFX>();
        // GameSystem finds this object by name and takes its Animator for the Loading and Loaded
        // triggers, so the name must not change.
        Go("LoadingScreenCanvas").AddComponent<Animator>().gameObject.Add<LoadingScreenTips>();

        // Canvas-TopBar: child 11 is the reward window, child 16 the load-ad panel (AdsManager).
        var top = Go("Canvas-TopBar").transform;
        var topAnim = top.gameObject.AddComponent<Animator>();
        top.gameObject.Add<TopBarScript>();
        top.gameObject.Add<RateUIManager>();
        // GameSystem.HideLoadingScreen looks up "Canvas-TopBar" by name and reads this
        // DailyRewardsSetup, so both must stay on this object.
        var daily = top.gameObject.Add<DailyRewardsSetup>();
        var sobre = top.gameObject.Add<SobreOpeningManager>();
        // This makes seventeen plain children, Bar0 to Bar16; only indices 11 and 16 are used
        // below.
        var bar = top.Children<Transform>(17, "Bar");
        // The reward window starts hidden, and GameSystem.RewardRecived shows it; AdsManager gets
        // the same object.
        bar[11].gameObject.SetActive(false);
        var rewardPanel = bar[11].Children<Transform>(1, "Panel")[0];
        rewardPanel.Children<Transform>(4, "Part");
        rewardPanel.Child<Button>("Collect");
        bar[16].gameObject.SetActive(false);
        // The path runs Bar16, then Box0, then Row1, then a Text named Loading.
        var loadingText = bar[16].Children<Transform>(1, "Box")[0].Children<Transform>(2, "Row")[1].Child<Text>("Loading");

        var calendar = Go("Calendar", top, null, false);
        var days = Go("Days", calendar.transform).transform;
        // There are 21 day buttons, each holding five inactive mark children.
        foreach (var day in days.Children<Button>(21, "Day")) day.transform.Children<Transform>(5, "Mark", false);
        var offers = Go("Offers", top, null, false).transform;
        // Set returns its target so calls chain, and it throws MissingFieldException if the named
        // field does not exist, so renaming a field in DailyRewardsSetup breaks the build.
        daily.Set("TheObject", calendar).Set("TheParent", days)
            .Set("offers", offers.Children<Transform>(3, "Offer", false).Select(o => o.gameObject).ToArray())
            .Set("weekendOffer", Go("WeekendOffer", offers, null, false));

        var opening = Go("PackOpening", top, null, false).Add<OpenSobreScript>();
        var topPart = opening.transform.Child<Image>("TopPart");
        topPart.gameObject.AddComponent<Animation>();
        opening.TopStepsSprites = new Sprite[4];
        opening.Set("TopPart", topPart).Set("TopBarAnimator", topAnim);
        // Structs makes five ChapaRefs whose Object fields are filled with blanks parented under
        // the pack-opening object.
        sobre.Set("_topParts", Blanks<Sprite>(12)).Set("_bodyParts", Blanks<Sprite>(9)).Set("sobreOpenHelper", opening)
            .Set("chapasBasicasCount", Basic).Set("chapasRareCount", Rare).Set("chapasEpicasCount", Epic)
            .Set("referenciasChapas", Structs<SobreOpeningManager.ChapaRefs>(5, opening.transform));

        var db = Go("DataBaseManager");
        db.Add<DataBaseManager>();
        // AdsManager shares the reward window with GameSystem and uses Bar16 as its load-ad panel.
        db.Add<AdsManager>().Set("rewardWindow", bar[11].gameObject).Set("loadAdPanel", bar[16].gameObject).Set("loadingText", loadingText);
        // DataSaver is added after every top-bar component and before the menus, as the class
        // summary requires.
        Go("DataSaver").Add<DataSaver>();

        // Canvas-Main: child 2 holds TournamentScript (AdsManager); its Animator takes the menu triggers.
        var main = Go("Canvas-Main").transform;
        var mainAnim = main.gameObject.AddComponent<Animator>();
        main.gameObject.Add<MenuAnimatorHelper>();
        var gs = main.gameObject.Add<GameSystem>();
        var menu = Go("Menu", main).transform;
        var badge = menu.Child<Image>("NewChapasBadge", false);
        var note = Go("Notification", menu, null, false);
        var noCoins = Go("NoCurrency", menu, null, false);
        // GameSystem gets no localWindow, winPopUp, chapaMenu or formationMenu here; Fill wires
        // each to the first recorded component of its type.
        gs.Set("notification", note).Set("notificationText", note.transform.Child<Text>("Text"))
            .Set("noCurrencyWindow", noCoins).Set("noCurrencyText", noCoins.transform.Child<Text>("Text"))
            .Set("newChapasBadge", badge.gameObject).Set("rewardWindow", bar[11].gameObject).Set("rewardText", rewardPanel.Child<Text>("Text"));

        var catalog = Go("Catalog", main).transform;
        var selection = catalog.Child<Image>("Selection");
        // A single blank material is shared by every catalogue card.
        var grey = Blanks<Material>(1)[0];
        // Caps is 32, so the cards run Chapa0 to Chapa31.
        catalog.gameObject.Add<ChapaMenuController>().ChapasArray =
            Enumerable.Range(0, Caps).Select(i => Cap(catalog, i, selection, badge, grey)).ToArray();

        // Canvas-Main child 2; its script starts after the tournament's, whose Start raises the mission after a final.
        var missions = Go("Missions", main);
        // The shop tutorial starts before the tournament, whose Start clears the -5 it looks for.
        var tutorial = Go("ShopTutorial", main).Add<TutorialSetups>();
        var tt = tutorial.transform;
        // The tutorial gets nine inactive windows, two scroll views and four buttons.
        tutorial.Set("windows", tt.Children<Transform>(9, "Window", false).Select(w => w.gameObject).ToArray())
            .Set("scrolz", tt.Children<ScrollRect>(2, "Scroll")).Set("buttsToDisable", tt.Children<Button>(4, "Button"));
        // The tournament's components are added before the mission window's TournamentScript,
        // although the Missions object was created earlier.
        Tournament(main);
        Missions(missions);

        var formations = Go("Formations", main).transform;
        var frame = formations.Child<Image>("Selection");
        // This creates 24 items, Formation0 to Formation23, all sharing one selection frame.
        formations.gameObject.Add<FormationMenuController>().FormacionesArray =
            Enumerable.Range(0, Formations).Select(i => Formation(formations, i, frame)).ToArray();

        var local = Go("LocalWindow", main, null, false).Add<LocalWindowSetup>();
        foreach (var p in new[] { "P1", "P2" })
        {
            // This produces CapP1 and CapP2, and the matching fields _chapaDesignP1 and
            // _chapaDesignP2 are set by the composed name.
            var shown = Go("Cap" + p, local.transform);
            shown.AddComponent<Animation>();
            local.Set("_chapaDesign" + p, shown.transform.Child<Image>("Design"));
        }
        local.Set("LevelImages", Blanks<Sprite>(3)).Set("opponentButtons", local.transform.Children<Button>(4, "P2Button"));

        var vs = Go("VS", main).Add<VSWindow>();
        var from = Go("PotFrom", vs.transform).transform;
        // The position overload sets the world position after parenting, so PotTo sits at world
        // height 100.
        var to = Go("PotTo", new Vector3(0, 100, 0), vs.transform).transform;
        // Each pool is three inactive coins that fly from PotFrom to PotTo.
        vs.P1Pool = Coins(vs.transform, "P1Coin", from, to);
        vs.P2Pool = Coins(vs.transform, "P2Coin", from, to);
        vs.CoinsStates = Blanks<Sprite>(4);
        var dots = Go("Dots", vs.transform).transform;
        foreach (var d in dots.Children<Transform>(3, "Dot")) d.gameObject.AddComponent<Animation>();
        vs.Set("dotsParent", dots).Set("TopBarAnimator", topAnim).Set("mainCanvasAnimator", mainAnim).Set("mainAudioSource", music);

        var online = Go("Online", main).transform;
        online.gameObject.Add<MultiplayerManager>().Set("canvasmain", mainAnim).Set("topBar", topAnim);
        int[] fees = { 100, 1000, 5000 };
        var cards = online.Children<OnlineSetup>(3, "Mode");
        for (int i = 0; i < 3; i++)
            cards[i].Set("modeNumber", i).Set("cost", fees[i]).Set("prize", 2 * fees[i]).Set("goals", 2).Set("reqVictories", 3);

        Go("Profile", main, null, false).Add<ProfileUIController>();
        var settings = Go("Settings", main).Add<PlayerSoundSettings>().Set("musicSource", music);
        var panel = Go("SettingsPanel", settings.transform, null, false).Add<SettingsUIController>();
        var icons = Go("Icons", panel.transform).AddComponent<RectTransform>();
        icons.Children<Transform>(3, "Icon");
        // Set returns the panel itself, so scrollSpeed is assigned on the SettingsUIController.
        panel.Set("iconsScroll", icons).scrollSpeed = 20;
        // The credits restart when their end marker reaches the title; the strip wraps one 72-unit icon left.
        var credits = Go("Credits", panel.transform).AddComponent<RectTransform>();
        panel.Set("credits", credits).Set("creditsLimit", Go("CreditsEnd", new Vector3(0, -100, 0), credits).AddComponent<RectTransform>())
            .Set("titleCredits", Go("Title", new Vector3(0, 50, 0), panel.transform).AddComponent<RectTransform>())
            .Set("iconsLimit", Go("IconsLimit", new Vector3(-72, 0, 0), panel.transform).AddComponent<RectTransform>());
        Go("WinPopUp", main).Add<PopUpWinController>();

        Go("ChapaBuyer").Add<ChapaBuyer>();
        var ui = Go("UI").Add<ButtonScaler>();
        ui.DesiredScale = new Vector3(1.1f, 1.1f, 1.1f);
        ui.QuitWindow = ui.transform.Child<Image>("QuitWindow", false);
        Fill();
    }

    /// <summary>
    /// A catalogue card. Children: 0 base, 1 design, 2 second design, 3 light, 4 rarity, 5 the
    /// "new" marker. The type (0..5: attack, defence, effect and their pairs) raises its stats.
    /// </summary>
    static ChapaMenu Cap(Transform parent, int i, Image selection, Image badge, Material grey)
    {
        var card = parent.Child<ChapaMenu>("Chapa" + i);
        var art = card.transform.Children<Image>(5, "Art");
        foreach (var a in art) a.sprite = Sprite();
        Go("New", card.transform, null, false);
        // The ranges follow the constants: i=20 gives rarity 1, type 2 and base 6, so attack is 6,
        // defence 6 and effect 9; i=31 gives rarity 2 and type 1, so defence is 12 and the other
        // two are 9.
        int rarity = i < Basic ? 0 : i < Basic + Rare ? 1 : 2, type = i % 6, b = 3 + 3 * rarity;
        // Card names count from 1, while index stays 0-based.
        card.ChapaName = "Cap " + (i + 1);
        card.chapaRarity = rarity;
        card.baseAtk = b + (type == 0 || type == 3 || type == 4 ? 3 : 0);
        card.baseDef = b + (type == 1 || type == 3 || type == 5 ? 3 : 0);
        card.baseEff = b + (type == 2 || type == 4 || type == 5 ? 3 : 0);
        card.price = 1500;
        card.index = i;
        card._Base = art[0];
        card._Design = art[1];
        card._Design2 = art[2];
        card._Light = art[3];
        card._RarityImg = art[4];
        // type and the three references are set by name through reflection, not by direct
        // assignment.
        return card.Set("type", type).Set("SelectionItem", selection).Set("catalogNotification", badge).Set("GreyScaleMat", grey);
    }

    static FormationMenuScript Formation(Transform parent, int i, Image frame)
    {
        var item = parent.Child<FormationMenuScript>("Formation" + i);
        // The Image sits on the item's own object; the field picture is a separate child.
        item.gameObject.AddComponent<Image>();
        item.formationIndex = i;
        item._titleText = item.transform.Child<Text>("Title");
        item._titleText.text = "Formation " + (i + 1);
        item._campo = item.transform.Child<Image>("Field");
        item._campo.sprite = Sprite();
        return item.Set("SelectionItem", frame);
    }

    static Image[] Coins(Transform parent, string name, Transform from, Transform to)
    {
        // This makes three inactive coins named name0 to name2, each with a CoinMovingScript at
        // speed 5 and a maxTimeActive of two seconds.
        var coins = parent.Children<Image>(3, name, false);
        foreach (var c in coins)
        {
            var move = c.gameObject.Add<CoinMovingScript>();
            move.StartObject = from;
            move.Target = to;
            move.speed = 5;
            move.Set("maxTimeActive", 2f);
        }
        return coins;
    }

    /// <summary>A button whose object also plays an Animation, with its label as a child.</summary>
    static Button Btn(Transform parent, string name)
    {
        var b = parent.Child<Button>(name);
        b.gameObject.AddComponent<Animation>();
        // The Label Text child is created but not returned; callers only keep the Button.
        b.transform.Child<Text>("Label");
        return b;
    }

    /// <summary>
    /// The mission window (Canvas-Main child 2) and its sixty missions, ten to a cup. Each layout
    /// lists the player's caps (left of the ball, which they push towards the right goal), then
    /// the opponents (one more each cup, up to four), then the ball.
    /// </summary>
    static void Missions(GameObject screen)
    {
        var window = screen.Add<TournamentScript>();
        var t = window.transform;
        window.startReward = 1000;
        window.cups = Blanks<Sprite>(7);
        var missions = new TournamentScript.MissionChapas[60];
        for (int m = 0; m < missions.Length; m++)
        {
            // For m=25, mine is 1+25%3=2 and theirs is 1+min(3,2)=3; opponents reach four from
            // m=30 on.
            int mine = 1 + m % 3, theirs = 1 + Math.Min(3, m / 10);
            var pos = new List<TournamentScript.ChapasPos>();
            // The player's caps step left and up: (-6,-4), then (-9,0), then (-12,4).
            for (int k = 0; k < mine; k++) pos.Add(new TournamentScript.ChapasPos { x = -6 - 3 * k, y = -4 + 4 * k });
            for (int k = 0; k < theirs; k++) pos.Add(new TournamentScript.ChapasPos { x = 4 + 3 * k, y = 3 - 3 * k });
            // Even missions put the ball at (-2,0) and odd ones at (-2,-3); the ball is always the
            // last entry.
            pos.Add(new TournamentScript.ChapasPos { x = -2, y = m % 2 == 0 ? 0 : -3 });
            // myChapas marks how many leading entries are the player's; maxShots cycles through 3,
            // 4 and 5.
            missions[m] = new TournamentScript.MissionChapas { maxShots = 3 + m % 3, myChapas = mine, ChapaPos = pos.ToArray() };
        }
        // The window gets ten progress dots and a pool of five inactive coins.
        window.Set("ChapasData", missions).Set("dots", t.Children<Image>(10, "Dot")).Set("Pool", t.Children<Image>(5, "Coin", false))
            .Set("playButton", Btn(t, "Play")).Set("collectButton", Btn(t, "Collect")).Set("x2CollectButton", Btn(t, "CollectX2"));
    }

    /// <summary>The tournament bracket: 16, 8, 4 and 2 slots, each an Image child.</summary>
    static void Tournament(Transform main)
    {
        var bracket = Go("Tournament", main).Add<TournamentController>();
        var t = bracket.transform;
        // Each name serves as both the round object's name and the TournamentController field it
        // is stored in.
        foreach (var (field, n) in new[] { ("octavosObj", 16), ("cuartosObj", 8), ("semisObj", 4), ("finalObj", 2) })
        {
            var round = Go(field, t);
            round.transform.Children<Image>(n, "Slot");
            bracket.Set(field, round);
        }
        // P1Pool is five inactive coin images, separate from the mission window's pool.
        bracket.Set("playButton", Btn(t, "Play")).Set("cancelButton", Btn(t, "Cancel")).Set("P1Pool", t.Children<Image>(5, "Coin", false));
    }
}
