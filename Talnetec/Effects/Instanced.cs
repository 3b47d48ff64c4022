/*
 * Draws many copies of one mesh in a single instanced OpenGL call, each copy rotated, scaled and
 * shifted by a growing fraction of time-driven parameters and lit with a Phong-style shader.
 * Initialize checks for the two GL extensions, builds a default triangle unless a mesh was already
 * loaded through Filename, creates the shared texture framebuffer once and compiles the shader
 * pair from the embedded strings. Draw evaluates every Parser against Timer, sets the matrices and
 * uniforms, then renders the instances into the current framebuffer and again into the shared one
 * before restoring the previous binding and projection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using NAudio.Wave;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using System.Collections.Generic;

using Talnetec.Core;
using Talnetec.Core.Engine3d;
using Configuration = Talnetec.Core.Configuration;

namespace Talnetec.Effects {
   public class Instanced : Effect {
      
      public Instanced() {
      }
      
      /// <summary>
      /// Must run before Draw, since Draw uses shad, vbo and renderBuffer without checking them; a
      /// missing extension throws here and leaves shad unset.
      /// </summary>
      public override void Initialize() {
         console.TraceInformation("--------------------------------- supported {0} {1}",
            Util.SupportsExtension("GL_EXT_gpu_shader4"),
            Util.SupportsExtension("GL_ARB_draw_instanced")
            );
         if (!Util.SupportsExtension("GL_EXT_gpu_shader4") 
               || !Util.SupportsExtension("GL_ARB_draw_instanced")) {
            throw new Error("EXT_gpu_shader4 or ARB_draw_instanced not supported.");
         }
         // Only when no mesh file was set through Filename beforehand does a single triangle
         // become the geometry; a loaded mesh is kept as is.
         if (filename == null) {
            vbo = new VertexBuffer();
            var data = new List<VertexPNT>();
            VertexPNT v1 = new VertexPNT();
            VertexPNT v2 = new VertexPNT();
            VertexPNT v3 = new VertexPNT();
            // Only X and Y are assigned, giving a triangle that spans -0.5..0.5 horizontally and
            // -0.5..0.5 vertically around the origin.
            v1.position.X = -0.5f; v1.position.Y = -0.5f;
            v2.position.X =  0.5f; v2.position.Y = -0.5f;
            v3.position.X =  0.0f; v3.position.Y = 0.5f;
            data.Add(v1);
            data.Add(v2);
            data.Add(v3);
            vbo.SetData<VertexPNT>(data.ToArray());
         }
         // renderBuffer is static, so the first Instanced to initialize creates it and every later
         // one reuses the same 512x512 target.
         if (renderBuffer == null) {
            renderBuffer = TextureManager.NewTextureFramebuffer(512,512, "depth" );
            renderBuffer.ClampS = TextureWrapMode.ClampToEdge;
            renderBuffer.ClampT = TextureWrapMode.ClampToEdge;
         }
         shad = ShaderManager.LoadShaderByString("effect.instanced", vertPass0, fragPass0);
      }
      
      /// <summary>
      /// Each instance gets n = (gl_InstanceID / count) squared, e.g. with count 25 instance 5
      /// gives 0.2 and then 0.04, so instance 0 is untouched and later ones change faster. The
      /// rotation is angle rot.w*n around the normalized axis rot.xyz, the scale is 1 + scale*n per
      /// axis, and ofs*n is added after the modelview transform; the normal gets the same rotation
      /// and scale.
      /// </summary>
      string vertPass0 = @"
         #version 120
		
         #extension GL_ARB_draw_instanced : require
		 #extension GL_EXT_gpu_shader4 : require

         uniform int count;
         uniform vec4 ofs;
         uniform vec4 rot;
		 uniform vec3 scale;
         varying float n;

         uniform vec3 lightPosition;
         varying vec3 viewDirection;
         varying vec3 lightDirection;
         varying vec3 normal;

         void main( void )
         {
            n = float(gl_InstanceID) / float(count);
			n = n*n;

            mat4 view = mat4(1);
            float c = cos(rot.w*n);
            float s = sin(rot.w*n);
            vec3 v = normalize(rot.xyz);

            view[0][0] = (v.x*v.x*(1.0-c)+c);
            view[0][1] = v.x*v.y*(1.0-c)-v.z*s;
            view[0][2] = v.x*v.z*(1.0-c)+v.y*s;

            view[1][0] = v.y*v.x*(1.0-c)+v.z*s;
            view[1][1] = (v.y*v.y*(1.0-c)+c);
            view[1][2] = v.y*v.z*(1.0-c)-v.x*s;

            view[2][0] = v.z*v.x*(1.0-c)-v.y*s;
            view[2][1] = v.z*v.y*(1.0-c)+v.x*s;
            view[2][2] = (v.z*v.z*(1.0-c)+c);

			mat4 scaleMat = mat4(1);
			vec3 scaleVec = 1 + scale * n;
			scaleMat[0][0] = scaleVec.x;
			scaleMat[1][1] = scaleVec.y;
			scaleMat[2][2] = scaleVec.z;

			mat4 rotScale = view * scaleMat;

            vec4 objPos = gl_ModelViewMatrix * rotScale * gl_Vertex;
            objPos += ofs * n;
            gl_Position = gl_ProjectionMatrix * objPos;
            //gl_TexCoord[0] = gl_MultiTexCoord0;
            viewDirection = - objPos.xyz;
            lightDirection = lightPosition - objPos.xyz;
            normal = gl_NormalMatrix * mat3(rotScale) * gl_Normal;
         }
		";
      /// <summary>
      /// Lighting is ambientGlobal plus diffuse*N·L tinted by a base colour that runs from red (n =
      /// 0) toward blue as n grows, plus specular*specularColor*(R·V)^shininess; alpha stays 1 for
      /// the base colour.
      /// </summary>
      string fragPass0 = @"
         varying float n;
         varying vec3 viewDirection;
         varying vec3 lightDirection;
         varying vec3 normal;

         uniform vec4 ambientGlobal;
         uniform float diffuse;
         uniform float specular;
         uniform float shininess;
         uniform vec4 specularColor;
         

         void main( void )
         {
            vec3 lightDirectionN = normalize(lightDirection);
            vec3 normalN = normalize(normal);
            float nDotL = max(0.0, dot( normalN, lightDirectionN));
            
            vec4 color = ambientGlobal;
            vec4 baseColor = vec4(1.0-n, 0.5, n, 1);
            
            vec3 reflection = reflect(-lightDirectionN, normalN);
            vec3 viewDirectionN = normalize(viewDirection);
            float rDotV = max(0.0, dot(reflection, viewDirectionN));
            
            vec4 totalDiffuse = baseColor * diffuse * nDotL;
            vec4 totalSpecular = specular * specularColor * (pow(rDotV, shininess));
            
            color += (totalDiffuse + totalSpecular);
            gl_FragColor = color;
         }   
		";
      
      /// <summary>
      /// Stays null until Filename is set; Initialize uses null to decide to build the default
      /// triangle.
      /// </summary>
      private string filename;
      private VertexBuffer vbo;
      private Shader shad;
      
      /// <summary>
      /// The setter loads the file at once into a fresh VertexBuffer, replacing whatever geometry
      /// vbo held.
      /// </summary>
      [Parameter]
      [Description("ObjectFile")]
      [Category("Geometry")]
      public string Filename {
         get {
            return filename;
         }
         set {
            vbo = new VertexBuffer();
            vbo.Load(value);
            filename = value;
         }
      }
      
      /// <summary>
      /// Each expression is re-evaluated every frame in Draw against Timer, so constants and
      /// time-based formulas are handled the same way.
      /// </summary>
      private Parser camDist       = new Parser("10");
      /// <summary>
      /// Rounded to an int for the instance count and also sent to the shader as the divisor that
      /// spreads n across the instances.
      /// </summary>
      private Parser count         = new Parser("25");
      private Parser xOfs          = new Parser("t");
      private Parser yOfs          = new Parser("t");
      private Parser zOfs          = new Parser("0");
      private Parser xRot          = new Parser("0");
      private Parser yRot          = new Parser("0");
      private Parser zRot          = new Parser("1");
      /// <summary>
      /// Used as rot.w, which the shader multiplies by n before cos and sin, so the angle is in
      /// radians and instance 0 never rotates.
      /// </summary>
      private Parser angleRot      = new Parser("s(10*t)");
      /// <summary>
      /// The shader scales by 1 + scale*n, so the default 0 keeps every instance at its mesh size.
      /// </summary>
      private Parser xScale        = new Parser("0");
      private Parser yScale        = new Parser("0");
      private Parser zScale        = new Parser("0");
      /// <summary>
      /// Passed to the fragment shader as the base ambient term added to every fragment.
      /// </summary>
      private System.Drawing.Color ambientGlobal  = Color.Black;
      private System.Drawing.Color specularColor  = Color.White;
      private Parser diffuse       = new Parser("1");
      private Parser specular      = new Parser("0.6");
      private Parser shininess     = new Parser("5");
      /// <summary>
      /// The light position is compared with the vertex position after the modelview transform but
      /// before the projection matrix.
      /// </summary>
      private Parser lightPosX     = new Parser("5");
      private Parser lightPosY     = new Parser("5");
      private Parser lightPosZ     = new Parser("5");
            
      [Category("Geometry")]
      [Description("Camera Distance")]
      [Parameter]
      [DefaultValue(typeof(Parser), "10")]
      public Parser CamDist {
         get {
            return camDist;
         }
         set {
            camDist = value;
         }
      }
      
      [Category("Geometry")]
      [Description("Number of instances")]
      [Parameter]
      [DefaultValue(typeof(Parser), "25")]
      public Parser Count {
         get {
            return count;
         }
         set {
            count = value;
         }
      }

      [Category("Geometry")]
      [Description("X offset")]
      [Parameter]
      [DefaultValue(typeof(Parser), "t")]
      public Parser OfsX {
         get {
            return xOfs;
         }
         set {
            xOfs = value;
         }
      }

      [Category("Geometry")]
      [Description("Y offset")]
      [Parameter]
      [DefaultValue(typeof(Parser), "t")]
      public Parser OfsY {
         get {
            return yOfs;
         }
         set {
            yOfs = value;
         }
      }
 
      [Category("Geometry")]
      [Description("Z offset")]
      [Parameter]
      [DefaultValue(typeof(Parser), "0")]
      public Parser OfsZ {
         get {
            return zOfs;
         }
         set {
            zOfs = value;
         }
      }    

      [Category("Geometry")]
      [Description("X rotation")]
      [Parameter]
      [DefaultValue(typeof(Parser), "0")]
      public Parser RotX {
         get {
            return xRot;
         }
         set {
            xRot = value;
         }
      }
 
      [Category("Geometry")]
      [Description("Y rotation")]
      [Parameter]
      [DefaultValue(typeof(Parser), "0")]
      public Parser RotY {
         get {
            return yRot;
         }
         set {
            yRot = value;
         }
      }
 
      [Category("Geometry")]
      [Description("Z rotation")]
      [Parameter]
      [DefaultValue(typeof(Parser), "1")]
      public Parser RotZ {
         get {
            return zRot;
         }
         set {
            zRot = value;
         }
      }
 
      [Category("Geometry")]
      [Description("Rotation angle")]
      [Parameter]
      [DefaultValue(typeof(Parser), "s(10*t)")]
      public Parser RotAngle {
         get {
            return angleRot;
         }
         set {
            angleRot = value;
         }
      }
      
      [Category("Geometry")]
      [Description("X Scale")]
      [Parameter]
      [DefaultValue(typeof(Parser), "0")]
      public Parser ScaleX {
         get {
            return xScale;
         }
         set {
            xScale = value;
         }
      }
 
      [Category("Geometry")]
      [Description("Y Scale")]
      [Parameter]
      [DefaultValue(typeof(Parser), "0")]
      public Parser ScaleY {
         get {
            return yScale;
         }
         set {
            yScale = value;
         }
      }

      [Category("Geometry")]
      [Description("Z Scale")]
      [Parameter]
      [DefaultValue(typeof(Parser), "0")]
      public Parser ScaleZ {
         get {
            return zScale;
         }
         set {
            zScale = value;
         }
      }
      
      [Category("Lightning")]
      [Description("Ambient Color")]
      [Parameter]
      [DefaultValue(typeof(Color), "Black")]
      public Color AmbientGlobal {
         get {
            return ambientGlobal;
         }
         set {
            ambientGlobal = value;
         }
      }
      
      [Category("Lightning")]
      [Description("Specular Color")]
      [Parameter]
      [DefaultValue(typeof(Color), "White")]
      public Color SpecularColor {
         get {
            return specularColor;
         }
         set {
            specularColor = value;
         }
      }
      
      [Category("Lightning")]
      [Description("Diffuse Amount")]
      [Parameter]
      [DefaultValue(typeof(Parser), "1")]
      public Parser Diffuse {
         get {
            return diffuse;
         }
         set {
            diffuse = value;
         }
      }
      
      [Category("Lightning")]
      [Description("Specular Amount")]
      [Parameter]
      [DefaultValue(typeof(Parser), "0.6")]
      public Parser Specular {
         get {
            return specular;
         }
         set {
            specular = value;
         }
      }
      
      [Category("Lightning")]
      [Description("Shininess Amount")]
      [Parameter]
      [DefaultValue(typeof(Parser), "5")]
      public Parser Shininess {
         get {
            return shininess;
         }
         set {
            shininess = value;
         }
      }

      [Category("Lightning")]
      [Description("Light Position X")]
      [Parameter]
      [DefaultValue(typeof(Parser), "5")]
      public Parser LightPosX {
         get {
            return lightPosX;
         }
         set {
            lightPosX = value;
         }
      }

      [Category("Lightning")]
      [Description("Light Position Y")]
      [Parameter]
      [DefaultValue(typeof(Parser), "5")]
      public Parser LightPosY {
         get {
            return lightPosY;
         }
         set {
            lightPosY = value;
         }
      }

      [Category("Lightning")]
      [Description("Light Position Z")]
      [Parameter]
      [DefaultValue(typeof(Parser), "5")]
      public Parser LightPosZ {
         get {
            return lightPosZ;
         }
         set {
            lightPosZ = value;
         }
      }
      
      /// <summary>
      /// Leaves depth testing and face culling enabled and the shader bound on return.
      /// </summary>
      public override object Draw() {
         setBlend();
         GL.Enable( EnableCap.DepthTest );
         GL.Enable(EnableCap.CullFace);
         // Every Parser used below must be in this list so it sees the current Timer before Get is
         // called on it.
         Parser[] parameters = new Parser[] {
            count,
            xOfs,yOfs,zOfs,
            xRot,yRot,zRot,angleRot,
            diffuse, specular, shininess,
            lightPosX, lightPosY, lightPosZ,
            camDist,
            xScale,yScale,zScale
         };
         // Sets variable slot 0 of each expression to Timer before any of them is evaluated.
         foreach (var parameter in parameters) {
            parameter.SetVar(0, Timer);
         }
         // A fractional count is rounded, e.g. 24.6 gives 25 instances.
         int iCount = (int)Math.Round(count.Get(Timer));
         
         GL.MatrixMode(MatrixMode.Projection);
         GL.PushMatrix();
         // The projection is pushed so it can be restored after drawing; the field of view is 90
         // degrees with near 0.01 and far 1000.
         Matrix4 proj = Matrix4.CreatePerspectiveFieldOfView ((float)Math.PI/2.0f, Configuration.get().AspectRatio, 0.01f, 1000.0f);
         GL.LoadMatrix(ref proj);
         // The camera distance is applied on the projection stack, after the perspective, so it
         // moves all instances away without entering the shader's lighting positions.
         GL.Translate(0,0,-camDist.Get(Timer));
         
         GL.MatrixMode(MatrixMode.Modelview);
         // Identity modelview makes the shader's gl_ModelViewMatrix a no-op, so only the
         // per-instance rotation, scale and offset place the geometry.
         GL.LoadIdentity();
         // W is 0 so adding ofs*n in the shader shifts positions without changing their
         // homogeneous coordinate.
         Vector4 ofs = new Vector4(xOfs.Get(Timer),yOfs.Get(Timer),zOfs.Get(Timer),0);
         Vector4 rot = new Vector4(xRot.Get(Timer),yRot.Get(Timer),zRot.Get(Timer),angleRot.Get(Timer));
		 Vector3 scale = new Vector3(
			xScale.Get(Timer),
			yScale.Get(Timer),
			zScale.Get(Timer)
			);
         // Uniforms are set after Bind so they go to this program.
         shad.Bind();
         shad.SetUniform("count", iCount);
         shad.SetUniform("ofs",ofs);
         shad.SetUniform("rot",rot);
		 shad.SetUniform("scale",scale);
         shad.SetUniform("lightPosition", new Vector3(lightPosX.Get(Timer),lightPosY.Get(Timer),lightPosZ.Get(Timer)));
         shad.SetUniform("ambientGlobal", ambientGlobal);
         shad.SetUniform("specularColor", specularColor);
         shad.SetUniform("diffuse", diffuse.Get(Timer));
         shad.SetUniform("specular", specular.Get(Timer));
         shad.SetUniform("shininess", shininess.Get(Timer));
         // First pass draws iCount instances into whatever framebuffer was bound on entry.
         vbo.Render(iCount);
         int dbid;
         // Records the current framebuffer id so it can be rebound after rendering into
         // renderBuffer.
         GL.GetInteger(GetPName.FramebufferBinding, out dbid);
         renderBuffer.BindFBO();
         // The texture framebuffer is cleared on every frame before the second pass, so it holds
         // only this frame's instances.
         GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
         vbo.Render(iCount);
         // Rebinding the saved id returns drawing to the framebuffer that was active before this
         // method.
         GL.Ext.BindFramebuffer(FramebufferTarget.Framebuffer, dbid);
         // Pops the projection pushed earlier, then leaves modelview as the current matrix mode.
         GL.MatrixMode(MatrixMode.Projection);
         GL.PopMatrix();
         GL.MatrixMode(MatrixMode.Modelview);
         return null;
      }

      /// <summary>
      /// Shared by all instances of this effect and created only once, in Initialize.
      /// </summary>
      private static TextureFramebuffer renderBuffer;
   }
}
