/// <summary>
/// Overrides Calculate with one fixed expression over inherited members.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{

    public override float Calculate()
    {
        // E.g. f(1)=2, t=0.5 gives 2*4*-0.5 = -4.
        return (float)(this.f(1) * 4f * -this.t);
    }



    public MyClass (){

    }

}
