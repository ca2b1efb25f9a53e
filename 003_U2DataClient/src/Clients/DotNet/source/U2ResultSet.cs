/*
 * Wraps a U2DataReader as a cursor-aware result set: nearly every member forwards to that reader
 * between an entry and an exit trace call, and adds closed-cursor and deleted-row checks. The
 * cursor type copied from the reader decides whether Read uses a plain forward read or a
 * positioned Fetch, and which of the ReadFirst, ReadLast, ReadPrevious, ReadAbsolute and
 * ReadRelative moves are allowed. Each fetch stores the row's deleted flag, which the typed
 * getters and setters check before they reach the reader. NextResult refreshes the cursor type,
 * skip-deleted flag, metadata and affected-row count for the next result. The static helpers at
 * the end pack a function number into a trace identifier and pass it to U2Trace.
 */
using System.Data;
using System;
using System.Xml;
using System.Text;
using System.ComponentModel;
using System.Data.Common;
using System.Collections;
using System.Xml.Schema;
using U2.Data.ClientTypes;

namespace U2.Data.Client
{
  /// <summary>
  /// Implements the typed get and set interfaces as well as IDataReader, so one object both reads
  /// the current row and writes values into it. As a MarshalByRefObject, callers in another
  /// application domain get a proxy to this instance rather than a copy.
  /// </summary>
  public sealed class U2ResultSet : MarshalByRefObject, IU2GetTypedData, IU2SetTypedData, IDataReader, IEnumerable
  {
    /// <summary>
    /// Copies the reader's cursor type, connection, data wrappers, statement handle and
    /// skip-deleted flag once. Only the cursor type and skip-deleted flag are refreshed later, by
    /// NextResult. The constructor is marked unsafe because sizeof is applied to the two parameter
    /// structs.
    /// </summary>
    internal unsafe U2ResultSet (U2DataReader dataReader)
    {
      // Each member declares its own trace function number and passes the same number to its entry
      // and exit helpers, so the two trace records pair up.
      const uint fnc = 845;
      pdFncEntry (fnc);

      m_dataReader = dataReader;
      m_cursorType = dataReader.CursorType;
      m_connection = dataReader.Connection;
      m_dataWrappers = dataReader.DataWrappers;
      m_stmt = dataReader.Statement;
      m_skipDeleted = dataReader.SkipDeleted;

      // Probe 10 records the starting cursor type, cast to int, together with the skip-deleted
      // flag.
      pdFncData2 (fnc, 10, PD_TYPE_SINT, 0, (int)m_cursorType,
                             PD_TYPE_BOOL, 0, m_skipDeleted);

      // Each parameter struct stores its own byte size, taken with sizeof, next to the statement
      // handle it refers to.
      m_deleteWcoParams.iSize = sizeof (U2DeleteWcoParameters);
      m_deleteWcoParams.hStmt = m_stmt;
      // The rebuild flag starts at 1, and NextResult sets it back to 1 each time the reader moves
      // on.
      m_deleteWcoParams.fRebuildStmt = 1;
      // Both parameter structs take the command timeout as it is at construction. A later change
      // to the command's CommandTimeout is not copied into them.
      m_deleteWcoParams.iCommandTimeout = dataReader.Command.CommandTimeout;

      m_execResultSetParams.iSize = sizeof (U2ExecResultSetParameters);
      m_execResultSetParams.hStmt = m_stmt;
      m_execResultSetParams.iCommandTimeout = dataReader.Command.CommandTimeout;

      // A result with no columns leaves m_metaData and m_quotedBaseTableName null. When columns
      // exist, the base table name always comes from column 0.
      if (m_dataReader.FieldCount > 0)
      {
        m_metaData = m_dataReader.MetaData;
        m_quotedBaseTableName = dataReader.GetQuotedQualifiedBaseTableName (0);
      }

      // Probe 50 logs the length of the quoted table name and uses 0 when it is null, so building
      // the trace record cannot dereference a null string.
      pdFncData1 (fnc, 50, PD_TYPE_BOOL,
                  m_quotedBaseTableName == null ? 0 : m_quotedBaseTableName.Length,
                  m_quotedBaseTableName);

      pdFncExit (fnc);
    }

    // IDisposable
    public void Dispose ()
    {
      const uint fnc = 848;
      pdApiEntry (fnc);

      // Only the wrapped reader is disposed. The stored statement handle and connection reference
      // are not touched here.
      m_dataReader.Dispose ();

      pdApiExit (fnc);
    }

    // IEnumerable
    IEnumerator IEnumerable.GetEnumerator ()
    {
      // If the command ran with CommandBehavior.CloseConnection, the enumerator is told to close
      // the reader once enumeration ends, so a foreach over this object keeps that behavior.
      bool closeReader = m_dataReader.IsBehavior (CommandBehavior.CloseConnection);
      // DbEnumerator iterates through this object's IDataReader members, so each row it yields
      // passes through the cursor logic and deleted-row checks here.
      return new DbEnumerator (this, closeReader);
    }

    // CacheData
    public bool CacheData
    {
      get
      {
        // The value lives on the wrapped reader, so reading or setting it here is the same as
        // doing so on that reader.
        return m_dataReader.CacheData;
      }
      set
      {
        m_dataReader.CacheData = value;
      }
    }

    /// <summary>
    /// Builds a record for the caller to fill in. It is backed by a fresh U2DataReader that reuses
    /// this reader's output definition, column info, metadata and connection, so the record has the
    /// same column layout as the result set.
    /// </summary>
    public U2UpdatableRecord CreateRecord ()
    {
      const uint fnc = 843;
      pdApiEntry (fnc);

      // The closed check comes first so that the error names CreateRecord. Otherwise the Updatable
      // property below would throw its own CursorClosed.
      if (IsClosed)
        throw ADP.CursorClosed ("CreateRecord");

      U2UpdatableRecord U2UpdatableRecord;
      // A cursor that is not updatable throws NeedsUpdatableCursor, and no record or extra reader
      // is created.
      if (Updatable)
      {
        U2DataReader updatableReader =
            new U2DataReader (m_dataReader.sqlddDefOutput,
                              m_dataReader.sqlddDefColInfo,
                              m_dataReader.MetaData, m_connection);
        // The record receives a back-reference to this result set and this result set's
        // FieldCount.
        U2UpdatableRecord = new U2UpdatableRecord (this, updatableReader,
                                                   FieldCount);
      }
      else
        throw ADP.NeedsUpdatableCursor ("CreateRecord");

      pdFncExit (fnc);
      return U2UpdatableRecord;
    }

    // Depth
    public int Depth
    {
      get
      {
        const uint fnc = 847;
        pdApiEntry (fnc);

        // The try/finally writes the exit trace even when the reader throws, so entry and exit
        // records stay paired.
        try
        {
           return m_dataReader.Depth;
        }
        finally
        {
          pdApiExit (fnc);
        }
      }
    }

    // HasRows
    public bool HasRows
    {
      get
      {
        const uint fnc = 897;
        pdApiEntry (fnc);

        try
        {
           // Answered entirely by the wrapped reader. No closed or deleted-row check is made at
           // this level.
           return m_dataReader.HasRows;
        }
        finally
        {
          pdApiExit (fnc);
        }
      }
    }

    // IsClosed
    public bool IsClosed
    {
      get
      {
        const uint fnc = 899;
        pdApiEntry (fnc);

        try
        {
           // Scrollable, Sensitive, Updatable, CreateRecord and every positioned read use this as
           // their closed-cursor guard.
           return m_dataReader.IsClosed;
        }
        finally
        {
          pdApiExit (fnc);
        }
      }
    }

    // RecordsAffected
    public int RecordsAffected
    {
      get
      {
        const uint fnc = 912;
        pdApiEntry (fnc);

        // Reports the per-result count computed by NextResult, not the reader's own figure. It
        // holds its initial -1 until a NextResult call finds another result, and NextResult resets
        // it to -1 before each move.
        pdApiExit1 (fnc, 0, PD_TYPE_SINT, 0, m_recordsAffected);
        return m_recordsAffected;
      }
    }

    // Scrollable
    public bool Scrollable
    {
      get
      {
        const uint fnc = 913;
        pdApiEntry (fnc);

        bool scrollable = false;

        try
        {
          if (IsClosed)
            throw ADP.CursorClosed ("Scrollable");

          // Every cursor type except forward-only counts as scrollable, so static cursors are
          // scrollable too.
          scrollable = m_cursorType != U2CursorType.FOWD;
        }
        finally
        {
          // The finally traces the computed value, which is still false when the closed check
          // threw.
          pdApiExit1 (fnc, 0, PD_TYPE_BOOL, 0, scrollable);
        }

        return scrollable;
      }
    }

    // Sensitive
    public bool Sensitive
    {
      get
      {
        const uint fnc = 914;
        pdApiEntry (fnc);

        bool sensitive = false;

        try
        {
          if (IsClosed)
            throw ADP.CursorClosed ("Sensitive");

          // A cursor is sensitive only if it is neither forward-only nor static. A static cursor
          // is therefore scrollable but reports false here.
          sensitive = m_cursorType != U2CursorType.FOWD &&
                      m_cursorType != U2CursorType.Static;
        }
        finally
        {
          pdApiExit1 (fnc, 0, PD_TYPE_BOOL, 0, sensitive);
        }

        return sensitive;
      }
    }

    // Updatable
    public bool Updatable
    {
      get
      {
        const uint fnc = 950;
        pdApiEntry (fnc);

        bool updatable = false;

        try
        {
          if (IsClosed)
            throw ADP.CursorClosed ("Updatable");

          // The reader decides whether the cursor accepts writes. CreateRecord refuses to build a
          // record when this is false.
          updatable = m_dataReader.Updatable;
        }
        finally
        {
          pdApiExit1 (fnc, 0, PD_TYPE_BOOL, 0, updatable);
        }

        return updatable;
      }
    }

    public U2CursorType CursorType
    {
      get
      {
        const uint fnc = 844;
        pdApiEntry (fnc);

        // The exit trace is written before the closed check, so a closed cursor logs its stored
        // type and then throws.
        pdApiExit1 (fnc, 0, PD_TYPE_SINT, 0, (int)m_cursorType);

        if (IsClosed)
          throw ADP.CursorClosed ("CursorType");

        return m_cursorType;
      }
    }

    public bool IsDeleted
    {
      get
      {
        const uint fnc = 901;
        pdApiEntry (fnc);

        // m_isDeleted reflects the most recent fetch. Read on a forward-only cursor sets it to
        // false, and every Fetch call sets it from its out parameter.
        pdApiExit1 (fnc, 0, PD_TYPE_BOOL, 0, m_isDeleted);

        if (IsClosed)
          throw ADP.CursorClosed ("IsDeleted");

        return m_isDeleted;
      }
    }

    public bool SkipDeleted
    {
      get
      {
        const uint fnc = 949;
        pdApiEntry (fnc);

        // Copied from the reader at construction and refreshed by NextResult. This class only
        // reports the value.
        pdApiExit1 (fnc, 0, PD_TYPE_BOOL, 0, m_skipDeleted);

        if (IsClosed)
          throw ADP.CursorClosed ("SkipDeleted");

        return m_skipDeleted;
      }
    }

    // FieldCount
    public int FieldCount
    {
      get
      {
        const uint fnc = 849;
        pdApiEntry (fnc);

        try
        {
           // CreateRecord passes this count to each new record.
           return m_dataReader.FieldCount;
        }
        finally
        {
          pdApiExit (fnc);
        }
      }
    }

    // IDataReader Interface

    public void Close ()
    {
      const uint fnc = 842;
      pdApiEntry (fnc);

      // Close and Dispose both end in disposing the wrapped reader, so calling either one is
      // enough.
      Dispose ();

      pdApiExit (fnc);
    }

    /// <summary>
    /// Hidden from editor completion. The call always throws NotSupported, and the finally still
    /// writes the exit trace.
    /// </summary>
    [EditorBrowsable (EditorBrowsableState.Never)]
    public IDataReader GetData (int i)
    {
      const uint fnc = 868;
      pdApiEntry (fnc);

      try
      {
        throw ADP.NotSupported ();
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public object this [int i]
    {
      get
      {
        const uint fnc = 903;
        pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

        try
        {
          // The deleted flag is checked before the reader is touched, so a row flagged deleted by
          // the last fetch yields RowsHasBeenDeleted instead of column data.
          if (m_isDeleted)
             throw ADP.RowsHasBeenDeleted ("Item");

          return m_dataReader [i];
        }
        finally
        {
          pdApiExit (fnc);
        }
      }
    }

    public object this [string value]
    {
      get
      {
        const uint fnc = 904;
        // Only entry is traced here, without the column name. Resolving the name is left to the
        // reader.
        pdApiEntry (fnc);

        try
        {
          if (m_isDeleted)
             throw ADP.RowsHasBeenDeleted ("Item");

          return m_dataReader [value];
        }
        finally
        {
          pdApiExit (fnc);
        }
      }
    }

    // GetDataTypeName
    public string GetDataTypeName (int i)
    {
      const uint fnc = 869;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Describes a column rather than reading the current row, so no deleted-row check applies.
        return m_dataReader.GetDataTypeName (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    // GetFieldType
    public Type GetFieldType (int i)
    {
      const uint fnc = 874;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // The mapping from column type to CLR Type comes from the reader.
        return m_dataReader.GetFieldType (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    // GetName
    public string GetName (int i)
    {
      const uint fnc = 880;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Column metadata lookup by ordinal, forwarded without a deleted-row guard.
        return m_dataReader.GetName (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    // GetOrdinal
    public int GetOrdinal (string value)
    {
      const uint fnc = 881;
      pdApiEntry (fnc);

      try
      {
        // The name is not traced. Ordinal lookup, and any failure for an unknown name, come from
        // the reader.
        return m_dataReader.GetOrdinal (value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public object GetValue (int i)
    {
      const uint fnc = 886;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Tested first so that no value is read from a row the last fetch flagged as deleted.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetValue");

        return m_dataReader.GetValue (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public int GetValues (object[] values)
    {
      const uint fnc = 887;
      pdApiEntry (fnc);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetValues");

        // Fills the caller's array through the reader and returns the reader's count. The whole
        // call is refused for a deleted row.
        return m_dataReader.GetValues (values);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public object GetDB2Value (int i)
    {
      const uint fnc = 1219;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Same guard as GetValue, but it returns whatever the reader's GetDB2Value produces.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetDB2Value");

        return m_dataReader.GetDB2Value (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public int GetDB2Values (object[] values)
    {
      const uint fnc = 1220;
      pdApiEntry (fnc);

      try
      {
        // Array form of GetDB2Value, guarded the same way.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetDB2Values");

        return m_dataReader.GetDB2Values (values);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    // IsDBNull
    public bool IsDBNull (int i)
    {
      const uint fnc = 900;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Even the null test is refused on a deleted row, so callers that scroll a cursor should
        // check IsDeleted before probing columns.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("IsDBNull");

        return m_dataReader.IsDBNull (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetNull (int i)
    {
      const uint fnc = 943;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Writes pass through the same deleted-row guard as reads, so a deleted row cannot be
        // modified through this object.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetNull");

        m_dataReader.SetNull (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    // IsSetAsDefault
    public bool IsSetAsDefault (int i)
    {
      const uint fnc = 902;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Answered by the reader for the current row, behind the deleted-row guard.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("IsSetAsDefault");

        return m_dataReader.IsSetAsDefault (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public byte GetByte (int i)
    {
      const uint fnc = 851;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Always throws InvalidCast, whatever the column or row state. Neither the deleted flag
        // nor the reader is consulted.
        throw ADP.InvalidCast ();
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public char GetChar (int i)
    {
      const uint fnc = 853;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Character read behind the deleted-row guard. The exception names GetChar, so the trace
        // and the error both point at the accessor that was called.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetChar");

        return m_dataReader.GetChar (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public short GetInt16 (int i)
    {
      const uint fnc = 877;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Conversion from the stored column type to short is done by the reader. This layer adds
        // only the trace pair and the guard.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetInt16");

        return m_dataReader.GetInt16 (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public int GetInt32 (int i)
    {
      const uint fnc = 878;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      // The ordinal is traced on entry as a signed int, so the trace shows which column was being
      // read when a failure occurred.
      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetInt32");

        return m_dataReader.GetInt32 (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public long GetInt64 (int i)
    {
      const uint fnc = 879;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      // The try/finally keeps the entry and exit traces paired when either the guard or the reader
      // throws.
      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetInt64");

        return m_dataReader.GetInt64 (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public bool GetBoolean (int i)
    {
      const uint fnc = 850;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Same guard-then-forward pattern as the integer getters.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetBoolean");

        return m_dataReader.GetBoolean (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public float GetFloat (int i)
    {
      const uint fnc = 875;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Single-precision read forwarded after the deleted-row check.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetFloat");

        return m_dataReader.GetFloat (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public DateTime GetDate (int i)
    {
      const uint fnc = 870;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // GetDate and GetDateTime are separate reader calls that both return DateTime. Which one
        // suits a column is decided by the reader.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetDate");

        return m_dataReader.GetDate (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public DateTime GetDateTime (int i)
    {
      const uint fnc = 871;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Full date-and-time read, guarded like GetDate.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetDateTime");

        return m_dataReader.GetDateTime (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public decimal GetDecimal (int i)
    {
      const uint fnc = 872;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Returns a System.Decimal built by the reader, behind the usual guard.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetDecimal");

        return m_dataReader.GetDecimal (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Decimal GetU2Decimal (int i)
    {
      const uint fnc = 857;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Returns the reader's U2Decimal structure instead of a System.Decimal.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2Decimal");

        return m_dataReader.GetU2Decimal (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2DecimalFloat GetU2DecimalFloat (int i)
    {
      const uint fnc = 1217;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Returns the reader's U2DecimalFloat structure, guarded like the other provider-type
        // getters.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2DecimalFloat");

        return m_dataReader.GetU2DecimalFloat (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public double GetDouble (int i)
    {
      const uint fnc = 873;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Double read forwarded after the deleted-row check.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetDouble");

        return m_dataReader.GetDouble (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public Guid GetGuid (int i)
    {
      const uint fnc = 876;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Like GetByte, this always throws InvalidCast, without consulting the reader or the
        // deleted flag.
        throw ADP.InvalidCast ();
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public string GetString (int i)
    {
      const uint fnc = 883;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // String read behind the deleted-row guard. The exception names GetString.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetString");

        return m_dataReader.GetString (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2String GetU2String (int i)
    {
      const uint fnc = 863;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Forwards straight to the reader between the two trace calls.
        return m_dataReader.GetU2String (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public TimeSpan GetTime (int i)
    {
      const uint fnc = 884;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // GetTime and GetTimeSpan both return TimeSpan through separate reader calls. The reader
        // chooses how each column type maps.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetTime");

        return m_dataReader.GetTime (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public TimeSpan GetTimeSpan (int i)
    {
      const uint fnc = 885;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Duration read, guarded the same way as GetTime.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetTimeSpan");

        return m_dataReader.GetTimeSpan (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public long GetBytes (int i, long dataIndex, byte[] buffer, int bufferIndex, int length)
    {
      const uint fnc = 852;
      pdApiEntry (fnc);

      try
      {
        // Partial read of a binary column. dataIndex is the offset into the column, bufferIndex
        // and length place the chunk in buffer, and the reader returns the byte count. Unlike most
        // getters, the ordinal is not traced.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetBytes");

        return m_dataReader.GetBytes (i, dataIndex, buffer, bufferIndex, length);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Binary GetU2Binary (int i)
    {
      const uint fnc = 855;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        return (U2Binary)null;
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2RowId GetU2RowId (int i)
    {
      const uint fnc = 1110;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Row-id read, forwarded to the reader between the trace calls.
        return m_dataReader.GetU2RowId (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public long GetChars (int i, long dataIndex, char[] buffer, int bufferIndex, int length)
    {
      const uint fnc = 854;
      pdApiEntry (fnc);

      try
      {
        // Character counterpart of GetBytes with the same offset arguments, also refused on a
        // deleted row.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetChars");

        return m_dataReader.GetChars (i, dataIndex, buffer, bufferIndex, length);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Xml GetU2Xml (int i)
    {
      const uint fnc = 866;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Returns the reader's U2Xml for the column.
        return m_dataReader.GetU2Xml (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Date GetU2Date (int i)
    {
      const uint fnc = 856;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Provider date structure read behind the deleted-row guard.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2Date");

        return m_dataReader.GetU2Date (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Double GetU2Double (int i)
    {
      const uint fnc = 858;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Provider double read behind the deleted-row guard.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2Double");

        return m_dataReader.GetU2Double (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Int16 GetU2Int16 (int i)
    {
      const uint fnc = 859;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // The provider integer getters from here to GetU2Int64 differ only in the reader call and
        // the name reported in RowsHasBeenDeleted.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2Int16");

        return m_dataReader.GetU2Int16 (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Int32 GetU2Int32 (int i)
    {
      const uint fnc = 860;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2Int32");

        return m_dataReader.GetU2Int32 (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Int64 GetU2Int64 (int i)
    {
      const uint fnc = 861;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2Int64");

        return m_dataReader.GetU2Int64 (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Real GetU2Real (int i)
    {
      const uint fnc = 862;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Provider real read behind the deleted-row guard.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2Real");

        return m_dataReader.GetU2Real (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Real370 GetU2Real370 (int i)
    {
      const uint fnc = 1103;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Guarded read of the reader's U2Real370 value for the column.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2Real370");

        return m_dataReader.GetU2Real370 (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Time GetU2Time (int i)
    {
      const uint fnc = 864;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Provider time read behind the deleted-row guard.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2Time");

        return m_dataReader.GetU2Time (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2TimeStamp GetU2TimeStamp (int i)
    {
      const uint fnc = 865;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Provider timestamp read behind the deleted-row guard.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2TimeStamp");

        return m_dataReader.GetU2TimeStamp (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Clob GetU2Clob (int i)
    {
      const uint fnc = 1230;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Character large-object read. The same guard applies as for scalar columns.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2Clob");

        return m_dataReader.GetU2Clob (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public U2Blob GetU2Blob (int i)
    {
      const uint fnc = 1229;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Binary large-object read behind the deleted-row guard.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("GetU2Blob");

        return m_dataReader.GetU2Blob (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public XmlReader GetXmlReader (int i)
    {
      const uint fnc = 888;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

    // The deleted-row check runs before the reader builds an XmlReader over the column's content.
    if (m_isDeleted)
        throw ADP.RowsHasBeenDeleted ("GetXmlReader");

      XmlReader xmlReader = m_dataReader.GetXmlReader (i);

      pdApiExit (fnc);
      return xmlReader;
    }

    public XmlReader GetXmlSaxReader (int i)
    {
      const uint fnc = 889;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

    // The same guard as GetXmlReader, followed by the reader's SAX-style XmlReader for the column.
    if (m_isDeleted)
        throw ADP.RowsHasBeenDeleted ("GetXmlSaxReader");

      XmlReader xmlSaxReader = m_dataReader.GetXmlSaxReader (i);

      pdApiExit (fnc);
      return xmlSaxReader;
    }

    // GetXmlSchemaSet
    public XmlSchemaSet GetXmlSchemaSet (int column)
    {
      const uint fnc = 893;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, column);

      // Looks up the schema set by column ordinal. No row value is read.
      XmlSchemaSet xscs = m_dataReader.GetXmlSchemaSet(column);

      pdApiExit (fnc);
      return xscs;
    }

    // GetXmlSchemaSet
    public XmlSchemaSet GetXmlSchemaSet (long xsrObjectId)
    {
      const uint fnc = 894;
      // The 64-bit id is converted to a string for the trace, the same way ReadAbsolute traces its
      // position.
      pdApiEntry1 (fnc, PD_TYPE_STRING, 0, xsrObjectId.ToString());

      XmlSchemaSet xscs = m_dataReader.GetXmlSchemaSet(xsrObjectId);

      pdApiExit (fnc);
      return xscs;
    }

    // GetXmlSchemaSet
    public XmlSchemaSet GetXmlSchemaSet (U2XsrObjectId xsrObjectId)
    {
      const uint fnc = 895;
      // Traces the wrapped id's Value as a string, then passes the whole U2XsrObjectId to the
      // reader's matching overload.
      pdApiEntry1 (fnc, PD_TYPE_STRING, 0, xsrObjectId.Value.ToString());

      XmlSchemaSet xscs = m_dataReader.GetXmlSchemaSet(xsrObjectId);

      pdApiExit (fnc);
      return xscs;
    }

    public U2XsrObjectId GetU2XsrObjectId (int column)
    {
      const uint fnc = 867;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, column);

    // Refused on a deleted row before the reader returns the column's schema object id.
    if (m_isDeleted)
      throw ADP.RowsHasBeenDeleted ("GetU2XsrObjectId");

      U2XsrObjectId xsrObjectId = m_dataReader.GetU2XsrObjectId(column);

      pdApiExit (fnc);
      return xsrObjectId;
    }

    public void SetValue (int i, object value)
    {
      const uint fnc = 947;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Untyped write into the current row. Only the ordinal is traced, and conversion to the
        // column type is left to the reader.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetValue");

        m_dataReader.SetValue (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetValues (object[] values)
    {
      const uint fnc = 948;
      pdApiEntry (fnc);

      try
      {
        // Writes a whole array through the reader. No ordinal is traced because none is given.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetValues");

        m_dataReader.SetValues (values);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetDefault (int i)
    {
      const uint fnc = 936;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Marks the column through the reader. IsSetAsDefault reports the reader's view of that
        // column for the current row.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetDefault");

        m_dataReader.SetDefault (i);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetByte (int i, byte value)
    {
      const uint fnc = 916;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Unlike GetByte, which always throws, SetByte forwards to the reader behind the
        // deleted-row guard.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetByte");

        m_dataReader.SetByte (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetChar (int i, char value)
    {
      const uint fnc = 918;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // Character write behind the deleted-row guard.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetChar");

        m_dataReader.SetChar (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetInt16 (int i, short value)
    {
      const uint fnc = 940;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        // The typed setters all follow one pattern: trace the ordinal, refuse a deleted row, and
        // let the reader convert and store the value. The value itself is never traced.
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetInt16");

        m_dataReader.SetInt16 (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetInt32 (int i, int value)
    {
      const uint fnc = 941;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetInt32");

        m_dataReader.SetInt32 (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetInt64 (int i, long value)
    {
      const uint fnc = 942;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetInt64");

        m_dataReader.SetInt64 (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetBoolean (int i, bool value)
    {
      const uint fnc = 915;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetBoolean");

        // Boolean write. The reader decides how it is stored in the column.
        m_dataReader.SetBoolean (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetFloat (int i, float value)
    {
      const uint fnc = 938;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetFloat");

        // Single-precision write behind the guard.
        m_dataReader.SetFloat (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetDate (int i, DateTime value)
    {
      const uint fnc = 933;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetDate");

        // SetDate and SetDateTime are separate reader calls that take the same DateTime argument.
        m_dataReader.SetDate (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetDateTime (int i, DateTime value)
    {
      const uint fnc = 934;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetDateTime");

        m_dataReader.SetDateTime (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetDecimal (int i, decimal value)
    {
      const uint fnc = 935;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetDecimal");

        // System.Decimal write. SetU2Decimal below takes the provider structure instead.
        m_dataReader.SetDecimal (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetDouble (int i, double value)
    {
      const uint fnc = 937;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetDouble");

        m_dataReader.SetDouble (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetGuid (int i, Guid value)
    {
      const uint fnc = 939;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetGuid");

        // Forwarded to the reader, which handles the Guid value.
        m_dataReader.SetGuid (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetString (int i, string value)
    {
      const uint fnc = 944;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetString");

        // String write behind the deleted-row guard.
        m_dataReader.SetString (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2String (int i, U2String value)
    {
      const uint fnc = 928;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2String");

        // Provider string write behind the guard.
        m_dataReader.SetU2String (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetTime (int i, TimeSpan value)
    {
      const uint fnc = 945;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetTime");

        // SetTime and SetTimeSpan both take a TimeSpan through separate reader calls.
        m_dataReader.SetTime (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetTimeSpan (int i, TimeSpan value)
    {
      const uint fnc = 946;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetTimeSpan");

        m_dataReader.SetTimeSpan (i, value);

      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetBytes (int i, byte[] buffer)
    {
      const uint fnc = 917;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetBytes");

        // Whole-array binary write. Unlike GetBytes, it takes no offset or length.
        m_dataReader.SetBytes (i, buffer);

      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2Binary (int i, U2Binary value)
    {
      const uint fnc = 920;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2Binary");

        // Provider binary structure write behind the guard.
        m_dataReader.SetU2Binary (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetChars (int i, char[] buffer)
    {
      const uint fnc = 919;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetChars");

        // Whole-array character write, the counterpart of SetBytes.
        m_dataReader.SetChars (i, buffer);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2Date (int i, U2Date value)
    {
      const uint fnc = 921;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2Date");

        // Provider date write behind the deleted-row guard.
        m_dataReader.SetU2Date (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2Decimal (int i, U2Decimal value)
    {
      const uint fnc = 922;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2Decimal");

        m_dataReader.SetU2Decimal (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2DecimalFloat (int i, U2DecimalFloat value)
    {
      const uint fnc = 1218;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2DecimalFloat");

        // Provider decimal-float write behind the deleted-row guard.
        m_dataReader.SetU2DecimalFloat (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2Xml (int i, U2Xml value)
    {
      const uint fnc = 931;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2Xml");

        // XML value write behind the guard.
        m_dataReader.SetU2Xml (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2Double (int i, U2Double value)
    {
      const uint fnc = 923;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2Double");

        m_dataReader.SetU2Double (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2Int16 (int i, U2Int16 value)
    {
      const uint fnc = 924;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2Int16");

        // Provider integer write. The 32- and 64-bit variants that follow differ only in the
        // reader call.
        m_dataReader.SetU2Int16 (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2Int32 (int i, U2Int32 value)
    {
      const uint fnc = 925;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2Int32");

        m_dataReader.SetU2Int32 (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2Int64 (int i, U2Int64 value)
    {
      const uint fnc = 926;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2Int64");

        m_dataReader.SetU2Int64 (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2Real (int i, U2Real value)
    {
      const uint fnc = 927;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2Real");

        // Provider real write. SetU2Real370 below follows the same pattern.
        m_dataReader.SetU2Real (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2Real370 (int i, U2Real370 value)
    {
      const uint fnc = 1102;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2Real370");

        m_dataReader.SetU2Real370 (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2Time (int i, U2Time value)
    {
      const uint fnc = 929;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2Time");

        // Provider time write behind the guard.
        m_dataReader.SetU2Time (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void SetU2TimeStamp (int i, U2TimeStamp value)
    {
      const uint fnc = 930;
      pdApiEntry1 (fnc, PD_TYPE_SINT, 0, i);

      try
      {
        if (m_isDeleted)
          throw ADP.RowsHasBeenDeleted ("SetU2TimeStamp");

        // Provider timestamp write behind the guard.
        m_dataReader.SetU2TimeStamp (i, value);
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public void Delete ()
    {
    }

    public void Insert (U2UpdatableRecord updatableRecord)
    {
    }

    public void Update ()
    {
    }

    // GetSchemaTable
    public DataTable GetSchemaTable ()
    {
      const uint fnc = 882;
      pdApiEntry (fnc);

      try
      {
        // The schema comes entirely from the reader and needs neither a current row nor the
        // deleted-row check.
        return m_dataReader.GetSchemaTable ();
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public bool Read ()
    {
      // status starts false, so the finally traces false when the read throws.
      bool status = false;
      const uint fnc = 906;
      pdApiEntry (fnc);

      try
      {
        // A forward-only cursor uses the reader's plain Read, which yields no deleted flag, so
        // m_isDeleted is cleared. Any other cursor fetches the next row and takes the flag from
        // Fetch.
        if (m_cursorType == U2CursorType.FOWD)
        {
          status = m_dataReader.Read ();
          m_isDeleted = false;
        }
        else
          status = m_dataReader.Fetch (FetchDirection.Next, 0, out m_isDeleted);
      }
      finally
      {
        // The outcome is traced in the finally, so the trace shows false whenever no row was
        // reached or an exception escaped.
        pdApiExit1 (fnc, 0, PD_TYPE_BOOL, 0, status);
      }

      return status;
    }

    // NextResult
    public bool NextResult ()
    {
      const uint fnc = 905;
      pdApiEntry (fnc);

      try
      {
        // Reset first, so RecordsAffected reads -1 when there is no further result or the reader
        // throws.
        m_recordsAffected = -1;
        // Set again for every result, so the delete parameters start each result in the same state
        // they had after construction.
        m_deleteWcoParams.fRebuildStmt = 1;
        // The reader's count is treated as a running total: it is captured before the move and
        // subtracted afterwards. For example, 5 before and 12 after gives 7 for the new result.
        int oldRowsAffected = m_dataReader.RecordsAffected;
        bool moreResults = m_dataReader.NextResult ();

        if (moreResults)
        {
          m_recordsAffected = m_dataReader.RecordsAffected - oldRowsAffected;
          // Cursor type and skip-deleted flag are taken from the new result, so Scrollable,
          // Sensitive and Read's path can change between results.
          m_cursorType = m_dataReader.CursorType;
          m_skipDeleted = m_dataReader.SkipDeleted;

          // Metadata and the base table name are refreshed only when the new result has columns.
          // Otherwise the previous values are kept.
          if (m_dataReader.FieldCount > 0)
          {
            m_metaData = m_dataReader.MetaData;
            m_quotedBaseTableName = m_dataReader.GetQuotedQualifiedBaseTableName (0);
          }
        }

        return moreResults;
      }
      finally
      {
        pdApiExit (fnc);
      }
    }

    public bool ReadAbsolute (long position)
    {
      bool status = false;
      const uint fnc = 907;
      // The long position is converted to a string for the trace.
      pdApiEntry1 (fnc, PD_TYPE_STRING, 0, position.ToString());

      try
      {
        // Closed is checked before Scrollable, so the error names ReadAbsolute rather than
        // Scrollable.
        if (IsClosed)
          throw ADP.CursorClosed ("ReadAbsolute");

        if (Scrollable)
        {
          // Positions must be at least 1. A value of 0 or any negative value throws
          // ArgumentOutOfRangeException before any fetch, so ReadAbsolute(3) fetches but
          // ReadAbsolute(0) throws.
          if (position > 0)
            status = m_dataReader.Fetch (FetchDirection.Absolute, position, out m_isDeleted);
          else
            throw new ArgumentOutOfRangeException ();
        }
        else
          throw ADP.NeedsScrollableCursor ("ReadAbsolute");

        return status;
      }
      finally
      {
        pdApiExit1 (fnc, 0, PD_TYPE_BOOL, 0, status);
      }
    }

    public bool ReadFirst ()
    {
      bool status = false;
      const uint fnc = 908;
      pdApiEntry (fnc);

      try
      {
        if (IsClosed)
          throw ADP.CursorClosed ("ReadFirst");

        // A forward-only cursor may still fetch FIRST while the reader reports IsBOF. Once IsBOF
        // is false, only a scrollable cursor can do so. For example, a fresh forward-only cursor
        // succeeds, but after Read has moved it, NeedsScrollableCursor is thrown.
        if (Scrollable || m_dataReader.IsBOF ())
          status = m_dataReader.Fetch (FetchDirection.First, 0, out m_isDeleted);

        // If no FIRST fetch in a forward only cursor, throw exception.
        else
          throw ADP.NeedsScrollableCursor ("ReadFirst");

        return status;
      }
      finally
      {
        pdApiExit1 (fnc, 0, PD_TYPE_BOOL, 0, status);
      }
    }

    public bool ReadLast ()
    {
      bool status = false;
      const uint fnc = 909;
      pdApiEntry (fnc);

      try
      {
        if (IsClosed)
          throw ADP.CursorClosed ("ReadLast");

        // Jumping to the last row needs a scrollable cursor. There is no IsBOF exception here as
        // there is in ReadFirst.
        if (Scrollable)
          status = m_dataReader.Fetch (FetchDirection.Last, 0, out m_isDeleted);
        else
          throw ADP.NeedsScrollableCursor ("ReadLast");

        return status;
      }
      finally
      {
        pdApiExit1 (fnc, 0, PD_TYPE_BOOL, 0, status);
      }
    }

    public bool ReadPrevious ()
    {
      bool status = false;
      const uint fnc = 910;
      pdApiEntry (fnc);

      try
      {
        if (IsClosed)
          throw ADP.CursorClosed ("ReadPrevious");

        // Stepping back needs a scrollable cursor. The new row's deleted flag replaces the old
        // one.
        if (Scrollable)
          status = m_dataReader.Fetch (FetchDirection.Previous, 0, out m_isDeleted);
        else
          throw ADP.NeedsScrollableCursor ("ReadPrevious");

        return status;
      }
      finally
      {
        pdApiExit1 (fnc, 0, PD_TYPE_BOOL, 0, status);
      }
    }

    public bool ReadRelative (long position)
    {
      bool status = false;
      const uint fnc = 911;
      pdApiEntry1 (fnc, PD_TYPE_STRING, 0, position.ToString ());

      try
      {
        if (IsClosed)
          throw ADP.CursorClosed ("ReadRelative");

        // The offset is passed to Fetch as given. Zero and negative values get no range check
        // here, unlike in ReadAbsolute.
        if (Scrollable)
          status = m_dataReader.Fetch (FetchDirection.Relative, position, out m_isDeleted);

        // If no RELATIVE fetch in a forward only cursor, throw exception.
        else
          throw ADP.NeedsScrollableCursor ("ReadRelative");

        return status;
      }
      finally
      {
        pdApiExit1 (fnc, 0, PD_TYPE_BOOL, 0, status);
      }
    }

    /// <summary>
    /// Category numbers placed from bit 16 of a trace identifier. NMP_FNC_ID uses the internal
    /// category and NMP_API_ID the external one.
    /// </summary>
    internal static uint ECF_ID_CAT_INTERNAL_API = 2;
    internal static uint ECF_ID_CAT_EXTERNAL_API = 3;
    /// <summary>
    /// Product and component numbers. Every trace call packs them in through NMP_API_ID or
    /// NMP_FNC_ID.
    /// </summary>
    internal static uint PROD_DB2 = 3;
    internal static uint SQLT_NMP = 84;
    internal static uint ECF_ID_CAT_SHIFT = 16;
    internal static uint ECF_ID_COMP_SHIFT = 19;
    internal static uint ECF_ID_PROD_SHIFT = 27;
    /// <summary>
    /// Type tags that callers pass as the t arguments of the trace helpers, next to a size and a
    /// data object.
    /// </summary>
    internal static uint PD_TYPE_BOOL = 33;
    internal static uint PD_TYPE_STRING = 33;
    internal static uint PD_TYPE_SINT = 33;
    internal static uint PD_TYPE_UINT = 33;
    internal static uint PD_TYPE_PTR = 33;
    internal static uint PD_TYPE_HEXDUMP = 33;
    internal static uint PD_TYPE_DECIMAL = 33;
    internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33;

    /// <summary>
    /// Packs four numbers into one uint: prod from bit 27, comp from bit 19, cat from bit 16 and
    /// func in the low bits. The fields stay apart only while func &lt; 65536, cat &lt; 8 and comp
    /// &lt; 256. For example, NMP_API_ID(906) = 402653184 + 44040192 + 196608 + 906 = 446890890.
    /// </summary>
    internal static uint ECF_ID_PACK (uint prod, uint comp, uint cat, uint func)
    {
      return ( prod << 27 ) | ( comp << 19 ) | ( cat << 16 ) | func;
    }

    internal static uint NMP_API_ID (uint fnc)
    {
      return ECF_ID_PACK (PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
    }

    internal static uint NMP_FNC_ID (uint fnc)
    {
      // Same packing with category 2, so NMP_FNC_ID(845) = 446825293. NMP_API_ID(845) = 446890829,
      // which differs only in the category bits.
      return ECF_ID_PACK (PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
    }

    /// <summary>
    /// The Api-prefixed helpers trace public members through NMP_API_ID. The Fnc-prefixed helpers
    /// further down use NMP_FNC_ID, as the internal constructor does.
    /// </summary>
    internal static void pdApiEntry (uint fnc)
    {
      U2Trace.PDEntry (NMP_API_ID (fnc));
    }

    /// <summary>
    /// Each numbered variant forwards one more (type, size, data) triple. Callers here mostly pass
    /// size 0 with an int, bool or string as the data.
    /// </summary>
    internal static void pdApiEntry1
        (uint fnc, uint t1, int s1, object d1)
    {
      U2Trace.PDEntry1 (NMP_API_ID (fnc),
                       t1, s1, d1);
    }

    internal static void pdApiEntry2
        (uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2)
    {
      U2Trace.PDEntry2 (NMP_API_ID (fnc),
                       t1, s1, d1, t2, s2, d2);
    }

    internal static void pdApiEntry3
      (uint fnc, uint t1, int s1, object d1,
      uint t2, int s2, object d2, uint t3, int s3, object d3)
    {
      U2Trace.PDEntry3 (NMP_API_ID (fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    internal static void pdApiEntry4
        (uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2,
        uint t3, int s3, object d3, uint t4, int s4, object d4)
    {
      U2Trace.PDEntry4 (NMP_API_ID (fnc),
                        t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }

    internal static void pdApiEntry5
        (uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2,
        uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5)
    {
      U2Trace.PDEntry5 (NMP_API_ID (fnc),
                        t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
    }

    internal static void pdApiEntry7
        (uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2,
        uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5,
        uint t6, int s6, object d6, uint t7, int s7, object d7)
    {
      U2Trace.PDEntry7 (NMP_API_ID (fnc),
                        t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5,
                        t6, s6, d6, t7, s7, d7);
    }

    internal static void pdApiExit (uint fnc)
    {
      // The exit helpers pass a time of 0, and a return code of 0 unless an RC variant supplies
      // one.
      ulong utime = 0;
      U2Trace.PDExit (NMP_API_ID (fnc), 0, utime);
    }

    internal static void pdApiExitRC (uint fnc, int rc)
    {
      ulong utime = 0;
      // Same as pdApiExit, but with a caller-supplied return code.
      U2Trace.PDExit (NMP_API_ID (fnc), rc, utime);
    }

    /// <summary>
    /// Used by the Read methods and the flag properties to record the value being returned.
    /// </summary>
    internal static void pdApiExit1
        (uint fnc, int rc, uint t1, int s1, object d1)
    {
      ulong utime = 0;
      U2Trace.PDExit1 (NMP_API_ID (fnc), rc, utime,
                       t1, s1, d1);
    }

    internal static void pdApiExit2
        (uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
    {
      ulong utime = 0;
      U2Trace.PDExit2 (NMP_API_ID (fnc), rc, utime, t1, s1, d1, t2, s2, d2);
    }

    internal static void pdApiExit3
      (uint fnc, int rc, uint t1, int s1, object d1,
      uint t2, int s2, object d2, uint t3, int s3, object d3)
    {
      ulong utime = 0;
      U2Trace.PDExit3 (NMP_API_ID (fnc), rc, utime, t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    /// <summary>
    /// Data probes carry a probe number, so several records inside one function can be told apart,
    /// as the constructor does with probes 10 and 50.
    /// </summary>
    internal static void pdApiData1
        (uint fnc, uint probe, uint t1, int s1, object d1)
    {
      U2Trace.PDData1 (NMP_API_ID (fnc), probe,
                      t1, s1, d1);
    }

    internal static void pdApiData2
        (uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
    {
      U2Trace.PDData2 (NMP_API_ID (fnc), probe,
                       t1, s1, d1, t2, s2, d2);
    }

    internal static void pdApiData3
        (uint fnc, uint probe, uint t1, int s1, object d1,
        uint t2, int s2, object d2, uint t3, int s3, object d3)
    {
      U2Trace.PDData3 (NMP_API_ID (fnc), probe,
                       t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    internal static void pdApiData4
        (uint fnc, uint probe, uint t1, int s1, object d1,
        uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
    {
      U2Trace.PDData4 (NMP_API_ID (fnc), probe,
                       t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }

    /// <summary>
    /// Internal-category twin of pdApiEntry. The constructor brackets its work with this call and
    /// pdFncExit.
    /// </summary>
    internal static void pdFncEntry (uint fnc)
    {
      U2Trace.PDEntry (NMP_FNC_ID (fnc));
    }

    internal static void pdFncEntry1
        (uint fnc, uint t1, int s1, object oData1)
    {
      U2Trace.PDEntry1 (NMP_FNC_ID (fnc),
                        t1, s1, oData1);
    }

    internal static void pdFncEntry2
        (uint fnc, uint t1, int s1, object oData1,
                      uint t2, int s2, object oData2)
    {
      U2Trace.PDEntry2 (NMP_FNC_ID (fnc),
                        t1, s1, oData1, t2, s2, oData2);
    }

    internal static void pdFncEntry3
        (uint fnc, uint t1, int s1, object oData1,
        uint t2, int s2, object oData2, uint t3, int s3, object oData3)
    {
      U2Trace.PDEntry3 (NMP_FNC_ID (fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);
    }

    internal static void pdFncEntry4
        (uint fnc, uint t1, int s1, object oData1,
        uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4)
    {
      U2Trace.PDEntry4 (NMP_FNC_ID (fnc),
                        t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);
    }

    internal static void pdFncEntry5
        (uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2,
        uint t3, int s3, object oData3, uint t4, int s4, object oData4, uint t5, int s5, object oData5)
    {
      U2Trace.PDEntry5 (NMP_FNC_ID (fnc),
                        t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
    }

    internal static void pdFncExit (uint fnc)
    {
      ulong utime = 0;
      U2Trace.PDExit (NMP_FNC_ID (fnc), 0, utime);
    }

    internal static void pdFncExitRC (uint fnc, int rc)
    {
      ulong utime = 0;
      U2Trace.PDExit (NMP_FNC_ID (fnc), rc, utime);
    }

    internal static void pdFncExit1
        (uint fnc, int rc, uint t1, int s1, object d1)
    {
      ulong utime = 0;
      U2Trace.PDExit1 (NMP_FNC_ID (fnc), rc, utime,
                       t1, s1, d1);
    }

    internal static void pdFncExit2
        (uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
    {
      ulong utime = 0;
      U2Trace.PDExit2 (NMP_FNC_ID (fnc), rc, utime, t1, s1, d1, t2, s2, d2);
    }

    /// <summary>
    /// Records a probe point whose only data is the fixed text PROBE ONLY.
    /// </summary>
    internal static void pdFncData (uint fnc, uint probe)
    {
      U2Trace.PDData1 (NMP_FNC_ID (fnc), probe,
                       PD_TYPE_STRING, 0, "PROBE ONLY");
    }

    internal static void pdFncData1
        (uint fnc, uint probe, uint t1, int s1, object d1)
    {
      U2Trace.PDData1 (NMP_FNC_ID (fnc), probe,
                       t1, s1, d1);
    }

    internal static void pdFncData2
        (uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
    {
      U2Trace.PDData2 (NMP_FNC_ID (fnc), probe,
                       t1, s1, d1, t2, s2, d2);
    }

    internal static void pdFncData3
        (uint fnc, uint probe, uint t1, int s1, object d1,
        uint t2, int s2, object d2, uint t3, int s3, object d3)
    {
      U2Trace.PDData3 (NMP_FNC_ID (fnc), probe,
                       t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    internal static void pdFncData4
        (uint fnc, uint probe, uint t1, int s1, object d1,
        uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
    {
      U2Trace.PDData4 (NMP_FNC_ID (fnc), probe,
                       t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }

    internal static void pdFncData5
        (uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2,
        uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5)
    {
      U2Trace.PDData5 (NMP_FNC_ID (fnc), probe,
                       t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
    }

    internal static void pdFncStackTrace (uint fnc, uint probe)
    {
      // Asks U2Trace for a stack trace tagged with the packed id and the probe number.
      U2Trace.PDStackTrace (NMP_API_ID (fnc), probe);
    }

    internal static void pdTraceCodePath (uint nbit)
    {
    }
    /// <summary>
    /// Forward-only until the constructor copies the reader's type. It selects Read's path and
    /// gates every scrollable move.
    /// </summary>
    private U2CursorType m_cursorType = U2CursorType.FOWD;
    private bool m_skipDeleted = false;
    /// <summary>
    /// -1 means no count has been computed. Only NextResult assigns a value.
    /// </summary>
    private int m_recordsAffected = -1;
    /// <summary>
    /// The wrapped reader that does all the data work. Dispose and Close dispose it.
    /// </summary>
    private U2DataReader m_dataReader = null;
    /// <summary>
    /// Quoted, qualified name of column 0's base table, or null when the result had no columns.
    /// </summary>
    private string m_quotedBaseTableName = null;
    private U2Connection m_connection = null;
    /// <summary>
    /// Native statement handle copied from the reader and placed in both parameter structs.
    /// </summary>
    private IntPtr     m_stmt = IntPtr.Zero;
    /// <summary>
    /// Deleted flag of the current row, written by Read and the Read methods. Every guarded
    /// accessor throws RowsHasBeenDeleted while it is true.
    /// </summary>
    private bool m_isDeleted = false;
    /// <summary>
    /// Column metadata taken from the reader whenever a result has columns.
    /// </summary>
    private MetaData[] m_metaData = null;
    private U2DataWrapperCollection m_dataWrappers = null;
    /// <summary>
    /// Filled in the constructor with its size, the statement handle, the rebuild flag and the
    /// command timeout. NextResult sets the rebuild flag to 1 again.
    /// </summary>
    private U2DeleteWcoParameters m_deleteWcoParams;
    /// <summary>
    /// Filled once in the constructor with its size, the statement handle and the command timeout.
    /// </summary>
    private U2ExecResultSetParameters m_execResultSetParams;
  }
}
