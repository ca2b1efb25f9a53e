// Stand-in for a U2 (UniVerse/UniData) database server, written from the calls that the
// UniObjects client in 003 sends: this part does ICONV and OCONV for date (D) and masked decimal (MD) codes.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace U2Server
{
	/// <summary>
	/// ICONV/OCONV. Dates are held as days since 31 December 1967. D[y][s]: y year digits (default 4), s a separator
	/// that shows month/day/year as numbers (else day, month name, year: "31 DEC 1967").
	/// MDn[m][,][$]: n decimals shown, m the scale (default n), thousands commas, a dollar sign.
	/// </summary>
	internal static class U2Conversion
	{
		/// <summary>The conversion was done.</summary>
		internal const int DONE = 0;
		/// <summary>The data does not fit the code: the result is the data unchanged.</summary>
		internal const int BAD_DATA = 1;
		/// <summary>The code is not one the stand-in knows.</summary>
		internal const int BAD_CODE = 2;

		/// <summary>Day 0 of internal dates.</summary>
		internal static readonly DateTime s_DayZero = new DateTime(1967, 12, 31);
		private static readonly string[] s_Months = { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };

		/// <summary>Converts pData by pCode, OCONV when pOutput, else ICONV; returns DONE, BAD_DATA or BAD_CODE.</summary>
		internal static int Convert(string pData, string pCode, bool pOutput, out string pResult)
		{
			pResult = pData;
			Match lDate = Regex.Match(pCode, "^D([0-4]?)([^0-9A-Za-z]?)$");
			Match lDecimal = Regex.Match(pCode, "^MD([0-9])([0-9]?)([,$]*)$");
			if (!lDate.Success && !lDecimal.Success)
			{
				return BAD_CODE;
			}
			if (pData.Length == 0)
			{
				return DONE;
			}
			string lResult = lDate.Success ? (pOutput ? DateOut(pData, lDate) : DateIn(pData, lDate)) : (pOutput ? DecimalOut(pData, lDecimal) : DecimalIn(pData, lDecimal));
			if (lResult == null)
			{
				return BAD_DATA;
			}
			pResult = lResult;
			return DONE;
		}

		private static string Order(Match pCode)
		{
			return pCode.Groups[2].Value.Length > 0 ? "MDY" : "DMY";
		}

		private static string DateOut(string pData, Match pCode)
		{
			if (!int.TryParse(pData, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int lDays))
			{
				return null;
			}
			DateTime lDate = s_DayZero.AddDays(lDays);
			int lYearDigits = pCode.Groups[1].Value.Length > 0 ? int.Parse(pCode.Groups[1].Value) : 4;
			string lSeparator = pCode.Groups[2].Value.Length > 0 ? pCode.Groups[2].Value : " ";
			string[] lParts = new string[3];
			string lOrder = Order(pCode);
			for (int i = 0; i < 3; i++)
			{
				switch (lOrder[i])
				{
					case 'D': lParts[i] = lDate.Day.ToString("00"); break;
					case 'M': lParts[i] = pCode.Groups[2].Value.Length > 0 ? lDate.Month.ToString("00") : s_Months[lDate.Month - 1]; break;
					default: lParts[i] = lDate.Year.ToString("0000").Substring(4 - lYearDigits); break;
				}
			}
			return string.Join(lSeparator, Array.FindAll(lParts, p => p.Length > 0));
		}

		private static string DateIn(string pData, Match pCode)
		{
			string[] lParts = Regex.Split(pData.Trim().ToUpperInvariant(), "[^0-9A-Z]+");
			if (lParts.Length != 3)
			{
				return null;
			}
			int lName = Array.FindIndex(lParts, p => p.Length >= 3 && Array.IndexOf(s_Months, p.Substring(0, 3)) >= 0);
			string lOrder = lName >= 0 ? (lName == 0 ? "MDY" : "DMY") : lParts[0].Length == 4 ? "YMD" : Order(pCode);
			int lDay = 0, lMonth = 0, lYear = 0;
			for (int i = 0; i < 3; i++)
			{
				if (i == lName)
				{
					lMonth = Array.IndexOf(s_Months, lParts[i].Substring(0, 3)) + 1;
				}
				else if (!int.TryParse(lParts[i], out int lNumber))
				{
					return null;
				}
				else if (lOrder[i] == 'D')
				{
					lDay = lNumber;
				}
				else if (lOrder[i] == 'M')
				{
					lMonth = lNumber;
				}
				else
				{
					lYear = lParts[i].Length <= 2 ? (lNumber < 30 ? 2000 : 1900) + lNumber : lNumber;
				}
			}
			if (lMonth < 1 || lMonth > 12 || lDay < 1 || lYear < 1 || lDay > DateTime.DaysInMonth(lYear, lMonth))
			{
				return null;
			}
			return ((new DateTime(lYear, lMonth, lDay) - s_DayZero).Days).ToString(CultureInfo.InvariantCulture);
		}

		private static int Scale(Match pCode)
		{
			return int.Parse(pCode.Groups[2].Value.Length > 0 ? pCode.Groups[2].Value : pCode.Groups[1].Value);
		}

		private static string DecimalOut(string pData, Match pCode)
		{
			if (!decimal.TryParse(pData, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal lValue))
			{
				return null;
			}
			decimal lScaled = Math.Round(lValue / (decimal)Math.Pow(10, Scale(pCode)), int.Parse(pCode.Groups[1].Value), MidpointRounding.AwayFromZero);
			string lFormat = (pCode.Groups[3].Value.Contains(',') ? "#,0." : "0.") + new string('0', int.Parse(pCode.Groups[1].Value));
			string lText = lScaled.ToString(lFormat.TrimEnd('.'), CultureInfo.InvariantCulture);
			return pCode.Groups[3].Value.Contains('$') ? (lText.StartsWith('-') ? "-$" + lText.Substring(1) : "$" + lText) : lText;
		}

		private static string DecimalIn(string pData, Match pCode)
		{
			if (!decimal.TryParse(pData.Replace("$", "").Replace(",", ""), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal lValue))
			{
				return null;
			}
			return Math.Round(lValue * (decimal)Math.Pow(10, Scale(pCode)), MidpointRounding.AwayFromZero).ToString("0", CultureInfo.InvariantCulture);
		}
	}
}
