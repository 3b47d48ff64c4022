/*
 * Overrides Calculate with a linear expression in inherited t.
 */

namespace MyNameSpace  {
   public class MyClass : Talnetec.Core.BaseGeneratedParser {
	   public override float Calculate() {
	        // Example: t = 2 gives 120; negative once t passes about 2.545.
	        return (((560f - (t * 220f))));

	   }
   }
}
