/*
 * Drives the home screen through scripts on a PlayerRun with the game's default data and checks
 * the printed sound, scene, android and show lines. Several asserts use After, the lines that
 * follow a given line, so order is checked as well as presence.
 */
using System.Linq;
using Xunit;

public class HomeTests
{
    const string Home = "wait 0.5";

    [Theory]
    [InlineData("role1", "sound: 1", "scene: selectColor2")]
    [InlineData("role2", "sound: 2", "scene: selectPaint")]
    public void TheRabbitAndTheFoxRiseAndChangeTheScene(string role, string effect, string scene)
    {
        // after[1] is the show printed 2.5 s after the tap, before any scene change, and after[2]
        // is the change within the last second.
        var run = new PlayerRun().Run(Home, "tap " + role, "wait 2.5", "show " + role + "Item", "wait 1");
        string[] after = run.After("sound: home1");
        Assert.Equal(effect, after[0]);
        Assert.DoesNotContain("scene:", after[1]);
        Assert.Equal(scene, after[2]);
    }

    [Fact]
    public void TheScreenIsLockedWhileTheRabbitRises()
    {
        // Escape sent during role1's rise is ignored: no press sound and no exit panel a second
        // later.
        var run = new PlayerRun().Run(Home, "tap role1", "key Escape", "wait 1", "show panelExit(Clone)");
        Assert.DoesNotContain("sound: buttonPress", run.Lines);
        Assert.Contains("show panelExit(Clone): none", run.Lines);
    }

    [Fact]
    public void TheCrabSinksWithItsButtonOffAndComesBack()
    {
        // One pangxie sound only, so the second tap while role3 sinks does nothing; by 2.6 s it is
        // back at y -2.50 with its button on.
        var run = new PlayerRun().Run(Home, "tap role3", "tap role3", "wait 0.9", "show role3", "wait 1.7", "show role3");
        Assert.Single(run.Lines, "sound: pangxie");
        Assert.Contains(run.Lines, l => l.StartsWith("show role3: active True, position (0.30, -4.") && l.EndsWith("button off"));
        Assert.Contains("show role3: active True, position (0.30, -2.50, 0.00), clip pangxie stopped, button on", run.Lines);
    }

    [Fact]
    public void TheProductIconShowsTheIconList()
    {
        var run = new PlayerRun().Run("native AndroidAndUnity getIconResult 1", Home, "tap productIconButton");
        Assert.Equal("android: UnityPlayerActivity.showIconList()", run.Lines.Last());
    }

    [Fact]
    public void EscapeOpensTheExitDialogAndCloseRestoresTheBanner()
    {
        var run = new PlayerRun().Run(Home, "key Escape", "wait 0.1", "show panelExit(Clone)/tuichu",
            "tap panelExit(Clone)/tuichu/buttonClose", "wait 0.1", "show panelExit(Clone)");
        Assert.Equal(new[] { "sound: buttonPress", "android: Control.HideBanner(True)", "show panelExit(Clone)/tuichu: active True, position (0.00, 0.00, -5.00)",
            "sound: buttonPress", "android: Control.ShowBanner(TOP)", "show panelExit(Clone): none" }, run.After("android: Control.ShowBanner(TOP)"));
    }

    [Fact]
    public void QuitInTheExitDialogEndsThePlayer()
    {
        var run = new PlayerRun().Run(Home, "key Escape", "wait 0.1", "tap panelExit(Clone)/tuichu/buttonQuit", "show panel_home");
        // The show after quitting prints nothing, leaving quit as the last line.
        Assert.Equal("quit", run.Lines.Last());
    }

    [Fact]
    public void TheRestReminderComesAfterTheIdleTimeAndQuitReArmsIt()
    {
        // Nothing is up 1.9 s after the rock1 tap and the reminder is by 2.1 s; 2.1 s after its
        // quit the banner is hidden again as the reminder returns.
        var run = new PlayerRun().Run(Home, "native ADControl onChangeIdleTime 2", "tap rock1", "wait 1.9",
            "show panelExit(Clone)", "wait 0.2", "show panelExit(Clone)/xiuxi", "tap panelExit(Clone)/xiuxi/buttonQuit", "wait 2.1");
        Assert.Contains("show panelExit(Clone): none", run.Lines);
        Assert.Contains("show panelExit(Clone)/xiuxi: active True, position (0.00, 0.00, -5.00)", run.Lines);
        Assert.Equal(new[] { "sound: buttonPress", "android: Control.ShowBanner(TOP)", "android: Control.HideBanner(True)" },
            run.After("show panelExit(Clone)/xiuxi"));
    }

    [Fact]
    public void TheRestReminderComesOnResumeUnlessTheBannerWasClicked()
    {
        // The banner click excuses only the first resume; the next pause and resume bring up the
        // reminder.
        var run = new PlayerRun().Run(Home, "native ADControl onClickBanner x", "pause", "resume", "wait 0.1", "show panelExit(Clone)",
            "pause", "resume", "wait 0.1", "show panelExit(Clone)/xiuxi");
        Assert.Contains("show panelExit(Clone): none", run.Lines);
        Assert.Contains("show panelExit(Clone)/xiuxi: active True, position (0.00, 0.00, -5.00)", run.Lines);
    }
}
