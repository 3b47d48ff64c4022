/*
 * Supplies a linear Calculate formula over the inherited t.
 */
using Talnetec.Core;
public class MyClass : Talnetec.Core.BaseGeneratedParser
    {
        public override float Calculate()
        {
            // For example, t = 0.5 gives 880 - 1080 = -200.
            return (float)(880f + t * -2160f);
        }

        public MyClass()
        {
        }
    }
