/*
 * Subclasses BaseGeneratedParser; Calculate ignores all input and state.
 */
using Talnetec.Core;
public class MyClass : global::Talnetec.Core.BaseGeneratedParser{
        public override float Calculate()
        {
            // The int literal becomes 82.0f implicitly.
            return 82;
        }
    }
