using System;
using U2.Data.ClientTypes;

namespace U2.Data.Client
{
	/// <summary>
	/// Sets the values of the current row as U2 client types: the counterpart of IU2GetTypedData that the
	/// updatable result set and its records implement.
	/// </summary>
	public interface IU2SetTypedData
	{
		/// <summary>Sets a column to a U2Binary.</summary>
		void SetU2Binary(int i, U2Binary value);
		/// <summary>Sets a column to a U2Date.</summary>
		void SetU2Date(int i, U2Date value);
		/// <summary>Sets a column to a U2Decimal.</summary>
		void SetU2Decimal(int i, U2Decimal value);
		/// <summary>Sets a column to a U2DecimalFloat.</summary>
		void SetU2DecimalFloat(int i, U2DecimalFloat value);
		/// <summary>Sets a column to a U2Double.</summary>
		void SetU2Double(int i, U2Double value);
		/// <summary>Sets a column to a U2Int16.</summary>
		void SetU2Int16(int i, U2Int16 value);
		/// <summary>Sets a column to a U2Int32.</summary>
		void SetU2Int32(int i, U2Int32 value);
		/// <summary>Sets a column to a U2Int64.</summary>
		void SetU2Int64(int i, U2Int64 value);
		/// <summary>Sets a column to a U2Real.</summary>
		void SetU2Real(int i, U2Real value);
		/// <summary>Sets a column to a U2Real370.</summary>
		void SetU2Real370(int i, U2Real370 value);
		/// <summary>Sets a column to a U2String.</summary>
		void SetU2String(int i, U2String value);
		/// <summary>Sets a column to a U2Time.</summary>
		void SetU2Time(int i, U2Time value);
		/// <summary>Sets a column to a U2TimeStamp.</summary>
		void SetU2TimeStamp(int i, U2TimeStamp value);
		/// <summary>Sets a column to a U2Xml.</summary>
		void SetU2Xml(int i, U2Xml value);
	}
}
