using System;

namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// The values of a fetched block of rows: one byte segment of the fetch buffer per row and column.
	/// </summary>
	internal sealed class UciDataCollection
	{
		private ArraySegment<byte>[,] m_Data;

		/// <summary>
		/// Creates a block of rows by columns.
		/// </summary>
		internal UciDataCollection(int pRows, int pColumns)
		{
			m_Data = new ArraySegment<byte>[pRows, pColumns];
		}

		/// <summary>
		/// Gets or sets the value of a row and column.
		/// </summary>
		internal ArraySegment<byte> this[int pRow, int pColumn]
		{
			get { return m_Data[pRow, pColumn]; }
			set { m_Data[pRow, pColumn] = value; }
		}

		/// <summary>
		/// Makes room for the rows given, keeping the values already held.
		/// </summary>
		internal void ExpandRow(int pRows, int pColumns)
		{
			if (pRows <= m_Data.GetLength(0) && pColumns <= m_Data.GetLength(1))
			{
				return;
			}
			ArraySegment<byte>[,] lData = new ArraySegment<byte>[Math.Max(pRows, m_Data.GetLength(0)), Math.Max(pColumns, m_Data.GetLength(1))];
			for (int i = 0; i < m_Data.GetLength(0); i++)
			{
				for (int j = 0; j < m_Data.GetLength(1); j++)
				{
					lData[i, j] = m_Data[i, j];
				}
			}
			m_Data = lData;
		}
	}
}
