/*
 * Computes one float by negating t and scaling it by six.
 */
using System;
using Math = System.Math;
using Random = System.Random;
using Talnetec.Core;
using Talnetec.Core.CommonDatatypes;
using Talnetec.Core.Instructions;
using Talnetec.Core.Logging;
using ColorWrapper;

public class MyClass : BaseGeneratedParser {
	public override float Calculate() {
		// Example: t = 0.5 gives -3.
		return -t * 6.0f;;
	}
}
