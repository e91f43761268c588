using IXTEVIO;
using Xunit;

namespace AldaVo.Tests
{
    public class ParameterListTests
    {
        [Fact]
        public void ParseReadChangeRemoveWriteBackEncodeDecode()
        {
            string state = "Height=1.75|PinCount=8|Pitch=1.27";
            CParameterList.SetState(state);

            Assert.True(CParameterList.GetStateParameterAsString("pincount", out string pinCount));
            Assert.Equal("8", pinCount);
            Assert.False(CParameterList.GetStateParameterAsString("Width", out _));
            Assert.True(CParameterList.GetStateParameter(state, "Pitch", out string pitch));
            Assert.Equal("1.27", pitch);
            Assert.False(CParameterList.GetStateParameter("", "Pitch", out _));

            CParameterList.SetStateParameter(state, "PinCount", "16");
            Assert.Equal("Height=1.75|PinCount=16|Pitch=1.27", CParameterList.GetState());
            CParameterList.SetStateParameter(state, "Width", "");
            Assert.Equal("Height=1.75|PinCount=8|Pitch=1.27|Width= ", CParameterList.GetStateToString());
            CParameterList.SetStateRemoveParameter(state, "HEIGHT");
            Assert.Equal("PinCount=8|Pitch=1.27", CParameterList.GetState());

            string encoded = CParameterList.EncodeParameterString(state);
            Assert.Equal("Height{}1.75[]PinCount{}8[]Pitch{}1.27", encoded);
            Assert.Equal(state, new CParameterList().DecodeParameterString(encoded));
        }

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
