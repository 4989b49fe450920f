// Drives the scene that the start builds, as a player would, and reads what the player sees.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    static string prefs = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
    static StringWriter output;

    public static UIManager.UIs ui => UIManager.instance.uis;
    public static PlayerController ball => PlayerController.instance;
    public static GameObject[] anchors => LevelSpawner.instance.created_obs;
    public static string Output => output.ToString();

    // A new start of the game: the static state of the game and the engine as at launch; the saved
    // prefs are cleared unless kept. The setup runs before the scene starts.
    public static void Open(Action setup = null, bool keepPrefs = false)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        if (!keepPrefs) File.Delete(prefs);
        foreach (var type in new[] { typeof(GameManager), typeof(Engine) }.SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters))
        {
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly)) f.SetValue(null, null);
            if (type.TypeInitializer == null) continue;
            // The runtime runs a static constructor once; a call of our own runs it again.
            var init = new DynamicMethod("init", null, Type.EmptyTypes, typeof(Play).Module, true);
            var il = init.GetILGenerator();
            il.Emit(OpCodes.Call, type.TypeInitializer);
            il.Emit(OpCodes.Ret);
            init.Invoke(null, null);
        }
        UnityEngine.Random.InitState(7);
        Console.SetOut(output = new StringWriter());
        setup?.Invoke();
        Scene.Build();
        Engine.Frame();
    }

    public static void Click(string button)
    {
        Assert.Null(Scene.Click(button));
    }

    public static int On => ball.joint.enabled ? Array.FindIndex(anchors, o => o.GetComponent<Obstacle>().rigid == ball.joint.connectedBody) : -1;

    // From the menu into the level, and the first tap throws the ball into the first anchor.
    public static void Start()
    {
        Click("play");
        Engine.Tap();
        Engine.Run(1);
        Assert.Equal(0, On);
    }

    // Taps when a free flight from here passes through the next anchor, as a player aims, then
    // waits for the catch.
    public static void Throw()
    {
        int next = On + 1;
        Vector2 target = anchors[next].transform.position;
        for (int i = 0; i < 600 && On != next; i++)
        {
            Vector2 p = ball.transform.position, v = ball.rigid.velocity;
            if (On == next - 1 && Enumerable.Range(1, 90).Select(k => k / 60f).Any(t => Vector2.Distance(p + v * t + new Vector2(0, -4.9f * t * t), target) < 0.5f)) Engine.Tap();
            Engine.Frame();
        }
        Assert.Equal(next, On);
    }

    // Moves a thing onto the ball, for the touch that a throw would bring about.
    public static void Touch(GameObject thing, float above = 0)
    {
        thing.transform.position = ball.transform.position + Vector3.up * above;
        Engine.Run(0.1f);
    }

    // Lets go while swinging down, away from the anchors ahead.
    public static void LetGo()
    {
        while (ball.rigid.velocity.y > -8) Engine.Frame();
        Engine.Tap();
        Engine.Run(0.3f);
    }

    // Lets go, falls below the screen, then waits for the menu or the continue offer.
    public static void Fall()
    {
        LetGo();
        for (int i = 0; i < 1200 && !ui.pnls.menu.activeSelf && !ui.pnls.pnl_continue.activeSelf; i++) Engine.Frame();
        Engine.Run(0.1f);
    }
}
