using System;
using System.Globalization;
using U2.Data.ClientTypes;
using Xunit;

namespace BackEnd.Tests.U2
{
    public class ClientTypesTests
    {
        [Fact]
        public void U2TimeParsesFormatsAndKeepsNull()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal(new TimeSpan(13, 5, 9), U2Time.Parse("13:05:09").Value);
            Assert.Equal("13:05:09", U2Time.Parse("13:05:09").ToString());
            Assert.Equal("24:00:00", U2Time.Parse("24:00:00").ToString());
            Assert.True(U2Time.Parse("Null").IsNull);
            Assert.Equal("Null", U2Time.Null.ToString());
            Assert.Throws<U2NullValueException>(() => U2Time.Null.Value);
            Assert.Throws<U2FormatException>(() => U2Time.Parse("quarter past one"));
            Assert.Throws<ArgumentNullException>(() => U2Time.Parse(null));
        }

        [Fact]
        public void U2Real370AndU2StringKeepValueAndNull()
        {
            Assert.Equal(2.5, (double)U2Real370.Parse("2.5"));
            Assert.True(U2Real370.Parse("Null").IsNull);
            Assert.Throws<U2FormatException>(() => U2Real370.Parse("two"));
            Assert.Throws<OverflowException>(() => new U2Real370(double.NaN));
            Assert.Equal("ABC", ((U2String)"ABC").Value);
            Assert.True(U2String.Null.IsNull);
            Assert.Throws<U2NullValueException>(() => U2String.Null.Value);
        }
    }
}
