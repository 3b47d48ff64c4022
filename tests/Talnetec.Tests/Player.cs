using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;

namespace Talnetec.Tests
{
    /// <summary>Runs out/Talnetec.Player.exe (or Talnetec.Main.exe) as a user would, on the tests' X display.</summary>
    static class Player
    {
        public static readonly string OutDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));

        public static Process Start(params string[] arguments)
        {
            return Run("Talnetec.Player.exe", arguments);
        }

        public static Process StartMain(params string[] arguments)
        {
            return Run("Talnetec.Main.exe", arguments);
        }

        /// <summary>Presses a key (an xdotool key name) in the program's GL window.</summary>
        public static void Key(string key)
        {
            Process.Start(new ProcessStartInfo("xdotool", "search --sync --class mono-sgen windowfocus key " + key) { UseShellExecute = false }).WaitForExit();
        }

        static Process Run(string exe, string[] arguments)
        {
            var info = new ProcessStartInfo("mono", exe + " " + string.Join(" ", arguments))
            {
                WorkingDirectory = OutDir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
            };
            info.EnvironmentVariables["ALSOFT_DRIVERS"] = "null";
            Process p = Process.Start(info);
            p.OutputDataReceived += (s, e) => { };
            p.ErrorDataReceived += (s, e) => { };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            return p;
        }

        /// <summary>A copy of the example demo folder (out/data) without its expression cache.</summary>
        public static string CopyExample()
        {
            string dir = Demo.NewFolder();
            string src = Path.Combine(OutDir, "data");
            foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
            {
                string rel = f.Substring(src.Length + 1);
                if (rel.StartsWith("cache") || rel.StartsWith("capture")) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(dir + rel));
                File.Copy(f, dir + rel);
            }
            return dir;
        }

        /// <summary>The whole X screen, grabbed with ImageMagick's import.</summary>
        public static Bitmap Screenshot()
        {
            string file = Path.GetTempFileName() + ".png";
            Process.Start(new ProcessStartInfo("import", "-window root " + file) { UseShellExecute = false }).WaitForExit();
            using (var b = new Bitmap(file))
            {
                return new Bitmap(b);
            }
        }

        /// <summary>How many pixels of a bitmap (sampled every 8th) are clearly orange or blue, the example texture's colours.</summary>
        public static int TexturePixels(Bitmap b)
        {
            int n = 0;
            for (int y = 0; y < b.Height; y += 8)
                for (int x = 0; x < b.Width; x += 8)
                {
                    Color c = b.GetPixel(x, y);
                    if (Math.Abs(c.R - c.B) > 40) n++;
                }
            return n;
        }
    }
}
