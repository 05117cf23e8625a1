/*
 * Checks the painting screen reached from home by role2. It covers free painting, the line-picture
 * picker and its scrolling, previews drawn from saved files, Escape navigation and the two bees.
 * Every script starts with SelectPaint through Run. The assertions compare printed lines that
 * follow a scene marker, or "show" lines read from the end of Lines, in the order the script asked
 * for them.
 */
using System.IO;
using System.Linq;
using Xunit;

public class SelectPaintTests
{
    static readonly string[] SelectPaint = { "wait 0.5", "tap role2", "wait 4" };

    static PlayerRun Run(PlayerRun run, params string[] script) { return run.Run([.. SelectPaint, .. script]); }

    [Fact]
    public void FreePaintingOpensBehindTheLoadingOverlay()
    {
        // button1 opens free painting; the short wait lets the scene switch finish before input
        // ends.
        var run = Run(new PlayerRun(), "tap button1", "wait 0.5");
        // Equal against the whole tail means no other line may be printed after the free-painting
        // scene and its banner.
        Assert.Equal(new[] { "sound: 7", "android: Control.ShowBanner(TOP)", "sound: buttonPress", "sound: 8", "android: Control.HideBanner(True)", "log: loading", "scene: paintGameFree", "android: Control.ShowBanner(TOP)" },
            run.After("scene: selectPaint"));
    }

    [Fact]
    public void APictureInTheLinePickerOpensLineColouringAndIsRemembered()
    {
        // The wait is 0.2 seconds between opening the picker and tapping paper30.
        var run = Run(new PlayerRun(), "tap button2", "wait 0.2", "tap paper30", "wait 0.5");
        Assert.Equal(new[] { "sound: buttonPress", "android: Control.HideBanner(True)", "log: loading", "scene: paintGameLine", "android: Control.ShowBanner(TOP)" },
            run.After("scene: selectPaintMap")[1..]);
        // Opening a picture stores it as "s:30" under paintLineMenu in the saved prefs.
        Assert.Contains("\"paintLineMenu\":\"s:30\"", File.ReadAllText(Path.Combine(run.Persistent, "PlayerPrefs.json")));
    }

    [Fact]
    public void ASwipeThatStartsOnAPageScrollsAndOpensNothing()
    {
        // The drag begins on a page but moves a whole canvas height, so it counts as a scroll, not
        // a tap.
        var run = Run(new PlayerRun(), "tap button2", "wait 0.3", "drag paper34 0.5 0.5 0.5 1.5", "wait 1", "show content");
        Assert.DoesNotContain("log: loading", run.After("scene: selectPaintMap"));
        // The y of 1.31 shows the content moved with the swipe.
        Assert.StartsWith("show content: active True, position (0.00, 1.31,", run.Lines[^1]);
    }

    [Fact]
    public void TheSavedDrawingsShowInThePreviews()
    {
        var run = new PlayerRun();
        Directory.CreateDirectory(Path.Combine(run.Persistent, "paintGame", "25"));
        // save.png sits directly under paintGame, while the white layer belongs to picture 25.
        File.WriteAllBytes(Path.Combine(run.Persistent, "paintGame", "save.png"), Bundles.Png(1080, 720, SkiaSharp.SKColors.Red));
        File.WriteAllBytes(Path.Combine(run.Persistent, "paintGame", "25", "saveLineWhite.png"), Bundles.Png(1080, 720, SkiaSharp.SKColors.White));
        // Five show steps, read back below as ^5 to ^1 in this same order.
        Run(run, "show sprite", "show spriteBG", "show spriteWhite", "show spriteNormal", "show spriteNormalLine");
        Assert.Contains("sprite save 1080x720", run.Lines[^5]);
        // spriteBG keeps its built-in 910x622 sprite.
        Assert.Contains("sprite 00d 910x622", run.Lines[^4]);
        Assert.Contains("sprite saveLineWhite 1080x720", run.Lines[^3]);
        // The last two previews use built-in 1080x720 sprites, not the saved files.
        Assert.Contains("sprite normalGO 1080x720", run.Lines[^2]);
        Assert.Contains("sprite lineGO 1080x720", run.Lines[^1]);
    }

    [Fact]
    public void EscapeLeavesThePickerThenTheScreenAndTheScrollIsKept()
    {
        // The picker is scrolled, left with Escape and reopened, then two Escapes go back to home.
        var run = Run(new PlayerRun(), "tap button2", "wait 0.2", "drag panel_selectPaintMap 0.5 0.3 0.5 0.6 0.3", "key Escape", "wait 0.5",
            "tap button2", "wait 0.2", "show content", "key Escape", "wait 0.5", "key Escape", "wait 0.5");
        // After returns lines after the first one starting "scene: selectPaint", which is the
        // screen itself, entered from home.
        Assert.Equal(new[] { "scene: selectPaintMap", "scene: selectPaint", "scene: selectPaintMap", "scene: selectPaint", "scene: home" },
            run.After("scene: selectPaint").Where(l => l.StartsWith("scene:")));
        // The scroll survives leaving and reopening the picker.
        Assert.Contains("show content: active True, position (0.00, 1.92, 0.00)", run.Lines);
    }

    [Fact]
    public void BeeOneFallsWithItsButtonOffAndBeeTwoHopsBackAndForth()
    {
        // The first bee is shown at 0.6 seconds and again 2.6 seconds later. The second bee is
        // tapped twice, with a show after each tap.
        var run = Run(new PlayerRun(), "tap bee", "wait 0.6", "show bee", "wait 2.6", "show bee", "tap bee2", "wait 0.7", "show bee2", "tap bee2", "wait 0.7", "show bee2");
        string[] bee = run.Lines.Where(l => l.StartsWith("show bee: ")).ToArray();
        // Mid-fall, the first bee is at y -1.29 and its button is off.
        Assert.Matches(@"position \(.*, -1\.29, 0\.00\).*button off$", bee[0]);
        Assert.EndsWith("button on", bee[1]);
        string[] bee2 = run.Lines.Where(l => l.StartsWith("show bee2: ")).ToArray();
        Assert.StartsWith("show bee2: active True, position (0.95,", bee2[0]);
        // The second tap moves bee2 from x 0.95 back to x 0.00.
        Assert.StartsWith("show bee2: active True, position (0.00,", bee2[1]);
    }
}
