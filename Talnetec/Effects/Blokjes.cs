/*
 * Draws a grid of textured blocks, each cut from its own cell of the texture and moved, sized and
 * rotated by per-block expressions. Update evaluates the expressions with time in variable 0, the
 * cell's y in variable 1 and its x in variable 2. It writes four corners of position and texture
 * coordinate per block into vertexData. Draw uploads those rows into the buffer created by
 * Initialize and renders them as quads in an orthographic view spanning -0.5 to 0.5. Draw reads
 * the grid size and vertex data from the latest Update.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;
using System.ComponentModel;


namespace Talnetec.Effects
{

	public class Blokjes : Effect
	{
       
        [Description("# of horizontal blocks")]
        [DefaultValue(typeof(Parser), "10")]
        [Parameter]
		public Parser
			width {
				get { return m_width; }
				set { m_width = value; }
			}

        [Parameter]
        [DefaultValue(typeof(Parser), "10")]
        [Description("# of vertical blocks")]        
		public Parser
			height {
				get { return m_height; }
				set { m_height = value; }
			}

        [DefaultValue(typeof(Parser), "0.0")]
        [Parameter]
        [Description("x ofs per block")]        
        public Parser
			center_x {
				get { return m_center_x; }
				set { m_center_x = value; }
			}

        [Description("y ofs per block")]
        [Parameter]
        [DefaultValue(typeof(Parser), "0.0")]
        public Parser
			center_y {
				get { return m_center_y; }
				set { m_center_y = value; }
			}

        [Parameter]
        [Description("z ofs per block")]
        [DefaultValue(typeof(Parser), "0.0")]
        public Parser
			center_z {
				get { return m_center_z; }
				set { m_center_z = value; }
			}

        [Parameter]
        [DefaultValue(typeof(Parser), "t")]
        [Description("angle of the blocks")] 
		public Parser
			angle {
				get { return m_angle; }
				set { m_angle = value; }
			}

        [Parameter]
        [DefaultValue(typeof(Parser), "t")]
        [Description("spacing between thte blocks")]         
		public Parser
			spacing {
				get { return m_spacing; }
				set { m_spacing = value; }
			}

        [Description("texture object")]
        [Parameter]
		public Texture
			texture {
				get { return m_texture; }
				set { m_texture = value; }
			}

		
		public Parser m_width = new Parser("10");
		public Parser m_height = new Parser("10");
		public Parser
			m_center_x = new Parser("0.0");
		public Parser
			m_center_y = new Parser("0.0");
		public Parser
			m_center_z = new Parser("0.0");
		public Parser m_angle = new Parser("t");		
		public Parser m_spacing = new Parser("t");
		public Texture m_texture;
        /// <summary>
        /// Buffer name from initArrayBuffer; Draw binds it and overwrites its start each frame.
        /// </summary>
        int vertexBuffer; 
        /// <summary>
        /// Upper limit on blocks: Update stops writing and Draw stops counting at this many.
        /// </summary>
        static readonly int MAX_FACETTEN = 1000;
        /// <summary>
        /// Bytes per vertex: two position floats followed by two texture-coordinate floats.
        /// </summary>
        static readonly int strideInBytes = 16; 
		/// <summary>
		/// One row per block: four corners of x, y, u, v, counter-clockwise from the lower left.
		/// </summary>
		private float[,] vertexData = new float[MAX_FACETTEN, 16];
		float[,] precalc=new float[5,10000];
        float cols, rows;
				
		/// <summary>
		/// Allocates the buffer at full size, 1000 rows of 16 floats or 64000 bytes, so that Draw
		/// only needs BufferSubData; the buffer is unbound afterwards.
		/// </summary>
		private void initArrayBuffer()
		{
			GL.GenBuffers(1, out vertexBuffer);
			GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
			GL.BufferData<float>(BufferTarget.ArrayBuffer,
				               (IntPtr)(vertexData.Length * sizeof(float)),
				               vertexData,
				               BufferUsageHint.DynamicDraw);
			GL.BindBuffer(BufferTarget.ArrayBuffer, 0); 
		}
		
		public override void Initialize()
		{
           initArrayBuffer();
		}

        public override object Update()
        {
			// Variable 0 of every expression is the time. The width and height expressions see
			// only this variable, because they are evaluated before the loops set variables 1 and
			// 2.
			m_width.SetVar(0,Timer);
			m_height.SetVar(0,Timer);
			m_angle.SetVar(0,Timer);
			m_spacing.SetVar(0,Timer);
			m_center_x.SetVar(0,Timer);
			m_center_y.SetVar(0,Timer);
			m_center_z.SetVar(0,Timer);
			
			cols=m_width.Get(Timer);
			rows=m_height.Get(Timer);
			
			float spind=m_spacing.Get(Timer);
			
			// Cell size inside the -0.5 to 0.5 square; for example, width 10 gives w 0.1, with
			// columns starting at -0.5. A width of 0 makes Draw's count cols*rows 0, so nothing is
			// drawn.
			float w=1.0f/cols;
			float h=1.0f/rows;
			
			int facet=0;
			 // Rows and columns advance in float steps up to 0.5, and both loops stop once
			 // MAX_FACETTEN blocks are written.
			 for (float y=-0.5f; y<0.5 && facet<MAX_FACETTEN; y+=h) {
				 
				 m_center_x.SetVar(1,y);
				 m_center_y.SetVar(1,y);
				 m_center_z.SetVar(1,y);
				 m_spacing.SetVar(1,y);				 
				 m_angle.SetVar(1,y);
				 
				for (float x=-0.5f; x<0.5 && facet<MAX_FACETTEN; x+=w) {
					m_center_x.SetVar(2,x);
					m_center_y.SetVar(2,x);
					m_center_z.SetVar(2,x);
				 m_spacing.SetVar(2,x);				 
				 m_angle.SetVar(2,x);
				 
				 // dw and dh are half-extents from the block's centre, so spacing 0.5 makes a
				 // block exactly fill its cell and smaller values leave gaps. The default
				 // expression t makes this grow with time.
				 float dw=w*m_spacing.Get(Timer);
				 float dh=h*m_spacing.Get(Timer);
				 
				 // Cell centre plus the per-block offset; for example, with width 10 and offset 0,
				 // the first cell is centred at x -0.45.
				 float cx = (float)x+m_center_x.Get(Timer)+(float)w*0.5f;
				 float cy = (float)y+m_center_y.Get(Timer)+(float)h*0.5f;
				 float cz = m_center_z.Get(Timer);


				Vector4 c = new Vector4(cx,cy,0.0f,1.0f);
				// Rotation about the screen axis by the angle expression; OpenTK takes this angle
				// in radians.
				Quaternion q = Quaternion.FromAxisAngle(Vector3.UnitZ,m_angle.Get(Timer));
		        // Only X and Y of each rotated corner are kept. The texture coordinates are the
		        // unrotated cell corners shifted into 0 to 1, so each block shows its own cell of
		        // the texture; the first cell of a 10-wide grid maps u from 0 to 0.1.
		        vertexData[facet, 0]=(c+Vector4.Transform(new Vector4(-dw, -dh,  0.0f,1.0f),q)).X;
		        vertexData[facet, 1]=(c+Vector4.Transform(new Vector4(-dw, -dh,  0.0f,1.0f),q)).Y;
		        vertexData[facet, 2]=x+0.5f;
		        vertexData[facet, 3]=y+0.5f;
               
                vertexData[facet, 4]=(c+Vector4.Transform(new Vector4(dw, -dh,  0.0f,1.0f),q)).X;
		        vertexData[facet, 5]=(c+Vector4.Transform(new Vector4(dw, -dh,  0.0f,1.0f),q)).Y;
		        vertexData[facet, 6]=x+w+0.5f;
            	vertexData[facet, 7]=y+0.5f;
             	      
                vertexData[facet, 8]=(c+Vector4.Transform(new Vector4(dw, dh,  0.0f,1.0f),q)).X;
		        vertexData[facet, 9]=(c+Vector4.Transform(new Vector4(dw, dh,  0.0f,1.0f),q)).Y;
		        vertexData[facet, 10]=x+w+0.5f;
            	vertexData[facet, 11]=y+h+0.5f;
             
		        vertexData[facet, 12]=(c+Vector4.Transform(new Vector4(-dw, dh,  0.0f,1.0f),q)).X;
		        vertexData[facet, 13]=(c+Vector4.Transform(new Vector4(-dw, dh,  0.0f,1.0f),q)).Y;
		        vertexData[facet, 14]=x+0.5f;
            	vertexData[facet, 15]=y+h+0.5f;

            	facet++;
					}
				 }

            return base.Update();
        }
		 /// <summary>
		 /// Renders the blocks from the latest Update in an orthographic view whose -0.5 to 0.5
		 /// range matches the grid coordinates.
		 /// </summary>
		 public override object Draw()
		 { 
		 	setBlend();
			GL.MatrixMode(MatrixMode.Projection);
			GL.PushMatrix();
			GL.LoadIdentity();

			GL.MatrixMode(MatrixMode.Modelview);
			GL.PushMatrix();
			GL.LoadIdentity();

			GL.Ortho(-0.5f, 0.5f, -0.5f, 0.5f, 100f, -100f);

			m_texture.Bind();
			
		
			GL.Enable(EnableCap.Texture2D);
		
			GL.Color4(1.0,1.0,1.0,1.0);

		
			// Block count from the current grid size, capped at the rows vertexData holds; for
			// example, 10 by 10 gives 100.
			int cnt=Math.Min((int)(cols*rows), MAX_FACETTEN);

			// With the buffer bound, the pointer arguments are byte offsets into it: position at 0
			// and texture coordinates at 8, both stepping 16 bytes per vertex.
			GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
			GL.VertexPointer(2, VertexPointerType.Float,strideInBytes, 0);
			GL.TexCoordPointer(2, TexCoordPointerType.Float,strideInBytes, 8);				

				// Uploads cnt times 16 times 4 bytes from the start of vertexData, which is 64
				// bytes, one 16-float row, per block.
				GL.BufferSubData<float>(BufferTarget.ArrayBuffer, (IntPtr)(0),
				                  (IntPtr)(cnt * strideInBytes * sizeof(float)),
				                  vertexData);

   			GL.EnableClientState(ArrayCap.VertexArray);
   			GL.EnableClientState(ArrayCap.TextureCoordArray);
			 // Four vertices per block.
			 GL.DrawArrays(BeginMode.Quads,0,cnt*4);
   			GL.DisableClientState(ArrayCap.VertexArray);
   			GL.DisableClientState(ArrayCap.TextureCoordArray);
			
   			GL.MatrixMode(MatrixMode.Projection);
   			GL.PopMatrix();
   			GL.MatrixMode(MatrixMode.Modelview);
   			GL.PopMatrix();
			return 0;
		 }
	}
}
