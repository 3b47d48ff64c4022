/*
 * Draws a texture with its colours adjusted in hue, saturation and intensity space. Initialize
 * compiles a fragment shader that converts each pixel to hue, saturation and intensity, scales and
 * offsets each component, and converts back to RGB. Draw evaluates six Parser expressions at the
 * effect's Timer, uploads the results as shader uniforms, and draws Image on a screen-aligned
 * quad. The Parameter properties expose the expressions and the image so Effect's XML loading and
 * saving can reach them.
 */
namespace Talnetec.Effects
{
    using System.ComponentModel;
    using Talnetec.Core;
    using System.Collections.Generic;

    public class Hsv : Effect
    {
        /// <summary>
        /// Defaults leave colours unchanged: a scale of 1 with a bias of 0, and a hue bias of 1,
        /// which the shader's fract wraps back to the same hue.
        /// </summary>
        private Parser m_HueBias = new Parser("1");
        private Parser m_SaturationScale = new Parser("1");
        private Parser m_SaturationBias = new Parser("0");
        private Parser m_IntensityScale = new Parser("1");
        private Parser m_IntensityBias = new Parser("0");
        private Parser m_HueScale = new Parser("1");
        /// <summary>
        /// Sampled as texture unit 0 and drawn by Util.DrawQuad; nothing is drawn from it until it
        /// is assigned.
        /// </summary>
        private Texture m_Image;
        
        private Shader shader;

        [Parameter]
        [DefaultValue(typeof(Parser), "1")]
        public Parser HueBias
        {
            get { return m_HueBias; }
            set { m_HueBias = value; }
        }

        [Parameter]
        [DefaultValue(typeof(Parser), "1")]

        public Parser SaturationScale
        {
            get { return m_SaturationScale; }
            set { m_SaturationScale = value; }
        }

        [Parameter]
        [DefaultValue(typeof(Parser), "0")]

        public Parser SaturationBias
        {
            get { return m_SaturationBias; }
            set { m_SaturationBias = value; }
        }

        [Parameter]
        [DefaultValue(typeof(Parser), "1")]

        public Parser IntensityScale
        {
            get { return m_IntensityScale; }
            set { m_IntensityScale = value; }
        }

        [Parameter]
        [DefaultValue(typeof(Parser), "0")]

        public Parser IntensityBias
        {
            get { return m_IntensityBias; }
            set { m_IntensityBias = value; }
        }

        [Parameter]
        [DefaultValue(typeof(Parser), "1")]
        public Parser HueScale
        {
            get { return m_HueScale; }
            set { m_HueScale = value; }
        }

        [Parameter]
        public Texture Image
        {
            get { return m_Image; }
            set { m_Image = value; }
        }

        /// <summary>
        /// Hue comes from the acos formula divided by 2π, giving 0..1, and is mirrored when blue
        /// exceeds green. Intensity is the RGB mean, and saturation is 1 minus the smallest channel
        /// over intensity. After scaling, hue wraps with fract: hue 0.9, scale 1 and bias 0.25 give
        /// 0.15. Saturation and intensity are clamped to 0..1. Hue falls into one of three sectors
        /// of a third each, x is that sector's centre (1/6, 3/6 or 5/6), and the computed
        /// components are rotated into RGB order for that sector. Alpha passes through unchanged.
        /// </summary>
        static string fragmentShaderProg = @"
uniform sampler2D Image;
uniform float HueBias;
uniform float SaturationScale;
uniform float SaturationBias;
uniform float IntensityScale;
uniform float IntensityBias;
uniform float HueScale;

const float PI2 = 6.2831853;
const float rt3 = 1.0 / 1.73205081; // 1.0 / sqrt(3)

void main(void)
{
   vec4 rgba = texture2D(Image, gl_TexCoord[0].xy);

   float r = rgba.r;
   float g = rgba.g;
   float b = rgba.b;

   float rg = r - g;
   float rb = r - b;
   // Hue
   float h = acos((rg + rb) / (2.0 * sqrt(rg * rg + rb * (g - b)))) / PI2;
   if (b > g) h = 1.0 - h;

   // Intensity
   float i = (r + g + b) / 3.0;
   // Saturation
   float s = 1.0 - min(min(r, g), b) / i;

   vec4 hsi = vec4(h,s,i, 0.0);

   // Scale and bias our components
   h = fract (hsi.r * HueScale        + HueBias);
   s = clamp (hsi.g * SaturationScale + SaturationBias, 0.0, 1.0);
   i = clamp (hsi.b * IntensityScale  + IntensityBias, 0.0, 1.0);

   float h3 = 3.0 * h;
   float x = (2.0 * floor(h3) + 1.0) / 6.0;

   // Get our rgb components
   r = (1.0 - s) * i;
   float H = rt3 * tan((h - x) * PI2);
   b = ((3.0 + 3.0 * H) * i - (1.0 + 3.0 * H) * r) / 2.0;
   g = 3.0 * i - b - r;

   // Put them in right order
   vec3 rgb;
   if (h3 < 1.0){
      rgb = vec3(g, b, r);
   } else if (h3 < 2.0){
      rgb = vec3(r, g, b);
   } else {
      rgb = vec3(b, r, g);
   }

   gl_FragColor = vec4(rgb, rgba.a);
}
";

       
        /// <summary>
        /// Must run before Draw, which uses the compiled shader; the program is registered under
        /// the class name.
        /// </summary>
        public override void Initialize ()
        {
            this.shader = ShaderManager.LoadShaderByString(GetType().Name, ShaderManager.VertexShaderScreenAlignedQuad, fragmentShaderProg);
        }

        public override object Draw()
        {
            setBlend();
            // The keys must match the uniform names declared in fragmentShaderProg, since each key
            // is used directly as the uniform name.
            Dictionary<string, Parser> Params = new Dictionary<string, Parser>(){
                    { "HueBias", m_HueBias }, 
                            {"SaturationScale", m_SaturationScale },
                            {"SaturationBias", m_SaturationBias },
                            {"IntensityScale", m_IntensityScale },
                            {"IntensityBias", m_IntensityBias },
                            {"HueScale", m_HueScale }
            };
            shader.Bind();
            foreach (KeyValuePair<string, global::Talnetec.Core.Parser> pair in Params)
            {
                // Variable slot 0 of each expression is set to Timer before it is evaluated, so
                // the uniforms follow the effect's time on every frame.
                pair.Value.SetVar(0, this.Timer);

                shader.SetUniform(pair.Key, pair.Value.Get(Timer));
            }
            shader.Bind();
            // The sampler uniform is set to 0, the texture unit the Image sampler reads from.
            shader.SetUniform("Image", 0);
            
            Util.DrawQuad(m_Image);

            // Unbinding after the quad keeps this program from applying to whatever is drawn next.
            Shader.UnBind();

            return 0;
        }
    }
}
