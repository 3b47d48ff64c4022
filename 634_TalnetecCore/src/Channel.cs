/*
 * Stores one animated scalar as keyframes sorted by time and samples it at any time with the
 * chosen interpolation. GetFloorKeyIndex finds the key at or before a time, and getKeyByIndex
 * clamps every index into range, so sampling before the first or after the last key gives an end
 * value instead of failing.
 */
using System;
using System.Collections.Generic;
using Talnetec.Core.Log;
using Talnetec.Core.Math3d;

namespace Talnetec.Core {
    [Serializable()]
    public sealed class Channel
    {
            // An interpolation method to use in between key frames.
        public enum InterpolationType
        {
            Linear, // obvious
            Sawtooth, // linear w/ instant reset
            CatmullRomSpline, // See Keyframer for description
            Bezier,
            Block, // Stay on the last keyframe until the next one occurs (eg. animate between states)
        }

        [Serializable()]
        public class Keyframe
        {
            public float Time;
            public float Value;

            public Keyframe(float time, float v)
            {
                this.Value = v; this.Time = time;
            }
        }

        // keyframes dictionary
        SortedList<float, Keyframe> keyframes;

        public Channel()
        {
            keyframes = new SortedList<float, Keyframe>();
            // default spline = catrom
            Type = InterpolationType.CatmullRomSpline;
        }

        public InterpolationType Type;

        public float LastKeyframeTime
        {
            // getKeyByIndex clamps Count down to Count-1, so this is the last key's time; with no
            // keys it is 0.
            get { return keyframes.Count == 0 ? 0 : getKeyByIndex(keyframes.Count).Time; }
        }

        // get the largest time less than or equal to x
        private int GetFloorKeyIndex(float time)
        {
            // Returns the index of the last key whose time is at most the argument, -1 when the
            // time precedes the first key. Keys at 0, 5 and 10 with time 7 give 1.
            int count = 0;
            foreach(KeyValuePair<float, Keyframe> pair in keyframes)
            {
                if(pair.Value.Time > time)
                    return count-1;
                count++;
            }
            return count-1;
        }

        private Keyframe getKeyByIndex(int i)
        {
            // Clamping lets index-1, index+2 and the -1 from GetFloorKeyIndex all read an end key;
            // at least one key must exist.
            if(i >= keyframes.Count-1)
                i = keyframes.Count-1;
            if(i < 0)
                i = 0;
            return keyframes.Values[i];
        }

        public void SetKeyframe(Keyframe k)
        {
            // The list key is the key's Time at insert, so a key at the same time replaces the old
            // one and later changes to Time do not re-sort it.
            keyframes[k.Time] = k;
        }
        
        /* offset normalized to the time of the last keyframe,
         * e.g. 0.5 gives the value at half of the last keyframe time
        */
        public float GetInterpolatedKeyframeNormalized(float offset)
        {
            return GetInterpolatedKeyframe(offset * LastKeyframeTime);
        }

        public float GetInterpolatedKeyframe(float time)
        {
            if(keyframes.Count == 0) return 0;
            if(keyframes.Count == 1) 
            {
                return getKeyByIndex(0).Value;
            }
            int index = GetFloorKeyIndex(time);
            int nextindex = index + 1;
            float offset;
            // Equal times only arise when both indices clamp to the same end key; offset 0 then
            // holds that key and avoids dividing by zero. Keys at 0 (value 2) and 10 (value 6) at
            // time 2.5 give offset 0.25.
            if(getKeyByIndex(nextindex).Time == getKeyByIndex(index).Time)
                offset = 0;
            else
                offset = ((time-getKeyByIndex(index).Time) / (getKeyByIndex(nextindex).Time - getKeyByIndex(index).Time));
            
            float output = 0;
            switch(Type)
            {
                case InterpolationType.Block:
                    output = getKeyByIndex(index).Value;
                    break;
                // In that example this is 2 * 0.25 = 0.5, ramping up from 0 and dropping back at
                // the next key.
                case InterpolationType.Sawtooth:
                    output = getKeyByIndex(index).Value * offset;
                    break;
                case InterpolationType.Linear:
                    // In that example 2 * 0.75 + 6 * 0.25 = 3.
                    output = getKeyByIndex(index ).Value * (1.0f-offset) + getKeyByIndex(index+1).Value * offset;
                    break;
                case InterpolationType.CatmullRomSpline:
                    // The clamped neighbours make the first and last segments reuse the end keys
                    // as outer control points.
                    output = Keyframer.CatmullRomSpline(getKeyByIndex(index-1).Value, getKeyByIndex(index).Value, getKeyByIndex(index+1).Value, getKeyByIndex(index+2).Value, offset);
                    break;
                default:
                    throw new Error("type " + Type + " not implemented");
            }
            return output;
        }
    }
}
