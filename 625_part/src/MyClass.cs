/*
 * Supplies a parser subclass whose Calculate override always returns the same constant.
 */
using Talnetec.Core;

    public class MyClass : global::Talnetec.Core.BaseGeneratedParser
    {
        public override float Calculate()
    {
    return 42.0f;
}
    
    
    
    public MyClass() : base()
    {
    
    }
    }
