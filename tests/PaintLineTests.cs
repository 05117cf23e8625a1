/*
 * Drives the Player through picture 30 of line colouring and checks what it prints and the layers
 * it saves. Most tests build one script with Play: the Picture30 opening, then the test's own
 * steps, then the Quit closing. PlayerRun runs that script once. Afterwards the printed lines are
 * searched and the saved PNGs are read back one texel at a time. Tests that need earlier saves
 * write them into the run's Persistent folder before Run is called.
 */
using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;

/// <summary>
/// Line colouring on picture 30 with the yellow pen. The drag fractions are of the canvas collider,
/// texels 80..1000 by 44..676: fx 0.3 is texel x 356, fy 0.2, 0.5 and 0.8 are rows 170, 360 and 550.
/// </summary>
public class PaintLineTests
{
    /// <summary>
    /// Steps that open the line picker, open picture 30 and pick the yellow pen; the waits give
    /// each screen time to load before the next tap.
    /// </summary>
    static readonly string[] Picture30 = { "wait 0.5", "tap role2", "wait 4", "tap button2", "wait 0.3", "tap paper30", "wait 2", "tap pen03" };
    static readonly string[] Quit = { "key Escape", "wait 0.3", "tap panelPush(Clone)/down/buttonQuit", "wait 0.5" };
    /// <summary>
    /// SKColors.Empty is fully transparent black, so Clear matches a texel where nothing is painted
    /// on the saveLine layer.
    /// </summary>
    static readonly SKColor White = SKColors.White, Yellow = new SKColor(255, 230, 26), Clear = SKColors.Empty;

    static PlayerRun Play(params string[] script) { return new PlayerRun().Run([.. Picture30, .. script, .. Quit]); }

    /// <summary>The texel (x, y), rows from the bottom, of a layer saved for a picture.</summary>
    static SKColor Texel(PlayerRun run, string file, int x, int y, string picture = "30") { return run.Texel("paintGame/" + picture + "/" + file, x, y); }

    [Fact]
    public void APenStrokeAndAFingerRevealAreSaved()
    {
        // The pen stroke along row 360 runs from x 264 to 448. The finger drag goes down column
        // 356 from row 234 to 423, so it crosses the stroke at (356, 360) and also covers (356,
        // 300).
        var run = Play("drag base 0.2 0.5 0.4 0.5", "tap buttonHand", "drag base 0.3 0.3 0.3 0.6");
        Assert.Equal("scene: selectPaintMap", run.Lines.Last(l => l.StartsWith("scene:")));
        Assert.Equal(Yellow, Texel(run, "saveLine.png", 356, 360));
        // Texel (356, 300) lies on the finger path but off the pen row, so it must stay unpainted.
        Assert.Equal(Clear, Texel(run, "saveLine.png", 356, 300));
        Assert.Equal(Yellow, Texel(run, "saveLineWhite.png", 356, 360));
        Assert.Equal(Clear, Texel(run, "saveLineWhite.png", 356, 300));
        // Texel x 600 is at fraction about 0.57, outside both drags, so the white layer keeps its
        // white there.
        Assert.Equal(White, Texel(run, "saveLineWhite.png", 600, 300));
    }

    [Fact]
    public void TheEraserTakesThePaintBackToClearAndWhite()
    {
        // The finger retraces the pen stroke before the eraser runs along row 360 from x 310 to
        // 402.
        var run = Play("drag base 0.2 0.5 0.4 0.5", "tap buttonHand", "drag base 0.2 0.5 0.4 0.5", "tap buttonEraser", "drag base 0.25 0.5 0.35 0.5");
        // Texel x 300 sits 10 texels left of the eraser's start, so this passes only if the
        // eraser's width reaches it.
        Assert.Equal(Clear, Texel(run, "saveLine.png", 300, 360));
        Assert.Equal(White, Texel(run, "saveLineWhite.png", 300, 360));
        // Texel x 440 is past the eraser's end at 402 but inside the pen stroke, which ends at
        // 448, so it stays yellow.
        Assert.Equal(Yellow, Texel(run, "saveLineWhite.png", 440, 360));
    }

    [Fact]
    public void PullingTheBlindDownClearsTheCanvasFromTheTop()
    {
        // Strokes go on row 550 (near the top) and row 170. The blind handle is then dragged from
        // fraction 0.5 to -1.5, and the wait lets it finish before Quit.
        var run = Play("drag base 0.2 0.8 0.4 0.8", "drag base 0.2 0.2 0.4 0.2", "drag buttonMoveEraser 0.5 0.5 0.5 -1.5", "wait 0.5");
        Assert.Equal(Clear, Texel(run, "saveLine.png", 356, 550));
        Assert.Equal(Yellow, Texel(run, "saveLine.png", 356, 170));
    }

    [Fact]
    public void UndoTakesBackTheLastStrokePastPressesThatChangeNothing()
    {
        // The tap on the canvas and the tap on the blind handle come between the second stroke and
        // Undo. Undo must still remove the stroke on row 550 and leave the one on row 170.
        var run = Play("drag base 0.2 0.2 0.4 0.2", "drag base 0.2 0.8 0.4 0.8", "tap base 0.5 0.5", "tap buttonMoveEraser", "tap buttonUndo");
        Assert.Equal(Yellow, Texel(run, "saveLine.png", 356, 170));
        Assert.Equal(Clear, Texel(run, "saveLine.png", 356, 550));
    }

    [Fact]
    public void AnotherPictureFromTheTrayBringsItsSavedLayersBobsAndStartsItsOwnUndo()
    {
        var run = new PlayerRun();
        // A red layer for picture 26 is written before the run, so the tray must load it instead
        // of starting blank.
        Directory.CreateDirectory(Path.Combine(run.Persistent, "paintGame", "26"));
        File.WriteAllBytes(Path.Combine(run.Persistent, "paintGame", "26", "saveLine.png"), Bundles.Png(1080, 720, SKColors.Red));
        // Undo is pressed on picture 26 after a stroke was made on picture 30. The red layer
        // surviving shows that 30's stroke is not undone into 26.
        run.Run([.. Picture30, "drag base 0.2 0.5 0.4 0.5", "tap buttonMenu", "wait 0.6", "tap button26", "wait 0.3", "show button26", "tap buttonUndo", .. Quit]);
        // The regex accepts a y of -2.40 to -2.59 for the tray button.
        Assert.Matches(@"position \(.*, -2\.[45]\d, ", run.Lines.Single(l => l.StartsWith("show button26")));
        Assert.Equal(SKColors.Red, Texel(run, "saveLine.png", 356, 360, "26"));
        // Switching pictures from the tray overwrites the remembered menu entry with 26.
        Assert.Contains("\"paintLineMenu\":\"s:26\"", File.ReadAllText(Path.Combine(run.Persistent, "PlayerPrefs.json")));
    }

    [Fact]
    public void ASharedPhotoIsHandedToTheShareSheet()
    {
        // No Quit here; the run ends once the script is exhausted.
        var run = new PlayerRun().Run([.. Picture30, "tap buttonQQ", "wait 2"]);
        // Exactly one printed line starts with "log: /"; cutting its first five characters ("log:
        // ") leaves the photo path.
        string photo = run.Lines.Single(l => l.StartsWith("log: /")).Substring(5);
        Assert.Contains("android: UnityPlayerActivity.openSharePoint(1,AndroidAndUnity," + photo + ")", run.Lines);
    }

    [Fact]
    public void TheDirectQuitLeavesNoRestReminderOfItsOwnAndThePickerTakesTaps()
    {
        // The idle time is set to 3 and the wait is 6, longer than that, before the quit button
        // inside the exit panel is pressed.
        var run = new PlayerRun().Run([.. Picture30, "native ADControl onChangeIdleTime 3", "tap buttonExit", "wait 6",
            "tap panelExit(Clone)/xiuxi/buttonQuit", "wait 0.5", "show panelExit(Clone)/xiuxi", "tap paper30", "wait 2"]);
        // Only one "show" step is in the script, so Single finds its line, and the reminder panel
        // must no longer exist.
        Assert.Equal("show panelExit(Clone)/xiuxi: none", run.Lines.Single(l => l.StartsWith("show")));
        // Tapping paper30 afterwards opening the game a second time shows that the picker still
        // responds.
        Assert.Equal(2, run.Lines.Count(l => l == "scene: paintGameLine"));
    }

    [Fact]
    public void TheSavedLayersAreRestoredOnTheNextVisit()
    {
        // The stroke is saved by the first Quit and picture 30 is reopened. Play then appends
        // another Quit, and the file is read after both visits.
        var run = Play(["drag base 0.2 0.5 0.4 0.5", .. Quit, "wait 2", "tap paper30", "wait 2"]);
        Assert.Equal(2, run.Lines.Count(l => l == "scene: paintGameLine"));
        Assert.Equal(Yellow, Texel(run, "saveLine.png", 356, 360));
    }
}
