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
                Assert.StartsWith("[default]", wrote);
                Assert.EndsWith("installed", wrote);
            }
            finally
            {
                Log.Logger.GeneralWroteEvent -= handler;
            }
        }
    }
}
