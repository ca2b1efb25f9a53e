using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Data;
using System.Text.RegularExpressions;
using U2.Data.Client.Common;
using U2.Data.Client.Unirpc;
using U2.Data.Client.U2Abstract;
using System.Diagnostics;
using System.Globalization;
namespace U2.Data.Client.Ucinet
{
    ///<summary>
    /// <para>If this is not thread-safe by design, then it is easy to make it thread safe 
    ///				using lock on "this", since we are only slowing down a single object, and not the system</para>
    ///</summary>
	public sealed class UciResult : U2Root
	{
		/// <summary>
		/// Reads one result set of a UciStatement, one server batch at a time. m_MoreData starts
		/// true so the first Fetch asks the server, and it then follows the more-data flag of each
		/// batch header.
		/// </summary>
		bool m_MoreData = true;
		/// <summary>
		/// Each per-column header entry is three 4-byte ints: offset into m_FetchData, width in
		/// bytes and value count.
		/// </summary>
		int m_SizeOfPERCOL = 12;
		/// <summary>
		/// The fetch header is four 4-byte ints: row count, data size, more-data flag and
		/// column-entry count.
		/// </summary>
		int m_SizeOfFETCHHDR = 16;
		int m_DataSize = 0;
		int m_ColEntries = 0;
		UciConnection m_UciConnection = null;
		UciErrorCollection m_UciErrorCollection = null;
		int m_FetchColinfoStart = 0;
		UciDataCollection m_Data2 = null;
		/// <summary>
		/// One past the row last loaded by FetchNext within the current batch, and 0 before the
		/// first load.
		/// </summary>
		int m_RowPosition = 0;
		int m_ColumnPosition = 0;
		int m_FetchedRows = 0;
		internal int RowsOfData
		{
			get { return m_RowsOfData; }
		}
        /// <summary>
        /// Gets the row position.
        /// </summary>
		public int RowPosition
		{
			get { return m_RowPosition; }
		}
		bool m_IsExpandedRow = false;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded row.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is expanded row; otherwise, <c>false</c>.
        /// </value>
		public bool IsExpandedRow
		{
			get { return m_IsExpandedRow; }
			set { m_IsExpandedRow = value; }
		}
		SQL_ISOLATION m_ServerIsoLevel;
		/// <summary>
		/// en-US without user overrides, so the primary numeric parse does not follow local machine
		/// settings.
		/// </summary>
		System.Globalization.NumberFormatInfo m_Provider = new CultureInfo("en-US", false).NumberFormat;
		byte[] m_FetchHeader = null;
		byte[] m_FetchData = null;
		int m_RowsOfData = 0;
        /// <summary>
        /// Gets the number of columns.
        /// </summary>
		public int FieldCount
		{
			get { return m_UciStatement.GetUciColumnCollection().Count; }
		}
        /// <summary>
        /// Gets the records affected.
        /// </summary>
		public int RecordsAffected
		{
			get
			{
				int iRecordsAffected = m_UciStatement.RecordsAffected;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciResult::RecordsAffected:" + iRecordsAffected);
				return iRecordsAffected;
			}
		}
        /// <summary>
        /// Gets or sets the statement.
        /// </summary>
        /// <value>The statement.</value>
		public UciStatement UciStatement
		{
			get { return m_UciStatement; }
			set { m_UciStatement = value; }
		}
		UciStatement m_UciStatement = null;
		string m_SubValueMarkString = "";
		internal UciResult(UciStatement pUciStmt)
		{
			// Registers the result in the statement's result collection and caches the
			// connection's subvalue mark as a one-character string.
			lock(this)
			{
				UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciResult::UciResult()");
				Trace.Assert(pUciStmt != null);
				m_UciStatement = pUciStmt;
				m_UciConnection = m_UciStatement.UciConnection;
				Trace.Assert(m_UciConnection != null);
				m_UciErrorCollection = m_UciConnection.GetUciErrorCollection();
				pUciStmt.UciResultCollection.Add(this);
				Trace.Assert(m_UciErrorCollection != null);
                UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciResult::UciResult()");
                m_SubValueMarkString = ((char)m_UciConnection.SubValueMark).ToString();
			}
		}
		~UciResult()
		{
			try
			{
                UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciResult::~UciResult()");
				if (m_FetchHeader != null)
				{
					m_FetchHeader = null;
				}
				if (m_FetchData == null)
				{
					m_FetchData = null;
				}
                UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "UciResult::~UciResult()");
                return;
			}
			catch (ObjectDisposedException)
			{
				return;
			}
		}
        /// <summary>
        /// Returns the char at the UCI database position given by a 0-based Column number
        /// </summary>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public char GetUciChar(int pColNumber)
		{
			try
			{
				// Returns the first character of the current row's text. An empty or null cell has
				// no first character, and the resulting error is rethrown as UciException.
				return GetUciString(pColNumber).ToCharArray()[0];
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg);
			}
		}
        /// <summary>
        /// Returns the 64-bit signed integer (long) value at the UCI database position given by a 0-based Column number
        /// </summary>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public long GetUciInt64(int pColNumber)
		{
			long retVal;
			// An en-US integer parse comes first. When it fails, GetUciInt's rules apply to the
			// same cell: a null cell gives -1, "12.7" gives 12 and anything unreadable gives 0.
			if (long.TryParse(GetUciString(pColNumber), NumberStyles.Integer, m_Provider, out retVal))
			{
				return retVal;
			}
			return GetUciInt(pColNumber);
		}
        /// <summary>
        /// Returns the decimal value at the UCI database position given by a 0-based Column number
        /// </summary>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public decimal GetUciDecimal(int pColNumber)
		{
			return GetUciDecimal(m_RowPosition - 1, pColNumber);
		}
        /// <summary>
        /// Returns the decimal value at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public decimal GetUciDecimal(int pRowNumber, int pColNumber)
		{
			bool isNull;
			return GetUciDecimal(pRowNumber, pColNumber, out isNull);
		}
        /// <summary>
        /// Returns the decimal value at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <param name="pIsNull">if its null , this value is gets set to true</param>
        /// <returns></returns>
		public decimal GetUciDecimal(int pRowNumber, int pColNumber, out bool pIsNull)
		{
			decimal retVal;
			try
			{
				pIsNull = false;
				ArraySegment<byte> bytes = m_Data2[pRowNumber, pColNumber];
				string val = ArraySegmentToUniCodeString(bytes, m_UciConnection.UciEncoding);
				// A null cell returns -1 with pIsNull set. Callers must check the flag, since -1
				// is also an ordinary value.
				if (val.Equals(m_UciConnection.SqlNulStr))
				{
					retVal = -1;
                    pIsNull = true;
				}
				else
				{
					// en-US rules come first, so "1,234.5" reads as 1234.5 whatever the machine's
					// culture. The installed UI culture is the second try. A value neither can
					// read becomes 0 rather than an error.
					if (!decimal.TryParse(val, NumberStyles.Number, m_Provider, out retVal))
					{
                        if (!decimal.TryParse(val, NumberStyles.Any, CultureInfo.InstalledUICulture, out retVal))
						{
							retVal = 0;
						}
					}
				}
				return retVal;
			}
			catch (OverflowException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg);
			}
			catch (FormatException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg);
			}
			catch (ArgumentNullException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg);
			}
		}
        /// <summary>
        /// Returns the double value at the UCI database position given by a 0-based Column numbers
        /// </summary>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public double GetUciDouble(int pColNumber)
		{
			return GetUciDouble(m_RowPosition - 1, pColNumber);
		}
        /// <summary>
        /// Returns the double value at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public double GetUciDouble(int pRowNumber, int pColNumber)
		{
			bool isNull;
			return GetUciDouble(pRowNumber, pColNumber, out isNull);
		}
        /// <summary>
        /// Returns the double value at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <param name="pIsNull">if its null , this value is gets set to true</param>
        /// <returns></returns>
		public double GetUciDouble(int pRowNumber, int pColNumber, out bool pIsNull)
		{
			pIsNull = false;
			try
			{
				double retVal;
				ArraySegment<byte> bytes = m_Data2[pRowNumber, pColNumber];
				string val = ArraySegmentToUniCodeString(bytes, m_UciConnection.UciEncoding);
				if (val.Equals(m_UciConnection.SqlNulStr))
				{
					retVal = -1;
                    pIsNull = true;
				}
				else
				{
					// Same order as GetUciDecimal. Float with AllowThousands accepts exponents
					// such as "1.5E3" (1500) as well as group separators.
					if (!double.TryParse(val, NumberStyles.Float | NumberStyles.AllowThousands, m_Provider, out retVal))
					{
						if (!double.TryParse(val, NumberStyles.Any, CultureInfo.InstalledUICulture, out retVal))
						{
							retVal = 0;
						}
					}
				}
				return retVal;
			}
			catch (ArgumentOutOfRangeException ex)
			{
				string msg = ex.Message;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}

			catch (OverflowException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (FormatException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (ArgumentNullException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// Returns the object that contains the data at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColumnNumber">0-based Column Number</param>
        /// <returns></returns>
		public object GetUciData(int pRowNumber, int pColumnNumber)
		{
			// A negative row or column returns a boxed int 0 instead of throwing.
			if (pRowNumber < 0 || pColumnNumber < 0)
			{
				return 0;
			}
			return GetUciValue(pRowNumber, pColumnNumber);
		}
        /// <summary>
        /// Returns the string value located at the UCI database position given by a 0-based Column number
        /// </summary>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public string GetUciString(int pColNumber)
		{
			return GetUciString(m_RowPosition - 1, pColNumber);
		}
        /// <summary>
        /// Returns the string value located at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public string GetUciString(int pRowNumber, int pColNumber)
		{
			bool isNull = false;
			string retVal = GetUciString(pRowNumber, pColNumber, out isNull);
			// DBNull.Value.ToString() is the empty string, so a null cell and an empty cell look
			// the same through this overload. Use the out overload or IsDBNull to tell them apart.
			if (isNull)
			{
				return System.DBNull.Value.ToString();
			}
			return retVal;
		}
        /// <summary>
        /// Returns the string value located at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <param name="pIsNull">if its null , this value is gets set to true</param>
        /// <returns></returns>
		public string GetUciString(int pRowNumber, int pColNumber, out bool pIsNull)
		{
			try
			{
				pIsNull = false;
				ArraySegment<byte> bytes;
				string retVal;
				bytes = m_Data2[pRowNumber, pColNumber];
				retVal = ArraySegmentToUniCodeString(bytes, m_UciConnection.UciEncoding);
				// A cell whose text is exactly the XML declaration marks an XML reply. It clears
				// m_RowsOfData and m_MoreData so later Fetch calls return false. It then decodes
				// the whole backing fetch buffer as UTF-8 rather than the single cell, dropping
				// anything before the first "<?xml".
				if (retVal != "<?xml version=\"1.0\" encoding=\"UTF-8\"?>")
				{
					// Only the exact SqlNulStr text counts as null. An empty cell comes back as an
					// empty string with pIsNull false.
					if (m_UciConnection.SqlNulStr.Equals(retVal))
					{
						pIsNull = true;
					}
					return retVal;
				}
				m_RowsOfData = 0;
				m_MoreData = false;
				retVal = System.Text.Encoding.UTF8.GetString(bytes.Array);
				int oIndx = retVal.IndexOf("<?xml");
				if (oIndx != -1)
				{
					retVal = retVal.Remove(0, oIndx);
				}
				return retVal;
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// Returns the 32-bit signed integer (int) value at the UCI database position given by a 0-based Column number
        /// </summary>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public int GetUciInt(int pColNumber)
		{
			return GetUciInt(m_RowPosition - 1, pColNumber);
		}
        /// <summary>
        /// Returns the 32-bit signed integer (int) value at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public int GetUciInt(int pRowNumber, int pColNumber)
		{
			bool isNull;
			return GetUciInt(pRowNumber, pColNumber, out isNull);
		}
        /// <summary>
        /// Returns the 32-bit signed integer (int) value at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <param name="pIsNull">if its null , this value is gets set to true</param>
        /// <returns></returns>
        public int GetUciInt(int pRowNumber, int pColNumber, out bool pIsNull)
		{
			string val = string.Empty;
			try
			{
				pIsNull = false;
				ArraySegment<byte> bytes = m_Data2[pRowNumber, pColNumber];
				string valAsString = ArraySegmentToUniCodeString(bytes, m_UciConnection.UciEncoding);
				val = valAsString;
				int retVal;
                // An empty cell gives 0 and is not flagged as null, unlike GetUciDateTime and
                // GetUciTimeSpan, which treat empty as null.
                if (valAsString.Equals(string.Empty))
                {
                    retVal = 0;
                }
                else if (valAsString.Equals(m_UciConnection.SqlNulStr))
                {
                    retVal = -1;
                    pIsNull = true;
                }
                else if (!int.TryParse(valAsString, out retVal))
                {
                    // The fallback accepts only digits and dots, parses with en-US rules and
                    // truncates toward zero, so "12.7" gives 12. A sign, a space or any other
                    // character gives 0: "-12.7" gives 0, while "-12" was already read by
                    // int.TryParse. A value beyond int range such as "3000000000" overflows in the
                    // cast, is caught, and also gives 0.
                    Regex regex = new Regex("[^0-9.]");
                    try
                    {
                        if (!regex.IsMatch(valAsString))
                        {
                            retVal = (int)Convert.ToDecimal(valAsString, m_Provider);
                        }
                        else
                        {
                            retVal = 0;
                        }
                    }
                    catch (Exception)
                    {
                        retVal = 0;
                    }
               }
		   
				return retVal;
			}
			catch (ArgumentOutOfRangeException ex)
			{
				string msg = ex.Message + "." + val;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (OverflowException ex)
			{
				string msg = ex.Message + "." + val;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (FormatException ex)
			{
				string msg = ex.Message + "." + val;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (ArgumentNullException ex)
			{
				string msg = ex.Message + "." + val;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// Returns the 16-bit signed integer (short) value at the UCI database position given by a 0-based Column number
        /// </summary>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public short GetUciShort(int pColNumber)
		{
			return GetUciShort(m_RowPosition - 1, pColNumber);
		}
        /// <summary>
        /// Returns the 16-bit signed integer (short) value at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public short GetUciShort(int pRowNumber, int pColNumber)
		{
			bool isNull;
			return GetUciShort(pRowNumber, pColNumber, out isNull);
		}
        /// <summary>
        /// Returns the 16-bit signed integer (short) value at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <param name="pIsNull">if its null , this value is gets set to true</param>
        /// <returns></returns>
		public short GetUciShort(int pRowNumber, int pColNumber, out bool pIsNull)
		{
			try
			{
				pIsNull = false;
				ArraySegment<byte> bytes = m_Data2[pRowNumber, pColNumber];
				short retVal;
				string val = ArraySegmentToUniCodeString(bytes, m_UciConnection.UciEncoding);
				if (val.Equals(m_UciConnection.SqlNulStr))
				{
					retVal = -1;
                    pIsNull = true;
				}
				else
				{
					// short.TryParse uses the current culture. A value outside the short range
					// such as "40000" fails and gives 0.
					if (!short.TryParse(val, out retVal))
					{
						retVal = 0;
					}
				}
				return retVal;
			}
			catch (ArgumentOutOfRangeException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (OverflowException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (FormatException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (ArgumentNullException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// Returns the single value at the UCI database position given by a 0-based Column number
        /// </summary>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public float GetUciSingle(int pColNumber)
		{
			return GetUciSingle(m_RowPosition - 1, pColNumber);
		}
        /// <summary>
        /// Returns the single value at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <returns></returns>
		public float GetUciSingle(int pRowNumber, int pColNumber)
		{
			bool isNull;
			return GetUciSingle(pRowNumber, pColNumber, out isNull);
		}
        /// <summary>
        /// Returns the single value at the UCI database position given by 0-based Row and Column numbers
        /// </summary>
        /// <param name="pRowNumber">0-based Row Number</param>
        /// <param name="pColNumber">0-based Column Number</param>
        /// <param name="pIsNull">if its null , this value is gets set to true</param>
        /// <returns></returns>
		public float GetUciSingle(int pRowNumber, int pColNumber, out bool pIsNull)
		{
			try
			{
				pIsNull = false;
				ArraySegment<byte> bytes = m_Data2[pRowNumber, pColNumber];
				string val = ArraySegmentToUniCodeString(bytes, m_UciConnection.UciEncoding);
				float retVal;
				if (val.Equals(m_UciConnection.SqlNulStr))
				{
					retVal = -1;
                    pIsNull = true;
				}
				else
				{
					// Same parsing order and fallback to 0 as GetUciDouble, at float precision.
					if (!float.TryParse(val, NumberStyles.Float | NumberStyles.AllowThousands, m_Provider, out retVal))
					{
						if (!float.TryParse(val, NumberStyles.Any, CultureInfo.InstalledUICulture, out retVal))
						{
							retVal = 0;
						}
					}
				}
				return retVal;
			}
			catch (ArgumentOutOfRangeException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (OverflowException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (FormatException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (ArgumentNullException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// Returns the Float value on a UniVerse/UniData database from the current row.
        /// </summary>
        /// <param name="pColNumber"></param>
        /// <returns></returns>
		public float GetUciFloat(int pColNumber)
		{
			return GetUciFloat(m_RowPosition - 1, pColNumber);
		}
        /// <summary>
        /// Returns the Float value on a UniVerse/UniData database.
        /// </summary>
        /// <param name="pRowNumber">Row number in the database</param>
        /// <param name="pColNumber">Column number in the database</param>
        /// <returns> The values of field of a UniVerse or UniData database. Returns -1 as * NULL value, Returns 0 in case of exceptions</returns>
		public float GetUciFloat(int pRowNumber, int pColNumber)
		{
			bool isNull;
			return GetUciFloat(pRowNumber, pColNumber, out isNull);
		}
        /// <summary>
        /// Returns the Float value on a UniVerse/UniData database.
        /// </summary>
        /// <param name="pRowNumber">Row number in the database</param>
        /// <param name="pColNumber">Column number in the database</param>
        /// <param name="pIsNull">return true if the value is NULL</param>
        /// <returns>The values of field of a UniVerse or UniData database. Returns -1 as * NULL value, Returns 0 in case of exceptions</returns>
		public float GetUciFloat(int pRowNumber, int pColNumber, out bool pIsNull)
		{
			try
			{
				pIsNull = false;
				ArraySegment<byte> bytes = m_Data2[pRowNumber, pColNumber];
				string val = ArraySegmentToUniCodeString(bytes, m_UciConnection.UciEncoding);
				float retVal;
				if (val.Equals(m_UciConnection.SqlNulStr))
				{
					retVal = -1;
                    pIsNull = true;
				}
				else
				{
					// Same rules as GetUciSingle.
					if (!float.TryParse(val, NumberStyles.Float | NumberStyles.AllowThousands, m_Provider, out retVal))
					{
						if (!float.TryParse(val, NumberStyles.Any, CultureInfo.InstalledUICulture, out retVal))
						{
							retVal = 0;
						}
					}
				}
				return retVal;
			}
			catch (ArgumentOutOfRangeException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (OverflowException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (FormatException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (ArgumentNullException ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// Returns the TimeSpan value on a UniVerse/UniData database from the current row.
        /// </summary>
        /// <param name="pColNumber"></param>
        /// <returns></returns>
		public TimeSpan GetUciTimeSpan(int pColNumber)
		{
			return GetUciTimeSpan(m_RowPosition - 1, pColNumber);
		}
        /// <summary>
        /// Returns the TimeSpan value on a UniVerse/UniData database.
        /// </summary>
        /// <param name="pRowNumber">Row number in the database</param>
        /// <param name="pColNumber">Column number in the database</param>
        /// <returns> The values of field of a UniVerse or UniData database.</returns>
		public TimeSpan GetUciTimeSpan(int pRowNumber, int pColNumber)
		{
			bool isNull;
			return GetUciTimeSpan(pRowNumber, pColNumber, out isNull);
		}
		public string GetUciXmlData(int pRowNumber, int pColNumber)
		{
			try
			{
				ArraySegment<byte> bytes = m_Data2[pRowNumber, pColNumber];
				return System.Text.Encoding.UTF8.GetString(bytes.Array);
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// Returns the TimeSpan value on a UniVerse/UniData database.
        /// </summary>
        /// <param name="pRowNumber">Row number in the database</param>
        /// <param name="pColNumber">Column number in the database</param>
        /// <param name="pIsNull">return true if the value is NULL</param>
        /// <returns>The values of field of a UniVerse or UniData database.</returns>
		public TimeSpan GetUciTimeSpan(int pRowNumber, int pColNumber, out bool pIsNull)
		{
			string val = string.Empty;
			try
			{
				TimeSpan retVal;
				retVal = new TimeSpan();
				pIsNull = false;
				ArraySegment<byte> bytes = m_Data2[pRowNumber, pColNumber];
				string valAsString = ArraySegmentToUniCodeString(bytes, m_UciConnection.UciEncoding);
				val = valAsString;
                // Empty cells count as null here, unlike in GetUciString and GetUciInt, and the
                // value returned is TimeSpan.Zero.
                if (valAsString.Equals(m_UciConnection.SqlNulStr) || valAsString.Equals(string.Empty))
				{
					pIsNull = true;
				}
				else
				{
					// Text without ':' is not taken as a TimeSpan even when TimeSpan.TryParse
					// accepts it, since a bare number like "5" would parse as 5 days. Such
					// integers go to UciDateTime.InternalToTimeSpan instead.
					if (!TimeSpan.TryParse(valAsString, out retVal) || !valAsString.Contains(":"))
					{
						int iVal;
						if (int.TryParse(valAsString, out iVal))
						{
							retVal = UciDateTime.InternalToTimeSpan(iVal);
						}
						else if (m_UciConnection.ThrowMismatchDataTypeException)
						{
							string msg = string.Format("{0} does not contain a valid string representation of a time span.", valAsString);
							UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "In GetUciTimeSpan, UciResult value:" + msg);
							FormatException fe = new FormatException(msg);
							throw new UciException(msg, fe);
						}
					}
				}
				return retVal;
			}
			catch (ArgumentOutOfRangeException ex)
			{
				string msg = ex.Message + ":" + val;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (OverflowException ex)
			{
				string msg = ex.Message + ":" + val;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (FormatException ex)
			{
				string msg = ex.Message + ":" + val;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (ArgumentNullException ex)
			{
				string msg = ex.Message + ":" + val;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// Returns the DateTime value on a UniVerse/UniData database from the current row.
        /// </summary>
        /// <param name="pColNumber"></param>
        /// <returns></returns>
		public DateTime GetUciDateTime(int pColNumber)
		{
			return GetUciDateTime(m_RowPosition - 1, pColNumber);
		}
        /// <summary>
        /// Returns the DateTime value on a UniVerse/UniData database.
        /// </summary>
        /// <param name="pRowNumber">Row number in the database</param>
        /// <param name="pColNumber">Column number in the database</param>
        /// <returns> The values of field of a UniVerse or UniData database.</returns>
		public DateTime GetUciDateTime(int pRowNumber, int pColNumber)
		{
			bool isNull;
			return GetUciDateTime(pRowNumber, pColNumber, out isNull);
		}
        /// <summary>
        /// Returns the DateTime value on a UniVerse/UniData database.
        /// </summary>
        /// <param name="pRowNumber">Row number in the database</param>
        /// <param name="pColNumber">Column number in the database</param>
        /// <param name="pIsNull">return true if the value is NULL</param>
        /// <returns>The values of field of a UniVerse or UniData database.</returns>
		public DateTime GetUciDateTime(int pRowNumber, int pColNumber, out bool pIsNull)
		{
			string val = string.Empty;
			try
			{
				pIsNull = false;
				DateTime retVal;
				retVal = new DateTime();
				ArraySegment<byte> bytes = m_Data2[pRowNumber, pColNumber];
				string valAsString = ArraySegmentToUniCodeString(bytes, m_UciConnection.UciEncoding);
				val = valAsString;
                // Empty cells count as null here, and the value returned is default(DateTime),
                // which is DateTime.MinValue.
                if (valAsString.Equals(m_UciConnection.SqlNulStr) || valAsString.Equals(string.Empty))
				{
					pIsNull = true;
				}
				else
				{
					// DateTime.TryParse uses the current culture. Only when it fails is an integer
					// passed to UciDateTime.InternalToDateTime.
					if (!DateTime.TryParse(valAsString, out retVal))
					{
						int iVal;
						if (int.TryParse(valAsString, out iVal))
						{
							retVal = UciDateTime.InternalToDateTime(iVal);
						}
						else if (m_UciConnection.ThrowMismatchDataTypeException)
						{
							string msg = string.Format("{0} does not contain a valid string representation of a date and time.", valAsString);
							UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "In GetUciDateTime, UciResult value:" + msg);
							FormatException fe = new FormatException(msg);
							throw new UciException(msg, fe);
						}
					}
				}
				return retVal;
			}
			catch (ArgumentOutOfRangeException ex)
			{
				string msg = ex.Message + ":" + val;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (OverflowException ex)
			{
				string msg = ex.Message + ":" + val;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (FormatException ex)
			{
				string msg = ex.Message + ":" + val;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			catch (ArgumentNullException ex)
			{
				string msg = ex.Message + ":" + val;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// Returns the type of the value on a UniVerse/UniData database from the current row.
        /// </summary>
        /// <param name="pColumnNumber"></param>
        /// <returns></returns>
		public Type GetUciFieldType(int pColumnNumber)
		{
			try
			{
				return m_UciStatement.GetUciColumnCollection()[pColumnNumber].DotNetType;
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// Returns the values of all fields on a UniVerse/UniData database from the current row,
        /// and stores those values in the specified array.
        /// </summary>
        /// <param name="pValues">Array of objects the function can copy field data into. <br>pValues</br> must be
        /// an array of at least as many elements as there are columns in the current result set.
        /// </param>
        /// <returns>Number of field data values copied to the following row.</returns>
        public int GetUciValues(object[] pValues)
		{
			return GetUciValues(m_RowPosition - 1, pValues);
		}
        /// <summary>
        /// Returns the values of all fields on a UniVerse/UniData database from the current row,
        /// and stores those values in the specified array.
        /// </summary>
        /// <param name="pRowNumber">Row number in the database</param>
        /// <param name="pValues">Array of objects the function can copy field data into. <br>pValues</br> must be
        /// an array of at least as many elements as there are columns in the current result set.
        /// </param>
        /// <returns>Number of field data values copied to the following row.</returns>
		public int GetUciValues(int pRowNumber, object[] pValues)
		{
			try
			{
				int retVal;
				int colCount = m_UciStatement.GetUciColumnCollection().Count;
				int valCount = pValues.Length;
				// Copies the smaller of the column count and the array length and returns that
				// count. For example, 5 columns into a 3-element array copies and returns 3.
				int count = colCount;
				if (colCount > valCount)
				{
					count = valCount;
				}
				else if (valCount > colCount)
				{
					count = colCount;
				}
				retVal = 0;
				while (retVal < count)
				{
					UciColumn temp = m_UciStatement.GetUciColumnCollection()[retVal];
					pValues[retVal] = GetUciValue(pRowNumber, retVal);
					retVal++;
				}
				return retVal;
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg);
			}
		}
        /// <summary>
        /// Returns the values of all fields on a UniVerse/UniData database from the current row,
        /// and stores those values in an appropriate .NET class.
        /// </summary>
        /// <param name="pColumnNumber">Column number in the database</param>
        /// <returns>
        /// Object value.  Possible .NET classes:
        /// <list type="bullet">
        ///		<item>string</item>
        ///		<item>decimal</item>
        ///		<item>int</item>
        ///		<item>short</item>
        ///		<item>double</item>
        ///		<item>float</item>
        ///		<item>DateTime</item>
        ///		<item>TimeSpan</item>
        ///		<item>byte[]</item>
        ///	</list>
        /// </returns>
        public object GetUciValue(int pColumnNumber)
		{
			return GetUciValue(m_RowPosition - 1, pColumnNumber);
		}
        /// <summary>
        /// Returns the values of all fields on a UniVerse/UniData database from the current row,
        /// and stores those values in an appropriate .NET class.
        /// </summary>
        /// <param name="pRowNumber">Row number in the database</param>
        /// <param name="pColumnNumber">Column number in the database</param>
        /// <returns>
        /// Object value.  Possible .NET classes:
        /// <list type="bullet">
        ///		<item>string</item>
        ///		<item>decimal</item>
        ///		<item>int</item>
        ///		<item>short</item>
        ///		<item>double</item>
        ///		<item>float</item>
        ///		<item>DateTime</item>
        ///		<item>TimeSpan</item>
        ///		<item>byte[]</item>
        ///	</list>
        /// </returns>
        public object GetUciValue(int pRowNumber, int pColumnNumber)
		{
			UciColumn column = null;

			try
			{
				column = m_UciStatement.GetUciColumnCollection()[pColumnNumber];
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
			// Dispatches on the column's SQL type. Null cells become DBNull.Value, except in
			// NUMERIC and DECIMAL columns that are not nullable, which return the -1 from
			// GetUciDecimal. SQL_FLOAT and SQL_DOUBLE both return double, and SQL_REAL returns
			// float. A type not listed returns null.
			U2SqlType uciType = column.SqlType;
			bool isNull = false;
			if ((uciType == U2SqlType.SQL_CHAR) || (uciType == U2SqlType.SQL_WCHAR))
			{
				string strResult = GetUciString(pRowNumber, pColumnNumber, out isNull);
				if (isNull)
				{
					return System.DBNull.Value;
				}
				return strResult;
			}
			else if (uciType == U2SqlType.SQL_NUMERIC)
			{
				decimal decVal = GetUciDecimal(pRowNumber, pColumnNumber, out isNull);
				if (isNull && column.IsNullable)
				{
					return System.DBNull.Value;
				}
				return decVal;
			}
			else if (uciType == U2SqlType.SQL_DECIMAL)
			{
				decimal decVal = GetUciDecimal(pRowNumber, pColumnNumber, out isNull);
				if (isNull && column.IsNullable)
				{
					return System.DBNull.Value;
				}
				return decVal;
			}
			else if (uciType == U2SqlType.SQL_INTEGER)
			{
				int intVal = GetUciInt(pRowNumber, pColumnNumber, out isNull);
				if (isNull)
				{
					return System.DBNull.Value;
				}
				return intVal;
			}
			else if (uciType == U2SqlType.SQL_SMALLINT)
			{
				short intVal = GetUciShort(pRowNumber, pColumnNumber, out isNull);
				if (isNull)
				{
					return System.DBNull.Value;
				}
				return intVal;
			}
			else if (uciType == U2SqlType.SQL_FLOAT)
			{
				double fVal = GetUciDouble(pRowNumber, pColumnNumber, out isNull);
				if (isNull)
				{
					return System.DBNull.Value;
				}
				return fVal;
			}
			else if (uciType == U2SqlType.SQL_REAL)
			{
				float fVal = GetUciSingle(pRowNumber, pColumnNumber, out isNull);
				if (isNull)
				{
					return System.DBNull.Value;
				}
				return fVal;
			}
			else if (uciType == U2SqlType.SQL_DOUBLE)
			{
				double fVal = GetUciDouble(pRowNumber, pColumnNumber, out isNull);
				if (isNull)
				{
					return System.DBNull.Value;
				}
				return fVal;
			}
			else if (uciType == U2SqlType.SQL_DATE)
			{
				DateTime fVal = GetUciDateTime(pRowNumber, pColumnNumber, out isNull);
				if (isNull)
				{
					return System.DBNull.Value;
				}
				return fVal;
			}
			else if (uciType == U2SqlType.SQL_TIME)
			{
				TimeSpan tVal = GetUciTimeSpan(pRowNumber, pColumnNumber, out isNull);
				if (isNull)
				{
					return System.DBNull.Value;
				}
				return tVal;
			}
			else if (uciType == U2SqlType.SQL_TIMESTAMP)
			{
				DateTime tVal = GetUciDateTime(pRowNumber, pColumnNumber, out isNull);
				if (isNull)
				{
					return System.DBNull.Value;
				}
				return tVal;
			}
			else if ((uciType == U2SqlType.SQL_VARCHAR) || (uciType == U2SqlType.SQL_WVARCHAR))
			{
				string strResult = GetUciString(pRowNumber, pColumnNumber, out isNull);
				if (isNull)
				{
					return System.DBNull.Value;
				}
				return strResult;
			}
			else if (uciType == U2SqlType.SQL_VARBINARY)
			{
				// The bytes are copied out so the returned array does not share storage with the
				// fetch buffer.
				ArraySegment<byte> temp = m_Data2[pRowNumber, pColumnNumber];
				byte[] cellBytes = new byte[temp.Count];
				Array.Copy(temp.Array, temp.Offset, cellBytes, 0, temp.Count);
				return cellBytes;
			}
			return null;
		}
        /// <summary>
        /// The UciResult::GetChars function is a parameterized method that provides a
        /// way to read parts of the character column vector as a stream of data; you
        /// can call it repeatedly, passing chunks of the column value to a buffer until
        /// all of the data is read.
        /// </summary>
        /// <param name="pCol">column number</param>
        /// <param name="dataIndex"> The index within the column at which to begin the read operation.</param>
        /// <param name="buffer"> The buffer into which to copy the data.</param>
        /// <param name="bufferIndex"> The index within the buffer where writing should begin.</param>
        /// <param name="length"> The maximum length to copy into the buffer. </param>
        /// <returns>the actual number of characters read.</returns>
		public long GetUciChars(int pCol, long dataIndex, char[] buffer, int bufferIndex, int length)
		{
			return GetUciChars(m_RowPosition - 1, pCol, dataIndex, buffer, bufferIndex, length);
		}
        /// <summary>
        /// The UciResult::GetChars function is a parameterized method that provides a
        /// way to read parts of the character column vector as a stream of data; you
        /// can call it repeatedly, passing chunks of the column value to a buffer until
        /// all of the data is read.
        /// </summary>
        /// <param name="pRow">row number</param>
        /// <param name="pCol">column number</param>
        /// <param name="dataIndex"> The index within the column at which to begin the read operation.</param>
        /// <param name="buffer"> The buffer into which to copy the data.</param>
        /// <param name="bufferIndex"> The index within the buffer where writing should begin.</param>
        /// <param name="length"> The maximum length to copy into the buffer. </param>
        /// <returns>the actual number of characters read.</returns>
		public long GetUciChars(int pRow, int pCol, long dataIndex, char[] buffer, int bufferIndex, int length)
		{
			try
			{
				long charsRead;
				ArraySegment<byte> bytes = m_Data2[pRow, pCol];
				int byteCount = bytes.Count;
				// Works on decoded characters rather than bytes, so dataIndex and the counts are
				// character counts in UciEncoding. The whole cell is decoded again on every call.
				char[] tempArray = ArraySegmentToUniCodeString(bytes, m_UciConnection.UciEncoding).ToCharArray();
				// A null buffer asks only for the total length, as with IDataReader.GetChars.
				if (buffer == null)
				{
					return tempArray.Length;
				}
				if (length == 0)
				{
					return 0;
				}
				// At most what remains after dataIndex is copied. With 10 characters and dataIndex
				// 4, length 3 reads 3, and length 20 reads 6.
				if (length > tempArray.Length)
				{
					charsRead = tempArray.Length - dataIndex;
					if (charsRead < 0)
					{
						charsRead = 0;
					}
					Array.Copy(tempArray, dataIndex, buffer, bufferIndex, charsRead);
				}
				else
				{
					charsRead = Math.Min(length, tempArray.Length - dataIndex);
					if (charsRead < 0)
					{
						charsRead = 0;
					}
					Array.Copy(tempArray, dataIndex, buffer, bufferIndex, charsRead);
				}
				return charsRead;
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// The UciResult::GetBytes function is a parameterized method that provides a
        /// way to read parts of the character column vector as a stream of data; you
        /// can call it repeatedly, passing chunks of the column value to a buffer until
        /// all of the data is read.
        /// </summary>
        /// <param name="pCol">column number</param>
        /// <param name="dataIndex"> The index within the column at which to begin the read operation.</param>
        /// <param name="buffer"> The buffer into which to copy the data.</param>
        /// <param name="bufferIndex"> The index within the buffer where writing should begin.</param>
        /// <param name="length"> The maximum length to copy into the buffer. </param>
        /// <returns>the actual number of characters read.</returns>
		public long GetUciBytes(int pCol, long dataIndex, byte[] buffer, int bufferIndex, int length)
		{
			return GetUciBytes(m_RowPosition - 1, pCol, dataIndex, buffer, bufferIndex, length);
		}
        /// <summary>
        /// The UciResult::GetBytes function is a parameterized method that provides a
        /// way to read parts of the character column vector as a stream of data; you
        /// can call it repeatedly, passing chunks of the column value to a buffer until
        /// all of the data is read.
        /// </summary>
        /// <param name="pRow">row number</param>
        /// <param name="pCol">column number</param>
        /// <param name="dataIndex"> The index within the column at which to begin the read operation.</param>
        /// <param name="buffer"> The buffer into which to copy the data.</param>
        /// <param name="bufferIndex"> The index within the buffer where writing should begin.</param>
        /// <param name="length"> The maximum length to copy into the buffer. </param>
        /// <returns>the actual number of bytes read.</returns>
		public long GetUciBytes(int pRow, int pCol, long dataIndex, byte[] buffer, int bufferIndex, int length)
		{
			try
			{
				long bytesRead;
				ArraySegment<byte> bytes = m_Data2[pRow, pCol];
				int byteCount = bytes.Count;
				// A null buffer returns the cell's byte count.
				if (buffer == null)
				{
					return byteCount;
				}
				if (length == 0)
				{
					return 0;
				}
				// Byte positions are relative to the cell, not the fetch buffer. With an 8-byte
				// cell, dataIndex 2 and length 4 copy 4 bytes starting at bytes.Offset + 2, and
				// length 20 copies the 6 remaining.
				if (length > byteCount)
				{
					bytesRead = byteCount - dataIndex;
					if (bytesRead < 0)
					{
						bytesRead = 0;
					}
					Array.Copy(bytes.Array, bytes.Offset + dataIndex, buffer, bufferIndex, bytesRead);
				}
				else
				{
					bytesRead = Math.Min(length, byteCount - dataIndex);
					if (bytesRead < 0)
					{
						bytesRead = 0;
					}
					Array.Copy(bytes.Array, bytes.Offset + dataIndex, buffer, bufferIndex, bytesRead);
				}
				return bytesRead;
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// Converts the byte to a char.
        /// </summary>
        /// <param name="b">The byte to convert</param>
        /// <returns>A char</returns>
		static public char ByteToChar(byte b)
		{
			// Bytes 0 to 30 become a space. Bytes 31 and above map to the char with the same code.
			if (b > 30)
			{
				return Convert.ToChar(b);
			}
			return ' ';
		}
        /// <summary>
        /// Fetches the data buffer and parses it to an easy to use format 
        /// </summary>
        /// <returns>True if the fetch succeeded</returns>
        public bool Fetch(bool pIsAsync = false, bool pExecuteFetchNext = true)
		{
			// Advances to the next row. A new server batch is requested only once every row of the
			// current batch has been loaded (m_RowsOfData is 0). Otherwise the next row comes from
			// the buffered batch. Returns false when the last header said no more data, when
			// errors are pending on a statement that continues on exception, or when the server
			// returns no rows.
			lock(this)
			{
				if (m_RowsOfData == 0)
				{
					if (!m_MoreData)
					{
						return false;
					}
					if ((m_UciErrorCollection.Count > 0) && (m_UciStatement.IsContinueOnException))
					{
						return false;
					}
					ServerFetch(pIsAsync);
					// ServerFetch returns before touching m_FetchHeader when no rows come back, so
					// this check has to come before the header is read.
					if (m_FetchedRows == 0)
					{
						return false;
					}
				}
				else
				{
					// FetchNext writes cells from m_ColumnPosition onward, so every row has to
					// start at column 0.
					m_ColumnPosition = 0;
					return FetchNext();
				}
				// Per-column entries start after the 16-byte header. The header is four ints: row
				// count at 0, data size at 4, more-data flag at 8 and column-entry count at 12.
				m_FetchColinfoStart = m_SizeOfFETCHHDR;
				m_RowsOfData = GetInt(m_FetchHeader, 0);
				m_DataSize = GetInt(m_FetchHeader, 4);
				m_MoreData = GetInt(m_FetchHeader, 8) != 0;
				m_ColEntries = GetInt(m_FetchHeader, 12);
				m_ColumnPosition = 0;
				bool retVal = false;
				if (m_RowsOfData > 0)
				{
					retVal = true;
					// With pExecuteFetchNext false, the first row is not loaded and m_RowsOfData
					// keeps the full count. The next Fetch call then takes the other branch and
					// loads it.
					if (pExecuteFetchNext)
					{
						FetchNext();
					}
				}
				return retVal;
			}
		}
		void ServerFetch(bool pIsAsync = false)
		{
			lock(this)
			{
				// Sends one fetch request for the open cursor and turns the reply into
				// m_FetchHeader and m_FetchData. Row positions restart at 0 for each batch, so row
				// numbers given to the row-indexed getters refer to the current batch.
				UniRPCPacket inPacket = m_UciConnection.UniRPCConnection.InPacket;
				UniRPCPacket outpacket = m_UciConnection.UniRPCConnection.OutPacket;
				// The connection's outgoing message stays locked from writing the request until
				// the reply has been read. This keeps two results on the same connection from
				// interleaving their packets. The lock is released in the finally block.
				System.Threading.Monitor.Enter(outpacket.UniRPCPMessage);
				m_UciErrorCollection.Clear();
				// These sequence and end-of-data conditions are only traced, and the fetch still
				// goes ahead.
				if ((m_UciStatement.State == States.STATE1) || (m_UciStatement.State == States.STATE2) || m_UciStatement.ExecInProg)
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "SS_FUNC_SEQ_ERR in UciResult::ServerFetch()");
				}
				if (!(m_UciStatement.CursorOpen))
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "SS_INVALID_CURSOR in UciResult::ServerFetch()");
					m_UciConnection.ProcessReturnError("SS_INVALID_CURSOR", 0);
				}
				UciColumnCollection uciColumns = m_UciStatement.GetUciColumnCollection();
				if (m_UciStatement.MaxUserBind > uciColumns.Count)
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "SS_INVALID_COLUMN in UciResult::ServerFetch()");
					m_UciConnection.ProcessReturnError("SS_INVALID_COLUMN", 0);
				}
				if (m_UciStatement.FetchEOD)
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "FetchEOD reached  in UciResult::ServerFetch()");
				}
				if (m_UciStatement.IsBadType)
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "SS_NOT_CAPABLE in UciResult::ServerFetch()");
					m_UciConnection.ProcessReturnError("SS_NOT_CAPABLE", 0);
				}
				try
				{
					outpacket.UniRPCPMessage.WriteInteger(0, m_UciStatement.CursorRefNum);
					outpacket.UniRPCPMessage.WriteInteger(1, m_UciStatement.UciConnection.UciDSConfig.MaxFetchBuff);
					outpacket.UniRPCPMessage.WriteInteger(2, m_UciStatement.UciConnection.UciDSConfig.MaxFetchCols);
					outpacket.UniRPCPMessage.WriteInteger(3, 10);
					outpacket.UniRPCPMessage.WriteInteger(4, 0);
					if (pIsAsync)
					{
						m_UciStatement.UciConnection.UniRPCConnection.Call();
					}
					else
					{
						m_UciStatement.UciConnection.UniRPCConnection.Call();
					}
					// ret1 carries an RPC-level status and ret2 a server status. Both are checked
					// before the row count is read.
					int ret1 = inPacket.UniRPCPMessage.ReadInteger(0);
					int ret2 = inPacket.UniRPCPMessage.ReadInteger(1);
					if (ret1 != 0)
					{
						m_UciConnection.ProcessReturnError("SS_RPC_ERR", ret1);
					}
					if (ret2 != 0)
					{
						m_UciConnection.ProcessServerError("SS_SERVER", ret2);
					}
					m_FetchedRows = inPacket.UniRPCPMessage.ReadInteger(2);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "FetchedRows in  UciResult Class:" + m_FetchedRows.ToString());

					// Zero rows marks end of data and moves the statement to STATE3. m_FetchHeader
					// and m_FetchData keep their previous contents.
					if (m_FetchedRows == 0)
					{
						m_UciStatement.FetchEOD = true;
						m_UciStatement.State = States.STATE3;
						return;
					}
					if (m_Data2 == null)
					{
						m_Data2 = new UciDataCollection(m_FetchedRows, uciColumns.Count);
					}
					else
					{
						// A later batch resizes the existing collection instead of creating a new
						// one, and m_IsExpandedRow records that this happened.
						m_RowPosition = 0;
						m_Data2.ExpandRow(m_FetchedRows + m_RowPosition, uciColumns.Count);
						m_IsExpandedRow = true;
					}
					byte[] tempRet6 = inPacket.UniRPCPMessage.ReadByteArray(3);
					m_FetchData = inPacket.UniRPCPMessage.ReadByteArray(4);
					m_ServerIsoLevel = (SQL_ISOLATION)inPacket.UniRPCPMessage.ReadInteger(5);
					// The isolation level reported by the server is copied onto the statement.
					m_UciStatement.ExecISOLevel = m_ServerIsoLevel;
					// The fourth int of the server header is the column-entry count, the same slot
					// Fetch later reads into m_ColEntries. When it is zero or less, the server
					// sent no per-column entries, so the header is rebuilt here by scanning the
					// row data for field marks. Otherwise the server header is used as it stands.
					if (GetInt(tempRet6, 12) <= 0)
					{
						int offset = 0;
						int bytesRead = 0;
						int cols = 0;
						int rows = 0;
						int arraysize = 0;
						int dsize;
						int i;
						int k;
						int fieldloc;
						int valsread;
						int valsize;
						byte test;

						dsize = 1;

						cols = uciColumns.Count * m_FetchedRows;
						// The rebuilt header is the 16-byte fetch header followed by one 12-byte
						// entry per cell, row by row. For example, 3 columns and 2 rows give cols
						// = 6 and arraysize = 16 + 6 * 12 = 88 bytes.
						arraysize = m_SizeOfFETCHHDR + (cols * m_SizeOfPERCOL);
						m_FetchHeader = new byte[arraysize];

						// m_SizeOfPERCOL serves here as a byte count. The loop copies the first
						// three header ints (row count, data size, more-data flag) unchanged from
						// the server header.
						for (i = 0; i < m_SizeOfPERCOL; i++)
						{
							m_FetchHeader[i] = tempRet6[i];
						}
						// The int at offset 12 now holds the number of entries built below, so
						// Fetch reads a column-entry count that matches this header.
						SetInt(m_FetchHeader, m_SizeOfPERCOL, cols);
						offset = m_SizeOfFETCHHDR;
						bytesRead = 0;
						for (rows = 0; rows < m_FetchedRows; rows++)
						{
							valsread = 0;
							// The server's per-row sizes start right after its 16-byte header, one
							// int per row. valsize bounds the whole row, field marks included, and
							// valsread is not reset between the columns of a row.
							valsize = GetInt(tempRet6, m_SizeOfFETCHHDR + rows * 4);
							for (i = 0; i < uciColumns.Count; i++)
							{
								k = 0;
								fieldloc = bytesRead;
								// A column ends at a field mark, at a zero byte, or when the row's
								// byte budget is spent. For data "AB", field mark, "C" with
								// valsize 4, column 0 gets offset 0 and width 2, and column 1 gets
								// offset 3 and width 1.
								while ((valsread < valsize) && ((test = m_FetchData[fieldloc]) != 0) && (test != m_UciConnection.FieldMark))
								{
									k++;
									valsread++;
									fieldloc++;
								}
								SetInt(m_FetchHeader, offset, bytesRead);
								SetInt(m_FetchHeader, offset + 4, k);
								// Every rebuilt entry gets a value count of 1.
								SetInt(m_FetchHeader, offset + 8, dsize);

								// Only a field mark is stepped over. A zero byte or a spent budget
								// is not, so any columns left in that row start on the same byte
								// and get width 0.
								if ((valsread < valsize) && (m_FetchData[fieldloc] == m_UciConnection.FieldMark))
								{
									bytesRead += (k + 1);
									valsread++;
								}
								else
								{
									bytesRead += k;
								}
								offset += m_SizeOfPERCOL;
							}
						}
					}
					else
					{
						m_FetchHeader = tempRet6;
					}
					return;
				}
				catch (IndexOutOfRangeException ex)
				{
					string msg = ex.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:UciResult::ServerFetch()");
					throw new UciException(msg);
				}
				catch (ArgumentNullException ex)
				{
					string msg = ex.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:UciResult::ServerFetch()");
					throw new UciException(msg);
				}
				catch (ArgumentException ex)
				{
					string msg = ex.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:UciResult::ServerFetch()");
					throw new UciException(msg);
				}
				catch (NotSupportedException ex)
				{
					string msg = ex.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:UciResult::ServerFetch()");
					throw new UciException(msg);
				}
				catch (UniRPCConnectionException ex)
				{
					// After a transport or packet failure, the connection is closed and both
					// connected flags are cleared, so later calls see the link as down. Errors
					// from Close are swallowed so that the original failure is the one reported.
					try
					{
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Before this.UciConnection.UniRPCConnection.Close(); in UciResult::ServerFetch()");
						m_UciConnection.UniRPCConnection.Close();
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "After this.UciConnection.UniRPCConnection.Close(); in UciResult::ServerFetch()");
					}
					catch (Exception)
					{
					}
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCConnectionException , in ServerFetch()");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCConnectionException , setting m_UciConnection.IsConnected = false;");
					m_UciConnection.IsConnected = false;
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCConnectionException , setting m_UciConnection.UniRPCConnection.Connected = false;");
					m_UciConnection.UniRPCConnection.Connected = false;
					string msg = ex.Message;
					if (ex.InnerException != null)
						msg += " Inner Exception:" + ex.InnerException.Message;
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:UciResult::ServerFetch()");
					throw new UciException(msg);
				}
				catch (UniRPCPacketException ex)
				{
					try
					{
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Before this.UciConnection.UniRPCConnection.Close(); in UciResult::ServerFetch()");
						m_UciConnection.UniRPCConnection.Close();
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "After this.UciConnection.UniRPCConnection.Close(); in UciResult::ServerFetch()");
					}
					catch (Exception)
					{
					}
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCPacketException , in ServerFetch()");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCPacketException , setting m_UciConnection.IsConnected = false;");
					m_UciConnection.IsConnected = false;
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Got UniRPCPacketException , setting m_UciConnection.UniRPCConnection.Connected = false;");
					m_UciConnection.UniRPCConnection.Connected = false;
					string msg = ex.Message;
					if (ex.InnerException != null)
						msg += " Inner Exception:" + ex.InnerException.Message;
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:UciResult::ServerFetch()");
					throw new UciException(msg, ex);
				}
				catch (ThreadAbortException ex)
				{
					try
					{
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Before this.UciConnection.UniRPCConnection.Close(); in UciResult::ServerFetch()");
						m_UciConnection.UniRPCConnection.Close();
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "After this.UciConnection.UniRPCConnection.Close(); in UciResult::ServerFetch()");
					}
					catch (Exception)
					{
					}
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException , in ServerFetch()");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException , setting m_UciConnection.IsConnected = false;");
					m_UciConnection.IsConnected = false;
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Got ThreadAbortException , setting m_UciConnection.UniRPCConnection.Connected = false;");
					m_UciConnection.UniRPCConnection.Connected = false;
					string msg = ex.Message;
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:UciResult::ServerFetch()");
                    // Same handling as the transport failures, but the rethrown exception carries
                    // ErrorCode -1.
                    throw new UciException(GenericErrorMessage + ex.Message) { ErrorCode = -1 };
				}
				catch (Exception ex)
				{
					string msg = ex.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:UciResult::ServerFetch()Exception Type:" + ex.GetType().ToString());
					throw new UciException(msg);
				}
				finally
				{
					System.Threading.Monitor.Exit(outpacket.UniRPCPMessage);
				}
			}
		}
		public string GetColumnStringValue(string pColumnName)
		{
			UciColumn tempColumn = null;
			foreach (UciColumn item in m_UciStatement.GetUciColumnCollection())
			{
				if (item.Name.Equals(pColumnName))
				{
					tempColumn = item;
					break;
				}
			}
			// Uses the offset and width left by the last FetchNext, so the value comes from the
			// most recently loaded row. The name match is exact and case-sensitive.
			int offset = tempColumn.Offset;
			int length = tempColumn.Width;
			ArraySegment<byte> bytes = new ArraySegment<byte>(m_FetchData, offset, length);
			return ArraySegmentToUniCodeString(bytes, m_UciConnection.UciEncoding);
		}
		public string GetName(int pColumnNumber)
		{
			try
			{
				UciColumn tempColumn = m_UciStatement.GetUciColumnCollection()[pColumnNumber];
				// The fallbacks are written back to the column, so later reads of its Name return
				// the label, the generated name ("Column2" for column 2) or "ASSOC_ROW".
				if (tempColumn.Name == string.Empty)
				{
					tempColumn.Name = tempColumn.Label;
				}
				if (tempColumn.Name == string.Empty)
				{
					tempColumn.Name = "Column" + pColumnNumber.ToString();
				}
				if (tempColumn.Name.Equals("@ASSOC_ROW"))
				{
					tempColumn.Name = "ASSOC_ROW";
				}
				return tempColumn.Name;
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
		public string GetTableName(int pColumnNumber)
		{
			UciColumn tempColumn = m_UciStatement.GetUciColumnCollection()[pColumnNumber];
			string tempTableName = tempColumn.Table;
			// Drops the first connection schema and the current schema from the table name, so
			// "S.ORDERS" with schema "S" becomes "ORDERS". Replace removes the prefix wherever it
			// occurs, not only at the start.
			if(m_UciConnection.SchemaCollection.Count > 0)
			{
				string schema = m_UciConnection.SchemaCollection[0];
				tempTableName = tempTableName.Replace(schema+".", "");
			}

			if(!string.IsNullOrEmpty(m_UciConnection.CurrentVSSchema))
			{
				string currentSchema = m_UciConnection.CurrentVSSchema;
				tempTableName = tempTableName.Replace(currentSchema + ".", "");
			}

			return tempTableName;
		}
        public DataTable GetPrimaryKey(int pColumnNumber)
        {
            try
            {
				DataTable dt = m_UciConnection.GetPrimaryKeyDataTable();
				// Clone copies the columns without rows. Rows are added on an exact,
				// case-sensitive TABLE_NAME match, so no match yields an empty table with the full
				// schema.
				DataTable tempPrimaryDT = dt.Clone();
				string tableName = GetTableName(pColumnNumber);
				foreach (DataRow row in dt.Rows)
				{
					if ((string)row["TABLE_NAME"] == tableName)
					{
						DataRow row2 = tempPrimaryDT.NewRow();
                        for (int i = 0; i < tempPrimaryDT.Columns.Count; i++)
						{
							row2[i] = row[i];
						}
						tempPrimaryDT.Rows.Add(row2);
					}
				}
				return tempPrimaryDT;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
                throw new UciException(msg);
            }
        }

        public string GetBaseTableName(string pTableName)
        {
            // A null or empty name, or a missing or empty file-info table, returns the input
            // unchanged.
            if (string.IsNullOrEmpty(pTableName))
            {
                return pTableName;
            }

            DataTable tempHSFILEINFODT = m_UciConnection.GetHSFILEINFODataTable();
            if (tempHSFILEINFODT == null || tempHSFILEINFODT.Rows.Count == 0)
            {
                return pTableName;
            }

            try
            {
                // Quotes are doubled for the DataTable.Select filter, so O'BRIEN becomes
                // 'O''BRIEN'. When no row matches, the lookup error is traced and the name is
                // returned unchanged.
                string filterStr = "TableName = '" + pTableName.Replace("'", "''") + "'";
                return (string)tempHSFILEINFODT.Select(filterStr)[0]["BaseFileName"];
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
                return pTableName;
            }
        }

		/// <summary>
		/// Loads the next row of the current batch into m_Data2 from the fetch header. Entries are
		/// read in order from m_FetchColinfoStart, which is never reset here, so each call consumes
		/// the next uciColumns.Count entries. That matches the row-by-row header layout and needs
		/// Fetch to have set m_FetchColinfoStart past the 16-byte header for the batch.
		/// m_ColumnPosition must be 0 on entry.
		/// </summary>
		internal bool FetchNext()
		{
			lock(this)
			{
				try
				{
					UciColumnCollection uciColumns = m_UciStatement.GetUciColumnCollection();
					for (int colCount = 0; colCount < uciColumns.Count; colCount++)
					{
						UciColumn column = uciColumns[colCount];
						// The column objects are shared by all rows. Their Offset, Width and
						// ValCount are overwritten for each row, so they describe only the most
						// recently loaded row, and GetColumnStringValue depends on that.
						column.Offset = GetInt(m_FetchHeader, m_FetchColinfoStart);
						column.Width = GetInt(m_FetchHeader, m_FetchColinfoStart + 4);
						column.ValCount = GetInt(m_FetchHeader, m_FetchColinfoStart + 8);
						m_FetchColinfoStart += m_SizeOfPERCOL;
						// The cell is a view into this batch's m_FetchData, not a copy.
						ArraySegment<byte> bytes = new ArraySegment<byte>(m_FetchData, column.Offset, column.Width);
						m_Data2[m_RowPosition, m_ColumnPosition] = bytes;
						m_ColumnPosition++;
					}
					// m_RowsOfData counts the rows of the batch not yet loaded. m_RowPosition ends
					// one past the row just loaded, which is why the single-index getters read row
					// m_RowPosition - 1.
					m_RowsOfData--;
					m_RowPosition++;
				}
				catch (ArgumentException ex)
				{
					string msg = ex.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
					throw new UciException(msg);
				}
				catch (InvalidCastException ex)
				{
					string msg = ex.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
					throw new UciException(msg);
				}
				catch (IndexOutOfRangeException ex)
				{
					string msg = ex.Message;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
					throw new UciException(msg);
				}
				return true;
			}
		}
        /// <summary>
        /// Returns the .NET type of the data at the database column.
        /// </summary>
        /// <param name="i">Column number</param>
        /// <returns>The .NET class type.</returns>
		public string GetDataTypeName(int i)
		{
			try
			{
				return m_UciStatement.GetUciColumnCollection()[i].DataTypeName;
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg + " Source:" + ex.Source + " TargetSite:" + ex.TargetSite);
				throw new UciException(msg, ex);
			}
		}
        /// <summary>
        /// Returns the column number associated with the nth field in the result set.
        /// </summary>
        /// <param name="i">Field number</param>
        /// <returns>Column number</returns>
		public int GetColumnNumber(int i)
		{
			return m_UciStatement.GetUciColumnCollection()[i].ColumnNumber;
		}
        /// <summary>
        /// Returns the size of a column , stated in bytes, on a UniVerse/UniData database.
        /// </summary>
        /// <param name="i">Column number</param>
        /// <returns>The column size</returns>
		public int GetSize(int i)
		{
			UciColumn temp = m_UciStatement.GetUciColumnCollection()[i];
			// VARCHAR and DECIMAL columns report Precision as their size, and every other type
			// reports Size.
			if (temp.SqlType == U2SqlType.SQL_VARCHAR || temp.SqlType == U2SqlType.SQL_DECIMAL)
			{
				return temp.Precision;
			}
			return temp.Size;
		}
        /// <summary>
        /// Returns the type of a column on a UniVerse/UniData database.
        /// </summary>
        /// <param name="i">Column number</param>
        /// <returns>Integer representation of the column type</returns>
		public int GetSqlType(int i)
		{
			return (int)m_UciStatement.GetUciColumnCollection()[i].SqlType;
		}
        /// <summary>
        /// Returns the Precision of a numeric column on a UniVerse/UniData database.
        /// </summary>
        /// <param name="i">Column number</param>
        /// <returns>Precision of a column</returns>
        [CLSCompliant(false)]
		public ushort GetPrecision(int i)
		{
			return m_UciStatement.GetUciColumnCollection()[i].Precision;
		}
        /// <summary>
        /// Returns the Scale of a numeric column on a UniVerse/UniData database.
        /// </summary>
        /// <param name="i">Column number</param>
        /// <returns>Scale of a column</returns>
		public short GetScale(int i)
		{
			return m_UciStatement.GetUciColumnCollection()[i].Scale;
		}
        /// <summary>
        /// Returns if the value of a column on a UniVerse/UniData database is autoincremented.
        /// </summary>
        /// <param name="i">Column number</param>
        /// <returns>True if data is auto incremented</returns>
		public bool GetAutoInc(int i)
		{
			return m_UciStatement.GetUciColumnCollection()[i].IsAutoInc;
		}
        /// <summary>
        /// Returns if a column on a UniVerse/UniData database is updatable.
        /// </summary>
        /// <param name="i">Column number</param>
        /// <returns>True if data is updatable</returns>
		public bool GetUpdatable(int i)
		{
			return m_UciStatement.GetUciColumnCollection()[i].IsUpdatable;
		}
        /// <summary>
        /// Returns if a column on a UniVerse/UniData database is nullable.
        /// </summary>
        /// <param name="i">Column number</param>
        /// <returns>True if the column is nullable</returns>
		public bool GetNullable(int i)
		{
			return m_UciStatement.GetUciColumnCollection()[i].IsNullable;
		}
        /// <summary>
        /// Gets the column ordinal given the name of the column
        /// </summary>
        /// <param name="pColumnName">Name of the column</param>
        /// <returns>The ordinal value of the column</returns>
		public int GetOrdinal(string pColumnName)
		{
			return m_UciStatement.GetUciColumnCollection().FindColumnIndex(pColumnName);
		}
        /// <summary>
        /// Indicates whether the UCI value of the specified column contains nonexistent or missing data.
        /// </summary>
        /// <param name="pColumnNumber">The 0-based column ordinal.</param>
        /// <returns></returns>
		public bool IsDBNull(int pColumnNumber)
		{
			return IsDBNull(m_RowPosition - 1, pColumnNumber);
		}
        /// <summary>
        /// Indicates whether the UCI value of the specified row and column contains nonexistent or missing data.
        /// </summary>
        /// <param name="pRowNumber">The 0-based row ordinal.</param>
        /// <param name="pColumnNumber">The 0-based column ordinal.</param>
        /// <returns></returns>
		public bool IsDBNull(int pRowNumber, int pColumnNumber)
		{
			ArraySegment<byte> bytes = m_Data2[pRowNumber, pColumnNumber];
			// Only the exact SqlNulStr text is null. An empty cell is not.
			if (ArraySegmentToUniCodeString(bytes, m_UciConnection.UciEncoding).Equals(m_UciConnection.SqlNulStr))
			{
				return true;
			}
			return false;
		}
	}
}
