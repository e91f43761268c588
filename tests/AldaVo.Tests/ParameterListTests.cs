/*
 * Exercises the static CParameterList, which holds a pipe-separated Name=value string. The string
 * is loaded with SetState, then read, changed, extended and shortened, and each change lands in
 * both the static state and the caller's ref string. Finally it is encoded and decoded. Every
 * static read depends on the SetState call made before it.
 */
using IXTEVIO;
using Xunit;

namespace AldaVo.Tests
{
    public class ParameterListTests
    {
        [Fact]
        public void ParseReadChangeRemoveWriteBackEncodeDecode()
        {
            string original = "Height=1.75|PinCount=8|Pitch=1.27";
            string state = original;
            CParameterList.SetState(state);

            // Lookup ignores case: pincount finds PinCount.
            Assert.True(CParameterList.GetStateParameterAsString("pincount", out string pinCount));
            Assert.Equal("8", pinCount);
            Assert.False(CParameterList.GetStateParameterAsString("Width", out _));
            // This overload reads the string passed in, not the static state, so "Pitch=0.65"
            // gives 0.65 while the static list still holds 1.27.
            Assert.True(CParameterList.GetStateParameter(state, "Pitch", out string pitch));
            Assert.Equal("1.27", pitch);
            Assert.True(CParameterList.GetStateParameter("Pitch=0.65", "Pitch", out pitch));
            Assert.Equal("0.65", pitch);
            Assert.False(CParameterList.GetStateParameter("", "Pitch", out _));

            CParameterList.SetStateParameter(ref state, "PinCount", "16");
            Assert.Equal("Height=1.75|PinCount=16|Pitch=1.27", CParameterList.GetState());
            Assert.Equal(CParameterList.GetState(), state);
            // A name not yet present is appended at the end, and an empty value is stored as a
            // single space.
            CParameterList.SetStateParameter(ref state, "Width", "");
            Assert.Equal("Height=1.75|PinCount=16|Pitch=1.27|Width= ", CParameterList.GetStateToString());
            CParameterList.SetStateRemoveParameter(ref state, "HEIGHT");
            Assert.Equal("PinCount=16|Pitch=1.27|Width= ", state);

            // Encoding turns = into {} and | into [], and decoding gives back the original string
            // exactly.
            string encoded = CParameterList.EncodeParameterString(original);
            Assert.Equal("Height{}1.75[]PinCount{}8[]Pitch{}1.27", encoded);
            Assert.Equal(original, new CParameterList().DecodeParameterString(encoded));
        }

        [Theory]
        [InlineData("TrimmedPins=|PinCount=16")]
        [InlineData("PinCount=16|TrimmedPins=")]
        [InlineData("TrimmedPins=|PinCount=16|")]
        public void SetState_TheLastValueReadsAsInTheMiddle(string state)
        {
            // An empty value still reads as present with an empty string, whether it comes first,
            // comes last, or is followed by a trailing pipe.
            CParameterList.SetState(state);

            Assert.True(CParameterList.GetStateParameterAsString("PinCount", out string pinCount));
            Assert.Equal("16", pinCount);
            Assert.True(CParameterList.GetStateParameterAsString("TrimmedPins", out string trimmedPins));
            Assert.Equal("", trimmedPins);
        }
    }
}
