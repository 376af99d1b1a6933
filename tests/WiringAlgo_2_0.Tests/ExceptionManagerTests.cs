/*
 * Checks that ExceptionManager returns errors in the order they occurred. A NoArea comes out with
 * code 105 and a plain exception with code 1, each with its message.
 */
using System;
using WiringAlgo_2_0.Exceptions;
using Xunit;

namespace WiringAlgo_2_0.Tests
{
    public class ExceptionManagerTests
    {
        [Fact]
        public void ErrorsComeOutWithTheirCodes()
        {
            // The count of exactly two relies on the manager starting empty here.
            TestSetup.ResetSingletons();
            ExceptionManager.Instance.ExceptionOccoured(new NoArea("WeakBox in no area"));
            ExceptionManager.Instance.ExceptionOccoured(new InvalidOperationException("plain fault"));

            var errors = ExceptionManager.Instance.ToSerableErrorData();

            Assert.Equal(2, errors.Count);
            Assert.Equal("105", errors[0]["code"].ToString());
            Assert.Equal("WeakBox in no area", errors[0]["mess"].ToString());
            Assert.Equal("1", errors[1]["code"].ToString());
            Assert.Equal("plain fault", errors[1]["mess"].ToString());
        }
    }
}
