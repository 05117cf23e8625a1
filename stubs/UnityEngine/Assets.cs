// Stand-in for Unity's assets and loading: Texture2D (RGBA pixels, rows from the bottom; PNG and
// JPEG decoding hands on to SkiaSharp), Sprite, TextAsset, AudioClip, AudioSource (no audio
// device: Play prints the clip and plays for its length), AssetBundle (the stand-in's own format,
// a zip with Texture2D/, GameObject/ and AudioClip/ folders) and WWW (local files only).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using SkiaSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public enum FilterMode { Point, Bilinear }

    public class Texture2D : Texture
    {
        internal Color32[] pixels;
        readonly bool opaque;

        public FilterMode filterMode { get; set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        /// <summary>An RGB24 texture keeps no alpha: every pixel is opaque.</summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
            opaque = format == TextureFormat.RGB24;
            // The mipmap flag is not used: there is one level only, and every miplevel argument
            // below reads or writes that level, where Unity keeps a chain of smaller levels when
            // the flag is set.
            for (int i = 0; i < pixels.Length; i++) pixels[i].a = 255;
        }

        internal Texture2D Clone()
        {
            var copy = (Texture2D)MemberwiseClone();
            copy.pixels = (Color32[])pixels.Clone();
            return copy;
        }

        public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, pixels.Length); }
        public Color32[] GetPixels32(int miplevel = 0) { return (Color32[])pixels.Clone(); }
        /// <summary>
        /// The body is empty: pixels that are set are what every later read returns at once; in
        /// Unity, Apply is what uploads the changes to the GPU and rebuilds the mipmaps.
        /// </summary>
        public void Apply() { }

        /// <summary>Reads outside the texture take the nearest edge pixel (clamp).</summary>
        public Color GetPixel(int x, int y)
        {
            // Unity instead clamps or repeats by the texture's wrap mode, Repeat by default, so
            // GetPixel(-1, 0) gives the pixel at (0, 0) here where Unity gives the one at (width -
            // 1, 0).
            return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = Store(color);
        }

        public Color[] GetPixels() { return GetPixels(0, 0, width, height); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel = 0)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            var colors = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    colors[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return colors;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel = 0)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than array size");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    pixels[(y + j) * width + x + i] = Store(colors[j * blockWidth + i]);
        }

        /// <summary>There is no renderer: the screen read is blank (opaque black).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int j = 0; j < (int)source.height && destY + j < height; j++)
                for (int i = 0; i < (int)source.width && destX + i < width; i++)
                    pixels[(destY + j) * width + destX + i] = new Color32(0, 0, 0, 255);
        }

        public byte[] EncodeToPNG()
        {
            using (var bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul)))
            {
                byte[] rgba = new byte[width * height * 4];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[(height - 1 - y) * width + x];
                        int i = (y * width + x) * 4;
                        rgba[i] = c.r; rgba[i + 1] = c.g; rgba[i + 2] = c.b; rgba[i + 3] = c.a;
                    }
                System.Runtime.InteropServices.Marshal.Copy(rgba, 0, bitmap.GetPixels(), rgba.Length);
                return bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
            }
        }

        Color32 Store(Color color)
        {
            Color32 c = color;
            if (opaque) c.a = 255;
            return c;
        }

        void CheckBlock(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + ", " + y + ", " + blockWidth + ", " + blockHeight + ")");
        }

        /// <summary>PNG or JPEG bytes as a texture; null for anything else.</summary>
        internal static Texture2D Decode(byte[] bytes, string name)
        {
            using (var codec = SKCodec.Create(new MemoryStream(bytes)))
            {
                if (codec == null || (codec.EncodedFormat != SKEncodedImageFormat.Png && codec.EncodedFormat != SKEncodedImageFormat.Jpeg))
                    return null;
                var info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
                using (var bitmap = SKBitmap.Decode(codec, info))
                {
                    var texture = new Texture2D(info.Width, info.Height) { name = name };
                    byte[] rgba = bitmap.Bytes;
                    for (int y = 0; y < info.Height; y++)
                        for (int x = 0; x < info.Width; x++)
                        {
                            int i = (y * info.Width + x) * 4;
                            texture.pixels[(info.Height - 1 - y) * info.Width + x] = new Color32(rgba[i], rgba[i + 1], rgba[i + 2], rgba[i + 3]);
                        }
                    return texture;
                }
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null || rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                Host.Print("error: Could not create a sprite: the rect lies outside the texture");
                return null;
            }
            // The pivot argument is dropped, as Sprite has no pivot here; Unity keeps it as the
            // sprite's pivot.
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }

        internal static AudioClip FromWav(byte[] wav, string name)
        {
            int channels = BitConverter.ToInt16(wav, 22), rate = BitConverter.ToInt32(wav, 24), bits = BitConverter.ToInt16(wav, 34);
            int pos = 12, dataSize = 0;
            while (pos + 8 <= wav.Length)
            {
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (Encoding.ASCII.GetString(wav, pos, 4) == "data") { dataSize = size; break; }
                pos += 8 + size;
            }
            return Create(name, dataSize / (channels * bits / 8), channels, rate, false);
        }
    }

    public class AudioSource : Behaviour
    {
        float startTime;
        bool playing;

        public AudioClip clip;
        public bool loop;
        public bool mute;

        public bool isPlaying
        {
            get { return playing && !destroyed && clip != null && (loop || Time.time < startTime + clip.length); }
        }
        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            Host.Print("sound: " + clip.name);
            startTime = Time.time + delay;
            playing = true;
        }
        public void Stop() { playing = false; }
    }

    public class AssetBundle : Object
    {
        Dictionary<string, ZipArchiveEntry> entries;
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The bundle in these bytes, or null when they are not one.</summary>
        internal static AssetBundle FromBytes(byte[] data)
        {
            try
            {
                var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
                return new AssetBundle { entries = zip.Entries.Where(e => e.Name.Length > 0).ToDictionary(e => e.FullName) };
            }
            catch (InvalidDataException) { return null; }
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            // The bundle is read before this returns and the request is done at once; Unity loads
            // it in the background, so there isDone is false at first.
            AssetBundle bundle = FromBytes(binary);
            if (bundle == null) Host.Print("error: Failed to decompress data for the AssetBundle 'Memory'.");
            return new AssetBundleCreateRequest { assetBundle = bundle };
        }

        public Object LoadAsset(string name)
        {
            if (loaded.TryGetValue(name, out Object asset)) return asset;
            foreach (ZipArchiveEntry entry in entries.Values)
            {
                if (Path.GetFileNameWithoutExtension(entry.Name) != name) continue;
                byte[] bytes;
                using (var s = new MemoryStream()) { entry.Open().CopyTo(s); bytes = s.ToArray(); }
                string folder = entry.FullName.Split('/')[0];
                if (folder == "Texture2D") asset = Texture2D.Decode(bytes, name);
                else if (folder == "AudioClip") asset = AudioClip.FromWav(bytes, name);
                else if (folder == "GameObject")
                {
                    Texture2D texture = Texture2D.Decode(bytes, name);
                    var prefab = new GameObject(name);
                    prefab.AddComponent<SpriteRenderer>().sprite =
                        Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    asset = Host.MakeTemplate(prefab);
                }
                loaded[name] = asset;
                return asset;
            }
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name) as T; }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) o.DestroyNow();
            entries = new Dictionary<string, ZipArchiveEntry>();
            loaded.Clear();
            destroyed = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    /// <summary>file:// URLs and plain paths read the file at once; any other URL fails (no network).</summary>
    public class WWW : IDisposable
    {
        readonly string url;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
            if (url.Length == 0) error = "Malformed URL";
            else if (path.Contains("://")) error = "Cannot resolve destination host";
            else if (!File.Exists(path)) error = "Couldn't open file " + path;
            else bytes = File.ReadAllBytes(path);
        }

        /// <summary>
        /// The value is always true because the constructor has already read the file or set the
        /// error, where Unity's WWW fetches in the background over later frames.
        /// </summary>
        public bool isDone { get { return true; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        /// <summary>A decoded PNG or JPEG; any other bytes give Unity's 8x8 placeholder.</summary>
        public Texture2D texture
        {
            get
            {
                if (bytes == null) return null;
                // The placeholder here is all transparent black, where Unity's shows a question
                // mark.
                return Texture2D.Decode(bytes, Path.GetFileNameWithoutExtension(url)) ?? new Texture2D(8, 8);
            }
        }

        public AssetBundle assetBundle { get { return bytes == null ? null : AssetBundle.FromBytes(bytes); } }

        public void Dispose() { }
    }
}
