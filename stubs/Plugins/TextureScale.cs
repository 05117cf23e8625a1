// Stand-in for the TextureScale script: bilinear resampling of a whole texture. BilinearGetPixels
// returns the resampled colours, rows from the bottom as Texture2D.GetPixels gives a block; the
// source texture is left as it is.
using UnityEngine;

public static class TextureScale
{
    public static Color[] BilinearGetPixels(Texture2D tex, int newWidth, int newHeight)
    {
        Color[] source = tex.GetPixels();
        var result = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            // The centre of each new pixel, in source pixels.
            float sy = Mathf.Clamp((y + 0.5f) * tex.height / newHeight - 0.5f, 0, tex.height - 1);
            int y0 = (int)sy, y1 = System.Math.Min(y0 + 1, tex.height - 1);
            for (int x = 0; x < newWidth; x++)
            {
                float sx = Mathf.Clamp((x + 0.5f) * tex.width / newWidth - 0.5f, 0, tex.width - 1);
                int x0 = (int)sx, x1 = System.Math.Min(x0 + 1, tex.width - 1);
                Color bottom = Color.Lerp(source[y0 * tex.width + x0], source[y0 * tex.width + x1], sx - x0);
                Color top = Color.Lerp(source[y1 * tex.width + x0], source[y1 * tex.width + x1], sx - x0);
                result[y * newWidth + x] = Color.Lerp(bottom, top, sy - y0);
            }
        }
        return result;
    }
}
