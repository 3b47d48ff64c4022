/*
 * Draws an animated bump-mapped tunnel over the screen. A fragment shader turns each texture
 * coordinate into a depth from its distance and an angle from atan. It then samples the bump
 * texture twice to shift the base texture lookup. Initialize compiles the shader, and Draw feeds
 * the x2 parser's value in as the time uniform h. Both B4se and Bump must be assigned before Draw.
 */
using System.ComponentModel;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;

namespace Talnetec.Effects
{
    public class aTunnelPixelShaded2 : Effect
    {
    	   // shader
        private string fragmentShaderString=@"uniform sampler2D base;
uniform sampler2D bump;
uniform float  h;

void main(void)
{
 ;

   float x = 2.0+((0.9+sin(h*0.3)*1.0)/length(gl_TexCoord[0].xy))-sin(h*0.2);
   float y = atan(gl_TexCoord[0].y,gl_TexCoord[0].x)*4.0/3.14;
   vec2 xx = vec2(x+0.1*sin(y*3.14+h) ,y+x*sin(h*0.1)*1.0);
   vec4 d = texture2D(bump, vec2(x+h,y+h*0.15+xx.x));
   x += d.x*0.1;
  vec4 dx = 0.5+0.5*(d - texture2D(bump, vec2(x+h,y+h*0.15+xx.x)));
    
   gl_FragColor = length(gl_TexCoord[0].xy)*dx*texture2D(base, vec2(x,y+h*0.1+xx.x))+d*0.05+0.2*dx;
}
";

    	private Shader shader;
    	private Texture b4se;
    	private Texture bump;
    	
    
        private Parser m_x=new Parser("s(t*2)-1");

        [Parameter]
        public Texture B4se{
            get { return b4se; }
            set { b4se = value; }
        }

        [Parameter]
        public Texture Bump{
            get { return bump; }
            set { bump = value; }
        }
        public override void Initialize() {
            shader = ShaderManager.LoadShaderByString("TunnelPixelShaded",
                                                      ShaderManager.VertexShaderScreenAlignedQuad, fragmentShaderString);
            
        }
        
        [Parameter]
        [DefaultValue(typeof(Parser), "s(t*2)-1")]
        public Parser x2{
            get { return m_x; }
            set { m_x = value; }
        }

        public override object Draw()
        {
            GL.PushMatrix();
    		 GL.LoadIdentity();

            console.TraceInformation("asfgasdf");

            shader.Bind();
            // The sampler units match the Bind calls below: base reads unit 0 and bump reads unit
            // 1.
            shader.SetUniform("h", m_x.Get(Timer));
            shader.SetUniform("base", 0);
            shader.SetUniform("bump", 1);

            b4se.Bind(0);
            bump.Bind(1);

			// This colour carries alpha 0.9 into the blend set by setBlend, with depth testing
			// turned off so the quad is not hidden by earlier geometry.
			GL.Color4(1.0,1.0,1.0,0.9);

            setBlend();
            GL.Disable(EnableCap.DepthTest);
                    
            GL.Begin(BeginMode.Quads);
            GL.TexCoord2( 0.0, 0.0 ); GL.Vertex2(-1.0, -1.0 );   
            GL.TexCoord2( 1, 0.0 ); GL.Vertex2( 1.0, -1.0 );            
            GL.TexCoord2( 1, 1 ); GL.Vertex2( 1.0,  1.0 );             
            GL.TexCoord2( 0.0, 1 ); GL.Vertex2(-1.0,  1.0 );
            GL.End();

            GL.PopMatrix();
            Shader.UnBind();
            return 0;           // nothing to display
            
    
        }
    }

}
