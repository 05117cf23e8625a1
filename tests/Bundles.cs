// Test pictures and placeholder data: stand-in bundles (zip archives with Texture2D/, GameObject/
// and AudioClip/ folders), passed once through the game's own Decryption.
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Reflection;
using SkiaSharp;

public static class Bundles
{
    static readonly string Src = typeof(Scenes).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "DataPath").Value;

    /// <summary>A data folder with the game's resources and bundles, and these bundles in place of the game's.</summary>
    public static string DataWith(params (string name, byte[] bytes)[] bundles)
    {
        string data = Directory.CreateTempSubdirectory("data-").FullName;
        foreach (string file in Directory.GetFiles(Src, "*", SearchOption.AllDirectories)
                     .Where(f => f.Contains("/Resources/") || f.Contains("/StreamingAssets/")))
        {
            string target = Path.Combine(data, Path.GetRelativePath(Src, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        foreach (var (name, bytes) in bundles) File.WriteAllBytes(Path.Combine(data, "StreamingAssets/sytatraFiles", name), bytes);
        return data;
    }

    public static byte[] Zip(params (string path, byte[] data)[] entries)
    {
        var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            foreach (var (path, data) in entries)
                using (Stream s = zip.CreateEntry(path).Open()) s.Write(data, 0, data.Length);
        return stream.ToArray();
    }

    public static byte[] Png(int width, int height, SKColor color)
    {
        using var bitmap = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
        bitmap.Erase(color);
        return bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
    }

    /// <summary>A silent 8 kHz, 8-bit mono WAV file.</summary>
    public static byte[] Wav(float seconds)
    {
        int samples = (int)(8000 * seconds);
        var stream = new MemoryStream();
        var w = new BinaryWriter(stream);
        w.Write("RIFF"u8.ToArray()); w.Write(36 + samples); w.Write("WAVEfmt "u8.ToArray());
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
        w.Write("data"u8.ToArray()); w.Write(samples);
        for (int i = 0; i < samples; i++) w.Write((byte)0x80);
        return stream.ToArray();
    }

    /// <summary>The bundle as the game stores it: passed once through its own Decryption with the Player's key.</summary>
    public static byte[] Encrypt(byte[] bundle)
    {
        Exchange.all2ToB = Scenes.BundleKey;
        MethodInfo decryption = typeof(AndroidUnityInteraction).GetMethod("Decryption", BindingFlags.Instance | BindingFlags.NonPublic);
        return (byte[])decryption.Invoke(new AndroidUnityInteraction(), new object[] { bundle });
    }
}
