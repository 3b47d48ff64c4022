using System;
using System.IO;
using Talnetec.Core;
using Xunit;

namespace Talnetec.Tests
{
    public class ParserTests
    {
        public ParserTests()
        {
            Kak.DemoDir = Demo.NewFolder();
        }

        [Fact]
        public void ScriptExpressionsCompileAndEvaluate()
        {
            Parser constant = new Parser("1.5");
            Assert.False(constant.IsAnimated);
            Assert.Equal(1.5f, constant.Get(7));

            Parser animated = new Parser("t * 2 + sin(0)");
            Assert.True(animated.IsAnimated);
            Assert.Equal(6f, animated.Get(3));
            Assert.Equal(string.Empty, animated.LastErrorText);

            Parser bad = new Parser("t +* ");
            Assert.Contains("error", bad.LastErrorText);
            Assert.Equal(0f, bad.Get(3));
        }
    }
}
