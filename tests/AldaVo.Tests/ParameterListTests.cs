using IXTEVIO;
using Xunit;

namespace AldaVo.Tests
{
    public class ParameterListTests
    {
        [Theory]
        [InlineData("TrimmedPins=|PinCount=16")]
        [InlineData("PinCount=16|TrimmedPins=")]
        [InlineData("TrimmedPins=|PinCount=16|")]
        public void SetState_TheLastValueReadsAsInTheMiddle(string state)
        {
            CParameterList.SetState(state);

            Assert.True(CParameterList.GetStateParameterAsString("PinCount", out string pinCount));
            Assert.Equal("16", pinCount);
            Assert.True(CParameterList.GetStateParameterAsString("TrimmedPins", out string trimmedPins));
            Assert.Equal("", trimmedPins);
        }
    }
}
