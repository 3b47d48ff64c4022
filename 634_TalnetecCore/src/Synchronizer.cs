/*
 * Holds up to 255 channels indexed by id, read from an XML file, and samples every loaded one at a
 * single time into Samples, keyed by channel index. Each keyframe gets value 1, so a channel's
 * curve depends only on its key times and interpolation type.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Xml;

namespace Talnetec.Core {
    public sealed class Synchronizer {
        public const int ChannelCount = 255;

        private Channel[] TimeMatrix;
        public Hashtable Samples = new Hashtable();
        public Synchronizer() {
            TimeMatrix = new Channel[ChannelCount];
        }

        public void Load(string filename) {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            foreach(XmlNode channelnode in xmlDoc.SelectNodes("//Synchronizer/Channel")) {
                Channel chan = new Channel();
                int id = Convert.ToInt32(channelnode.Attributes.GetNamedItem("id").InnerText);
                // Debug.Assert is dropped from release builds, where an id of 255 or more, or
                // below 0, throws from the array; a repeated id replaces the earlier channel.
                Debug.Assert(id < ChannelCount, "max # of channels is " + ChannelCount);
                TimeMatrix[id] = chan;
                Debug.WriteLine("processing channel : [" + id + "]");
                Debug.WriteLine("processing channel : [" + channelnode.Attributes.GetNamedItem("label").InnerText + "]");
                // Enum.Parse is case-sensitive here, so the type must match an InterpolationType
                // name exactly, such as Sawtooth.
                chan.Type = (Channel.InterpolationType) Enum.Parse(typeof(Channel.InterpolationType), channelnode.Attributes.GetNamedItem("type").InnerText);
                // Every child node is read as a keyframe and must carry time and label attributes.
                foreach(XmlNode keynode in channelnode.ChildNodes) {
                    float ivalue = 1;
                    float itime = Convert.ToSingle(keynode.Attributes.GetNamedItem("time").InnerText);
                    string ilabel = keynode.Attributes.GetNamedItem("label").InnerText; // who cares about this? In other fileformat, channelname wasn't presend on keyframe level.
                    Channel.Keyframe key = new Channel.Keyframe(itime, ivalue);
                    TimeMatrix[id].SetKeyframe(key);
                }
            }
        }

        public void SetTime(float time) {
            for (int i = 0; i < TimeMatrix.Length; i++) {
                if (TimeMatrix[i] != null) {
                    // Channels never loaded get no entry. A Sawtooth channel with keys at 2 and 4
                    // yields 0.5 at time 3.
                    Samples[i] = TimeMatrix[i].GetInterpolatedKeyframe(time);
                }
            }
        }
    }
}
