using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// The match scenes ("LocalScene", "MultiplayerScene") and the prefabs that code instantiates by
/// name. The table spans x -16..16 and y -9.5..8; P1 plays on the left and attacks the goal on
/// the right. Collisions are not simulated: the goal and corner triggers and the walls are there
/// for the host or a test to deliver to the ball and the caps.
/// </summary>
public static class Match
{
    public static void Build(bool online)
    {
        var cam = Go("Main Camera", new Vector3(0, 0, -10), null, "MainCamera");
        cam.AddComponent<Camera>().orthographicSize = 10;
        cam.AddComponent<AudioSource>();
        cam.Add<CameraShake>().camTransform = cam.transform;
        Go("SFX").AddComponent<AudioSource>().gameObject.Add<SFX>();
        Go("LoadingScreenCanvas").AddComponent<Animator>().gameObject.Add<LoadingScreenTips>();
        Go("Particles").Add<ParticlePool>().sparks = Go("Sparks").transform.Children<ParticleSystem>(3, "Spark");

        var helpers = Go("LevelHelpers");
        helpers.Add<TurnManager>();
        var resetter = helpers.Add<UnitResetter>();
        resetter.playerGoalTop = Go("playerGoalTop", new Vector3(-15.5f, 3, 0)).transform;
        resetter.playerGoalBot = Go("playerGoalBot", new Vector3(-15.5f, -3, 0)).transform;
        resetter.opponentGoalTop = Go("opponentGoalTop", new Vector3(15.5f, 3, 0)).transform;
        resetter.opponentGoalBot = Go("opponentGoalBot", new Vector3(15.5f, -3, 0)).transform;

        Go("playerAI", null, "playerAI").Add<PlayerAI>();
        Go("opponentAI", null, "opponentAI").Add<OpponentAI>();
        Go("playerGoalCenter", new Vector3(-17.5f, 0, -0.5f));
        Go("opponentGoalCenter", new Vector3(17.5f, 0, -0.5f));
        Trigger("PlayerGoal", "playerGoalTrigger", new Vector3(-18, 0, -0.5f));
        Trigger("OpponentGoal", "opponentGoalTrigger", new Vector3(18, 0, -0.5f));
        foreach (var x in new[] { -16f, 16f })
            foreach (var y in new[] { -9.5f, 8f })
                Trigger("Corner", "corner", new Vector3(x, y, -0.5f));
        Go("WallTop", new Vector3(0, 8.8f, -0.5f), null, "wall");
        Go("WallBottom", new Vector3(0, -10.3f, -0.5f), null, "wall");
        Go("WallLeft", new Vector3(-16.8f, 0, -0.5f), null, "wall");
        Go("WallRight", new Vector3(16.8f, 0, -0.5f), null, "wall");

        Go("mouseHelperBegin", null, "mouseHelperBegin").Add<mouseFollow>();
        var pivot = Go("ArrowPivot");
        var arrow = Go("Arrow", new Vector3(2, 0, 0), pivot.transform, "helperArrow");
        arrow.AddComponent<SpriteRenderer>();
        arrow.transform.Child<LineRenderer>("Prolongacion");
        arrow.Add<ArrowRotation>();

        var gc = Go("_GameController");
        var gm = gc.Add<GlobalGameManager>();
        gc.Add<InputManager>();
        gc.Add<InGameAdsManager>();
        var ballSkin = Go("BallSkin");
        ballSkin.AddComponent<MeshRenderer>();
        gm.balonMaterial = ballSkin;
        gm.texturascampos = Blanks<Texture>(1);
        gm.coloresExterior = new[] { new Color(1, 1, 1, 1) };
        gm.texturasBalon = Blanks<Texture>(1);
        gm.victoryNotification = Go("Victory", gc.transform, null, false);
        // Child 3 shows the result: VICTORY as the scene has it, unless the code writes another.
        gm.victoryNotification.transform.Children<Text>(4, "Label")[3].text = "VICTORY";
        gm.notification = Go("Notification", gc.transform, null, false);
        gm.notification.AddComponent<Animation>();
        var goal = Go("GoalNotification", gc.transform, null, false);
        goal.AddComponent<CanvasGroup>();
        goal.Add<ShakeGoalLetters>();
        foreach (var letter in goal.transform.Children<ObjectShake>(4, "Letter")) letter.camTransform = letter.transform;
        gm.Set("goalNotification", goal);

        Go("Pause").Add<PauseManager>();
        Go("Tuner").Add<ChapasTuner>();
        var menu = Go("FormationsMenu", gc.transform, null, false);
        var frame = menu.transform.Child<Image>("Selection");
        menu.Add<InGameFormationsManager>().Set("formations", menu.transform.Children<InGameFormation>(Home.Formations, "Formation").Select(f =>
        {
            f.gameObject.AddComponent<Image>();
            return f.Set("selection", frame);
        }).ToArray());

        if (online)
        {
            var mp = Go("MP");
            mp.AddComponent<PhotonView>().viewID = 1;
            pivot.AddComponent<PhotonView>().viewID = 2;
            arrow.AddComponent<PhotonView>().viewID = 3;
            var ui = Go("MPUI").Add<MPGameUI>();
            var waiting = Go("WaitingPanel", ui.transform);
            waiting.AddComponent<Animation>();
            ui.Set("waitingPlayerPanel", waiting);
            mp.Add<MultiplayerLevelManager>().Set("ui", ui);
        }
        else
        {
            Ball(false);
            int f1 = MultiplayerParams.Instance.GetFormationP1(), f2 = MultiplayerParams.Instance.GetFormationP2();
            for (int i = 0; i < 5; i++) Unit("P1Unit" + i, "Player", FormationManager.getPositionInFormation(f1, i));
            for (int i = 0; i < 5; i++)
            {
                var p = FormationManager.getPositionInFormation(f2, i);
                Unit("P2Unit" + i, "Opponent", new Vector3(-p.x, p.y, p.z));
            }
            // The tutorial (mode 5) looks these up by name; NewCanvas child 5 / child 0 holds a Text.
            var tutorial = Go("TutorialCanvas");
            tutorial.AddComponent<CanvasGroup>();
            tutorial.AddComponent<Animator>();
            Go("NewCanvas").transform.Children<Transform>(6, "Window")[5].Child<Text>("Text");
        }
        Fill();
    }

    /// <summary>An object with a trigger collider, for OnTriggerEnter deliveries.</summary>
    static void Trigger(string name, string tag, Vector3 position)
    {
        Go(name, position, null, tag).AddComponent<Collider>().isTrigger = true;
    }

    /// <summary>
    /// The ball: tag "ball", Rigidbody, SphereCollider, TrailRenderer and ballColliderManager on
    /// the root, BallRotator on child 0. The online one is the "Ball" prefab, with a PhotonView.
    /// </summary>
    public static GameObject Ball(bool online)
    {
        var ball = Go("Ball", new Vector3(0, -1, -0.5f), null, "ball");
        var rb = ball.AddComponent<Rigidbody>();
        rb.mass = 0.5f;
        rb.drag = 1;
        var col = ball.AddComponent<SphereCollider>();
        col.radius = 0.5f;
        col.isTrigger = true;
        ball.AddComponent<TrailRenderer>();
        ball.Add<ballColliderManager>();
        var visual = ball.transform.Child<BallRotator>("Visual");
        visual.gameObject.AddComponent<MeshRenderer>();
        if (online) ball.AddComponent<PhotonView>();
        return ball;
    }

    /// <summary>
    /// A cap. Root: tag, Rigidbody, SphereCollider with its PhysicMaterial, UnitStatLoader,
    /// playerColliderManager, and playerController for a human cap or OpponentUnitController and
    /// AIResetter for a CPU cap. Children: 0 base and 1 design sprites, 2 the VelocityRotator
    /// (UnitStatLoader reads child 2), 3 the SelectionAura, 4 the CPU ring.
    /// </summary>
    public static GameObject Unit(string name, string tag, Vector3 position, bool online = false)
    {
        var unit = Go(name, position, null, tag);
        var rb = unit.AddComponent<Rigidbody>();
        rb.mass = 1;
        rb.drag = 1;
        var col = unit.AddComponent<SphereCollider>();
        col.radius = 0.8f;
        var stats = unit.Add<UnitStatLoader>();
        unit.Add<playerColliderManager>();
        var t = unit.transform;
        var art = t.Children<SpriteRenderer>(2, "Art");
        var rotator = t.Child<VelocityRotator>("Rotator");
        rotator.rotationDir = new Vector3(0, 0, 1);
        var aura = t.Child<SelectionAura>("Aura");
        var ring = aura.gameObject.AddComponent<SpriteRenderer>();
        ring.enabled = false;
        aura.Set("auraSprite", ring).Set("auraRotator", aura.transform.Child<SelectionRotator>("Rotor"));
        stats.Set("baseSprite", art[0]).Set("designSprite", art[1]).Set("design2Sprite", rotator.transform.Child<SpriteRenderer>("Design2"));
        if (tag == "Opponent")
        {
            var circle = t.Child<SpriteRenderer>("Ring");
            circle.enabled = false;
            unit.Add<OpponentUnitController>().selectionCircle = circle.gameObject;
            unit.Add<AIResetter>();
        }
        else unit.Add<playerController>();
        if (online) unit.AddComponent<PhotonView>();
        return unit;
    }
}
