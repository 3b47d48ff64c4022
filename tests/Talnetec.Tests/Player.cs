using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Talnetec.Tests
{
    /// <summary>Runs out/Talnetec.Player.exe (or Talnetec.Main.exe) as a user would, on the tests' X display.</summary>
    static class Player
    {
        public static readonly string OutDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Player).Assembly.Location), ".."));

        public static Process Start(params string[] arguments)
        {
            return Start(new StringBuilder(), arguments);
        }

        /// <summary>As Start; the Player's standard output and error lines are added to output.</summary>
        public static Process Start(StringBuilder output, params string[] arguments)
        {
            return Run("Talnetec.Player.exe", output, arguments);
        }

        public static Process StartMain(params string[] arguments)
        {
            return Run("Talnetec.Main.exe", new StringBuilder(), arguments);
        }

        /// <summary>Presses a key (an xdotool key name) in the program's first window.</summary>
        public static void Key(Process program, string key)
        {
            Xdotool("windowfocus --sync " + Window(program));
            Xdotool("key " + key);
        }

        /// <summary>The X id of the program's first window, once it has one.</summary>
        public static string Window(Process program)
        {
            return Xdotool("search --sync --pid " + program.Id).Split('\n')[0];
        }

        /// <summary>Clicks go on the WinForms launcher's form once it shows.</summary>
        public static void ClickGo()
        {
            string form = Xdotool("search --sync --onlyvisible --name ^Launch$").Split('\n')[0];
            string geometry = Xdotool("getwindowgeometry --shell " + form);
            int width = int.Parse(Regex.Match(geometry, "WIDTH=([0-9]+)").Groups[1].Value);
            int height = int.Parse(Regex.Match(geometry, "HEIGHT=([0-9]+)").Groups[1].Value);
            // go's centre is at (507, 108) of the 551x131 form, which Mono scales to its font
            Xdotool(string.Format("mousemove --window {0} {1} {2} click 1", form, width * 507 / 551, height * 108 / 131));
        }

        public static string Xdotool(string arguments)
        {
            var info = new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        static Process Run(string exe, StringBuilder output, string[] arguments)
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
            p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            p.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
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
