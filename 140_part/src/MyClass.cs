    /// <summary>
    /// Subclasses BaseGeneratedParser, overriding Calculate with a constant and keeping no state.
    /// </summary>
    public class MyClass : Talnetec.Core.BaseGeneratedParser
    {
        public override float Calculate()
        {
            return 0f;
        }
    
        public MyClass()
        {
        }
    }
