/*
 * Logger that writes each message to the process console with the logger's prefix and raises the
 * general write event with the same text. Severity messages skip both the prefix and the event.
 * Errors are printed in red as ERROR:, and other severities appear under their upper-cased name.
 */
using System;

namespace Talnetec.Core.Log{

	public class Console : Logger {
		public Console(string name) : base(name) { }

		public override void Write(string s) {
			System.Console.Write( prefix + s );
			DoGeneralWroteEvent(prefix + s);
		}
		public override void WriteLine(string s) {
			System.Console.WriteLine( prefix + s);
			DoGeneralWroteEvent(prefix + s);
		}
		public override void WriteLine(string format, params object[] o) {
			string s = prefix + string.Format(format, o);
			System.Console.WriteLine( s );
			DoGeneralWroteEvent (s);
		}
		
		
		public override void WriteLine(SeverityType severity, string body) {
			switch(severity) {
				case SeverityType.Error:
					System.Console.ForegroundColor = ConsoleColor.Red;
					System.Console.WriteLine("ERROR:" + body );
					System.Console.ResetColor();
					break;
				
				default:
					System.Console.WriteLine(severity.ToString().ToUpper() + ":" + body );
					break;
			}
		}
	}
}
