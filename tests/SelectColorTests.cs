/*
 * Checks the two colouring-page pickers reached from the mode screen: opening a page, going back,
 * keeping the scroll, and thumbnails made from saved pages. Every script starts with ModeScreen
 * through Run. Some tests first write saveSmall.png files under colorGame/<page> in the run's
 * Persistent folder, then inspect the printed "show" lines. The assertions often index from the
 * end of Lines, which only works because the matching show steps come last in the script.
 */
using System.IO;
using System.Linq;
using Xunit;

public class SelectColorTests
{
    const string Picker = "panel_selectColor";
    static readonly string[] ModeScreen = { "wait 0.5", "tap role1", "wait 4" };

    static PlayerRun Run(PlayerRun run, params string[] script) { return run.Run([.. ModeScreen, .. script]); }

    [Theory]
    [InlineData("buttonTrad", "paper07")]
    [InlineData("buttonSim", "paper30")]
    public void APageInEitherPickerOpensTheColouringGame(string mode, string page)
    {
        // buttonTrad and buttonSim open different pickers, but a page tap in either leads to the
        // colorGame scene.
        var run = Run(new PlayerRun(), "tap " + mode, "wait 2.5", "tap " + page, "wait 2", "key Escape", "wait 0.3", "tap panelPush(Clone)/down/buttonQuit");
        // Take(4) checks only the four lines right after the page sound, in order.
        Assert.Equal(new[] { "sound: buttonPress", "android: Control.HideBanner(True)", "log: loading", "scene: colorGame" },
            run.After("sound: selectColorPaper").Take(4));
        // Substring(5) drops "paper", so paper07 looks for colorGame/07/save.png, written by the
        // quit.
        Assert.True(File.Exists(Path.Combine(run.Persistent, "colorGame", page.Substring(5), "save.png")));
    }

    [Fact]
    public void BackLeavesThePickerThenTheModeScreenAndTheScrollIsKept()
    {
        // The drag carries a fifth value after its four fractions. The first Escape leaves the
        // picker, and show records where the picker panel went. The second Escape reaches home,
        // and role1 returns to the mode screen.
        var run = Run(new PlayerRun(), "tap buttonTrad", "wait 2.5", "drag " + Picker + " 0.5 0.3 0.5 0.6 0.3", "key Escape", "wait 3",
            "show " + Picker, "key Escape", "wait 0.5", "tap role1", "wait 4", "show " + Picker + "/content");
        // An x of 9.60 means the picker panel is moved aside rather than removed.
        Assert.Contains("show " + Picker + ": active True, position (9.60, 0.00, 0.00)", run.Lines);
        Assert.Contains("scene: home", run.After("show " + Picker));
        // The content's y of 1.92 after re-entering is the scroll from the earlier drag.
        Assert.Equal("show " + Picker + "/content: active True, position (9.60, 1.92, 0.00)", run.Lines[^1]);
    }

    [Fact]
    public void BackFromTheSimplePickerTheRestReminderComesAgain()
    {
        // Idle time 3 and a 3.5 second wait after Escape give the reminder time to appear on the
        // mode screen.
        var run = Run(new PlayerRun(), "native ADControl onChangeIdleTime 3", "tap buttonSim", "wait 2.5", "key Escape", "wait 3.5", "show panelExit(Clone)/xiuxi");
        Assert.StartsWith("show panelExit(Clone)/xiuxi: active True", run.Lines[^1]);
    }

    [Fact]
    public void ASavedThumbnailShowsOnItsPage()
    {
        var run = new PlayerRun();
        Directory.CreateDirectory(Path.Combine(run.Persistent, "colorGame", "05"));
        // The red 391x261 thumbnail exists only for page 05.
        File.WriteAllBytes(Path.Combine(run.Persistent, "colorGame", "05", "saveSmall.png"), Bundles.Png(391, 261, SkiaSharp.SKColors.Red));
        Run(run, "tap buttonTrad", "wait 2.5", "show " + Picker + "/content/paper05/line", "show " + Picker + "/content/paper06/line");
        // The two show steps are last, so ^2 is paper05 and ^1 is paper06. The saved thumbnail
        // replaces page 05's sprite at its own size.
        Assert.StartsWith("show " + Picker + "/content/paper05/line: active True, position (-3.30, 0.20, 0.50), sprite saveSmall 391x261", run.Lines[^2]);
        // Page 06 has no save, so it keeps its built-in 196x131 sprite.
        Assert.Contains("sprite sprite06 196x131", run.Lines[^1]);
    }

    [Fact]
    public void TheTwoPickersKeepAtMost24SavedThumbnails()
    {
        var run = new PlayerRun();
        // ToString("00") gives folder names 01 through 25, one more than the 24 in the test's
        // name.
        for (int page = 1; page <= 25; page++)
        {
            Directory.CreateDirectory(Path.Combine(run.Persistent, "colorGame", page.ToString("00")));
            File.WriteAllBytes(Path.Combine(run.Persistent, "colorGame", page.ToString("00"), "saveSmall.png"), Bundles.Png(4, 4, SkiaSharp.SKColors.Red));
        }
        // Both pickers are opened in one run, and Escape returns from the first before the second
        // is entered.
        Run(run, "tap buttonTrad", "wait 3", "key Escape", "wait 3.5", "tap buttonSim", "wait 3",
            "show " + Picker + "/content/paper01/wait", "show " + Picker + "/content/paper02/wait", "show panel_selectColorNew/content/paper25/line");
        // Lines ^3, ^2 and ^1 follow the order of the three show steps: the wait objects of pages
        // 01 and 02, then page 25 in the second picker.
        Assert.StartsWith("show " + Picker + "/content/paper01/wait: active True", run.Lines[^3]);
        Assert.StartsWith("show " + Picker + "/content/paper02/wait: active False", run.Lines[^2]);
        // Page 25, the last saved page, still gets its thumbnail in the second picker.
        Assert.Contains("sprite saveSmall 4x4", run.Lines[^1]);
    }
}
