/*
 * Overrides Calculate to derive one float from t, x, y and s.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
        public override float Calculate()
        {
            // Example: if s returns 4 and y is 3, result is 4*3/2-100 = -94.
            return ((float)((((s(((((float)(t) * 9) * 1) - x)) * y)) / 2) - 100));
        }
};
