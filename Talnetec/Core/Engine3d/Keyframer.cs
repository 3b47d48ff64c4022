/*
 * Stores an animation as one Channel per ChannelType component, fed keyframes at given times
 * through the Add methods. Vector and quaternion keys are split into scalar components, so one
 * call writes the same time into three or four channels. Callers read channels back through the
 * indexer. Draw samples the three position channels to plot the path with immediate-mode OpenGL.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core.Engine3d
{
    [System.Serializable]
    public class Keyframer
    {

        public enum ChannelType
        {
            Pos_x = 0, Pos_y, Pos_z, Rotation_x, Rotation_y, Rotation_z, Rotation_w, Look_x, Look_y, Look_z, Scale_x, Scale_y, Scale_z, Roll
        }
        public string Method;
        /// <summary>
        /// The constructor fills this with a Channel for every ChannelType value, so the indexer
        /// and the Add methods never hit a missing key.
        /// </summary>
        Dictionary<ChannelType, Channel> anim;

        public Keyframer()
        {
            anim = new Dictionary<ChannelType, Channel>();
            foreach (ChannelType i in Enum.GetValues(typeof(ChannelType)))
            {
                anim[i] = new Channel();
            }
            // Only the four quaternion channels are set to Linear here; every other channel keeps
            // whatever type a new Channel starts with.
            anim[ChannelType.Rotation_x].Type = Channel.InterpolationType.Linear;
            anim[ChannelType.Rotation_y].Type = Channel.InterpolationType.Linear;
            anim[ChannelType.Rotation_z].Type = Channel.InterpolationType.Linear;
            anim[ChannelType.Rotation_w].Type = Channel.InterpolationType.Linear;
        }

        public Channel this[ChannelType channelType]
        {
            get
            {
                return anim[channelType];
            }
        }
        public void AddRoll(float time, float v)
        {
            anim[ChannelType.Roll].SetKeyframe(new Channel.Keyframe(time, v));
        }
        public void AddScale(float time, Vector3 v)
        {
            anim[ChannelType.Scale_x].SetKeyframe(new Channel.Keyframe(time, v.X));
            anim[ChannelType.Scale_y].SetKeyframe(new Channel.Keyframe(time, v.Y));
            anim[ChannelType.Scale_z].SetKeyframe(new Channel.Keyframe(time, v.Z));
        }
        /// <summary>
        /// Each quaternion component goes into its own channel and is interpolated separately from
        /// the other three.
        /// </summary>
        public void AddRotation(float time, Quaternion q)
        {
            anim[ChannelType.Rotation_w].SetKeyframe(new Channel.Keyframe(time, q.W));
            anim[ChannelType.Rotation_x].SetKeyframe(new Channel.Keyframe(time, q.X));
            anim[ChannelType.Rotation_y].SetKeyframe(new Channel.Keyframe(time, q.Y));
            anim[ChannelType.Rotation_z].SetKeyframe(new Channel.Keyframe(time, q.Z));
        }

        public void AddPosition(float time, Vector3 v)
        {
            anim[ChannelType.Pos_x].SetKeyframe(new Channel.Keyframe(time, v.X));
            anim[ChannelType.Pos_y].SetKeyframe(new Channel.Keyframe(time, v.Y));
            anim[ChannelType.Pos_z].SetKeyframe(new Channel.Keyframe(time, v.Z));
        }
        public void AddLookat(float time, Vector3 v)
        {
            anim[ChannelType.Look_x].SetKeyframe(new Channel.Keyframe(time, v.X));
            anim[ChannelType.Look_y].SetKeyframe(new Channel.Keyframe(time, v.Y));
            anim[ChannelType.Look_z].SetKeyframe(new Channel.Keyframe(time, v.Z));
        }


        /// <summary>
        /// Catmull-Rom segment between p2 and p3, with p1 and p4 as neighbours: t = 0 gives p2 and
        /// t = 1 gives p3. For p1 = p2 = 0, p3 = p4 = 1 and t = 0.5, the bracket is 0 + 0.5 +
        /// 3·0.25 − 2·0.125 = 1, so the result is 0.5.
        /// </summary>
        public static float CatmullRomSpline(float p1,
            float p2,
            float p3,
            float p4,
            float t)
        {
            return 0.5f *
              ((2.0f * p2) +
              (-p1 + p3) * t +
              (2.0f * p1 - 5.0f * p2 + 4 * p3 - p4) * t * t +
              (-p1 + 3.0f * p2 - 3.0f * p3 + p4) * t * t * t);
        }

        /// <summary>
        /// Draws a red line strip through positions sampled at t = 0, 0.1, 0.2 and so on while t
        /// stays below 0.9. Texturing and blending are off during the strip and switched back on
        /// afterwards, whatever their earlier state was.
        /// </summary>
        public void Draw()
        {
            GL.Disable(EnableCap.Texture2D);
            GL.Disable(EnableCap.Blend);
            GL.LineWidth(4.0f);
            GL.Begin(BeginMode.LineStrip);
            GL.Color3(1, 0, 0);
            for (float t = 0; t < 0.9; t += 0.1f)
            {
                GL.Vertex3(
                        this[ChannelType.Pos_x].GetInterpolatedKeyframe(t),
                        this[ChannelType.Pos_y].GetInterpolatedKeyframe(t),
                        this[ChannelType.Pos_z].GetInterpolatedKeyframe(t)
                    );
            }
            // Resets the current colour to white so that later drawing is not tinted red.
            GL.Color3(1, 1, 1);
            GL.End();
            GL.Enable(EnableCap.Texture2D);
            GL.Enable(EnableCap.Blend);

        }
    }
}
