/*
 * Both tests choose the logger class by setting Configuration.get().Logger, then get an instance
 * of it from Log.Logger.GetLogger. One listens on the static GeneralWroteEvent for the written
 * text; the other captures Console.Out to read the Console logger's severity prefixes. Each
 * restores the shared handler or stream in a finally block.
 */
using System;
using Talnetec.Core;
using Xunit;
using Log = Talnetec.Core.Log;

namespace Talnetec.Tests
{
    public class LogTests
    {
        [Fact]
        public void GetLoggerMakesTheConfiguredTypeAndRaisesTheWroteEvent()
        {
            Configuration.get().Logger = typeof(Log.Null);
            string wrote = null;
            Log.Logger.WroteEventHandler handler = (sender, e) => wrote = e.wrote;
            Log.Logger.GeneralWroteEvent += handler;
            try
            {
                Log.Logger logger = Log.Logger.GetLogger("default");
                Assert.IsType<Log.Null>(logger);
                logger.Write("installed");
                // The text begins with the name passed to GetLogger in brackets and ends with the
                // message.
                Assert.StartsWith("[default]", wrote);
                Assert.EndsWith("installed", wrote);
            }
            finally
            {
                Log.Logger.GeneralWroteEvent -= handler;
            }
        }

        [Fact]
        public void ConsoleLoggerWritesAWarningAsItDoesAnError()
        {
            Configuration.get().Logger = typeof(Log.Console);
            var output = new System.IO.StringWriter();
            var old = Console.Out;
            Console.SetOut(output);
            try
            {
                Log.Logger logger = Log.Logger.GetLogger("default");
                logger.WriteLine(Log.Logger.SeverityType.Warning, "low memory");
                // Error writes with the ERROR: prefix, in the same form as WriteLine does for a
                // Warning.
                logger.Error("no music");
            }
            finally
            {
                Console.SetOut(old);
            }
            Assert.Contains("WARNING:low memory", output.ToString());
            Assert.Contains("ERROR:no music", output.ToString());
        }
    }
}
