using System.IO;
using SkiaSharp;
using Xunit;

/// <summary>What the Android side and the ad SDK send, through the Player's native command, and the CheckColor tool.</summary>
public class NativeTests
{
    static string Image(string folder, string name, int width, int height, SKEncodedImageFormat format)
    {
        using var bitmap = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
        bitmap.Erase(SKColors.Orange);
        string path = Path.Combine(folder, name);
        File.WriteAllBytes(path, bitmap.Encode(format, 100).ToArray());
        return "file://" + path;
    }

    [Fact]
    public void ABannerMovesThePushMenusLayoutWhenItOpensAndWhenItCloses()
    {
        // At banner state 100 the Player asks for a custom top banner offset by -30 and the menu's
        // up part sits at y 2.90; once the state is 0, up moves down to 2.40.
        var run = new PlayerRun().Run("wait 0.5", "tap role1", "wait 4", "tap buttonTrad", "wait 2.5", "tap paper07", "wait 2",
            "native ADControl onChangeBannerState 100", "key Escape", "wait 0.3", "show panelPush(Clone)/up", "show panelPush(Clone)/down",
            "native ADControl onChangeBannerState 0", "show panelPush(Clone)/up");
        Assert.Contains("android: Control.ShowBannerDelegate(CUSTOM_TOP, -30)", run.Lines);
        Assert.Equal(new[] { "show panelPush(Clone)/up: active True, position (0.00, 2.90, -5.20)",
            "show panelPush(Clone)/down: active True, position (0.00, -3.20, -5.20)",
            "show panelPush(Clone)/up: active True, position (0.00, 2.40, -5.20)" }, run.Lines[^3..]);
    }

    [Fact]
    public void TheBridgeCallsReachTheActivity()
    {
        // For these four messages the activity method is the message name without its UTA prefix;
        // showIcon, sent with no argument, is called with AndroidAndUnity.
        var run = new PlayerRun().Run("wait 0.5", "native AndroidAndUnity UTAshowToast hello", "native AndroidAndUnity UTAopenSharePoint 1,AndroidAndUnity,a.png",
            "native AndroidAndUnity UTAshowIcon", "native AndroidAndUnity UTAshowProgress 50%");
        Assert.Equal(new[] { "android: UnityPlayerActivity.showToast(hello)", "android: UnityPlayerActivity.openSharePoint(1,AndroidAndUnity,a.png)",
            "android: UnityPlayerActivity.showIcon(AndroidAndUnity)", "android: UnityPlayerActivity.showProgress(50%)" }, run.Lines[^4..]);
    }

    [Fact]
    public void NativeAdsAreFetchedAsPngOrWebPAndAnErrorOrAnEmptyListFails()
    {
        var run = new PlayerRun();
        string png = Image(run.Persistent, "a.png", 30, 20, SKEncodedImageFormat.Png);
        string webp = Image(run.Persistent, "b.webp", 12, 10, SKEncodedImageFormat.Webp);
        // A list of a PNG and a WebP URL is fetched within 0.1 s into blocks of 30x20 and 12x10; a
        // cut-off JSON, the error message and an empty exit list each leave no native ad, even
        // after a ready one.
        run.Run("wait 0.5", "native ADControl onChangeNativeState {\"exit\":[{\"imageUrl\":\"" + png + "\"},{\"imageUrl\":\"" + webp + "\"}]}",
            "wait 0.1", "show ADControl", "native ADControl onChangeNativeState {\"exit\":", "show ADControl",
            "native ADControl onChangeNativeState {\"exit\":[{\"imageUrl\":\"" + png + "\"}]}", "wait 0.1", "native ADControl onChangeNativeState error", "show ADControl",
            "native ADControl onChangeNativeState {\"exit\":[{\"imageUrl\":\"" + png + "\"}]}", "wait 0.1", "native ADControl onChangeNativeState {\"exit\":[]}", "show ADControl");
        Assert.Equal(new[] { "show ADControl: active True, position (0.00, 0.00, 0.00), banner 0, native ready, blocks 0:30x20 1:12x10",
            "show ADControl: active True, position (0.00, 0.00, 0.00), banner 0, native none, blocks",
            "show ADControl: active True, position (0.00, 0.00, 0.00), banner 0, native none, blocks",
            "show ADControl: active True, position (0.00, 0.00, 0.00), banner 0, native none, blocks" }, run.Lines[^4..]);
    }

    [Theory]
    [InlineData(255, "log: 07 : Done")]
    [InlineData(128, "log: error:7")]
    public void CheckColorLogsEachColoursBoxOrTheHalfTransparentPixel(byte alpha, string second)
    {
        string data = Directory.CreateTempSubdirectory("data-").FullName;
        foreach (string n in new[] { "06", "07" })
        {
            using var map = new SKBitmap(1080, 720, SKColorType.Rgba8888, SKAlphaType.Unpremul);
            map.Erase(SKColors.Empty);
            // 719 - y turns bottom-up rows into SkiaSharp's top-down ones: the red run covers x
            // 10..19 on row 5 from the bottom, the blue column x 500 on rows 100..299.
            for (int x = 10; x < 20; x++) map.SetPixel(x, 719 - 5, SKColors.Red);
            for (int y = 100; y < 300; y++) map.SetPixel(500, 719 - y, new SKColor(0, 0, 255, n == "07" ? alpha : (byte)255));
            string folder = Path.Combine(data, "_Textures/colorGameNormal/colorGame", n);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "check.png"), map.Encode(SKEncodedImageFormat.Png, 100).ToArray());
        }
        var run = new PlayerRun { Data = data, Scene = "checkColor" }.Run("wait 0.2");
        string boxes = "[{\"r\":255,\"g\":0,\"b\":0,\"sx\":10,\"sy\":5,\"ex\":19,\"ey\":5},{\"r\":0,\"g\":0,\"b\":255,\"sx\":500,\"sy\":100,\"ex\":500,\"ey\":299}]";
        // With alpha 255 one log line lists both checks, each ending in a comma; with 128 picture
        // 07 fails and its first half-transparent texel, (500, 100), is logged with its colour.
        // Assert.Equal over all lines means nothing else may be printed.
        Assert.Equal(alpha == 255
            ? new[] { "scene: checkColor", "log: 06 : Done", second, "log: \"check06\":" + boxes + ",\"check07\":" + boxes + "," }
            : new[] { "scene: checkColor", "log: 06 : Done", second, "log: error:500 100", "log: RGBA(0, 0, 255, 128)" }, run.Lines);
    }
}
