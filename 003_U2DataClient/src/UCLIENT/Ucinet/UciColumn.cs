namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// A result column that a UciStatement described: the server's description and where the current row's value lies.
	/// </summary>
	public sealed class UciColumn
	{
		private readonly UciStatement m_UciStatement;
		private int m_ColumnNumber;
		private int m_DescListInt;
		private U2SqlType m_SqlType;
		private ushort m_Precision;
		private short m_Scale;
		private int m_DisplaySize;
		private bool m_IsNullable;
		private int m_DbType;
		private int m_SqlnkType;
		private int m_Size;
		private bool m_IsUpdatable;
		private bool m_IsAutoInc;
		private int m_LabelLen;
		private int m_NameLen;
		private int m_TableLen;
		private int m_FormatLen;
		private int m_ConvLen;
		private string m_Label = string.Empty;
		private string m_Name = string.Empty;
		private string m_Table = string.Empty;
		private string m_Format = string.Empty;
		private string m_Conv = string.Empty;
		private int m_Searchable;
		private string m_DataTypeName = string.Empty;
		private System.Data.DbType m_ProviderType;
		private System.Type m_DotNetType;
		private int m_Offset;
		private int m_Width;
		private int m_ValCount;

		/// <summary>
		/// Creates the description of a column of a statement.
		/// </summary>
		public UciColumn(UciStatement pUciStatement)
		{
			m_UciStatement = pUciStatement;
		}

		/// <summary>Gets or sets the column's number, from 0.</summary>
		public int ColumnNumber
		{
			get { return m_ColumnNumber; }
			set { m_ColumnNumber = value; }
		}

		/// <summary>Gets or sets the length of the description list.</summary>
		public int DescListInt
		{
			get { return m_DescListInt; }
			set { m_DescListInt = value; }
		}

		/// <summary>Gets or sets the SQL type the server described.</summary>
		internal U2SqlType SqlType
		{
			get { return m_SqlType; }
			set { m_SqlType = value; }
		}

		/// <summary>Gets or sets the precision.</summary>
		public ushort Precision
		{
			get { return m_Precision; }
			set { m_Precision = value; }
		}

		/// <summary>Gets or sets the scale.</summary>
		public short Scale
		{
			get { return m_Scale; }
			set { m_Scale = value; }
		}

		/// <summary>Gets or sets the display size.</summary>
		public int DisplaySize
		{
			get { return m_DisplaySize; }
			set { m_DisplaySize = value; }
		}

		/// <summary>Gets or sets whether the column takes nulls.</summary>
		public bool IsNullable
		{
			get { return m_IsNullable; }
			set { m_IsNullable = value; }
		}

		/// <summary>Gets or sets the server's data type code.</summary>
		public int DbType
		{
			get { return m_DbType; }
			set { m_DbType = value; }
		}

		/// <summary>Gets or sets the server's link type code.</summary>
		public int SqlnkType
		{
			get { return m_SqlnkType; }
			set { m_SqlnkType = value; }
		}

		/// <summary>Gets or sets the size in bytes.</summary>
		public int Size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		/// <summary>Gets or sets whether the column can be updated.</summary>
		public bool IsUpdatable
		{
			get { return m_IsUpdatable; }
			set { m_IsUpdatable = value; }
		}

		/// <summary>Gets or sets whether the column is incremented by the server.</summary>
		public bool IsAutoInc
		{
			get { return m_IsAutoInc; }
			set { m_IsAutoInc = value; }
		}

		/// <summary>Gets or sets the length of the label.</summary>
		public int LabelLen
		{
			get { return m_LabelLen; }
			set { m_LabelLen = value; }
		}

		/// <summary>Gets or sets the length of the name.</summary>
		public int NameLen
		{
			get { return m_NameLen; }
			set { m_NameLen = value; }
		}

		/// <summary>Gets or sets the length of the table name.</summary>
		public int TableLen
		{
			get { return m_TableLen; }
			set { m_TableLen = value; }
		}

		/// <summary>Gets or sets the length of the format.</summary>
		public int FormatLen
		{
			get { return m_FormatLen; }
			set { m_FormatLen = value; }
		}

		/// <summary>Gets or sets the length of the conversion.</summary>
		public int ConvLen
		{
			get { return m_ConvLen; }
			set { m_ConvLen = value; }
		}

		/// <summary>Gets or sets the column's label.</summary>
		public string Label
		{
			get { return m_Label; }
			set { m_Label = value; }
		}

		/// <summary>Gets or sets the column's name.</summary>
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		/// <summary>Gets or sets the column's table.</summary>
		public string Table
		{
			get { return m_Table; }
			set { m_Table = value; }
		}

		/// <summary>Gets or sets the column's format.</summary>
		public string Format
		{
			get { return m_Format; }
			set { m_Format = value; }
		}

		/// <summary>Gets or sets the column's conversion.</summary>
		public string Conv
		{
			get { return m_Conv; }
			set { m_Conv = value; }
		}

		/// <summary>Gets or sets whether the column can be searched (1) or not (0).</summary>
		public int Searchable
		{
			get { return m_Searchable; }
			set { m_Searchable = value; }
		}

		/// <summary>Gets or sets the name of the data type.</summary>
		public string DataTypeName
		{
			get { return m_DataTypeName; }
			set { m_DataTypeName = value; }
		}

		/// <summary>Gets or sets the provider type.</summary>
		public System.Data.DbType ProviderType
		{
			get { return m_ProviderType; }
			set { m_ProviderType = value; }
		}

		/// <summary>Gets or sets the .NET type of the values.</summary>
		public System.Type DotNetType
		{
			get { return m_DotNetType; }
			set { m_DotNetType = value; }
		}

		/// <summary>Gets or sets the offset of the current value in the fetch buffer.</summary>
		public int Offset
		{
			get { return m_Offset; }
			set { m_Offset = value; }
		}

		/// <summary>Gets or sets the width of the current value.</summary>
		public int Width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		/// <summary>Gets or sets the number of values of the current value.</summary>
		public int ValCount
		{
			get { return m_ValCount; }
			set { m_ValCount = value; }
		}
	}
}
