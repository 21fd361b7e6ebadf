/*
 * Checks that Validation.ConvertToNormalDate swaps the first two parts of a date around the given
 * separator and pads single digits to two, so 5-3-2024 becomes 03-05-2024.
 */
using Xunit;

namespace NetNet.Tests
{
    /// <summary>The EDIS request's validation helpers.</summary>
    public class EDISTests
    {
        [Fact]
        public void NormalDateSwapsDayAndMonthOfEachForm()
        {
            Assert.Equal("03-05-2024", Validation.ConvertToNormalDate("5-3-2024", "-"));
            Assert.Equal("Mar-05-2024", Validation.ConvertToNormalDate("05-Mar-2024", "-"));
            Assert.Equal("12/25/2024", Validation.ConvertToNormalDate("25/12/2024", "/"));
        }
    }
}
