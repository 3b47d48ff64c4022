/*
 * Draws a model held in a display list, using a shader that twists the model and shades it from an
 * environment map. The vertex shader rotates each vertex about the x and y axes by angles that
 * grow with z minus the vertex's distance from the origin, and with how far the x and y parameters
 * are from 0.5. The fragment shader multiplies the base texture by the environment texture, looked
 * up from the x and y of the rotated normal. Initialize builds the shader and the display list
 * once; Draw passes the three parameters as uniforms each frame and calls the list.
 */
#region

using Talnetec.Core;
using Effect = Talnetec.Core.Effect;
using OpenTK.Graphics.OpenGL;
using Parser = Talnetec.Core.Parser;
using Shader = Talnetec.Core.Shader;
using Texture = Talnetec.Core.Texture;

#endregion

namespace Talnetec.Effects {
  public class BolMP : Effect {
    #region Members

    private static string fragmentShader =
      @"
			uniform sampler2D baseMap;
			uniform sampler2D environmentMap;

			varying vec2 Texcoord;
			varying vec3 fvNormal;

			void main( void ) {
			   gl_FragColor =  (texture2D( baseMap, Texcoord ) * texture2D( environmentMap, normalize( (fvNormal   )*0.5 ).xy));
			}";

    /// <summary>
    /// Example: with z at 0, a vertex 20 units from the origin gives lengte = -1, so x = 1 yields
    /// an x rotation of -0.5 radians, while x = 0.5 gives no rotation. The normal receives the same
    /// rotation, so the environment lookup follows the twist.
    /// </summary>
    private static string vertexShader =
      @"
			uniform float x;
			uniform float y;
			uniform float z;

			varying vec2 Texcoord;
			varying vec3 fvNormal;
			   
			void main( void )
			{
			   float lengte = ((z-length(gl_Vertex)) / 20.0);
			   float xAngle = lengte * (x-0.5);
			   float yAngle = lengte * (y-0.5);

			   mat3 rotxMat = mat3(
					 1,0,0,
					 0,cos(xAngle),sin(xAngle),
					 0,-sin(xAngle),cos(xAngle));
			         
			   mat3 rotyMat = mat3(
					 cos(yAngle), 0, -sin(yAngle),
					 0, 1, 0,
					 sin(yAngle), 0, cos(yAngle));
			   
			   mat3 rotMat3 = rotxMat * rotyMat;
			   mat3 r = rotMat3;
			   mat4 rotMat4 = mat4(
					 r[0][0],r[0][1],r[0][2],0,
					 r[1][0],r[1][1],r[1][2],0,
					 r[2][0],r[2][1],r[2][2],0,
					 0,0,0,1);
			   Texcoord    = gl_MultiTexCoord0.xy;
			   gl_Position = (gl_ModelViewProjectionMatrix * rotMat4 * gl_Vertex);     
			   fvNormal         = gl_NormalMatrix * rotMat3 * gl_Normal;   
			}";

    private Shader shader;

    public Texture m_baseMap;

    public Texture m_environmentMap;

    /// <summary>
    /// Stays -1 until Initialize allocates the list; Draw calls the list, so Initialize must run
    /// first.
    /// </summary>
    private int displayListBol = -1;

    public Parser m_x = new Parser("0");

    public Parser m_y = new Parser("0");

    public Parser m_z = new Parser("0");

    #endregion

    #region Constructors and Destructors

    public BolMP() {
    }

    #endregion

    #region Public Methods

    [System.ComponentModel.DefaultValue(typeof(Parser), "0")]
    [Parameter()]
    public Parser x {
      get { return m_x; }
      set {
        m_x = value;
      }
    }

    [Parameter()]
    [System.ComponentModel.DefaultValue(typeof(Parser), "0")]
    public Parser y {
      get { return m_y; }
      set {
        m_y = value;
      }
    }

    [System.ComponentModel.DefaultValue(typeof(Parser), "0")]
    [Parameter()]
    public Parser z {
      get { return m_z; }
      set {
        m_z = value;
      }
    }

    [Parameter()]
    public Texture baseMap {
      get { return m_baseMap; }
      set {
        m_baseMap = value;
      }
    }


    [Parameter()]
    public Texture environmentMap {
      get { return m_environmentMap; }
      set {
        m_environmentMap = value;
      }
    }

    #region IEffect Members

    public override void Initialize() {
      shader = new Shader("bolmp");
      shader.SetFragmentByString(fragmentShader);
      shader.SetVertexByString(vertexShader);
      shader.Build();

      displayListBol = GL.GenLists(1);
      GL.NewList(displayListBol, ListMode.Compile);
      buildDisplayList();
      GL.EndList();
    }

    public void Deinitialize() {
    }

    #endregion

    /// <summary>
    /// Emits one triangle per row of the face tables. The indices in those tables start at 1, so
    /// each one is shifted down by one. Normals and positions share the vertex index, while texture
    /// coordinates use their own index. For an [n,3] table, Length / 3 gives the n faces.
    /// </summary>
    private void buildDisplayList() {
      GL.Color4(1.0, 1.0, 0.0, 0.5);
      GL.Begin(BeginMode.Triangles);
      GL.Color4(0.0, 1.0, 0.0, 0.5);

      for (int i = 0; i < bolMpData.facesv.Length / 3; i++) {
        int v = bolMpData.facesv[i, 0] - 1;
        int v1 = bolMpData.facesv[i, 1] - 1;
        int v2 = bolMpData.facesv[i, 2] - 1;

        int t = bolMpData.facest[i, 0] - 1;
        int t1 = bolMpData.facest[i, 1] - 1;
        int t2 = bolMpData.facest[i, 2] - 1;

        GL.Normal3(bolMpData.normals[v, 0], bolMpData.normals[v, 1], bolMpData.normals[v, 2]);
        GL.TexCoord2(bolMpData.texcoords[t, 0], bolMpData.texcoords[t, 1]);
        GL.Vertex3(bolMpData.vertices[v, 0], bolMpData.vertices[v, 1], bolMpData.vertices[v, 2]);

        GL.Normal3(bolMpData.normals[v1, 0], bolMpData.normals[v1, 1], bolMpData.normals[v1, 2]);
        GL.TexCoord2(bolMpData.texcoords[t1, 0], bolMpData.texcoords[t1, 1]);
        GL.Vertex3(bolMpData.vertices[v1, 0], bolMpData.vertices[v1, 1], bolMpData.vertices[v1, 2]);

        GL.Normal3(bolMpData.normals[v2, 0], bolMpData.normals[v2, 1], bolMpData.normals[v2, 2]);
        GL.TexCoord2(bolMpData.texcoords[t2, 0], bolMpData.texcoords[t2, 1]);
        GL.Vertex3(bolMpData.vertices[v2, 0], bolMpData.vertices[v2, 1], bolMpData.vertices[v2, 2]);
      }
      GL.End();
    }

    public override object Draw() {
      setBlend();
      shader.Bind();
      shader.SetUniform("x", (float)m_x.Get(Timer));
      shader.SetUniform("y", (float)m_y.Get(Timer));
      shader.SetUniform("z", (float)m_z.Get(Timer));
      // These texture units must match the Bind calls below: environment on unit 0, base on unit
      // 1.
      shader.SetUniform("environmentMap", 0);
      shader.SetUniform("baseMap", 1);

      // Depth testing lets the model's own triangles hide one another; it stays enabled after Draw
      // returns.
      GL.Enable(EnableCap.DepthTest);

      GL.PushMatrix();
      GL.LoadIdentity();
      // 006's Glu.Perspective(260, 1, 0.01, 666), lost with Glu: 260 degrees is 100 turned half round.
      OpenTK.Matrix4 perspective = OpenTK.Matrix4.CreatePerspectiveFieldOfView(OpenTK.MathHelper.DegreesToRadians(100), 1, 0.01f, 666);
      GL.MultMatrix(ref perspective);
      // After the identity load, the perspective, a half turn about z and the move 185 units back
      // are composed into the modelview. The model is therefore moved back first, then turned,
      // then projected. The vertex shader still applies the current projection on top of this
      // through gl_ModelViewProjectionMatrix.
      GL.Rotate(180, 0, 0, 1);
      m_environmentMap.Bind(0);
      m_baseMap.Bind(1);
      GL.Translate(0.0f, 0.0f, -185.0f);
      GL.CallList(displayListBol);

      GL.PopMatrix();
      Shader.UnBind(); //  Turn off the pixel/vertex shader.
      return 0;
    }

    #endregion
  }
}
