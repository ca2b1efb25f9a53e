namespace U2.Data.Client
{
	/// <summary>
	/// The U2 data types of parameters and columns.
	/// </summary>
	public enum U2Type
	{
		SmallInt,
		Integer,
		BigInt,
		Real,
		Double,
		Float,
		Decimal,
		Numeric,
		DecimalFloat,
		Real370,
		Date,
		Time,
		Timestamp,
		Char,
		VarChar,
		LongVarChar,
		Binary,
		VarBinary,
		LongVarBinary,
		Graphic,
		VarGraphic,
		LongVarGraphic,
		Clob,
		Blob,
		DbClob,
		Datalink,
		RowId,
		Xml,
		BigSerial,
		DynArray,
	}
}
