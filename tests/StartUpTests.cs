/*
 * Checks start-up: reaching home when the ad splash fails, and loading the sound bundle. Bundles
 * are built from half-second WAV clips zipped by SoundBundle and placed in a data folder with
 * Bundles.DataWith. Whether clip 10 is heard shows which bundle was loaded.
 */
using System.IO;
using System.Linq;
using Xunit;

public class StartUpTests
{
    static byte[] SoundBundle(bool withClip10)
    {
        byte[] wav = Bundles.Wav(0.5f);
        // Clips 1 to 24 and 100 to 111 make 36 entries, or 35 when clip 10 is left out.
        var clips = Enumerable.Range(1, 24).Concat(Enumerable.Range(100, 12)).Where(n => withClip10 || n != 10);
        return Bundles.Zip(clips.Select(n => ("AudioClip/" + n + ".wav", wav)).ToArray());
    }

    [Fact]
    public void StartUpReachesHomeAfterTheAdSplashFails()
    {
        // No data folder is given, so the run uses the Player's default data.
        var run = new PlayerRun().Run("wait 0.5");
        Assert.Equal("scene: start", run.Lines[0]);
        Assert.Contains("android: Control.InitAD(ADControl)", run.Lines);
        Assert.Contains("scene: home", run.After("android: Control.InitAD(ADControl)"));
        Assert.Contains("sound: 10", run.After("scene: home"));
    }

    [Theory]
    [InlineData("ChineseSimplified", true)]
    [InlineData("English", false)]
    public void TheSoundBundleFollowsTheSystemLanguage(string language, bool hearsClip10)
    {
        var run = new PlayerRun
        {
            Data = Bundles.DataWith(("soundB.sytatra", Bundles.Encrypt(SoundBundle(true))), ("soundENB.sytatra", Bundles.Encrypt(SoundBundle(false)))),
            Language = language,
        }.Run("wait 0.5");
        Assert.Contains("scene: home", run.Lines);
        Assert.Equal(hearsClip10, run.Lines.Contains("sound: 10"));
    }

    [Fact]
    public void ABundleNotXoredWithTheKeyNeverLoads()
    {
        // The zip is placed as-is without Bundles.Encrypt, so loading fails and home is never
        // reached.
        var run = new PlayerRun { Data = Bundles.DataWith(("soundENB.sytatra", SoundBundle(true))) }.Run("wait 0.5");
        Assert.Contains(run.Lines, l => l.StartsWith("error: Failed to decompress"));
        Assert.DoesNotContain("scene: home", run.Lines);
    }
}
