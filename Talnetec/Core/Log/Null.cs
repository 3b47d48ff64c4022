/*
 * Logger with no output of its own that only raises the general wrote event: every overload passes
 * prefixed text except the severity one, which passes the body alone and ignores the severity.
 */
namespace Talnetec.Core.Log{
	public class Null : Logger {
		public Null(string name) : base(name) { }
		public override void Write(string s) {
			DoGeneralWroteEvent(prefix + s);
		}
		public override void WriteLine(string s) {
			DoGeneralWroteEvent(prefix + s);
		}
		public override void WriteLine(string format, params object[] o) {
			string s = prefix + string.Format(format, o);
			DoGeneralWroteEvent (s);
		}
		public override void WriteLine(SeverityType severity, string body) {
			DoGeneralWroteEvent(body);
		}
	}
}
