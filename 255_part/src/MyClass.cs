/*
 * Overrides the base class's Calculate to return a straight-line function of t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
    {
        #region Overrides of BaseGeneratedParser

        public override float Calculate()
        {
            // With t = 0.25, this gives 900 - 950 = -50.
            return (float)(900f + -3800f * t);
        }

        #endregion

    }
