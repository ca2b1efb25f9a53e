/*
 * Checks that U2ConnectionStringBuilder reads keywords and their aliases, fills defaults for keys
 * left out, writes a string it can parse back to the same values, and refuses keywords it does not
 * know.
 */
using System;
using U2.Data.Client;
using Xunit;

namespace BackEnd.Tests.U2
{
    public class U2ConnectionStringBuilderTests
    {
        [Fact]
        public void ParsesKeywordsAndAliasesAndKeepsDefaults()
        {
            // Aliases and mixed case map to the same properties: server, UserID, pwd and Max Pool
            // Size set Server, UserID, Password and MaxPoolSize.
            var builder = new U2ConnectionStringBuilder("server=localhost;Database=DEMO;UserID=admin;pwd=s3cret;ServerType=UNIVERSE;Pooling=true;Max Pool Size=4");

            Assert.Equal("localhost", builder.Server);
            Assert.Equal("DEMO", builder.Database);
            Assert.Equal("admin", builder.UserID);
            Assert.Equal("s3cret", builder.Password);
            Assert.Equal("UNIVERSE", builder.ServerType);
            Assert.True(builder.Pooling);
            Assert.Equal(4, builder.MaxPoolSize);
            // Keys absent from the parsed string take built-in defaults, checked one per line
            // here.
            Assert.Equal(1, builder.MinPoolSize);
            Assert.Equal(60, builder.Connect_Timeout);
            Assert.Equal("defcs", builder.RpcServiceType);
            Assert.Equal("Uci", builder.AccessMode);
            Assert.False(builder.PersistSecurityInfo);
        }

        [Fact]
        public void BuildsAConnectionStringWithAPasswordThatHoldsSpacesAndQuotes()
        {
            var builder = new U2ConnectionStringBuilder { Server = "localhost", Database = "DEMO", UserID = "admin", Password = "a b'c" };

            Assert.Equal("a b'c", builder.Password);
            // The password is written unquoted, spaces and apostrophe as they are, and parsing
            // ToString() through a new builder returns it unchanged.
            Assert.Contains("Password=a b'c", builder.ToString());
            var parsed = new U2ConnectionStringBuilder(builder.ToString());
            Assert.Equal("a b'c", parsed.Password);
            // The indexer looks values up by keyword name as well as through the typed properties.
            Assert.Equal("DEMO", parsed["Database"]);
            var nls = new U2ConnectionStringBuilder(new U2ConnectionStringBuilder("Server=localhost;NLSMapName=UTF8;NLSLocaleName=en-US;ConvertDateFormat=true").ConnectionString);
            Assert.Equal("UTF8", nls["NLSMapName"]);
            Assert.Equal("en-US", nls["NLSLocaleName"]);
            // Assert.Equal compares with the boxed value, so ConvertDateFormat must come back as
            // the boolean true, not the string "true".
            Assert.Equal(true, nls["ConvertDateFormat"]);
        }

        [Fact]
        public void AnUnknownKeywordIsRefused()
        {
            // An unknown keyword throws an ArgumentException or subclass both when the string is
            // parsed and when it is set through the indexer.
            Assert.ThrowsAny<ArgumentException>(() => new U2ConnectionStringBuilder("Server=localhost;Colour=blue"));
            Assert.ThrowsAny<ArgumentException>(() => new U2ConnectionStringBuilder()["Colour"] = "blue");
        }
    }
}
