/*
 * Overrides Calculate to return a value falling linearly as t grows.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
        public override float Calculate()
        {
                // For example, t=0 gives 400, and t=0.5 gives 0.
                return (float)(400f - t * 800f);
        }
}
