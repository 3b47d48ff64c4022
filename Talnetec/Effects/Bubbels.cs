/*
 * Draws textured, scaled and rotated quads whose position, size, rotation and alpha come from
 * user-editable expressions. Initialize creates the data texture buffer, the quad vertex buffer
 * and the shader once. Each frame, Update evaluates the expressions into _positions and Draw
 * uploads that array and draws one instance of the quad per bubble. The vertex shader finds its
 * bubble's record in the texture buffer by instance number, so the two-texels-per-bubble layout
 * written by Update must match what the shader fetches.
 */
using System;
using System.ComponentModel;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Runtime.InteropServices;

namespace Talnetec.Effects
{
    public class Bubbels : Talnetec.Core.Effect
    {

        #region Properties and Fields

        [Description("Factor less parsers. total_parsers = Count / LessParsers")]
        [DefaultValue(typeof(Talnetec.Core.Parser), "1")]
        [Talnetec.Core.Parameter]
        public Talnetec.Core.Parser LessParsers {
            get { return _lessParsers; }
            set { _lessParsers = value; }
        }
        [Description("angle per bubble")]
        [DefaultValue(typeof(Talnetec.Core.Parser), "t+x")]
        [Talnetec.Core.Parameter]
        public Talnetec.Core.Parser Angle {
            get { return _angle; }
            set { _angle = value; }
        }
        [DefaultValue(typeof(Talnetec.Core.Parser), "c(x*1034.234+t)+s(x*123+t*12.3)*c(x*234+t*20)*0.1")]
        [Talnetec.Core.Parameter]
        [Description("xposition of bubbles")]
        public Talnetec.Core.Parser Posx {
            get { return _posx; }
            set { _posx = value; }
        }
        [Talnetec.Core.Parameter]
        [DefaultValue(typeof(Talnetec.Core.Parser), "((t+x*103.123+c(x*1.323)) % 1)*1.4 - 0.7")]
        [Description("yposition of bubbles")]
        public Talnetec.Core.Parser Posy {
            get { return _posy; }
            set { _posy = value; }
        }

        [Description("zposition of bubbles")]
        [Talnetec.Core.Parameter]
        [DefaultValue(typeof(Talnetec.Core.Parser), "((t+x*103.123+c(x*1.323)) % 1)*1.4 - 0.7")]
        public Talnetec.Core.Parser Posz
        {
            get { return _posz; }
            set { _posz = value; }
        }

        [DefaultValue(typeof(Talnetec.Core.Parser), "((t+x*103.123+c(x*1.323)) % 1)*1.4 - 0.7")]
        [Description("alpha of bubbles")]
        [Talnetec.Core.Parameter]
        public Talnetec.Core.Parser Alpha
        {
            get { return _alpha; }
            set { _alpha = value; }
        }

        [Talnetec.Core.Parameter]
        [Description("mr. bubbles")]
        public Talnetec.Core.Texture Texture {
            get { return _texture; }
            set { _texture = value; }
        }
        [Talnetec.Core.Parameter]
        [Description("Count")]
        [DefaultValue(typeof(int), "40")]
        public int Count {
            // Clamped to 9999 so the last bubble's two records still fit in the 20000-entry
            // _positions array; a negative value passes through unchanged.
            set { _count = Math.Min(MaxParticles - 1, value); }
            get { return _count; }
        }

        private const int MaxParticles = 10000;

        /// <summary>
        /// Holds two Vector4 per bubble: (x, y, z, angle) followed by (alpha, 0, 0, 0), sized for
        /// MaxParticles bubbles.
        /// </summary>
        private readonly Vector4[] _positions = new Vector4[MaxParticles * 2];
        /// <summary>
        /// Two triangles covering the square from -1 to 1; the vertex shader maps these corners to
        /// texture coordinates 0 to 1 and scales and rotates them per bubble.
        /// </summary>
        private readonly Vector2[] _verts = {
            new Vector2(-1.0f, -1.0f),
            new Vector2(1.0f, -1.0f),
            new Vector2(1.0f, 1.0f),
            new Vector2(1.0f, 1.0f),
            new Vector2(-1.0f, 1.0f),
            new Vector2(-1.0f, -1.0f)
            
        };

        /// <summary>
        /// GL object names filled in by Initialize and used again on every Draw.
        /// </summary>
        private uint _dataBufferName;
        private uint _dataTextureName;
        private uint _quadBufferName;

        private Talnetec.Core.Shader _shader;

        private Talnetec.Core.Parser _lessParsers = new Talnetec.Core.Parser("1");
        private Talnetec.Core.Parser _angle = new Talnetec.Core.Parser("((t+x*103.123+c(x*1.323)) % 1)*1.4 - 0.7");
        private Talnetec.Core.Parser _posx = new Talnetec.Core.Parser("c(x*1034.234+t)+s(x*123+t*12.3)*c(x*234+t*20)*0.1");
        private Talnetec.Core.Parser _posy = new Talnetec.Core.Parser("((t+x*103.123+c(x*1.323)) % 1)*1.4 - 0.7");
        private Talnetec.Core.Parser _posz = new Talnetec.Core.Parser("((t+x*103.123+c(x*1.323)) % 1)*1.4 - 0.7");
        private Talnetec.Core.Parser _alpha = new Talnetec.Core.Parser("((t+x*103.123+c(x*1.323)) % 1)*1.4 - 0.7");

        private Talnetec.Core.Texture _texture;

        private int _count = 40;

        #endregion

        #region initializing

        private void InitTextureBuffer()
        {
            GL.GenBuffers(1, out _dataBufferName);
            GL.BindBuffer(BufferTarget.TextureBuffer, _dataBufferName);
            // Allocates storage for the whole _positions array up front; Draw only overwrites it
            // with BufferSubData, which needs that size to exist already.
            GL.BufferData<Vector4>(BufferTarget.TextureBuffer, (IntPtr)(_positions.Length * Marshal.SizeOf(typeof(Vector4))), _positions, BufferUsageHint.StreamDraw);
            GL.BindBuffer(BufferTarget.TextureBuffer, 0);

            // generate the texture and associate it with the buffer
            GL.GenTextures(1, out _dataTextureName);
            GL.BindTexture(TextureTarget.TextureBuffer, _dataTextureName);
            // Rgba32f makes each Vector4 one texel, so texelFetch at index i in the shader reads
            // _positions[i].
            GL.Arb.TexBuffer(TextureTarget.TextureBuffer, (ArbTextureBufferObject)SizedInternalFormat.Rgba32f, _dataBufferName);
            GL.BindTexture(TextureTarget.TextureBuffer, 0);
        }

        private void InitVertexBuffer()
        {
            GL.GenBuffers(1, out _quadBufferName);
            GL.BindBuffer(BufferTarget.ArrayBuffer, _quadBufferName);
            GL.BufferData<Vector2>(BufferTarget.ArrayBuffer, (IntPtr)(_verts.Length * Marshal.SizeOf(typeof(Vector2))), _verts, BufferUsageHint.StaticDraw);
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
        }

        #endregion

        #region Shaders

        /// <summary>
        /// For instance i, index is i / LessParsers * 2; texels from floor(index) up to
        /// floor(index)+3 are fetched, and the first pair is mixed with the second by the
        /// fractional part of index. With LessParsers 1, instance 5 gives index 10 and fraction 0,
        /// so it uses _positions[10] and [11] unchanged. The z component scales the quad, w rotates
        /// it, xy offsets it, and the second texel becomes ColorIn.
        /// </summary>
        private const string VertexShaderProg =
            @"#version 330
			//#extension GL_ARB_draw_instanced : require
			//#extension GL_EXT_gpu_shader4 : require
			//#extension GL_ARB_compatibility : enable

			precision highp int;
			uniform samplerBuffer Positions;
			uniform float LessParsers;
			out vec4 ColorIn;

			//flat out int Instance;
			in vec2 PosIn;
			out vec2 Texcoord;

			void main()
			{       
				float index = (gl_InstanceID/LessParsers)*2;
				//Instance = gl_InstanceID;
				Texcoord = PosIn.xy * 0.5 + 0.5;
				vec4 data1 = texelFetch(Positions, int(index));
				vec4 data1b = texelFetch(Positions, int(index+1));
				vec4 data2 = texelFetch(Positions, int(index+2));
				vec4 data2b = texelFetch(Positions, int(index+3));
	
				data1 = mix(data1, data2, mod(index, 1.0));
				data1b = mix(data1b, data2b, mod(index, 1.0));

                ColorIn = data1b;

				vec2 tri = vec2(sin(data1.w), cos(data1.w));
				tri *= data1.z;
				vec2 p2 = vec2(PosIn.x*tri.y + PosIn.y*tri.x,
							   PosIn.x*-tri.x + PosIn.y*tri.y);

				gl_Position = vec4(p2.xy+data1.xy, 0.0, 1);
			}
			";


        /// <summary>
        /// Keeps the sprite colour and multiplies only its alpha by ColorIn.r, which holds the
        /// alpha expression's value.
        /// </summary>
        private const string FragShaderProg =
            @"#version 330
			//#extension GL_ARB_explicit_attrib_location : enable

			precision highp int;
			uniform samplerBuffer Positions;
			uniform sampler2D Texture;
			in vec4 ColorIn;
			//flat in int Instance;
			in vec2 Texcoord;

			out vec4 Color;

			void main()
			{
					Color = texture(Texture, Texcoord) * vec4(1, 1, 1, ColorIn.r);
					//Color = vec4(Texcoord, 0, 1);
			}
			";

        private void InitShaders()
        {
            _shader = Talnetec.Core.ShaderManager.LoadShaderByString("Bubbels!", VertexShaderProg, FragShaderProg);

        }
        #endregion

        /// <summary>
        /// Buffers and the shader must exist before the first Draw, which binds them by name.
        /// </summary>
        public override void Initialize()
        {
            InitTextureBuffer();
            InitVertexBuffer();
            InitShaders();
        }
        public override object Update()
        {
            int n = 0;
            // The step is LessParsers / Count, so with the defaults 1 and 40 f runs 0, 0.025, 0.05
            // and so on, writing about 40 records; LessParsers 2 halves that to about 20. The step
            // must be positive for the loop to end.
            for (float f = 0; f < 1; f += _lessParsers.Get(Timer) * (1f / Count))
            {
                // Each expression receives f in variable slot 1 as its per-bubble value, while
                // Get(Timer) supplies the time.
                _posx.SetVar(1, f);
                _posy.SetVar(1, f);
                _posz.SetVar(1, f);
                _alpha.SetVar(1, f);
                _angle.SetVar(1, f);
                var posx = _posx.Get(Timer);
                var posy = _posy.Get(Timer);
                var posz = _posz.Get(Timer);
                var angle = _angle.Get(Timer);
                
                // Record n occupies entries 2n and 2n+1, the layout the shader's texelFetch calls
                // expect.
                _positions[n*2] = new Vector4(posx, posy,posz, angle);
                _positions[n*2 + 1] = new Vector4(_alpha.Get(Timer),0,0,0);
                n++;
            }
            return null;
        }

        public override object Draw()
        {
            setBlend();
            GL.BindBuffer(BufferTarget.TextureBuffer, _dataBufferName);
            // Uploads the full array every frame, including entries Update did not write this
            // time, which keep their earlier values.
            GL.BufferSubData(BufferTarget.TextureBuffer, (IntPtr)0, (IntPtr)(_positions.Length * Marshal.SizeOf(typeof(Vector4))),
                _positions);
            GL.BindBuffer(BufferTarget.TextureBuffer, 0);

            // The Texture sampler is set to unit 1 below, and this Bind call is passed 1.
            _texture.Bind(1);

            // The data texture goes on unit 0 to match the Positions sampler value set after the
            // shader is bound.
            GL.ActiveTexture(TextureUnit.Texture0);
            GL.BindTexture(TextureTarget.TextureBuffer, _dataTextureName);

            _shader.Bind();

            _shader.SetUniform("Positions", 0);
            _shader.SetUniform("Texture", 1);
            
            Vector4 col = new Vector4(1,1,1,_alpha.Get(Timer));
            _shader.SetUniform("ColorIn", col);
            _shader.SetUniform("LessParsers", (float)_lessParsers.Get(Timer));



            GL.BindBuffer(BufferTarget.ArrayBuffer, _quadBufferName);
            // The attribute pointer records the buffer bound at this moment, so unbinding
            // ARRAY_BUFFER right afterwards does not detach it.
            GL.VertexAttribPointer(0, 2, VertexAttribPointerType.Float, false, 0, 0);
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);


            GL.EnableVertexAttribArray(0);
            
            // Draws the six-vertex quad Count times; gl_InstanceID picks each instance's record
            // from the data texture.
            GL.Arb.DrawArraysInstanced(PrimitiveType.Triangles, 0, _verts.Length, Count);
            GL.DisableVertexAttribArray(0);

            // Unbinds the data texture and the shader after the draw.
            GL.BindTexture(TextureTarget.TextureBuffer, 0);
            Talnetec.Core.Shader.UnBind();

            // Sets the fixed-function current colour back to opaque white.
            GL.Color4(1f, 1f, 1f, 1f);
            
            return 0;
        }
    }
}
