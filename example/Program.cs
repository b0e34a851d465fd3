// The start: registers the two scenes, loads the menu and plays from commands typed one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
int tool = 0;
for (int i = 0; i + 1 < args.Length; i += 2)
    if (args[i] == "--lang") Application.systemLanguage = Enum.Parse<SystemLanguage>(args[i + 1], true);
    else if (args[i] == "--tool") tool = int.Parse(args[i + 1]);
Scenes.Register(tool);
Host.Load(0);
Console.WriteLine("Menu loaded. Commands: tap X Y, click NAME, key Escape, wait SECONDS, ad finished|skipped|failed|none, show, quit");

string line;
while ((line = Console.ReadLine()) != null)
{
    var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) continue;
    Console.WriteLine("> " + line.Trim());
    switch (w[0])
    {
        case "quit":
            return;
        case "tap" when w.Length == 3:
            Tap(float.Parse(w[1]), float.Parse(w[2]));
            break;
        case "click" when w.Length == 2:
            var target = GameObject.Find(w[1]);
            if (target == null)
            {
                Console.WriteLine($"no active object named {w[1]}");
                break;
            }
            var r = Scenes.ScreenRect(target);
            Tap(r.x + r.width / 2, r.y + r.height / 2);
            break;
        case "key" when w.Length == 2:
            Host.Key(Enum.Parse<KeyCode>(w[1], true));
            break;
        case "wait" when w.Length == 2:
            Host.Run(float.Parse(w[1]));
            break;
        case "ad" when w.Length == 2:
            Host.Ad(w[1] == "none" ? null : Enum.Parse<ShowResult>(w[1], true));
            break;
        case "show":
            Show();
            break;
        default:
            Console.WriteLine("Commands: tap X Y, click NAME, key Escape, wait SECONDS, ad finished|skipped|failed|none, show, quit");
            break;
    }
}

// A tap happens within a frame.
static void Tap(float x, float y)
{
    var top = Host.Tap(x, y);
    Console.WriteLine($"tap ({x:0}, {y:0}) on {(top == null ? "nothing" : top.name)}");
    Host.Frame();
}

// Each active object that takes taps or shows text, in drawing order.
static void Show()
{
    Console.WriteLine($"time {Time.time:0.00} s, timeScale {Time.timeScale}");
    foreach (var g in Host.Objects().Where(g => g.activeInHierarchy))
    {
        var graphic = g.GetComponent<Graphic>();
        if (graphic == null || !(graphic is Text) && !graphic.raycastTarget) continue;
        var r = Scenes.ScreenRect(g);
        var sprite = (graphic as Image)?.sprite;
        Console.WriteLine($"{g.name} [{r.x:0},{r.y:0} {r.width:0}x{r.height:0}]" + (sprite == null ? "" : " image " + sprite.name)
                          + (graphic is Text t ? $" \"{t.text}\"" : ""));
    }
}
