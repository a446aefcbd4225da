using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The tutorial match (mode 5) and the shop tutorial that follows it in Home.</summary>
public class TutorialTests : ServerTest
{
    static GlobalGameManager Gm => Find<GlobalGameManager>();
    /// <summary>
    /// Resolved through the GlobalGameManager of the active scene, so it only works while
    /// LocalScene is loaded.
    /// </summary>
    static TutorialManager Tuto => Gm.GetTuto();
    /// <summary>
    /// Read by reflection from the private field tutorialStep, so renaming that field breaks every
    /// step check.
    /// </summary>
    static int Step => Get<int>(Tuto, "tutorialStep");
    static Vector3 At(string tag) => GameObject.FindGameObjectWithTag(tag).transform.position;
    static bool In(string scene) => SceneManager.GetActiveScene().name == scene;

    /// <summary>The two calls of the new-account path; the match runs until the player may shoot.</summary>
    static void StartTutorial()
    {
        MultiplayerParams.Instance.SetUpTutorial();
        SceneManager.LoadScene("LocalScene");
        Assert.True(Engine.RunUntil(Begun, 5));
    }

    /// <summary>
    /// Also handed to Until in the first test: the server reply arrives on another thread, so
    /// frames must run in real time before the scene can load.
    /// </summary>
    static bool Begun() => In("LocalScene") && Gm.gameHasBegun;

    /// <summary>Touches the player's cap, pulls 2 units to its right and lets go: the hint's alpha while aiming.</summary>
    static float Shoot()
    {
        float alpha = 0;
        // The lambda runs while the finger is still down, so it captures the hint's alpha during
        // aiming rather than after release.
        Drag(GameObject.FindGameObjectWithTag("Player"), Vector3.right * 2, 0.3f,
            () => alpha = GameObject.Find("TutorialCanvas").GetComponent<CanvasGroup>().alpha);
        return alpha;
    }

    /// <summary>The ball enters the left goal, as the engine reports it.</summary>
    static void Goal() =>
        GameObject.FindGameObjectWithTag("ball").SendMessage("OnTriggerEnter", GameObject.Find("PlayerGoal").GetComponent<Collider>());

    [Fact]
    public void NewAccountPlaysTheTutorialMatch()
    {
        OpenHomeOnServer();
        SystemInfo.deviceUniqueIdentifier = "phone-5";
        Db.GetUser("phone-5");
        Until(Begun);
        var hint = GameObject.Find("TutorialCanvas").GetComponent<Animator>();
        // Steps 0 to 3. After the goal of step 3, the loop's wait ends on the victory notification
        // instead of canShoot.
        for (int step = 0; step < 4; step++)
        {
            Engine.Run(2);   // the player reads the step's hint
            Assert.Equal((step, false), (Step, Gm.victoryNotification.activeSelf));
            Assert.Equal((Tuto.GetPlayerPosition(), Tuto.GetBallPosition()), (At("Player"), At("ball")));
            Assert.Contains("step" + step, hint.triggers);
            Gm.AcceptTutorial();
            // Distinct allows Accept to be fired more than once. The list is then cleared so that
            // the hint check on the retried step sees only new triggers.
            Assert.Equal(new[] { "Accept" }, hint.triggers.Distinct());
            hint.triggers.Clear();
            // A 2-unit pull is expected to leave alpha at 1 - 2/3 ≈ 0.333, compared to 3 decimals.
            Assert.Equal(1 - 2 / 3f, Shoot(), 3);   // the hint fades with the pull
            // The first shot of step 1 misses. The test waits for the reset, checks that the step
            // and cap position are restored, accepts again and shoots a second time.
            if (step == 1)
            {
                Assert.True(Engine.RunUntil(() => playerController.canShoot, 10));   // missed: the step again
                Assert.Equal((1, Tuto.GetPlayerPosition()), (Step, At("Player")));
                Assert.Contains("step1", hint.triggers);   // its hint again
                Gm.AcceptTutorial();
                Shoot();
            }
            // Waits 0.3 s after release before reporting the goal.
            Engine.Run(0.3f);
            Goal();
            Assert.True(Engine.RunUntil(() => playerController.canShoot || Gm.victoryNotification.activeSelf, 2));
        }
        // After the tutorial, tournamentState becomes -5; GameTest resets it to -1 before each
        // test.
        Assert.Equal(("VICTORY", -5), (Gm.victoryNotification.transform.GetChild(3).GetComponent<Text>().text, TournamentController.tournamentState));
        Assert.True(Engine.RunUntil(() => In("Home"), 8));
        Engine.Run(1);
        Assert.True(Get<GameObject[]>(Find<TutorialSetups>(), "windows")[0].activeSelf);   // the shop tutorial begins
    }

    /// <summary>
    /// Each row gives the step, then the ball's x and y and the player cap's x and y after the
    /// reset (both at z -0.97), and the full position of the opponent's first cap.
    /// </summary>
    [Theory]
    [InlineData(0, -11.6f, -.7f, -7.88f, -.7f, 0, 0, 3.5f)]
    [InlineData(1, -8.2f, -.7f, 0, -.7f, -16, 1.28f, -.97f)]
    [InlineData(2, -7.56f, -6.37f, -2.91f, -.7f, -7.55f, -.8f, -.97f)]
    [InlineData(3, -10.17f, -8.09f, -7.81f, -10.17f, -16.97f, 1.86f, -.97f)]
    public void AMissPutsTheStepBackAndCountsAnAttempt(int step, float bx, float by, float px, float py, float ex, float ey, float ez)
    {
        OpenHome();
        StartTutorial();
        // Jumps straight to the step. The attempt counter for step n is intentosFase(n+1); for
        // example, step 0 is checked in intentosFase1.
        Set(Tuto, "tutorialStep", step);
        Shoot();
        Assert.True(Engine.RunUntil(() => playerController.canShoot, 10));
        Assert.Equal((step, 1), (Step, Get<int>(Tuto, "intentosFase" + (step + 1))));
        Assert.Equal(new Vector3(bx, by, -.97f), At("ball"));
        Assert.Equal(new Vector3(px, py, -.97f), At("Player"));
        Assert.Equal(new Vector3(ex, ey, ez), PlayerAI.player2Team[0].transform.position);
    }

    [Fact]
    public void LeavingFromPauseLeadsToTheShopTutorial()
    {
        OpenHome();
        // Set true here so the last shop step can be seen to clear it.
        MultiplayerParams.Instance.SetFirstSession(true);
        StartTutorial();
        Gm.LeaveGameButton();
        Gm.LeaveGame(true);
        Assert.True(Engine.RunUntil(() => In("Home"), 3));
        Assert.Equal(-5, TournamentController.tournamentState);
        Engine.Run(1);

        var shop = Find<TutorialSetups>();
        var windows = Get<GameObject[]>(shop, "windows");
        Assert.True(windows[0].activeSelf);
        shop.AdvanceStep();   // the shop button's hint
        Assert.True(windows[1].activeSelf && !windows[0].activeSelf);
        shop.AdvanceStep();   // the shop is open
        shop.AdvanceStep();   // the pack is bought
        Engine.Run(1);
        Assert.Equal("FREE", Get<Text>(shop, "sobrePrice").text);
        var sobres = Find<SobreOpeningManager>();
        sobres.AddNewSobre(0);
        var opening = Get<OpenSobreScript>(sobres, "sobreOpenHelper");
        opening.gameObject.SetActive(true);   // the top bar's "Sobre" animation shows it
        // Three taps, 0 to 2, finish the opening; only then is the third shop window shown.
        for (int tap = 0; tap < 3; tap++) opening.StepUp(tap);
        Assert.True(windows[2].activeSelf);
        // Seven calls, for steps 4 to 10; the first-session flag survives them all and clears only
        // on the next call.
        for (int s = 4; s < 11; s++) shop.AdvanceStep();
        Assert.True(MultiplayerParams.Instance.IsFirstSession());
        shop.AdvanceStep();   // the last step
        Assert.False(MultiplayerParams.Instance.IsFirstSession());
    }
}
