/*
 * Draws one full-screen quad through a GLSL program that warps where a texture is sampled, using
 * sine and cosine of the time. Initialize must run before Draw, since it creates the shader that
 * Draw binds. Each Draw evaluates the four Parser parameters against Timer and passes them, with
 * the time itself, to the shader as uniforms. The texture is read from texture unit 0.
 */
using Talnetec.Core;
using OpenTK.Graphics.OpenGL;
using System.ComponentModel;

namespace Talnetec.Effects
{
    /// <summary>
    /// Draws the curent Pattern on the virtual screen.
    /// </summary> 
    public class GridPixelshaded : Effect
    {
        #region Pixel shader
        private Shader shader;/// <summary> GLSL Shader</summary>
        private Texture texture;/// <summary> Texture to shade </summary>

        /// <summary>
        /// The sample point is zoomed about the centre, 0.5 + zoom * (t - 0.5), then shifted by a
        /// wave scaled by amplitude. With zoom 0.518 and t.x = 1, the unshifted coordinate is 0.5 +
        /// 0.518 * 0.5 = 0.759.
        /// </summary>
        string fragmentShaderString =
        "uniform sampler2D texture;\n" +
        "uniform float time;\n" +
        "uniform float veel;\n" + // [0..1]
        "uniform float amplitude;\n" + // [0..10]
        "uniform float speed;\n" +
        "uniform float zoom;\n" +
        "\n" +
        "varying vec2 t;\n" +
        "\n" +
        "void main(void)\n" +
        "{\n" +
        "   vec2 tc;\n" +
        "   tc.x = (.5 + zoom * (t.x-.5)) + sin(cos(t.y*veel)+time*speed)*amplitude;\n" +
        "   tc.y = (.5 + zoom * (t.y-.5)) + cos(sin(t.x*veel)+time*speed)*amplitude;\n" +
        "   gl_FragColor = texture2D( texture, tc );\n" +
        "}";

        /// <summary>
        /// The incoming xy is used directly as clip coordinates, so the fixed-function matrices do
        /// not move the quad. sign() snaps each corner to -1 or 1, and t maps that range to 0..1,
        /// so corner (-1, -1) gets t = (0, 0) and corner (1, 1) gets (1, 1).
        /// </summary>
        private string vertexShaderString =
				"varying vec2  t;\n" +
				"\n" +
				"\t\t\tvoid main(void)\n" +
				"\t\t\t{\n" +
				"\t\t\t   gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );\n" +
				"\t\t\t   gl_Position = sign( gl_Position );\n" +
				"\t\t\t\t\n" +
				"\t\t\t   t = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );\n" +
				"\t\t\t}";
        #endregion

        /// <summary>
        /// These starting values match the DefaultValue attributes on the public properties below.
        /// </summary>
        private Parser veel = new Parser("0.4");
        private Parser amplitude = new Parser("13.05");
        private Parser speed = new Parser("4.0");
        private Parser zoom = new Parser("0.518");

        /// <summary>
        /// Standard Constructor.
        /// </summary> 
        public GridPixelshaded()
        {
            console.TraceInformation("GridPixelshaded constructor called");
        }

        /// <summary>
        /// Standard Destructor.
        /// </summary> 
        ~GridPixelshaded()
        {
            console.TraceInformation("deinit called");
        }

        /// <summary>
        /// Initializes the effect
        /// </summary>
        public override void Initialize()
        {
            shader = ShaderManager.LoadShaderByString("GridPixelshaded", vertexShaderString, fragmentShaderString);
        }

        [Parameter]
        public Texture Texture { get { return texture; } set { texture = value; } }/// <summary> Texture to shade </summary>

        /// <summary>
        /// variable for the scaling (0.4)
        /// </summary>
        [Parameter, DefaultValue(typeof(Parser), "0.4")]
        public Parser Veel { get { return veel; } set { veel = value; } }

        /// <summary>
        ///  variable for the bumpiness (13.05)   
        /// </summary>
        [Parameter, DefaultValue(typeof(Parser), "13.05")]
        public Parser Amplitude { get { return amplitude; } set { amplitude = value; } }

        /// <summary>
        ///  variable for the speed (4.0)   
        /// </summary>
        [Parameter, DefaultValue(typeof(Parser), "4.0")]
        public Parser Speed { get { return speed; } set { speed = value; } }

        /// <summary>
        /// variable for the zoom factor (0.518)    
        /// </summary>
        [Parameter, DefaultValue(typeof(Parser), "0.518")]
        public Parser Zoom { get { return zoom; } set { zoom = value; } }

        /// <summary>
        /// Draws the estimated current pattern in the virtual screen
        /// </summary>
        public override object Draw()
        {
            // Slot 0 of each expression is set to the timer before any value is read from it.
            veel.SetVar(0, Timer);
            amplitude.SetVar(0, Timer);
            speed.SetVar(0, Timer);
            zoom.SetVar(0, Timer);

            setBlend();
            shader.Bind();

            // Each uniform name must match a declaration in fragmentShaderString.
            shader.SetUniform("time", (float)Timer);
            shader.SetUniform("veel", (float)veel.Get(Timer));
            shader.SetUniform("amplitude", (float)amplitude.Get(Timer));
            shader.SetUniform("speed", (float)speed.Get(Timer));
            shader.SetUniform("zoom", (float)zoom.Get(Timer));

            GL.PushMatrix();
            GL.LoadIdentity();

            GL.Enable(EnableCap.Texture2D);

            // The sampler value 0 selects texture unit 0, which is the unit the next line binds
            // the texture to.
            shader.SetUniform("texture", 0);
            texture.Bind(0);

            GL.Enable(EnableCap.Texture2D);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            // Corners given in -1..1 cover the whole viewport once the vertex shader applies
            // sign().
            GL.Begin(BeginMode.Quads);
            GL.Vertex2(-1, -1);
            GL.Vertex2(1, -1);
            GL.Vertex2(1, 1);
            GL.Vertex2(-1, 1);
            GL.End();

            GL.PopMatrix();

            Shader.UnBind();

            return 0;
        }
    }
}
