// not-generated
using Talnetec.Core;

/// <summary>
/// Replaces the base parser's calculation with a constant that reads no parser state.
/// </summary>
public class MyClass : BaseGeneratedParser
{

    public override float Calculate() {
        // Every call returns this same float, whatever was parsed.
        return 220.0F;
    }

}

// end-not-generated
