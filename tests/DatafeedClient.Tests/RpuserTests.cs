using Xunit;

namespace DatafeedClient.Tests
{
    public class RpuserTests
    {
        [Fact]
        public void CredentialsWrittenBySetupDecodeForTheRun()
        {
            string stored = Rpuser.encrypt("Demo42");
            Assert.NotEqual("demo42", stored.ToLower());
            Assert.Equal("demo42", Rpuser.decrypt(stored));

            // A stored value too short to be encoded is taken as plain text.
            Assert.Equal("plain", Rpuser.decrypt("PLAIN"));
            Assert.Equal("", Rpuser.decrypt(Rpuser.encrypt("")));
        }
    }
}
