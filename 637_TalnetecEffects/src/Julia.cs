/*
 * Renders an animated escape-time fractal over the whole viewport with a GLSL shader. Initialize
 * must run first to compile the shader; each Draw call then feeds the timer into four expression
 * parameters, evaluates them into the center, zoom and iteration-limit uniforms, and draws one
 * blended full-screen quad.
 */
using Talnetec.Core;
using OpenTK.Graphics;

namespace Talnetec.Effects
{
    public class Julia : Core.Effect
    {
        /// <summary>
        /// Signing each vertex snaps corners to ±1; Position becomes (x, −y)/2, so it spans
        /// −0.5..0.5 with y flipped.
        /// </summary>
        string vertexShaderString = @"varying vec2  Position;

void main(void)
{
   gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
   gl_Position = sign( gl_Position );
    
   Position = (vec2( gl_Position.x, - gl_Position.y ) ) / vec2( 2.0 );
      
}";
        /// <summary>
        /// Iterates z = z² + c, with c set to the pixel's own starting point, until |z|² reaches 4
        /// or MaxIterations is hit. A point that never escapes gives iter/MaxIterations = 1, and
        /// fract turns that into 0, which is black.
        /// </summary>
        string fragmentShaderString = @"varying vec2  Position;
uniform float MaxIterations;
uniform float Zoom;
uniform float Xcenter;
uniform float Ycenter;

void main() {
    float   real  = Position.x * Zoom + Xcenter;
    float   imag  = Position.y * Zoom + Ycenter;
    float   Creal = real;   
    float   Cimag = imag;  

    float r2 = 0.0;
    float iter;

    for (iter = 0.0; iter < MaxIterations && r2 < 4.0; iter += 1.0) {
		float tempreal = real;
        real = (tempreal * tempreal) - (imag * imag) + Creal;
        imag = 2.0 * tempreal * imag + Cimag;
        r2   = (real * real) + (imag * imag);
    }

    vec3 color;
    color = vec3(fract(iter / MaxIterations));
    gl_FragColor = vec4(color, 0.5);
}";


        Talnetec.Core.Shader shader;

        public override void Initialize()
        {
            shader = new Talnetec.Core.Shader("julia");
            shader.SetVertexByString(vertexShaderString);
            shader.SetFragmentByString(fragmentShaderString);
            shader.Build();
        }



        /// <summary>
        /// The timer is written into each parser's variable 0 before every evaluation in Draw.
        /// </summary>
        Parser m_x = new Parser("0");
        [Parameter]
        public Parser x
        {
            get {return m_x;}
            set {m_x = value;}
        }
        Parser m_y = new Parser("1");
        [Parameter]
        public Parser y
        {
            get { return m_y; }
            set { m_y = value; }
        }
        Parser m_z = new Parser("t*t");
        [Parameter]
        public Parser z
        {
            get { return m_z; }
            set { m_z = value; }
        }
        /// <summary>
        /// The default expression gives MaxIterations = 13.
        /// </summary>
        Parser m_iter = new Parser("13");
        [Parameter]
        public Parser iter
        {
            get { return m_iter; }
            set { m_iter = value; }
        }

        float m_timer = 0f;
        public float timer
        {
            get { return m_timer; }
            set { m_timer = value; }
        }

        public override object Draw()
        {
            GL.PushMatrix();
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();

            // These variables must be set before Calculate so that the expressions track the
            // current timer.
            m_x.SetVar(0, timer);
            m_y.SetVar(0, timer);
            m_z.SetVar(0, timer);
            m_iter.SetVar(0, timer);
            // Binding first makes the uniform calls below apply to this program.
            shader.Bind();

            shader.SetUniform("Xcenter", (float)m_x.Calculate());
            shader.SetUniform("Ycenter", (float)m_y.Calculate());
            shader.SetUniform("Zoom", (float)m_z.Calculate());
            shader.SetUniform("MaxIterations", (float)m_iter.Calculate());


            // Blending with the shader's 0.5 alpha mixes the fractal over whatever is already
            // drawn.
            GL.Enable(EnableCap.Blend);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            // Because both matrices are identity, the ±1 corners fill the viewport.
            GL.Begin(BeginMode.Quads);



            GL.TexCoord2(0f, 1f);
            GL.Vertex2(-1, -1);
            GL.TexCoord2(1f, 1f);
            GL.Vertex2(1, -1);
            GL.TexCoord2(1f, 0f);
            GL.Vertex2(1, 1);
            GL.TexCoord2(0f, 0f);
            GL.Vertex2(-1, 1);
            GL.End();

            GL.PopMatrix();
            Shader.UnBind();
            return 0;
        }
    }



}
