/*
 * Logger that appends each prefixed line to the file named by Filename, opening and closing it on
 * every call; Filename must be set before writing.
 */
using System.IO;

namespace Talnetec.Core.Log {
	public class File : Logger {

		private StreamWriter sr;
		public string Filename;
		
		public File(string name) : base(name) { }
		public override void WriteLine(string text) {
			sr = new StreamWriter(new FileStream(Filename, System.IO.FileMode.Append, System.IO.FileAccess.Write));
			sr.WriteLine(prefix + text);
			sr.Flush();
			sr.Close();
		}
		
	}
}
