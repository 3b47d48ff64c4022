/*
 * Exception type carrying only a message, named for a failed compilation.
 */
using System;

namespace Talnetec.Core
{
    public class CompileFailException : Exception
    {
        public CompileFailException(string message) : base(message)
        {
        }
    }
}
