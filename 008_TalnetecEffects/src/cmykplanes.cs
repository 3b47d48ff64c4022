using Talnetec;
using Talnetec.Core;
/* When writing effects, don't use OpenGL directly, instead use the OpenTK library at it provides c# bindings to the entire OpenGL API
   If nessesary you can arceess it via OpenTK.Graphics.GL
   This is done to make sure that when platforms change, there's not that many static links in the program */
using OpenTK.Graphics;

namespace Talnetec.Effects
{
   public class CMYKPlanes : Effect
   {
      private Shader shader;
      public override void Initialize()
      { 
         /* Shaders are preferably loaded using the string variant, thus no additional files are nesesary */
         shader = ShaderManager.LoadShaderByString("CMYKPlanes", vertexShaderString, fragmentShaderString);
      }
      private float m_timer = 0;
      private Parser m_bal1x = new Parser("c(t)*2-1");
      private Parser m_bal1y = new Parser("s(t*1.2)-1");
      private Parser m_bal2x = new Parser("s(t*2.2)*2-1");
      private Parser m_bal2y = new Parser("c(t*3.2)-1");
      private Parser m_bal3x = new Parser("s(t*4)*2-1");
      private Parser m_bal3y = new Parser("s(t*2)-1");

      public float timer
      {
         get { return m_timer; }
         set { m_timer = value; }
      }
     
      [Parameter]
      public Parser bal1x
      {
         get { return m_bal1x; }
         set { m_bal1x = value; }
      }
      
      [Parameter]
      public Parser bal1y
      {
         get { return m_bal1y; }
         set { m_bal1y = value; }
      }
      
      [Parameter]
      public Parser bal2x
      {
         get { return m_bal2x; }
         set { m_bal2x = value; }
      }
      
      [Parameter]
      public Parser bal2y
      {
         get { return m_bal2y; }
         set { m_bal2y = value; }
      }
      
      [Parameter]
      public Parser bal3x
      {
         get { return m_bal3x; }
         set { m_bal3x = value; }
      }
      
      [Parameter]
      public Parser bal3y
      {
         get { return m_bal3y; }
         set { m_bal3y = value; }
      }

      public override object Draw()
      {
         m_bal1x.SetVar(0, m_timer);
         m_bal1y.SetVar(0, m_timer);
         m_bal2x.SetVar(0, m_timer);
         m_bal2y.SetVar(0, m_timer);
         m_bal3x.SetVar(0, m_timer);
         m_bal3y.SetVar(0, m_timer);
      
         GL.Enable(EnableCap.Blend);
         GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

         shader.Bind();
         
         // We bind shader variables here
         shader.SetUniform("bal1", new float[] { m_bal1x.Calculate(), m_bal1y.Calculate(), 0f, 0f });
         shader.SetUniform("bal2", new float[] { m_bal2x.Calculate(), m_bal2y.Calculate(), 0f, 0f });
         shader.SetUniform("bal3", new float[] { m_bal3x.Calculate(), m_bal3y.Calculate(), 0f, 0f });


         GL.PushMatrix();
         GL.LoadIdentity();
         GL.MatrixMode(MatrixMode.Modelview);
         GL.LoadIdentity();
         GL.Begin(BeginMode.Quads);
         GL.TexCoord2(0, 0); GL.Vertex2(-1, -1);
	   GL.TexCoord2(1, 0); GL.Vertex2(+1, -1);
	   GL.TexCoord2(1, 1); GL.Vertex2(+1, +1);
	   GL.TexCoord2(0, 1); GL.Vertex2(-1, +1);
         GL.End();
         GL.PopMatrix();
         Shader.UnBind();  
         return 0;
      }


      // fragmentShaderString contains the entire shader, if nessesary you can use a specilized program to compress the shader ex GLSL2CompactHLSL
      private string fragmentShaderString =
"varying vec2 pos;\r\n" +
"uniform vec4 bal1;\r\n" +
"uniform vec4 bal2;\r\n" +
"uniform vec4 bal3;\r\n" +
"\r\n" +
"void main(void)\r\n" +
"{\r\n" +
"   vec3 color = vec3(0.0, 0.0, 1.0);\r\n" +
"   float maxDist = 1000.0;\r\n" +
"   if (length(bal1.xy-pos) < maxDist) {\r\n" +
"      maxDist = sqrt(length(bal1.xy-pos));\r\n" +
"      color = vec3(0.0, maxDist, maxDist);\r\n" +
"   }\r\n" +
"   if (length(bal2.xy-pos) < maxDist) {\r\n" +
"      maxDist = sqrt(length(bal2.xy-pos));\r\n" +
"      color = vec3(maxDist, 0.0, maxDist);\r\n" +
"   }\r\n" +
"   if (length(bal3.xy-pos) < maxDist) {\r\n" +
"      maxDist = sqrt(length(bal3.xy-pos));\r\n" +
"      color = vec3(maxDist, maxDist, 0.0);\r\n" +
"   }\r\n" +
"    gl_FragColor = vec4(color,1.0);\r\n" +
"}\r\n" +
"\r\n\r\n";

      // vertexShaderString contains the entire shader, if nessesary you can use a specilized program to compress the shader ex GLSL2CompactHLSL
      private string vertexShaderString =
"varying vec2  pos;\r\n" +
"\r\n" +
"void main(void)\r\n" +
"{\r\n" +
"   gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );\r\n" +
"   gl_Position = sign( gl_Position );\r\n" +
"   pos = gl_Position.xy;\r\n" +
"      \r\n" +
"}\r\n" +
"\r\n";

   }
}
