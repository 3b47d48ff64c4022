    /*
     * Overrides the base parser's calculation hook with a constant result.
     */
    using System.CodeDom.Compiler;
    using Talnetec.Core;

     public class MyClass: BaseGeneratedParser
    {
        public override float Calculate() 
        {
            // The int literal converts to float exactly, since it is below 2^24.
            return 40000;
        }
}
