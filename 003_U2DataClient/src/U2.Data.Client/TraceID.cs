using System.Collections.Generic;

namespace U2.Data.Client
{
	/// <summary>
	/// Names the functions the trace reports. An id may be packed with product and category bits
	/// above its 16 low bits: the name is found from the low bits.
	/// </summary>
	internal static class TraceID
	{
		internal static readonly TraceNames TraceStr = new TraceNames();

		/// <summary>
		/// The name table, indexed by function id.
		/// </summary>
		internal sealed class TraceNames
		{
			private readonly Dictionary<uint, string> m_Names = new Dictionary<uint, string>
			{
				{ APICALLS.U2ParameterConverter_CanConvertTo, "U2ParameterConverter.CanConvertTo" },
				{ APICALLS.U2ParameterConverter_ConvertTo, "U2ParameterConverter.ConvertTo" },
			};

			internal string this[uint id]
			{
				get
				{
					string name;
					// Only the low 16 bits pick the name, so 0x00010005 and 0x0005 find the same
					// entry, and an id with no entry reads as "fnc 5".
					return m_Names.TryGetValue(id & 0xFFFF, out name) ? name : "fnc " + (id & 0xFFFF);
				}
			}

			internal string this[int id]
			{
				get
				{
					return this[(uint)id];
				}
			}
		}
	}
}
