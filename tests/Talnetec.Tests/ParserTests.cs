/*
 * Each test gets a new class instance, so the constructor gives every test its own demo folder and
 * an empty cache of compiled expressions. A Parser compiles its expression into a dll under
 * cache/, named by the MD5 of the text, and Get(t) evaluates it at time t. The helper functions
 * read process-wide static tables: FftBar, the loaded splines, GlobalVectors and MidiData.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using OpenTK;
using Talnetec.Core;
using Xunit;

namespace Talnetec.Tests
{
    public class ParserTests
    {
        public ParserTests()
        {
            Kak.DemoDir = Demo.NewFolder();
        }

        [Fact]
        public void ScriptExpressionsCompileAndEvaluate()
        {
            Parser constant = new Parser("1.5");
            Assert.False(constant.IsAnimated);
            Assert.Equal(1.5f, constant.Get(7));

            Parser animated = new Parser("t * 2 + x * 10 + y * 100 + z * 1000 + sin(0)");
            Assert.True(animated.IsAnimated);
            animated.SetVar('x', 1);
            animated.SetVar('y', 2);
            animated.SetVar((int)ParserVariables.Z, 3);
            // At t = 3: 3*2 + 1*10 + 2*100 + 3*1000 + sin(0) = 6 + 10 + 200 + 3000 + 0 = 3216.
            Assert.Equal(3216f, animated.Get(3));
            Assert.Equal(string.Empty, animated.LastErrorText);
            Assert.Equal(1f, new Parser("t == t ? 1 : 0").Get(3));              // compiles with warning CS1718

            Parser bad = new Parser("t +* ");
            Assert.Contains("error", bad.LastErrorText);
            // An expression that fails to compile evaluates to 0 rather than throwing.
            Assert.Equal(0f, bad.Get(3));
        }

        [Fact]
        public void NextStartLoadsTheExpressionFromTheCache()
        {
            new Parser("t * 2");
            string compiled = Kak.DemoDir + "cache/" + Util.MD5("t * 2") + ".dll";
            Assert.True(File.Exists(compiled));
            // A cached file is used as it is: "t * 5" gets the class compiled for "t * 2".
            File.Copy(compiled, Kak.DemoDir + "cache/" + Util.MD5("t * 5") + ".dll");
            // 1 * 2 = 2, not 1 * 5, shows the file found under the new hash was loaded without
            // being compiled again.
            Assert.Equal(2f, new Parser("t * 5").Get(1));
        }

        [Fact]
        public void HelpersReadTheSharedTables()
        {
            Parser.FftBar[3, 31] = 0.25f;
            var doc = new XmlDocument();
            doc.LoadXml("<spline name='s'><controlpoint x='0' y='4' t='0' c='0' b='0'/></spline>");
            Parser.LoadSplines(doc.DocumentElement);
            Parser.GlobalVectors["v"] = new Vector3(1, 16, 3);
            Parser.MidiData[2][7] = 127;
            Parser.MidiData[2][60] = 127;
            Parser p = new Parser("f(3) + spline('s') + g('v').Y + cc(2, 7) + note(2, 60) + cos(0) + sin(0) + (int)rand(5, 6)");
            // f(3) reads the 0.25 set in FftBar[3, 31], the spline gives its y of 4, g('v').Y
            // gives 16, cc and note scale 127 to 1, cos(0) is 1, sin(0) is 0, and (int)rand(5, 6)
            // truncates to 5.
            Assert.Equal(0.25f + 4 + 16 + 1 + 1 + 1 + 5, p.Get(0));
            // At t = 2: f(3) 0.25 + f(3, 31) 0.25 + max(2, 0.5) = 2 + min(2, 0.5) = 0.5, so 3.
            Assert.Equal(0.25f + 0.25f + 2 + 0.5f, new Parser("f(1.5 * 2) + f(3, 31.0) + max(t, 0.5) + min(t, 0.5)").Get(2));

            Parser missing = new Parser("spline('none')");
            Assert.Equal(0f, missing.Get(0));
            Assert.NotEqual(string.Empty, missing.LastErrorText);
        }

        [Fact]
        public void LimitsAndPreviewFollowTheCurve()
        {
            Parser p = new Parser("t * 2");
            p.UpdateLimits();
            Assert.Equal(0f, p.LowLimit);
            Assert.InRange(p.HighLimit, 1.98f, 2f);

            using (var b = new Bitmap(40, 20))
            {
                using (Graphics g = Graphics.FromImage(b))
                    p.DrawPreview(g, new Rectangle(0, 0, 40, 20));
                // A rising line: from the bottom left to the top right.
                Assert.True(Red(b, 0, 12) > 0 && Red(b, 22, 0) > 0);
                Assert.Equal(0, Red(b, 0, 0) + Red(b, 22, 12));
                using (Graphics g = Graphics.FromImage(b))
                    new Parser("t +* ").DrawPreview(g, new Rectangle(0, 0, 40, 20));
                // The broken expression's preview is drawn over the same bitmap; the top-left
                // block held no red before, and it now has all 18 * 8 = 144 pixels red.
                Assert.Equal(18 * 8, Red(b, 0, 0));
            }
        }

        /// <summary>Red pixels in the 18x8 block at (x, y).</summary>
        static int Red(Bitmap b, int x, int y)
        {
            // Counts exact Color.Red matches in the 18 by 8 block whose top-left corner is (x, y),
            // so the count runs from 0 to 144.
            int n = 0;
            for (int i = x; i < x + 18; i++)
                for (int j = y; j < y + 8; j++)
                    if (b.GetPixel(i, j).ToArgb() == Color.Red.ToArgb()) n++;
            return n;
        }
    }
}
