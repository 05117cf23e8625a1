// Stand-in for the WebP plug-in's Texture2D extension: decoding hands on to SkiaSharp.
using System.IO;
using SkiaSharp;
using UnityEngine;

namespace WebP
{
    public static class Texture2DExt
    {
        public delegate void ScalingFunction(ref int width, ref int height);

        public static ScalingFunction ScaleBy(float scale)
        {
            return (ref int width, ref int height) =>
            {
                width = (int)(width * scale);
                height = (int)(height * scale);
            };
        }

        /// <summary>Decodes WebP bytes into a texture, rows from the bottom; bytes that are not WebP throw.</summary>
        public static Texture2D CreateTexture2DFromWebP(byte[] lData, bool lMipmaps, bool lLinear, out Error lError, ScalingFunction lScale = null)
        {
            using (var codec = SKCodec.Create(new MemoryStream(lData)))
            {
                if (codec == null || codec.EncodedFormat != SKEncodedImageFormat.Webp)
                    throw new InvalidDataException("Invalid WebP header");
                int width = codec.Info.Width, height = codec.Info.Height;
                lScale?.Invoke(ref width, ref height);
                using (SKBitmap decoded = SKBitmap.Decode(codec, new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul)))
                using (SKBitmap bitmap = decoded.Resize(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul), SKSamplingOptions.Default))
                {
                    var pixels = new Color32[width * height];
                    byte[] rgba = bitmap.Bytes;
                    for (int y = 0; y < height; y++)
                        for (int x = 0; x < width; x++)
                        {
                            int i = (y * width + x) * 4;
                            pixels[(height - 1 - y) * width + x] = new Color32(rgba[i], rgba[i + 1], rgba[i + 2], rgba[i + 3]);
                        }
                    // lMipmaps and lLinear are not used here: the texture gets one level and the
                    // default colour space, where the plug-in passes both flags on to the
                    // Texture2D it creates.
                    var texture = new Texture2D(width, height);
                    texture.SetPixels32(pixels);
                    texture.Apply();
                    lError = Error.Success;
                    return texture;
                }
            }
        }
    }
}
