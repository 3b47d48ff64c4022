/*
 * Renders a Julia-set style fractal over the whole viewport with a fragment shader, driven by four
 * time-based Parser expressions for the constant, its zoom factor and the iteration limit.
 * Initialize compiles the shader pair from the embedded strings; Draw evaluates the expressions
 * against Timer, passes them as float uniforms and draws one screen-covering quad through identity
 * matrices.
 */
using System.ComponentModel;

using OpenTK;
using OpenTK.Graphics.OpenGL;

using Talnetec.Core;

namespace Talnetec.Effects {
   public class Julia : Effect {

      private Shader shader;
      
      public override void Initialize() {
         shader = new Shader("julia");
         shader.SetVertexByString(vertexShaderString);
         shader.SetFragmentByString(fragmentShaderString);
         shader.Build();
      }

      /// <summary>
      /// sign snaps each corner to ±1, and Position halves it with Y flipped, so pixels map to
      /// -0.5..0.5 on both axes.
      /// </summary>
      private string vertexShaderString = @"varying vec2  Position;

void main(void)
{
   gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
   gl_Position = sign( gl_Position );
    
   Position = (vec2( gl_Position.x, - gl_Position.y ) ) / vec2( 2.0 );
      
}";

      /// <summary>
      /// Iterates z = z² + c starting from the pixel position, with c = (Xcenter, Ycenter) * Zoom,
      /// until |z|² exceeds 4 or MaxIterations is reached. With limit 13, escaping after 6 steps
      /// gives grey 6/13 ≈ 0.46, while never escaping gives fract(1.0) = 0, black.
      /// </summary>
      private string fragmentShaderString = @"varying vec2  Position;
uniform float MaxIterations;
uniform float Zoom;
uniform float Xcenter;
uniform float Ycenter;

void main() {
 vec2 z = Position;
   vec2 cc = vec2(Xcenter,Ycenter) * Zoom;
   int i = 0;
   float KwModuluMax = 4.0;
   while ((float(i)<MaxIterations) && ((z.x*z.x)+(z.y*z.y)<=KwModuluMax)) {
      float temp = (z.x-z.y)*(z.x+z.y)+cc.x;
      z.y =2.0*(z.x*z.y)+cc.y;
      z.x =temp;
      i++;
   }

    vec3 color;
    color = vec3(fract(float(i) / MaxIterations));
    gl_FragColor = vec4(color, 0.5);
}";

      private Parser m_x    = new Parser("0");
      private Parser m_y    = new Parser("1");
      private Parser m_z    = new Parser("t*t");
      private Parser m_iter = new Parser("13");
      
      [Parameter]
      [DefaultValue(typeof(Parser), "0")]
      public Parser x {
         get {
            return m_x;
         }
         set {
            m_x = value;
         }
      }
      
      [Parameter]
      [DefaultValue(typeof(Parser), "1")]
      public Parser y {
         get {
            return m_y;
         }
         set {
            m_y = value;
         }
      }
      
      [Parameter]
      [DefaultValue(typeof(Parser), "t*t")]
      public Parser z {
         get {
            return m_z;
         }
         set {
            m_z = value;
         }
      }

      [Parameter]
      [DefaultValue(typeof(Parser), "13")]
      public Parser iter {
         get {
            return m_iter;
         }
         set {
            m_iter = value;
         }
      }

      /// <summary>
      /// The push applies to whichever matrix mode is active on entry while the pop applies to
      /// modelview, so they pair only when the caller leaves modelview active.
      /// </summary>
      public override object Draw() {
         setBlend();

         GL.PushMatrix();
         GL.MatrixMode(MatrixMode.Projection);
         GL.LoadIdentity();

         // Each expression gets Timer in variable slot 0 before Get evaluates it.
         m_x.SetVar(0, Timer);
         m_y.SetVar(0, Timer);
         m_z.SetVar(0, Timer);
         m_iter.SetVar(0, Timer);
         shader.Bind();
         shader.SetUniform("Xcenter", (float)m_x.Get(Timer));
         shader.SetUniform("Ycenter", (float)m_y.Get(Timer));
         shader.SetUniform("Zoom", (float)m_z.Get(Timer));
         shader.SetUniform("MaxIterations", (float)m_iter.Get(Timer));

         GL.MatrixMode(MatrixMode.Modelview);
         GL.LoadIdentity();

         // Corners at ±1 with identity matrices cover the full viewport; the shaders ignore the
         // texture coordinates.
         GL.Begin( BeginMode.Quads );
             GL.TexCoord2( 0, 1 ); GL.Vertex2(-1, -1);
             GL.TexCoord2( 1, 1 ); GL.Vertex2( 1, -1);
             GL.TexCoord2( 1, 0 ); GL.Vertex2( 1,  1);
             GL.TexCoord2( 0, 0 ); GL.Vertex2(-1,  1);
         GL.End();
         GL.PopMatrix();
         Shader.UnBind();
         return 0;
      }
   }
}
