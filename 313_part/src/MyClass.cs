/// <summary>
/// Calculate scales the inherited f(0) by 0.001, so 2500 gives 2.5.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate( )
    {
        // The product is computed in double and then narrowed to float.
        return ( float )( 0.001 * base.f( 0 ) );
    }

    public MyClass( )
    {
    }
}
