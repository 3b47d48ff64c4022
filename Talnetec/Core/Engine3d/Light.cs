/*
 * Light is a scene-graph light node whose Render does nothing; doGL pushes its settings into one
 * of OpenGL's eight fixed-function light slots. It takes the position from a PRSAnimation child
 * when there is one and otherwise from Position.
 */
using System;
using Talnetec.Core.SceneGraph;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core.Engine3d {
    public class Light : SceneNode {
        public Vector3 Position = new Vector3();
        public Vector4 Rotation = new Vector4();
        public int LightNr = 0;
        public LightType Type;
        public Vector4 Color = new Vector4();
        public float Multiplier = 0.0f;
        public float NearAttenStart = 0.0f;
        public float NearAttenEnd;
        public float FarAttenStart;
        public float FarAttenEnd;
        public LightAttenuationType AttenType;
        public float AttenRadius = 0.0f;

        public override string ToString() {
            String result = "";
            result += Name + " ";
            result += Position + " ";
            result += Rotation + " ";
            if (Parent != null) {
                result += Parent.Name + " ";
            }

            result += "Color: " + Color + " ";
            result += "Type: " + Type + " ";
            return result;
        }

        #region IRenderable Members

        public override void Render() {
        }

        #endregion

        /// <summary>
        /// Slots 0 to 7 map onto Light0 to Light7. Any other LightNr, including a negative one,
        /// throws before any GL state is touched.
        /// </summary>
        public void doGL(float time) {
            var diffuse = new Vector4(1f, 1f, 1f, 1f);
            LightName lightNr;
            switch( LightNr ) {
                case 0: lightNr = LightName.Light0; break;
                case 1: lightNr = LightName.Light1; break;
                case 2: lightNr = LightName.Light2; break;
                case 3: lightNr = LightName.Light3; break;
                case 4: lightNr = LightName.Light4; break;
                case 5: lightNr = LightName.Light5; break;
                case 6: lightNr = LightName.Light6; break;
                case 7: lightNr = LightName.Light7; break;
                default:
                    throw new Error("more than 8 lights used");
            }
            // Ambient and diffuse both get Color scaled by Multiplier. Specular gets white scaled
            // by Multiplier, so Multiplier 0.5 gives (0.5, 0.5, 0.5, 0.5).
            GL.Light(lightNr, LightParameter.Ambient,  Util.Vector4ToArray(Multiplier * Color));
            GL.Light(lightNr, LightParameter.Diffuse,  Util.Vector4ToArray(Color * Multiplier));
            GL.Light(lightNr, LightParameter.Specular, Util.Vector4ToArray(diffuse * Multiplier));
            // With these factors the fixed-function falloff is 1/(1 + 0.01*d), plus whatever
            // quadratic term is already set. A light 100 units away therefore reaches half
            // strength.
            GL.Light(lightNr, LightParameter.ConstantAttenuation, 1.0f);
            GL.Light(lightNr, LightParameter.LinearAttenuation, 0.01f);
            Vector3 tempPos = new Vector3(Position);
            // Every PRSAnimation child that has a Position track overwrites tempPos, so the last
            // one in Children wins. If there is no such child, the static Position is kept.
            foreach (var child in Children) {
                if (child is PRSAnimation) {
                    PRSAnimation prsa = (PRSAnimation)child;
                    if (prsa.Position != null) {
                        tempPos = prsa.Position.getValue(time, Position);
                    }
                }
            }
            
            // W = 1 makes this a positional light rather than a directional one. OpenGL transforms
            // the position by the modelview matrix current at this call.
            Vector4 position = new Vector4(tempPos.X, tempPos.Y, tempPos.Z, 1.0f );
            GL.Light(lightNr, LightParameter.Position, Util.Vector4ToArray(position));

        }
    }
}
