/*
 * Checks the game's jobs end to end on top of GameTest. Each test taps or strikes screen points
 * and lets frames or seconds run on Host. It then compares saved PlayerPrefs strings, sprite and
 * text names, Game's score, health and state, Time.timeScale and the printed lines. Printed lines
 * such as [sound], [ad] and [vibrate] are read through Output, which clears them, so a bare call
 * drops earlier text before a check. In these tests (750, 280) scores on the zone shown at start,
 * (540, 150) hits the hand and (100, 1000) misses both.
 */
using System.IO;
using System.Linq;
using GlobalStats;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using zaldefen;

/// <summary>One short test a job, played through the scenes as the program joins them.</summary>
public class JobTests : GameTest
{
    static AudioSource Source(string clip) => MyUtils.GetElementAtName(SoundController.Instance.src, clip);

    [Fact]
    public void GameTypeIsChosenSavedAndKeptAfterAReload()
    {
        Assert.Equal("Limited", PlayerPrefs.GetString("bGameType"));
        Assert.Equal("limited_on", SpriteOf("Limited"));
        Click("Unlimited");
        Assert.Equal("Unlimited", PlayerPrefs.GetString("bGameType"));
        Assert.Equal(GametypeEnum.Unlimited, GlobalObserver.inst.actualType.type);
        Host.Load(0);
        Assert.Equal("unlimited_on", SpriteOf("Unlimited"));
        Assert.Equal("limited_off", SpriteOf("Limited"));
    }

    [Fact]
    public void PlayLeadsToTheGameWithoutAnAdAndEscapeBackWithOne()
    {
        // An ad answer is set up before starting, yet no [ad] line is printed until Escape takes
        // the player back to the menu.
        Host.Ad(ShowResult.Finished);
        StartGame();
        Assert.NotNull(Find("Board"));
        Assert.DoesNotContain("[ad]", Output());
        Host.Key(KeyCode.Escape);
        Assert.Contains("[ad] video: Finished", Output());
        Assert.NotNull(Find("Play"));
        Assert.False(Source("click").isPlaying);
        Assert.True(Source("game_loop").isPlaying);
    }

    [Fact]
    public void SoundAndVibrationSwitchesAreSavedAndApplied()
    {
        Click("Sound");
        Assert.Equal("True", PlayerPrefs.GetString("sound_mute"));
        Assert.Equal("sound_off", SpriteOf("Sound"));
        Assert.All(SoundController.Instance.src, s => Assert.Equal(0, s.volume));
        // Drops the earlier text, so the next check sees that a muted Play prints nothing.
        Output();
        SoundController.Instance.Play("click");
        Assert.Equal("", Output());
        StartGame();
        Click("SettingsButton");
        // In the game the same switch is SoundToggle on the settings popup; it unmutes and sets
        // every volume back to 1.
        Click("SoundToggle");
        Assert.Equal("False", PlayerPrefs.GetString("sound_mute"));
        Assert.Equal("sound_on", SpriteOf("SoundToggle"));
        Assert.All(SoundController.Instance.src, s => Assert.Equal(1, s.volume));
        Click("VibroToggle");
        Assert.Equal("True", PlayerPrefs.GetString("vibro_mute"));
        Assert.Equal("vibro_off", SpriteOf("VibroToggle"));
    }

    [Fact]
    public void TheLockedItemUnlocksOnlyWhenTheAdIsWatched()
    {
        var item = Find("LockedItem").GetComponent<SelectorInfo>();
        Click("LockedItem");
        Assert.Equal("The ad is not available", TextOf("ToastText"));
        Host.Ad(ShowResult.Skipped);
        Click("LockedItem");
        // A skipped ad keeps the item locked with the locked sprite; only the finished ad below
        // unlocks it.
        Assert.True(item.isLock);
        Assert.Equal("locked", SpriteOf("LockedItem"));
        Host.Ad(ShowResult.Finished);
        Click("LockedItem");
        Assert.False(item.isLock);
        Assert.Equal("unlocked", SpriteOf("LockedItem"));
    }

    [Fact]
    public void AStrikeOnTheShownZoneScoresByHeightWhenTheToolLands()
    {
        StartGame();
        Assert.Equal("Zone5", ShownZone().name);
        // After 0.1 s the score is still 0, and by 0.5 s it is 3, so the points come with the
        // landing rather than the tap.
        Host.Tap(750, 280);
        Host.Run(0.1f);
        Assert.Equal(0, Game.Score);
        Host.Run(0.4f);
        Assert.Equal(3, Game.Score);
        Assert.Equal(3, GlobalObserver.inst.Scores);
        Assert.Equal("+3", Find("GoodText(Clone)").GetComponent<Text>().text);
        Assert.NotNull(ShownZone());
        Assert.Equal(Vector3.one, ShownZone().transform.localScale);
    }

    [Fact]
    public void AMissCostsThreeOrFourButNeverGoesBelowZero()
    {
        StartGame();
        // From 10 a miss leaves 6 or 7, so it costs 3 or 4; from 2 it stops at 0, and health stays
        // at 3 because misses take none.
        Game.Score = 10;
        Strike(100, 1000);
        Assert.InRange(Game.Score, 6, 7);
        Assert.Contains("[sound] miss", Output());
        Game.Score = 2;
        Strike(100, 1000);
        Assert.Equal(0, Game.Score);
        Assert.Equal(3, Game.Health);
    }

    [Fact]
    public void AStrikeOnTheHandCostsHealthShowsTheNearestBandageAndVibrates()
    {
        StartGame();
        // The hand hit takes health from 3 to 2 and leaves exactly one bandage active, the one on
        // the thumb.
        Strike(540, 150);
        Assert.Equal(2, Game.Health);
        var bandages = Host.Objects().Where(g => g.tag == "Bandage" && g.activeInHierarchy).ToList();
        Assert.Equal("Thumb", Assert.Single(bandages).transform.parent.name);
        Assert.Contains("[vibrate] 100 ms", Output());
        // Vibration follows this saved string, so setting it directly silences the next hit; the
        // Output call above has already cleared the first hit's lines.
        PlayerPrefs.SetString("vibro_mute", "True");
        Strike(540, 150);
        Assert.Equal(1, Game.Health);
        Assert.DoesNotContain("[vibrate]", Output());
    }

    [Fact]
    public void HandAndDifficultySwitchesChangeThePrefabAndKeepTheBandages()
    {
        StartGame();
        Strike(540, 150);
        // The new prefab is the men's Easy hand because the base test sets Difficult.Easy, and the
        // thumb bandage from the earlier hit carries over to it.
        Click("HandMen");
        Host.Frame();
        var hand = Find("HandParent").transform.GetChild(0).gameObject;
        Assert.Equal("Hand_Men_Easy(Clone)", hand.name);
        Assert.True(hand.transform.Find("Hand/Parts/Thumb/Bandage").gameObject.activeSelf);
        Assert.False(hand.transform.Find("Hand/Parts/Ring/Bandage").gameObject.activeSelf);
        Assert.True(Find("HandMen").transform.Find("FrameImage").gameObject.activeSelf);
        Assert.False(Find("HandWomen").transform.Find("FrameImage").gameObject.activeSelf);
        Click("Hard");
        Host.Frame();
        Assert.Equal("Hand_Men_Hard(Clone)", Find("HandParent").transform.GetChild(0).name);
        Assert.Equal("Hard_on", SpriteOf("Hard"));
        Assert.Equal("Men_hard", Find("HandMen").transform.Find("HandImage").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void MoveSwingsTheHandAndBringsItBack()
    {
        StartGame();
        var hand = Find("HandParent").transform;
        Toggle("Move");
        // Half a second into the swing the hand has moved left and turned about -5 degrees; the
        // ranges leave room for frame timing.
        Host.Run(0.5f);
        Assert.InRange(hand.localPosition.x, -140.5f, -130);
        Assert.InRange(hand.localEulerAngles.z, -5.01f, -4.5f);
        Toggle("Move");
        Host.Run(0.3f);
        // 0.3 s after switching off, x is back at 0 to one decimal place, which is the precision
        // argument of Assert.Equal.
        Assert.Equal(0, hand.localPosition.x, 1);
    }

    [Fact]
    public void TheTimerCountsFromOneMinuteToZeroAndEndsTheTime()
    {
        StartGame();
        Toggle("TimerSwitch");
        // After 60 s in all the timer stops at 0:00 and the state turns to TimeWasted, with the
        // countdown sound and the ad popup.
        Assert.Equal("1:00", TextOf("TimerText"));
        Host.Run(1);
        Assert.Equal("0:59", TextOf("TimerText"));
        Host.Run(59);
        Assert.Equal("0:00", TextOf("TimerText"));
        Assert.Equal(State.TimeWasted, Game.state.Value);
        Assert.Contains("[sound] ui_countdown", Output());
        Assert.NotNull(Find("AdPopup"));
    }

    [Theory]
    [InlineData("BuyHealth")]
    [InlineData("HealthBuy")]
    public void BuyingHealthNeedsPointsAndRoomUnderTheLimit(string button)
    {
        StartGame();
        Click("SettingsButton");
        // For BuyHealth the popup is closed again so the tap reaches the board; for HealthBuy it
        // stays open.
        if (button == "BuyHealth") Click("Back");
        GlobalObserver.inst.Scores = Game.Score = 25;
        Click(button);
        Assert.Equal((3, 25), (Game.Health, Game.Score));
        Game.Health = 2;
        Click(button);
        // At full health (3) the first click was refused; at health 2 one life costs 10 points, so
        // 25 becomes 15 and health becomes 3.
        Assert.Equal((3, 15), (Game.Health, Game.Score));
        Assert.Contains("[sound] recover", Output());
        Game.Health = 2;
        GlobalObserver.inst.Scores = Game.Score = 5;
        Click(button);
        Assert.Equal((2, 5), (Game.Health, Game.Score));
        if (button == "BuyHealth") Assert.Equal("Not enough points for a life", TextOf("ToastText"));
    }

    [Fact]
    public void TheSettingsPopupPausesTheGameAndBackClosesItFirst()
    {
        StartGame();
        SoundController.Instance.Play(SoundController.Countdown);
        Click("SettingsButton");
        // Opening settings sets timeScale to 0 and pauses ui_countdown; Back and one frame remove
        // the popup, restore timeScale 1 and resume the sound.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Source("ui_countdown").isPlaying);
        Click("Back");
        Host.Frame();
        Assert.Null(Find("SettingsPopup"));
        Assert.NotNull(Find("Board"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Source("ui_countdown").isPlaying);
    }

    [Fact]
    public void AWatchedAdRefillsHealthOrRestartsTheTimer()
    {
        StartGame();
        // Three hand hits take health from 3 to 0, which sets HealthWasted.
        for (int i = 0; i < 3; i++) Strike(540, 150);
        Assert.Equal(State.HealthWasted, Game.state.Value);
        Host.Ad(ShowResult.Finished);
        Click("AdOk");
        Assert.Equal(3, Game.Health);
        Assert.Equal((State.AdsRewarded, 1f), (Game.state.Value, Time.timeScale));
        Toggle("TimerSwitch");
        // 61 s runs past the one-minute timer; no new ad answer is set before AdOk, and the
        // rewarded ad restarts the timer at 1:00.
        Host.Run(61);
        Assert.Equal(State.TimeWasted, Game.state.Value);
        Click("AdOk");
        Assert.Equal("1:00", TextOf("TimerText"));
        Host.Run(1);
        Assert.Equal("0:59", TextOf("TimerText"));
        Game.Health = 0;
        Host.Key(KeyCode.Escape);
        StartGame();
        Assert.Null(Find("AdPopup"));
        Assert.Equal((State.Start, 1f), (Game.state.Value, Time.timeScale));
    }

    [Theory]
    [InlineData(ShowResult.Skipped, "AdOk")]
    [InlineData(null, "AdOk")]
    [InlineData(ShowResult.Finished, "AdClose")]
    public void AnUnwatchedAdEndsTheGameWithTheScore(ShowResult? answer, string button)
    {
        StartGame();
        Game.Score = 7;
        Game.Health = 0;
        Host.Ad(answer);
        Click(button);
        Assert.Equal(State.GameOver, Game.state.Value);
        Assert.Equal("7", TextOf("EndScore"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void RestartReloadsTheGameWithTheMusicGoingOnAndEscapeClosesThePopupFirst()
    {
        StartGame();
        var game = Game.instance;
        Game.Score = 5;
        Click("SettingsButton");
        Click("Restart");
        Host.Frame();
        Assert.NotSame(game, Game.instance);
        Assert.Equal((3, 0), (Game.Health, Game.Score));
        // Splitting on the marker and skipping the first piece leaves one piece per occurrence, so
        // "a [sound] game_loop b" gives one; here game_loop must be printed exactly once across
        // the restart.
        Assert.Single(Output().Split("[sound] game_loop").Skip(1));
        Click("SettingsButton");
        Host.Key(KeyCode.Escape);
        Assert.Null(Find("SettingsPopup"));
        Assert.NotNull(Find("Board"));
        Host.Key(KeyCode.Escape);
        Assert.NotNull(Find("Play"));
    }

    [Fact]
    public void SharingFromGameOverWritesAPngAndSendsTheScore()
    {
        // A fresh temp folder for each run, so the single img_*.png found below is this test's.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "share-test-" + System.Guid.NewGuid());
        StartGame();
        // This strike scores 3, the number the share text must carry.
        Strike(750, 280);
        Game.Health = 0;
        Click("AdClose");
        Click("ShareButton");
        Host.Frame();
        var file = Assert.Single(Directory.GetFiles(Application.persistentDataPath, "img_*.png"));
        // Every PNG file starts with the bytes 137, 80, 78, 71, so this checks that the file is a
        // PNG.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file).Take(4));
        var output = Output();
        Assert.Contains("EXTRA_TEXT\", \"I play the knife game. My score: 3 #sampleapps", output);
        // The share is printed as Android intent calls, and the image goes through
        // FileProvider.getUriForFile with the app's fileprovider authority.
        Assert.Contains("putExtra(\"android.content.Intent.EXTRA_STREAM\", androidx.core.content.FileProvider.getUriForFile(com.unity3d.player.UnityPlayer.currentActivity, \"com.example.knifegame.fileprovider\"", output);
        Assert.Contains("addFlags", output);
        Assert.Contains("startActivity(android.content.Intent.createChooser", output);
        Assert.True(Find("MenuButton").activeSelf);
    }

    [Fact]
    public void ShareSendsPlainTextAndAudioWithTheStreamOnlyWhenTheFileExists()
    {
        Share.inst.OnShareSimpleText("hello");
        Host.Frame();
        var output = Output();
        Assert.Contains("EXTRA_TEXT\", \"hello\")", output);
        Assert.Contains("setType(\"text/plain\")", output);
        Assert.Contains("currentActivity.startActivity(android.content.Intent)", output);
        var path = Path.Combine(Application.persistentDataPath, "song.ogg");
        // A one-byte file is enough to pass the existence check, which decides whether
        // EXTRA_STREAM and addFlags are sent.
        File.WriteAllBytes(path, new byte[1]);
        Share.inst.OnShareTextWithAudio("song", path);
        Host.Frame();
        Assert.Contains("setType(\"audio/*\")", output = Output());
        Assert.Contains("EXTRA_STREAM\", androidx.core.content.FileProvider.getUriForFile", output);
        Assert.Contains("addFlags", output);
        Share.inst.OnShareTextWithAudio("song", path + ".missing");
        Host.Frame();
        Assert.DoesNotContain("EXTRA_STREAM", output = Output());
        Assert.DoesNotContain("addFlags", output);
        Assert.Contains("File exist : False", output);
    }

    /// <summary>
    /// A border of 2 at left and right marks the opaque columns as the slice edges, at 100 pixels
    /// per unit. Readable false passes true as Apply's second argument, which drops the readable
    /// copy so pixel reads fail later.
    /// </summary>
    static Sprite Bordered(bool readable)
    {
        // Ten pixels wide: the two columns at each side opaque, the middle transparent.
        var tex = new Texture2D(10, 10);
        for (int x = 0; x < 10; x++)
            for (int y = 0; y < 10; y++) tex.SetPixel(x, y, new Color(1, 1, 1, x < 2 || x > 7 ? 1 : 0));
        tex.Apply(false, !readable);
        return Sprite.Create(tex, new Rect(0, 0, 10, 10), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect, new Vector4(2, 0, 2, 0));
    }

    [Fact]
    public void CustomShapeButtonLetsTapsThroughOnlyOnOpaquePixels()
    {
        var image = Find("LockedItem").GetComponent<Image>();
        image.sprite = Bordered(true);
        // The item spans x 390 to 690: a tap 5 pixels in samples column 0 when simple, column 2 when sliced.
        Assert.Equal("LockedItem", Host.Tap(395, 500)?.name);
        // Simple draws 10 columns across 300 pixels, so x 540, which is 150 pixels in, samples
        // column 5, which is transparent.
        Assert.Null(Host.Tap(540, 500));
        image.type = Image.Type.Sliced;
        Assert.Null(Host.Tap(395, 500));
        // With sliced drawing, a tap 1 pixel in from either edge falls in the opaque border
        // columns.
        Assert.Equal("LockedItem", Host.Tap(391, 500)?.name);
        Assert.Equal("LockedItem", Host.Tap(689, 500)?.name);
        image.sprite = Bordered(false);
        Assert.Null(Host.Tap(391, 500));
        Assert.Contains("Mask texture not readable", Output());
        Host.Frame();
        // One frame after the failed read the CustomShapeButton is gone, and the whole rect takes
        // taps, even the transparent middle.
        Assert.Null(Find("LockedItem").GetComponent<CustomShapeButton>());
        Assert.Equal("LockedItem", Host.Tap(540, 500)?.name);
    }

    [Fact]
    public void HandTypesAndCallsSaveActivationUnderTheirKeysAndAskThePrice()
    {
        // Both take the same name and hand type but use different keys, ring_Men_activation with
        // an underscore and ringMen_activation without, so setting the call leaves the type
        // inactive.
        var type = new Hands.handTypes { nameUnlock = "ring", HandHType = Hands.hType.Men };
        var call = new Hands.callHand { nameUnlock = "ring", HandHType = Hands.hType.Men };
        Assert.False(type.isActive);
        Assert.Equal("False", PlayerPrefs.GetString("ring_Men_activation"));
        call.isActive = true;
        Assert.Equal("True", PlayerPrefs.GetString("ringMen_activation"));
        Assert.True(call.isActive);
        Assert.False(type.isActive);
        Assert.Equal(10, type.Price);
        Assert.Equal(10, call.price);
    }
}
