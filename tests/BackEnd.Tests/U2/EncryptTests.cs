/*
 * Checks that Encrypt.EncryptString returns Base64 text of 20 bytes, gives the same text when
 * called twice with the same input, and gives different text for a different input.
 */
using System;
using U2.Data.Client.Common;
using Xunit;

namespace BackEnd.Tests.U2
{
    public class EncryptTests
    {
        [Fact]
        public void EncryptStringGivesAStableHashOfTheCipherText()
        {
            string first = Encrypt.EncryptString("secret");

            Assert.Equal(20, Convert.FromBase64String(first).Length);
            Assert.Equal(first, Encrypt.EncryptString("secret"));
            Assert.NotEqual(first, Encrypt.EncryptString("secret2"));
        }
    }
}
