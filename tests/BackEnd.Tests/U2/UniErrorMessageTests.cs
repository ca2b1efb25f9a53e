/*
 * Checks that GetErrorMessage prefixes a known code's text with the code, adds a given file name
 * in brackets, and reports an unknown code by number.
 */
using U2.Data.Client.UO;
using Xunit;

namespace BackEnd.Tests.U2
{
    public class UniErrorMessageTests
    {
        [Fact]
        public void ServerCodesGiveTheirTextAndUnknownCodesSaySo()
        {
            Assert.Equal("[U2][UCINET-UO][ErrorCode=22004] The last record in the select list has been read", UniErrorMessage.GetErrorMessage(22004));
            Assert.EndsWith("File: [CUSTOMERS] No such file or directory", UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_ENOENT, "CUSTOMERS"));
            Assert.EndsWith("Unknown Error [12345]  Occurred", UniErrorMessage.GetErrorMessage(12345));
        }
    }
}
