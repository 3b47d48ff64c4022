/*
 * Holds one shared set of settings for window, audio, capture and loading-screen options and
 * persists it as configuration.xml. get() lazily creates the instance, and Save serializes
 * whatever get() returns. Load first writes a default file when none exists, then replaces the
 * shared instance with the deserialized one. After that, Load draws a placeholder loading image if
 * the configured one is missing. Fields marked NonSerialized and XmlIgnore, such as display,
 * device and logger type, stay at their in-memory values and are not written.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using OpenTK;
using System.IO;
using System.Windows.Forms;

namespace Talnetec.Core
{
    [Serializable]
    public class Configuration
    {
        /// <summary>
        /// Shared by every static member, and get() is the only place that fills it when it is
        /// null.
        /// </summary>
        private static Configuration configuration;
        [NonSerialized]
        [XmlIgnore]
        public DisplayResolution Resolution;
        [NonSerialized]
        [XmlIgnore]
        public DisplayDevice Device;
        public string Title;
        public Rectangle viewPort;
        [NonSerialized]
        [XmlIgnore]
        public Type Logger = typeof(Log.Console);
        public bool FullScreen;
        public bool MotionBlur;
        /// <summary>
        /// Written by UpdateLinesPrinted and persisted immediately.
        /// </summary>
        public float Progresscount = 666;
        public int MotionBlurFrames = 0;
        public bool capture = false;
        public float AspectRatio = 1.7777778f ;
        public int Volume = 128;
        public int Fsaa = 0;
        public string LoadingImage = "loading_screen.png";
        public string DefaultImage = "loading_screen.png";
        public string Launcher = "dll/Talnetec.Launcher.WinForms.dll";
        public string[] AudioOutputs = { "Directsound", "Null" };
        public string AudioInput = "dll/Talnetec.Audio.Input.Ogg.dll";
        public RectangleF Indicator =  new RectangleF(0f,0.7f,1f,0.1f);
        public float[] IndicatorColor = {0.5f,0.5f,0.5f,0.5f};
        public string[] TexturesLoadPath = {};
        public static readonly string filename = "configuration.xml";

        public Configuration()
        {
        }

        /// <summary>
        /// Reads the static field directly rather than through get(), so Load or get() must already
        /// have set it. Each call rewrites the whole file.
        /// </summary>
        public static void UpdateLinesPrinted(int number)
        {
            configuration.Progresscount = number;
            Save(Configuration.filename);
        }

        public static void Load()
        {
            var deserializer = new XmlSerializer(typeof(Configuration));
            // On first run this serializes a freshly created default instance, so the deserialize
            // below always finds a file.
            if(!Kak.Exists(filename))
                Save(filename);
            using (var stream = Kak.Open(filename))
                configuration = (Configuration)deserializer.Deserialize(stream);
            
            if (!Kak.Exists(filename))
                Save(filename);
                        
             // Creates a 512x512 PNG with the word LOADING in DemoDir under the configured name,
             // so later code that opens the loading image has a file to read.
             if(!Kak.Exists(Configuration.get().LoadingImage))
                using (Bitmap i = new Bitmap(512,512))
                {
                        Graphics g = Graphics.FromImage(i);
                        Font f  = new Font ("Comic Sans MS",24,FontStyle.Bold);
                        g.Clear(System.Drawing.Color.Aqua);
                        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                        g.DrawString ("LOADING", f, System.Drawing.Brushes.Purple , new Point(0,0), new StringFormat());
                        i.Save(Kak.DemoDir + Configuration.get().LoadingImage,System.Drawing.Imaging.ImageFormat.Png);
                        f.Dispose();
                        g.Dispose();
                }
        }

        public static void Save(string filename)
        {
            var deserializer = new XmlSerializer(typeof(Configuration));

            // The file is written under Kak.DemoDir, the same prefix used for the loading image.
            using (var writer = new StreamWriter(Kak.DemoDir + filename))
                deserializer.Serialize(writer, get());
        }

        /// <summary>
        /// Synchronized makes the null check and creation atomic, so concurrent first callers share
        /// one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Configuration get()
        {
            if (configuration == null)
            {
                configuration = new Configuration();
            }
            return configuration;
        }

        /// <summary>
        /// Keeps only the size in step with the window; the viewport's position is left unchanged.
        /// </summary>
        public void ResizeEventHandler(object sender, int width, int height)
        {
            viewPort.Size = new System.Drawing.Size(width, height);
        }
    }
}
