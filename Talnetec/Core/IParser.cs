using System.Collections;

namespace Talnetec.Core
{
    /// <summary>
    /// the parser interface is used by all Parser classlets. it holds a number of 
    /// properties that represent the optional operators you can use in a parser expression.
    /// If your expression using one of these, it's value has to be part of the Calculate function.
    /// Returing a float.
    /// </summary>
    public interface IParser
    {
        float T { get; set; }
        float X { get; set; }
        float Y { get; set; }
        float Z { get; set; }

        Hashtable EventChannels { get; set; }
        Hashtable FftBar { get; set; }

        /// <summary>
        /// A grative function fo Valuefunctions
        /// </summary>
        /// <returns></returns>
        float Calculate();
    }
}
