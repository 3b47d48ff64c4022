/*
 * Synchronizer loads keyframe timings from XML into a 255-slot channel table, indexed by the id
 * attribute. SetTime then samples each loaded channel and stores the results in Samples, keyed by
 * channel index.
 */
using System;
using System.Collections;
using System.Xml;


namespace Talnetec.Core {
	
	public sealed class Synchronizer{

		public const int ChannelCount = 255;

		private Channel[] TimeMatrix;
		public Hashtable Samples = new Hashtable();

		public Synchronizer() {
			TimeMatrix = new Channel[ChannelCount];
		}

		public void Load(string filename) {
			XmlDocument doc = new XmlDocument();
            doc.Load(filename);

			foreach (XmlNode node in doc.SelectNodes("//Synchronizer/Channel")) {

				Channel c = new Channel();
				// The id must lie in 0..254 or the array store throws.
				int index = Convert.ToInt32(node.Attributes.GetNamedItem("id").InnerText);
				TimeMatrix[index] = c;

				c.Type = (Channel.InterpolationType) Enum.Parse(typeof(Channel.InterpolationType), node.Attributes.GetNamedItem("type").InnerText);

				foreach (XmlNode childNode in node.ChildNodes) {
					// Every keyframe gets value 1, so channels carry timing only; times parse with
					// invariant culture, using '.' as separator.
					float v = 1;
					float t = Convert.ToSingle(childNode.Attributes.GetNamedItem("time").InnerText, System.Globalization.CultureInfo.InvariantCulture);
					string label = childNode.Attributes.GetNamedItem("label").InnerText;
					Channel.Keyframe k = new Channel.Keyframe(t, v);
					TimeMatrix[index].SetKeyframe(k);
				}
			}
		}

		public void SetTime(float time) {
			for (int i=0; i<TimeMatrix.Length; i++) {
				if (TimeMatrix[i]!=null)
					Samples[i] = TimeMatrix[i].GetInterpolatedKeyframe(time);
			}
		}
	}
}
