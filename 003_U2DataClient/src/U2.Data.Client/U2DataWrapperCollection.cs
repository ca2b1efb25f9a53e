using System;
using System.Collections.Generic;
using System.Text;

namespace U2.Data.Client
{
	/// <summary>
	/// The value holders of a reader's columns, one U2DataWrapper per column.
	/// </summary>
	internal sealed class U2DataWrapperCollection
	{
		private readonly U2Connection m_Connection;
		/// <summary>
		/// Starts as an empty array, so Length is 0 and any index throws until a descriptor or
		/// Length sets the columns.
		/// </summary>
		private U2DataWrapper[] m_Wrappers = new U2DataWrapper[0];
		private bool m_bDynamicCursor;

		/// <summary>
		/// Creates the holders of a connection's reader.
		/// </summary>
		internal U2DataWrapperCollection(U2Connection pConnection)
		{
			m_Connection = pConnection;
			// A null connection leaves CacheData false.
			CacheData = pConnection != null && pConnection.CacheData;
		}

		/// <summary>Gets or sets the command whose results are held.</summary>
		internal U2Command Command { get; set; }

		/// <summary>Gets or sets whether large values are read whole when first asked for.</summary>
		internal bool CacheData { get; set; }

		/// <summary>Gets or sets the number of columns; setting it makes a fresh holder for each column.</summary>
		internal int Length
		{
			get { return m_Wrappers.Length; }
			set
			{
				// Every set replaces all holders, even for the same count, so nothing held for the
				// previous row survives. A negative value makes the array creation throw.
				m_Wrappers = new U2DataWrapper[value];
				for (int i = 0; i < value; i++)
				{
					m_Wrappers[i] = new U2DataWrapper(this, i);
				}
			}
		}

		/// <summary>Gets the holder of a column.</summary>
		internal U2DataWrapper this[int pIndex]
		{
			get { return m_Wrappers[pIndex]; }
		}

		/// <summary>Makes a holder for each column that a descriptor describes.</summary>
		internal void SetDataType(U2DataDescriptor pDescriptor)
		{
			// A null descriptor means zero columns rather than an exception.
			Length = pDescriptor == null ? 0 : pDescriptor.numVals;
		}

		/// <summary>Makes a holder for each column of a descriptor, for a dynamic cursor or not.</summary>
		internal void Initialize(U2DataDescriptor pDescriptor, bool pDynamicCursor)
		{
			m_bDynamicCursor = pDynamicCursor;
			SetDataType(pDescriptor);
		}

		/// <summary>
		/// Builds the statement of an operation on a table (an INSERT of the columns that were set, with one ? marker
		/// each) and the parameter descriptions of those columns' values.
		/// </summary>
		internal void GetParamInfoList(ParamsForOp pOperation, MetaData[] pMetaData, string pQuotedTableName, out int pNumParams, out U2ParamInfo[] pParamInfo, out StringBuilder pCommandText)
		{
			List<U2ParamInfo> lInfos = new List<U2ParamInfo>();
			List<string> lColumns = new List<string>();
			for (int i = 0; i < m_Wrappers.Length; i++)
			{
				// Columns left as default, read-only or auto-increment get no parameter. pMetaData
				// is indexed by holder position, so it needs at least as many entries as there are
				// holders, in the same order.
				if (m_Wrappers[i].IsSetAsDefault() || pMetaData[i].isReadOnly || pMetaData[i].isAutoIncrement)
				{
					continue;
				}
				U2ParamInfo lInfo = new U2ParamInfo();
				// iCol is the column index, not the parameter position. With column 1 skipped, the
				// three parameters carry iCol 0, 2 and 3.
				lInfo.iCol = i;
				U2DataWrapper.FillParamInfo(m_Wrappers[i], pMetaData[i], ref lInfo);
				lInfos.Add(lInfo);
				lColumns.Add(pMetaData[i].baseColumnName);
			}
			pNumParams = lInfos.Count;
			pParamInfo = lInfos.ToArray();
			// Example: with only A and C set, this gives "INSERT INTO T (A, C) VALUES (?, ?)".
			// Column names go in as they are; the table name must arrive already quoted.
			pCommandText = new StringBuilder("INSERT INTO " + pQuotedTableName + " (" + string.Join(", ", lColumns) + ") VALUES (" + string.Join(", ", lColumns.ConvertAll(c => "?")) + ")");
		}

		/// <summary>Resets every holder for a new row of a cursor.</summary>
		internal void InitForResultSet(U2CursorType pCursorType)
		{
			foreach (U2DataWrapper lWrapper in m_Wrappers)
			{
				// A collection initialized for a dynamic cursor always takes the dynamic reset,
				// whatever cursor type this call passes.
				if (m_bDynamicCursor || pCursorType == U2CursorType.Dynamic || pCursorType == U2CursorType.Keyset)
				{
					lWrapper.InitForResultSetDynCursor();
				}
				else
				{
					lWrapper.InitForResultSet();
				}
			}
		}
	}
}
