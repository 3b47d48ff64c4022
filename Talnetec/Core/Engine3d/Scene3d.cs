/*
 * Holds one 3D scene as a tree under Root and draws it with the legacy OpenGL fixed-function API.
 * Reset rebuilds the tree with two built-in materials and clears the view flags. Load compiles
 * display lists for Root's children, and FreeGL later releases their GL resources. Each frame,
 * Render maps a normalized time onto a frame number, applies the selected camera, and optionally
 * draws fog, grid, lights and axes around Root.Render. fw_Changed only raises readyToReload when
 * the watched file changes; nothing in this class reloads the scene.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using System.IO;
using OpenTK.Input;
using OpenTK.Graphics.OpenGL;
using System.Windows.Forms;
using System.Diagnostics;


namespace Talnetec.Core.Engine3d
{
    public class Scene3d : IManageable
    {


        public string Name;
        public string Filename;
        /// <summary>
        /// Set to true by fw_Changed and never cleared in this class.
        /// </summary>
        public bool readyToReload = false;
        public SceneNode Root;
        /// <summary>
        /// Render maps its time argument onto frames as StartFrame + time * FrameCount and stores
        /// the result in CurrentFrame.
        /// </summary>
        public float FrameCount = 100.0f;
        public float StartFrame = 0.0f;
        public float CurrentFrame = 0.0f;
        public bool ContainsLights = false;
        public bool enableVariation = false;
        public int RenderCount = 0;
        public bool ShowAxis = false;
        public bool ShowNormals = false;
        public bool ShowLights = false;
        public bool ShowGrid = false;
        public Camera SelectedCamera;

        /// <summary>
        /// Static, so one value is shared by every scene.
        /// </summary>
        public static bool ForceTwoSided = false;




        /////hacky tricks
        public Parser VarPosX = new Parser("0");
        public Parser VarPosY = new Parser("0");
        public Parser VarPosZ = new Parser("0");
        public Parser VarRotX = new Parser("0");
        public Parser VarRotY = new Parser("0");
        public Parser VarRotZ = new Parser("0");
        public Parser VarScaleX = new Parser("1");
        public Parser VarScaleY = new Parser("1");
        public Parser VarScaleZ = new Parser("1");

        TraceSource console = Logger.get("scene3d");

        public enum FogEnum
        {
            None, Linear, Exp
        };

        public FogEnum FogMode = FogEnum.None;
        public float FogStart = 0.0f;
        public float FogEnd = 600.0f;
        public float FogDensity = 1.0f;

        /// <summary>
        /// Defaults to mid grey at half alpha. Render draws it as a full-screen quad when FogMode
        /// is not None.
        /// </summary>
        public Vector4 FogColor = new Vector4(0.5f, 0.5f, 0.5f, 0.5f);

        public Scene3d()
        {
            Reset();
        }

        /// <summary>
        /// Only Changed events count, so creations, deletions and renames never set the reload
        /// flag.
        /// </summary>
        public void fw_Changed(Object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Changed)
            {
                string en = Path.GetFileName(e.FullPath);
                string solt = Path.GetFileName(this.Filename);
                

                // Only the file names are compared, not the directories, so a file with the same
                // name in another watched folder also triggers a reload.
                if (en == solt)
                {
                    Core.console.TraceInformation("---- RELOAD {0} {1} ----", e.Name, e.ChangeType);
                    readyToReload = true;
                }
            }
        }

        /// <summary>
        /// Fog settings, Filename, enableVariation and RenderCount keep their current values;
        /// everything else, including the whole node tree, is replaced.
        /// </summary>
        public void Reset()
        {
            Root = new SceneNode();
            Root.Name = "SceneRoot";

            DefaultMaterial dfmat = new DefaultMaterial();

            Wat0rMaterial mat1 = new Wat0rMaterial();
            mat1.Parent = Root;
            mat1.Name = "Builtin_Wat0rMaterial";

            dfmat.Parent = Root;
            dfmat.Name = "Builtin_DefaultMaterial";

            // The two built-in materials are Root's first children, so every later loop over
            // Root.Children also visits them.
            Root.Children.Add(dfmat);
            Root.Children.Add(mat1);

            this.Name = "";
            this.FrameCount = 100.0f;
            this.StartFrame = 0.0f;
            this.ContainsLights = false;
            this.ShowAxis = false;
            this.ShowNormals = false;
            this.ShowLights = false;
            this.ShowGrid = false;
            this.CurrentFrame = 0.0f;
            this.SelectedCamera = null;
        }

        public string Key
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        public void Load()
        {
            this.CompileAllDisplayLists();
        }

        public void SelectCamera(string str)
        {
            // The cast throws if the found node is not a Camera. If neither the requested name nor
            // "Camera01" is found, SelectedCamera stays null and Render only logs and returns.
            SelectedCamera = (Camera)this.Root.findNodeByName(str);
            if (SelectedCamera == null)
            {
                SelectedCamera = (Camera)this.Root.findNodeByName("Camera01");
            }
        }

        /// <summary>
        /// Visits only Root's direct children; anything deeper is left to each node's own
        /// CompileDisplayList.
        /// </summary>
        public void CompileAllDisplayLists()
        {
            foreach (SceneNode sn in Root.Children)
            {
                sn.CompileDisplayList();
            }
        }

        public void FreeGL()
        {
            foreach (SceneNode sn in Root.Children)
            {
                sn.FreeGL();
            }
        }

        /// <summary>
        /// Draws lines in the z = 0 plane from -70 to 70 every 10 units, 15 per axis. The lines
        /// through the origin are bright yellow and the rest dim. UseProgram(0) makes sure no
        /// shader affects the lines.
        /// </summary>
        void renderGrid()
        {
            int sizex = 70;
            int sizey = 70;
            GL.UseProgram(0);
            GL.Begin(BeginMode.Lines);
            
            for (int i = -sizex; i <= sizex; i += 10)
            {
                if (i == 0)
                    GL.Color4(1, 1, 0, 1);
                else
                    GL.Color4(0.5f, 0.5f, 0.0f, 1);
                GL.Vertex3(i, -sizey, 0);
                GL.Vertex3(i, sizey, 0);
            }

            for (int i = -sizey; i <= sizey; i += 10)
            {
                if (i == 0)
                    GL.Color4(1, 1, 0, 1);
                else
                    GL.Color4(0.5f, 0.5f, 0.0f, 1);
                GL.Vertex3(sizex, i, 0);
                GL.Vertex3(-sizex, i, 0);
            }


            GL.End();
            // Restores white so later untextured geometry is not tinted.
            GL.Color4(1, 1, 1, 1);
        }

        /// <summary>
        /// The time passed in is a frame number, the same value Render stores in CurrentFrame.
        /// </summary>
        void setupLighting(float time)
        {
            List<Light> lights = Root.FindAll<Light>();
            foreach (Light l in lights)
            {
                l.doGL(time);
            }
        }



        public void Render(float time)
        {
            Render(time, true);
        }

        /// <summary>
        /// When reset is true, the caller's projection matrix is pushed and popped, so it is
        /// restored afterwards. The modelview matrix is not pushed, so the camera matrix is
        /// multiplied onto whatever modelview the caller left current.
        /// </summary>
        public void Render(float time, bool reset)
        {
            RenderCount++;

            // RenderCount is incremented even when this early return skips all drawing.
            if (SelectedCamera == null)
            {
                console.TraceInformation("{0} selected camera not set (null)", this);
                return;
            }

            if (reset)
            {

                GL.MatrixMode(MatrixMode.Projection);
                GL.PushMatrix();
                GL.LoadIdentity();                

            }

            GL.MatrixMode(MatrixMode.Modelview);

            // fog stuff
            if (FogMode != FogEnum.None)
            {
                // Drawn before the camera is applied, with an identity modelview; when reset is
                // true the projection is also identity, so the quad fills the viewport. Depth test
                // and depth writes are off, so the quad never hides geometry drawn afterwards.
                GL.PushMatrix();
                GL.LoadIdentity();
                GL.Color4(FogColor);
                GL.Disable(EnableCap.DepthTest);
                GL.DepthMask(false);
                GL.Begin(BeginMode.Quads);
                GL.Vertex2(-1, -1);
                GL.Vertex2(-1, 1);
                GL.Vertex2(1, 1);
                GL.Vertex2(1, -1);
                GL.End();
                GL.Enable(EnableCap.DepthTest);
                GL.DepthMask(true);
                GL.PopMatrix();
            }
            // For example, StartFrame 0, FrameCount 100 and time 0.5 give frame 50.
            CurrentFrame = this.StartFrame + (time * this.FrameCount);
            SelectedCamera.SetProjection();
            Matrix4 cameraMatrix = SelectedCamera.GetCameraMatrix();
            GL.MultMatrix(ref cameraMatrix);
            GL.Enable(EnableCap.CullFace);

            if (ShowGrid)
                renderGrid();

            // Lights are set up after the camera matrix is applied and before Root.Render, so they
            // are placed in world space before any geometry is lit.
            if (ContainsLights)
                setupLighting(StartFrame + (time * this.FrameCount));

            // Root is sorted just before it is drawn, so the draw order is recomputed each frame.
            Root.Sort();

            Root.Render();

            if (ShowAxis)
            {
                // Depth test is off so the 15-unit red X, green Y and blue Z axes show over the
                // scene; depth test and line width are restored afterwards.
                GL.Disable(EnableCap.DepthTest);
                GL.LineWidth(2);
                GL.Begin(BeginMode.Lines);
                GL.Color3(1, 0, 0);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(15, 0, 0);
                GL.Color3(0, 1, 0);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(0, 15, 0);
                GL.Color3(0, 0, 1);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(0, 0, 15);
                GL.End();
                GL.Color3(1, 1, 1);
                GL.Enable(EnableCap.DepthTest);
                GL.LineWidth(1);
            }

            // Matches the push at the top of Render.
            if (reset)
            {
                GL.MatrixMode(MatrixMode.Projection);
                GL.PopMatrix();
            }
            GL.MatrixMode(MatrixMode.Modelview);
        }

        public override string ToString()
        {
            return "Scene3d: " + this.Name;
        }
    }
}
