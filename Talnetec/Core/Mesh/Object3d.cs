/*
 * Scene types for the Tao renderer: an integer triple, the triangle face record, a mesh node, a
 * camera target and a light. Object3d keeps vertex, normal and texture-coordinate arrays indexed
 * by TriFace, compiles them into a display list, and renders itself, its debug lines and its
 * children inside one pushed matrix. Meshes and lights take their position from their last
 * PRSAnimation child when it has a position track, and otherwise from the static Position.
 * Light.doGL pushes its settings into a fixed-function GL light.
 */
using System;
using System.Collections.Generic;
using Talnetec.Core.Math3d;
using Tao.OpenGl;
using Talnetec.Video.Video;
using Talnetec.Core.Log;

namespace Talnetec.Core.Mesh
{
	public class Int3
	{
		public int X;
		public int Y;
		public int Z;		
		
		public Int3(int x, int y, int z) {
			X = x;
			Y = y;
			Z = z;
		}

		public override string ToString()
		{
			return "(" + X + ", " + Y + ", " + Z + ")";
		}
	}
	
	/// <summary>
	/// Vertex and Normal each hold three indices, one per corner, and they can differ, so a corner
	/// may pair a position with a separate normal. TexCoord is indexed as [channel, corner].
	/// </summary>
	public class TriFace
	{
		public int[] Vertex;	// Array for vertex indices
		public int[] Normal;	// Array for Normal indices
		public int MatID;		// The index into the list of materials
		public int[,] TexCoord;	// texCoord[channel][indices]
	}

	public class Object3d : SceneNode
	{
		public MaterialBase Material;
		
		private Logger console = Talnetec.Core.Log.Logger.GetLogger("ütd-mesh");
		public Vec3 Position, Scale;
		public Vec4 Rotation;

		public Vec3[] Vertices;
		public Vec3[] Normals;
		public Vec3[] Tangents;
		public List<Vec3>[] TexChannels;
		public TriFace[] Faces;

		public Object3d()
		{

		}

		public override string ToString()
		{
			string res = "";
			
			res += Name + " ";
			res += Position + " ";		
			res += Rotation + " ";
			res += Scale + " ";
			
			if (Parent != null) res += Parent.Name + " ";
			if (Material != null) res += Material.Name + " ";

			res += "vertices: " + Vertices.Length + " ";
			res += "normals: " + Normals.Length + " ";
			res += "Faces: " + Faces.Length + " ";
			res += "tex channels: " + TexChannels.Length + " ";
			foreach(List<Vec3> uvw in TexChannels) res += "uvw array: " + uvw.Count + " ";
			
			return res;
		}

        /// <summary>
        /// Skips meshes without texture channels. Each corner's tangent is the edge to the next
        /// corner divided by its change in U on channel 0, normalized, then written at the corner's
        /// normal index, so a shared normal keeps the last corner's value. Example: the edge
        /// (2,0,0) with U going from 0.25 to 0.75 gives (4,0,0), normalized to (1,0,0).
        /// </summary>
        public void CalculateTangents()
        {
            if (TexChannels.Length == 0) return;
            
            Console.WriteLine("Computing tangents for "+Name);

            Tangents = new Vec3[Normals.Length];

            foreach (TriFace f in Faces)
            {
                for (int i = 0; i < 3; i++)
                {
                    Vec3 N = Normals[f.Normal[i]];
                    Vec3 P = Vertices[f.Vertex[i]];

                    Vec3 N1 = Normals[f.Normal[(i + 1) % 3]];
                    Vec3 P1 = Vertices[f.Vertex[(i + 1) % 3]];

                    Vec3 N2 = Normals[f.Normal[(i + 2) % 3]];
                    Vec3 P2 = Vertices[f.Vertex[(i + 2) % 3]];


                    Vec3 T = P1 - P;
                    float A = TexChannels[0][f.TexCoord[0, (i + 1) % 3]].X - TexChannels[0][f.TexCoord[0, i]].X;
                    Vec3 Tn = new Vec3();
                    // A zero U difference becomes a tiny one, which gives a huge vector whose
                    // direction survives normalizing.
                    if (A == 0.0f) A += 0.00000000001f;
                    Tn = T / A;

                    Tn.Normalize();
                    Tangents[f.Normal[i]] = Tn;
                }
            }
        }

		/// <summary>
		/// Allocates one GL list per call. For every corner, the normal and each channel's
		/// coordinate are sent before the vertex, which takes the current attributes. Children
		/// compile into lists of their own.
		/// </summary>
		public override void CompileDisplayList()
		{
            displayList = Gl.glGenLists(1);
            Gl.glNewList(displayList, Gl.GL_COMPILE);
            Gl.glBegin(Gl.GL_TRIANGLES);
            foreach (TriFace tri in Faces)
            {          
               for (int i = 0; i < 3; i++) {
                   Normals[tri.Normal[i]].glNormal();
                   for (int c = 0; c < TexChannels.Length; c++) {
                       TexChannels[c][tri.TexCoord[c, i]].BindTextureChannel(c);
                   }
                   Vertices[tri.Vertex[i]].glVertex();
               }
            }

            Gl.glEnd();
            Gl.glEndList();

            foreach (SceneNode child in Children) child.CompileDisplayList();
        }

        public override void ExecuteDisplayList()
        {
            Gl.glCallList(displayList);
        }

        /// <summary>
        /// Squared distance, which is enough for comparing objects without a square root.
        /// </summary>
        public override float DistanceToCamera()
        {
            Vec3 camPos = Owner.SelectedCamera.GetPositionNow();
            Vec3 objPos = GetPositionNow();
            return (camPos - objPos).LengthSQR;
        }

        public Vec3 GetPositionNow()
        {
            PRSAnimation anim = null;

            foreach (SceneNode node in Children)
            {
                if (node is PRSAnimation)
                {
                    anim = (PRSAnimation)node;
                }
            }

            if (anim != null && anim.Position != null) return anim.Position.getValue(Owner.CurrentFrame, Position);
            return Position;
        }
 
		/// <summary>
		/// Translates, then applies the animation's rotation or the static Rotation, then scales.
		/// Material.Render is called for every mesh, so Material must be set.
		/// </summary>
		public override void Render()
		{
        	float distance = DistanceToCamera();

	    	Gl.glPushMatrix();

			Vec3 newPos = GetPositionNow();
			newPos.glTranslate();

			PRSAnimation anim = null;

			foreach (SceneNode node in Children)
			{
				if (node is PRSAnimation)
				{
					anim = (PRSAnimation)node;
				}
			}
			
			if (anim != null) anim.glLoadRot(Owner.CurrentFrame);
			else Rotation.glMul();
			
            Scale.glScale();

			Material.Render(this);

			// Red normals and, once tangents exist, green tangents are drawn as lines in object
			// space with additive blending. The second glVertex overload receives the vector and
			// 5.0.
			if (Owner.ShowNormals && Faces != null)
			{
			   Gl.glEnable(Gl.GL_BLEND);
           	   Gl.glBlendFunc (Gl.GL_SRC_ALPHA, Gl.GL_ONE);

			   Gl.glBegin(Gl.GL_LINES);
			   foreach(TriFace face in Faces)
			   {
			   	// Normal Vectors
			   	Gl.glColor4f(1.0f, 0.0f, 0.0f, 0.8f);
			   	Vertices[face.Vertex[0]].glVertex();
			   	Vertices[face.Vertex[0]].glVertex(Normals[face.Normal[0]], 5.0f);
			   	Vertices[face.Vertex[1]].glVertex();
			   	Vertices[face.Vertex[1]].glVertex(Normals[face.Normal[1]], 5.0f);
			   	Vertices[face.Vertex[2]].glVertex();
			   	Vertices[face.Vertex[2]].glVertex(Normals[face.Normal[2]], 5.0f);
			   	
			   	// Tangent Vectors
			   	if (Tangents != null)
			   	{
			   	Gl.glColor4f(0.0f, 1.0f, 0.0f, 0.8f);
			   	Vertices[face.Vertex[0]].glVertex();
			   	Vertices[face.Vertex[0]].glVertex(Tangents[face.Normal[0]], 5.0f);
			   	Vertices[face.Vertex[1]].glVertex();
			   	Vertices[face.Vertex[1]].glVertex(Tangents[face.Normal[1]], 5.0f);
			   	Vertices[face.Vertex[2]].glVertex();
			   	Vertices[face.Vertex[2]].glVertex(Tangents[face.Normal[2]], 5.0f);
			   	}
			   }
			   Gl.glEnd();
			   Gl.glColor4f(1.0f, 1.0f, 1.0f, 1.0f);
			   Gl.glDisable(Gl.GL_BLEND);
			}
			
			// Children draw inside this object's matrix, so they inherit its transform.
			foreach (SceneNode child in Children)
			{
				child.Render();
			}

			if (Owner.ShowAxis)
			{
				// Depth testing is off so the 10-unit axes stay visible, and it is turned back on
				// afterwards.
				Gl.glDisable(Gl.GL_DEPTH_TEST);
				Gl.glBegin(Gl.GL_LINES);
				
				Gl.glColor3f(0.7f, 0.0f, 0.0f);
				Gl.glVertex3f(0.0f, 0.0f, 0.0f);
				Gl.glVertex3f(10.0f, 0.0f, 0.0f);
				
				Gl.glColor3f(0.0f, 0.7f, 0.0f);
				Gl.glVertex3f(0.0f, 0.0f, 0.0f);
				Gl.glVertex3f(0.0f, 10.0f, 0.0f);
				
				Gl.glColor3f(0.0f, 0.0f, 0.7f);
				Gl.glVertex3f(0.0f, 0.0f, 0.0f);
				Gl.glVertex3f(0.0f, 0.0f, 10.0f);
				
				Gl.glEnd();
				Gl.glColor3f(1.0f, 1.0f, 1.0f);
				Gl.glEnable(Gl.GL_DEPTH_TEST);
			}

      		Gl.glPopMatrix();
		}
	}
	
	/// <summary>
	/// A point that cameras aim at; cameras also read its PRSAnimation children for an animated
	/// position.
	/// </summary>
	public class CamTarget : SceneNode
	{
		public Vec3 Position;
		
		public override string ToString()
		{
			return Name + " " + Position;
		}
	}

	public class Light : SceneNode
	{
		public Vec3 Position;
		public Vec4 Rotation;
		/// <summary>
		/// Added to GL_LIGHT0, so 0 selects the first GL light; GL numbers its light constants
		/// consecutively.
		/// </summary>
		public int LightNr;
		public LightType Type;
		public Vec4 Color;
		public float Multiplier;
		
		public float NearAttenStart;
		public float NearAttenEnd;
		
		public float FarAttenStart;
		public float FarAttenEnd;
		

		public LightAttenuationType AttenType;
		public float AttenRadius;
		
		public override string ToString()
		{
			string res = "";
			
			res += Name + " ";
			res += Position + " ";		
			res += Rotation + " ";
			
			if (Parent != null) res += Parent.Name + " ";
			
			res += "Color: " + Color + " ";
			res += "Type: " + Type + " ";
			
			return res;
		}
		
		/// <summary>
		/// Draws nothing during scene traversal; a light takes effect only through doGL.
		/// </summary>
		public override void Render()
		{				   		       
		}

		/// <summary>
		/// Ambient and diffuse both become Color times Multiplier, and specular is white times
		/// Multiplier, with constant attenuation 1 and linear attenuation 0.01. Example: Color
		/// (1,0.5,0,1) with Multiplier 2 gives ambient and diffuse (2,1,0,2).
		/// </summary>
		public void doGL(float time)
		{
			Vec4 ambient = new Vec4(0.0f, 0.0f, 0.0f, 0.0f);
      		Vec4 diffuse = new Vec4(1.0f, 1.0f, 1.0f, 1.0f);
	  		Vec4 specular = new Vec4(1.0f, 0.0f, 0.0f, 1.0f);
      		Vec4 specular2 = new Vec4(0.0f, 1.0f, 0.0f, 1.0f);
      		
      		int light = Gl.GL_LIGHT0 + LightNr;
      		
      		Gl.glLightfv(light, Gl.GL_AMBIENT, (Color*Multiplier).Array());
			Gl.glLightfv(light, Gl.GL_DIFFUSE, (Color*Multiplier).Array());
      		Gl.glLightfv (light, Gl.GL_SPECULAR, (diffuse*Multiplier).Array());
      		Gl.glLightf (light, Gl.GL_CONSTANT_ATTENUATION, 1.0f);
      		Gl.glLightf (light, Gl.GL_LINEAR_ATTENUATION, 0.01f);

			Vec3 newPos = new Vec3(Position);

			PRSAnimation anim = null;

			foreach (SceneNode node in Children)
			{
				if (node is PRSAnimation)
				{
					anim = (PRSAnimation)node;
					// Sampled at the given time rather than Owner.CurrentFrame. Among several
					// PRSAnimation children, the last one with a position track wins.
					if (anim.Position != null) newPos = anim.Position.getValue(time, Position);
				}
			}

      		// W = 1 makes this a positional light. GL transforms GL_POSITION by the model-view
      		// matrix current at this call, so the camera's view must already be applied to get a
      		// world-space position.
      		Vec4 pos = new Vec4(newPos.X,	newPos.Y ,newPos.Z, 1.0f);
      		 
      		Gl.glLightfv (light, Gl.GL_POSITION, pos.Array());
		}
	}
}
