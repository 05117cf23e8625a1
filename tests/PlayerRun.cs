// Runs the Player as a user does: a script in, its printed lines and the files it writes out.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SkiaSharp;

public class PlayerRun
{
    public readonly string Persistent = Directory.CreateTempSubdirectory("player-").FullName;
    public string Data;
    public string Language;
    public string Scene;
    public string[] Lines = new string[0];

    public PlayerRun Run(params string[] script)
    {
        string args = "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\" --persistent \"" + Persistent + "\"";
        if (Data != null) args += " --data \"" + Data + "\"";
        if (Language != null) args += " --language " + Language;
        if (Scene != null) args += " --scene " + Scene;
        var info = new ProcessStartInfo("dotnet", args) { RedirectStandardInput = true, RedirectStandardOutput = true };
        using Process p = Process.Start(info);
        p.StandardInput.Write(string.Join("\n", script) + "\n");
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Lines = output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        return this;
    }

    /// <summary>The texel (x, y), rows from the bottom, of a picture the game saved under the persistent folder.</summary>
    public SKColor Texel(string file, int x, int y)
    {
        using var bitmap = SKBitmap.Decode(Path.Combine(Persistent, file));
        return bitmap.GetPixel(x, bitmap.Height - 1 - y);
    }

    /// <summary>The printed lines after the first that starts with marker.</summary>
    public string[] After(string marker) { return Lines.SkipWhile(l => !l.StartsWith(marker)).Skip(1).ToArray(); }
}
