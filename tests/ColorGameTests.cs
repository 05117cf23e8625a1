/*
 * Plays the colouring game through PlayerRun scripts of taps, drags, waits, keys and shows, then
 * checks the printed lines and the texels of the layers saved for picture 01. Game builds a data
 * folder in which picture 01's bundle holds a map with a red left half and a blue right half, a
 * transparent line layer and a white normal layer, and in which check01 in the json is rewritten
 * to match the two halves. Play wraps each script between opening picture 01 from the home screen
 * and quitting through the push menu.
 */
using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;

/// <summary>
/// The colouring game on a test picture 01 of two regions: red on the left (x below 540) and blue
/// on the right. The tap fractions are of the canvas collider, texels 80..1000 by 44..676.
/// </summary>
public class ColorGameTests
{
    static readonly string[] Picture01 = { "wait 0.5", "tap role1", "wait 4", "tap buttonTrad", "wait 2.5", "tap paper01", "wait 2" };
    static readonly string[] Quit = { "key Escape", "wait 0.3", "tap panelPush(Clone)/down/buttonQuit", "wait 0.5" };
    static readonly SKColor White = SKColors.White, Yellow = new SKColor(255, 230, 26), Clear = SKColors.Empty;

    static PlayerRun Game(string stamp = null)
    {
        // SkiaSharp rows run from the top and Texel's from the bottom, but the split is by column,
        // so columns 0..539 are red and 540..1079 blue on every row.
        using var map = new SKBitmap(1080, 720, SKColorType.Rgba8888, SKAlphaType.Unpremul);
        map.Erase(SKColors.Blue);
        using (var canvas = new SKCanvas(map)) canvas.DrawRect(0, 0, 540, 720, new SKPaint { Color = SKColors.Red, BlendMode = SKBlendMode.Src });
        // All three layers are 1080x720, the size the asserts' texel coordinates use; the white
        // normalGO layer is what the White asserts find where nothing was filled.
        byte[] bundle = Bundles.Zip(("Texture2D/check.png", map.Encode(SKEncodedImageFormat.Png, 100).ToArray()),
            ("GameObject/lineGO.png", Bundles.Png(1080, 720, SKColors.Empty)), ("GameObject/normalGO.png", Bundles.Png(1080, 720, SKColors.White)));
        string data = Bundles.DataWith(("colorGame01B.sytatra", Bundles.Encrypt(bundle)));
        string json = Path.Combine(data, "Resources/colorGame/json.txt");
        // The single white box over the whole picture becomes two full-height boxes matching the
        // map; if the json lacks this exact text, Replace changes nothing and the old box stays.
        File.WriteAllText(json, File.ReadAllText(json).Replace("\"check01\":[{\"r\":255,\"g\":255,\"b\":255,\"sx\":0,\"sy\":0,\"ex\":1079,\"ey\":719}]",
            "\"check01\":[{\"r\":255,\"g\":0,\"b\":0,\"sx\":0,\"sy\":0,\"ex\":540,\"ey\":720},{\"r\":0,\"g\":0,\"b\":255,\"sx\":540,\"sy\":0,\"ex\":1080,\"ey\":720}]"));
        if (stamp != null) File.WriteAllBytes(Path.Combine(data, "Resources/stamp", stamp + ".png"), Bundles.Png(40, 40, SKColors.Green));
        return new PlayerRun { Data = data };
    }

    static PlayerRun Play(PlayerRun run, params string[] script) { return run.Run([.. Picture01, .. script, .. Quit]); }

    /// <summary>The texel (x, y), rows from the bottom, of a layer saved for picture 01.</summary>
    static SKColor Texel(PlayerRun run, string file, int x, int y) { return run.Texel("colorGame/01/" + file, x, y); }

    [Fact]
    public void AFillColoursTheTappedRegionOnly()
    {
        // base 0.25 0.5 lands on texel (80 + 0.25 × 920, 44 + 0.5 × 632) = (310, 360), inside the
        // red half.
        var run = Play(Game(), "tap buttonColor", "tap pen03", "tap base 0.25 0.5", "wait 0.3");
        Assert.Equal("scene: selectColor2", run.Lines.Last(l => l.StartsWith("scene:")));
        // The fill reaches both far corners of the red half and stops at column 540, where blue
        // starts, leaving the stamp layer clear.
        Assert.Equal(Yellow, Texel(run, "save.png", 100, 300));
        Assert.Equal(Yellow, Texel(run, "save.png", 539, 700));
        Assert.Equal(White, Texel(run, "save.png", 540, 300));
        Assert.Equal(Clear, Texel(run, "savePic.png", 100, 300));
    }

    [Fact]
    public void TheClearPenFillsWithClear()
    {
        // base 0.75 gives texel x 80 + 690 = 770, in the blue half, so column 800 is cleared while
        // column 100 keeps its white.
        var run = Play(Game(), "tap buttonColor", "tap panel_color/panel_downAll/panel_down/content/buttonColor",
            "tap panel_color/panel_downAll/panel_down/content/buttonColor", "tap base 0.75 0.5", "wait 0.3");
        Assert.Equal(Clear, Texel(run, "save.png", 800, 300));
        Assert.Equal(White, Texel(run, "save.png", 100, 300));
    }

    [Fact]
    public void TheFingerBrushStrokesAlongTheDrag()
    {
        // pen03 alone draws along the drag, from texel x 264 to 448 on row 360; 40 rows above, and
        // past the end at 600, stay white.
        var run = Play(Game(), "tap pen03", "drag base 0.2 0.5 0.4 0.5", "wait 0.3");
        Assert.Equal(Yellow, Texel(run, "save.png", 350, 360));
        Assert.Equal(White, Texel(run, "save.png", 350, 400));
        Assert.Equal(White, Texel(run, "save.png", 600, 360));
    }

    [Theory]
    [InlineData("02", 0.1)]
    [InlineData("01", 1.2)]
    public void AStampIsPlacedWhereTapped(string stamp, double wait)
    {
        var run = Play(Game(stamp), "tap buttonPic", "wait 0.6", "tap stamp" + stamp, "tap base 0.5 0.5", "wait " + wait);
        Assert.Equal(SKColors.Green, Texel(run, "savePic.png", 540, 360));
        Assert.Equal(Clear, Texel(run, "savePic.png", 540, 460));
    }

    [Fact]
    public void TheEraserSliderWipesABandAndSpringsBack()
    {
        // The fill turns the red half yellow; dragging buttonMove down wipes back to white a band
        // holding row 600 but not row 200.
        var run = Play(Game(), "tap buttonColor", "tap pen03", "tap base 0.25 0.5", "wait 0.3", "drag buttonMove 0.5 0.5 0.5 -2.5", "wait 1", "show buttonMove");
        Assert.Equal(White, Texel(run, "save.png", 300, 600));
        Assert.Equal(Yellow, Texel(run, "save.png", 300, 200));
        Assert.StartsWith("show buttonMove: active True, position (4.59, 1.20", run.Lines.First(l => l.StartsWith("show buttonMove")));
    }

    [Fact]
    public void UndoGivesThePictureBackPastPressesThatChangeNothing()
    {
        // The second fill at texel 770 makes the blue half yellow too; buttonHand, its tap and the
        // bare buttonMove tap change nothing, so the one undo takes back only that second fill.
        var run = Play(Game(), "tap buttonColor", "tap pen03", "tap base 0.25 0.5", "wait 0.3", "tap base 0.75 0.5", "wait 0.3",
            "tap buttonHand", "tap base 0.5 0.5", "tap buttonMove", "tap buttonUndo");
        Assert.Equal(Yellow, Texel(run, "save.png", 100, 300));
        Assert.Equal(White, Texel(run, "save.png", 800, 300));
    }

    [Fact]
    public void TheSavedLayersAreRestoredOnTheNextVisit()
    {
        // The second visit fills nothing, so yellow at (100, 300) can only come from the first
        // visit's saved layer.
        var run = Play(Game(), ["tap buttonColor", "tap pen03", "tap base 0.25 0.5", "wait 0.3", .. Quit, "wait 2", "tap paper01", "wait 2"]);
        Assert.Equal(2, run.Lines.Count(l => l == "scene: colorGame"));
        Assert.Equal(Yellow, Texel(run, "save.png", 100, 300));
    }

    [Fact]
    public void ThePhotoIsWrittenToTheFolderAndroidGives()
    {
        var run = Game().Run([.. Picture01, "tap buttonShare", "wait 2", "tap buttonLine"]);
        Assert.Contains("android: UnityPlayerActivity.createBmPath(AndroidAndUnity)", run.Lines);
        // The one log line starting "log: /" holds the photo's path; cutting its five-character
        // "log: " prefix leaves the file path.
        string photo = run.Lines.Single(l => l.StartsWith("log: /")).Substring(5);
        Assert.Equal(Path.Combine(run.Persistent, "Pictures"), Path.GetDirectoryName(photo));
        Assert.True(File.Exists(photo));
        Assert.Contains("sound: 19", run.After("log: /"));
    }

    [Fact]
    public void ASharedPhotoIsHandedToTheShareSheet()
    {
        var run = Game().Run([.. Picture01, "tap buttonWeChat", "wait 2"]);
        string photo = run.Lines.Single(l => l.StartsWith("log: /")).Substring(5);
        Assert.Contains("android: UnityPlayerActivity.openSharePoint(2,AndroidAndUnity," + photo + ")", run.Lines);
    }

    [Fact]
    public void TheDirectQuitLeavesNoRestReminderOfItsOwn()
    {
        // The 6 s wait outlasts the 3 s idle time, so the reminder xiuxi is up for its quit
        // button; half a second after that quit, none has reopened.
        var run = Game().Run([.. Picture01, "native ADControl onChangeIdleTime 3", "tap buttonExit", "wait 6",
            "tap panelExit(Clone)/xiuxi/buttonQuit", "wait 0.5", "show panelExit(Clone)/xiuxi"]);
        Assert.Equal("scene: selectColor2", run.Lines.Last(l => l.StartsWith("scene:")));
        Assert.Equal("show panelExit(Clone)/xiuxi: none", run.Lines[^1]);
    }

    [Fact]
    public void AnotherPictureFromTheMenuSavesThisOneFirst()
    {
        // No Quit is used here, so both files under colorGame/01 were written on the way out of
        // picture 01 to image1.
        var run = Game().Run([.. Picture01, "key Escape", "wait 0.3", "tap panelPush(Clone)/content/image1", "wait 1"]);
        Assert.Equal(2, run.Lines.Count(l => l == "scene: colorGame"));
        Assert.True(File.Exists(Path.Combine(run.Persistent, "colorGame/01/saveSmall.png")));
        Assert.True(File.Exists(Path.Combine(run.Persistent, "colorGame/01/save.png")));
    }
}
