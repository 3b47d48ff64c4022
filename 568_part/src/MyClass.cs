/// <summary>
/// Computes a value rising linearly with t, returned as a float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
    {
        public override float Calculate()
        {
            // Evaluated in double, then narrowed to float; t=2 gives 121.2.
            return (float)(1.2+t*60);
        }

        public MyClass() { }
    }
