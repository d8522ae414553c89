/*
 * Checks SymmetricCryptography through its public methods and its Error event. A round trip over
 * every algorithm must give Base64 ciphertext that decrypts back to the input, and each failing
 * call must return an empty string and raise Error once.
 */
using System;
using System.Collections.Generic;
using TorvaRia.Security.Cryptography;
using Xunit;

namespace TorvaRia.Security.Cryptography.Tests
{
    public class SymmetricCryptographyTests
    {
        #region | Data
        private const String Password = "pa55 word";
        private const String Salt = "salt of the earth";
        #endregion
        #region | Tests
        [Fact]
        public void EncryptThenDecryptReturnsTheTextForEachAlgorithm()
        {
            var cryptography = new SymmetricCryptography();
            var errors = new List<String>();
            cryptography.Error += errors.Add;
            // Enum.GetValues covers each declared algorithm, so a new member is tested without
            // changing this loop.
            foreach (SymmetricCryptographyAlgorithm algorithm in Enum.GetValues(typeof(SymmetricCryptographyAlgorithm)))
            {
                var encrypted = cryptography.Encrypt("Hello, wörld", Password, Salt, algorithm);
                Assert.NotEqual("Hello, wörld", encrypted);
                // Throws, failing the test, if the ciphertext is not valid Base64.
                Convert.FromBase64String(encrypted);
                Assert.Equal("Hello, wörld", cryptography.Decrypt(encrypted, Password, Salt, algorithm));
            }
            Assert.Empty(errors);
        }

        [Fact]
        public void FailuresRaiseErrorAndReturnEmpty()
        {
            var cryptography = new SymmetricCryptography();
            var encrypted = cryptography.Encrypt("Hello", Password, Salt, SymmetricCryptographyAlgorithm.AesManaged);
            // An undeclared enum value, used to check that an unknown algorithm is reported
            // through Error.
            var outside = (SymmetricCryptographyAlgorithm)99;
            var calls = new Func<String>[]
            {
                () => cryptography.Decrypt("not base64!", Password, Salt, SymmetricCryptographyAlgorithm.AesManaged),
                () => cryptography.Decrypt(encrypted, "wrong password", Salt, SymmetricCryptographyAlgorithm.AesManaged),
                () => cryptography.Decrypt(encrypted, Password, "wrong salt", SymmetricCryptographyAlgorithm.AesManaged),
                () => cryptography.Encrypt("Hello", Password, Salt, outside),
                () => cryptography.Decrypt(encrypted, Password, Salt, outside)
            };
            var errors = new List<String>();
            // Subscribed after the Encrypt call above, so messages from that setup call are not
            // counted.
            cryptography.Error += errors.Add;
            foreach (var call in calls)
            {
                // Clearing before each call lets Assert.Single check that this one failure raised
                // Error exactly once.
                errors.Clear();
                Assert.Equal(String.Empty, call());
                Assert.False(String.IsNullOrEmpty(Assert.Single(errors)));
            }
        }
        #endregion
    }
}
