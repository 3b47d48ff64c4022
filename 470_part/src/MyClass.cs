/*
 * Supplies the single Calculate override that yields this formula's float result.
 */
using Talnetec.Core;
public class MyClass: BaseGeneratedParser
{
    public override float Calculate()
    {
        // Scaling happens before the float cast, so c returning 0.5 gives 50.
        return (float)(c(t * 4) * 100);
    }
}
