/*
 * Loads demo scripts through Core.LoadScript and checks what they create: effects and their
 * parameters, shaders, splines, textures loaded from files and render targets, and the pixels
 * those targets hold after a draw. The tests that touch textures or drawing run inside Gl.Run, and
 * each writes its files into a fresh folder from Gl.NewDemo, naming them relative to it.
 * SaveHalves supplies a small picture with known colours, so texture reads can be compared with
 * exact bytes.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;
using Xunit;
using Configuration = Talnetec.Core.Configuration;

namespace Talnetec.Tests
{
    public class ScriptTests
    {
        [Fact]
        public void ScriptElementsLoadAndRenderTargetsPassPictures()
        {
            Gl.Run(() =>
            {
                string dir = Gl.NewDemo();
                SaveHalves(dir + "pic.png");
                // Compiles fx.dll into the demo folder; its one effect clears to opaque green,
                // which script.green is checked for after the draw.
                CompilerResults module = new CSharpCodeProvider().CompileAssemblyFromSource(
                    new CompilerParameters(new[] { "Talnetec.Core.dll", "OpenTK.dll", "System.Drawing.dll" }, dir + "fx.dll"),
                    "using OpenTK.Graphics.OpenGL; public class ModuleEffect : Talnetec.Core.Effect { public override object Draw() {"
                    + " GL.ClearColor(0, 1, 0, 1); GL.Clear(ClearBufferMask.ColorBufferBit); return null; } }");
                Assert.Empty(module.Errors);
                // The script names a module, an inline shader, a spline, a file texture and four
                // render targets, and leaves its effects to the included page.xml.
                File.WriteAllText(dir + "script.xml", @"<script>
                    <module><filename>fx.dll</filename></module>
                    <shaders><shader name='script.inline' vertex='void main() { gl_Position = ftransform(); }'
                        fragment='void main() { gl_FragColor = vec4(1.0); }'/></shaders>
                    <splines><spline name='curve'><controlpoint x='0' y='2' t='0' c='0' b='0'/>
                        <controlpoint x='1' y='4' t='0' c='0' b='0'/></spline></splines>
                    <textures>
                        <texture name='script.pic' clamp='edge'><filename>pic.png</filename></texture>
                        <texture name='script.rt' target='color' width='64' height='64'/>
                        <texture name='script.out' target='true' width='64' height='64'/>
                        <texture name='script.depth' target='depth' width='64' height='64'/>
                        <texture name='script.green' target='color' width='8' height='8'/>
                    </textures>
                    <include><filename>page.xml</filename></include>
                </script>");
                // Effects chain through render targets: a draws the picture into rt with alpha
                // from the spline, b draws rt into out, c draws into the depth target, d runs the
                // module effect into green, and e starts only at 6 s.
                File.WriteAllText(dir + "page.xml", @"<script><effects>
                    <effect name='a' type='Layer' start='0' stop='10'><rendertarget texture='script.rt'/>
                        <parameter name='texture' type='texture' value='script.pic'/>
                        <parameter name='alpha' type='function' value=""spline('curve')""/></effect>
                    <effect name='b' type='Layer' start='0' stop='10'><rendertarget texture='script.out'/>
                        <parameter name='texture' type='texture' value='script.rt'/></effect>
                    <effect name='c' type='BolMP' start='0' stop='10'><rendertarget texture='script.depth'/>
                        <parameter name='baseMap' type='texture' value='script.pic'/>
                        <parameter name='environmentMap' type='texture' value='script.pic'/></effect>
                    <effect name='d' type='ModuleEffect' start='0' stop='10'><rendertarget texture='script.green'/></effect>
                    <effect name='e' type='Text2' start='6' stop='10'><parameter name='Font' value='DejaVu Sans, 40pt'
                        type='System.Drawing.Font, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a'/></effect>
                </effects></script>");

                Directory.CreateDirectory(dir + "fonts");                      // as Core.Init loads them
                File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", dir + "fonts/DejaVuSans.ttf");
                // Core.Fonts is given a collection holding the copied font, so the font named in
                // effect e's parameter can be found.
                Core.Core.Fonts = new PrivateFontCollection();
                Core.Core.Fonts.AddFontFile(dir + "fonts/DejaVuSans.ttf");

                Core.Core.LoadScript("script.xml");
                // The included file's effects are listed under the page name "page", in the order
                // page.xml declares them.
                Assert.Equal(new[] { "a", "b", "c", "d", "e" }, Core.Core.EffectManager.GetEffectsOnPage("page").Select(e => e.Name));
                // Effects[4] is e; its Font parameter is built from its string value by the type
                // named in the script.
                Font font = Core.Core.EffectManager.Effects[4].GetProperty<Font>("Font");
                Assert.Equal(new object[] { "DejaVu Sans", 40f }, new object[] { font.Name, font.Size });
                Assert.NotEqual(-1, ShaderManager.Get("script.inline").CurrentTechnique.Program);
                // The spline runs from (0, 2) to (1, 4), so at 0.5 the function gives 3, halfway
                // between both points.
                Assert.Equal(3f, Core.Core.EffectManager.Effects[0].GetProperty<Parser>("alpha").Get(0.5f));

                // Draws at 5 s, when every effect but e is active.
                Core.Core.EffectManager.Draw(TimeSpan.FromSeconds(5));
                Assert.Equal(ErrorCode.NoError, GL.GetError());
                // out must match rt pixel for pixel, and must not be all zero, so the match cannot
                // come from two empty targets.
                Assert.Equal(Gl.Pixels(Manager<Texture>.Get("script.rt")), Gl.Pixels(Manager<Texture>.Get("script.out")));
                Assert.Contains(Gl.Pixels(Manager<Texture>.Get("script.out")), b => b != 0);
                var depth = new float[64 * 64];
                Manager<Texture>.Get("script.depth").Bind(0);
                GL.GetTexImage(TextureTarget.Texture2D, 0, PixelFormat.DepthComponent, PixelType.Float, depth);
                // Depth is cleared to 1, so any value below it shows effect c wrote depth into the
                // target.
                Assert.Contains(depth, d => d < 1);
                // The first pixel, as RGBA bytes, is the opaque green that the module effect
                // cleared to.
                Assert.Equal(new byte[] { 0, 255, 0, 255 }, Gl.Pixels(Manager<Texture>.Get("script.green")).Take(4));
            });
        }

        [Fact]
        public void UnknownScriptElementIsAnError()
        {
            // Runs outside Gl.Run, relying on the unknown element failing the load before anything
            // needs GL.
            string dir = Gl.NewDemo();
            File.WriteAllText(dir + "script.xml", "<script><scenes/></script>");
            Error error = Assert.Throws<Error>(() => Core.Core.LoadScript("script.xml"));
            Assert.Contains("unknown element : scenes", error.Message);
        }

        [Fact]
        public void TexturesLoadFromTheLoadPathWithScriptSettings()
        {
            Gl.Run(() =>
            {
                string dir = Gl.NewDemo();
                Directory.CreateDirectory(dir + "pics");
                SaveHalves(dir + "pics/loaded_png.png");
                // A small DDS file: the four-byte tag, a 31-uint (124-byte) header whose first
                // field is that size, then 16 uncompressed 32-bit pixels.
                using (var w = new BinaryWriter(File.Create(dir + "pics/loaded_dds.dds")))
                {
                    var header = new uint[31];                                      // DDSURFACEDESC2
                    header[0] = 124; header[1] = 0x81007; header[2] = header[3] = 4; header[4] = 64;
                    header[18] = 32; header[19] = 0x41; header[21] = 32;             // 32-bit RGB with alpha
                    header[22] = 0xff0000; header[23] = 0xff00; header[24] = 0xff; header[25] = 0xff000000;
                    header[26] = 0x1000;
                    w.Write(0x20534444);
                    foreach (uint u in header)
                        w.Write(u);
                    // With the 4 by 4 size set in the header, the first eight pixels fill two red
                    // rows and the last eight two blue rows.
                    for (int i = 0; i < 16; i++)
                        w.Write(i < 8 ? 0xffff0000u : 0xff0000ffu);                  // red rows, then blue rows
                }
                // The settings element addresses loaded_png, the name the texture loaded from
                // pics/loaded_png.png receives.
                File.WriteAllText(dir + "script.xml", "<script><textures><settings texture='loaded_png' clamps='ClampToEdge'"
                    + " clampt='Repeat' min='Nearest' mag='Nearest'/></textures></script>");
                // With this pattern, LoadScript loads every file under pics, naming each texture
                // after its file name without extension and picking its texture type from the
                // extension.
                Configuration.get().TexturesLoadPath = new[] { "pics/*" };

                Core.Core.LoadScript("script.xml");
                Texture dds = Manager<Texture>.Get("loaded_dds"), photo = Manager<Texture>.Get("loaded_png");
                Assert.IsType<TextureFileDDS>(dds);
                // Keeps bytes 0–3, the first pixel, and 32–35, the ninth pixel that starts the
                // blue rows: red and then blue, so DDS rows keep file order, unlike the PNG below.
                Assert.Equal(new byte[] { 255, 0, 0, 255, 0, 0, 255, 255 }, Gl.Pixels(dds).Where((b, i) => i < 4 || (i >= 32 && i < 36)));
                Assert.IsType<TextureFile>(photo);
                Assert.Equal(new[] { 8, 8 }, new[] { photo.Width, photo.Height });
                Assert.Equal(new byte[] { 0, 0, 255, 255 }, Gl.Pixels(photo).Take(4));  // bottom row first
                int filter, wrap;
                // Reads from the texture bound to Texture2D, which must carry the settings
                // element's Nearest min filter and ClampToEdge S wrap.
                GL.GetTexParameter(TextureTarget.Texture2D, GetTextureParameter.TextureMinFilter, out filter);
                GL.GetTexParameter(TextureTarget.Texture2D, GetTextureParameter.TextureWrapS, out wrap);
                Assert.Equal(new[] { (int)TextureMinFilter.Nearest, (int)TextureWrapMode.ClampToEdge }, new[] { filter, wrap });
                Assert.Equal(ErrorCode.NoError, GL.GetError());
            });
        }

        /// <summary>An 8x8 picture, red above and blue below.</summary>
        static void SaveHalves(string path)
        {
            using (var bitmap = new Bitmap(8, 8))
            {
                // Rows 0–3 are red and 4–7 blue; y grows downward in a Bitmap, so red is the top
                // half.
                for (int y = 0; y < 8; y++)
                    for (int x = 0; x < 8; x++)
                        bitmap.SetPixel(x, y, y < 4 ? Color.Red : Color.Blue);
                bitmap.Save(path);
            }
        }
    }
}
