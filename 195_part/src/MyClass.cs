/*
 * Overrides Calculate with one expression; the double literal .8 forces the float cast.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
public override float Calculate() {
return (float)(s(t*pi)*.8);
}
};
