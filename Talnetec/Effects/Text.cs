/*
 * Draws a text string as a textured quad. The text and font live in a TextureText created when the
 * effect is constructed. Each Draw evaluates the time-driven Parser and ParserVector2 parameters
 * against Timer to place, rotate, scale, tint and crop that quad. The modelview matrix is pushed
 * and reset before drawing and popped afterwards, so the caller's transform is left as it was.
 */
using Talnetec.Core;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core.Wot;
using System.ComponentModel;

namespace Talnetec.Effects
{
    public class Text : Effect
    {
       
        /// <summary>
        /// Size scales a quad spanning -1..1, so the default "1;1" gives a quad two units wide and
        /// tall in the current projection.
        /// </summary>
        private ParserVector2 size=new ParserVector2("1;1");
        private ParserVector2 pos=new ParserVector2("0;0");
        private ParserVector2 uv=new ParserVector2("0;0");
        private ParserVector2 uvSize=new ParserVector2("1;1");

        private Parser m_rotateX = new Parser("0");
        private Parser m_rotateY = new Parser("0");
        private Parser m_rotateZ = new Parser("0");

        private Parser m_alpha = new Parser("1");
  
        private TextureText m_texture=null;
        private Color m_color=Color.White;


        public Text()
            : base()
        {
           // The texture exists from construction onward, so TheText and Font can be set before
           // Initialize or Draw; it starts with a placeholder string.
           m_texture=TextureManager.NewTextureText("no text");
        }
   
        [DefaultValue(typeof(Color), "White")]
        [Description("Format: \"237, 80, 237, 255\" or system defined name.")]
        [Parameter]
        public System.Drawing.Color Color{
            get { return m_color; }
            set { m_color = value; }
        }
        [Parameter]
        [DefaultValue(typeof(ParserVector2),"1;1")]
        public  ParserVector2 Size{
            get { return size; }
            set { size = value; }
        }

        [DefaultValue(typeof(ParserVector2), "0;0")]
        [Parameter]
        public ParserVector2 Pos{
            get { return pos; }
            set { pos = value; }
        }  
            
        [DefaultValue(typeof(ParserVector2), "0;0")]
        [Parameter]
        public ParserVector2 UV {
            get { return uv; }
            set { uv = value; }
        }

        [Parameter]
        [DefaultValue(typeof(Parser), "0")]
        public Parser rotateX {
            get { return m_rotateX; }
            set { m_rotateX = value; }
        }

        [Parameter]
        [DefaultValue(typeof(Parser), "0")]
        public Parser rotateY {
            get { return m_rotateY; }
            set { m_rotateY = value; }
        }

        [DefaultValue(typeof(Parser), "0")]
        [Parameter]
        public Parser rotateZ {
            get { return m_rotateZ; }
            set { m_rotateZ = value; }
        }

        [Parameter]
        [DefaultValue(typeof(ParserVector2), "1;1")]
        public  ParserVector2 UVSize{
            get { return uvSize; }
            set { uvSize = value; }
        }

         [DefaultValue(typeof(Parser), "1")]
        [Description("Overrides the alpha from Color property")]
        [Parameter]
        public Parser alpha {
            get { return m_alpha; }
            set { m_alpha = value; }
        }     

            [Parameter]
           [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string TheText {
           get {return m_texture.Text;}
            set {m_texture.Text=value;}
        }

        [Parameter]
        public System.Drawing.Font Font {
            get { return m_texture.Font; }
            set { m_texture.Font=value;}
        }	

        public override void Initialize() { }
        
        public override object Draw()
        {
        	// Each of these parsers gets Timer stored as its variable 0 before it is read below,
        	// while pos, size and the UV vectors are read with Get alone.
        	m_alpha.SetVar(0, Timer);
                        

            m_rotateX.SetVar(0,Timer);
            m_rotateY.SetVar(0,Timer);
            m_rotateZ.SetVar(0,Timer);
            


            GL.PushMatrix();
            // reset modelview stack
            GL.LoadIdentity();
            // OpenGL applies these to the vertices in reverse order: the quad is scaled first,
            // then rotated about Z, Y and X, and finally moved to pos.
            GL.Translate(pos.Get(Timer).X,pos.Get(Timer).Y,0);
            GL.Rotate(m_rotateX.Get(Timer),1,0,0);
            GL.Rotate(m_rotateY.Get(Timer),0,1,0);
            GL.Rotate(m_rotateZ.Get(Timer),0,0,1);
            GL.Scale(size.Get(Timer).X,size.Get(Timer).Y,1);
     		 
     	    setBlend();
            GL.Disable(EnableCap.DepthTest);
                      
            // m_alpha starts non-null, so the alpha parser normally replaces the Color's own
            // alpha, and Color.A is used only if alpha was set to null. For example Color
            // 237,80,237 becomes about 0.93, 0.31, 0.93.
            if (m_alpha != null) {
                GL.Color4(Color.R/255.0f ,Color.G/255.0f,Color.B/255.0f ,m_alpha.Get(Timer));
            } else {
                GL.Color4(Color.R/255.0f ,Color.G/255.0f,Color.B/255.0f ,Color.A/255.0f);
            }

            // UV is the lower-left texture coordinate and UVSize its extent. With UV 0;0 and
            // UVSize 1;1 the whole text texture covers the quad, while UVSize 0.5;1 shows only its
            // left half.
            double u=UV.Get(Timer).X;
            double v=UV.Get(Timer).Y;
            double us=uvSize.Get(Timer).X;
            double vs=uvSize.Get(Timer).Y;

         m_texture.Bind(0);
         GL.Enable(EnableCap.Texture2D);
         GL.Begin(BeginMode.Quads);
            // Vertices run from top-left clockwise, with texture coordinate v+vs on the top edge
            // and v on the bottom edge.
            GL.TexCoord2(u,vs+v);   GL.Vertex2(-1,1);
            GL.TexCoord2(us+u,vs+v); GL.Vertex2(1,1);   
            GL.TexCoord2(us+u,v);   GL.Vertex2(1,-1);
            GL.TexCoord2(u,v);   GL.Vertex2(-1,-1);
        
            GL.End();

            GL.PopMatrix();
            return 0;           // nothing to display
           
        }
    }
 }
