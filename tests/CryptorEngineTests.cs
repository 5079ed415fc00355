using System;
using CoreWlcClient;
using Xunit;

namespace Tests
{
    public class CryptorEngineTests
    {
        [Fact]
        public void EncryptedValueDecryptsToTheOriginal()
        {
            CryptorEngine engine = new CryptorEngine();
            string cipher = engine.Encrypt("profile-42", true);
            Assert.NotEqual("profile-42", cipher);
            Assert.Equal("profile-42", engine.Decrypt(cipher, true));
        }

        [Fact]
        public void ValueThatCannotBeEncryptedGivesNoCipherText()
        {
            // Null input yields an empty string rather than an exception.
            Assert.Equal("", new CryptorEngine().Encrypt(null, true)); // e.g. no e-mail address in the config file
        }
    }
}
