/// <summary>
/// Overrides Calculate to return the negated double of inherited t.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser {

	public override float Calculate() {
		// For example, t = 1.5 gives -3.
		return (float)(-(t * 2f));
	}
}
