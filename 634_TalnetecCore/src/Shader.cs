/*
 * Wraps one OpenGL shader program. The constructor creates the program object. The SetVertex and
 * SetFragment variants compile one stage each from a file, a single string or an array of lines.
 * Build attaches both stages and links them, and Bind makes the program current so that later
 * SetUniform calls reach it. The IManageable members do nothing here. DeleteProgram frees every
 * handle and resets it to -1.
 */
using System;
using OpenTK.Graphics;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Talnetec.Core.Log;
using System.Diagnostics;

namespace Talnetec.Core
{
    public sealed class Shader : IManageable
    {
        public string Name;

        public string Key
        {
            get { return Name; }
            set { Name = value; }
        }

        public void PreFork()
        {
        }

        public void Load()
        {
        }

        public void PostJoin()
        {
        }

        private Logger console = Logger.GetLogger("shader");

        /// <summary>
        /// -1 means no GL object exists yet; DeleteProgram relies on this to skip handles it never
        /// created or already freed.
        /// </summary>
        private int handle_vert = -1;
        private int handle_frag = -1;
        private int p = -1;

        /// <summary>
        /// GL.CreateProgram returns 0 on failure, so a current GL context is needed; the check only
        /// runs in debug builds.
        /// </summary>
        public Shader()
        {
            p = GL.CreateProgram();
            Debug.Assert(p != 0, "error creating shader");
        }
        public Shader(string name) : this()
        {
            Name = name;
        }

        /// <summary>
        /// Needs both stages compiled first so that the attached handles are real shader objects;
        /// the link result is not read here.
        /// </summary>
        public void Build()
        {
            GL.AttachShader(p, handle_vert);
            GL.AttachShader(p, handle_frag);
            GL.LinkProgram(p);
        }

        public void SetUniform(string name, float value)
        {
            int id = GL.GetUniformLocation(p, name);
            GL.Uniform1(id, value);
        }

        /// <summary>
        /// Sends exactly values[0..3] as a vec4, so an array shorter than four entries throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void SetUniform(string name, float[] values)
        {
            int id = GL.GetUniformLocation(p, name);
            GL.Uniform4(id, values[0], values[1], values[2], values[3]);
        }

        public void SetUniform(string name, int value)
        {
            int id = GL.GetUniformLocation(p, name);
            GL.Uniform1(id, value);
        }

        /// <summary>
        /// GL reports -1 for a uniform name it cannot find, including one the compiler dropped;
        /// this turns that into an Error.
        /// </summary>
        public int GetUniform(string name)
        {
            int id = GL.GetUniformLocation(p, name);
            if (id == -1) throw new Error("error getting uniform id : " + name);
            return id;
        }

        public void Bind()
        {
            GL.UseProgram(p);
        }

        /// <summary>
        /// Program 0 makes no shader program current.
        /// </summary>
        public static void UnBind()
        {
			try
			{
            	GL.UseProgram(0);
			}
			catch(Exception)
			{
				throw;
			}
        }

        /// <summary>
        /// Cuts each line from "//" to its end and appends "\n", so "a = 1; // x" becomes "a = 1;
        /// \n".
        /// </summary>
        private string[] readFile(string filename)
        {
            ArrayList buf = new ArrayList();

            TextReader reader = new StreamReader(filename);
            String line;
            while (null != (line = reader.ReadLine()))
            {
                line = Regex.Replace(line, "//.*$", "");
                line += "\n";
                buf.Add(line);
            }
            reader.Close();
            return (string[])buf.ToArray(typeof(string));
        }

        public void SetVertexByStringArray(string[] data)
        {
            handle_vert = GL.CreateShader(ShaderType.VertexShader);
            GL.ShaderSource(handle_vert, string.Join("\n", data));
            GL.CompileShader(handle_vert);

            string text;
            GL.GetShaderInfoLog(handle_vert, out text);

            int status;
            GL.GetShader(handle_vert, ShaderParameter.CompileStatus, out status);
            // A status of 1 means the compile succeeded; otherwise the info log is printed before
            // throwing.
            if (status != 1)
            {
                console.WriteLine(text);
                throw new Error("Vertex shader compile error");
            }
        }

        public void SetVertexByString(string data)
        {
            // Splitting on '\n' and rejoining with "\n" later hands GL the same text.
            string[] split = data.Split('\n');
            SetVertexByStringArray(split);
        }

        public void SetVertex(string filename)
        {
            string[] content = readFile(filename);
            SetVertexByStringArray(content);
        }


        public void SetFragmentByStringArray(string[] data)
        {
            handle_frag = GL.CreateShader(ShaderType.FragmentShader);
            GL.ShaderSource(handle_frag, string.Join("\n", data));
            GL.CompileShader(handle_frag);

            string text;
            GL.GetShaderInfoLog(handle_frag, out text);

            int status;
            GL.GetShader(handle_frag, ShaderParameter.CompileStatus, out status);
            if (status != 1)
            {
                console.WriteLine(text);
                throw new Error("fragment shader compile error");
            }
        }

        public void SetFragmentByString(string data)
        {
            string[] split = data.Split('\n');
            SetFragmentByStringArray(split);
        }

        public void SetFragment(string filename)
        {
            string[] content = readFile(filename);
            SetFragmentByStringArray(content);
        }

        public void DeleteProgram()
        {
            if (p != -1)
            {
                GL.DeleteProgram(p);
                p = -1;
            }
            if (handle_vert != -1)
            {
                GL.DeleteShader(handle_vert);
                handle_vert = -1;
            }
            if (handle_frag != -1)
            {
                GL.DeleteShader(handle_frag);
                handle_frag = -1;
            }
        }
    }
}
