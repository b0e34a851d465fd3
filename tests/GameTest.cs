/*
 * Sets up each test in a known state and drives it. The constructor calls Host.Reset, routes
 * Console output into a buffer, fixes language, hand, difficulty and state, then registers and
 * loads scene 0. The helpers turn object names and screen points into taps, frames and run time
 * through Host.
 */
using System;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using zaldefen;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a reset stand-in with the menu loaded, its output captured.</summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Kept so that Dispose can put the runner's console back after the test.
    /// </summary>
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Host.Reset();
        Console.SetOut(output);
        Application.systemLanguage = SystemLanguage.English;
        Game.selectedHand.Value = HandType.WomenTatoo;
        Game.difficult.Value = Difficult.Easy;
        Game.state.Value = State.Start;
        Scenes.Register(0);
        // The values above are set before Host.Load(0), so the loaded scene starts from them.
        Host.Load(0);
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>What was printed since the last call.</summary>
    protected string Output()
    {
        var s = output.ToString();
        output.GetStringBuilder().Clear();
        return s;
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    protected static string SpriteOf(string name) => Find(name).GetComponent<Image>().sprite.name;

    protected static void Click(string name)
    {
        // Taps the centre of the object's screen rect: a rect from x 390 with width 300 is tapped
        // at x 540.
        var r = Scenes.ScreenRect(Find(name));
        Host.Tap(r.x + r.width / 2, r.y + r.height / 2);
        Host.Frame();
    }

    protected static void StartGame(int tool = 0)
    {
        // The tool number goes in before Play is clicked, and then half a second runs.
        GlobalStats.GlobalObserver.inst.bearNumber = tool;
        Click("Play");
        Host.Run(0.5f);
    }

    /// <summary>A tap on the board area: the tool drops, strikes and rises again.</summary>
    protected static void Strike(float x, float y)
    {
        Host.Tap(x, y);
        Host.Run(0.5f);
    }

    protected static void Toggle(string switchName)
    {
        Click("SettingsButton");
        Click(switchName);
        Click("Back");
    }

    /// <summary>
    /// A zone counts as shown when it is active and its Image takes raycasts; the result is null
    /// when no zone does.
    /// </summary>
    protected static GameObject ShownZone() => Host.Objects()
        .FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<FingersZone>() != null && g.GetComponent<Image>().raycastTarget);

    /// <summary>
    /// Pushes a pointer event onto Play.Hand.hit directly, with no tap or raycast.
    /// </summary>
    protected static void HitHand(float x, float y) => Play.Hand.hit.OnNext(new PointerEventData { position = new Vector2(x, y) });
}
