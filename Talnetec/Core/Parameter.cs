/*
 * An empty attribute carrying no data, usable only as a marker.
 */
using System;

namespace Talnetec.Core
{
	public class Parameter : System.Attribute
	{
		public Parameter()
		{
		}

	}
}
