/*
 * Computes a float as 6880 plus 1400 times the inherited t.
 */
using System.Collections.Concurrent;
using Talnetec.Core;
using System.Linq.Expressions;

#nullable disable

public class MyClass : Talnetec.Core.BaseGeneratedParser {

    public override float Calculate() {
        // Example: t = 2 gives 6880 + 2800 = 9680.
        return (float)(6880f + t*1400f);
    }

}
