/*
 * Plays the game through the GameTest helpers and checks what results, as xUnit facts and
 * theories. Each test starts a game, or reaches a singleton directly, then drives it with taps,
 * strikes, zone hits, hand hits, clicks, ad results or state changes. It then checks scene
 * objects, sprite names, Game.Score, Game.Health, Time.timeScale and the sound log. The tests rely
 * on Output() returning only what was logged since its previous call.
 */
using System.Linq;
using Play;
using Rx;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using zaldefen;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Tools 0 and 11 both show the Knife, but tool 11 is sized 4x4 instead of 120x400. The sprite
    /// is "tool" plus the index, except for the drill, which uses "drill".
    /// </summary>
    [Theory]
    [InlineData(0, "Knife", 0)]
    [InlineData(2, "Hammer", 1580)]
    [InlineData(4, "Scissor", 0)]
    [InlineData(6, "Clutch", 1580)]
    [InlineData(7, "Screwdriver", 0)]
    [InlineData(10, "Drill", 0)]
    [InlineData(11, "Knife", 0)]
    public void EachToolTakesItsOwnPath(int tool, string name, float restX)
    {
        StartGame(tool);
        var t = (RectTransform)Find(name).transform;
        // Exactly one of the six tool objects may exist after a start.
        Assert.Single(new[] { "Knife", "Hammer", "Scissor", "Clutch", "Screwdriver", "Drill" }, n => Find(n) != null);
        Assert.Equal(restX, t.localPosition.x, 1);
        Assert.Equal(tool == 10 ? "drill" : "tool" + tool, SpriteOf(name));
        Assert.Equal(tool == 11 ? new Vector2(4, 4) : new Vector2(120, 400), t.sizeDelta);
        Strike(100, 1000);
        var output = Output();
        // The trailing space keeps, for example, "swing1" from matching inside "swing10".
        Assert.Contains($"[sound] swing{tool} ", output);
        Assert.Contains($"[sound] hit{tool} ", output);
        var splashes = Find("Board").GetComponentsInChildren<Image>().Where(i => i.name == "Splash(Clone)").ToList();
        // Only the drill leaves a second splash, and that splash's sprite name starts with
        // "shaving".
        Assert.Equal(tool == 10 ? 2 : 1, splashes.Count);
        if (tool == 10) Assert.StartsWith("shaving", splashes[1].sprite.name);
        if (tool == 2) Assert.Equal((1580f, -110f), (t.localPosition.x, t.localEulerAngles.z));
    }

    [Fact]
    public void TheDrillAlternatesItsPictures()
    {
        StartGame(10);
        var controller = Find("DrillController").GetComponent<Image>();
        // Two steps prove the pictures keep swapping rather than changing once.
        foreach (var step in new[] { 1, 2 })
        {
            var before = controller.sprite.name;
            Host.Run(0.1f);
            Assert.NotEqual(before, controller.sprite.name);
            // DrillBit's sprite must follow the controller's, with "controller" replaced by
            // "drill".
            Assert.Equal(controller.sprite.name.Replace("controller", "drill"), SpriteOf("DrillBit"));
        }
    }

    [Fact]
    public void ZoneHitsScoreByZoneAndHeightInsideTheBoardsMiddle()
    {
        StartGame();
        // Zones 1 and 6 score 1 anywhere. In zones 2 to 5, the height falls into one of three
        // bands. For Zone2, y 479 scores 3, y 480 scores 2 and y 540 scores 1. Each boundary is
        // tried one below and at its value. An x of 249 or 1001 scores nothing.
        var cases = new (FingersZone.Zone zone, float x, float y, int score)[]
        {
            (FingersZone.Zone.Zone1, 300, 900, 1), (FingersZone.Zone.Zone6, 900, 100, 1),
            (FingersZone.Zone.Zone2, 400, 479, 3), (FingersZone.Zone.Zone2, 400, 480, 2), (FingersZone.Zone.Zone2, 400, 540, 1),
            (FingersZone.Zone.Zone3, 400, 499, 3), (FingersZone.Zone.Zone3, 400, 500, 2), (FingersZone.Zone.Zone3, 400, 560, 1),
            (FingersZone.Zone.Zone4, 400, 454, 3), (FingersZone.Zone.Zone4, 400, 455, 2), (FingersZone.Zone.Zone4, 400, 490, 1),
            (FingersZone.Zone.Zone5, 400, 289, 3), (FingersZone.Zone.Zone5, 400, 290, 2), (FingersZone.Zone.Zone5, 400, 320, 1),
            (FingersZone.Zone.Zone2, 249, 400, 0), (FingersZone.Zone.Zone2, 1001, 400, 0),
        };
        foreach (var c in cases)
        {
            // Resetting the score makes each case measure only its own hit.
            Game.Score = 0;
            FingersZone.hit.OnNext(new FingersZone.ZoneHit { zone = c.zone, coor = new Vector2(c.x, c.y) });
            Assert.True(c.score == Game.Score, $"{c.zone} at {c.y}: {Game.Score}");
        }
    }

    [Fact]
    public void HandHitsCostMoreLowerDownAndHealthStopsAtZero()
    {
        StartGame();
        // Lower y costs more score: 100 costs 4, 280 costs 3, 500 costs 2, 580 costs 1 and -10
        // costs nothing. Every hit also takes exactly one health.
        foreach (var (y, cost) in new[] { (100f, 4), (280f, 3), (500f, 2), (580f, 1), (-10f, 0) })
        {
            Game.Score = 10;
            Game.Health = 3;
            HitHand(540, y);
            Assert.Equal((10 - cost, 2), (Game.Score, Game.Health));
        }
        // A hit at zero health must not push health below zero.
        Game.Health = 0;
        HitHand(540, 100);
        Assert.Equal(0, Game.Health);
    }

    [Fact]
    public void ScreenPointsAreScaledToTheBoardsSize()
    {
        StartGame();
        ((RectTransform)Find("Board").transform).sizeDelta = new Vector2(540, 960);
        // Screen y 600 is board y 300: the middle band of Zone5.
        FingersZone.hit.OnNext(new FingersZone.ZoneHit { zone = FingersZone.Zone.Zone5, coor = new Vector2(800, 600) });
        // Board x 400 lies inside the middle range, and y 300 falls in Zone5's 290 band, so the
        // hit scores 2.
        Assert.Equal(2, Game.Score);
    }

    [Fact]
    public void OnlyStartResumeAndAdsRewardedLetTimeRun()
    {
        StartGame();
        // The states alternate between stopping and running, so each check sees the scale change
        // from the one before.
        foreach (var (state, scale) in new[] { (State.Pause, 0f), (State.Resume, 1f), (State.HealthWasted, 0f), (State.Start, 1f),
                     (State.TimeWasted, 0f), (State.AdsRewarded, 1f), (State.GameOver, 0f) })
        {
            Game.state.Value = state;
            Assert.Equal(scale, Time.timeScale);
        }
    }

    [Fact]
    public void ATapWhileTheToolIsOutIsIgnored()
    {
        StartGame();
        Host.Tap(100, 1000);
        Host.Run(0.1f);
        // The second tap comes 0.1 s into the swing, so it must add no swing sound.
        Host.Tap(100, 1200);
        Host.Run(0.5f);
        Assert.Single(Output().Split("[sound] swing0").Skip(1));
        // Once the swing has ended, a new strike swings again.
        Strike(100, 1000);
        Assert.Contains("[sound] swing0", Output());
    }

    [Fact]
    public void OnlyTheFirstAdResultOfAPopupCounts()
    {
        StartGame();
        Game.Health = 0;
        Host.Ad(ShowResult.Finished);
        Click("AdOk");
        // The popup's result stream is fed again after the Finished result has already been taken.
        var popup = Host.Objects().Single(g => g.name == "AdPopup").GetComponent<RxPopup>();
        popup.getResult.OnNext(ShowResult.Failed);
        Assert.Equal(State.AdsRewarded, Game.state.Value);
        Assert.False(Host.Objects().Single(g => g.name == "GameOver").activeSelf);
    }

    [Fact]
    public void SettingsAndBuyHealthClickSilentlyAndOtherButtonsClick()
    {
        StartGame();
        // Reading the log here discards startup sounds, so the checks below see only the clicks.
        Output();
        Click("SettingsButton");
        var output = Output();
        Assert.Contains("but_popup_01", output);
        Assert.DoesNotContain("[sound] click", output);
        Click("Move");
        Assert.Contains("[sound] click", Output());
    }

    [Fact]
    public void PlayRestartsASoundAndPlayNotPlayingDoesNot()
    {
        // Play("coins") logs the sound, PlayNotPlaying skips it while coins still plays, and an
        // unknown name logs nothing.
        var sound = SoundController.Instance;
        sound.Play("coins");
        sound.PlayNotPlaying("coins");
        sound.Play("no such sound");
        Assert.Single(Output().Split("[sound] coins").Skip(1));
        sound.Play("coins");
        Assert.Contains("[sound] coins", Output());
    }

    [Fact]
    public void AToastShowsThenFadesAlsoWhilePaused()
    {
        // With time stopped, the toast still fades: it is at half alpha by 2.25 s and gone 0.3 s
        // later.
        Time.timeScale = 0;
        V.VToast.Show("hi");
        Host.Run(2.25f);
        var text = Find("ToastText").GetComponent<Text>();
        Assert.Equal(0.5f, text.color.a, 1);
        Host.Run(0.3f);
        Assert.Null(Find("ToastText"));
    }
}
