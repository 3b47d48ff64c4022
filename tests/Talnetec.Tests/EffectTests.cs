/*
 * Effect tests that write a demo folder, with a checkerboard texture and the data files some
 * effects load. Each test writes a script.xml naming textures and effects, loads it with
 * Core.LoadScript and draws through the EffectManager at set times. Results are judged from
 * GL.GetError and from the bytes Gl.Pixels returns for a texture. The broad test writes one effect
 * of every registered type and enables them one at a time. The other tests load one or two effects
 * through Load and compare pixels before and after a change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;
using Xunit;

namespace Talnetec.Tests
{
    public class EffectTests
    {
        /// <summary>
        /// A parameter's type attribute may be a full assembly-qualified type name; Tbo and Text
        /// give colors both as a component list and as a color name.
        /// </summary>
        const string Color = "System.Drawing.Color, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
        /// <summary>
        /// Layer's Size is given as "1920;1080".
        /// </summary>
        const string Vector = "Talnetec.Core.Wot.ParserVector2, Talnetec.Core";

        // What the script gives each effect besides its textures (every Texture parameter gets "effects.tex"):
        // each kind of value that Effect.LoadParameter reads is used at least once.
        static readonly Dictionary<string, string[]> parameters = new Dictionary<string, string[]>
        {
            { "Blur", new[] { "lengthX|function|128", "lengthY|function|128" } },
            { "Colorfy", new[] { "green|Talnetec.Core.Parser|0.5+t" } },
            { "Dycp", new[] { "Text|System.String|DYCP" } },
            { "Flock", new[] { "CohesionFactor|System.Single|5" } },
            { "Instanced", new[] { "Filename|System.String|mesh.bin" } },
            { "Kaleido", new[] { "Facetten|System.Int32|12", "Rotation|function|t*3" } },
            { "Layer", new[] { "Size|" + Vector + "|1920;1080", "BlendType|System.Int32|1", "Draw_helperline|System.Boolean|true" } },
            { "Morpher", new[] { "filename|System.String|{dir}grid.bin", "pos|function|0.5" } },
            { "Tbo", new[] { "Colour|" + Color + "|255, 200, 100, 255", "Amount|System.Int32|200" } },
            { "Text", new[] { "TheText|System.String|Text", "Color|" + Color + "|Red" } },
            { "Text2", new[] { "TheText|System.String|Text2", "Align|System.String|center" } },
            { "Utd", new[] { "filename|System.String|scene.utd", "rootDirectory|System.String|utd/", "FogColor|" + Color + "|10, 20, 30, 40" } },
        };

        // Effects whose code draws nothing into the frame. Blur counts as drawing when it blurs its texture in place.
        static readonly string[] drawNothing = { "EffectTemplate", "EffectTemplate1", "Line", "ShowTextures", "Timer" };

        [Fact]
        public void EveryRegisteredEffectLoadsFromScriptAndDraws()
        {
            Gl.Run(() =>
            {
                string dir = Gl.NewDemo();
                WriteData(dir);
                var script = new StringBuilder("<script><textures><texture name=\"effects.tex\"><filename>tex.png</filename></texture>"
                    + "<texture name=\"effects.frame\" target=\"color\" width=\"160\" height=\"90\"/></textures><effects>");
                // One effect for each registered type, all drawing into effects.frame between
                // seconds 0 and 10.
                foreach (Type type in Core.Core.EffectManager.EffectTypes.Values)
                {
                    script.AppendFormat("<effect name=\"{0}\" type=\"{0}\" start=\"0\" stop=\"10\"><rendertarget texture=\"effects.frame\"/>", type.Name);
                    // Every Texture field or property marked with Parameter is given effects.tex.
                    // Entries from the table are added after those.
                    var values = type.GetMembers().Where(m => (m as PropertyInfo)?.PropertyType == typeof(Texture) || (m as FieldInfo)?.FieldType == typeof(Texture))
                        .Where(m => m.IsDefined(typeof(Parameter), true)).Select(m => m.Name + "|texture|effects.tex");
                    string[] given;
                    if (parameters.TryGetValue(type.Name, out given))
                        values = values.Concat(given);
                    // "{dir}" becomes the demo folder, and each entry splits on '|' into name,
                    // type and value, so no value may contain '|'.
                    foreach (string[] v in values.Select(v => v.Replace("{dir}", dir).Split('|')))
                        script.AppendFormat("<parameter name=\"{0}\" type=\"{1}\" value=\"{2}\"/>", v[0], v[1], v[2]);
                    script.Append("</effect>");
                }
                File.WriteAllText(dir + "script.xml", script.Append("</effects></script>").ToString());

                Core.Core.LoadScript("script.xml");
                // Checked right after loading, so a GL error raised during loading fails the test
                // before any drawing.
                Assert.Equal(ErrorCode.NoError, GL.GetError());

                List<Effect> effects = Core.Core.EffectManager.Effects;
                // One effect per registered type, so any effect that failed to load shows up as a
                // count mismatch.
                Assert.Equal(Core.Core.EffectManager.EffectTypes.Count, effects.Count);
                Texture frame = Manager<Texture>.Get("effects.frame"), tex = Manager<Texture>.Get("effects.tex");
                var faults = new List<string>();
                foreach (Effect effect in effects)
                {
                    // Only the effect under test is enabled for these draws.
                    foreach (Effect other in effects)
                        other.Enabled = other == effect;
                    // Taken before drawing so a Blur that works in place on its texture can be
                    // detected.
                    byte[] before = Gl.Pixels(tex);
                    // Two draws at different times, so effects driven by time are run more than
                    // once. An exception is recorded, and the pixel check for that effect is
                    // skipped.
                    try { Core.Core.EffectManager.Draw(TimeSpan.FromSeconds(1)); Core.Core.EffectManager.Draw(TimeSpan.FromSeconds(2)); }
                    catch (Exception e) { faults.Add(effect.Name + ": " + e); continue; }
                    ErrorCode error = GL.GetError();
                    bool drawn = Gl.Pixels(frame).Any(b => b != 0) || (effect.Name == "Blur" && !before.SequenceEqual(Gl.Pixels(tex)));
                    // A fault occurs when drawing disagrees with the list. Example: Timer is
                    // listed and draws nothing, so false == true is false and no fault is
                    // recorded; an effect not on the list that draws nothing gives false == false,
                    // which is a fault.
                    if (error != ErrorCode.NoError || drawn == drawNothing.Contains(effect.Name))
                        faults.Add(effect.Name + ": " + error + (drawn ? ", drew" : ", drew nothing"));
                }
                // All faults are reported together, so one broken effect does not hide the others.
                Assert.True(faults.Count == 0, string.Join("\n", faults));
            });
        }

        [Fact]
        public void BlurKeepsTheChannelOrderOfItsTexture()
        {
            Gl.Run(() =>
            {
                // lengthX 0 and lengthY 256 take each pixel as it is.
                Load("blur", "<effect name='b' type='Blur' start='0' stop='10'><parameter name='texture' type='texture' value='blur.tex'/>"
                    + "<parameter name='lengthX' type='function' value='0'/><parameter name='lengthY' type='function' value='256'/></effect>");
                // The texture is the same one the effect both reads and writes.
                Texture tex = Manager<Texture>.Get("blur.tex");
                byte[] before = Gl.Pixels(tex);
                Core.Core.EffectManager.Draw(TimeSpan.FromSeconds(1));
                // With the identity lengths, a changed texture means the channels were reordered.
                Assert.Equal(before, Gl.Pixels(tex));
                // 512 by 512 pixels fill the effect's first buffer: the last one is its last element.
                ((Effects.Blur)Core.Core.EffectManager.Effects[0]).texture = TextureManager.NewTextureFramebuffer(512, 512, "blur.big");
                // No assertion follows; the draw passes as long as it does not throw.
                Core.Core.EffectManager.Draw(TimeSpan.FromSeconds(1));
            });
        }

        [Fact]
        public void HsvWithItsDefaultsKeepsTheIntensityOfItsImage()
        {
            Gl.Run(() =>
            {
                // Only Image is given; every other Hsv parameter keeps its default.
                Load("hsv", "<effect name='h' type='Hsv' start='0' stop='10'><rendertarget texture='hsv.frame'/><parameter name='Image' type='texture' value='hsv.tex'/></effect>");
                Core.Core.EffectManager.Draw(TimeSpan.FromSeconds(1));
                // Pixels are read as 4 bytes each and the first three are summed. Orange
                // (255,165,0) sums to 420 and navy to 128, so the 200 threshold passes only if
                // some navy remains dim.
                byte[] frame = Gl.Pixels(Manager<Texture>.Get("hsv.frame"));
                // The navy squares (0, 0, 128) keep their sum of 128; at full intensity every pixel has a channel at 255.
                Assert.Contains(Enumerable.Range(0, frame.Length / 4), i => frame[4 * i] + frame[4 * i + 1] + frame[4 * i + 2] < 200);
            });
        }

        [Fact]
        public void GridDrawsTheSameAfterBlurMapAsAlone()
        {
            Gl.Run(() =>
            {
                Load("blurmap", "<effect name='b' type='BlurMap' start='0' stop='10'><rendertarget texture='blurmap.frame'/><parameter name='texture' type='texture'"
                    + " value='blurmap.tex'/><parameter name='blurmap' type='texture' value='blurmap.tex'/></effect><effect name='g' type='Grid' start='0'"
                    + " stop='10'><rendertarget texture='blurmap.frame'/><parameter name='texture' type='texture' value='blurmap.tex'/></effect>");
                Texture frame = Manager<Texture>.Get("blurmap.frame");
                // BlurMap draws first into the shared frame, then Grid draws into it.
                Core.Core.EffectManager.Draw(TimeSpan.FromSeconds(1));
                byte[] afterBlurMap = Gl.Pixels(frame);
                Core.Core.EffectManager.Effects[0].Enabled = false;         // Gl.Pixels left unit 0 active, as a fresh start
                Core.Core.EffectManager.Draw(TimeSpan.FromSeconds(1));
                // Grid's output must not depend on any state BlurMap leaves behind.
                Assert.Equal(Gl.Pixels(frame), afterBlurMap);
            });
        }

        /// <summary>Loads a script of these effects, with the textures name.tex (tex.png) and name.frame.</summary>
        static void Load(string name, string effects)
        {
            string dir = Gl.NewDemo();
            WriteData(dir);
            // Each test gets a fresh folder, so texture names only need to differ between tests
            // that load scripts.
            File.WriteAllText(dir + "script.xml", "<script><textures><texture name='" + name + ".tex'><filename>tex.png</filename></texture><texture name='"
                + name + ".frame' target='color' width='160' height='90'/></textures><effects>" + effects + "</effects></script>");
            Core.Core.LoadScript("script.xml");
        }

        /// <summary>The files the script names: a texture, a .utd scene, a Morpher grid, an Instanced mesh.</summary>
        static void WriteData(string dir)
        {
            using (var bitmap = new Bitmap(64, 64))
            {
                for (int y = 0; y < 64; y++)
                    for (int x = 0; x < 64; x++)
                        bitmap.SetPixel(x, y, ((x / 8 + y / 8) % 2 == 0) ? System.Drawing.Color.Orange : System.Drawing.Color.Navy);
                bitmap.Save(dir + "tex.png");
                Directory.CreateDirectory(dir + "utd");
                // A second copy under utd/, the rootDirectory that the Utd parameters name.
                bitmap.Save(dir + "utd/tex.png");
            }
            using (var w = new BinaryWriter(File.Create(dir + "utd/scene.utd")))
            {
                Action<string> text = s => w.Write(Encoding.ASCII.GetBytes(s + "\0"));
                Action<float[]> floats = fs => { foreach (float f in fs) w.Write(f); };
                Action<int[]> ints = ns => { foreach (int n in ns) w.Write(n); };
                w.Write(1337); text("utd"); w.Write(5);                         // magic, version string, version
                ints(new[] { 1, 0x4554414D, 2 }); text("lightmapped"); text("fx"); w.Write(0); text("none"); // a lightmap material
                text("tex.png"); text("tex.png"); ints(new[] { 0, 0 });          // diffuse and light map, their channels
                ints(new[] { 1, 0x334A424F }); text("tri"); text(""); text("lightmapped"); // one object, no parent
                floats(new float[] { 0, 0, 0, 0, 0, 0, 1, 1, 1, 1 });            // position, rotation, scale
                w.Write(3); floats(new float[] { -5, 0, -5, 5, 0, -5, 0, 0, 5 }); // vertices
                w.Write(1); floats(new float[] { 0, -1, 0 });                     // normals
                ints(new[] { 0, 1, 0, 0, 1, 2, 0, 0, 0, 0 });                     // no uv channels; one face; flip
                ints(new int[10]);                                               // no animation keys, no children
                ints(new[] { 1, 0x47524154 }); text("Target"); text(""); floats(new float[3]); ints(new int[9]);
                ints(new[] { 1, 0x454D4143 }); text("Camera01"); text(""); floats(new float[] { 0, -20, 0 });
                text("Target"); ints(new int[7]);
                w.Write(0);                                                      // no lights
            }
            using (var w = new BinaryWriter(File.Create(dir + "grid.bin")))
            {
                // Two ints of 2, then two sets of four x,y doubles; in the first loop i=5 is odd
                // and gives 5/4 = 1, and the second set is the first halved.
                w.Write(2); w.Write(2);
                for (int i = 0; i < 8; i++)
                    w.Write((double)((i % 2 == 0) ? (i / 2) % 2 : (i / 4)));   // (0,0) (1,0) (0,1) (1,1), twice
                for (int i = 0; i < 8; i++)
                    w.Write((double)((i % 2 == 0) ? (i / 2) % 2 : (i / 4)) * 0.5);
            }
            using (var w = new BinaryWriter(File.Create(dir + "mesh.bin")))
            {
                // The count 3 followed by 24 floats.
                w.Write(3);
                foreach (float f in new float[] { -1, -1, 0, 0, 0, 1, 0, 0, 1, -1, 0, 0, 0, 1, 1, 0, 0, 1, 0, 0, 0, 1, 0.5f, 1 })
                    w.Write(f);
            }
        }
    }
}
