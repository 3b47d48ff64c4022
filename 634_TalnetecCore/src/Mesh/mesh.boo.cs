using System;
using System.Collections.Generic;

using OpenTK.Graphics;

using Talnetec.Core.Math3d;
using Talnetec.Core.Log;

namespace Talnetec.Core.Mesh
{
public class Int3
{
    public int X, Y, Z;
    public Int3 (int x,int y,int z)
    {
        X = x;
        Y = y;
        Z = z;
    }
    
    public override string ToString()
    {
        return "(" + X + ", "+ Y + ", "+ Z + ")";
    }
}
    
public class TriFace
{
    public int[] Vertex;
    public int[] Normal;
    public int MatID;
    public int[,] TexCoord;    
}

public class Object3d: SceneNode
{
    private Logger console = Logger.GetLogger("ütd-mesh");
    
    public MaterialBase Material; 

    public Vec3 Position, Scale;
    public Vec4 Rotation;    
 
    public Vec3[] Vertices;
    public Vec3[] Normals;
    public Vec3[] Tangents;
    
    public List<Vec3>[] TexChannels;
    
    public TriFace[] Faces;
    
    public override string ToString()
    {
        String info = "";
        info = info + Name + " ";
        info += Position + " ";
        info += Rotation + " ";
        info += Scale + " ";

        if(Parent != null) info = info + Parent.Name + " ";
        if(Material != null) info = info + Material.Name + " ";

        info = info + "vertices: " + Vertices.Length + " ";
        info = info + "normals: " + Normals.Length + " ";
        info = info + "Faces: " + Faces.Length + " ";
        info = info + "tex channels: " + TexChannels.Length + " ";
        foreach(List<Vec3> uvw in TexChannels)
            info = info + "uvw array: " + uvw.Count + " "; 


        return info;
    }
    public void CalculateTangents()
    {
        if(TexChannels.Length == 0)
            return;
        
        System.Console.WriteLine("Computing tangents for " + Name);
        
        Tangents = new Vec3[Normals.Length];
        foreach(TriFace face in Faces)
        {
            for(int index=0; index<3; index++)
            {
                Vec3 n1 = Normals[face.Normal[index]];
                Vec3 v1 = Vertices[face.Vertex[index]];                
                Vec3 n2 = Normals[face.Normal[(index+1)%3]];
                Vec3 v2 =Vertices[face.Vertex[(index+1)%3]];                
                Vec3 n3 = Normals[face.Normal[(index+2)%3]];
                Vec3 v3 = Vertices[face.Vertex[(index+2)%3]];

                Vec3 dUV = (v2-v1);
                float dU = TexChannels[0][face.TexCoord[0,(index+1)%3]].X - TexChannels[0][face.TexCoord[0,index]].X;
                Vec3 T = new Vec3();
                if(dU == 0)
                    dU += 1e-11f;
                    
                T = dUV / dU;
                T.Normalize();

                Tangents[face.Normal[index]] = T;
            }
        }
        
                
    }

	public override void CompileDisplayList( )
	{
        displayList = GL.GenLists(1);
        GL.NewList(displayList, ListMode.Compile);
		GL.Begin(BeginMode.Triangles);
		for(int i=0; i<Faces.Length; i++)
		{
            TriFace face = Faces[i];
			for(int j=0; j<3; j++)
			{
                Normals[face.Normal[j]].glNormal();
                for(int k=0; k < TexChannels.Length; k++)
                    TexChannels[k][face.TexCoord[k,j]].BindTextureChannel(k);
                
                
                Vertices[face.Vertex[j]].glVertex();
			}
		}
		GL.End();
		GL.EndList();    
		foreach(SceneNode node in Children)
			node.CompileDisplayList();
		  
	}

	public override void ExecuteDisplayList()
	{
		GL.CallList(displayList);
	}
	
	public override float DistanceToCamera()
	{
	    Vec3 cam = Owner.SelectedCamera.GetPositionNow();
	    Vec3 meshPos = this.GetPositionNow();
	    
	    return (cam - meshPos).LengthSQR;
    }

    public Vec3 GetPositionNow()
    {    
        PRSAnimation prsa = null; 
        foreach(SceneNode node in Children)
        {
            if(node is PRSAnimation)
            {
                prsa = ((PRSAnimation)node);
            }   
        }
        
        if(prsa != null) if(prsa.Position != null) return prsa.Position.getValue(Owner.CurrentFrame, Position);      
        return Position;
    }

    public override void Render()
	{
        
        float dist = DistanceToCamera();
		//model transformation
		GL.PushMatrix();

        
        Vec3 pos = GetPositionNow();   
        pos.glTranslate();
        
        PRSAnimation prsa = null; 
        foreach(SceneNode node in Children)
        {
            if(node is PRSAnimation)
            {
                prsa = ((PRSAnimation)node);
            }   
        }
        if(prsa != null) prsa.glLoadRot(Owner.CurrentFrame);
        else Rotation.glMul();
		Scale.glScale();

		//material
		this.Material.Render(this);

        #region show normals
        if(Owner.ShowNormals && Faces != null)
		{
		    #if WINDOWS
		    GL.Enable(EnableCap.Blend);
		    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
            GL.Begin(BeginMode.Lines);
			foreach(TriFace face in Faces)
			{
                GL.Color4(1.0f, 0.0f, 0.0f, 0.8f);
                Vertices[face.Vertex[0]].glVertex();
                (Vertices[face.Vertex[0]]).glVertex((Normals[face.Normal[0]]), 5f);
                Vertices[face.Vertex[1]].glVertex();
                (Vertices[face.Vertex[1]]).glVertex((Normals[face.Normal[1]]), 5f);
                Vertices[face.Vertex[2]].glVertex();
                (Vertices[face.Vertex[2]]).glVertex((Normals[face.Normal[2]]), 5f);  
                   
                if(Tangents != null)
                {
                GL.Color4(0.0f, 1.0f, 0.0f, 0.8f);
                Vertices[face.Vertex[0]].glVertex();
                Vertices[face.Vertex[0]].glVertex((Tangents[face.Normal[0]]), 5f);
                Vertices[face.Vertex[1]].glVertex();
                Vertices[face.Vertex[1]].glVertex((Tangents[face.Normal[1]]), 5f);
                Vertices[face.Vertex[2]].glVertex();
                Vertices[face.Vertex[2]].glVertex((Tangents[face.Normal[2]]), 5f);  
                }
                
			}
			GL.End();
            GL.Color4(1, 1, 1, 1);
		    GL.Disable(EnableCap.Blend);  
		    #endif          
		}
		#endregion


		foreach(SceneNode node in Children)
		{
		    node.Render();
        }
        if(Owner.ShowAxis)
        {
            GL.Disable(EnableCap.DepthTest);
		    GL.Begin(BeginMode.Lines);
                GL.Color3(0.7f, 0f, 0f);
			    GL.Vertex3(0, 0, 0);
			    GL.Vertex3(10, 0, 0);
	            GL.Color3(0f, 0.7f, 0f);
			    GL.Vertex3(0, 0, 0);
			    GL.Vertex3(0, 10, 0);
                GL.Color3(0f, 0f, 0.7f);
			    GL.Vertex3(0, 0, 0);
			    GL.Vertex3(0, 0, 10);
		    GL.End();
            GL.Color3(1, 1, 1);
		    GL.Enable(EnableCap.DepthTest);

        }
		GL.PopMatrix();
	}

}


public class CamTarget: SceneNode
{
    public Vec3 Position;

    public override string ToString()
    {
        return Name + " " + Position;
    }

}

public class Light: SceneNode
{
    public Vec3 Position;
    public Vec4 Rotation;
    
    public int LightNr;
    public LightType Type;
    
    public Vec4 Color;
    public float Multiplier;

    public float NearAttenStart, NearAttenEnd;
    public float FarAttenStart, FarAttenEnd;

    public LightAttenuationType AttenType;
    public float AttenRadius;

    public override string ToString()
    {
        String info = "";
        info = info + Name + " ";
        info += Position + " ";
        info += Rotation + " ";
        if(Parent != null) info = info + Parent.Name + " ";

        info = info + "Color: " + Color + " ";
        info = info + "Type: " + Type + " ";

        return info;
    }

    public override void Render()
    {
        
    }
    
    public void doGL(float time)
	{
	    Vec4 ambiant = new Vec4(0,0,0,0);
	    Vec4 diffuse = new Vec4(1,1,1,1);
	    Vec4 specular = new Vec4(1,0,0,1);
	    Vec4 spexular = new Vec4(0,1,0,1);
	    
	    LightName ln;
	    switch(LightNr)
	    {
	        case 0: ln = LightName.Light0; break;
	        case 1: ln = LightName.Light1; break;
	        case 2: ln = LightName.Light2; break;
	        case 3: ln = LightName.Light3; break;
	        case 4: ln = LightName.Light4; break;
	        case 5: ln = LightName.Light5; break;
	        case 6: ln = LightName.Light6; break;
	        case 7: ln = LightName.Light7; break;
	        default: 
	            throw new Error("more than 8 lights used");
	     }
		#region set opengl
		GL.Lightv(ln, LightParameter.Ambient, (Color * Multiplier).Array() );
		GL.Lightv(ln, LightParameter.Diffuse, (Color * Multiplier).Array() );
		GL.Lightv(ln, LightParameter.Specular, (diffuse * Multiplier).Array() );
		GL.Light(ln, LightParameter.ConstantAttenuation, 1);
		GL.Light(ln,  LightParameter.LinearAttenuation, (float) 0.01f);
		#endregion
		
		Vec3 pos = new Vec3(Position);
		foreach(SceneNode node in Children)
		{
		    if(node is PRSAnimation)
		    {
		        PRSAnimation prsa = ((PRSAnimation)node);
		        if(prsa.Position != null) pos = prsa.Position.getValue(time, Position);
		    }
		}
        Vec4 lightPos = new Vec4(pos.X, pos.Y, pos.Z, 1);


		GL.Lightv(ln, LightParameter.Position, lightPos.Array());
	}
}

#region materials
public abstract class MaterialBase: SceneNode
{
    public bool Wireframe = false;
    public int WireSize = 1;
    public bool TwoSided = false;    
    public bool Faceted = false;
    public int Passes = 1;

    protected virtual void Bind(int pass)
    {
		if(Wireframe)
		{
			GL.LineWidth(WireSize);
			GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Line);
		}		
		if(TwoSided)
			GL.Disable(EnableCap.CullFace);
    }

    protected virtual void UnBind(int pass)
    {
		if(Wireframe)
		{
			GL.LineWidth(1);
			GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);
		}
		if(TwoSided)
			GL.Enable(EnableCap.CullFace);
    }
    
    public virtual void Render(IRenderable obj)
    {
        for(int i=0; i < Passes; i++)
        {
            Bind(i);
            obj.ExecuteDisplayList();
            UnBind(i);
        }
    }    
}

public class TexNameMaterial: MaterialBase
{
    Shader shader;
    public Texture Map1;

    string vertPass0 = @"
			void main( void )
			{
				gl_Position = ftransform();
				gl_TexCoord[0] = gl_TextureMatrix[0] * gl_MultiTexCoord0;
			}
		";
    string fragPass0 = @"
			uniform sampler2D map1;

		void main( void )
		{
			gl_FragColor = texture2D(map1, gl_TexCoord[0].xy);
		}	
		";

    public TexNameMaterial()
    {
        shader = ShaderManager.LoadShaderByString("blendmaterial", vertPass0, fragPass0);
    }

    protected override void Bind(int pass)
    {
        Map1.Bind(0);
        shader.Bind();
        shader.SetUniform("map1", 0);
    }
    
    protected override void UnBind(int pass)
    {
        Shader.UnBind();
    }
    
	public override void FreeGL()
    {
		shader.DeleteProgram();
        foreach(SceneNode node in Children)
            node.FreeGL();        
    }
}

public class BlendMaterial: MaterialBase
{
    Shader shader;
    public Texture Map1, Map2, Mask;

    string vertPass0 = @"
			void main( void )
			{
				gl_Position = ftransform();
				gl_TexCoord[0] = gl_MultiTexCoord0;
				gl_TexCoord[1] = gl_MultiTexCoord1;
				gl_TexCoord[2] = gl_MultiTexCoord2;
			}
		";
    string fragPass0 = @"
			uniform sampler2D map1;
		uniform sampler2D map2;
		uniform sampler2D mask;

		void main( void )
		{
			vec4 m = texture2D(mask, gl_TexCoord[2].xy);
			vec4 color = (texture2D(map1, gl_TexCoord[0].xy) * (vec4(1)-m)) + (texture2D(map2, gl_TexCoord[1].xy) * m);
			color.w = 1.0;
			gl_FragColor = color;
		}	
		";

    public BlendMaterial()
    {
        shader = ShaderManager.LoadShaderByString("blendmaterial", vertPass0, fragPass0);
    }

    protected override void Bind(int pass)
    {
        Map1.Bind(0);
        Map2.Bind(1);
        Mask.Bind(2);
        shader.Bind();
        shader.SetUniform("map1", 0);
        shader.SetUniform("map2", 1);
        shader.SetUniform("mask", 2);

    }
    
    protected override void UnBind(int pass)
    {
        Shader.UnBind();
    }

	public override void FreeGL()
    {
		shader.DeleteProgram();

        foreach(SceneNode node in Children)
            node.FreeGL();
    }
}



#endregion materials

}// namespace
