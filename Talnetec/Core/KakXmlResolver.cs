/*
 * XML resolver that serves file and kak URIs through Kak.Open, so external XML resources load from
 * disk or the archive like other data. Any other scheme, or a request for a type other than
 * Stream, raises Error.
 */
using System;
using System.Xml;
using System.IO;

namespace Talnetec.Core
{
    class KakXmlResolver : XmlUrlResolver
    {

        public KakXmlResolver()
        {
        }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            if (absoluteUri == null)
                throw new ArgumentNullException("absoluteUri");

            if ((absoluteUri.Scheme == "file" || absoluteUri.Scheme == "kak") && (ofObjectToReturn == null || ofObjectToReturn == typeof(Stream)))
            {
                // A kak URI embedded in a file path is cut out and parsed again as a kak URI.
                if (absoluteUri.Scheme == "file" && absoluteUri.AbsolutePath.Contains("kak:///"))
                {
                    absoluteUri = new Uri(absoluteUri.AbsolutePath.Substring(absoluteUri.AbsolutePath.IndexOf("kak:///")));
                }
                string fname = absoluteUri.LocalPath;
                // A kak URI's local path starts with '/', which names stored in Kak do not have.
                if (absoluteUri.Scheme == "kak" && fname.StartsWith("/"))
                {
                    fname = fname.Substring(1);
                }
                return Kak.Open(fname);
            }

            throw new Error( absoluteUri + " not found (KakXmlResolver)");
        }
    }
}
