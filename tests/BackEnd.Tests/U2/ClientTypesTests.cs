/*
 * Checks the U2 client value types without a server: parsing text, formatting it back, the Null
 * value, and the exceptions for null, invalid or out-of-range input.
 */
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
            // The culture is fixed so the formatted times below do not change with the machine's
            // settings.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal(new TimeSpan(13, 5, 9), U2Time.Parse("13:05:09").Value);
            Assert.Equal("13:05:09", U2Time.Parse("13:05:09").ToString());
            // 24:00:00 is kept and formatted just as written.
            Assert.Equal("24:00:00", U2Time.Parse("24:00:00").ToString());
            // The text "Null" parses to the null value, whose Value throws U2NullValueException.
            Assert.True(U2Time.Parse("Null").IsNull);
            Assert.Equal("Null", U2Time.Null.ToString());
            Assert.Throws<U2NullValueException>(() => U2Time.Null.Value);
            Assert.Throws<U2FormatException>(() => U2Time.Parse("quarter past one"));
            // A null string is an argument error, not a format error.
            Assert.Throws<ArgumentNullException>(() => U2Time.Parse(null));
        }

        [Fact]
        public void U2Real370AndU2StringKeepValueAndNull()
        {
            Assert.Equal(2.5, (double)U2Real370.Parse("2.5"));
            Assert.True(U2Real370.Parse("Null").IsNull);
            Assert.Throws<U2FormatException>(() => U2Real370.Parse("two"));
            // NaN is refused by the constructor itself.
            Assert.Throws<OverflowException>(() => new U2Real370(double.NaN));
            Assert.Equal("ABC", ((U2String)"ABC").Value);
            Assert.True(U2String.Null.IsNull);
            Assert.Throws<U2NullValueException>(() => U2String.Null.Value);
        }

        [Fact]
        public void U2DateKeepsTheDayAndRefusesAnInvalidString()
        {
            // The time of day is dropped; 2024 is a leap year, so February 29 parses, while
            // February 30 of 2023 does not.
            Assert.Equal(new DateTime(2024, 2, 29), U2Date.Parse("2024-02-29 13:45").Value);
            Assert.True(U2Date.Parse("Null").IsNull);
            Assert.Equal("Null", U2Date.Null.ToString());
            Assert.Throws<U2FormatException>(() => U2Date.Parse("2023-02-30"));
            Assert.Throws<U2NullValueException>(() => (DateTime)U2Date.Null);
        }

        [Fact]
        public void NumbersParseFormatAndKeepNull()
        {
            Assert.Equal(-42, (int)U2Int32.Parse("-42"));
            Assert.Equal("12345678901", U2Int64.Parse("12345678901").ToString());
            // "12.50" equals 12.5m because decimal equality ignores trailing zeros.
            Assert.Equal(12.5m, (decimal)U2Decimal.Parse("12.50"));
            Assert.True(U2Decimal.Parse("Null").IsNull);
            Assert.Throws<U2FormatException>(() => U2Int16.Parse("forty"));
            Assert.Throws<U2NullValueException>(() => (double)U2Double.Null);
            // The input has 36 significant digits, a 1, thirty-two zeros, then 251; the result
            // keeps 34 of them, so the ...2 followed by 51 rounds up to ...3.
            Assert.Equal("0.1" + new string('0', 32) + "3", U2DecimalFloat.Parse("0.1" + new string('0', 32) + "251").ToString());
        }

        [Fact]
        public void U2TimeStampKeepsItsFraction()
        {
            U2TimeStamp stamp = U2TimeStamp.Parse("2024-05-06 07:08:09.123456");
            // The six fraction digits, .123456 seconds, are 1,234,560 ticks of 100 ns each.
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9).AddTicks(1234560), stamp.Value);
            Assert.True(U2TimeStamp.Null.IsNull);
            Assert.Throws<U2FormatException>(() => U2TimeStamp.Parse("yesterday"));
        }
    }
}
