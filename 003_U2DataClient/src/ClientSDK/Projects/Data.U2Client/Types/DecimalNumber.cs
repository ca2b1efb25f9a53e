using System;
using System.Globalization;
using System.Numerics;
using U2.Data.Client;

namespace U2.Data.ClientTypes
{
	/// <summary>
	/// A decimal floating-point number: a sign, an integer coefficient and a power of ten, or a special value
	/// (infinity, NaN). It is encoded as an IEEE 754 decimal128 in densely packed decimal for the server.
	/// </summary>
	internal sealed class DecimalNumber
	{
		/// <summary>
		/// The sign and special value flags.
		/// </summary>
		[Flags]
		internal enum Indicators
		{
			None = 0,
			Negative = 1,
			Infinity = 2,
			NaN = 4,
			sNaN = 8,
		}

		/// <summary>The value zero.</summary>
		internal static readonly DecimalNumber Zero = new DecimalNumber(0L, 0);

		private readonly Indicators m_flags;
		private readonly BigInteger m_coefficient;
		private readonly int m_exponent;
		/// <summary>The decimal128 encoding, once made by GetDenselyPackedValue.</summary>
		internal byte[] m_densePack;

		/// <summary>
		/// Creates the number coefficient × 10^-scale.
		/// </summary>
		internal DecimalNumber(long pCoefficient, int pScale)
		{
			// The sign is kept in the flags and the coefficient as an absolute value. For example,
			// (-1250, 2) gives Negative, 1250 and exponent -2, which is -12.50.
			m_flags = pCoefficient < 0 ? Indicators.Negative : Indicators.None;
			m_coefficient = BigInteger.Abs(pCoefficient);
			m_exponent = -pScale;
		}

		/// <summary>
		/// Creates a special value (infinity or NaN, with its sign).
		/// </summary>
		internal DecimalNumber(Indicators pFlags, DecimalContext pContext)
		{
			// The coefficient and exponent stay zero.
			m_flags = pFlags;
		}

		/// <summary>
		/// Parses a number ("-12.5", "1E+3", "Infinity", "NaN"), rounding its coefficient to the context's digits.
		/// </summary>
		internal DecimalNumber(string pValue, DecimalContext pContext)
		{
			string lText = pValue.Trim();
			if (lText.StartsWith("-") || lText.StartsWith("+"))
			{
				m_flags = lText[0] == '-' ? Indicators.Negative : Indicators.None;
				lText = lText.Substring(1);
			}
			string lLower = lText.ToLowerInvariant();
			if (lLower == "infinity" || lLower == "inf")
			{
				m_flags |= Indicators.Infinity;
				return;
			}
			if (lLower == "nan" || lLower == "snan")
			{
				m_flags |= lLower == "nan" ? Indicators.NaN : Indicators.sNaN;
				return;
			}
			int lExponent = 0;
			int lE = lLower.IndexOf('e');
			if (lE >= 0)
			{
				// Example: "1.25E+3" sets the exponent to 3, and the two digits after the point
				// lower it to 1. The result is 125 × 10^1 = 1250.
				lExponent = int.Parse(lLower.Substring(lE + 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
				lLower = lLower.Substring(0, lE);
			}
			int lPoint = lLower.IndexOf('.');
			if (lPoint >= 0)
			{
				lExponent -= lLower.Length - lPoint - 1;
				lLower = lLower.Remove(lPoint, 1);
			}
			// NumberStyles.None accepts digits only, so a second sign, inner spaces or a second
			// point throw FormatException. So does an empty coefficient, as in "." or "E5".
			if (lLower.Length == 0 || !BigInteger.TryParse(lLower, NumberStyles.None, CultureInfo.InvariantCulture, out BigInteger lCoefficient))
			{
				throw new FormatException("Not a decimal number: " + pValue);
			}
			// A digit count of 0 means 34, the number of digits decimal128 holds.
			int lDigits = pContext.m_digits == 0 ? 34 : pContext.m_digits;
			// Rounds half to even. With 3 digits, 12345 becomes 123 with the exponent raised by 2,
			// and 12350 becomes 124. The loop repeats because rounding up can add a digit: 9995
			// becomes 1000, then 100 with the exponent raised by 2.
			while (lCoefficient.ToString(CultureInfo.InvariantCulture).Length > lDigits)
			{
				BigInteger lRest;
				int lExcess = lCoefficient.ToString(CultureInfo.InvariantCulture).Length - lDigits;
				BigInteger lDivisor = BigInteger.Pow(10, lExcess);
				BigInteger lQuotient = BigInteger.DivRem(lCoefficient, lDivisor, out lRest);
				if (lRest * 2 > lDivisor || (lRest * 2 == lDivisor && !lQuotient.IsEven))
				{
					lQuotient += 1;
				}
				lCoefficient = lQuotient;
				lExponent += lExcess;
			}
			m_coefficient = lCoefficient;
			m_exponent = lExponent;
		}

		/// <summary>Gets whether the number is NaN (quiet or signalling).</summary>
		internal bool IsNan
		{
			get { return (m_flags & (Indicators.NaN | Indicators.sNaN)) != 0; }
		}

		/// <summary>Gets whether the number is negative.</summary>
		internal bool IsNegative
		{
			get { return (m_flags & Indicators.Negative) != 0; }
		}

		/// <summary>Gets whether the number is infinity or NaN.</summary>
		internal bool IsSpecial
		{
			get { return (m_flags & (Indicators.Infinity | Indicators.NaN | Indicators.sNaN)) != 0; }
		}

		/// <summary>Gets the number of digits of the coefficient.</summary>
		internal byte Precision
		{
			// Zero counts as one digit.
			get { return (byte)m_coefficient.ToString(CultureInfo.InvariantCulture).Length; }
		}

		/// <summary>Gets the number of digits after the decimal point (negative for a power of ten).</summary>
		internal short Scale
		{
			get { return (short)-m_exponent; }
		}

		/// <summary>
		/// Returns the number in plain notation, with the culture's decimal separator ("-12.50").
		/// </summary>
		internal string ToDecimalString()
		{
			string lDigits = m_coefficient.ToString(CultureInfo.InvariantCulture);
			if (m_exponent > 0)
			{
				lDigits += new string('0', m_exponent);
			}
			else if (m_exponent < 0)
			{
				// Padding leaves at least one digit before the separator. For example, coefficient
				// 5 with exponent -3 becomes "0005", then "0.005".
				lDigits = lDigits.PadLeft(-m_exponent + 1, '0');
				lDigits = lDigits.Insert(lDigits.Length + m_exponent, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			}
			return (IsNegative ? CultureInfo.CurrentCulture.NumberFormat.NegativeSign : string.Empty) + lDigits;
		}

		/// <summary>
		/// Returns the number as IEEE 754 writes it: plain while its exponent is small, else in E notation.
		/// </summary>
		public override string ToString()
		{
			string lSign = IsNegative ? "-" : string.Empty;
			if ((m_flags & Indicators.Infinity) != 0)
			{
				return lSign + "Infinity";
			}
			if (IsNan)
			{
				return lSign + ((m_flags & Indicators.sNaN) != 0 ? "sNaN" : "NaN");
			}
			string lDigits = m_coefficient.ToString(CultureInfo.InvariantCulture);
			int lAdjusted = m_exponent + lDigits.Length - 1;
			// Plain when the exponent is ≤ 0 and the adjusted exponent is ≥ -6. For example,
			// 1250×10^-2 gives "12.50", and 125×10^1 gives "1.25E+3". The culture's separator and
			// sign are mapped back to "." and "-".
			if (m_exponent <= 0 && lAdjusted >= -6)
			{
				return ToDecimalString().Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".").Replace(CultureInfo.CurrentCulture.NumberFormat.NegativeSign, "-");
			}
			string lMantissa = lDigits.Length > 1 ? lDigits.Insert(1, ".") : lDigits;
			return lSign + lMantissa + "E" + (lAdjusted >= 0 ? "+" : string.Empty) + lAdjusted.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Encodes the number as a decimal128 in densely packed decimal, big-endian, into m_densePack.
		/// </summary>
		internal void GetDenselyPackedValue(DecimalContext pContext)
		{
			// Bit 127 holds the sign. The combination field 11110 in bits 122–126 marks infinity,
			// and 11111 marks NaN, with bit 121 set for sNaN.
			BigInteger lBits = IsNegative ? BigInteger.One << 127 : BigInteger.Zero;
			if ((m_flags & Indicators.Infinity) != 0)
			{
				lBits |= (BigInteger)0x1E << 122;
			}
			else if (IsNan)
			{
				lBits |= (BigInteger)((m_flags & Indicators.sNaN) != 0 ? 0x3F : 0x3E) << 121;
			}
			else
			{
				string lDigits = m_coefficient.ToString(CultureInfo.InvariantCulture).PadLeft(34, '0');
				// The bias is 6176, so exponent -2 is stored as 6174. Its top two bits go into the
				// combination field and its low 12 bits into bits 110–121. A leading digit 0–7 is
				// stored in 3 bits; for 8 or 9 the field starts 11 and keeps only the digit's low
				// bit. The other 33 digits fill 11 ten-bit declets from bit 100 down.
				int lExponent = m_exponent + 6176;
				int lFirst = lDigits[0] - '0';
				int lCombination = lFirst < 8 ? ((lExponent >> 12) << 3) | lFirst : 0x18 | ((lExponent >> 12) << 1) | (lFirst & 1);
				lBits |= (BigInteger)lCombination << 122;
				lBits |= (BigInteger)(lExponent & 0xFFF) << 110;
				for (int i = 0; i < 11; i++)
				{
					int lDeclet = Declet(lDigits[1 + i * 3] - '0', lDigits[2 + i * 3] - '0', lDigits[3 + i * 3] - '0');
					lBits |= (BigInteger)lDeclet << (100 - i * 10);
				}
			}
			byte[] lPack = new byte[16];
			// The big-endian array drops leading zero bytes, so it is right-aligned into the 16
			// bytes.
			byte[] lLittle = lBits.ToByteArray(isUnsigned: true, isBigEndian: true);
			Array.Copy(lLittle, 0, lPack, 16 - lLittle.Length, lLittle.Length);
			m_densePack = lPack;
		}

		/// <summary>
		/// Packs three digits into 10 bits. a, e and i are set for digits 8 or 9, and they choose
		/// the layout. Digits 0–7 keep their binary value, so (0, 0, 5) gives 5.
		/// </summary>
		private static int Declet(int pHigh, int pMiddle, int pLow)
		{
			int a = pHigh >> 3, b = (pHigh >> 2) & 1, c = (pHigh >> 1) & 1, d = pHigh & 1;
			int e = pMiddle >> 3, f = (pMiddle >> 2) & 1, g = (pMiddle >> 1) & 1, h = pMiddle & 1;
			int i = pLow >> 3, j = (pLow >> 2) & 1, k = (pLow >> 1) & 1, m = pLow & 1;
			int[] lBits;
			switch ((a << 2) | (e << 1) | i)
			{
				case 0: lBits = new[] { b, c, d, f, g, h, 0, j, k, m }; break;
				case 1: lBits = new[] { b, c, d, f, g, h, 1, 0, 0, m }; break;
				case 2: lBits = new[] { b, c, d, j, k, h, 1, 0, 1, m }; break;
				case 3: lBits = new[] { b, c, d, 1, 0, h, 1, 1, 1, m }; break;
				case 4: lBits = new[] { j, k, d, f, g, h, 1, 1, 0, m }; break;
				case 5: lBits = new[] { f, g, d, 0, 1, h, 1, 1, 1, m }; break;
				case 6: lBits = new[] { j, k, d, 0, 0, h, 1, 1, 1, m }; break;
				default: lBits = new[] { 0, 0, d, 1, 1, h, 1, 1, 1, m }; break;
			}
			int lDeclet = 0;
			foreach (int lBit in lBits)
			{
				lDeclet = (lDeclet << 1) | lBit;
			}
			return lDeclet;
		}
	}
}
