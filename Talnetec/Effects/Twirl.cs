/*
 * Renders a full-screen twirl: a fragment shader rotates each texture lookup around a centre point
 * by an angle that grows as the point nears that centre. Initialize must run before Draw because
 * it compiles the shader. Draw evaluates six time-driven parameters against Timer, uploads them as
 * uniforms and draws a screen-covering quad. It uses identity projection and modelview matrices
 * and restores both afterwards.
 */
using System.ComponentModel;
using Talnetec.Core;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Effects
{
	public class Twirl:Effect{
	private Texture texture;
    private Shader shader;

    
    /// <summary>
    /// The offset from the centre is rotated by angle divided by its distance, then multiplied by
    /// zoom, so points near the centre turn most. With angle 0 and zoom 1, s is 0 and c is 1, so tc
    /// equals (u,v) and the image is unchanged.
    /// </summary>
    static string fragmentShaderProg=@"
			uniform sampler2D Texture0;
			uniform float posx;
			uniform float posy;
  		    uniform float zoom;
  		    uniform float angle;
  		    uniform float centerx;
  		    uniform float centery;

			void main(void)
			{
			   float u = posx+gl_TexCoord[0].x;
			   float v = posy+gl_TexCoord[0].y;

			   float dist = 1.0/length(vec2(centerx,centery)-vec2(u,v));
			   float s = sin(dist*angle)*zoom;
			   float c = cos(dist*angle)*zoom;
			   vec2 tc = vec2(centerx + (u - centerx) * c + (v - centery) * s,
							  centery + (v - centery) * c - (u - centerx) * s);
			   
			   gl_FragColor = texture2D(Texture0, tc);
			}
				";
   	
	[Parameter][Description("Hoek in microëenheden.")]
		[DefaultValue(typeof(Parser),"t*60")]
		public Parser Angle {
            get { return angle; }
            set { angle = value; }
        }
		
		[DefaultValue(typeof(Parser),"0.5")][Description("Het midden horizontaal.")][Parameter]
			public Parser Centerx {
			            get { return centerx; }
			            set { centerx = value; }
			        }
			[Parameter][Description("Het midden vertical.")][DefaultValue(typeof(Parser),"0.5")]
			public Parser Centery {
			            get { return centery; }
			            set { centery = value; }
			        }
		        
		[DefaultValue(typeof(Parser),"0")][Description("Plek")][Parameter]
			public Parser Posx {
			            get { return posx; }
			            set { posx = value; }
			        }
						[DefaultValue(typeof(Parser),"0")][Description("Plek")][Parameter]
			public Parser Posy {
			            get { return posy; }
			            set { posy = value; }
			        }
			        
						   
			[Description("Vergroot")][Parameter][DefaultValue(typeof(Parser),"1.0")]
			public Parser Zoom {
			            get { return zoom; }
			            set { zoom = value; }
			        }
			        
		/// <summary>
		/// These fields back the properties above; the default angle t*60 makes the twirl wind up
		/// as time passes.
		/// </summary>
		private Parser angle=new Parser("t*60");
		private Parser centerx=new Parser("0.5");
		private Parser centery=new Parser("0.5");
		private Parser posx=new Parser("0");
		private Parser posy=new Parser("0");
		private Parser zoom=new Parser("1.0");
		
				[Description("Plaatje")][Parameter]
			public Texture Texture {
			            get { return texture; }
			            set { texture = value; }
			        }
			        
	 public override void Initialize() {
            shader = ShaderManager.LoadShaderByString("Twirl",
                                                      ShaderManager.VertexShaderScreenAlignedQuad, fragmentShaderProg);

        }
	 public override object Draw()
        {
        	setBlend();
            // Both matrices are reset to identity so the -1..1 quad covers the viewport regardless
            // of any camera set earlier.
            GL.MatrixMode(MatrixMode.Projection);
            GL.PushMatrix();
            GL.LoadIdentity();
          	GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.LoadIdentity();
		 		 		        
		        
		        
			// Each parser gets Timer as its variable 0 before it is read for its uniform.
			posx.SetVar(0, Timer);
     		posy.SetVar(0, Timer);
     		centerx.SetVar(0, Timer);
            centery.SetVar(0, Timer);
            zoom.SetVar(0, Timer);
            angle.SetVar(0, Timer);

            shader.Bind();
            shader.SetUniform("angle", angle.Get(Timer));
            shader.SetUniform("centerx", centerx.Get(Timer));
            shader.SetUniform("centery", centery.Get(Timer));
            shader.SetUniform("posx", posx.Get(Timer));
            shader.SetUniform("posy", posy.Get(Timer));
            shader.SetUniform("zoom", zoom.Get(Timer));
            // The sampler is set to unit 0 to match texture.Bind(0). Texture has no default, so it
            // has to be assigned before Draw.
            shader.SetUniform("Texture0", 0);
            texture.Bind(0);
            
            GL.Begin(BeginMode.Quads);

            GL.Vertex2(-1.0, -1.0);
            GL.Vertex2(1.0, -1.0);
            GL.Vertex2(1.0, 1.0);
            GL.Vertex2(-1.0, 1.0);

            GL.End();
            
             Shader.UnBind();
            
            // The matrices are popped in the same modes they were pushed in, leaving Modelview as
            // the current mode.
            GL.MatrixMode(MatrixMode.Projection);
            GL.PopMatrix();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PopMatrix();
            
			return 0;
        }
	}
}
