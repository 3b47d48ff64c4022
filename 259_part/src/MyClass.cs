/// <summary>
/// Subclass of BaseGeneratedParser whose Calculate override reads no state and always returns one
/// constant.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
	public override float Calculate() {
		return 1e-05f;
	}

	public MyClass() {
	}
}
