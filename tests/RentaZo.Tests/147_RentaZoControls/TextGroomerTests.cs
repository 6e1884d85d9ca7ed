using RentaZo.Controls.Dictation;
using Xunit;

namespace RentaZo.Tests
{
    public class TextGroomerTests
    {
        // Dictating right after an opening quote that follows a space puts the words against the quote.
        [Fact]
        public void SpeechAfterAnOpeningQuoteGetsNoLeadingSpace()
        {
            Assert.Equal("yes", new TextGroomerLatin().Groom("Type \"", "", "", "yes"));
        }
    }
}
