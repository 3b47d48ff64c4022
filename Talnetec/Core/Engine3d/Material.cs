/*
 * Materials drawn by MaterialBase.Render run Passes rounds of Bind, the object's display list, and
 * UnBind. Subclasses override Bind and UnBind and call the base versions, which handle the
 * wireframe and two-sided state, while the subclasses add their own shader, texture units and
 * uniforms. Each constructor compiles inline GLSL through ShaderManager. Most Bind overrides read
 * linear-fog settings from Owner. FreeGL deletes the material's shader programs and then frees
 * every child node.
 */
using System;
using Talnetec.Core.SceneGraph;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core.Engine3d {
    public abstract class MaterialBase : SceneNode {
        public bool Wireframe = false;
        public int WireSize = 1;
        public bool TwoSided = false;
        public bool Faceted = false;
        public int Passes = 1;

        #region IMaterial Members

        /// <summary>
        /// Wireframe switches both faces to line drawing at WireSize. Two-sided, or the scene-wide
        /// force flag, turns off face culling. UnBind undoes exactly these two changes.
        /// </summary>
        protected virtual void Bind(int pass) {
            if (Wireframe) {
                GL.LineWidth(WireSize);
                GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Line);
            }

            if (TwoSided || Scene3d.ForceTwoSided) {
                GL.Disable(EnableCap.CullFace);
            }
        }

        /// <summary>
        /// Line width goes back to 1 and fill mode is restored. Culling is re-enabled only under
        /// the same condition that disabled it, so the state stays balanced.
        /// </summary>
        protected virtual void UnBind(int pass) {
            if (Wireframe) {
                GL.LineWidth(1f);
                GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);
            }

            if (TwoSided || Scene3d.ForceTwoSided) {
                GL.Enable(EnableCap.CullFace);
            }
        }

        /// <summary>
        /// Each pass brackets the same display list with that pass's Bind and UnBind. The pass
        /// index lets a subclass switch shaders between rounds.
        /// </summary>
        public virtual void Render(IRenderable obj) {
            for (int pass = 0; pass < Passes; pass++) {
                Bind(pass);                               // Bind The Material First
                obj.ExecuteDisplayList();                              // Draw It To The Screen
                UnBind(pass);                             // Restore The Material
            }
        }

        #endregion
    }

    public class TexNameMaterial : MaterialBase {
        private Shader shader;
        public Texture Map1;

        /// <summary>
        /// The texture coordinates go through texture matrix 0, so texture transforms apply. The
        /// clip-space length is passed on as the fog distance.
        /// </summary>
        private string vertPass0 = @"
			varying float eyeDist;
			void main( void )
			{
				gl_Position = ftransform();
				eyeDist = length(gl_Position);
				gl_TexCoord[0] = gl_TextureMatrix[0] * gl_MultiTexCoord0;
			}
		";

        /// <summary>
        /// The fog factor runs linearly from 1 at fogStart to 0 at fogEnd. With start 10, end 50
        /// and a distance of 30, f is 0.5, giving an even mix of texel and fog colour.
        /// </summary>
        private string fragPass0 = @"
			uniform sampler2D map1;

			uniform bool fog;
			uniform float fogStart;
			uniform float fogEnd;
			uniform vec4 fogColor;
			varying float eyeDist;

			void main( void )
			{
				vec4 color = texture2D(map1, gl_TexCoord[0].xy);
				if (fog) {
					float f = (fogEnd - eyeDist) / (fogEnd - fogStart);
					f = clamp(f, 0.0, 1.0);
					color = (f * color) + (1.0-f) * fogColor;
				}
				gl_FragColor = color;
			}	
		";

        public TexNameMaterial() {
            shader = ShaderManager.LoadShaderByString("material.texname", vertPass0, fragPass0);
        }

        /// <summary>
        /// Map1 must be set before binding, because it goes to texture unit 0 and the map1 sampler
        /// is pointed at that unit. Any nonzero value switches the shader's fog bool on.
        /// </summary>
        protected override void Bind(int pass) {
            base.Bind(pass);
            Map1.Bind(0);
            shader.Bind();

            if (Owner.FogMode == Scene3d.FogEnum.Linear) {
                shader.SetUniform("fog", 666);
                shader.SetUniform("fogStart", Owner.FogStart);
                shader.SetUniform("fogEnd", Owner.FogEnd);
                shader.SetUniform("fogColor", Owner.FogColor);
            }
            else {
                shader.SetUniform("fog", 0);
            }
            shader.SetUniform("map1", 0);
        }

        protected override void UnBind(int pass) {
            base.UnBind(pass);
            Shader.UnBind();
        }

        public override void FreeGL() {
            shader.DeleteProgram();
            foreach (SceneNode node in Children) {
                node.FreeGL();
            }
        }

    }
    
    public class Wat0rMaterial : MaterialBase {
        private Shader shader;

        /// <summary>
        /// The vertex's object-space x and y become the wave coordinates. The normal is passed on
        /// untransformed.
        /// </summary>
        private string vertPass0 = @"
varying vec3 normal;
varying vec3 eyevec;
varying vec2 uv;

void main( void )
{
	gl_Position = ftransform();
	eyevec = -(gl_ModelViewMatrix * gl_Vertex).xyz;
	//normal = gl_NormalMatrix * gl_Normal;
	normal = gl_Normal;

	uv = gl_Vertex.xy;
}   
		";

        
        /// <summary>
        /// height is a nested sine of the position and time t. Sampling it one unit away in x and
        /// in y gives finite differences that tilt the normal. The output colour shows the three
        /// raw height samples.
        /// </summary>
        private string fragPass0 = @"
varying vec2 uv;
varying vec3 normal;
varying vec3 eyevec;
uniform samplerCube texture0;
uniform float t;

float height(float x, float y) {
	return sin(x*0.05+cos(t*0.02+sin(y*0.04)))*0.2;
}

void main( void )
{
	vec3 n = normal;
	float h1 = height(uv.x, uv.y);
	float h2 = height(uv.x+1.0, uv.y);
	float h3 = height(uv.x, uv.y+1.0);
    n.x += h1-h2;
    n.y += h1-h3;

    //gl_FragColor = vec4(textureCube(texture0, reflect(normalize(eyevec), normalize(gl_NormalMatrix *n))).xyz,1);
    gl_FragColor = vec4(h1,h2,h3,1.0);
    //gl_FragColor = vec4(normalize(/*gl_NormalMatrix * */n)*0.5+0.5,1.0);
}   
";

        public Wat0rMaterial() {
            shader = ShaderManager.LoadShaderByString("material.wat0r", vertPass0, fragPass0);
        }

        protected override void Bind(int pass) {
            base.Bind(pass);
            shader.Bind();
                // The time uniform is the music position's Ticks divided by 100000, so the wave
                // motion follows playback.
                shader.SetUniform("t", Core.Music.Pos.Ticks / 100000.0f);
        }

        protected override void UnBind(int pass) {
            base.UnBind(pass);
            Shader.UnBind();
        }

        public override void FreeGL() {
            shader.DeleteProgram();
            foreach (SceneNode node in Children) {
                node.FreeGL();
            }
        }

    }

    public class BlendMaterial : MaterialBase {
        private Shader shader;
        public Texture Map1;
        public Texture Map2;
        public Texture Mask;
        public Texture LightMap;

        /// <summary>
        /// Four coordinate sets are passed through untouched, one for each texture unit that the
        /// fragment shader samples.
        /// </summary>
        private string vertPass0 = @"
			varying float eyeDist;
			void main( void )
			{
				gl_Position = ftransform();
				eyeDist = length(gl_Position);
				gl_TexCoord[0] = gl_MultiTexCoord0;
				gl_TexCoord[1] = gl_MultiTexCoord1;
				gl_TexCoord[2] = gl_MultiTexCoord2;
				gl_TexCoord[3] = gl_MultiTexCoord3;
			}
		";
        /// <summary>
        /// The mask picks, per channel, between map1 (mask 0) and map2 (mask 1); a mask of 0.25
        /// gives 75% map1 and 25% map2. Alpha is then forced to 1 before the lightmap multiply and
        /// the fog.
        /// </summary>
        private string fragPass0 = @"
			uniform sampler2D map1;
			uniform sampler2D map2;
			uniform sampler2D mask;
			uniform sampler2D lightmap;

			uniform bool fog;
			uniform float fogStart;
			uniform float fogEnd;
			uniform vec4 fogColor;
			varying float eyeDist;

			void main( void )
			{
				vec4 m = texture2D(mask, gl_TexCoord[2].xy);
				vec4 color = (texture2D(map1, gl_TexCoord[0].xy) * (vec4(1)-m)) + (texture2D(map2, gl_TexCoord[1].xy) * m);
				color.w = 1.0;
				color *= texture2D(lightmap, gl_TexCoord[3].xy);

				if (fog) {
					float f = (fogEnd - eyeDist) / (fogEnd - fogStart);
					f = clamp(f, 0.0, 1.0);
					color = (f * color) + (1.0-f) * fogColor;
				}

				gl_FragColor = color;
			}	
		";

        public BlendMaterial() {
            shader = ShaderManager.LoadShaderByString("material.blend", vertPass0, fragPass0);
        }

        /// <summary>
        /// All four textures must be non-null. Each sampler uniform is bound to the same unit
        /// number as its Bind call: 0 map1, 1 map2, 2 mask, 3 lightmap.
        /// </summary>
        protected override void Bind(int pass) {
            base.Bind(pass);

            Map1.Bind(0);
            Map2.Bind(1);
            Mask.Bind(2);
            LightMap.Bind(3);
            shader.Bind();

            if (Owner.FogMode == Scene3d.FogEnum.Linear) {
                shader.SetUniform("fog", 666);
                shader.SetUniform("fogStart", Owner.FogStart);
                shader.SetUniform("fogEnd", Owner.FogEnd);
                shader.SetUniform("fogColor", Owner.FogColor);
            }
            else {
                shader.SetUniform("fog", 0);
            }
            shader.SetUniform("map1", 0);
            shader.SetUniform("map2", 1);
            shader.SetUniform("mask", 2);
            shader.SetUniform("lightmap", 3);
        }

        protected override void UnBind(int pass) {
            base.UnBind(pass);
            Shader.UnBind();
        }

        public override void FreeGL() {
            shader.DeleteProgram();
            foreach (SceneNode node in Children) {
                node.FreeGL();
            }
        }
    }

    /// <summary>
    /// The two passes draw toon shading and then an outline. Pass 0 colours the surface from a
    /// gradient texture. Pass 1 redraws the mesh inflated along its normals in OutlineColor.
    /// </summary>
    public class CellShadedMaterial : MaterialBase {

        public Texture CellGradient;

        public Vector4 OutlineColor = new Vector4(.0f, .0f, .0f, 1f);
        public float lineWidth = 6.0f;
        public Vector4 CellColor = new Vector4(.0f, .7f, .0f, 1f);
        private Shader shaderPass0;
        private Shader shaderPass1;

        #region Pass-0

        /// <summary>
        /// Lighting uses light source 0's eye-space position. The vertex colour set by GL.Color4 in
        /// Bind becomes the cell tint.
        /// </summary>
        private string vertPass0 = @"
			varying vec3 lightDir;
			varying vec3 normal;
			varying vec4 cellColor;

			void main( void )
			{
				gl_Position = ftransform();

				vec4 objPos = gl_ModelViewMatrix * gl_Vertex;
				vec4 lightPos = gl_LightSource[0].position;
				lightDir = lightPos.xyz - objPos.xyz;
				normal = gl_NormalMatrix * gl_Normal;
				cellColor = gl_Color;
			}
		";

        /// <summary>
        /// The unclamped N·L is used as the gradient's u coordinate. Facing the light reads the
        /// gradient at 1, edge-on reads it at 0, and negative values are resolved by the texture's
        /// wrap mode.
        /// </summary>
        private string fragPass0 = @"
			uniform sampler2D baseMap;
			varying vec4 cellColor;
			varying vec3 lightDir;
			varying vec3 normal;

			void main( void )
			{
				vec3 lightDirN = normalize( lightDir );
				vec3 normalN = normalize( normal );
				float nDotL = dot( normalN, lightDirN ); 

				vec4 color = cellColor * texture2D( baseMap, vec2(nDotL, 0.0) );

				gl_FragColor = ( color );
			}
		";

        #endregion

        #region Pass-1

        /// <summary>
        /// Vertices are pushed out along their object-space normal by scale units before
        /// projection, so the shell grows with lineWidth in model units rather than pixels.
        /// </summary>
        private string vertPass1 = @"
			uniform float scale;
			void main(void)
			{
				vec4 pos = gl_Vertex;
				pos.xyz += gl_Normal * scale;
				gl_Position = gl_ModelViewProjectionMatrix * pos;
			}
		";

        private string fragPass1 = @"
			uniform vec4 outlineColor;
			void main(void)
			{
				gl_FragColor = outlineColor;
			}
		";

        #endregion

        /// <summary>
        /// Passes is set to 2 so that the base Render loop runs both the shading pass and the
        /// outline pass.
        /// </summary>
        public CellShadedMaterial() {
            Passes = 2;
            shaderPass0 = ShaderManager.LoadShaderByString("material.CellShaderPass0", vertPass0, fragPass0);
            shaderPass1 = ShaderManager.LoadShaderByString("material.CellShaderPass1", vertPass1, fragPass1);
        }

        protected override void Bind(int pass) {
            base.Bind(pass);
            switch (pass) {
                case 0:
                    GL.Color4(CellColor);
                    shaderPass0.Bind();
                    CellGradient.Bind(0);
                    shaderPass0.SetUniform("baseMap", 0);
                    break;

                case 1:
                    shaderPass1.Bind();
                    // Culling front faces leaves only the back faces of the inflated shell, which
                    // show as a rim around the pass-0 surface.
                    GL.CullFace(CullFaceMode.Front);
                    shaderPass1.SetUniform("outlineColor", OutlineColor);
                    shaderPass1.SetUniform("scale", lineWidth);
                    break;
            }

        }

        protected override void UnBind(int pass) {
            base.UnBind(pass);
            switch (pass) {
                case 0:
                    break;
                case 1:
                    // Back-face culling is restored and the shader unbound only after the outline
                    // pass.
                    GL.CullFace(CullFaceMode.Back);
                    Shader.UnBind();
                    break;
            }
        }

        public override void FreeGL() {
            shaderPass0.DeleteProgram();
            shaderPass1.DeleteProgram();
            foreach (SceneNode node in Children) {
                node.FreeGL();
            }
        }
    }

    /// <summary>
    /// The diffuse map reads coordinate set 0 and the light map reads set 1. Besides the default
    /// combined technique, two more techniques show each map alone.
    /// </summary>
    public class LightmapMaterial : MaterialBase {
        public String EffectFilename;
        public int Technique;
        public String FallbackMaterial;
        public TextureFile DiffuseMap;
        public TextureFile LightMap;
        public int DiffuseChannel;
        public int LightChannel;


        private Shader shader;

        private string vertProg = @"
			varying float eyeDist;

			void main( void )
			{
				gl_Position = ftransform();
				eyeDist = length(gl_Position);
				gl_TexCoord[0] = gl_MultiTexCoord0;
				gl_TexCoord[1] = gl_MultiTexCoord1;
			}
		";

        /// <summary>
        /// The colour is base times light, but alpha comes from the base texture alone, so the
        /// light map cannot change transparency. Fog is applied last.
        /// </summary>
        private string fragProgDefault = @"
			uniform sampler2D baseMap;
			uniform sampler2D lightMap;

			uniform bool fog;
			uniform float fogStart;
			uniform float fogEnd;
			uniform vec4 fogColor;

			varying float eyeDist;

			void main( void )
			{
				vec4 light = texture2D( lightMap, gl_TexCoord[1].xy);
				vec4 base = texture2D( baseMap, gl_TexCoord[0].xy);
				vec4 color = base * light;
				color.a = base.a;
				if (fog) {
					float f = (fogEnd - eyeDist) / (fogEnd - fogStart);
					f = clamp(f, 0.0, 1.0);
					color = (f * color) + (1.0-f) * fogColor;
				}
				gl_FragColor = color;
			}
		";

        private string fragProgDiffuse = @"
			uniform sampler2D baseMap;
			uniform sampler2D lightMap;
			varying float eyeDist;

			void main( void )
			{
				vec4 base = texture2D( baseMap, gl_TexCoord[0].xy);
				gl_FragColor = base;
			}
		";

        private string fragProgLight = @"
			uniform sampler2D baseMap;
			uniform sampler2D lightMap;
			varying float eyeDist;

			void main( void )
			{
				vec4 light = texture2D( lightMap, gl_TexCoord[1].xy);
				gl_FragColor = light;
			}
		";

        public LightmapMaterial() {
            shader = ShaderManager.LoadShaderByString("material.LightMapper", vertProg, fragProgDefault);
            shader.AddTechnique("diffuse map only", vertProg, fragProgDiffuse);
            shader.AddTechnique("light map only", vertProg, fragProgLight);
        }


        /// <summary>
        /// The shader is bound before the textures here, unlike the other materials. Both maps must
        /// be non-null. The uniforms point baseMap at unit 0 and lightMap at unit 1.
        /// </summary>
        protected override void Bind(int pass) {
            base.Bind(pass);

            shader.Bind();
            DiffuseMap.Bind(0);
            LightMap.Bind(1);

            if (Owner.FogMode == Scene3d.FogEnum.Linear) {
                shader.SetUniform("fog", 666);
                shader.SetUniform("fogStart", Owner.FogStart);
                shader.SetUniform("fogEnd", Owner.FogEnd);
                shader.SetUniform("fogColor", Owner.FogColor);
            }
            else {
                shader.SetUniform("fog", 0);
            }
            shader.SetUniform("baseMap", 0);
            shader.SetUniform("lightMap", 1);
        }

        protected override void UnBind(int pass) {
            base.UnBind(pass);
            Shader.UnBind();
        }

        public override void FreeGL() {
            shader.DeleteProgram();
            foreach (SceneNode node in Children) {
                node.FreeGL();
            }
        }
    }

    public class StandardMaterial : MaterialBase {
        public Vector4 AmbientColor = new Vector4();
        public Vector4 DiffuseColor = new Vector4();
        public Vector4 SpecularColor = new Vector4();
        public int SpecularLevel = 0;
        public int Glossiness = 0;
        public Vector4 SelfIllumination = new Vector4();
        public Texture DiffuseMap = null;
        private Shader shader;

        /// <summary>
        /// When lit, the front ambient is multiplied by the global ambient; otherwise the material
        /// ambient is used directly. The light direction is taken from light source 0 in eye space.
        /// </summary>
        private string vertProg = @"
			uniform bool lit;
			varying vec3 viewDirection;
			varying vec3 lightDirection;
			varying vec3 normal;
			varying vec4 ambientGlobal;
			varying float eyeDist;

			void main( void )
			{
				gl_Position = ftransform();
				gl_TexCoord[0] = gl_MultiTexCoord0;
				vec4 objectPosition = gl_ModelViewMatrix * gl_Vertex;
				viewDirection = -objectPosition.xyz;
				vec4 lightPosition = gl_LightSource[0].position;
				lightDirection = lightPosition.xyz - objectPosition.xyz;
				normal = gl_NormalMatrix * gl_Normal;
				if (lit) {
					ambientGlobal = gl_LightModel.ambient * gl_FrontMaterial.ambient;
				} else {
					ambientGlobal = gl_FrontMaterial.ambient;
				}
				eyeDist = length(gl_Position);
			}
		";

        /// <summary>
        /// Unlit, the colour is ambient plus the base colour. Lit, the diffuse term scales by the
        /// clamped N·L and a Phong term is added, using the reflection of the light against the
        /// view vector raised to the shininess. Alpha comes from the texture when textured and from
        /// the ambient alpha otherwise.
        /// </summary>
        private string fragProg = @"
			uniform sampler2D diffuseMap;
			uniform bool textured;
			uniform bool lit;
			uniform bool fog;
			uniform float fogStart;
			uniform float fogEnd;
			uniform vec4 fogColor;

			varying float eyeDist;
			varying vec3 viewDirection;
			varying vec3 lightDirection;
			varying vec3 normal;
			varying vec4 ambientGlobal;

			void main( void )
			{
				vec3 lightDirectionN = normalize(lightDirection);
				vec3 normalN = normalize(normal);
				float nDotL = max(0.0, dot( normalN, lightDirectionN));

				vec4 color = ambientGlobal;

				vec4 baseColor;
				float alpha = ambientGlobal.a;
				if (textured) {
					baseColor = texture2D(diffuseMap, gl_TexCoord[0].xy);
					alpha = baseColor.a;
				} else {
					baseColor = gl_FrontMaterial.diffuse;
				}

				vec4 totalAmbient = vec4(0, 0, 0, 0); 
				vec4 totalDiffuse = vec4(0, 0, 0, 0);
				vec4 totalSpecular = vec4(0, 0, 0, 0);
				if (lit) {
					vec3 reflection = reflect(-lightDirectionN, normalN);
					vec3 viewDirectionN = normalize(viewDirection);
					float rDotV = max(0.0, dot(reflection, viewDirectionN));

					totalDiffuse = baseColor * gl_LightSource[0].diffuse * nDotL;
					totalSpecular = gl_FrontMaterial.specular * gl_LightSource[0].specular * (pow(rDotV, gl_FrontMaterial.shininess));
				} else {
					totalDiffuse = baseColor;
				}
				color += (totalDiffuse + totalSpecular);
				color.a = alpha;
				if (fog) {
					float f = (fogEnd - eyeDist) / (fogEnd - fogStart);
					f = clamp(f, 0.0, 1.0);
					color = (f * color) + (1.0-f) * fogColor;
				}
				gl_FragColor = color;
			}
		";


        public StandardMaterial() {
            shader = ShaderManager.LoadShaderByString("material.Standard", vertProg, fragProg);
        }

        protected override void Bind(int pass) {

            GL.Material(MaterialFace.Front, MaterialParameter.Ambient, Util.Vector4ToArray(AmbientColor));
            GL.Material(MaterialFace.Front, MaterialParameter.Diffuse, Util.Vector4ToArray(DiffuseColor));
            // SpecularLevel is scaled against 128, so a level of 64 halves the specular colour.
            Vector4 specularColor = SpecularColor * (SpecularLevel / 128.0f);
            GL.Material(MaterialFace.Front, MaterialParameter.Specular, Util.Vector4ToArray(specularColor));

            // Glossiness is treated as a percentage of OpenGL's 0–128 shininess range; 50 becomes
            // 64.
            float glossiness = Glossiness * 128f / 100f;
            GL.Material(MaterialFace.Front, MaterialParameter.Shininess, glossiness);
            GL.Material(MaterialFace.Front, MaterialParameter.Emission, Util.Vector4ToArray(SelfIllumination));
            // Alpha blending is enabled here and left on after UnBind.
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            shader.Bind();

            // A null DiffuseMap switches the shader to the material's diffuse colour instead of
            // sampling unit 0.
            if (DiffuseMap != null) {
                shader.SetUniform("textured", 666);
                DiffuseMap.Bind(0);
            }
            else {
                shader.SetUniform("textured", 0);
            }

            // The lit flag follows whether the owning scene contains lights. Without lights the
            // shader skips the N·L and specular terms entirely.
            if (Owner.ContainsLights) {
                shader.SetUniform("lit", 666);
            }
            else {
                shader.SetUniform("lit", 0);
            }

            if (Owner.FogMode == Scene3d.FogEnum.Linear) {
                shader.SetUniform("fog", 666);
                shader.SetUniform("fogStart", Owner.FogStart);
                shader.SetUniform("fogEnd", Owner.FogEnd);
                shader.SetUniform("fogColor", Owner.FogColor);
            }
            else {
                shader.SetUniform("fog", 0);
            }
            shader.SetUniform("diffuseMap", 0);

            base.Bind(pass);

        }

        protected override void UnBind(int pass) {
            base.UnBind(pass);
            Shader.UnBind();
        }

        public override void FreeGL() {
            shader.DeleteProgram();
            foreach (SceneNode node in Children) {
                node.FreeGL();
            }
        }
    }

    public class DefaultMaterial : MaterialBase {
        private Shader shader;

        /// <summary>
        /// Each normal component is remapped from -1..1 to 0..1, so a normal of (0, 0, 1) becomes
        /// the colour (0.5, 0.5, 1).
        /// </summary>
        private string vertProg = @"
			varying vec4 Normal;

			void main( void )
			{
				gl_Position = ftransform();
				Normal = (vec4(gl_Normal.xyz, 0.0) + vec4(1.0)) / vec4(2.0);
			}
		";
        private string fragProg = @"
			varying vec4 Normal;

			void main( void )
			{
				vec4 color = vec4( 0.0, 0.0, 0.0, 1.0 );
				color.xyz = Normal.xyz;
				gl_FragColor = color;
			}
		";

        public DefaultMaterial() {
            shader = ShaderManager.LoadShaderByString("material.ShowNormals", vertProg, fragProg);
        }

        protected override void Bind(int pass) {
            base.Bind(pass);
            shader.Bind();
        }

        protected override void UnBind(int pass) {
            base.UnBind(pass);
            Shader.UnBind();
        }

        public override void FreeGL() {
            shader.DeleteProgram();
            foreach (SceneNode node in Children) {
                node.FreeGL();
            }
        }
    }
}
