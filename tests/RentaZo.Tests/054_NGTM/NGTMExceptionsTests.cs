using NGTM.Exceptions;
using Xunit;

namespace RentaZo.Tests
{
    public class NGTMExceptionsTests
    {
        [Fact]
        public void MessagesNameTheMemoryAndTheEngineError()
        {
            NGTMWrapperException ex = new TMDeleteFailedException("tm1", "locked");
            Assert.Equal("TM deletion failed for tm1 (locked).", ex.Message);
            Assert.Equal("Registering TM failed for tm1 because its location (/tms/a) has been already registered for a different TM.",
                new TMAlreadyRegisteredWithLocationException("tm1", "/tms/a").Message);
            Assert.Equal("TM rename from old to new at /tms/b failed (busy).",
                new TMRenameFailedException("old", "new", "/tms/b", "busy").Message);
        }
    }
}
