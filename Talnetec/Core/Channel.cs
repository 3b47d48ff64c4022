/*
 * Stores time-stamped keyframes and evaluates a smooth or stepped value at any time between them.
 * Keyframes are kept in a list sorted by time. GetInterpolatedKeyframe finds the key at or before
 * the requested time, works out how far the time lies toward the next key, and blends their values
 * according to Type. Every index lookup goes through getKeyByIndex, which clamps the index, so
 * neighbours before the first key or past the last key resolve to the end keys.
 * GetInterpolatedKeyframeNormalized maps 0..1 onto the span from zero to the last key's time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talnetec.Core
{
    [Serializable]
    public sealed class Channel
    {

        [Serializable]
        public class Keyframe
        {
            public float Time;
            public float Value;

            public Keyframe(float time, float v)
            {
                Value = v;
                Time = time;
            }
        };
        /// <summary>
        /// Selects the blend used by GetInterpolatedKeyframe; Bezier has no case there, so choosing
        /// it throws.
        /// </summary>
        public enum InterpolationType
        {
            Linear,
            Sawtooth,
            CatmullRomSpline,
            Bezier,
            Block,
        };

        public InterpolationType Type;
        /// <summary>
        /// Keyed by Keyframe.Time, so the Values collection is always in ascending time order and
        /// index arithmetic gives the time neighbours.
        /// </summary>
        private SortedList<float, Channel.Keyframe> keyframes;

        // Constructor
        public Channel()
        {
            keyframes = new SortedList<float, Channel.Keyframe>();
            Type = InterpolationType.CatmullRomSpline;
        }

        public float LastKeyframeTime
        {
            get
            {
                // Count is one past the last index; the clamp in getKeyByIndex pulls it back to
                // Count - 1, the latest key.
                return getKeyByIndex(keyframes.Count).Time;
            }
        }

        /// <summary>
        /// Returns the index of the last key whose Time is &lt;= time, -1 when time precedes every
        /// key, and Count - 1 when it is past them all. With keys at 0, 1 and 2 and time 1.5, keys
        /// 0 and 1 pass and key 2 stops the loop, giving 1.
        /// </summary>
        private int GetFloorKeyIndex(float time)
        {
            int i = 0;
            foreach (KeyValuePair<float, Keyframe> t in keyframes)
            {
                if (t.Value.Time > time) return i - 1;
                i++;
            }
            return i - 1;
        }

        private Keyframe getKeyByIndex(int i)
        {
            // The clamp lets callers ask for pos0 - 1 or pos0 + 2 near the ends and get the first
            // or last key instead of an out-of-range exception.
            return keyframes.Values[Util.Clamp(i, 0, keyframes.Count - 1)];
        }

        public void SetKeyframe(Keyframe k)
        {
            // Indexing by time replaces any existing key at exactly the same time instead of
            // adding a duplicate.
            keyframes[k.Time] = k;
        }

        public float GetInterpolatedKeyframeNormalized(float offset)
        {
            if (keyframes.Count == 0) return 0;
            // An offset of 0.5 with the last key at 8 evaluates at time 4.
            return GetInterpolatedKeyframe(offset*LastKeyframeTime);
        }

        public float GetInterpolatedKeyframe(float time)
        {
            if (keyframes.Count == 0) return 0;
            // A single key has no neighbour to blend with, so its value is constant.
            if (keyframes.Count == 1) return getKeyByIndex(0).Value;

            var pos0 = GetFloorKeyIndex(time);

            var pos1 = pos0 + 1;

            float delta;
            
            // The equal-time case happens when both indices clamp to the same key, either before
            // the first key (-1 and 0) or past the last (Count - 1 and Count). Forcing delta to 0
            // avoids dividing by zero and holds the end value.
            if (getKeyByIndex(pos1).Time == getKeyByIndex(pos0).Time)
                delta = 0;
            else
                delta = (time - getKeyByIndex(pos0).Time)/
                        (getKeyByIndex(pos1).Time - getKeyByIndex(pos0).Time);
            float value = 0;
            switch (Type)
            {
               case InterpolationType.Block:
                    value = getKeyByIndex(pos0).Value;
                    break;
                case InterpolationType.Sawtooth:
                    // Ramps from 0 up toward the floor key's value across each interval, then
                    // jumps back at the next key.
                    value = getKeyByIndex(pos0).Value*delta;
                    break;
                case InterpolationType.Linear:
                    value = getKeyByIndex(pos0).Value*(1-delta) + getKeyByIndex(pos0 + 1).Value*delta;
                    break;
                case InterpolationType.CatmullRomSpline:
                    // The four control points are the keys around the interval, clamped at the
                    // ends, so the first and last values are repeated there.
                    value = Engine3d.Keyframer.CatmullRomSpline(
                                getKeyByIndex(pos0 - 1).Value,
                                getKeyByIndex(pos0).Value, 
                                getKeyByIndex(pos0 + 1).Value, 
                                getKeyByIndex(pos0 + 2).Value, 
                                delta);
                    break;
                default:
                    throw new global::Talnetec.Core.Error("type " + Type + " not implemented");

            }
            return value;
        }

    
    }
}
