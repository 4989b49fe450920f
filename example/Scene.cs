// The start: it does the host's part. It builds the game's scene in code, as the scene would hold it,
// wires the buttons, and prints one line of what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene {
    /// <summary>
    /// Maps each command word to the panel the button sits on and the call it makes; it is null
    /// until Build fills it, so Click needs Build first.
    /// </summary>
    static Dictionary<string, (GameObject panel, Action press)> buttons;

    public static void Build() {
        var menuColor = new Color(0.9f, 0.9f, 0.9f, 1);
        var cam = Make("Main Camera");
        // Camera.main finds the camera by this tag, and Show reads its position and size through
        // it.
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().backgroundColor = menuColor;
        var cameraHandler = cam.AddComponent<CameraHandler>();
        var border = Make("Border", cam.transform);
        border.AddComponent<BorderController>().fixPos = true;
        cameraHandler.boxCol = border.AddComponent<BoxCollider2D>();
        cameraHandler.boxCol.size = new Vector2(100, 1);

        var canvas = Make("Canvas");
        // Only the menu starts active; the other panels stay off until the game code switches them
        // on.
        var pnls = new UIManager.Panels {
            menu = Make("Menu", canvas.transform),
            game = Make("Game", canvas.transform, active: false),
            nextLevel = Make("NextLevel", canvas.transform, active: false),
            pnl_continue = Make("Continue", canvas.transform, active: false),
        };
        var manager = Make("Manager");
        var ui = manager.AddComponent<UIManager>();
        ui.uis = new UIManager.UIs {
            pnls = pnls,
            txts = new UIManager.Txts {
                bar_start = Make("BarStart", pnls.game.transform).AddComponent<Text>(),
                bar_end = Make("BarEnd", pnls.game.transform).AddComponent<Text>(),
                score = Make("Score", canvas.transform).AddComponent<Text>(),
                star_count = Make("Stars", canvas.transform).AddComponent<Text>(),
                lvl_completed = Make("LevelCompleted", pnls.nextLevel.transform).AddComponent<Text>(),
                highScore = Make("HighScore", pnls.menu.transform).AddComponent<Text>(),
            },
            imgs = new UIManager.Imgs {
                bar = Make("Bar", pnls.game.transform).AddComponent<Image>(),
                outBar = Make("OutBar", pnls.game.transform).AddComponent<Image>(),
                continueTimer = Make("Timer", pnls.pnl_continue.transform).AddComponent<Image>(),
                nextBg = Make("NextBg", pnls.nextLevel.transform).AddComponent<Image>(),
            },
        };
        ui.gameUtils = new UIManager.GameUtils {
            menu_bgColor = menuColor,
            levelUtils = new[] { Colours(0.2f, 0.6f, 0.9f), Colours(0.9f, 0.4f, 0.3f), Colours(0.4f, 0.8f, 0.4f), Colours(0.7f, 0.4f, 0.9f) },
            levelConfigs = new UIManager.LevelConfigs {
                level_1_obs_interval = 3.5f,
                level_1_obs_count = 3,
                level_1_obs_scale = 1,
                level_default_obs_interval = 3.5f,
                level_obs_interval_increase_per_10_lvl = 0.25f,
                level_default_obs_count = 4,
                level_obs_count_increase_per_5_lvl = 1,
                level_default_obs_scale_min = 0.8f,
                level_default_obs_scale_max = 1.2f,
                level_obs_scale_increase_per_5_lvl = 0.02f,
                level_obs_scale_decrease_per_5_lvl = 0.02f,
            },
        };
        ui.particle_confetti = Make("Confetti").AddComponent<ParticleSystem>();
        // All four managers share one object, so Engine.Start wakes them in the same pass.
        var gameManager = manager.AddComponent<GameManager>();
        manager.AddComponent<AdManager>();
        manager.AddComponent<GPGSManager>();
        var spawner = manager.AddComponent<LevelSpawner>();

        var logo = Make("Logo", null, 0, 4);
        gameManager.logoLine = logo.AddComponent<LogoLine>();
        gameManager.logoLine.lineRenderer = logo.AddComponent<LineRenderer>();

        // PlayerController.Awake takes this spot as startPos, so each level starts the ball at (0,
        // -2), below the logo at (0, 4).
        var ball = Make("Ball", null, 0, -2);
        ball.tag = "Player";
        var player = ball.AddComponent<PlayerController>();
        // A static body is left alone by the physics step until the first tap makes it dynamic.
        player.rigid = Body(ball, RigidbodyType2D.Static);
        player.joint = ball.AddComponent<DistanceJoint2D>();
        // PlayerController.attach turns the joint on when the ball catches an anchor.
        player.joint.enabled = false;
        player.trail = ball.AddComponent<TrailRenderer>();
        player.trail.enabled = false;
        player.anim = ball.AddComponent<Animator>();
        ball.AddComponent<CircleCollider2D>().radius = 0.25f;
        var plus = Make("PlusPoint");
        player.plusPoint = plus.AddComponent<PlusPoint>();
        player.plusPoint.txt = plus.AddComponent<TextMesh>();

        // The anchor prefab stays out of play; the spawner clones it.
        var anchor = Make("Anchor", active: false);
        var obs = anchor.AddComponent<Obstacle>();
        // Kinematic, so the physics step never moves it; on a catch, the ball's joint connects to
        // this body.
        obs.rigid = Body(anchor, RigidbodyType2D.Kinematic);
        obs.lineRenderer = anchor.AddComponent<LineRenderer>();
        obs.lineRenderer.enabled = false;
        // The ring's collider has no body of its own, so its trigger message also reaches the
        // anchor, whose body it belongs to and where Obstacle sits.
        var ring = Make("Ring", anchor.transform);
        obs.outerCircle = ring.AddComponent<SpriteRenderer>();
        obs.collider = ring.AddComponent<CircleCollider2D>();
        obs.collider.radius = 1;
        obs.innerDot = Make("Dot", anchor.transform).AddComponent<SpriteRenderer>();
        // Three points 1.7 from the centre, 120 degrees apart: 1.47 squared plus 0.85 squared is
        // about 2.89, which is 1.7 squared.
        obs.balls = new[] { new Vector2(0, 1.7f), new Vector2(1.47f, -0.85f), new Vector2(-1.47f, -0.85f) }.Select(p => {
            // A width of 0 gives no box, so each ball gets a circle instead.
            var go = Hazard("Ball", anchor, p, 0, 0);
            go.AddComponent<CircleCollider2D>().radius = 0.2f;
            var rotate = go.AddComponent<RotateAround>();
            rotate.speed = 90;
            // When LevelSpawner clones the anchor, Relink points this at the clone's own
            // transform, so each copy's balls circle their own anchor.
            rotate.center = anchor.transform;
            rotate.sprite = go.AddComponent<SpriteRenderer>();
            return rotate;
        }).ToArray();
        // Boxes of 0.4 by 0.4 and 0.8 by 0.2; like every hazard, they stay inactive until
        // LevelSpawner picks them for an anchor.
        obs.triangles = new[] { Hazard("Triangle", anchor, new Vector2(-1.6f, 0.3f), 0.4f, 0.4f), Hazard("Triangle", anchor, new Vector2(1.6f, 0.3f), 0.4f, 0.4f) };
        obs.jumpBars = new[] { Hazard("JumpBar", anchor, new Vector2(-1.2f, -1.5f), 0.8f, 0.2f), Hazard("JumpBar", anchor, new Vector2(1.2f, -1.5f), 0.8f, 0.2f) };
        spawner.obstacle = anchor;
        // Stays inactive until CreateLevel places it between two anchors; when the ball touches
        // it, PlayerController counts the star and hides it.
        spawner.star = Make("Star", active: false);
        spawner.star.AddComponent<CircleCollider2D>().radius = 0.3f;

        buttons = new Dictionary<string, (GameObject, Action)> {
            // Each action looks up the singleton when the button is clicked, not when the scene is
            // built.
            ["play"] = (pnls.menu, () => GameManager.instance.StartLevel()),
            ["leaderboard"] = (pnls.menu, () => UIManager.instance.showLeaderboard()),
            ["rate"] = (pnls.menu, () => UIManager.instance.rateUs()),
            ["continue"] = (pnls.pnl_continue, () => UIManager.instance.showRewarded()),
            ["nothanks"] = (pnls.pnl_continue, () => UIManager.instance.noThanks()),
        };
        // This must come last, because SetActive sends nothing before it runs; it then gives Awake
        // and OnEnable to every active root and its active children.
        Engine.Start();
    }

    // A button answers only while its panel is on the screen.
    public static string Click(string name) {
        // A missing name prints as "unknown button: " with nothing after it.
        if (name == null || !buttons.ContainsKey(name)) return "unknown button: " + name;
        // The panel must be active along with all its parents, while Show lists panels by
        // activeSelf alone.
        if (!buttons[name].panel.activeInHierarchy) return "not on the screen: " + name;
        buttons[name].press();
        return null;
    }

    public static string Show() {
        var ui = UIManager.instance.uis;
        var open = new[] { ("menu", ui.pnls.menu), ("game", ui.pnls.game), ("level completed", ui.pnls.nextLevel), ("continue?", ui.pnls.pnl_continue) };
        var line = $"[{string.Join(", ", open.Where(p => p.Item2.activeSelf).Select(p => p.Item1))}] score {ui.txts.score.text}"
            + $" high {ui.txts.highScore.text} stars {ui.txts.star_count.text} | bar {ui.txts.bar_start.text}-{ui.txts.bar_end.text} {ui.imgs.bar.fillAmount:0.00}";
        // The timer's fill is shown times ten: a fill of 0.35 prints as 3.5s.
        if (ui.pnls.pnl_continue.activeSelf) line += $" | continue {ui.imgs.continueTimer.fillAmount * 10:0.0}s";
        var player = PlayerController.instance;
        var created = LevelSpawner.instance.created_obs;
        line += $" | ball {player.transform.position}";
        // Finds the anchor whose body the joint holds and counts from 1, so the third of five
        // prints "on anchor 3 of 5"; no match gives 0.
        if (player.joint.enabled) line += $" on anchor {Array.FindIndex(created, o => o.GetComponent<Obstacle>().rigid == player.joint.connectedBody) + 1} of {created.Length}";
        return line + $" | camera y {Camera.main.transform.position.y:0.00} size {Camera.main.orthographicSize:0.00}";
    }

    /// <summary>
    /// The parent is set first, so x and y are local to it; before Engine.Start, the SetActive call
    /// here sends no messages.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    // Each hazard has a body of its own, so its touch goes to the ball and not to its anchor.
    static GameObject Hazard(string name, GameObject anchor, Vector2 at, float width, float height) {
        // Hazards start inactive, and LevelSpawner.addHazard switches on the ones an anchor gets.
        var go = Make(name, anchor.transform, at.x, at.y, false);
        go.tag = "Enemy";
        Body(go, RigidbodyType2D.Kinematic);
        if (width > 0) go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    static Rigidbody2D Body(GameObject go, RigidbodyType2D type) {
        var body = go.AddComponent<Rigidbody2D>();
        body.bodyType = type;
        return body;
    }

    /// <summary>
    /// The bar colour is the background at 60 percent: (0.2, 0.6, 0.9) gives a bar of (0.12, 0.36,
    /// 0.54).
    /// </summary>
    static UIManager.LevelUtils Colours(float r, float g, float b) {
        return new UIManager.LevelUtils { bgColor = new Color(r, g, b, 1), barColor = new Color(r * 0.6f, g * 0.6f, b * 0.6f, 1) };
    }
}
