/*
 * Each test loads a launcher assembly into a fresh demo folder through LauncherHost.Load, runs its
 * SetConfiguration, then reads the process-wide Configuration.get() to see what the launcher
 * wrote. The WinForms choices are made by filling its form's controls and clicking a picture box.
 * The Console launcher is driven through Answer, which swaps Console.In and Console.Out for the
 * call.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using OpenTK;
using Talnetec.Core;
using Xunit;
using Configuration = Talnetec.Core.Configuration;

namespace Talnetec.Tests
{
    /// <summary>Each launcher, loaded as the Player's Main loads it (LauncherHost.Load).</summary>
    public class LauncherTests
    {
        [Fact]
        public void WinFormsGoWritesTheChoiceAndNogoEndsTheProcess()
        {
            IConfigurationProvider launcher = LauncherHost.Load(Demo.NewFolder(), "Talnetec.Launcher.WinForms.dll");
            // pictureBox2 is go, pictureBox1 nogo; the choice is 1280x720 with 2x FSAA.
            LauncherHost.ClickWhenShown("pictureBox2", form =>
            {
                ((ComboBox)form.Controls["comboBoxResosulotions"]).SelectedIndex = 4;
                ((ComboBox)form.Controls["comboBoxFSAA"]).SelectedIndex = 1;
                ((CheckBox)form.Controls["cbxFS"]).Checked = true;
                ((CheckBox)form.Controls["cbxSound"]).Checked = false;
            });
            // The controls and the click are arranged before this call, which runs the launcher;
            // the asserts below read only what it left in Configuration.
            launcher.SetConfiguration();

            Configuration c = Configuration.get();
            Assert.Equal(new Rectangle(0, 0, 1280, 720), c.viewPort);
            // FSAA index 1 of the combo box comes out as Fsaa 2.
            Assert.Equal(2, c.Fsaa);
            Assert.True(c.FullScreen);
            // Unchecking cbxSound gives Volume 0.
            Assert.Equal(0, c.Volume);
            Assert.Same(DisplayDevice.Default, c.Device);
            // The Player opens at Resolution: the display's mode of that size, else its current one.
            Assert.Equal(DisplayDevice.Default.SelectResolution(1280, 720, 32, 75f), c.Resolution);

            // The nogo path ends the process it runs in, so it runs in a separate mono process
            // through LauncherHost.exe, not inside the test runner.
            string host = Path.Combine(Player.OutDir, "tests", "LauncherHost.exe");
            Process nogo = Process.Start(new ProcessStartInfo("mono",
                "\"" + host + "\" " + Demo.NewFolder() + " Talnetec.Launcher.WinForms.dll pictureBox1") { UseShellExecute = false });
            // WaitForExit returns false if the child is still running after 60 s, which fails the
            // test.
            Assert.True(nogo.WaitForExit(60000));
            // Only the low byte of the exit code is compared, so -1 matches whether it is reported
            // as -1 or as 255: -1 & 255 = 255.
            Assert.Equal(255, nogo.ExitCode & 255); // -1
        }

        [Fact]
        public void ConsoleReadsSizeAndFullScreenFromStandardInput()
        {
            IConfigurationProvider launcher = LauncherHost.Load(Demo.NewFolder(), "Talnetec.Launcher.Console.dll");
            // The answers pick menu entry 2, then y for full screen; entry 2 is 800x600, as
            // checked below.
            string menus = Answer(launcher, "2\ny\n");
            Assert.Contains("1024x768", menus);
            Assert.Contains("f4115cR34N", menus);
            Assert.Equal(new Size(800, 600), Configuration.get().viewPort.Size);
            Assert.True(Configuration.get().FullScreen);
        }

        [Fact]
        public void ConsoleKeepsTheValuesOnUnknownAnswersAndClosedInput()
        {
            IConfigurationProvider launcher = LauncherHost.Load(Demo.NewFolder(), "Talnetec.Launcher.Console.dll");
            Configuration.get().viewPort = new Rectangle(0, 0, 1280, 720);
            Configuration.get().FullScreen = true;
            // Each input must leave the values set above unchanged: an unknown entry and answer,
            // then empty input, where the reader is at its end at once.
            foreach (string input in new[] { "5\nmaybe\n", "" })
            {
                Answer(launcher, input);
                Assert.Equal(new Rectangle(0, 0, 1280, 720), Configuration.get().viewPort);
                Assert.True(Configuration.get().FullScreen);
            }
        }

        [Fact]
        public void DevelopmentChangesNothing()
        {
            IConfigurationProvider launcher = LauncherHost.Load(Demo.NewFolder(), "Talnetec.Launcher.Development.dll");
            // Loads the type named by its full name, with no namespace prefix.
            Assert.Equal("Talnetec.Launcher.Development", launcher.GetType().FullName);
            Configuration.get().viewPort = new Rectangle(0, 0, 640, 480);
            launcher.SetConfiguration();
            Assert.Equal(new Rectangle(0, 0, 640, 480), Configuration.get().viewPort);
            Assert.Null(Configuration.get().Resolution);
            Assert.False(Configuration.get().FullScreen);
        }

        /// <summary>Runs the launcher with input on standard input; returns what it printed.</summary>
        static string Answer(IConfigurationProvider launcher, string input)
        {
            // The old streams are kept so the finally block can put them back; otherwise a
            // throwing launcher would leave the console redirected for every later test.
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(printed);
            try
            {
                launcher.SetConfiguration();
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
            // Holds everything the launcher wrote to Console.Out during the call, its menus
            // included.
            return printed.ToString();
        }
    }
}
