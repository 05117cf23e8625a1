/*
 * Plays free painting through PlayerRun scripts that open it from role2 and button1, then checks
 * the texels of paintGame/save.png after leaving through the exit panel's fanhui quit, and the
 * printed lines. Some tests give their own data folder with stamp pictures or a pen bundle of
 * black blots; the rest use the game's data. Clear is what the saved drawing holds wherever
 * nothing was painted.
 */
using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;

/// <summary>
/// Free painting. The tap fractions are of the canvas collider, texels 80..1000 by 44..676; pen 1
/// starts red.
/// </summary>
public class PaintFreeTests
{
    static readonly string[] FreePainting = { "wait 0.5", "tap role2", "wait 4", "tap button1", "wait 2" };
    static readonly string[] Quit = { "key Escape", "wait 0.3", "tap panelExit(Clone)/fanhui/buttonQuit", "wait 0.5" };
    /// <summary>
    /// Red is pen 1's starting colour and Green the colour of pen04 on either pen panel.
    /// </summary>
    static readonly SKColor Red = new SKColor(230, 26, 26), Green = new SKColor(51, 178, 51), Clear = SKColors.Empty;

    static PlayerRun Play(PlayerRun run, params string[] script) { return run.Run([.. FreePainting, .. script, .. Quit]); }

    /// <summary>The texel (x, y), rows from the bottom, of the saved drawing.</summary>
    static SKColor Texel(PlayerRun run, int x, int y) { return run.Texel("paintGame/save.png", x, y); }

    [Fact]
    public void APen1StrokeAndAPen2BlotShowInTheSavedDrawing()
    {
        string data = Bundles.DataWith();
        byte[] blot = Bundles.Png(20, 20, SKColors.Black);
        // Six identical 20x20 black blots make the pen-2 textures; this zip is written as it is,
        // without Bundles.Encrypt.
        File.WriteAllBytes(Path.Combine(data, "StreamingAssets/PaintFreePen.assetbundle"),
            Bundles.Zip(Enumerable.Range(1, 6).Select(i => ("Texture2D/paintFreePen_" + i + ".png", blot)).ToArray()));
        // The red stroke runs along row 360 from texel 264 to 448; the green drag covers texels
        // 632..724 on row 44 + 0.3 × 632 ≈ 234.
        var run = Play(new PlayerRun { Data = data }, "drag base 0.2 0.5 0.4 0.5", "wait 1", "drag buttonMovePen 0.2 0.5 0.2 -4", "tap buttonPen2", "wait 0.6",
            "tap panel_tools/panel_downAll/panel_downPen2/content/pen04", "drag base 0.6 0.3 0.7 0.3", "wait 1.2");
        Assert.Equal(Red, Texel(run, 350, 360));
        Assert.Equal(Clear, Texel(run, 350, 400));
        // The 20-texel blot, scaled twice for the largest pen size, is laid over in the pen-2 colour.
        Assert.Equal(Green, Texel(run, 632, 234 + 19));
        Assert.Equal(Clear, Texel(run, 632, 234 + 22));
    }

    [Fact]
    public void TheEraserRubsBackToClearAndAColourLeavesIt()
    {
        // Red strokes on rows 360 and 44 + 0.2 × 632 ≈ 170; the eraser wipes the first, and
        // picking pen04 ends erasing, so the second drag paints green.
        var run = Play(new PlayerRun(), "drag base 0.2 0.5 0.4 0.5", "drag base 0.2 0.2 0.4 0.2", "wait 1", "tap buttonEraser", "drag base 0.2 0.5 0.4 0.5", "wait 1",
            "tap panel_tools/panel_downAll/panel_downPen1/content/pen04", "drag base 0.2 0.2 0.4 0.2");
        Assert.Equal(Clear, Texel(run, 350, 360));
        Assert.Equal(Green, Texel(run, 350, 170));
    }

    [Fact]
    public void AStampIsPlacedWhereTapped()
    {
        string data = Bundles.DataWith();
        File.WriteAllBytes(Path.Combine(data, "Resources/stamp/02.png"), Bundles.Png(40, 40, SKColors.Green));
        // base 0.5 0.5 is texel (540, 360); the 40x40 stamp does not reach row 400.
        var run = Play(new PlayerRun { Data = data }, "tap buttonPic", "wait 0.6", "tap stamp02", "tap base 0.5 0.5", "wait 0.1");
        Assert.Equal(SKColors.Green, Texel(run, 540, 360));
        Assert.Equal(Clear, Texel(run, 540, 400));
    }

    [Fact]
    public void TheBackgroundAndFrameAreStoredAndRestoredOnTheNextStart()
    {
        var run = Play(new PlayerRun(), "tap buttonBG", "wait 0.6", "tap panel_tools/panel_downAll/panel_downBG/content/button03", "tap buttonKuang", "wait 0.6",
            "tap panel_tools/panel_downAll/panel_downKuang/content/button02");
        // PlayerPrefs stores both choices as strings, with the s: prefix that SetString adds.
        Assert.Contains("\"paintFreeBG\":\"s:03\",\"paintFreeKuang\":\"s:02\"", File.ReadAllText(Path.Combine(run.Persistent, "PlayerPrefs.json")));
        // The second Run shows spriteKuang after the first three steps, before button1 opens
        // painting, then drawBG and drawKuang; each should carry the stored choice.
        run.Run([.. FreePainting[..3], "show spriteKuang", .. FreePainting[3..], "show drawBG", "show drawKuang"]);
        Assert.Contains("sprite 02d 1070x820", run.Lines.Single(l => l.StartsWith("show spriteKuang")));
        Assert.Contains("sprite 03d 910x622", run.Lines[^2]);
        Assert.Contains("sprite 02d 1070x820", run.Lines[^1]);
    }

    [Fact]
    public void TheEraserSliderWipesABandAndSpringsBack()
    {
        // Strokes on rows 44 + 0.8 × 632 ≈ 549 and 170; the slider dragged down wipes row 549 but
        // not row 170.
        var run = Play(new PlayerRun(), "drag base 0.2 0.8 0.4 0.8", "drag base 0.2 0.2 0.4 0.2", "wait 1", "drag buttonMoveEraser 0.5 0.5 0.5 -2.5", "wait 1", "show buttonMoveEraser");
        Assert.Equal(Clear, Texel(run, 350, 549));
        Assert.Equal(Red, Texel(run, 350, 170));
        Assert.StartsWith("show buttonMoveEraser: active True, position (4.34, 1.20", run.Lines.First(l => l.StartsWith("show buttonMoveEraser")));
    }

    [Fact]
    public void UndoTakesBackTheLastStepsUpToFourPastAPressThatChangesNothing()
    {
        // Five strokes, at 0.3 to 0.7, fall on rows 234, 297, 360, 423 and 486.
        string[] strokes = Enumerable.Range(3, 5).Select(i => "drag base 0.2 0." + i + " 0.4 0." + i).ToArray();
        // The buttonMoveEraser tap changes nothing and only four of five undos take effect, so the
        // first stroke on row 234 stays red.
        var run = Play(new PlayerRun(), [.. strokes, "wait 1", "tap buttonMoveEraser", .. Enumerable.Repeat("tap buttonUndo", 5)]);
        Assert.Equal(Red, Texel(run, 350, 234));
        Assert.Equal(Clear, Texel(run, 350, 297));
        Assert.Equal(Clear, Texel(run, 350, 486));
    }

    [Fact]
    public void UndoTakesBackOnlyTheLastOfTwoAnimatedStamps()
    {
        string data = Bundles.DataWith();
        File.WriteAllBytes(Path.Combine(data, "Resources/stamp/01.png"), Bundles.Png(40, 40, SKColors.Green));
        // Stamps land at texels 356 and 724 on row 360; after 1.5 s one undo removes only the
        // second.
        var run = Play(new PlayerRun { Data = data }, "tap buttonPic", "wait 0.6", "tap stamp01", "tap base 0.3 0.5", "wait 0.2", "tap base 0.7 0.5", "wait 1.5", "tap buttonUndo");
        Assert.Equal(SKColors.Green, Texel(run, 356, 360));
        Assert.Equal(Clear, Texel(run, 724, 360));
    }

    [Fact]
    public void ThePhotoIsWrittenAndAFramedPictureComesBackInPlace()
    {
        var run = new PlayerRun().Run([.. FreePainting, "tap buttonKuang", "wait 0.6", "tap panel_tools/panel_downAll/panel_downKuang/content/button02",
            "tap buttonShare", "wait 3", "show baseGO"]);
        string photo = run.Lines.Single(l => l.StartsWith("log: /")).Substring(5);
        Assert.Equal(Path.Combine(run.Persistent, "Pictures"), Path.GetDirectoryName(photo));
        Assert.True(File.Exists(photo));
        Assert.StartsWith("show baseGO: active True, position (0.00, 0.00,", run.Lines[^1]);
    }

    [Fact]
    public void ASharedPhotoIsHandedToTheShareSheet()
    {
        // buttonFriend passes 3 as openSharePoint's first argument, where the colouring game's
        // buttonWeChat passes 2.
        var run = new PlayerRun().Run([.. FreePainting, "tap buttonFriend", "wait 2"]);
        string photo = run.Lines.Single(l => l.StartsWith("log: /")).Substring(5);
        Assert.Contains("android: UnityPlayerActivity.openSharePoint(3,AndroidAndUnity," + photo + ")", run.Lines);
    }
}
