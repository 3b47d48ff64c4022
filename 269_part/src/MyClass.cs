/// <summary>
/// Evaluates -100 + 600 * t as a float through an immediately invoked lambda.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {

    public override float Calculate() {
        // Example: t = 0.5 gives -100 + 300 = 200.
        return (float)(new System.Func<float>(() =>{return (float)(-100f + t * 600f);})());
    }
}
