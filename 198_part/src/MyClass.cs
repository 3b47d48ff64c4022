/// <summary>
/// Overrides the shared parser's Calculate so it always returns -450.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
		
		public 
			override float Calculate () {
			return ((float)(-450f));
		}
		
	}
