/*
 * Renders a textured, deforming sphere. The constructor builds a unit tetrahedron and subdivides
 * it three times, pushing every midpoint back onto the unit sphere. Draw then scales each vertex
 * by a value from the amplitude expression and emits immediate-mode OpenGL triangles. The
 * expression reads variable 0 as the timer and variables 1 and 2 as a vertex's x and y, so the
 * shape changes with both position and time. Geometry lives in two ArrayLists shared by subdiv and
 * Draw: vertices holds Vertex structs and facelist holds boxed int indices, three per triangle.
 */
using System;
using System.Collections;
using OpenTK.Graphics;
using Talnetec.Core;

namespace Talnetec.Effects
{
	public class Blob : Effect
	{
		[Parameter( Description="interne tijdseenheid" )]
		public float timer;

		[Parameter( Description="iets met de amplitude" )]
		public Parser amplitude;

		[Parameter( Description="texture object" )]
		public Core.Texture texture;

		/// <summary>
		/// Position on the unit sphere plus a texture coordinate. It is boxed when stored in an
		/// ArrayList, so each read needs a cast and yields a copy.
		/// </summary>
		public struct Vertex
		{
			public float x, y, z;
			public float u, v;
		};
		
		ArrayList vertices;
		ArrayList facelist;
		/// <summary>
		/// Animation phase, raised by 0.1 on every Draw; it drives the rotation angles and is
		/// passed as the third argument to radius.
		/// </summary>
		float s = 0.0f;

		public Blob() : base()
		{
			vertices = new ArrayList();
			facelist = new ArrayList();

			// Each corner is divided by its own length so all four lie on the unit sphere, e.g.
			// (10,-10,-10) has length sqrt(300) and (0,0,10) has length 10.
			float r = 0.0f;
			r = (float)System.Math.Sqrt ( 300.0f );

			Blob.Vertex  set;
			set.x = 10.0f / r; set.y = -10.0f / r; set.z = -10.0f / r;
			set.u = 0.0f;
			set.v = 0.0f;
			vertices.Add ( set );

			r = (float)System.Math.Sqrt ( 100.0f );

			set.x =  0.0f; set.y =  0.0f; set.z =  10.0f /  r;
			set.u = 1.0f;
			set.v = 1.0f;
			vertices.Add ( set );

			r = (float)System.Math.Sqrt ( 300.0f );

			set.x =  10.0f / r; set.y =  10.0f / r; set.z = -10.0f / r;
			set.u = 0.0f;
			set.v = 1.0f;
			vertices.Add ( set );

			r = (float)System.Math.Sqrt ( 200.0f );

			set.x = -10.0f / r; set.y =  0.0f; set.z = -10.0f / r;
			set.u = 1.0f;
			set.v = 0.0f;
			vertices.Add ( set );
	

			// Four triangles of three indices each, closing the tetrahedron.
			facelist.Add ( 1 );
			facelist.Add ( 0 );
			facelist.Add ( 2 );
			facelist.Add ( 0 );
			facelist.Add ( 1 );
			facelist.Add ( 3 );
			facelist.Add ( 2 );
			facelist.Add ( 0 );
			facelist.Add ( 3 );
			facelist.Add ( 1 );
			facelist.Add ( 2 );
			facelist.Add ( 3 );

			// Each pass quadruples the triangles, 4 to 16, 64, then 256. Midpoints are not shared
			// between neighbouring faces, so each face adds three vertices: 4 becomes 16, 64, then
			// 256 vertices.
			subdiv();
			subdiv();
			subdiv();

		}

		public override void Initialize()
		{
		}
		
		public void Deinitialize()
		{
		}

		private void subdiv ( )
		{
			ArrayList newlist = new ArrayList();
		
			// n mirrors vertices.Count, so ja, jb and jc equal the index each midpoint receives
			// from the Add that follows it.
			int n = vertices.Count;

			for ( int c = 0; c < (facelist.Count / 3); c++ )
			{
				int ia = (int)facelist[ c * 3 ];
				int ib = (int)facelist[ c * 3 + 1 ];
				int ic = (int)facelist[ c * 3 + 2 ];

				int ja,jb,jc;

				Blob.Vertex set;

				set.x = (((Blob.Vertex)vertices[ia]).x + ((Blob.Vertex)vertices[ib]).x) / 2.0f;
				set.y = (((Blob.Vertex)vertices[ia]).y + ((Blob.Vertex)vertices[ib]).y) / 2.0f;
				set.z = (((Blob.Vertex)vertices[ia]).z + ((Blob.Vertex)vertices[ib]).z) / 2.0f;
			
				float k;
				// Dividing by k projects the edge midpoint out onto the unit sphere; the texture
				// coordinates are averaged linearly without any projection.
				k = (float)System.Math.Sqrt ( (double)( set.x*set.x + set.y*set.y + set.z*set.z ) );

				ja = n++;
				set.x = set.x / k;
				set.y = set.y / k;
				set.z = set.z / k;
				set.u = (((Blob.Vertex)vertices[ia]).u + ((Blob.Vertex)vertices[ib]).u) / 2.0f;
				set.v = (((Blob.Vertex)vertices[ia]).v + ((Blob.Vertex)vertices[ib]).v) / 2.0f;
				vertices.Add (set);

				set.x = (((Blob.Vertex)vertices[ib]).x + ((Blob.Vertex)vertices[ic]).x) / 2.0f;
				set.y = (((Blob.Vertex)vertices[ib]).y + ((Blob.Vertex)vertices[ic]).y) / 2.0f;
				set.z = (((Blob.Vertex)vertices[ib]).z + ((Blob.Vertex)vertices[ic]).z) / 2.0f;
			
				k = (float)System.Math.Sqrt ( (double)( set.x*set.x + set.y*set.y + set.z*set.z ) );

				jb = n++;
				set.x = set.x / k;
				set.y = set.y / k;
				set.z = set.z / k;
				set.u = (((Blob.Vertex)vertices[ib]).u + ((Blob.Vertex)vertices[ic]).u) / 2.0f;
				set.v = (((Blob.Vertex)vertices[ib]).v + ((Blob.Vertex)vertices[ic]).v) / 2.0f;
				vertices.Add (set);

				set.x = (((Blob.Vertex)vertices[ia]).x + ((Blob.Vertex)vertices[ic]).x) / 2.0f;
				set.y = (((Blob.Vertex)vertices[ia]).y + ((Blob.Vertex)vertices[ic]).y) / 2.0f;
				set.z = (((Blob.Vertex)vertices[ia]).z + ((Blob.Vertex)vertices[ic]).z) / 2.0f;
			
				k = (float)System.Math.Sqrt ( (double)( set.x*set.x + set.y*set.y + set.z*set.z ) );

				jc = n++;
				set.x = set.x / k;
				set.y = set.y / k;
				set.z = set.z / k;
				set.u = (((Blob.Vertex)vertices[ic]).u + ((Blob.Vertex)vertices[ia]).u) / 2.0f;
				set.v = (((Blob.Vertex)vertices[ic]).v + ((Blob.Vertex)vertices[ia]).v) / 2.0f;
				vertices.Add (set);

				// Three corner triangles, one per original vertex, plus the centre triangle of
				// midpoints, all kept in the parent's index order.
				newlist.Add ( ia );
				newlist.Add ( ja );
				newlist.Add ( jc );

				newlist.Add ( ja );
				newlist.Add ( ib );
				newlist.Add ( jb );

				newlist.Add ( jc );
				newlist.Add ( jb );
				newlist.Add ( ic );

				newlist.Add ( jb );
				newlist.Add ( jc );
				newlist.Add ( ja );
			}

			// facelist is replaced only after the loop, so the loop bound stays the old face count
			// while it is still reading facelist.
			facelist.Clear();
			for ( int i=0; i<newlist.Count; i++ ) facelist.Add ( newlist[i] );

		}

		/// <summary>
		/// Only x and y reach the expression, as variables 1 and 2; z is ignored, and variable 0
		/// keeps whatever Draw last set.
		/// </summary>
		public float radius ( float x, float y, float z )
		{
			amplitude.SetVar ( 1, x );
			amplitude.SetVar ( 2, y );
			return amplitude.Calculate();
		}

		/// <summary>
		/// Builds a normal from forward differences with step d. Each axis gets the absolute change
		/// in radius added to its coordinate. The sum is normalized, and x and y are negated before
		/// GL.Normal3.
		/// </summary>
		public void radius_rw ( float x, float y, float z )
		{
			float d = 0.001f;
			
			float c, o;
			float nx, ny, nz;
			
			c = radius ( x, y, z );
			
			nx = x + System.Math.Abs(radius ( x-d, y, z )-c);
			ny = y + System.Math.Abs(radius ( x, y-d, z )-c);
			nz = z + System.Math.Abs(radius ( x, y, z-d )-c);
			
			o = (float)System.Math.Sqrt ( (double)( nx*nx + ny*ny + nz*nz ) );
			
			GL.Normal3 ( -nx/o, -ny/o, nz/o );
		}

		public override object Draw()
		{
			GL.PushMatrix();
			
			// At 0.1 per frame the rotations below turn 3, 1.3 and 2.6 degrees per frame about z,
			// y and x.
			s += 0.1f;
			amplitude.SetVar(0, timer );

			// Only depth is cleared, so colour already drawn this frame stays behind the blob.
			GL.Clear(ClearBufferMask.DepthBufferBit);

			GL.FrontFace (FrontFaceDirection.Cw);
			GL.Disable (EnableCap.CullFace);
			GL.Disable (EnableCap.Lighting);
			// Replaces the current matrix pushed above, so any caller transform is ignored here;
			// the final PopMatrix restores it.
			GL.LoadIdentity();

			// The sine term is multiplied by zero, so the offset is a constant -1 on z.
			GL.Translate ( 0, 0, System.Math.Sin ( s ) * 0.0f - 1.0f );

			GL.Rotate ( s*30, 0, 0, 1 );
			GL.Rotate ( s*13, 0, 1, 0 );
			GL.Rotate ( s*26, 1, 0, 0 );

			GL.Enable ( EnableCap.Texture2D );
			texture.Bind(0);
			GL.Enable ( EnableCap.Blend );
			// Alpha blending lets the texture's alpha channel make parts of the blob see-through.
			GL.BlendFunc (BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

			GL.PushMatrix();
			GL.Color4 (1,1,1,1);
			GL.Begin(BeginMode.Triangles);
			{
				for ( int i=0; i<(facelist.Count/3); i++ )
				{
					int na = (int)facelist[ i*3 ];
					int nb = (int)facelist[ i*3+1 ];
					int nc = (int)facelist[ i*3+2 ];
				
					float k;
					// Base vertices are unit length, so k becomes the drawn distance of this
					// corner from the centre.
					k = radius ( ((Blob.Vertex)vertices[na]).x, ((Blob.Vertex)vertices[na]).y, s );

					GL.TexCoord2 ( ((Blob.Vertex)vertices[na]).u, ((Blob.Vertex)vertices[na]).v );
					GL.Vertex3 ( 	((Blob.Vertex)vertices[na]).x * k,
							((Blob.Vertex)vertices[na]).y * k,
							((Blob.Vertex)vertices[na]).z * k );

					k = radius ( ((Blob.Vertex)vertices[nb]).x, ((Blob.Vertex)vertices[nb]).y, s );
					
					GL.TexCoord2 ( ((Blob.Vertex)vertices[nb]).u, ((Blob.Vertex)vertices[nb]).v );
					GL.Vertex3 ( 	((Blob.Vertex)vertices[nb]).x * k,
							((Blob.Vertex)vertices[nb]).y * k,
							((Blob.Vertex)vertices[nb]).z * k );

					k = radius ( ((Blob.Vertex)vertices[nc]).x, ((Blob.Vertex)vertices[nc]).y, s );
					
					GL.TexCoord2 ( ((Blob.Vertex)vertices[nc]).u, ((Blob.Vertex)vertices[nc]).v );
					GL.Vertex3 ( 	((Blob.Vertex)vertices[nc]).x * k,
							((Blob.Vertex)vertices[nc]).y * k,
							((Blob.Vertex)vertices[nc]).z * k );

				}
			}
			GL.End();
			GL.PopMatrix();
			
			// Texture-coordinate generation for S and T is switched off before the outer matrix is
			// popped.
			GL.Disable (EnableCap.TextureGenS);
			GL.Disable (EnableCap.TextureGenT);

			GL.PopMatrix();
			// Draw gives the caller no result object.
			return null;
		}


        	public override void Link(Core.Effect effect)
		{
		}
	}
}
