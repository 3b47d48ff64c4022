using System;
using System.IO;

namespace Talnetec.Tests
{
    /// <summary>Fresh demo folders for the tests, under the system's temp folder.</summary>
    static class Demo
    {
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "talnetec-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
