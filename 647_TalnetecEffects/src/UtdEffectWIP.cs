/*
 * Loads a 3D scene from a file and renders it as a timed effect, with a file-picker editor for
 * choosing that file. The scene file's path is built from the data directory, the root directory
 * and the file name. Scenes are cached by that full path, so effects naming the same file share
 * one Scene3d instance. Setting the file name loads the scene at once, so the root directory must
 * be set first. Each draw pushes the frame range into the scene, selects the named camera and
 * renders at a time that loops `repeat` times.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections; using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using OpenTK; using OpenTK.Graphics;
namespace Talnetec.Effects
{
    using Talnetec.Core;
    using Talnetec.Core.Math3d;
    using Talnetec.Core.Mesh;
    using Talnetec.Core.Log;

    

    public class Utd : Effect
    {
        Logger console = Logger.GetLogger("Utd");
        /// <summary>
        /// Stays null until LoadUtd runs, which is why the Show* properties check it before use.
        /// </summary>
        public Scene3d scene3d = null;

        /// <summary>
        /// Raw effect time; Draw multiplies it by Repeat and keeps only the fractional part before
        /// rendering.
        /// </summary>
        private float m_timer = 0;
        
        private string m_filename = null;
        private string m_rootDirectory = "defaultutd/";
        private string m_camera = "Camera01";
        
        private int frameCount = 100;
        private int startFrame = 0;
        private int repeat = 1;

        public float timer { get { return m_timer; } set { m_timer = value; } }
        [Parameter]
        public string rootDirectory { get { return m_rootDirectory; } set { m_rootDirectory = value;} }
        
        [Parameter]
        [Editor(typeof(FilteredFileNameEditor), typeof(UITypeEditor))]
        public string filename { get { return m_filename; } set { m_filename = value; LoadUtd(); }}
        [Parameter]
        public string camera { get { return m_camera; } set { m_camera = value; } }
        [Parameter]
        public bool ShowAxis{get{ return scene3d != null && scene3d.ShowAxis;} set { if (scene3d != null) scene3d.ShowAxis = value; }}
        [Parameter]
        public bool ShowNormals { get { return scene3d != null && scene3d.ShowNormals; } set { if (scene3d != null) scene3d.ShowNormals = value; } }
        [Parameter]
        public bool ShowLights { get { return scene3d != null && scene3d.ShowLights; } set { if (scene3d != null) scene3d.ShowLights = value; } }
        [Parameter]
        public bool ShowGrid { get { return scene3d != null && scene3d.ShowGrid; } set { if (scene3d != null) scene3d.ShowGrid = value; } }
        [Parameter]
        public int FrameCount { get { return frameCount; } set { frameCount = value; } }
        [Parameter]
        public int StartFrame { get { return startFrame; } set { startFrame = value; } }
        [Parameter]
        public int Repeat { get { return repeat; } set { repeat = value; } }
                
        public Utd()
        {

        }

        public void LoadUtd()
        {
            // The parts are joined as-is, so rootDirectory needs a trailing separator, like the
            // default "defaultutd/".
            string fn = Configuration.DataDir  + m_rootDirectory  + m_filename;
            console.WriteLine("utd filename " + fn);
            UtdLoader loader = new UtdLoader();
            // The loader prefixes texture paths with this folder, so textures are looked up next
            // to the scene file.
            loader.DataDir = Configuration.DataDir + m_rootDirectory;
            if (Manager<Scene3d>.ContainsKey(fn))
            {
                // The cached instance is shared, not copied; later changes through this effect
                // affect every user of the same path.
                scene3d = Manager<Scene3d>.Get(fn);
                console.WriteLine(" Cached");
            }
            else
            {
                scene3d = loader.Load(fn);
                Manager<Scene3d>.AddInstant(fn, scene3d);
                console.WriteLine(" Not Cached");
            }
        }
        public override void Initialize()
        {
            
        }
        public override object Draw()
        {
            return Draw(true);
        }

        public object Draw(bool reset)
        {
            if (scene3d == null) return null;
            // Written on every draw because a cached scene may be shared by effects with different
            // frame ranges.
            scene3d.FrameCount = frameCount;
            scene3d.StartFrame = startFrame;
            if (reset)
            {
                GL.MatrixMode(MatrixMode.Projection);
                GL.LoadIdentity();

                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadIdentity();

            }
            GL.Enable(EnableCap.DepthTest);
            scene3d.SelectCamera(m_camera);
            // Example: Repeat 3 at timer 0.5 gives 1.5 % 1 = 0.5, so the scene loops three times
            // while the timer runs from 0 to 1.
            scene3d.Render(m_timer * repeat % 1, reset);
            return null;
        }
        /// <summary>
        /// Unlike Draw, this has no null check and needs a loaded scene.
        /// </summary>
        public void DrawLists()
        {
            scene3d.Root.ExecuteDisplayList();
        }

    }

    internal class FilteredFileNameEditor : UITypeEditor
    {
        /// <summary>
        /// One dialog per editor instance; RestoreDirectory puts the process's current directory
        /// back after it closes.
        /// </summary>
        private OpenFileDialog ofd = new OpenFileDialog();
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        // Displays the UI for value selection.
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            ofd.RestoreDirectory = true;
            ofd.Filter = "Utd files|*.utd|All Files|*.*";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // Only the file name is kept; LoadUtd resolves it under the data directory plus
                // rootDirectory.
                return Path.GetFileName(ofd.FileName);
            }
            // On cancel the base implementation returns the value unchanged.
            return base.EditValue(context, provider, value);
        }

        
        public FilteredFileNameEditor()
        {
        }


    }
}
