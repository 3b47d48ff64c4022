/*
 * Compiles and links GLSL vertex/fragment pairs into OpenGL programs, grouped by named techniques,
 * and sets uniforms through a per-technique name-to-location cache. Every build, bind, uniform and
 * source-setting call works on the current technique, so callers choose it with
 * CurrentTechniqueName before setting sources or building. Build creates the GL objects once,
 * compiles, applies the shared attribute bindings, links and then refills the cache. ShaderManager
 * loads each named shader once, from files or strings, and rejects a second load under the same
 * name with different source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Collections;
using System.Text;
using System.Linq;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

using System.Drawing;

namespace Talnetec.Core
{

    public sealed class Shader : IManageable {
        /// <summary>
        /// Holds one vertex/fragment pair: source lines, GL handles (-1 until created), the three
        /// info logs and its own uniform cache.
        /// </summary>
        public class Technique {
            public  string Name;
            public 	string[] VertexCode;
            public 	string[] FragmentCode;

            public int Vertex = -1;
            public int Fragment = -1;
            public int Program = -1;

            public string VertexInfoLog;
            public string FragmentInfoLog;
            public string LinkInfoLog;

            /// <summary>
            /// Uniform name to location, refilled after each link by UpdateUniformNameCache;
            /// SetUniform only reaches names found here.
            /// </summary>
            public Dictionary<string, int> LocationCache = new Dictionary<string, int>();
            
            public Technique(string name) {
                Name = name;
            }
        }
        
        public string Name;

        TraceSource console = Logger.get("shader");

        public Dictionary<string, Technique> Techniques {
            get { return techniques; }
        }
        Dictionary<string, Technique> techniques = new Dictionary<string, Technique>();

        string currentTechniqueKey;
        Technique currentTechnique;
        public Technique CurrentTechnique {
            get { return currentTechnique; }
        }

        public Dictionary<int, string> AttribLocations {
            get { return attribLocations; }
            set { attribLocations = value; }
        }
        /// <summary>
        /// Attribute location to name, bound on every technique before each link so all techniques
        /// share the same vertex layout.
        /// </summary>
        Dictionary<int, string> attribLocations = new Dictionary<int, string>();

        public string CurrentTechniqueName {
            // The indexer throws KeyNotFoundException for an unknown name before either field
            // changes, so the current technique stays as it was.
            set {
                currentTechnique = techniques[value];
                currentTechniqueKey = value;
            }

            get { return currentTechniqueKey; }
        }

        /// <summary>
        /// Every shader starts with a "default" technique, which is current until another name is
        /// selected.
        /// </summary>
        public Shader() {
            currentTechnique = new Technique("default");
            currentTechniqueKey = "default";
            techniques[currentTechniqueKey] = currentTechnique;
        }

        public Shader(string name )
            : this() {
            this.Name = name;            
        }

        public void BindAttribLocation(int location, string name) {
            // Takes effect only at the program's next link, which is why Build calls this before
            // GL.LinkProgram.
            GL.BindAttribLocation(currentTechnique.Program, location, name);
        }

        /// <summary>
        /// An existing techName is left untouched; either way the current technique is "default" on
        /// return.
        /// </summary>
        public void AddTechnique(string techName, string vert, string frag) {
            if (!techniques.ContainsKey(techName)) {
                Technique t = new Technique(techName);
                techniques.Add(techName, t);
                t.VertexCode = vert.Split('\n');
                t.FragmentCode = frag.Split('\n');
                if (t.Program == 0) {
                    throw new Error("Error creating shader program for technique: " + techName);
                }
                // The new technique must be current because the setters and Build below act only
                // on currentTechnique.
                CurrentTechniqueName = techName;
                // Replaces the raw split lines with cleaned ones that have '\r' removed and '\n'
                // restored.
                SetVertexByString(vert);
                SetFragmentByString(frag);
                Build();
            }
            CurrentTechniqueName = "default";
        }

        public ICollection<string> GetAvailableTechniques() {
            return techniques.Keys;
        }

        public String Key {
            set { this.Name = value; }
            get { return Name; }
        }

        bool loadingCompleted = false;

        public bool LoadingCompleted {
            get { return loadingCompleted; }
        }

        /// <summary>
        /// PreFork clears the completion flag and PostJoin sets it; Load does no work, so a shader
        /// counts as complete right after PostJoin.
        /// </summary>
        public void PreFork() {
            this.loadingCompleted = false;
        }

        public void Load() {

        }

        public void PostJoin() {
            this.loadingCompleted = true;
        }

        public void Build() {
            unsafe {
                // GL objects are created only on the first build; later builds reuse the handles
                // until DeleteProgram resets them to -1.
                if (currentTechnique.Program == -1) {
                    currentTechnique.Program = (int)(GL.CreateProgram());
                    currentTechnique.Vertex = (int)GL.CreateShader(ShaderType.VertexShader);
                    currentTechnique.Fragment = (int)GL.CreateShader(ShaderType.FragmentShader);
                    GL.AttachShader(currentTechnique.Program, currentTechnique.Vertex);
                    GL.AttachShader(currentTechnique.Program, currentTechnique.Fragment);
                }

                GL.ShaderSource(currentTechnique.Vertex, currentTechnique.VertexCode.Length, currentTechnique.VertexCode, (int*)0);
                UpdateUniformNameCache();
                GL.CompileShader(currentTechnique.Vertex);
                GL.GetShaderInfoLog(currentTechnique.Vertex, out currentTechnique.VertexInfoLog);

                int p;
                GL.GetShader(currentTechnique.Vertex, ShaderParameter.CompileStatus, out p);
                // A status other than 1 logs the full source and the info log before throwing, so
                // the failing source shows up in the trace.
                if (p != 1) {
                    console.TraceInformation(string.Join(Environment.NewLine, currentTechnique.VertexCode));
                    console.TraceInformation(currentTechnique.VertexInfoLog);
                    throw new Error("Vertex shader compile error");
                }

                GL.ShaderSource(currentTechnique.Fragment, currentTechnique.FragmentCode.Length, currentTechnique.FragmentCode, (int*)0);
                GL.CompileShader(currentTechnique.Fragment);
                GL.GetShaderInfoLog(currentTechnique.Fragment, out currentTechnique.FragmentInfoLog);
                GL.GetShader(currentTechnique.Fragment, ShaderParameter.CompileStatus, out p);
                if (p != 1) {
                    console.TraceInformation(string.Join(Environment.NewLine, currentTechnique.FragmentCode));
                    console.TraceInformation(currentTechnique.FragmentInfoLog);
                    throw new Error("Fragment shader compile error");
                }

                foreach (KeyValuePair<int, string> kv in attribLocations) {
                    BindAttribLocation(kv.Key, kv.Value);
                }

                // Linking needs both stages compiled and the attribute bindings already set above.
                GL.LinkProgram(currentTechnique.Program);

                GL.GetProgramInfoLog(currentTechnique.Program, out currentTechnique.LinkInfoLog);
                // Refills the cache from the linked program, so SetUniform sees the uniforms that
                // linking left active.
                UpdateUniformNameCache();
                GL.GetProgram(currentTechnique.Program, ProgramParameter.LinkStatus, out p);
                console.TraceInformation("Link result: {0}", currentTechnique.LinkInfoLog);

                if (p != 1) {
                    throw new Error("program link error");
                }
            }
        }

        public void UpdateUniformNameCache() {
            currentTechnique.LocationCache.Clear();
            int numUniforms = 0;
            GL.GetProgram(currentTechnique.Program, ProgramParameter.ActiveUniforms, out numUniforms);

            // Each active uniform index gives a name, and that name is resolved to a location,
            // since index and location can differ.
            for (int i = 0; i < numUniforms; ++i) {
                int size;
                ActiveUniformType type;
                string name = GL.GetActiveUniform(currentTechnique.Program, i, out size, out type);
                int location = GL.GetUniformLocation(currentTechnique.Program, name);
                currentTechnique.LocationCache[name] = location;
            }
        }
        /// <summary>
        /// A name missing from the cache is ignored quietly, for example a uniform the GLSL
        /// compiler dropped as unused. GL applies the value to the program in use, so Bind must
        /// come first.
        /// </summary>
        public void SetUniform(string name, float value) {
            int u;
            if (currentTechnique.LocationCache.TryGetValue(name, out u)) {
                GL.Uniform1(u, value);
            }
        }

        /// <summary>
        /// Needs at least four elements; only values[0] to values[3] are sent, as a vec4.
        /// </summary>
        public void SetUniform(string name, float[] values) {
            int u;
            if (currentTechnique.LocationCache.TryGetValue(name, out u)) {
                GL.Uniform4(u, values[0], values[1], values[2], values[3]);
            }
        }

        public void SetUniform(string name, System.Drawing.Color value) {
            int u;
            if (currentTechnique.LocationCache.TryGetValue(name, out u)) {
                // Scales each byte channel to 0..1; for example R=255 gives 1.0 and R=51 gives
                // 0.2.
                GL.Uniform4(u, value.R / 255.0f, value.G / 255.0f, value.B / 255.0f, value.A / 255.0f);
            }
        }

        public void SetUniform(string name, OpenTK.Vector4 values) {
            int u;
            if (currentTechnique.LocationCache.TryGetValue(name, out u)) {
                GL.Uniform4(u, values.X, values.Y, values.Z, values.W);
            }
        }
        public void SetUniform(string name, OpenTK.Vector3 values) {
            int u;
            if (currentTechnique.LocationCache.TryGetValue(name, out u)) {
                GL.Uniform3(u, values.X, values.Y, values.Z);
            }
        }
        public void SetUniform(string name, OpenTK.Vector2 values) {
            int u;
            if (currentTechnique.LocationCache.TryGetValue(name, out u)) {
                GL.Uniform2(u, values.X, values.Y);
            }
        }
        public void SetUniform(string name, int value) {
            int u;
            if (currentTechnique.LocationCache.TryGetValue(name, out u)) {
                GL.Uniform1(u, value);
            }
        }

        public void SetUniform(string name, uint value) {
            int u;
            if (currentTechnique.LocationCache.TryGetValue(name, out u)) {
                GL.Uniform1(u, value);
            }
        }

        public void SetUniformRef(string name, ref OpenTK.Matrix4 mat) {
            int u;
            if (currentTechnique.LocationCache.TryGetValue(name, out u)) {
                GL.UniformMatrix4(u, false, ref mat);
            }
        }

        /// <summary>
        /// Returns 0 for a name not in the cache and throws only when the cached location is -1.
        /// </summary>
        public int GetUniform(string name) {
            if (!currentTechnique.LocationCache.ContainsKey(name)) {
                return 0;
            }
            int ret = currentTechnique.LocationCache[name];
            if (ret == -1) {
                throw new Error("error getting uniform id : " + name);
            }
            return ret;
        }

        public void Bind() {
            GL.UseProgram(currentTechnique.Program);
        }

        public static void UnBind() {
            try {
                GL.UseProgram(0);
            }
            catch (Exception) {
                throw;
            }
        }

        #region
        /// <summary>
        /// Cuts everything from "//" to the end of each line and adds '\n', so "a = b; // note"
        /// becomes "a = b; \n".
        /// </summary>
        private static string[] readFile(string filename) {
            ArrayList data = new ArrayList();

            using (TextReader tr = new StreamReader(Kak.Open(filename))) {
            string line;
            while ((line = tr.ReadLine()) != null) {
                line = Regex.Replace(line, "//.*$", "");
                line += "\n";

                data.Add(line);
            }
            }

            return (string[])data.ToArray(typeof(string));
        }

        public void SetVertexByStringArray(string[] data) {
            currentTechnique.VertexCode = data;
        }

        public void SetVertexByFile(string filename) {
            SetVertexByStringArray(readFile(filename));
        }

        public void SetVertexByString(string data) {
            // Splits on '\n', drops '\r' and puts '\n' back on each piece; "a\r\nb" becomes "a\n"
            // and "b\n", and a trailing newline yields an extra "\n" line.
            string[] lines = data.Split('\n');
            for (var i = 0; i < lines.Length; i++) {
                lines[i] = lines[i].Replace("\r", "") + '\n';
            }
               SetVertexByStringArray( lines);
        }

        public void SetFragmentByStringArray(string[] data) {
            currentTechnique.FragmentCode = data;
        }

        public void SetFragmentByFile(string filename) {
            SetFragmentByStringArray(readFile(filename));
        }

        public void SetFragmentByString(string data) {
            string[] lines = data.Split('\n');
            for (var i = 0; i < lines.Length; i++) {
                lines[i] = lines[i].Replace("\r", "") + '\n';
            }
             SetFragmentByStringArray(lines);
        }
        #endregion

        public void DeleteProgram() {
            // Frees the handles of every technique and sets them to -1, so a second call does
            // nothing and a later Build creates new objects.
            foreach (var technique in techniques.Values) {
                if (technique.Program != -1) {
                    GL.DeleteProgram(technique.Program);
                    technique.Program = -1;
                }
                if (technique.Vertex != -1) {
                    GL.DeleteShader(technique.Vertex);
                    technique.Vertex = -1;
                }
                if (technique.Fragment != -1) {
                    GL.DeleteShader(technique.Fragment);
                    technique.Fragment = -1;
                }
            }
        }

        public override string ToString() {
            // Shows only the current technique's handles, for example "blur (3 1 2)".
            return Name + string.Format(" ({0} {1} {2})", currentTechnique.Program, currentTechnique.Vertex, currentTechnique.Fragment);
        }
    }

    public class ShaderManager : Manager<Shader> {
        /// <summary>
        /// A repeated name returns the stored shader as long as the SHA1 of vert+frag matches the
        /// first load; different source under the same name throws. type must be "file" or
        /// "string".
        /// </summary>
        public static Shader LoadShader(string type, string name, string vert, string frag) {
            if ( _data.ContainsKey(name) ) {
                console.TraceEvent(TraceEventType.Warning, 0, "attempting to load shader more than once [" + name + "]");
                if (shaderHash[name] != Util.CalculateSHA1(vert + frag, System.Text.Encoding.Default)) {
                    throw new Error("GAST WAAR BEN JE MEE BEZIG!!!!?!?!? BEETJE SHADER MET DEZELFDE NAAM GEBRUIKEN!");
                }

                return Get(name);
            }
            // The hash is keyed by name so a later load under that name can be compared with it.
            shaderHash[name] = Util.CalculateSHA1(vert + frag, System.Text.Encoding.Default);
            var shader = new Shader(name);

            switch (type) {
                case "file":
                    loadFile(shader, vert, frag);
                    break;
                case "string":
                    loadString(shader, vert, frag);
                    break;
                default:
                    throw new Error("unknown type " + type);
            }

            shader.Build();
            Add(name, shader);
            console.TraceInformation("add: " + name);

            return shader;
        }

        /// <summary>
        /// sign() snaps each vertex's xy to a corner at ±1, and the texture coordinate maps -1..1
        /// to 0..1; for example vertex (0.3, -0.7) becomes (1, -1) with texcoord (1, 0).
        /// </summary>
        public static string VertexShaderScreenAlignedQuad = @"
			void main(void) {
				gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
				gl_Position = sign( gl_Position );

				vec4 tc;
				tc.zw = vec2(0,0);
				tc.xy = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );
				gl_TexCoord[0].xy = tc.xy;
			}
			";

        public static Shader LoadShaderByString(string name, string vert, string frag) {
            return LoadShader("string", name, vert, frag);
        }

        public static Shader LoadShaderByFile(string name, string vert, string frag) {
            return LoadShader("file", name, vert, frag);
        }

        private static void loadFile(Shader s, string vert, string frag) {
            s.SetVertexByFile(vert);
            s.SetFragmentByFile(frag);
        }

        private static void loadString(Shader s, string vert, string frag) {
            s.SetVertexByString(vert);
            s.SetFragmentByString(frag);
        }

        static TraceSource console = Logger.get("ShaderManager");

        /// <summary>
        /// Shader name to SHA1 of its vertex+fragment source, used to check repeated loads.
        /// </summary>
        static Dictionary<string, string> shaderHash = new Dictionary<string, string>();
    }
}
