/*
 * Draws one textured, blended quad per Draw call, with size, position, rotation, texture window
 * and opacity each given by a Parser expression. Before drawing, each expression receives the
 * current timer as variable 0, so the values can change over time. Depth testing is turned off,
 * the type string selects the blend mode, and the caller's matrix is restored afterwards.
 */
using Talnetec.Core;
using Talnetec.Core.Log;

using OpenTK.Graphics; 

namespace Talnetec.Effects
{
	public class Layer : Effect
	{
		private Logger console = Logger.GetLogger("mesh");
		
		private Parser m_width   = Parser1;
		private Parser m_height  = Parser1;
		private Parser m_x       = Parser0;
		private Parser m_y       = Parser0;
		private Parser m_u       = Parser0;
		private Parser m_v       = Parser0;
		private Parser m_rotateX = Parser0;
		private Parser m_rotateY = Parser0;
		private Parser m_rotateZ = Parser0;
		private Parser m_uScale  = Parser1;
		private Parser m_vScale  = Parser1;
		private string m_type    = "blend";
		private Parser m_alpha   = new Parser("0.9");
		
		public Texture m_texture = null;		
		private float m_timer = 0;

		[ Parameter ]
		public Parser width { 
			get { return m_width;   } 
			set { m_width   = value; }
		}
		
		[ Parameter ]
		public Parser height { 
			get { return m_height;   } 
			set { m_height   = value; }
		}
		
		[ Parameter ]
		public Parser x { 
			get { return m_x;   } 
			set { m_x   = value; }
		}
		
		[ Parameter ]
		public Parser y { 
			get { return m_y;   } 
			set { m_y   = value; }
		}
		
		[ Parameter ]
		public Parser u { 
			get { return m_u;   } 
			set { m_u   = value; }
		}
		
		[ Parameter ]
		public Parser v { 
			get { return m_v;   } 
			set { m_v   = value; }
		}
		
		[ Parameter ]
		public Parser rotateX { 
			get { return m_rotateX;   } 
			set { m_rotateX   = value; }
		}
		
		[ Parameter ]
		public Parser rotateY { 
			get { return m_rotateY;   } 
			set { m_rotateY   = value; }
		}
		
		[ Parameter ]
		public Parser rotateZ { 
			get { return m_rotateZ;   } 
			set { m_rotateZ   = value; }
		}
		
		[ Parameter ]
		public Parser uScale { 
			get { return m_uScale;   } 
			set { m_uScale   = value; }
		}
		
		[ Parameter ]
		public Parser vScale { 
			get { return m_vScale;   } 
			set { m_vScale   = value; }
		}
		
		[ Parameter ]
		public string type { 
			get { return m_type;   } 
			set { m_type   = value; }
		}

		[ Parameter ]
		public Parser alpha { 
			get { return m_alpha;   } 
			set { m_alpha   = value; }
		}
		
		[ Parameter ]
		public Texture texture { 
			get { return m_texture;   } 
			set { m_texture   = value; }
		}
					
		/// <summary>
		/// Read only at the start of Draw, so it must be set before each call for the expressions
		/// to see the new value.
		/// </summary>
		public float timer { 
			get { return m_timer;   } 
			set { m_timer   = value; } 
		}
		 
		public override object Draw()
		{
			// All twelve expressions get the same timer value, so every parameter is evaluated
			// against one moment in time.
			m_width.SetVar(0,m_timer);
			m_height.SetVar(0,m_timer);
			m_x.SetVar(0,m_timer);
			m_y.SetVar(0,m_timer);
			m_u.SetVar(0,m_timer);
			m_v.SetVar(0,m_timer);
			m_uScale.SetVar(0,m_timer);
			m_vScale.SetVar(0,m_timer);
			m_alpha.SetVar(0,m_timer);
			m_rotateX.SetVar(0,m_timer);
			m_rotateY.SetVar(0,m_timer);
			m_rotateZ.SetVar(0,m_timer);
			
			// LoadIdentity discards the caller's modelview transform, and PopMatrix later restores
			// it. Fixed-function GL applies the last call first, so each corner is translated by
			// (x, y), then rotated about Z, Y and X, then scaled by width and height.
			GL.PushMatrix();
			GL.LoadIdentity();
			GL.Scale ( m_width.Calculate(),  m_height.Calculate(), 1.0f);
			
			GL.Rotate ( m_rotateX.Calculate(),  1.0f,0.0f,0.0f);	
			GL.Rotate ( m_rotateY.Calculate(),  0.0f,1.0f,0.0f);	
			GL.Rotate ( m_rotateZ.Calculate(),  0.0f,0.0f,1.0f);	
			
			GL.Translate ( m_x.Calculate(),  m_y.Calculate(), 0.0f);
			
			GL.Enable ( EnableCap.Blend );
			GL.Disable ( EnableCap.DepthTest);
			
			Texture.BlendMode( m_type );
			
			// A null alpha falls back to a fixed opacity of 0.9.
			if(m_alpha != null){
				GL.Color4(1.0f, 1.0f, 1.0f, m_alpha.Calculate());
			}else{
				GL.Color4(1.0, 1.0, 1.0, 0.9);
			}
			
			double u       = m_u.Calculate();
			double v       = m_v.Calculate();
			double uScale  = m_uScale.Calculate();
			double vScale  = m_vScale.Calculate();
			
			m_texture.Bind( 0 );
			GL.Enable ( EnableCap.Texture2D );		
			GL.Begin( BeginMode.Quads );
				// Corners run from -1 to 1. For example, u = 0.5 and uScale = 2 map the left edge
				// to 0.5 and the right edge to 2.5.
				GL.TexCoord2 ( u ,        vScale + v ); GL.Vertex2( -1, 1 );
				GL.TexCoord2 ( uScale + u,  vScale + v ); GL.Vertex2(  1, 1 );
				GL.TexCoord2 ( uScale + u,  v ); GL.Vertex2(  1, -1 );
				GL.TexCoord2 ( u ,  v ); GL.Vertex2( -1, -1 );
			GL.End();

			GL.PopMatrix();
			
			// Always returns 0.
			return 0;
		}
		
	
	}
}
