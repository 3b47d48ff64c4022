/*
 * Overrides the base class's calculation to return fifteen times f(1) as a single-precision
 * number.
 */
using Talnetec.Core;
using Talnetec.Distributions.Continuous;
using Talnetec.StochasticProcesses;
using Talnetec.Maths;
using Talnetec.Distributions.Discrete;
using Talnetec.Discretizers;
using Talnetec.Experiment.Assessors;
using BaseGeneratedParser = Talnetec.Core.BaseGeneratedParser;
using BaseRuntimeClass = Talnetec.Core.BaseRuntimeClass;
public class MyClass : BaseGeneratedParser
{

    public override float Calculate() 
    {
        // For example, an f(1) of 2 gives 30; the cast matches Calculate's float return type.
        return (float)(f(1)*15f);
    }
}
