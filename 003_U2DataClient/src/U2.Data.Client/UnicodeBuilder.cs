/*
 * Wraps a StringBuilder whose ToString can prefix the current clock tick count, depending on one
 * static flag shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace U2.Data.Client
{

	internal class U2StringBuilderTS
	{
		private StringBuilder sb;

		/// <summary>
		/// When true, ToString output from every instance starts with the tick digits, with no
		/// separator.
		/// </summary>
		internal static bool bTS = false;

		internal U2StringBuilderTS(string szInit)
		{
			sb = new StringBuilder(szInit);
		}

		internal void Append(string szData)
		{
			sb.Append(szData);
		}

		internal void Remove(int iStart, int iLen)
		{
			sb.Remove(iStart, iLen);
		}

		internal int Length
		{
			get { return sb.Length; }
		}

		public override string ToString()
		{
			if (bTS == false)
			{
				return sb.ToString();
			}
			else
			{
				return System.DateTime.Now.Ticks.ToString() + sb.ToString();
			}
		}

	}


}
