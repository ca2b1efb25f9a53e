/*
 * Answers ADO.NET GetSchema requests for one connection by building DataTables for collections
 * such as tables, views, columns, keys, indexes, privileges, procedures and data types. GetSchema
 * matches the collection name without regard to case. It then picks a path from the connection
 * settings: the SYSIBM catalog procedures, a UniData SQL query, a *HS.OLEDBINFO call, XML command
 * output, or native session objects. Most query paths first size the caller's restrictions with
 * ValidateRestrictions, whose limits come from the hash that the constructor fills through
 * GetRestrictions. Every query runs on one shared command prepared by SetupCommandObject, and its
 * reader is copied into a DataTable whose columns are then renamed, added or removed toward common
 * names. Reserved words, data source information and the U2 type list are built in memory, and the
 * restrictions and metadata-collection tables are cached for the factory's lifetime.
 */
namespace U2.Data.Client
{
  using System;
  using System.Collections;
  using System.IO;
  using System.Text;
  using System.Data;
  using System.Data.Common;
  using System.Xml;
  using System.Xml.XPath;

  using static U2Common;

  using U2.Data.Client.UO;
  using U2.Data.Client.U2Metadata;

  /// <summary>
  /// Each instance serves one connection, and every query it makes goes through the single command
  /// created in the constructor, so each query replaces the previous query's text and parameters.
  /// </summary>
  internal sealed class U2MetaDataFactory
  {
    /// <summary>
    /// Shared by every query through SetupCommandObject, which clears its parameters and replaces
    /// its text each time; a result must be fully copied into a DataTable before the next setup
    /// call.
    /// </summary>
    U2Command _cmd;
    /// <summary>
    /// Supplies the server type and version, user id, database name, settings, schema collection
    /// and session that decide which query path each collection takes.
    /// </summary>
    U2Connection _connection;
    /// <summary>
    /// Null until the first MetaDataCollections request builds the table from _RestrictionsHash;
    /// the same instance is returned on every later request.
    /// </summary>
    DataTable _metaDataCollectionsTableCache;
    /// <summary>
    /// Set once by GetRestrictions after all hash entries are added; while it is non-null the hash
    /// adds are skipped, which keeps Hashtable.Add from throwing on duplicate keys when
    /// Restrictions is requested again.
    /// </summary>
    DataTable _RestrictionsTableCache;
    /// <summary>
    /// Maps a collection name to its maximum number of restrictions, for example Tables to 4 and
    /// ForeignKeys to 6; ValidateRestrictions sizes its output array from this value and the query
    /// methods index into that array.
    /// </summary>
    Hashtable _RestrictionsHash;
    /// <summary>
    /// Null until SchemaProcOptions first builds the option string; after that the cached text is
    /// returned, so settings changed on the connection later are not reflected.
    /// </summary>
    string _schemaProcOptions;

    /// <summary>
    /// Creates the shared command from the connection, then calls GetRestrictions(null) at once so
    /// _RestrictionsHash is filled before any query method reaches ValidateRestrictions, which
    /// reads its limits from that hash.
    /// </summary>
    internal U2MetaDataFactory(U2Connection connection)
    {
      pdApiEntry(1041);
      _connection = connection;
      _cmd = _connection.CreateCommand();
      _RestrictionsHash = new Hashtable();
      GetRestrictions(null);
      pdApiExit(1041);
    }

    /// <summary>
    /// Option string passed as the last parameter of every SYSIBM catalog procedure call made here,
    /// built from fixed options plus any keyword settings present on the connection.
    /// </summary>
    internal string SchemaProcOptions
    {
      get
      {
        pdFncEntry(1068);
        // Built only on the first read; every later read returns the cached string without looking
        // at the settings again.
        if (null == _schemaProcOptions)
        {
          pdTraceCodePath(1);
          //cache value in _schemaProcOptions
          U2PoolManager.U2ConnSettings connsettings = _connection._connSettings;
          // Example: a DB2_UW server at major version 9 with only a database name of SAMPLE set
          // yields
          // DATATYPE='ODBC';RETCAT=1;REPORTUDTS=0;SUPPORTEDNEWTYPES=XML,DECFLOAT;DBNAME='SAMPLE';
          // with each option ending in a semicolon.
          StringBuilder sb = new StringBuilder();

          // All the standard options
          sb.Append("DATATYPE='ODBC';RETCAT=1;REPORTUDTS=0;");
          // The SUPPORTEDNEWTYPES option is added only for DB2_UW or DB2_390 servers with a major
          // version of 9 or more; a version 8 server or any other server type adds nothing here.
          if (_connection.eServerType == U2ServerTypes.DB2_UW ||
             _connection.eServerType == U2ServerTypes.DB2_390)
          {
            if (_connection.ServerMajorVersion >= 9)
            {
              sb.Append("SUPPORTEDNEWTYPES=XML,DECFLOAT;");
            }
          }

          // For string settings null means unset; a set value passes through SingleQuoteKeyWord,
          // so plain text such as abc becomes 'abc' while text already starting with a single
          // quote or wrapped in double quotes is used as given.
          if (connsettings._kwCLISchema != null)
          { // String value
            sb.Append("CLISCHEMA=" + SingleQuoteKeyWord(connsettings._kwCLISchema) + ";");
          }
          if (connsettings._kwDbName != null)
          { // String value
            sb.Append("DBNAME=" + SingleQuoteKeyWord(connsettings._kwDbName) + ";");
          }
          // List settings go through FixUpRestrictionValueList with bOpt true, so a value of a,b
          // is upper-cased, each item is single-quoted and the whole list is wrapped in double
          // quotes, giving SCHEMALIST="'A','B'";.
          if (connsettings._kwSchemaList != null)
          { // String value
            sb.Append("SCHEMALIST=");
            sb.Append(FixUpRestrictionValueList(connsettings._kwSchemaList, true));
            sb.Append(";");
          }
          if (connsettings._kwSysSchema != null)
          { // String value
            sb.Append("SYSSCHEMA=" + SingleQuoteKeyWord(connsettings._kwSysSchema) + ";");
          }
          if (connsettings._kwTableType != null)
          { // String value
            sb.Append("TABLETYPE=");
            sb.Append(FixUpRestrictionValueList(connsettings._kwTableType, true));
            sb.Append(";");
          }
          // For the numeric settings -99999 marks an unset value; any other number, including 0 or
          // a negative, is written as decimal text, for example 1 gives CONVERTTOLONG=1;.
          if (connsettings._kwConvertToLong != -99999)
          {
            sb.Append("CONVERTTOLONG=" + connsettings._kwConvertToLong.ToString() + ";");
          }
          if (connsettings._kwGraphic != -99999)
          {
            sb.Append("GRAPHIC=" + connsettings._kwGraphic.ToString() + ";");
          }
          if (connsettings._kwMapDate != -99999)
          {
            sb.Append("MAPDATE=" + connsettings._kwMapDate.ToString() + ";");
          }
          if (connsettings._kwMapTime != -99999)
          {
            sb.Append("MAPTIME=" + connsettings._kwMapTime.ToString() + ";");
          }
          if (connsettings._kwMapTimeStamp != -99999)
          {
            sb.Append("MAPTIMESTAMP=" + connsettings._kwMapTimeStamp.ToString() + ";");
          }

          // Cached here, so the string is built at most once per factory instance.
          _schemaProcOptions = sb.ToString();
        }
        pdFncExit1(1068, 0, PD_TYPE_STRING, 0, _schemaProcOptions);
        return _schemaProcOptions;
      }//end of Get
    }

    /// <summary>
    /// Dispatches on the collection name and returns the built table; each comparison passes true
    /// for ignoreCase, so "tables" selects Tables, and a name matching no branch throws the
    /// exception that ADP.Argument builds.
    /// </summary>
    internal DataTable GetSchema(string collectionName, string[] restrictionValues)
    {
      pdFncEntry2(1042, PD_TYPE_STRING, 0, collectionName, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      DataTable table = null;
      try
      {
        // Passed as the ignoreCase argument of string.Compare in every branch below.
        bool equalComp = true;
        if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.MetaDataCollections, equalComp) == 0))
        {
          table = this.GetMetaDataCollections(restrictionValues);

        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.DataSourceInformation, equalComp) == 0))
        {
          table = this.GetDataSourceInformation(restrictionValues);
        }

        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.DataTypes, equalComp) == 0))
        {
          // Non-U2 servers ask the SYSIBM type procedure for their types; U2 servers get the fixed
          // in-memory type list built by GetDataTypesUci.
          if (false == _connection._connSettings._bIsU2ServerType)
          {
            table = this.GetDataTypes(restrictionValues);
          }
          else
          {
            table = this.GetDataTypesUci(restrictionValues);
          }
        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.Restrictions, equalComp) == 0))
        {
          table = this.GetRestrictions(restrictionValues);
        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.ReservedWords, equalComp) == 0))
        {
          table = this.GetReservedWords(restrictionValues);
        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.Tables, equalComp) == 0))
        {
          // Three-way choice: non-U2 servers use SQLTABLES, U2 native connections read files
          // through the session objects, and any other U2 connection uses the Uci path.
          if (false == _connection._connSettings._bIsU2ServerType)
          {
            table = this.GetTables(restrictionValues);
          }
          else if ((_connection != null) && (_connection._dbcWrapper._bIsNativeConnection == true))
          {
            table = this.GetTablesNative(restrictionValues);
          }
          else
          {
            table = this.GetTablesUci(restrictionValues);
          }
        }
        else
        if ((string.Compare(collectionName,
                  U2MetaDataCollectionNames.Views, equalComp) == 0))
        {
          // Views has a branch only for U2 servers; for other servers nothing assigns table, so
          // GetSchema returns null for this name instead of throwing.
          if (true == _connection._connSettings._bIsU2ServerType)
          {
            table = this.GetViewsUci(restrictionValues);
          }
        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.Columns, equalComp) == 0))
        {
          if (false == _connection._connSettings._bIsU2ServerType)
          {
            table = this.GetColumns(restrictionValues);
          }
          else if ((_connection != null) && (_connection._dbcWrapper._bIsNativeConnection == true))
          {
            table = this.GetColumnsNative(restrictionValues);
          }
          else
          {
            table = this.GetColumnsUci(restrictionValues);
          }
        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.TablePrivileges, equalComp) == 0))
        {
          //Call SQLProcedure for TablePrivileges
          if (false == _connection._connSettings._bIsU2ServerType)
          {
            table = GetTablePrivileges(restrictionValues);
          }
          else
          {
            table = GetTablePrivilegesUci(restrictionValues);
          }

        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.Schemas, equalComp) == 0))
        {
          //Call SQLProcedure for Schema
          if (false == _connection._connSettings._bIsU2ServerType)
          {
            table = GetSchemas(restrictionValues);
          }
          else
          {
            table = GetSchemasUci(restrictionValues);
          }
        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.Procedures, equalComp) == 0))
        {
          //Call SQLProcedure for Procedures
          if (false == _connection._connSettings._bIsU2ServerType)
          {
            table = GetProcedures(restrictionValues);
          }
          else
          {
            table = this.GetProceduresUci(restrictionValues);
          }
        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.ProcedureParameters, equalComp) == 0))
        {
          //Call SQLProcedureColumn for ProcedureParameters
          if (false == _connection._connSettings._bIsU2ServerType)
          {
            table = GetProcedureParameters(restrictionValues);
          }
          else
          {
            table = GetProcedureParametersUci(restrictionValues);
          }
        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.PrimaryKeys, equalComp) == 0))
        {
          //Call SQLPrimaryKeys for PrimaryKeys
          if (false == _connection._connSettings._bIsU2ServerType)
          {
            table = GetPrimaryKeys(restrictionValues);
          }
          else
          {
            table = this.GetPrimaryKeysUci(restrictionValues);
          }
        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.Indexes, equalComp) == 0))
        {
          //Call SQLStatistics for Indexes
          if (false == _connection._connSettings._bIsU2ServerType)
          {
            table = this.GetIndexes(restrictionValues);
          }
          else
          {
            table = this.GetIndexesUci(restrictionValues);
          }
        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.ForeignKeys, equalComp) == 0))
        {
          //Call SQLForeignKeys for ForeignKeys
          if (false == _connection._connSettings._bIsU2ServerType)
          {
            table = GetForeignKeys(restrictionValues);
          }
          else
          {
            table = this.GetForeignKeysUci(restrictionValues);
          }
        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.ForeignKeyColumns, equalComp) == 0))
        {
          // This branch returns from inside the try, so the finally block still runs, but table is
          // still null at that point and the traced dump does not hold this result; for non-U2
          // servers null is returned.
          if (true == _connection._connSettings._bIsU2ServerType)
          {
            return GetForeignKeyColumnsUci(restrictionValues);
          }
        }

          else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.ColumnPrivileges, equalComp) == 0))
        {
          //Call SQLColumnPrivileges for ColumnPrivileges
          if (false == _connection._connSettings._bIsU2ServerType)
          {
            table = this.GetColumnPrivileges(restrictionValues);
          }
          else
          {
            table = this.GetColumnPrivilegesUci(restrictionValues);
          }
        }
        else
          if ((string.Compare(collectionName,
                    U2MetaDataCollectionNames.Catalogs, equalComp) == 0))
        {
          if (false == _connection._connSettings._bIsU2ServerType)
          {
            //Call SQLTables on DBMS to return all schemas/tables
            table = GetCatalogs(restrictionValues);
          }
          else
          {
            table = GetCatalogsUci(restrictionValues);
          }
        }

        else
        {
          // Reached for any name that matched no branch above, including names that differ by more
          // than letter case.
          throw ADP.Argument("collectionName - " + collectionName);
        }

        // May be null for the Views name on non-U2 servers, as described above.
        return table;
      }
      finally
      {
        // Runs in finally, so the result dump and the exit trace are written whether the branch
        // returned or threw; after a throw table is still null.
        string st = U2PoolManager.DumpDataTableAsString(table);
        pdFncData1(1042, 500, PD_TYPE_STRING, 0, st);
        pdFncExit(1042);
      }
    }//end of GetSchema

    /// <summary>
    /// Takes no restrictions; any non-empty array throws through HandleTooManyRestrictions, while
    /// null or empty passes.
    /// </summary>
    DataTable GetMetaDataCollections(string[] restrictionValues)
    {
      pdFncEntry1(1043, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      if ((null != restrictionValues) &&
              (0 != (restrictionValues.Length)))
      {
        //restrictionValues may not be null, validate.
        this.HandleTooManyRestrictions(U2MetaDataCollectionNames.MetaDataCollections);
      }

      // The cached table is returned as the same instance, so a caller that changes it changes
      // what later callers see.
      if (null != _metaDataCollectionsTableCache)
      {
        pdFncExit(1043);
        return _metaDataCollectionsTableCache;
      }

      //build the DataTable
      DataTable table = new DataTable(U2MetaDataCollectionNames.MetaDataCollections);
      DataColumnCollection columns = table.Columns;
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.CollectionName,
                              typeof(string)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.NumberOfRestrictions,
                              typeof(int)));
      DataRow row;
      // One row per hash entry, in Hashtable enumeration order, which is unsorted; the constructor
      // adds 16 entries, and Views and ForeignKeyColumns never appear here even though GetSchema
      // accepts them.
      IDictionaryEnumerator mye = _RestrictionsHash.GetEnumerator();
      while (mye.MoveNext())
      {
        row = table.NewRow();
        row[0] = (string)(mye.Key);
        row[1] = (int)(mye.Value);
        table.Rows.Add(row);
        // Accepting each row keeps the cached table free of pending changes, so later readers see
        // the rows as unchanged.
        row.AcceptChanges();
      }
      table.AcceptChanges();
      _metaDataCollectionsTableCache = table;
      pdFncExit(1043);
      return _metaDataCollectionsTableCache;
    }

    /// <summary>
    /// Builds a single-row table that describes identifier, parameter and literal syntax; unlike
    /// the metadata-collection table it is rebuilt on every call, and any restriction throws.
    /// </summary>
    DataTable GetDataSourceInformation(string[] restrictionValues)
    {
      pdFncEntry1(1044, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      if ((null != restrictionValues) &&
              (0 != (restrictionValues.Length)))
      {
        //restrictionValues may not be null, validate.
        this.HandleTooManyRestrictions(U2MetaDataCollectionNames.DataSourceInformation);
      }

      //build the DataTable
      DataTable table = new DataTable(U2MetaDataCollectionNames.DataSourceInformation);
      DataColumnCollection columns = table.Columns;
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.CompositeIdentifierSeparatorPattern,
                              typeof(string)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.DataSourceProductName,
                              typeof(string)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.DataSourceProductVersion,
                              typeof(string)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.DataSourceProductVersionNormalized,
                              typeof(string)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.IdentifierPattern,
                              typeof(string)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.IdentifierCase,
                              typeof(IdentifierCase)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.OrderByColumnsInSelect,
                              typeof(bool)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.ParameterMarkerFormat,
                              typeof(string)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.ParameterMarkerPattern,
                              typeof(string)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.ParameterNameMaxLength,
                              typeof(int)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.ParameterNamePattern,
                              typeof(string)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.QuotedIdentifierPattern,
                              typeof(string)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.StatementSeparatorPattern,
                              typeof(string)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.StringLiteralPattern,
                              typeof(string)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.GroupByBehavior,
                              typeof(GroupByBehavior)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.QuotedIdentifierCase,
                              typeof(IdentifierCase)));
      columns.Add(new DataColumn(
                      U2MetaDataColumnNames.SupportedJoinOperators,
                              typeof(SupportedJoinOperators)));
      DataRow row = table.NewRow();
      // A regular expression that matches a literal dot between identifier parts.
      row[U2MetaDataColumnNames.CompositeIdentifierSeparatorPattern] = @"\.";
      // Product name and version are filled only while the connection is open; on a closed
      // connection those three cells stay DBNull.
      if (_connection.IsOpen)
      {
        row[U2MetaDataColumnNames.DataSourceProductName] = _connection.ServerType;
        row[U2MetaDataColumnNames.DataSourceProductVersion] = _connection.ServerVersion;
        row[U2MetaDataColumnNames.DataSourceProductVersionNormalized] = _connection.ServerVersion;
      }
      row[U2MetaDataColumnNames.IdentifierCase] = IdentifierCase.Sensitive;
      row[U2MetaDataColumnNames.IdentifierPattern] = System.String.Empty;
      row[U2MetaDataColumnNames.OrderByColumnsInSelect] = false;
      row[U2MetaDataColumnNames.ParameterMarkerFormat] = @"{0}";
      // Matches '@' followed by one or more letters, digits, '_', '@', '#' or '$', and only when
      // whitespace or the end of text follows: "@id " matches "@id", but in "@id," the comma stops
      // any match.
      row[U2MetaDataColumnNames.ParameterMarkerPattern] = @"@[\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nd}_@#\$]+(?=\s+|$)";
      row[U2MetaDataColumnNames.ParameterNameMaxLength] = 128;
      // The same character set as the marker pattern but without the leading '@', so it matches a
      // bare name that is followed by whitespace or the end.
      row[U2MetaDataColumnNames.ParameterNamePattern] = @"[\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nd}_@#\$]+(?=\s+|$)";
      // A double-quoted identifier in which a doubled double quote stands for one quote; for
      // "a""b" the first group captures a""b.
      row[U2MetaDataColumnNames.QuotedIdentifierPattern] = @"""(([^""]|"""")*)""";
      row[U2MetaDataColumnNames.QuotedIdentifierCase] = IdentifierCase.Sensitive;
      row[U2MetaDataColumnNames.StatementSeparatorPattern] = @";";
      // A single-quoted literal in which a doubled quote is an escape, so 'it''s' matches as one
      // literal.
      row[U2MetaDataColumnNames.StringLiteralPattern] = @"'(([^']|'')*)'";
      row[U2MetaDataColumnNames.GroupByBehavior] = GroupByBehavior.Unrelated;
      // The flags are OR-ed together, so the cell holds a single enum value that contains all four
      // join kinds.
      row[U2MetaDataColumnNames.SupportedJoinOperators] =
          SupportedJoinOperators.FullOuter |
          SupportedJoinOperators.Inner |
          SupportedJoinOperators.LeftOuter |
          SupportedJoinOperators.RightOuter;
      table.Rows.Add(row);
      row.AcceptChanges();
      table.AcceptChanges();

      pdFncExit(1044);
      return table;
    }

    /// <summary>
    /// Returns a fixed list of words, one per row, and rejects any restriction.
    /// </summary>
    DataTable GetReservedWords(string[] restrictionValues)
    {
      pdFncEntry1(1045, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      if ((null != restrictionValues) &&
              (0 != (restrictionValues.Length)))
      {
        //restrictionValues may not be null, validate.
        this.HandleTooManyRestrictions(U2MetaDataCollectionNames.ReservedWords);
      }

      //build the DataTable
      const string list =
      "AFTER, ALIAS, ALLOW, APPLICATION, ASSOCIATE, ASUTIME, AUDIT, AUX, AUXILIARY, BEFORE, BINARY, " +
      "BUFFERPOOL, CACHE, CALL, CALLED,  CAPTURE, CARDINALITY, CCSID, CLUSTER, COLLECTION, COLLID, COMMENT, CONCAT, " +
      "CONDITION, CONTAINS, COUNT_BIG, CURRENT_LC_CTYPE, CURRENT_PATH, CURRENT_SERVER, CURRENT_TIMEZONE, CYCLE, DATA, " +
      "DATABASE, DAYS, DB2GENERAL, DB2GENRL, DB2SQL, DBINFO, DEFAULTS, DEFINITION, DETERMINISTIC, DISALLOW, DO, DSNHATTR, " +
      "DSSIZE, DYNAMIC, EACH, EDITPROC, ELSEIF, ENCODING, END-EXEC1, ERASE, EXCLUDING, EXIT," +
      "FENCED, FIELDPROC, FILE, FINAL, FREE, FUNCTION, GENERAL, GENERATED, GRAPHIC, HANDLER, HOLD, HOURS, IF, INCLUDING, " +
      "INCREMENT, INDEX, INHERIT, INOUT, INTEGRITY, ISOBID, ITERATE, JAR, JAVA, LABEL, LC_CTYPE, LEAVE, LINKTYPE, LOCALE, " +
      "LOCATOR, LOCATORS, LOCK, LOCKMAX, LOCKSIZE, LONG, LOOP, MAXVALUE, MICROSECOND, MICROSECONDS, MINUTES, MINVALUE, " + 
      "MODE, MODIFIES, MONTHS, NEW, NEW_TABLE, NOCACHE, NOCYCLE, NODENAME, NODENUMBER, NOMAXVALUE, NOMINVALUE, NOORDER, NULLS, " +
      "NUMPARTS, OBID, OLD, OLD_TABLE, OPTIMIZATION, OPTIMIZE, OUT,"+
      "OVERRIDING, PACKAGE, PARAMETER, PART, PARTITION, PATH, PIECESIZE, PLAN, PRIQTY," +
      "PROGRAM, PSID, QUERYNO, READS, RECOVERY, REFERENCING, RELEASE, RENAME, REPEAT," +
      "RESET, RESIGNAL, RESTART, RESULT, RESULT_SET_LOCATOR, RETURN, RETURNS, ROUTINE, ROW, RRN, RUN, SAVEPOINT, " +
      "SCRATCHPAD, SECONDS, SECQTY, SECURITY, SENSITIVE, SIGNAL, SIMPLE, SOURCE, SPECIFIC, SQLID, STANDARD, START, " +
      "STATIC, STAY, STOGROUP, STORES, STYLE, SUBPAGES, SYNONYM, SYSFUN, SYSIBM, SYSPROC, "+
      "SYSTEM, TABLESPACE, TRIGGER, TYPE, UNDO, UNTIL, VALIDPROC, VARIABLE, VARIANT, VCAT, VOLUMES, WHILE, WLM, YEARS";

      DataTable table = new DataTable(U2MetaDataCollectionNames.ReservedWords);
      table.Columns.Add(new DataColumn(
                      U2MetaDataColumnNames.ReservedWord, typeof(string)));

      // Splitting on commas and trimming each piece copes with the double space after CALLED and
      // with concatenation joins that have no space, such as "EXIT," followed by "FENCED"; blank
      // pieces are skipped.
      string[] str = list.Split(',');
      foreach (string x in str)
      {
        if (x.Trim() != "")
        {
          DataRow row = table.NewRow();
          row[0] = x.Trim();
          table.Rows.Add(row);
          row.AcceptChanges();
        }
      }
      table.AcceptChanges();
      pdFncExit(1045);
      return table;
    }


    /// <summary>
    /// Return a DataTable of RestrictionName - index table 
    /// as well as CollectionName / MaxRestrictions index using internal data structures.
    /// You also contain this table in _RestrictionsHash for later use
    /// </summary>
    DataTable GetRestrictions(string[] restrictionValues)
    {
      // Restrictions are checked before the cache, so a non-empty array always throws; after the
      // first call the cached table returns early and the hash adds below never run again.
      pdFncEntry1(1046, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      if ((null != restrictionValues) &&
              (0 != (restrictionValues.Length)))
      {
        //restrictionValues may not be null, validate.
        this.HandleTooManyRestrictions(U2MetaDataCollectionNames.Restrictions);
      }
      try
      {
        //Check cache for  _RestrictionsTableCache
        if (null != _RestrictionsTableCache)
        {
          return _RestrictionsTableCache;
        }

        //Caching _RestrictionsHash for later use
        _RestrictionsHash.Add(U2MetaDataCollectionNames.MetaDataCollections, 0);
        // The seven collections added with 0 accept no restrictions, so ValidateRestrictions gives
        // them a zero-length array and throws on any value.
        _RestrictionsHash.Add(U2MetaDataCollectionNames.DataSourceInformation, 0);
        _RestrictionsHash.Add(U2MetaDataCollectionNames.DataTypes, 0);
        _RestrictionsHash.Add(U2MetaDataCollectionNames.Restrictions, 0);
        _RestrictionsHash.Add(U2MetaDataCollectionNames.ReservedWords, 0);
        _RestrictionsHash.Add(U2MetaDataCollectionNames.Schemas, 0);
        _RestrictionsHash.Add(U2MetaDataCollectionNames.Catalogs, 0);



        // Column positions 0 to 3 matter because AddResRow writes by index.
        DataTable table = new DataTable(U2MetaDataCollectionNames.Restrictions);
        DataColumnCollection columns = table.Columns;
        columns.Add(new DataColumn(/*0*/ "CollectionName", typeof(string)));
        columns.Add(new DataColumn(/*1*/ "RestrictionName", typeof(string)));
        columns.Add(new DataColumn(/*2*/ "RestrictionDefault", typeof(string)));
        columns.Add(new DataColumn(/*3*/ "RestrictionNumber", typeof(int)));



        // RestrictionNumber is 1-based and matches the caller's array position plus one;
        // ValidateRestrictions fills missing positions with null rather than with
        // RestrictionDefault, and the Handle helpers choose replacements such as "%".
        AddResRow(ref table, U2MetaDataCollectionNames.Tables, "CATALOG_NAME", null, 1);
        AddResRow(ref table, U2MetaDataCollectionNames.Tables, "SCHEMA_NAME", "%", 2);
        AddResRow(ref table, U2MetaDataCollectionNames.Tables, "TABLE_NAME", "%", 3);
        AddResRow(ref table, U2MetaDataCollectionNames.Tables, "TABLE_TYPE", null, 4);
        // Each count must equal the number of rows added for that collection, because callers
        // index into the array sized from it; GetTables, for example, reads index 3 for table
        // types.
        _RestrictionsHash.Add(U2MetaDataCollectionNames.Tables, 4);

        AddResRow(ref table, U2MetaDataCollectionNames.Columns, "CATALOG_NAME", null, 1);
        AddResRow(ref table, U2MetaDataCollectionNames.Columns, "SCHEMA_NAME", "%", 2);
        AddResRow(ref table, U2MetaDataCollectionNames.Columns, "TABLE_NAME", "%", 3);
        AddResRow(ref table, U2MetaDataCollectionNames.Columns, "COL_NAME", "%", 4);
        _RestrictionsHash.Add(U2MetaDataCollectionNames.Columns, 4);

        AddResRow(ref table, U2MetaDataCollectionNames.TablePrivileges, "CATALOG_NAME", null, 1);
        AddResRow(ref table, U2MetaDataCollectionNames.TablePrivileges, "SCHEMA_NAME", "%", 2);
        AddResRow(ref table, U2MetaDataCollectionNames.TablePrivileges, "TABLE_NAME", "%", 3);
        _RestrictionsHash.Add(U2MetaDataCollectionNames.TablePrivileges, 3);

        AddResRow(ref table, U2MetaDataCollectionNames.ColumnPrivileges, "CATALOG_NAME", null, 1);
        AddResRow(ref table, U2MetaDataCollectionNames.ColumnPrivileges, "SCHEMA_NAME", null, 2);
        AddResRow(ref table, U2MetaDataCollectionNames.ColumnPrivileges, "TABLE_NAME", null, 3);
        AddResRow(ref table, U2MetaDataCollectionNames.ColumnPrivileges,
        "COL_NAME", "%", 4);
        // ColumnPrivileges takes four restrictions, the fourth being the column name, so
        // GetColumnPrivileges reads indexes 0 through 3.
        _RestrictionsHash.Add(U2MetaDataCollectionNames.ColumnPrivileges, 4);

        AddResRow(ref table, U2MetaDataCollectionNames.Procedures, "CATALOG_NAME", null, 1);
        AddResRow(ref table, U2MetaDataCollectionNames.Procedures, "SCHEMA_NAME", "%", 2);
        AddResRow(ref table, U2MetaDataCollectionNames.Procedures, "PROC_NAME", "%", 3);
        _RestrictionsHash.Add(U2MetaDataCollectionNames.Procedures, 3);

        AddResRow(ref table, U2MetaDataCollectionNames.ProcedureParameters, "CATALOG_NAME", null, 1);
        AddResRow(ref table, U2MetaDataCollectionNames.ProcedureParameters, "SCHEMA_NAME", "%", 2);
        AddResRow(ref table, U2MetaDataCollectionNames.ProcedureParameters, "PROC_NAME", "%", 3);
        AddResRow(ref table, U2MetaDataCollectionNames.ProcedureParameters, "PARM_NAME", "%", 4);
        _RestrictionsHash.Add(U2MetaDataCollectionNames.ProcedureParameters, 4);

        AddResRow(ref table, U2MetaDataCollectionNames.ForeignKeys, "PKCATALOG_NAME", null, 1);
        AddResRow(ref table, U2MetaDataCollectionNames.ForeignKeys, "PKSCHEMA_NAME", null, 2);
        AddResRow(ref table, U2MetaDataCollectionNames.ForeignKeys, "PKTABLE_NAME", null, 3);
        AddResRow(ref table, U2MetaDataCollectionNames.ForeignKeys, "FKCATALOG_NAME", null, 4);
        AddResRow(ref table, U2MetaDataCollectionNames.ForeignKeys, "FKSCHEMA_NAME", null, 5);
        AddResRow(ref table, U2MetaDataCollectionNames.ForeignKeys, "FKTABLE_NAME", null, 6);
        // ForeignKeys takes six restrictions: positions 1 to 3 describe the primary key table and
        // 4 to 6 the foreign key table, matching the order GetForeignKeys reads them in.
        _RestrictionsHash.Add(U2MetaDataCollectionNames.ForeignKeys, 6);

        AddResRow(ref table, U2MetaDataCollectionNames.PrimaryKeys, "CATALOG_NAME", null, 1);
        AddResRow(ref table, U2MetaDataCollectionNames.PrimaryKeys, "SCHEMA_NAME", null, 2);
        AddResRow(ref table, U2MetaDataCollectionNames.PrimaryKeys, "TABLE_NAME", null, 3);
        _RestrictionsHash.Add(U2MetaDataCollectionNames.PrimaryKeys, 3);

        AddResRow(ref table, U2MetaDataCollectionNames.Indexes, "CATALOG_NAME", null, 1);
        AddResRow(ref table, U2MetaDataCollectionNames.Indexes, "SCHEMA_NAME", null, 2);
        AddResRow(ref table, U2MetaDataCollectionNames.Indexes, "TABLE_NAME", null, 3);
        AddResRow(ref table, U2MetaDataCollectionNames.Indexes, "UNIQUE", "false", 4);
        AddResRow(ref table, U2MetaDataCollectionNames.Indexes, "APPROXIMATE", "true", 5);
        // Indexes takes five restrictions; the UNIQUE and APPROXIMATE values at indexes 3 and 4
        // are compared against "true" and "false" text by GetIndexes.
        _RestrictionsHash.Add(U2MetaDataCollectionNames.Indexes, 5);

        // Assigned only after every add has succeeded, so the cache marks a fully built hash.
        _RestrictionsTableCache = table;
      }
      finally
      {
        pdFncExit(1046);
      }
      // Both the first call and later calls return this same cached instance.
      return _RestrictionsTableCache;
    }

    /// <summary>
    /// Appends one restriction row by column position and accepts it right away, so the
    /// restrictions table never holds pending changes.
    /// </summary>
    void AddResRow(ref DataTable table,
                string collectionName,
                string restrictionName,
                string restrictionDefault,
                int restrictionNumber)
    {
      DataRow row = table.NewRow();
      row[0] = collectionName;
      row[1] = restrictionName;
      row[2] = restrictionDefault;
      row[3] = restrictionNumber;
      table.Rows.Add(row);
      row.AcceptChanges();
      table.AcceptChanges();
    }

    /// <summary>
    /// Calls SYSIBM.SQLTABLES; the command is prepared before validation, so too many restrictions
    /// throw only after the shared command has been cleared.
    /// </summary>
    DataTable GetTables(string[] restrictionValues)
    {
      pdFncEntry1(1048, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      // Example restrictions {null, "app", "emp%", "TABLE,VIEW"} become catalog null, schema
      // "APP", table "EMP%" and table types "'TABLE','VIEW'" with no outer double quotes because
      // bOpt is false.
      U2Command cmd = SetupCommandObject(
              "CALL SYSIBM.SQLTABLES(?,?,?,?,?)");
      //Note on CLI procedures, numbers can be empty strings or null (missing)
      //string strings must at least be empty strings ("")
      //missing values get the default  value being null, "" or "%"
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.Tables, restrictionValues);

      //CatalogName
      string catalog = HandleCatalogRestriction(includedRestrictons[0]);
      //SchemaName
      string schema = HandleSchemaRestriction(
                                  includedRestrictons[1], true);
      //tablename
      string table = HandleDefaultValue(includedRestrictons[2], true);
      //tabletypes
      string tableTypes =
          FixUpRestrictionValueList(includedRestrictons[3], false);
      //now build up the Proc command
      cmd.Parameters.Add(new U2Parameter("Catalog", catalog));
      // Parameters are positional, so their order has to match the five markers: catalog, schema,
      // table, table types, options.
      cmd.Parameters.Add(new U2Parameter("Schema", schema));
      cmd.Parameters.Add(new U2Parameter("Table", table));
      cmd.Parameters.Add(new U2Parameter("TableTypes", tableTypes));
      // The options string always goes last and is built once per factory.
      cmd.Parameters.Add(new U2Parameter("Options", SchemaProcOptions));
      // The renames assume the procedure returns these exact column names; a missing one makes the
      // name indexer return null and the rename throws.
      DataTable tables = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Tables);
      tables.Columns["TABLE_CAT"].ColumnName = U2MetaDataColumnNames.TableCatalog;
      tables.Columns["TABLE_SCHEM"].ColumnName = U2MetaDataColumnNames.TableSchema;
      tables.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;
      tables.Columns["TABLE_TYPE"].ColumnName = U2MetaDataColumnNames.TableType;
      tables.Columns["REMARKS"].ColumnName = U2MetaDataColumnNames.Remarks;
      pdFncExit(1048);
      return tables;
    }

    /// <summary>
    /// Takes the Tables restriction count of four but reads only schema and table; catalog and type
    /// restrictions are counted and otherwise ignored.
    /// </summary>
    DataTable GetViewsUci(string[] restrictionValues)
    {
      pdFncEntry1(1309, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.Tables, restrictionValues);

      //SchemaName
      string schema = includedRestrictons[1];
      //tablename
      string table = includedRestrictons[2];

      U2Command cmd = null;
      DataTable dataTable = null;
      // Only an exact, case-sensitive ServerType of "UNIDATA" takes the SQL text path; every other
      // U2 server goes to the OLEDBINFO call.
      if (_connection.ServerType == "UNIDATA")
      {
        StringBuilder commandText = new StringBuilder();
        //Account Name cannot be %
        if ("%" == schema)
        {
          // A lone "%" owner is dropped so no owner filter is added; other patterns such as "AC%"
          // still go into a LIKE test.
          schema = null;
        }

        // The empty '' literal supplies a catalog column first, and it is renamed by index below
        // because its reader column name is not fixed.
        commandText.Append("SELECT '' TABLE_CAT, TABLE_OWNER, TABLE_NAME, ");
        commandText.Append("TABLE_TYPE, REMARKS FROM SQLTables ");
        commandText.Append("WHERE 1 = 1 AND TABLE_TYPE='VIEW'");

        // Values are embedded as text with each single quote doubled by EscapeSqlLiteral, so an
        // owner of O'K becomes 'O''K' in the LIKE test.
        if (null != schema)
        {
          commandText.Append("AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(schema) + "' ");
        }
        if (null != table)
        {
          /*
          * according to MSDN documentation on the mapping of 
          * Procedure Arguments and Catalog Functions' Arguments
          * the % character indicates that a search pattern for TABLE_NAME 
          * parameter is provided in the tableName parameter. 
          */
          commandText.Append(" AND TABLE_NAME like '" + EscapeSqlLiteral(table) + "' ");
        }
        // The ordinals refer to the select list: TABLE_TYPE, then TABLE_CAT, TABLE_OWNER and
        // TABLE_NAME.
        commandText.Append("ORDER BY 4, 1, 2, 3;");

        cmd = SetupCommandObject(commandText.ToString());
        dataTable = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Tables);
        // Renamed by position because the literal column has no fixed alias.
        dataTable.Columns[0].ColumnName = U2MetaDataColumnNames.TableCatalog;
        dataTable.Columns["TABLE_OWNER"].ColumnName = U2MetaDataColumnNames.TableSchema;
        dataTable.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;
        dataTable.Columns["TABLE_TYPE"].ColumnName = U2MetaDataColumnNames.TableType;
        dataTable.Columns["REMARKS"].ColumnName = U2MetaDataColumnNames.Remarks;
      }
      else
      {
        // The two markers take schema and then table; this call differs from the one in
        // GetTablesUci only in passing 'VIEW' where that one passes 'TABLE'.
        cmd = SetupCommandObject("call *HS.OLEDBINFO('TABS', ?, ?, '', 'VIEW', '1', '', 0, 1)");

        // Null restrictions are passed through unchanged, without the "%" default the Handle
        // helpers would give.
        cmd.Parameters.Add(new U2Parameter("Schema", schema));
        cmd.Parameters.Add(new U2Parameter("Table", table));
        try
        {
          dataTable = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Tables);
        }
        catch (Exception ex)
        {
          // Only a failure whose message mentions ".hs_fileinfo" becomes an empty five-column
          // result; any other exception is rethrown with throw; so its original stack is kept.
          if (ex.Message.Contains(".hs_fileinfo"))
          {
            dataTable = new DataTable();
            dataTable.Columns.Add(U2MetaDataColumnNames.TableCatalog);
            dataTable.Columns.Add(U2MetaDataColumnNames.TableSchema);
            dataTable.Columns.Add(U2MetaDataColumnNames.TableName);
            dataTable.Columns.Add(U2MetaDataColumnNames.TableType);
            dataTable.Columns.Add(U2MetaDataColumnNames.Remarks);
          }
          else
          {
            throw;
          }
        }

        // Each rename is guarded because the fallback table already has the final names and the
        // procedure's column set is not assumed.
        if (dataTable.Columns.Contains("TABLE_CAT"))
        {
          dataTable.Columns["TABLE_CAT"].ColumnName = U2MetaDataColumnNames.TableCatalog;
        }
        if (dataTable.Columns.Contains("TABLE_SCHEM"))
        {
          dataTable.Columns["TABLE_SCHEM"].ColumnName = U2MetaDataColumnNames.TableSchema;
        }
        if (dataTable.Columns.Contains("TABLE_NAME"))
        {
          dataTable.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;
        }
        if (dataTable.Columns.Contains("TABLE_TYPE"))
        {
          dataTable.Columns["TABLE_TYPE"].ColumnName = U2MetaDataColumnNames.TableType;
        }
        if (dataTable.Columns.Contains("REMARKS"))
        {
          dataTable.Columns["REMARKS"].ColumnName = U2MetaDataColumnNames.Remarks;
        }
      }
      pdFncExit(1309);
      return dataTable;
    }

    /// <summary>
    /// Lists U2 tables for non-native connections; reads only the schema and table restrictions out
    /// of the four allowed.
    /// </summary>
    DataTable GetTablesUci(string[] restrictionValues)
    {
      pdFncEntry1(1309, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.Tables, restrictionValues);

      //SchemaName
      string schema = includedRestrictons[1];
      //tablename
      string table = includedRestrictons[2];

      U2Command cmd = null;
      DataTable dataTable = null;
      // Same split as GetViewsUci: an exact "UNIDATA" gets SQL text, any other server gets
      // OLEDBINFO.
      if (_connection.ServerType == "UNIDATA")
      {
        StringBuilder commandText = new StringBuilder();
        //Account Name cannot be %
        if ("%" == schema)
        {
          schema = null;
        }

        commandText.Append("SELECT '' TABLE_CAT, TABLE_OWNER, TABLE_NAME, ");
        commandText.Append("TABLE_TYPE, REMARKS FROM SQLTables ");
        // WHERE 1 = 1 lets each optional filter below begin with AND whether or not an earlier
        // filter was added.
        commandText.Append("WHERE 1 = 1 ");

        if (null != schema)
        {
          commandText.Append("AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(schema) + "' ");
        }
        if (null != table)
        {
          /*
          * according to MSDN documentation on the mapping of 
          * Procedure Arguments and Catalog Functions' Arguments
          * the % character indicates that a search pattern for TABLE_NAME 
          * parameter is provided in the tableName parameter. 
          */
          commandText.Append(" AND TABLE_NAME like '" + EscapeSqlLiteral(table) + "' ");
        }
        // Sorted by TABLE_TYPE, then catalog, owner and name, by select-list position.
        commandText.Append("ORDER BY 4, 1, 2, 3;");

        cmd = SetupCommandObject(commandText.ToString());
        dataTable = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Tables);
        dataTable.Columns[0].ColumnName = U2MetaDataColumnNames.TableCatalog;
        dataTable.Columns["TABLE_OWNER"].ColumnName = U2MetaDataColumnNames.TableSchema;
        dataTable.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;
        dataTable.Columns["TABLE_TYPE"].ColumnName = U2MetaDataColumnNames.TableType;
        dataTable.Columns["REMARKS"].ColumnName = U2MetaDataColumnNames.Remarks;
      }
      else
      {
        // The same OLEDBINFO form as GetViewsUci but with 'TABLE', so views are not part of this
        // result.
        cmd = SetupCommandObject("call *HS.OLEDBINFO('TABS', ?, ?, '', 'TABLE', '1', '', 0, 1)");

        cmd.Parameters.Add(new U2Parameter("Schema", schema));
        cmd.Parameters.Add(new U2Parameter("Table", table));
        try
        {
          dataTable = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Tables);
        }
        catch (Exception ex)
        {
          // The same ".hs_fileinfo" fallback as GetViewsUci: an empty table with the five final
          // column names, while other errors propagate.
          if (ex.Message.Contains(".hs_fileinfo"))
          {
            dataTable = new DataTable();
            dataTable.Columns.Add(U2MetaDataColumnNames.TableCatalog);
            dataTable.Columns.Add(U2MetaDataColumnNames.TableSchema);
            dataTable.Columns.Add(U2MetaDataColumnNames.TableName);
            dataTable.Columns.Add(U2MetaDataColumnNames.TableType);
            dataTable.Columns.Add(U2MetaDataColumnNames.Remarks);
          }
          else
          {
            throw;
          }
        }

        if (dataTable.Columns.Contains("TABLE_CAT"))
        {
          dataTable.Columns["TABLE_CAT"].ColumnName = U2MetaDataColumnNames.TableCatalog;
        }
        if (dataTable.Columns.Contains("TABLE_SCHEM"))
        {
          dataTable.Columns["TABLE_SCHEM"].ColumnName = U2MetaDataColumnNames.TableSchema;
        }
        if (dataTable.Columns.Contains("TABLE_NAME"))
        {
          dataTable.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;
        }
        if (dataTable.Columns.Contains("TABLE_TYPE"))
        {
          dataTable.Columns["TABLE_TYPE"].ColumnName = U2MetaDataColumnNames.TableType;
        }
        if (dataTable.Columns.Contains("REMARKS"))
        {
          dataTable.Columns["REMARKS"].ColumnName = U2MetaDataColumnNames.Remarks;
        }
      }
      pdFncExit(1309);
      return dataTable;
    }
    /// <summary>
    /// Used by GetSchema only for U2 native connections; the UniData branch matches GetTablesUci
    /// and the other branch reads file metadata through the session.
    /// </summary>
    DataTable GetTablesNative(string[] restrictionValues)
    {
      pdFncEntry1(1309, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.Tables, restrictionValues);

      //SchemaName
      string schema = includedRestrictons[1];
      //tablename
      string table = includedRestrictons[2];

      U2Command cmd = null;
      DataTable dataTable = null;

      if (_connection.ServerType == "UNIDATA")
      {
        StringBuilder commandText = new StringBuilder();
        //Account Name cannot be %
        if ("%" == schema)
        {
          schema = null;
        }

        commandText.Append("SELECT '' TABLE_CAT, TABLE_OWNER, TABLE_NAME, ");
        commandText.Append("TABLE_TYPE, REMARKS FROM SQLTables ");
        commandText.Append("WHERE 1 = 1 ");

        if (null != schema)
        {
          commandText.Append("AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(schema) + "' ");
        }
        if (null != table)
        {
          /*
          * according to MSDN documentation on the mapping of 
          * Procedure Arguments and Catalog Functions' Arguments
          * the % character indicates that a search pattern for TABLE_NAME 
          * parameter is provided in the tableName parameter. 
          */
          commandText.Append(" AND TABLE_NAME like '" + EscapeSqlLiteral(table) + "' ");
        }
        commandText.Append("ORDER BY 4, 1, 2, 3;");

        cmd = SetupCommandObject(commandText.ToString());
        dataTable = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Tables);
        dataTable.Columns[0].ColumnName = U2MetaDataColumnNames.TableCatalog;
        dataTable.Columns["TABLE_OWNER"].ColumnName = U2MetaDataColumnNames.TableSchema;
        dataTable.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;
        dataTable.Columns["TABLE_TYPE"].ColumnName = U2MetaDataColumnNames.TableType;
        dataTable.Columns["REMARKS"].ColumnName = U2MetaDataColumnNames.Remarks;
      }
      else
      {
        // Builds an account from the session's account name and lists every file of that account;
        // the schema and table restrictions are not applied on this path.
        UniSession session = _connection.UniSession;
        UVFile file = new UVFile();
        U2Account account = new U2Account();
        account.AccountName = session.Account;
        U2Schema accountSchema = new U2Schema(account);

        dataTable = U2MapUtil.toDataTable(file.GetFiles(session, account, accountSchema));
        // Schema is removed before SchemaName is renamed to Schema, because a table cannot hold
        // two columns with the same name.
        dataTable.Columns.Remove("U2Attributes");
        dataTable.Columns.Remove("Account");
        dataTable.Columns.Remove("Schema");
        dataTable.Columns["SchemaName"].ColumnName = "Schema";
        dataTable.Columns["Remarks"].ColumnName = "REMARKS";
        // Each call adds a string column under the ADO-style name and copies the source column
        // into it, leaving the source in place; TABLE_TYPE is copied from Type and then
        // overwritten.
        this.DuplicateRow(dataTable, "Database", "TABLE_CATALOG");
        this.DuplicateRow(dataTable, "Schema", "TABLE_SCHEMA");
        this.DuplicateRow(dataTable, "Name", "TABLE_NAME");
        this.DuplicateRow(dataTable, "Type", "TABLE_TYPE");
        // Every row is labelled TABLE whatever Type held, because GetFiles lists files.
        foreach (DataRow rowEntry in dataTable.Rows)
        {
          rowEntry["TABLE_TYPE"] = "TABLE";
        }

        // These renames run only if the mapped table has such columns, which depends on what
        // U2MapUtil.toDataTable produced.
        if (dataTable.Columns.Contains("TABLE_CAT"))
        {
          dataTable.Columns["TABLE_CAT"].ColumnName = U2MetaDataColumnNames.TableCatalog;
        }
        if (dataTable.Columns.Contains("TABLE_SCHEM"))
        {
          dataTable.Columns["TABLE_SCHEM"].ColumnName = U2MetaDataColumnNames.TableSchema;
        }
      }
      pdFncExit(1309);
      return dataTable;
    }

    /// <summary>
    /// Adds a string column named pNewColName and copies each row's pOriginalColName value into it;
    /// it does nothing when the target already exists or the source is absent.
    /// </summary>
    private void DuplicateRow(DataTable table, string pOriginalColName, string pNewColName)
    {
      if (table.Columns.Contains(pNewColName))
      {
        //do nothing
        return;
      }

      if (!table.Columns.Contains(pOriginalColName))
      {
        //do nothing
        return;
      }

      // Changes are accepted before the copy, so the copied values stay pending on each row until
      // the caller's next AcceptChanges.
      table.Columns.Add(pNewColName, typeof(string));
      table.AcceptChanges();

      // Copies by column name for every row; a table with no rows still gets the new, empty
      // column.
      for (int j = 0; j < table.Rows.Count; j++)
      {
        object temp = table.Rows[j][pOriginalColName];
        table.Rows[j][pNewColName] = temp;
      }
    }

    /// <summary>
    /// Calls SYSIBM.SQLCOLUMNS, then adds provider type columns derived from each row's SQL type
    /// and drops the columns listed below.
    /// </summary>
    DataTable GetColumns(string[] restrictionValues)
    {
      pdFncEntry1(1049, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      // Parameter order is catalog, schema, table, column, options; restrictions {null, null,
      // "emp", null} become null, "%", "EMP", "%".
      U2Command cmd = SetupCommandObject(
              "CALL SYSIBM.SQLCOLUMNS(?,?,?,?,?)");
      //Note on CLI procedures, numbers can be empty strings or null (missing)
      //string strings must at least be empty strings ("")
      //missing values get the default  value being null, "" or "%"
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.Columns, restrictionValues);

      //CatalogName
      cmd.Parameters.Add(
              new U2Parameter("catalog",
                              HandleCatalogRestriction(includedRestrictons[0])));
      //SchemaName
      cmd.Parameters.Add(new U2Parameter("schema",
              HandleSchemaRestriction(includedRestrictons[1], true)));
      //tablename
      cmd.Parameters.Add(new U2Parameter("table",
              HandleDefaultValue(includedRestrictons[2], true)));
      //columns
      cmd.Parameters.Add(new U2Parameter("columnName",
              HandleDefaultValue(includedRestrictons[3], true)));
      //now build up the Proc command

      cmd.Parameters.Add(new U2Parameter("options", SchemaProcOptions));
      // Renames require the procedure to return TABLE_CAT, TABLE_SCHEM and TABLE_NAME.
      DataTable columns = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Columns);
      columns.Columns["TABLE_CAT"].ColumnName
          = U2MetaDataColumnNames.TableCatalog;
      columns.Columns["TABLE_SCHEM"].ColumnName
          = U2MetaDataColumnNames.TableSchema;
      columns.Columns["TABLE_NAME"].ColumnName
          = U2MetaDataColumnNames.TableName;

      // Added after the fill, so both columns start as DBNull and stay so for any row whose type
      // cannot be mapped.
      columns.Columns.Add(
          new DataColumn("PROVIDER_TYPE", typeof(int)));
      columns.Columns.Add(
          new DataColumn("PROVIDER_TYPE_NAME", typeof(string)));

      //Do this just in case the order changes sometime in future
      int indexProviderType = columns.Columns.IndexOf("PROVIDER_TYPE");
      // Indexes are looked up once by name and reused for every row of the loop.
      int indexProviderTypeName = columns.Columns.IndexOf("PROVIDER_TYPE_NAME");
      int indexSqlType = columns.Columns.IndexOf("DATA_TYPE");
      foreach (DataRow row in columns.Rows)
      {
        // The unboxing cast needs DATA_TYPE to hold a 16-bit value; a type TypeMap cannot map
        // throws ArgumentException, which is traced under probe 77 and leaves that row's provider
        // cells DBNull.
        short sqltype = (short)row[indexSqlType];
        try
        {
          TypeMap typemap = TypeMap.FromSqlType((SQL_TYPE)sqltype, _connection);
          row[indexProviderType] = (int)typemap._U2Type;
          row[indexProviderTypeName] = typemap._U2Type.ToString();
        }
        catch (ArgumentException e)
        {
          pdFncData1(1049, 77, PD_TYPE_STRING, 0, e.ToString());
        }
      }

      //###########################################################
      //Delete Unnecessary Columns
      //###########################################################
      columns.Columns.Remove("SQL_DATETIME_SUB");//This conflicts with the OleDb MetaData specification.
      // Remove by name throws ArgumentException if a column is absent, so each of these three must
      // be present in the procedure's result.
      columns.Columns.Remove("BUFFER_LENGTH");
      columns.Columns.Remove("NULLABLE");
      // Renamed so the type name does not share DATA_TYPE's prefix meaning; the numeric DATA_TYPE
      // column is kept.
      columns.Columns["TYPE_NAME"].ColumnName = "DATA_TYPE_NAME";

      // Accepting here clears the pending state left by the provider type writes in the loop.
      columns.AcceptChanges();
      pdFncExit(1049);
      return columns;
    }

    /// <summary>
    /// Lists U2 columns for non-native connections; reads the schema, table and column
    /// restrictions, and the catalog restriction is only counted.
    /// </summary>
    DataTable GetColumnsUci(string[] restrictionValues)
    {
      pdFncEntry1(1301, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      //Note on CLI procedures, numbers can be empty strings or null (missing)
      //string strings must at least be empty strings ("")
      //missing values get the default  value being null, "" or "%"
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.Columns, restrictionValues);

      //SchemaName
      string accountName = includedRestrictons[1];
      //tablename
      string fileName = includedRestrictons[2];
      //columns
      string columnName = includedRestrictons[3];

      //now build up the Proc command
      U2Command cmd = null; ;
      DataTable columns = null;

      // The UniData path queries a SQLColumns view with SQL text; other U2 servers use the
      // OLEDBINFO COLS call.
      if (_connection.ServerType == "UNIDATA")
      {
        if ("%" == accountName)
        {
          // A lone "%" account means no owner filter, the same convention as the table queries.
          accountName = null;
        }

        // DECODE turns NULLABLE 0 into 'NO', 1 into 'YES' and anything else into an empty string.
        string commandText = "SELECT '' TABLE_CAT, TABLE_OWNER, TABLE_NAME, "
            +" COLUMN_NAME, DATA_TYPE, "
            +" TYPE_NAME, LENGTH, SCALE, RADIX, "
            +" NULLABLE, REMARKS, COLUMN_DEFAULT,"
            +"CHAR_OCTET_LENGTH, COLUMN_POSITION, "
            +" DECODE(NULLABLE, 0, 'NO', 1, 'YES', '') IS_NULLABLE "
            +" FROM SQLColumns "
            +" WHERE 1 = 1 ";
        if (null != accountName)
        {
          commandText = commandText +" AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(accountName) + "' ";
        }
        if (null != fileName)
        {
          /*
          * according to MSDN documentation on the mapping of 
          * Procedure Arguments and Catalog Functions' Arguments
          * the % character indicates that a search pattern for TABLE_NAME 
          * parameter is provided in the tableName parameter. 
          */
          commandText = commandText +" AND TABLE_NAME LIKE '" + EscapeSqlLiteral(fileName) + "' ";
        }
        if (null != columnName)
        {
          commandText = commandText +" AND COLUMN_NAME LIKE '" + EscapeSqlLiteral(columnName) + "' ";
        }
        // Sorts by the third and fourteenth select-list items, TABLE_NAME and COLUMN_POSITION.
        commandText = commandText +" ORDER BY 3, 14;";

          cmd = SetupCommandObject(commandText);
          columns = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Columns);
          columns.Columns[0].ColumnName = U2MetaDataColumnNames.TableCatalog;
          columns.Columns["TABLE_OWNER"].ColumnName = U2MetaDataColumnNames.TableSchema;
          columns.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;
          // A reader that returns the IS_NULLABLE expression under a generic name such as Column14
          // gets it renamed; neither rename runs when the alias came through.
          if (columns.Columns.Contains("Column14"))
          {
            columns.Columns["Column14"].ColumnName = "IS_NULLABLE";
          }
          if (columns.Columns.Contains("Column2"))
          {//U2DataBridge generates  TABLE_OWNER in place of null
            columns.Columns["Column2"].ColumnName = "IS_NULLABLE";
          }
          // UniData names are mapped here: LENGTH becomes COLUMN_SIZE, RADIX becomes Precision and
          // SCALE becomes Scale, which differs from the names the OLEDBINFO branch produces.
          columns.Columns["LENGTH"].ColumnName = "COLUMN_SIZE";
          columns.Columns["RADIX"].ColumnName = "Precision";
          columns.Columns["SCALE"].ColumnName = "Scale";
          // Either way the result ends up with a COLUMN_DEF column, empty if the view had no
          // default column.
          if (columns.Columns.Contains("COLUMN_DEFAULT"))
          {
            columns.Columns["COLUMN_DEFAULT"].ColumnName = "COLUMN_DEF";
          }
          else
          {
            columns.Columns.Add(new DataColumn("COLUMN_DEF", typeof(string)));
          }
          columns.Columns["COLUMN_POSITION"].ColumnName = "ORDINAL_POSITION";
          // Starts empty and is filled from TypeMap in the loop below.
          columns.Columns.Add(
              new DataColumn("SQL_DATA_TYPE", typeof(int)));
          
            columns.Columns.Add(
                new DataColumn("PROVIDER_TYPE", typeof(int)));
            columns.Columns.Add(
                new DataColumn("PROVIDER_TYPE_NAME", typeof(string)));

            //Do this just in case the order changes sometime in future
            int indexProviderType = columns.Columns.IndexOf("PROVIDER_TYPE");
            int indexProviderTypeName = columns.Columns.IndexOf("PROVIDER_TYPE_NAME");
            int indexSqlType = columns.Columns.IndexOf("SQL_DATA_TYPE");
            int indexType = columns.Columns.IndexOf("DATA_TYPE");

            foreach (DataRow rowentry in columns.Rows)
            {
              // Incremented before and outside the try, so it happens even when type mapping
              // fails; a stored 0 becomes 1, and the cast needs an int value.
              rowentry["ORDINAL_POSITION"] = (int)(rowentry["ORDINAL_POSITION"]) + 1;
              // Unboxed as int here, whereas GetColumns unboxes its DATA_TYPE as short.
              int p = (int)rowentry[indexType];
              try
              {
                TypeMap typemap = TypeMap.FromSqlType((SQL_TYPE)p, _connection);
                rowentry[indexProviderType] = (int)typemap._U2Type;
                rowentry[indexProviderTypeName] = typemap._U2Type.ToString();
                rowentry[indexSqlType] = (int)typemap._sql_type;
              }
              catch (ArgumentException e)
              {
                pdFncData1(1301, 77, PD_TYPE_STRING, 0, e.ToString());
              }
            }

            // NULLABLE is dropped only after IS_NULLABLE exists, so nullability stays available as
            // text.
            columns.Columns.Remove("NULLABLE");
            columns.Columns["TYPE_NAME"].ColumnName = "DATA_TYPE_NAME";
      }
      else
      {
          // The three markers take schema, table and column, each through a Handle helper with
          // allowPattern true, so a missing value becomes "%" and plain text is upper-cased.
          cmd = SetupCommandObject("call *HS.OLEDBINFO('COLS', ?, ?, ?, '', '1', '', 0, 1)");

          cmd.Parameters.Add(new U2Parameter("schema", HandleSchemaRestriction(accountName, true)));
          cmd.Parameters.Add(new U2Parameter("table", HandleDefaultValue(fileName, true)));
          cmd.Parameters.Add(new U2Parameter("columnName", HandleDefaultValue(columnName, true)));

          columns = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Columns);

          columns.Columns["TABLE_CAT"].ColumnName = U2MetaDataColumnNames.TableCatalog;
          columns.Columns["TABLE_SCHEM"].ColumnName = U2MetaDataColumnNames.TableSchema;
          columns.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;

          // This branch maps to MaxLength, Precision, Scale and DefaultValue, which differ from
          // the UniData branch's COLUMN_SIZE and COLUMN_DEF.
          columns.Columns["BUFFER_LENGTH"].ColumnName = "MaxLength";
          columns.Columns["NUM_PREC_RADIX"].ColumnName = "Precision";
          columns.Columns["DECIMAL_DIGITS"].ColumnName = "Scale";
          columns.Columns["COLUMN_DEF"].ColumnName = "DefaultValue";

          columns.Columns.Add(
              new DataColumn("PROVIDER_TYPE", typeof(int)));
          columns.Columns.Add(
              new DataColumn("PROVIDER_TYPE_NAME", typeof(string)));

          //Do this just in case the order changes sometime in future
          int indexProviderType = columns.Columns.IndexOf("PROVIDER_TYPE");
          int indexProviderTypeName = columns.Columns.IndexOf("PROVIDER_TYPE_NAME");
          int indexSqlType = columns.Columns.IndexOf("SQL_DATA_TYPE");
          int indexType = columns.Columns.IndexOf("DATA_TYPE");

          foreach (DataRow row in columns.Rows)
          {
            int p = (int)row[indexType];

            try
            {
              TypeMap typemap = TypeMap.FromSqlType((SQL_TYPE)p, _connection);
              row[indexProviderType] = (int)typemap._U2Type;
              row[indexProviderTypeName] = typemap._U2Type.ToString();
              row[indexSqlType] = (int)typemap._sql_type;
              // Rows at ordinal position 1 are forced to IS_NULLABLE "NO"; this sits inside the
              // try, so it is skipped when type mapping throws.
              if (1 == (int)row["ORDINAL_POSITION"])
              {
                row["IS_NULLABLE"] = "NO";
              }
            }
            catch (ArgumentException e)
            {
              pdFncData1(1301, 77, PD_TYPE_STRING, 0, e.ToString());
            }
          }

          columns.Columns.Remove("NULLABLE");
          columns.Columns["TYPE_NAME"].ColumnName = "DATA_TYPE_NAME";
        // The numeric DATA_TYPE is removed only after the loop that read it, then recreated as a
        // string copy of PROVIDER_TYPE_NAME, so on this path DATA_TYPE holds type names.
        columns.Columns.Remove("DATA_TYPE");
        DuplicateRow(columns, "PROVIDER_TYPE_NAME", "DATA_TYPE");
      }
      // Clears pending state from renames, loop writes and the copied column.
      columns.AcceptChanges();
      pdFncExit(1301);
      return columns;
    }

    /// <summary>
    /// Used by GetSchema for U2 native connections; its UniData branch matches GetColumnsUci, and
    /// other servers read attributes through the session.
    /// </summary>
    DataTable GetColumnsNative(string[] restrictionValues)
    {
      pdFncEntry1(1301, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      //Note on CLI procedures, numbers can be empty strings or null (missing)
      //string strings must at least be empty strings ("")
      //missing values get the default  value being null, "" or "%"
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.Columns, restrictionValues);

      //SchemaName
      string accountName = includedRestrictons[1];
      //tablename
      string fileName = includedRestrictons[2];
      //columns
      string columnName = includedRestrictons[3];

      //now build up the Proc command
      U2Command cmd = null; ;
      DataTable columns = null;

      if (_connection.ServerType == "UNIDATA")
      {
        // The UniData branch from here on is the same SQL query and column handling as in
        // GetColumnsUci.
        if ("%" == accountName)
        {
          accountName = null;
        }

        string commandText = "SELECT '' TABLE_CAT, TABLE_OWNER, TABLE_NAME, "
            +" COLUMN_NAME, DATA_TYPE, "
            +" TYPE_NAME, LENGTH, SCALE, RADIX, "
            +" NULLABLE, REMARKS, COLUMN_DEFAULT,"
            +"CHAR_OCTET_LENGTH, COLUMN_POSITION, "
            +" DECODE(NULLABLE, 0, 'NO', 1, 'YES', '') IS_NULLABLE "
            +" FROM SQLColumns "
            +" WHERE 1 = 1 ";
        if (null != accountName)
        {
          commandText = commandText +" AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(accountName) + "' ";
        }
        if (null != fileName)
        {
          /*
          * according to MSDN documentation on the mapping of 
          * Procedure Arguments and Catalog Functions' Arguments
          * the % character indicates that a search pattern for TABLE_NAME 
          * parameter is provided in the tableName parameter. 
          */
          commandText = commandText +" AND TABLE_NAME LIKE '" + EscapeSqlLiteral(fileName) + "' ";
        }
        if (null != columnName)
        {
          commandText = commandText +" AND COLUMN_NAME LIKE '" + EscapeSqlLiteral(columnName) + "' ";
        }
        commandText = commandText +" ORDER BY 3, 14;";

          cmd = SetupCommandObject(commandText);
          columns = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Columns);
          columns.Columns[0].ColumnName = U2MetaDataColumnNames.TableCatalog;
          columns.Columns["TABLE_OWNER"].ColumnName = U2MetaDataColumnNames.TableSchema;
          columns.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;
          if (columns.Columns.Contains("Column14"))
          {
            columns.Columns["Column14"].ColumnName = "IS_NULLABLE";
          }
          if (columns.Columns.Contains("Column2"))
          {//U2DataBridge generates  TABLE_OWNER in place of null
            columns.Columns["Column2"].ColumnName = "IS_NULLABLE";
          }
          columns.Columns["LENGTH"].ColumnName = "COLUMN_SIZE";
          columns.Columns["RADIX"].ColumnName = "Precision";
          columns.Columns["SCALE"].ColumnName = "Scale";
          if (columns.Columns.Contains("COLUMN_DEFAULT"))
          {
            columns.Columns["COLUMN_DEFAULT"].ColumnName = "COLUMN_DEF";
          }
          else
          {
            columns.Columns.Add(new DataColumn("COLUMN_DEF", typeof(string)));
          }

          columns.Columns["COLUMN_POSITION"].ColumnName = "ORDINAL_POSITION";
          columns.Columns.Add(
              new DataColumn("SQL_DATA_TYPE", typeof(int)));

            columns.Columns.Add(
                new DataColumn("PROVIDER_TYPE", typeof(int)));
            columns.Columns.Add(
                new DataColumn("PROVIDER_TYPE_NAME", typeof(string)));

            //Do this just in case the order changes sometime in future
            int indexProviderType = columns.Columns.IndexOf("PROVIDER_TYPE");
            int indexProviderTypeName = columns.Columns.IndexOf("PROVIDER_TYPE_NAME");
            int indexSqlType = columns.Columns.IndexOf("SQL_DATA_TYPE");
            int indexType = columns.Columns.IndexOf("DATA_TYPE");

            foreach (DataRow row in columns.Rows)
            {
              // The same shift as in GetColumnsUci: a stored 0 becomes ordinal 1, applied before
              // the mapping try.
              row["ORDINAL_POSITION"] = (int)(row["ORDINAL_POSITION"]) + 1;
              int type = (int)row[indexType];
              try
              {
                TypeMap typemap = TypeMap.FromSqlType((SQL_TYPE)type, _connection);
                row[indexProviderType] = (int)typemap._U2Type;
                row[indexProviderTypeName] = typemap._U2Type.ToString();
                row[indexSqlType] = (int)typemap._sql_type;
              }
              catch (ArgumentException e)
              {
                pdFncData1(1301, 77, PD_TYPE_STRING, 0, e.ToString());
              }
            }

            columns.Columns.Remove("NULLABLE");
            columns.Columns["TYPE_NAME"].ColumnName = "DATA_TYPE_NAME";
      }
      else
      {
        UniSession session = _connection.UniSession;
        UVAttribute attr = new UVAttribute();
        // Asks for the attributes of fileName with an empty second argument; the schema and column
        // restrictions are not used on this path.
        columns = U2MapUtil.toDataTable(attr.GetAttributes(session, "", fileName));

        // These columns are dropped only if the mapped table has them, so an absent column causes
        // no exception.
        if (columns.Columns.Contains("SchemaName"))
        {
          columns.Columns.Remove("SchemaName");
        }
        if (columns.Columns.Contains("IsNullableAsBoolean"))
        {
          columns.Columns.Remove("IsNullableAsBoolean");
        }

        // These renames are unguarded, so the mapped table must have each source column name.
        columns.Columns["Database"].ColumnName = U2MetaDataColumnNames.TableCatalog;
        columns.Columns["Schema"].ColumnName = U2MetaDataColumnNames.TableSchema;
        columns.Columns["FileName"].ColumnName = U2MetaDataColumnNames.TableName;
        columns.Columns["Name"].ColumnName = "COLUMN_NAME";
        columns.Columns["IsNullable"].ColumnName = "IS_NULLABLE";
        columns.Columns["DataType"].ColumnName = "DATA_TYPE_NAME";
        columns.Columns["LocationInt"].ColumnName = "ORDINAL_POSITION";

        columns.Columns.Add(
          new DataColumn("PROVIDER_TYPE", typeof(int)));
        columns.Columns.Add(
          new DataColumn("PROVIDER_TYPE_NAME", typeof(string)));

        // Provider indexes are read before SQL_DATA_TYPE is added; each is looked up by name, so
        // the order of additions does not change them.
        int indexProviderType = columns.Columns.IndexOf("PROVIDER_TYPE");
        int indexProviderTypeName = columns.Columns.IndexOf("PROVIDER_TYPE_NAME");
        columns.Columns.Add(
          new DataColumn("SQL_DATA_TYPE", typeof(int)));

        int indexSqlType = columns.Columns.IndexOf("SQL_DATA_TYPE");
        // The TYPE column holds a System.Type rather than an SQL code, so this path maps with
        // FromSystemType.
        int indexType = columns.Columns.IndexOf("TYPE");

        foreach (DataRow row in columns.Rows)
        {
          string association = (string)row["Association"];
          string fieldtype = (string)row["FieldType"];
          string name = (string)row["COLUMN_NAME"];

          // The cast requires a Type object in every row; mapping failures are traced and leave
          // the provider cells DBNull.
          Type type = (Type)(row[indexType]);

          try
          {
            TypeMap typemap = TypeMap.FromSystemType(type);
            row[indexProviderType] = (int)typemap._U2Type;
            row[indexProviderTypeName] = typemap._U2Type.ToString();
            row[indexSqlType] = (int)typemap._sql_type;
          }
          catch (ArgumentException e)
          {
            pdFncData1(1301, 77, PD_TYPE_STRING, 0, e.ToString());
          }
        }
        // Column size and a type-name DATA_TYPE are added as copies, matching what the OLEDBINFO
        // branch of GetColumnsUci produces.
        DuplicateRow(columns, "MaxLength", "COLUMN_SIZE");
        DuplicateRow(columns, "PROVIDER_TYPE_NAME", "DATA_TYPE");
      }
      columns.AcceptChanges();
      pdFncExit(1301);
      return columns;
    }

    /// <summary>
    /// Lists schemas by calling GetTables with a fixed restriction set whose schema is "%", then
    /// keeps only the schema column; rows come one per SQLTABLES row and are not deduplicated here.
    /// </summary>
    DataTable GetSchemas(string[] restrictionValues)
    {
      pdFncEntry(1050);
      if ((null != restrictionValues) &&
              (0 != (restrictionValues.Length)))
      {
        //restrictionValues may not be null, validate.
        this.HandleTooManyRestrictions(U2MetaDataCollectionNames.Schemas);
      }

      //Call SQLTables on DBMS to return all schemas/tables
      DataTable Schemas =
              GetTables(new string[] { "", "%", "", null });

      //Remove unnecessary columns
      Schemas.TableName = "Schemas";
      // All four removals must succeed, so GetTables has to have produced the renamed catalog,
      // name, type and remarks columns.
      Schemas.Columns.Remove(U2MetaDataColumnNames.TableCatalog);
      Schemas.Columns.Remove(U2MetaDataColumnNames.TableName);
      Schemas.Columns.Remove(U2MetaDataColumnNames.TableType);
      Schemas.Columns.Remove(U2MetaDataColumnNames.Remarks);
      pdFncExit(1050);
      return Schemas;
    }

    /// <summary>
    /// Any restriction throws; the UniData branch queries distinct owners and other servers call
    /// OLEDBINFO with ACCTS.
    /// </summary>
    DataTable GetSchemasUci(string[] restrictionValues)
    {
      pdFncEntry(1347);
      if ((null != restrictionValues) &&
              (0 != (restrictionValues.Length)))
      {
        //restrictionValues may not be null, validate.
        this.HandleTooManyRestrictions(U2MetaDataCollectionNames.Schemas);
      }
      U2Command cmd = null;
      DataTable dataTable = null;

      if (_connection.ServerType == "UNIDATA")
      {
        // DISTINCT gives one row per owner, unlike GetSchemas, which keeps one row per table.
        cmd = SetupCommandObject("SELECT DISTINCT TABLE_OWNER FROM SQLTables;");
        dataTable = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Schemas);
        dataTable.Columns["TABLE_OWNER"].ColumnName = U2MetaDataColumnNames.TableSchema;
      }
      else
      {
        // All arguments are literals, so no parameters are added after setup.
        cmd = SetupCommandObject("call *HS.OLEDBINFO('ACCTS', '', '', '', '', '1', '', 0, 1)");

        dataTable = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Schemas);
        // The procedure's TABLE_SCHEM column becomes the common schema column name.
        dataTable.Columns["TABLE_SCHEM"].ColumnName = U2MetaDataColumnNames.TableSchema;
      }
      pdFncExit(1347);
      return dataTable;
    }

    /// <summary>
    /// Reuses GetTables with "%" as the catalog restriction, which HandleCatalogRestriction passes
    /// unchanged unless it equals the connection's database, and keeps only TABLE_CATALOG.
    /// </summary>
    DataTable GetCatalogs(string[] restrictionValues)
    {
      pdFncEntry(1051);
      if ((null != restrictionValues) &&
              (0 != (restrictionValues.Length)))
      {
        //restrictionValues may not be null, validate.
        this.HandleTooManyRestrictions(U2MetaDataCollectionNames.Schemas);
      }

      //Call SQLTables on DBMS to return all schemas/tables
      DataTable Catalogs =
              GetTables(new string[] { "%", "", "", null });

      //Remove unnecessary columns
      Catalogs.TableName = "Catalogs";
      Catalogs.Columns.Remove(U2MetaDataColumnNames.TableSchema);
      Catalogs.Columns.Remove(U2MetaDataColumnNames.TableName);
      Catalogs.Columns.Remove(U2MetaDataColumnNames.TableType);
      Catalogs.Columns.Remove(U2MetaDataColumnNames.Remarks);
      pdFncExit(1051);
      return Catalogs;
    }

    /// <summary>
    /// Reuses GetTablesUci, which reads only the second and third restriction entries, and trims
    /// the result to the catalog column; unlike its siblings it writes no trace entry or exit.
    /// </summary>
    DataTable GetCatalogsUci(string[] restrictionValues)
    {
      if ((null != restrictionValues) &&
              (0 != (restrictionValues.Length)))
      {
        //restrictionValues may not be null, validate.
        this.HandleTooManyRestrictions(U2MetaDataCollectionNames.Schemas);
      }

      //Call SQLTables on DBMS to return all schemas/tables
      DataTable Catalogs =
              GetTablesUci(new string[] { "%", "", "", null });

      //Remove unnecessary columns
      Catalogs.TableName = "Catalogs";
      Catalogs.Columns.Remove(U2MetaDataColumnNames.TableSchema);
      Catalogs.Columns.Remove(U2MetaDataColumnNames.TableName);
      Catalogs.Columns.Remove(U2MetaDataColumnNames.TableType);
      Catalogs.Columns.Remove(U2MetaDataColumnNames.Remarks);
      return Catalogs;
    }

    /// <summary>
    /// Calls SYSIBM.SQLCOLPRIVILEGES; the schema and table restrictions are passed raw, without
    /// case folding or a "%" default, while the column name goes through HandleDefaultValue.
    /// </summary>
    DataTable GetColumnPrivileges(string[] restrictionValues)
    {
      pdFncEntry1(1052, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      U2Command cmd = SetupCommandObject(
              "CALL SYSIBM.SQLCOLPRIVILEGES(?,?,?,?,?)");
      //Note on CLI procedures, numbers can be empty strings or null (missing)
      //string strings must at least be empty strings ("")
      //missing values get the default  value being null, "" or "%"
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.ColumnPrivileges, restrictionValues);

      //CatalogName
      string catalog = HandleCatalogRestriction(includedRestrictons[0]);
      // Only the catalog goes through HandleCatalogRestriction, so a quoted or upper-cased catalog
      // differs from the raw schema beside it.
      cmd.Parameters.Add(
              new U2Parameter("catalog", catalog));
      cmd.Parameters.Add(new U2Parameter("schema", includedRestrictons[1]));
      cmd.Parameters.Add(new U2Parameter("tablename", includedRestrictons[2]));
      //columns
      cmd.Parameters.Add(new U2Parameter("columnPattern",
              HandleDefaultValue(includedRestrictons[3], true)));
      //now build up the Proc command

      cmd.Parameters.Add(new U2Parameter("options", SchemaProcOptions));
      // Returned with the procedure's own column names; no renames are applied to this collection.
      DataTable columnPrivileges = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.ColumnPrivileges);
      pdFncExit(1052);
      return columnPrivileges;
    }

    /// <summary>
    /// Returns an empty eight-column table for U2 servers; restrictions are still counted, so more
    /// than four throws.
    /// </summary>
    DataTable GetColumnPrivilegesUci(string[] restrictionValues)
    {
      pdFncEntry1(1300, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      string[] includedRestrictons = ValidateRestrictions(
                U2MetaDataCollectionNames.ColumnPrivileges, restrictionValues);

      //CatalogName
      HandleCatalogRestriction(includedRestrictons[0]);
      // Only the column layout is returned, with no rows.
      DataTable columnPrivileges = new DataTable(U2MetaDataCollectionNames.ColumnPrivileges);
      columnPrivileges.Columns.Add(new DataColumn("TABLE_CAT", typeof(string)));
      columnPrivileges.Columns.Add(new DataColumn("TABLE_SCHEM", typeof(string)));
      columnPrivileges.Columns.Add(new DataColumn("TABLE_NAME", typeof(string)));
      columnPrivileges.Columns.Add(new DataColumn("COLUMN_NAME", typeof(string)));
      columnPrivileges.Columns.Add(new DataColumn("GRANTOR", typeof(string)));
      columnPrivileges.Columns.Add(new DataColumn("GRANTEE", typeof(string)));
      columnPrivileges.Columns.Add(new DataColumn("PRIVILEGE", typeof(string)));
      columnPrivileges.Columns.Add(new DataColumn("IS_GRANTABLE", typeof(string)));

      pdFncExit(1300);
      return columnPrivileges;
    }

    /// <summary>
    /// Calls SYSIBM.SQLTABLEPRIVILEGES with four parameters; both schema and table go through
    /// HandleDefaultValue, so a missing value becomes "%".
    /// </summary>
    DataTable GetTablePrivileges(string[] restrictionValues)
    {
      pdFncEntry1(1053, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      U2Command cmd = SetupCommandObject(
              "CALL SYSIBM.SQLTABLEPRIVILEGES(?,?,?,?)");
      //Note on CLI procedures, numbers can be empty strings or null (missing)
      //string strings must at least be empty strings ("")
      //missing values get the default  value being null, "" or "%"
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.TablePrivileges, restrictionValues);

      //CatalogName
      string catalog = HandleCatalogRestriction(includedRestrictons[0]);
      // Order is catalog, schema, table pattern, options, matching the four markers.
      cmd.Parameters.Add(
              new U2Parameter("catalog", catalog));
      //SchemaName
      cmd.Parameters.Add(new U2Parameter("schema",
              HandleDefaultValue(includedRestrictons[1], true)));
      //tablename
      cmd.Parameters.Add(new U2Parameter("tablePattern",
              HandleDefaultValue(includedRestrictons[2], true)));
      //now build up the Proc command

      cmd.Parameters.Add(new U2Parameter("options", SchemaProcOptions));
      DataTable table;
      table = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.TablePrivileges);
      pdFncExit(1053);
      return table;
    }
    /// <summary>
    /// UniData servers get an empty seven-column table; other servers turn an XML user listing into
    /// one privilege row per schema and table entry.
    /// </summary>
    DataTable GetTablePrivilegesUci(string[] restrictionValues)
    {
      pdFncEntry1(1308, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      string[] includedRestrictons = ValidateRestrictions(
                U2MetaDataCollectionNames.TablePrivileges, restrictionValues);

      //CatalogName
      HandleCatalogRestriction(includedRestrictons[0]);
      //SchemaName
      string schemaName = includedRestrictons[1];
      //tablename
      string tableName = includedRestrictons[2];

      DataTable table = null;


      if (_connection.ServerType == "UNIDATA")
      {
        table = new DataTable(U2MetaDataCollectionNames.TablePrivileges);
        table.Columns.Add(new DataColumn("TABLE_CAT", typeof(string)));
        table.Columns.Add(new DataColumn("TABLE_SCHEM", typeof(string)));
        table.Columns.Add(new DataColumn("TABLE_NAME", typeof(string)));
        table.Columns.Add(new DataColumn("GRANTOR", typeof(string)));
        table.Columns.Add(new DataColumn("GRANTEE", typeof(string)));
        table.Columns.Add(new DataColumn("PRIVILEGE", typeof(string)));
        table.Columns.Add(new DataColumn("IS_GRANTABLE", typeof(string)));
      }
      else
      {
        // Schema and table are escaped and embedded into the listing's WHEN clause as
        // single-quoted text.
        string queryStatement = string.Format("CALL LIST UV_USERS WHEN SCHEMAS='{0}' AND TABLES='{1}' TOXML", 
          EscapeSqlLiteral(schemaName), EscapeSqlLiteral(tableName));

        U2Command command = SetupCommandObject(queryStatement);

        table = new DataTable(U2MetaDataCollectionNames.TablePrivileges);
        table.Columns.Add(new DataColumn("TABLE_CAT", typeof(string)));
        table.Columns.Add(new DataColumn("TABLE_SCHEM", typeof(string)));
        table.Columns.Add(new DataColumn("TABLE_NAME", typeof(string)));
        table.Columns.Add(new DataColumn("GRANTOR", typeof(string)));
        table.Columns.Add(new DataColumn("GRANTEE", typeof(string)));
        table.Columns.Add(new DataColumn("PRIVILEGE", typeof(string)));
        table.Columns.Add(new DataColumn("IS_GRANTABLE", typeof(string)));

        // Read moves to the first node and ReadOuterXml returns that element with all of its
        // children as one string; the using block disposes the reader.
        using (XmlReader reader = command.ExecuteXmlReader())
        {
          reader.Read();
          string xmlString = reader.ReadOuterXml();
          // When the reader yields no markup the table keeps no rows.
          if (xmlString != "")
          {
            DataSet ds = new System.Data.DataSet();
            ds.ReadXml(new StringReader(xmlString));
            // Rows come from the second table of the DataSet when there is one, otherwise the
            // array is empty; the first table's first row is used for every output row.
            DataRow[] rowsRetrieved = ds.Tables.Count > 1 ? ds.Tables[1].Select(null, null, DataViewRowState.CurrentRows) : new DataRow[0];
            DataRow[] resourceRows = ds.Tables[0].Select(null, null, DataViewRowState.CurrentRows);
            foreach (DataRow r in rowsRetrieved)
            {
              DataRow newRow = table.NewRow();
              newRow["TABLE_SCHEM"] = r["SCHEMAS"];
              newRow["TABLE_NAME"] = r["TABLES"];
              newRow["GRANTEE"] = resourceRows[0]["AUTHOR"];
              // PRIVILEGE is always "ALL", and TABLE_CAT and GRANTOR are never set, so they stay
              // DBNull.
              newRow["PRIVILEGE"] = "ALL";
              newRow["IS_GRANTABLE"] = resourceRows[0]["RESOURCEAUTH"];
              table.Rows.Add(newRow);
            }
          }
        }
      }

      // Accepts the added rows so callers see them as unchanged.
      table.AcceptChanges();
      pdFncExit(1308);
      return table;
    }
    /// <summary>
    /// Calls SYSIBM.SQLPRIMARYKEYS; unlike the pattern-based collections, a missing schema or table
    /// is not replaced by "%".
    /// </summary>
    DataTable GetPrimaryKeys(string[] restrictionValues)
    {
      pdFncEntry1(1054, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      U2Command cmd = SetupCommandObject(
              "CALL SYSIBM.SQLPRIMARYKEYS(?,?,?,?)");
      //Note on CLI procedures, numbers can be empty strings or null (missing)
      //string strings must at least be empty strings ("")
      //missing values get the default  value being null, "" or "%"
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.PrimaryKeys, restrictionValues);

      //CatalogName
      string catalog = HandleCatalogRestriction(includedRestrictons[0]);
      // With restrictions {null, null, "orders"} and a user id of app, the schema becomes "APP"
      // (lower-case on DB2_IDS); with no table name the schema is left as given.
      SetDefaultSchema(ref includedRestrictons[1], includedRestrictons[2]);
      // allowPattern false keeps a missing schema as null for the procedure.
      string schema = HandleSchemaRestriction(includedRestrictons[1], false);
      string tableName = HandleDefaultValue(includedRestrictons[2], false);
      cmd.Parameters.Add(new U2Parameter("catalog", catalog));
      cmd.Parameters.Add(new U2Parameter("schema", schema));
      cmd.Parameters.Add(new U2Parameter("tableName", tableName));
      //now build up the Proc command

      cmd.Parameters.Add(new U2Parameter("options", SchemaProcOptions));
      DataTable primaryKeys =
              GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.PrimaryKeys);

      // TABLE_NAME is renamed too, although both names may be the same text.
      primaryKeys.Columns["TABLE_CAT"].ColumnName = U2MetaDataColumnNames.TableCatalog;
      primaryKeys.Columns["TABLE_SCHEM"].ColumnName = U2MetaDataColumnNames.TableSchema;
      primaryKeys.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;
      pdFncExit(1054);
      return primaryKeys;
    }
    /// <summary>
    /// Primary keys for U2; the UniData branch reads SQLSpecialColumns and other servers call
    /// OLEDBINFO with KEYS.
    /// </summary>
    DataTable GetPrimaryKeysUci(string[] restrictionValues)
    {
      pdFncEntry1(1305, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.PrimaryKeys, restrictionValues);

      string schema = includedRestrictons[1];
      string tableName = includedRestrictons[2];
      U2Command cmd = null;
      DataTable primaryKeys = null;

      if (_connection.ServerType == "UNIDATA")
      {
        if ("%" == schema)
        {
          schema = null;
        }

        // PK_NAME is an empty literal because the view query supplies no key name here.
        string commandText = "SELECT '' TABLE_CAT, TABLE_OWNER, TABLE_NAME, "
          +" COLUMN_NAME, KEY_SEQ, '' PK_NAME "
          +" FROM SQLSpecialColumns "
          +" WHERE 1 = 1 ";
        if (null != schema)
        {
          commandText = commandText +" AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(schema) + "' ";
        }
        if (null != tableName)
        {
          /*
          * according to MSDN documentation on the mapping of 
          * Procedure Arguments and Catalog Functions' Arguments
          * the % character indicates that a search pattern for TABLE_NAME 
          * parameter is provided in the tableName parameter. 
          */
          commandText = commandText +" AND TABLE_NAME LIKE '" + EscapeSqlLiteral(tableName) + "' ";
        }

        // Rows sort by table name and then key position.
        commandText = commandText +" ORDER BY TABLE_NAME, KEY_SEQ;";

        cmd = SetupCommandObject(commandText);
        primaryKeys = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.PrimaryKeys);
        primaryKeys.Columns[0].ColumnName = U2MetaDataColumnNames.TableCatalog;
        primaryKeys.Columns["TABLE_OWNER"].ColumnName = U2MetaDataColumnNames.TableSchema;
        primaryKeys.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;
        if (primaryKeys.Columns.Contains("Column2"))
        {//U2DataBridge generates  TABLE_OWNER in place of null
          primaryKeys.Columns["Column2"].ColumnName = "PK_NAME";
        }
      }
      else
      {
        // The same KEYS call that GetIndexesUci uses; schema and table are passed raw, with no "%"
        // default.
        cmd = SetupCommandObject(
                "call *HS.OLEDBINFO('KEYS', ?, ?, '', '', '1', '', 0, 1)");

        cmd.Parameters.Add(new U2Parameter("schema", includedRestrictons[1]));
        cmd.Parameters.Add(new U2Parameter("tableName", includedRestrictons[2]));
        primaryKeys = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.PrimaryKeys);

        primaryKeys.Columns["TABLE_CAT"].ColumnName = U2MetaDataColumnNames.TableCatalog;
        primaryKeys.Columns["TABLE_SCHEM"].ColumnName = U2MetaDataColumnNames.TableSchema;
        primaryKeys.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;

      }

      primaryKeys.AcceptChanges();
      pdFncExit(1305);
      return primaryKeys;
    }

    /// <summary>
    /// Calls SYSIBM.SQLFOREIGNKEYS with the primary key table's catalog, schema and name, then the
    /// foreign key table's, then options.
    /// </summary>
    DataTable GetForeignKeys(string[] restrictionValues)
    {
      pdFncEntry1(1055, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      U2Command cmd = SetupCommandObject(
              "CALL SYSIBM.SQLFOREIGNKEYS(?,?,?,?,?,?,?)");
      //Note on CLI procedures, numbers can be empty strings or null (missing)
      //string strings must at least be empty strings ("")
      //missing values get the default  value being null, "" or "%"
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.ForeignKeys, restrictionValues);

      //PKCatalogName
      string pkCatalog = HandleCatalogRestriction(includedRestrictons[0]);
      //FKCatalogName
      string fkCatalog = HandleCatalogRestriction(includedRestrictons[3]);
      //PKSchemaName
      SetDefaultSchema(ref includedRestrictons[1], includedRestrictons[2]);
      //FKSchemaName
      SetDefaultSchema(ref includedRestrictons[4], includedRestrictons[5]);

      // Each schema defaults to the user id only when its paired table name is set, then passes
      // through with allowPattern false.
      string pkSchema = HandleSchemaRestriction(includedRestrictons[1], false);
      string fkSchema = HandleSchemaRestriction(includedRestrictons[4], false);
      //pktableName
      string pkTableName = HandleDefaultValue(includedRestrictons[2], false);
      //fkTableName
      string fkTableName = HandleDefaultValue(includedRestrictons[5], false);
      //now build up the Proc command
      cmd.Parameters.Add(new U2Parameter("PKcatalog", pkCatalog));
      // The order must match the seven markers, primary key side first, then foreign key side,
      // then options.
      cmd.Parameters.Add(new U2Parameter("PKschema", pkSchema));
      cmd.Parameters.Add(new U2Parameter("PKtableName", pkTableName));
      cmd.Parameters.Add(new U2Parameter("FKcatalog", fkCatalog));
      cmd.Parameters.Add(new U2Parameter("FKschema", fkSchema));
      cmd.Parameters.Add(new U2Parameter("FKtableName", fkTableName));
      cmd.Parameters.Add(new U2Parameter("options", SchemaProcOptions));
      DataTable foreignKeys =
              GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.ForeignKeys);
      // Catalog and schema names are widened to the ..._CATALOG and ..._SCHEMA forms; table and
      // column names keep the procedure's names.
      foreignKeys.Columns["PKTABLE_CAT"].ColumnName = "PKTABLE_CATALOG";
      foreignKeys.Columns["PKTABLE_SCHEM"].ColumnName = "PKTABLE_SCHEMA";
      foreignKeys.Columns["FKTABLE_CAT"].ColumnName = "FKTABLE_CATALOG";
      foreignKeys.Columns["FKTABLE_SCHEM"].ColumnName = "FKTABLE_SCHEMA";

      //according to the specification - the SmallInt column UNIQUE_OR_PRIMARY is not needed
      //and is supposed to be removed ! 
      if (foreignKeys.Columns.IndexOf("UNIQUE_OR_PRIMARY") != -1)
      {
        // Removed only when present, so a result without the column passes unchanged.
        foreignKeys.Columns.Remove("UNIQUE_OR_PRIMARY");
      }

      pdFncExit(1055);
      return foreignKeys;
    }

    /// <summary>
    /// Restriction values are not read; UniData asks for the first schema of the connection's
    /// collection, other servers pass "." with an empty name and "%" pattern, and the mapped list
    /// becomes the result.
    /// </summary>
    DataTable GetForeignKeyColumnsUci(string[] restrictionValues)
    {
      DataTable foreignKeyColumns = null;
      if (_connection.ServerType == "UNIDATA")
      {
        UDForeignKeyColumn fkc = new UDForeignKeyColumn();
        // Needs at least one entry in SchemaCollection, since element 0 is read.
        foreignKeyColumns = U2MapUtil.toDataTable(fkc.GetUDForeignKeyColumn(_connection, _connection.SchemaCollection[0], "", "%"));
      }
      else
      {
        UVForeignKeyColumn fkc = new UVForeignKeyColumn();
        foreignKeyColumns = U2MapUtil.toDataTable(fkc.GetUVForeignKeyColumn(_connection, ".", "", "%"));
      }
      return foreignKeyColumns;
    }

    /// <summary>
    /// Builds a fourteen-column foreign key table and fills it from the UniData or UniVerse foreign
    /// key lists; restrictions are only counted.
    /// </summary>
    DataTable GetForeignKeysUci(string[] restrictionValues)
    {
      pdFncEntry1(1303, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.ForeignKeys, restrictionValues);

      DataTable foreignKeys = new DataTable(U2MetaDataCollectionNames.ForeignKeys);
      foreignKeys.Columns.Add(new DataColumn("PKTABLE_CATALOG", typeof(string)));
      foreignKeys.Columns.Add(new DataColumn("PKTABLE_SCHEMA", typeof(string)));
      foreignKeys.Columns.Add(new DataColumn("PKTABLE_NAME", typeof(string)));
      foreignKeys.Columns.Add(new DataColumn("PKCOLUMN_NAME", typeof(string)));
      foreignKeys.Columns.Add(new DataColumn("FKTABLE_CATALOG", typeof(string)));
      foreignKeys.Columns.Add(new DataColumn("FKTABLE_SCHEMA", typeof(string)));
      foreignKeys.Columns.Add(new DataColumn("FKTABLE_NAME", typeof(string)));
      foreignKeys.Columns.Add(new DataColumn("FKCOLUMN_NAME", typeof(string)));
      foreignKeys.Columns.Add(new DataColumn("KEY_SEQ", typeof(short)));
      foreignKeys.Columns.Add(new DataColumn("UPDATE_RULE", typeof(short)));
      foreignKeys.Columns.Add(new DataColumn("DELETE_RULE", typeof(short)));
      foreignKeys.Columns.Add(new DataColumn("FK_NAME", typeof(string)));
      foreignKeys.Columns.Add(new DataColumn("PK_NAME", typeof(string)));
      foreignKeys.Columns.Add(new DataColumn("DEFERRABILITY", typeof(short)));
      // The exit trace is written before the rows are fetched, so time spent filling is not inside
      // the traced span.
      pdFncExit(1303);

      if (_connection.ServerType == "UNIDATA")
      {
        UDForeignKey fkc = new UDForeignKey();
        // Both schema arguments use the connection's first schema, so both sides of each key come
        // from that schema.
        foreach (U2ForeignKey item in fkc.GetForeignKeys(_connection, "", _connection.SchemaCollection[0], "", "", _connection.SchemaCollection[0], ""))
        {
          DataRow foreignkeysRow = foreignKeys.NewRow();
          foreignkeysRow["PKTABLE_CATALOG"] = item.PrimaryCatalog;
          foreignkeysRow["PKTABLE_SCHEMA"] = item.PrimarySchema;
          foreignkeysRow["PKTABLE_NAME"] = item.PrimaryTableName;
          foreignkeysRow["PKCOLUMN_NAME"] = item.PrimaryColumnName;
          foreignkeysRow["FKTABLE_CATALOG"] = item.ForeignCatalog;
          foreignkeysRow["FKTABLE_SCHEMA"] = item.ForeignSchema;
          foreignkeysRow["FKTABLE_NAME"] = item.ForeignTableName;
          foreignkeysRow["FKCOLUMN_NAME"] = item.ForeignColumnName;
          // KEY_SEQ, UPDATE_RULE, DELETE_RULE and DEFERRABILITY go into short columns.
          foreignkeysRow["KEY_SEQ"] = item.KeySeq;
          foreignkeysRow["UPDATE_RULE"] = item.UPDATE_RULE;
          foreignkeysRow["DELETE_RULE"] = item.DELETE_RULE;
          foreignkeysRow["FK_NAME"] = item.ForeignKeyName;
          foreignkeysRow["PK_NAME"] = item.PrimaryKeyName;
          foreignkeysRow["DEFERRABILITY"] = item.DEFERRABILITY;

          foreignKeys.Rows.Add(foreignkeysRow);
        }
        foreignKeys.AcceptChanges();
      }
      else
      {
        UVForeignKey fkc = new UVForeignKey();
        // A "%" pattern asks for keys of every file.
        foreach (U2ForeignKey item in fkc.GetForeignKeys(_connection, "%"))
        {
          DataRow foreignkeysRow = foreignKeys.NewRow();
          foreignkeysRow["PKTABLE_CATALOG"] = item.PrimaryCatalog;
          foreignkeysRow["PKTABLE_SCHEMA"] = item.PrimarySchema;
          foreignkeysRow["PKTABLE_NAME"] = item.PrimaryTableName;
          foreignkeysRow["PKCOLUMN_NAME"] = item.PrimaryColumnName;
          foreignkeysRow["FKTABLE_CATALOG"] = item.ForeignCatalog;
          foreignkeysRow["FKTABLE_SCHEMA"] = item.ForeignSchema;
          foreignkeysRow["FKTABLE_NAME"] = item.ForeignTableName;
          foreignkeysRow["FKCOLUMN_NAME"] = item.ForeignColumnName;
          foreignkeysRow["KEY_SEQ"] = item.KeySeq;
          foreignkeysRow["UPDATE_RULE"] = item.UPDATE_RULE;
          foreignkeysRow["DELETE_RULE"] = item.DELETE_RULE;
          foreignkeysRow["FK_NAME"] = item.ForeignKeyName;
          foreignkeysRow["PK_NAME"] = item.PrimaryKeyName;
          foreignkeysRow["DEFERRABILITY"] = item.DEFERRABILITY;
          foreignKeys.Rows.Add(foreignkeysRow);
        }
        foreignKeys.AcceptChanges();
      }
      return foreignKeys;
    }

    /// <summary>
    /// Calls SYSIBM.SQLSTATISTICS; the UNIQUE and APPROXIMATE restrictions become integer flags
    /// instead of text.
    /// </summary>
    DataTable GetIndexes(string[] restrictionValues)
    {
      pdFncEntry1(1056, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      U2Command cmd = SetupCommandObject(
              "CALL SYSIBM.SQLSTATISTICS(?,?,?,?,?,?)");
      //Note on CLI procedures, numbers can be empty strings or null (missing)
      //string strings must at least be empty strings ("")
      //missing values get the default  value being null, "" or "%"
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.Indexes, restrictionValues);

      //CatalogName
      string catalog = HandleCatalogRestriction(includedRestrictons[0]);
      //SchemaName
      SetDefaultSchema(ref includedRestrictons[1], includedRestrictons[2]);
      string schema = HandleSchemaRestriction(includedRestrictons[1], false);
      //tablename
      string tableName = HandleDefaultValue(includedRestrictons[2], false);
      //now build up the Proc command
      cmd.Parameters.Add(new U2Parameter("catalog", catalog));
      cmd.Parameters.Add(new U2Parameter("schema", schema));
      cmd.Parameters.Add(new U2Parameter("table", tableName));


      //isUnique requires some conversion.
      int trueconst = 0, falseconst = 1;
      int trueconst2 = 0, falseconst2 = 1;

      // Both flags start at 1; UNIQUE equal to "true" in any letter case sends 0, APPROXIMATE
      // equal to "false" in any case sends 0, and null or any other text keeps 1.
      int isUnique = falseconst;
      int isApprox = falseconst2;

      if ((null != includedRestrictons[3]) &&
              (0 == (String.Compare(includedRestrictons[3], "true", true))))
      {
        isUnique = trueconst;
      }
      if ((null != (includedRestrictons[4])) &&
              (0 == (String.Compare(includedRestrictons[4], "false", true))))
      {
        isApprox = trueconst2;
      }
      // Flags follow catalog, schema and table, then options, matching the six markers.
      cmd.Parameters.Add(new U2Parameter("IsUnique", isUnique));
      cmd.Parameters.Add(new U2Parameter("IsApproximate", isApprox));
      cmd.Parameters.Add(new U2Parameter("options", SchemaProcOptions));

      DataTable indexes;
      indexes = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Indexes);

      // Only catalog and schema are renamed; the other columns keep the procedure's names.
      indexes.Columns["TABLE_CAT"].ColumnName = U2MetaDataColumnNames.TableCatalog;
      indexes.Columns["TABLE_SCHEM"].ColumnName = U2MetaDataColumnNames.TableSchema;

      pdFncExit(1056);
      return indexes;
    }

    /// <summary>
    /// U2 indexes: UniData reads SQLSpecialColumns and pads the layout with placeholder columns,
    /// and other servers reuse the KEYS call and pad the same way.
    /// </summary>
    DataTable GetIndexesUci(string[] restrictionValues)
    {
      pdFncEntry1(1304, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      string[] includedRestrictons = ValidateRestrictions(
                      U2MetaDataCollectionNames.Indexes, restrictionValues);

      //SchemaName
      string schema = includedRestrictons[1];
      //tablename
      string tableName = includedRestrictons[2];

      U2Command cmd = null;
      DataTable indexes = null;

      // The UniData branch issues the same query as GetPrimaryKeysUci.
      if (_connection.ServerType == "UNIDATA"){
        if ("%" == schema)
        {
          schema = null;
        }

        string commandText = "SELECT '' TABLE_CAT, TABLE_OWNER, TABLE_NAME, "
          +" COLUMN_NAME, KEY_SEQ, '' PK_NAME "
          +" FROM SQLSpecialColumns "
          +" WHERE 1 = 1 ";
        if (null != schema)
        {
          commandText = commandText +" AND TABLE_OWNER LIKE '" + EscapeSqlLiteral(schema) + "' ";
        }
        if (null != tableName)
        {
          /*
          * according to MSDN documentation on the mapping of 
          * Procedure Arguments and Catalog Functions' Arguments
          * the % character indicates that a search pattern for TABLE_NAME 
          * parameter is provided in the tableName parameter. 
          */
          commandText = commandText +" AND TABLE_NAME LIKE '" + EscapeSqlLiteral(tableName) + "' ";
        }

        // Rows sort by table name and then key position.
        commandText = commandText +" ORDER BY TABLE_NAME, KEY_SEQ;";

        cmd = SetupCommandObject(commandText);
        indexes = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Indexes);
        indexes.Columns[0].ColumnName = U2MetaDataColumnNames.TableCatalog;
        indexes.Columns["TABLE_OWNER"].ColumnName = U2MetaDataColumnNames.TableSchema;
        indexes.Columns["TABLE_NAME"].ColumnName = U2MetaDataColumnNames.TableName;
        //MAKE SURE THE ORDER OF ADDITION MATCHES THE ORDER OF DECLARATION!
        indexes.Columns.Add(new DataColumn("NON_UNIQUE", typeof(short)));
        indexes.Columns.Add(new DataColumn("INDEX_QUALIFIER", typeof(string)));
        indexes.Columns.Add(new DataColumn("TYPE", typeof(short)));
        indexes.Columns.Add(new DataColumn("ASC_OR_DESC", typeof(string)));
        indexes.Columns.Add(new DataColumn("CARDINALITY", typeof(int)));
        indexes.Columns.Add(new DataColumn("PAGES ", typeof(int)));
        indexes.Columns.Add(new DataColumn(" FILTER_CONDITION", typeof(string)));
        // Key position is presented as ORDINAL_POSITION in the index layout.
        indexes.Columns["KEY_SEQ"].ColumnName = "ORDINAL_POSITION";
        if (indexes.Columns.Contains("Column2"))
        {//U2DataBridge generates  TABLE_OWNER in place of null
          indexes.Columns["Column2"].ColumnName = "INDEX_NAME";
        }
      }
      else
      {
        // The same KEYS call as GetPrimaryKeysUci, with schema and table passed raw.
        cmd = SetupCommandObject("call *HS.OLEDBINFO('KEYS', ?, ?, '', '', '1', '', 0, 1)");

        cmd.Parameters.Add(new U2Parameter("schema", includedRestrictons[1]));
        cmd.Parameters.Add(new U2Parameter("table", includedRestrictons[2]));
        indexes = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Indexes);

        // The added columns start empty, since the KEYS result has no values for them.
        indexes.Columns.Add(new DataColumn("NON_UNIQUE", typeof(short)));
        indexes.Columns.Add(new DataColumn("INDEX_QUALIFIER", typeof(string)));
        indexes.Columns.Add(new DataColumn("TYPE", typeof(short)));
        indexes.Columns.Add(new DataColumn("ASC_OR_DESC", typeof(string)));
        indexes.Columns.Add(new DataColumn("CARDINALITY", typeof(int)));
        indexes.Columns.Add(new DataColumn("PAGES", typeof(int)));
        indexes.Columns.Add(new DataColumn("FILTER_CONDITION", typeof(string)));
        indexes.Columns["TABLE_CAT"].ColumnName = U2MetaDataColumnNames.TableCatalog;
        indexes.Columns["TABLE_SCHEM"].ColumnName = U2MetaDataColumnNames.TableSchema;
        indexes.Columns["KEY_SEQ"].ColumnName = "ORDINAL_POSITION";
        // The key name is presented as the index name.
        indexes.Columns["PK_NAME"].ColumnName = "INDEX_NAME";

      }
      pdFncExit(1304);
      return indexes;
    }

    /// <summary>
    /// Calls SYSIBM.SQLGETTYPEINFO for every type and adds provider and framework type columns from
    /// TypeMap; any restriction throws.
    /// </summary>
    DataTable GetDataTypes(string[] restrictionValues)
    {
      pdFncEntry(1057);
      if ((null != restrictionValues) &&
              (0 != (restrictionValues.Length)))
      {
        //restrictionValues may not be null, validate.
        this.HandleTooManyRestrictions(U2MetaDataCollectionNames.DataTypes);
      }

      // Two markers: the data type selector and the options string.
      U2Command cmd = SetupCommandObject("CALL SYSIBM.SQLGETTYPEINFO(?,?)");
      int datatype = 0;//return all data types.
      cmd.Parameters.Add(new U2Parameter("datatype", datatype));

      cmd.Parameters.Add(new U2Parameter("options", SchemaProcOptions));
      DataTable dataTypes = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.DataTypes);
      // These removals require both columns in the procedure's result.
      dataTypes.Columns.Remove("SQL_DATETIME_SUB");
      dataTypes.Columns.Remove("SQL_DATA_TYPE");
      // Renamed so the row loop can find the SQL code under SQL_TYPE.
      dataTypes.Columns["DATA_TYPE"].ColumnName = "SQL_TYPE";

      dataTypes.Columns["TYPE_NAME"].ColumnName = "SQL_TYPE_NAME";

      // Added after the fill, so each starts DBNull and stays so for rows TypeMap cannot map.
      dataTypes.Columns.Add(
          new DataColumn("PROVIDER_TYPE", typeof(int)));
      dataTypes.Columns.Add(
          new DataColumn("PROVIDER_TYPE_NAME", typeof(string)));
      dataTypes.Columns.Add(
          new DataColumn("FRAMEWORK_TYPE", typeof(string)));


      //Do this just in case the order changes sometime in future
      int indexProviderType = dataTypes.Columns.IndexOf("PROVIDER_TYPE");
      int indexProviderTypeName = dataTypes.Columns.IndexOf("PROVIDER_TYPE_NAME");
      int indexSqlType = dataTypes.Columns.IndexOf("SQL_TYPE");
      int indexU2Type = dataTypes.Columns.IndexOf("FRAMEWORK_TYPE");

      //You need to do two mappings here! You need the correct UVType for the sqltype,
      //You also need the correct c# type for the converter wizard here!
      foreach (DataRow row in dataTypes.Rows)
      {
        // FRAMEWORK_TYPE receives the FullName of the mapped CLR type; an ArgumentException from
        // an unmapped code is traced and leaves that row's three cells empty.
        short sqltype = (short)row[indexSqlType];
        try
        {
          TypeMap typemap = TypeMap.FromSqlType((SQL_TYPE)sqltype, _connection);
          row[indexProviderType] = (int)typemap._U2Type;
          row[indexProviderTypeName] = typemap._U2Type.ToString();
          row[indexU2Type] = typemap._type.FullName;
        }
        catch (ArgumentException e)
        {
          pdFncData1(1057, 77, PD_TYPE_STRING, 0, e.ToString());
        }
      }
      dataTypes.AcceptChanges();
      pdFncExit(1057);
      return dataTypes;
    }

    /// <summary>
    /// Restriction values are only traced; the result is a fixed list of twelve SQL types with
    /// codes 1 to 12 in order, each mapped to provider and CLR types below.
    /// </summary>
    DataTable GetDataTypesUci(string[] restrictionValues)
    {
      pdFncEntry1(1302, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      DataTable dataTypes = new DataTable("DataTypes");

      // Column types are fixed here, so later values stored by name have to convert to these
      // types.
      dataTypes.Columns.Add("SQL_TYPE_NAME", typeof(string));
      dataTypes.Columns.Add("SQL_TYPE", typeof(short));
      dataTypes.Columns.Add("PRECISION", typeof(int));
      dataTypes.Columns.Add("LITERAL_PREFIX", typeof(string));
      dataTypes.Columns.Add("LITERAL_SUFFIX", typeof(string));
      dataTypes.Columns.Add("CREATE_PARAMS", typeof(string));
      dataTypes.Columns.Add("CreateParameters", typeof(string));
      dataTypes.Columns.Add("NULLABLE", typeof(short));
      dataTypes.Columns.Add("CASE_SENSITIVE", typeof(short));
      dataTypes.Columns.Add("SEARCHABLE", typeof(short));
      dataTypes.Columns.Add("UNSIGNED_ATTRIBUTE", typeof(short));
      dataTypes.Columns.Add("MONEY", typeof(short));
      dataTypes.Columns.Add("AUTO_INCREMENT", typeof(short));
      dataTypes.Columns.Add("LOCAL_TYPE_NAME", typeof(string));
      dataTypes.Columns.Add("MINIMUM_SCALE", typeof(short));
      dataTypes.Columns.Add("MAXIMUM_SCALE", typeof(short));
      dataTypes.Columns.Add("NUM_PREC_RADIX", typeof(int));
      dataTypes.Columns.Add("INTERVAL_PRECISION", typeof(short));
      dataTypes.Columns.Add("IsFixedLength", typeof(bool));
      dataTypes.Columns.Add("ColumnSize", typeof(long));
      dataTypes.Columns.Add("IsLong", typeof(bool));
      dataTypes.Columns.Add("IsBestMatch", typeof(bool));

      //Add Character String Data Type
      DataRow newRow = dataTypes.NewRow();
      // Each row sets SQL_TYPE_NAME and LOCAL_TYPE_NAME to the same text, and PRECISION and
      // ColumnSize to the same number.
      newRow["SQL_TYPE_NAME"] = "CHAR";
      newRow["SQL_TYPE"] = 1; //CHAR
      newRow["PRECISION"] = 254;
      newRow["ColumnSize"] = 254;
      // Prefix and suffix are two double-quote characters each, as used for the character types
      // here and in VARCHAR.
      newRow["LITERAL_PREFIX"] = "\"\"";
      newRow["LITERAL_SUFFIX"] = "\"\"";
      newRow["CREATE_PARAMS"] = "SIZE";
      newRow["CreateParameters"] = "SIZE";
      newRow["NULLABLE"] = 1;
      newRow["CASE_SENSITIVE"] = 1;
      newRow["SEARCHABLE"] = 3;
      newRow["UNSIGNED_ATTRIBUTE"] = DBNull.Value;
      newRow["MONEY"] = 0;
      newRow["AUTO_INCREMENT"] = DBNull.Value;
      newRow["LOCAL_TYPE_NAME"] = "CHAR";
      newRow["MINIMUM_SCALE"] = DBNull.Value;
      newRow["MAXIMUM_SCALE"] = DBNull.Value;
      newRow["NUM_PREC_RADIX"] = DBNull.Value;
      newRow["INTERVAL_PRECISION"] = DBNull.Value;
      newRow["IsFixedLength"] = false;
      newRow["IsLong"] = false;
      newRow["IsBestMatch"] = true;
      dataTypes.Rows.Add(newRow);

      //Add Numeric Data Type
      newRow = dataTypes.NewRow();
      newRow["SQL_TYPE_NAME"] = "NUMERIC";
      newRow["SQL_TYPE"] = 2; //NUMERIC
      newRow["PRECISION"] = 38;
      newRow["ColumnSize"] = 38;
      newRow["LITERAL_PREFIX"] = DBNull.Value;
      newRow["LITERAL_SUFFIX"] = DBNull.Value;
      newRow["CREATE_PARAMS"] = "PRECISION,SCALE";
      newRow["CreateParameters"] = "PRECISION,SCALE";
      newRow["NULLABLE"] = 1;
      newRow["CASE_SENSITIVE"] = 0;
      newRow["SEARCHABLE"] = 2;
      newRow["UNSIGNED_ATTRIBUTE"] = 0;
      newRow["MONEY"] = 0;
      newRow["AUTO_INCREMENT"] = DBNull.Value;
      newRow["LOCAL_TYPE_NAME"] = "NUMERIC";
      newRow["MINIMUM_SCALE"] = 0;
      newRow["MAXIMUM_SCALE"] = 9;
      newRow["NUM_PREC_RADIX"] = 10;
      newRow["INTERVAL_PRECISION"] = DBNull.Value;
      newRow["IsFixedLength"] = true;
      newRow["IsLong"] = false;
      newRow["IsBestMatch"] = true;
      dataTypes.Rows.Add(newRow);

      //Add Decimal Data Type
      newRow = dataTypes.NewRow();
      newRow["SQL_TYPE_NAME"] = "DECIMAL";
      newRow["SQL_TYPE"] = 3; //DECIMAL
      newRow["PRECISION"] = 38;
      newRow["ColumnSize"] = 38;
      newRow["LITERAL_PREFIX"] = DBNull.Value;
      newRow["LITERAL_SUFFIX"] = DBNull.Value;
      newRow["CREATE_PARAMS"] = "PRECISION,SCALE";
      newRow["CreateParameters"] = "PRECISION,SCALE";
      newRow["NULLABLE"] = 1;
      newRow["CASE_SENSITIVE"] = 0;
      newRow["SEARCHABLE"] = 2;
      newRow["UNSIGNED_ATTRIBUTE"] = 0;
      newRow["MONEY"] = 0;
      newRow["AUTO_INCREMENT"] = DBNull.Value;
      newRow["LOCAL_TYPE_NAME"] = "DECIMAL";
      newRow["MINIMUM_SCALE"] = 0;
      newRow["MAXIMUM_SCALE"] = 9;
      newRow["NUM_PREC_RADIX"] = 10;
      newRow["INTERVAL_PRECISION"] = DBNull.Value;
      newRow["IsFixedLength"] = true;
      newRow["IsLong"] = false;
      newRow["IsBestMatch"] = true;
      dataTypes.Rows.Add(newRow);

      //Add Integer Data Type
      newRow = dataTypes.NewRow();
      newRow["SQL_TYPE_NAME"] = "INTEGER";
      newRow["SQL_TYPE"] = 4; //INTEGER
      newRow["PRECISION"] = 10;
      newRow["ColumnSize"] = 10;
      newRow["LITERAL_PREFIX"] = DBNull.Value;
      newRow["LITERAL_SUFFIX"] = DBNull.Value;
      newRow["CREATE_PARAMS"] = DBNull.Value;
      newRow["CreateParameters"] = DBNull.Value;
      newRow["NULLABLE"] = 1;
      newRow["CASE_SENSITIVE"] = 0;
      newRow["SEARCHABLE"] = 2;
      newRow["UNSIGNED_ATTRIBUTE"] = 0;
      newRow["MONEY"] = 0;
      newRow["AUTO_INCREMENT"] = DBNull.Value;
      newRow["LOCAL_TYPE_NAME"] = "INTEGER";
      newRow["MINIMUM_SCALE"] = 0;
      newRow["MAXIMUM_SCALE"] = 0;
      newRow["NUM_PREC_RADIX"] = 10;
      newRow["INTERVAL_PRECISION"] = DBNull.Value;
      newRow["IsFixedLength"] = true;
      newRow["IsLong"] = false;
      newRow["IsBestMatch"] = true;
      dataTypes.Rows.Add(newRow);

      //Add Small Integer Data Type
      newRow = dataTypes.NewRow();
      newRow["SQL_TYPE_NAME"] = "SMALLINT";
      newRow["SQL_TYPE"] = 5; //SMALLINT
      newRow["PRECISION"] = 5;
      newRow["ColumnSize"] = 5;
      newRow["LITERAL_PREFIX"] = DBNull.Value;
      newRow["LITERAL_SUFFIX"] = DBNull.Value;
      newRow["CREATE_PARAMS"] = DBNull.Value;
      newRow["CreateParameters"] = DBNull.Value;
      newRow["NULLABLE"] = 1;
      newRow["CASE_SENSITIVE"] = 0;
      newRow["SEARCHABLE"] = 2;
      newRow["UNSIGNED_ATTRIBUTE"] = 0;
      newRow["MONEY"] = 0;
      newRow["AUTO_INCREMENT"] = DBNull.Value;
      newRow["LOCAL_TYPE_NAME"] = "SMALLINT";
      newRow["MINIMUM_SCALE"] = 0;
      newRow["MAXIMUM_SCALE"] = 0;
      newRow["NUM_PREC_RADIX"] = 10;
      newRow["INTERVAL_PRECISION"] = DBNull.Value;
      newRow["IsFixedLength"] = true;
      newRow["IsLong"] = false;
      newRow["IsBestMatch"] = true;
      dataTypes.Rows.Add(newRow);

      //Add Floating Decimal Data Type
      newRow = dataTypes.NewRow();
      newRow["SQL_TYPE_NAME"] = "FLOAT";
      newRow["SQL_TYPE"] = 6; //FLOAT
      newRow["PRECISION"] = 15;
      newRow["ColumnSize"] = 15;
      newRow["LITERAL_PREFIX"] = DBNull.Value;
      newRow["LITERAL_SUFFIX"] = DBNull.Value;
      newRow["CREATE_PARAMS"] = "PRECISION";
      newRow["CreateParameters"] = "PRECISION";
      newRow["NULLABLE"] = 1;
      newRow["CASE_SENSITIVE"] = 0;
      newRow["SEARCHABLE"] = 2;
      newRow["UNSIGNED_ATTRIBUTE"] = 0;
      newRow["MONEY"] = 0;
      newRow["AUTO_INCREMENT"] = DBNull.Value;
      newRow["LOCAL_TYPE_NAME"] = "FLOAT";
      newRow["MINIMUM_SCALE"] = DBNull.Value;
      newRow["MAXIMUM_SCALE"] = DBNull.Value;
      newRow["NUM_PREC_RADIX"] = 10;
      newRow["INTERVAL_PRECISION"] = DBNull.Value;
      newRow["IsFixedLength"] = true;
      newRow["IsLong"] = false;
      newRow["IsBestMatch"] = true;
      dataTypes.Rows.Add(newRow);

      //Add Real Data Type
      newRow = dataTypes.NewRow();
      newRow["SQL_TYPE_NAME"] = "REAL";
      newRow["SQL_TYPE"] = 7; //REAL
      newRow["PRECISION"] = 7;
      newRow["ColumnSize"] = 7;
      newRow["LITERAL_PREFIX"] = DBNull.Value;
      newRow["LITERAL_SUFFIX"] = DBNull.Value;
      newRow["CREATE_PARAMS"] = DBNull.Value;
      newRow["CreateParameters"] = DBNull.Value;
      newRow["NULLABLE"] = 1;
      newRow["CASE_SENSITIVE"] = 0;
      newRow["SEARCHABLE"] = 2;
      newRow["UNSIGNED_ATTRIBUTE"] = 0;
      newRow["MONEY"] = 0;
      newRow["AUTO_INCREMENT"] = DBNull.Value;
      newRow["LOCAL_TYPE_NAME"] = "REAL";
      newRow["MINIMUM_SCALE"] = DBNull.Value;
      newRow["MAXIMUM_SCALE"] = DBNull.Value;
      newRow["NUM_PREC_RADIX"] = 2;
      newRow["INTERVAL_PRECISION"] = DBNull.Value;
      newRow["IsFixedLength"] = true;
      newRow["IsLong"] = false;
      newRow["IsBestMatch"] = true;
      dataTypes.Rows.Add(newRow);

      //Add Double Type
      newRow = dataTypes.NewRow();
      newRow["SQL_TYPE_NAME"] = "DOUBLE PRECISION";
      newRow["SQL_TYPE"] = 8; //DOUBLE
      newRow["PRECISION"] = 15;
      newRow["ColumnSize"] = 15;
      newRow["LITERAL_PREFIX"] = DBNull.Value;
      newRow["LITERAL_SUFFIX"] = DBNull.Value;
      newRow["CREATE_PARAMS"] = DBNull.Value;
      newRow["CreateParameters"] = DBNull.Value;
      newRow["NULLABLE"] = 1;
      newRow["CASE_SENSITIVE"] = 0;
      newRow["SEARCHABLE"] = 2;
      newRow["UNSIGNED_ATTRIBUTE"] = 0;
      newRow["MONEY"] = 0;
      newRow["AUTO_INCREMENT"] = DBNull.Value;
      newRow["LOCAL_TYPE_NAME"] = "DOUBLE PRECISION";
      newRow["MINIMUM_SCALE"] = DBNull.Value;
      newRow["MAXIMUM_SCALE"] = DBNull.Value;
      newRow["NUM_PREC_RADIX"] = 2;
      newRow["INTERVAL_PRECISION"] = DBNull.Value;
      newRow["IsFixedLength"] = true;
      newRow["IsLong"] = false;
      newRow["IsBestMatch"] = true;
      dataTypes.Rows.Add(newRow);

      //Add Date Type
      newRow = dataTypes.NewRow();
      newRow["SQL_TYPE_NAME"] = "DATE";
      newRow["SQL_TYPE"] = 9; //DATE
      newRow["PRECISION"] = 10;
      newRow["ColumnSize"] = 10;
      newRow["LITERAL_PREFIX"] = DBNull.Value;
      newRow["LITERAL_SUFFIX"] = DBNull.Value;
      newRow["CREATE_PARAMS"] = DBNull.Value;
      newRow["CreateParameters"] = DBNull.Value;
      newRow["NULLABLE"] = 1;
      newRow["CASE_SENSITIVE"] = 0;
      newRow["SEARCHABLE"] = 2;
      newRow["UNSIGNED_ATTRIBUTE"] = 0;
      newRow["MONEY"] = 0;
      newRow["AUTO_INCREMENT"] = DBNull.Value;
      newRow["LOCAL_TYPE_NAME"] = "DATE";
      newRow["MINIMUM_SCALE"] = DBNull.Value;
      newRow["MAXIMUM_SCALE"] = DBNull.Value;
      newRow["NUM_PREC_RADIX"] = DBNull.Value;
      newRow["INTERVAL_PRECISION"] = DBNull.Value;
      newRow["IsFixedLength"] = true;
      newRow["IsLong"] = false;
      newRow["IsBestMatch"] = true;
      dataTypes.Rows.Add(newRow);

      //Add Time Type
      newRow = dataTypes.NewRow();
      newRow["SQL_TYPE_NAME"] = "TIME";
      newRow["SQL_TYPE"] = 10; //TIME
      newRow["PRECISION"] = 8;
      newRow["ColumnSize"] = 8;
      newRow["LITERAL_PREFIX"] = DBNull.Value;
      newRow["LITERAL_SUFFIX"] = DBNull.Value;
      newRow["CREATE_PARAMS"] = DBNull.Value;
      newRow["CreateParameters"] = DBNull.Value;
      newRow["NULLABLE"] = 1;
      newRow["CASE_SENSITIVE"] = 0;
      newRow["SEARCHABLE"] = 2;
      newRow["UNSIGNED_ATTRIBUTE"] = 0;
      newRow["MONEY"] = 0;
      newRow["AUTO_INCREMENT"] = DBNull.Value;
      newRow["LOCAL_TYPE_NAME"] = "TIME";
      newRow["MINIMUM_SCALE"] = DBNull.Value;
      newRow["MAXIMUM_SCALE"] = DBNull.Value;
      newRow["NUM_PREC_RADIX"] = DBNull.Value;
      newRow["INTERVAL_PRECISION"] = DBNull.Value;
      newRow["IsFixedLength"] = true;
      newRow["IsLong"] = false;
      newRow["IsBestMatch"] = true;
      dataTypes.Rows.Add(newRow);

      //Add Timestamp Type
      newRow = dataTypes.NewRow();
      newRow["SQL_TYPE_NAME"] = "TIMESTAMP";
      newRow["SQL_TYPE"] = 11; //TIMESTAMP
      newRow["PRECISION"] = 26;
      newRow["ColumnSize"] = 26;
      newRow["LITERAL_PREFIX"] = DBNull.Value;
      newRow["LITERAL_SUFFIX"] = DBNull.Value;
      newRow["CREATE_PARAMS"] = DBNull.Value;
      newRow["CreateParameters"] = DBNull.Value;
      newRow["NULLABLE"] = 1;
      newRow["CASE_SENSITIVE"] = 0;
      newRow["SEARCHABLE"] = 2;
      newRow["UNSIGNED_ATTRIBUTE"] = DBNull.Value;
      newRow["MONEY"] = 0;
      newRow["AUTO_INCREMENT"] = DBNull.Value;
      newRow["LOCAL_TYPE_NAME"] = "TIMESTAMP";
      newRow["MINIMUM_SCALE"] = DBNull.Value;
      newRow["MAXIMUM_SCALE"] = DBNull.Value;
      newRow["NUM_PREC_RADIX"] = DBNull.Value;
      newRow["INTERVAL_PRECISION"] = DBNull.Value;
      newRow["IsFixedLength"] = true;
      newRow["IsLong"] = false;
      newRow["IsBestMatch"] = true;
      dataTypes.Rows.Add(newRow);

      //Add VarChar Data Type
      newRow = dataTypes.NewRow();
      newRow["SQL_TYPE_NAME"] = "VARCHAR";
      newRow["SQL_TYPE"] = 12; //VARCHAR
      newRow["PRECISION"] = 65535;
      newRow["ColumnSize"] = 65535;
      newRow["LITERAL_PREFIX"] = "\"\"";
      newRow["LITERAL_SUFFIX"] = "\"\"";
      newRow["CREATE_PARAMS"] = "SIZE";
      newRow["CreateParameters"] = "SIZE";
      newRow["NULLABLE"] = 1;
      newRow["CASE_SENSITIVE"] = 1;
      newRow["SEARCHABLE"] = 3;
      newRow["UNSIGNED_ATTRIBUTE"] = DBNull.Value;
      newRow["MONEY"] = 0;
      newRow["AUTO_INCREMENT"] = DBNull.Value;
      newRow["LOCAL_TYPE_NAME"] = "VARCHAR";
      newRow["MINIMUM_SCALE"] = DBNull.Value;
      newRow["MAXIMUM_SCALE"] = DBNull.Value;
      newRow["NUM_PREC_RADIX"] = DBNull.Value;
      newRow["INTERVAL_PRECISION"] = DBNull.Value;
      newRow["IsFixedLength"] = false;
      newRow["IsLong"] = false;
      newRow["IsBestMatch"] = true;
      dataTypes.Rows.Add(newRow);

      // Added after all twelve rows exist, so each starts DBNull until the loop fills it.
      dataTypes.Columns.Add("PROVIDER_TYPE", typeof(int));
      dataTypes.Columns.Add("PROVIDER_TYPE_NAME", typeof(string));
      dataTypes.Columns.Add("ProviderDbType", typeof(int));
      dataTypes.Columns.Add("DataType", typeof(string));
      dataTypes.Columns.Add("TypeName", typeof(string));
      dataTypes.Columns.Add("FRAMEWORK_TYPE", typeof(string));
      dataTypes.Columns.Add("NativeDataType", typeof(string));

      //Do this just in case the order changes sometime in future
      int indexProviderType = dataTypes.Columns.IndexOf("PROVIDER_TYPE");
      int indexProviderTypeName = dataTypes.Columns.IndexOf("PROVIDER_TYPE_NAME");
      int IndexProviderTypeInt = dataTypes.Columns.IndexOf("ProviderDbType");
      int indexType = dataTypes.Columns.IndexOf("DataType");
      int indexU2TypeName = dataTypes.Columns.IndexOf("TypeName");
      int indexSqlType = dataTypes.Columns.IndexOf("SQL_TYPE");
      int indexU2Type = dataTypes.Columns.IndexOf("FRAMEWORK_TYPE");
      int indexNativeDataType = dataTypes.Columns.IndexOf("NativeDataType" );

      //You need to do two mappings here! You need the correct UVType for the sqltype,
      //You also need the correct c# type for the converter wizard here!
      foreach (DataRow row in dataTypes.Rows)
      {
        // SQL_TYPE is typed short, so the unboxing cast matches how the rows were stored.
        short sqltype = (short)row[indexSqlType];
        try
        {
          TypeMap typemap = TypeMap.FromSqlType((SQL_TYPE)sqltype, _connection);
          row[indexProviderType] = (int)typemap._U2Type;
          row[indexProviderTypeName] = typemap._U2Type.ToString();
          // ProviderDbType repeats PROVIDER_TYPE, DataType repeats FRAMEWORK_TYPE, and TypeName
          // and NativeDataType repeat PROVIDER_TYPE_NAME, so several column names carry the same
          // values.
          row[IndexProviderTypeInt] = (int)typemap._U2Type;
          row[indexType] = typemap._type.FullName;
          row[indexU2TypeName] = typemap._U2Type.ToString();
          row[indexU2Type] = typemap._type.FullName;
          row[indexNativeDataType] = typemap._U2Type.ToString();
        }
        catch (ArgumentException e)
        {
          pdFncData1(1302, 77, PD_TYPE_STRING, 0, e.ToString());
        }
      }
      dataTypes.AcceptChanges();
      pdFncExit(1302);
      return dataTypes;
    }

    /// <summary>
    /// Calls SYSIBM.SQLPROCEDURES and adds a readable type name for each procedure row.
    /// </summary>
    DataTable GetProcedures(string[] restrictionValues)
    {
      pdFncEntry1(1058, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      U2Command cmd = SetupCommandObject(
              "CALL SYSIBM.SQLPROCEDURES(?,?,?,?)");
      //Note on CLI procedures, numbers can be empty strings or null (missing)
      //string strings must at least be empty strings ("")
      //missing values get the default  value being null, "" or "%"
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.Procedures, restrictionValues);

      //CatalogName
      cmd.Parameters.Add(
              new U2Parameter("catalog",
                              HandleCatalogRestriction(includedRestrictons[0])));
      //SchemaName
      cmd.Parameters.Add(new U2Parameter("schema",
              HandleSchemaRestriction(includedRestrictons[1], true)));
      //procname
      cmd.Parameters.Add(new U2Parameter("procname",
              HandleDefaultValue(includedRestrictons[2], true)));
      //now build up the Proc command

      cmd.Parameters.Add(new U2Parameter("options", SchemaProcOptions));
      // Catalog and schema columns are renamed to the ..._CATALOG and ..._SCHEMA forms used by the
      // other collections.
      DataTable tables = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Procedures);
      tables.Columns["PROCEDURE_CAT"].ColumnName = "PROCEDURE_CATALOG";
      tables.Columns["PROCEDURE_SCHEM"].ColumnName = "PROCEDURE_SCHEMA";
      tables.Columns.Add(new DataColumn(
                              "PROCEDURE_TYPE_NAME",
                              typeof(string)));
      //ProcedureType;
      int indexProcedureTypeName = tables.Columns.IndexOf(
              "PROCEDURE_TYPE_NAME");
      int indexProcedureType = tables.Columns.IndexOf(
              "PROCEDURE_TYPE");
      foreach (DataRow row in tables.Rows)
      {
        if (null != row[indexProcedureType])
        {
          // Code 1 becomes SQL_PT_PROCEDURE, 2 becomes SQL_PT_FUNCTION and any other short becomes
          // SQL_PT_UNKNOWN; the cast needs a short value in the cell.
          switch ((short)(row[indexProcedureType]))
          {
            case 1:
              //SQL_PT_PROCEDURE
              row[indexProcedureTypeName] = "SQL_PT_PROCEDURE";
              break;
            case 2:
              //SQL_PT_FUNCTION
              row[indexProcedureTypeName] = "SQL_PT_FUNCTION";
              break;
            default:
              //SQL_PT_UNKNOWN
              row[indexProcedureTypeName] = "SQL_PT_UNKNOWN";
              break;
          }
        }
      }
      // Removed only when present, so results without the column are unaffected.
      if (-1 != tables.Columns.IndexOf("NUM_INOUT_PARAMS"))
      {
        tables.Columns.Remove("NUM_INOUT_PARAMS");
      }
      tables.AcceptChanges();
      pdFncExit(1058);
      return tables;
    }

    /// <summary>
    /// UniData returns an empty three-column table; other servers read names and owners from the
    /// &amp;MAP&amp; listing and label every row SQL_PT_PROCEDURE.
    /// </summary>
    DataTable GetProceduresUci(string[] restrictionValues)
    {
      pdFncEntry1(1307, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.Procedures, restrictionValues);

      U2Command cmd = null;
      DataTable tables = null;

      if (_connection.ServerType == "UNIDATA")
      {
        tables = new DataTable(U2MetaDataCollectionNames.Procedures);
        tables.Columns.Add(new DataColumn("PROCEDURE_NAME", typeof(string)));
        tables.Columns.Add(new DataColumn("PROCEDURE_SCHEMA", typeof(string)));
        tables.Columns.Add(new DataColumn(
                                "PROCEDURE_TYPE_NAME",
                                typeof(string)));
      }
      else
      {
        // No filter is applied, so all entries of the listing are returned whatever the
        // restrictions say.
        cmd = SetupCommandObject("SELECT NAME AS PROCEDURE_NAME,WHO AS PROCEDURE_SCHEMA FROM &MAP&");

        tables = GetDataTableForCommand(ref cmd, U2MetaDataCollectionNames.Procedures);
        tables.Columns.Add(new DataColumn(
                                "PROCEDURE_TYPE_NAME",
                                typeof(string)));
        foreach (DataRow row in tables.Rows)
        {
          row["PROCEDURE_TYPE_NAME"] = "SQL_PT_PROCEDURE";
        }
      }

      tables.AcceptChanges();
      pdFncExit(1307);
      return tables;
    }

    /// <summary>
    /// Calls SYSIBM.SQLPROCEDURECOLS, then maps SQL and column type codes to provider, framework
    /// and readable names.
    /// </summary>
    DataTable GetProcedureParameters(string[] restrictionValues)
    {
      pdFncEntry1(1059, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      U2Command cmd = SetupCommandObject(
              "CALL SYSIBM.SQLPROCEDURECOLS(?,?,?,?,?)");
      //Note on CLI procedures, numbers can be empty strings or null (missing)
      //string strings must at least be empty strings ("")
      //missing values get the default  value being null, "" or "%"
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.ProcedureParameters,
              restrictionValues);

      //CatalogName
      cmd.Parameters.Add(
              new U2Parameter("catalog",
                              HandleCatalogRestriction(includedRestrictons[0])));
      //SchemaName
      cmd.Parameters.Add(new U2Parameter("schema",
              HandleSchemaRestriction(includedRestrictons[1], true)));
      //procname
      cmd.Parameters.Add(new U2Parameter("procname",
              HandleDefaultValue(includedRestrictons[2], true)));
      //column name;
      cmd.Parameters.Add(new U2Parameter("parm_name",
              HandleDefaultValue(includedRestrictons[3],
              true)));
      //now build up the Proc command

      cmd.Parameters.Add(new U2Parameter("options", SchemaProcOptions));
      DataTable parameters;
      // Uses the procedure-column fill, which types DATA_TYPE, DECIMAL_DIGITS, NUM_PREC_RADIX and
      // SQL_DATETIME_SUB as Int16, so the short casts in the loop read matching values.
      parameters = GetDataTableForProcedureColumns(ref cmd,
              U2MetaDataCollectionNames.ProcedureParameters);

      //Fixup Columns
      parameters.Columns.Remove("SQL_DATETIME_SUB");//This conflicts with the OleDb MetaData specification.
      // These removals require each column to be present in the result.
      parameters.Columns.Remove("BUFFER_LENGTH");
      parameters.Columns.Remove("SQL_DATA_TYPE");
      // Renamed so indexSqlType finds the code under SQL_TYPE.
      parameters.Columns["DATA_TYPE"].ColumnName = "SQL_TYPE";

      parameters.Columns["TYPE_NAME"].ColumnName = "SQL_TYPE_NAME";
      parameters.Columns["PROCEDURE_CAT"].ColumnName = "PROCEDURE_CATALOG";
      parameters.Columns["PROCEDURE_SCHEM"].ColumnName = "PROCEDURE_SCHEMA";

      parameters.Columns.Add(
          new DataColumn("PROVIDER_TYPE", typeof(int)));
      parameters.Columns.Add(
          new DataColumn("PROVIDER_TYPE_NAME", typeof(string)));
      parameters.Columns.Add(
          new DataColumn("FRAMEWORK_TYPE", typeof(string)));
      parameters.Columns.Add(
          new DataColumn("COLUMN_TYPE_NAME", typeof(string)));

      //Do this just in case the order changes sometime in future
      int indexProviderType = parameters.Columns.IndexOf("PROVIDER_TYPE");
      int indexProviderTypeName = parameters.Columns.IndexOf("PROVIDER_TYPE_NAME");
      int indexU2Type = parameters.Columns.IndexOf("FRAMEWORK_TYPE");
      int indexColumnType = parameters.Columns.IndexOf("COLUMN_TYPE");
      int indexColumnTypeName = parameters.Columns.IndexOf("COLUMN_TYPE_NAME");

      int indexSqlType = parameters.Columns.IndexOf("SQL_TYPE");
      foreach (DataRow row in parameters.Rows)
      {
        // Mapping failures are traced and leave the provider cells empty, but the column type
        // switch below still runs for the row.
        short sqltype = (short)row[indexSqlType];
        try
        {
          TypeMap typemap =
                  TypeMap.FromSqlType((SQL_TYPE)sqltype, _connection);
          row[indexProviderType] = (int)typemap._U2Type;
          row[indexProviderTypeName] = typemap._U2Type.ToString();
          row[indexU2Type] = typemap._type.FullName;
        }
        catch (ArgumentException e)
        {
          pdFncData1(1059, 77, PD_TYPE_STRING, 0, e.ToString());
        }
        // 1 to 5 map to input, input/output, result column, output and return value; any other
        // code gets SQL_PARAM_TYPE_UNKNOWN.
        switch ((short)row[indexColumnType])
        {
          case 1:
            row[indexColumnTypeName] = "SQL_PARAM_INPUT";
            break;
          case 2:
            row[indexColumnTypeName] = "SQL_PARAM_INPUT_OUTPUT";
            break;
          case 3:
            row[indexColumnTypeName] = "SQL_RESULT_COL";
            break;
          case 4:
            row[indexColumnTypeName] = "SQL_PARAM_OUTPUT";
            break;
          case 5:
            row[indexColumnTypeName] = "SQL_RETURN_VALUE";
            break;
          default:
            row[indexColumnTypeName] = "SQL_PARAM_TYPE_UNKNOWN";
            break;
        }
      }
      parameters.AcceptChanges();
      pdFncExit(1059);
      return parameters;
    }

    /// <summary>
    /// UniData returns an empty twenty-column layout; other servers look up one &amp;MAP&amp; entry
    /// and invent one VARCHAR argument row per counted parameter.
    /// </summary>
    DataTable GetProcedureParametersUci(string[] restrictionValues)
    {
      pdFncEntry1(1306, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));
      string[] includedRestrictons = ValidateRestrictions(
              U2MetaDataCollectionNames.ProcedureParameters,
              restrictionValues);

      //SchemaName
      string schemaName = includedRestrictons[1];
      //procname
      string procName = includedRestrictons[2];
      U2Command cmd = null;
      DataTable parameters = null;

      if (_connection.ServerType == "UNIDATA")
      {
        // The same column set the non-UniData branch builds, but with no rows.
        parameters = new DataTable(U2MetaDataCollectionNames.ProcedureParameters);
        parameters.Columns.Add(new DataColumn("PROCEDURE_CATALOG", typeof(string)));
        parameters.Columns.Add(new DataColumn("PROCEDURE_SCHEMA", typeof(string)));
        parameters.Columns.Add(new DataColumn("PROCEDURE_NAME", typeof(string)));
        parameters.Columns.Add(new DataColumn("COLUMN_NAME", typeof(string)));
        parameters.Columns.Add(new DataColumn("COLUMN_TYPE", typeof(short)));//SMALLINT
        parameters.Columns.Add(new DataColumn("SQL_TYPE", typeof(short)));//SMALLINT
        parameters.Columns.Add(new DataColumn("SQL_TYPE_NAME", typeof(string)));
        parameters.Columns.Add(new DataColumn("COLUMN_SIZE", typeof(int)));//INT
        parameters.Columns.Add(new DataColumn("DECIMAL_DIGITS", typeof(short)));//SMALLINT
        parameters.Columns.Add(new DataColumn("NUM_PREC_RADIX", typeof(short)));//SMALLINT
        parameters.Columns.Add(new DataColumn("NULLABLE", typeof(short)));//SMALLINT
        parameters.Columns.Add(new DataColumn("REMARKS", typeof(string)));
        parameters.Columns.Add(new DataColumn("COLUMN_DEF", typeof(string)));
        parameters.Columns.Add(new DataColumn("CHAR_OCTET_LENGTH", typeof(int)));//INT
        parameters.Columns.Add(new DataColumn("ORDINAL_POSITION", typeof(int)));//INT
        parameters.Columns.Add(new DataColumn("IS_NULLABLE", typeof(string)));

        parameters.Columns.Add(
          new DataColumn("PROVIDER_TYPE", typeof(int)));
        parameters.Columns.Add(
          new DataColumn("PROVIDER_TYPE_NAME", typeof(string)));
        parameters.Columns.Add(
          new DataColumn("FRAMEWORK_TYPE", typeof(string)));
        parameters.Columns.Add(
          new DataColumn("COLUMN_TYPE_NAME", typeof(string)));
      }
      else
      {
        // Filters on the exact owner and name, each escaped and single-quoted; a pattern character
        // such as % is compared literally with =.
        string commandText = "SELECT NAME AS PROCNAME,WHO AS PROCSCHEMA,VAR,ARGS AS PARM_COUNT,CONSTANTS FROM &MAP&";
          string where = " where WHO = '" +
                  EscapeSqlLiteral(schemaName) + "' and NAME = '" + EscapeSqlLiteral(procName) + "'";
          
          string execString = commandText + where;
        cmd = SetupCommandObject(execString);
        // The procedure-column fill is used here, but these select-list names fall outside its
        // forced types, so each keeps its reader type.
        parameters = GetDataTableForProcedureColumns(ref cmd, U2MetaDataCollectionNames.ProcedureParameters);
        string funcSchema = string.Empty;
        string funcName = string.Empty;
        int argCount = 0;
        // Only the first row is read; with no match argCount stays 0 and the rebuilt table ends up
        // with no rows.
        if (parameters.Rows.Count > 0)
        {
          funcSchema = (string)parameters.Rows[0]["PROCSCHEMA"];
          funcName = (string)parameters.Rows[0]["PROCNAME"];
          argCount = (int)parameters.Rows[0]["PARM_COUNT"];
        }
        // Rows are cleared before columns so the same DataTable and its name are reused with the
        // new layout.
        parameters.Rows.Clear();
        parameters.Columns.Clear();

        parameters.Columns.Add(new DataColumn("PROCEDURE_CATALOG", typeof(string)));
        parameters.Columns.Add(new DataColumn("PROCEDURE_SCHEMA", typeof(string)));
        parameters.Columns.Add(new DataColumn("PROCEDURE_NAME", typeof(string)));
        parameters.Columns.Add(new DataColumn("COLUMN_NAME", typeof(string)));
        parameters.Columns.Add(new DataColumn("COLUMN_TYPE", typeof(short)));//SMALLINT
        parameters.Columns.Add(new DataColumn("SQL_TYPE", typeof(short)));//SMALLINT
        parameters.Columns.Add(new DataColumn("SQL_TYPE_NAME", typeof(string)));
        parameters.Columns.Add(new DataColumn("COLUMN_SIZE", typeof(int)));//INT
        parameters.Columns.Add(new DataColumn("DECIMAL_DIGITS", typeof(short)));//SMALLINT
        parameters.Columns.Add(new DataColumn("NUM_PREC_RADIX", typeof(short)));//SMALLINT
        parameters.Columns.Add(new DataColumn("NULLABLE", typeof(short)));//SMALLINT
        parameters.Columns.Add(new DataColumn("REMARKS", typeof(string)));
        parameters.Columns.Add(new DataColumn("COLUMN_DEF", typeof(string)));
        parameters.Columns.Add(new DataColumn("CHAR_OCTET_LENGTH", typeof(int)));//INT
        parameters.Columns.Add(new DataColumn("ORDINAL_POSITION", typeof(int)));//INT
        parameters.Columns.Add(new DataColumn("IS_NULLABLE", typeof(string)));
        // With a count of 3 this adds Arg1, Arg2 and Arg3 at ordinal positions 1 to 3, each
        // VARCHAR of size 254.
        for (int i = 0; i < argCount; i++)
        {
          DataRow row = parameters.NewRow();
          row["PROCEDURE_CATALOG"] = string.Empty;
          row["PROCEDURE_SCHEMA"] = funcSchema;
          row["PROCEDURE_NAME"] = funcName;
          row["COLUMN_NAME"] = "Arg" + (i + 1).ToString();
          // Every invented argument is marked input/output, so the switch below names it
          // SQL_PARAM_INPUT_OUTPUT.
          row["COLUMN_TYPE"] = 2;//input/output value
          row["SQL_TYPE"] = 12;//VARCHAR
          row["SQL_TYPE_NAME"] = "VARCHAR";
          row["COLUMN_SIZE"] = 254;
          row["DECIMAL_DIGITS"] = DBNull.Value;
          row["NUM_PREC_RADIX"] = DBNull.Value;
          row["NULLABLE"] = 1;
          row["REMARKS"] = DBNull.Value;
          row["COLUMN_DEF"] = DBNull.Value;
          row["CHAR_OCTET_LENGTH"] = 254;
          row["ORDINAL_POSITION"] = i + 1;
          row["IS_NULLABLE"] = "YES";
          parameters.Rows.Add(row);
        }
        
        //Do this just in case the order changes sometime in future
        parameters.Columns.Add(
          new DataColumn("PROVIDER_TYPE", typeof(int)));
        parameters.Columns.Add(
          new DataColumn("PROVIDER_TYPE_NAME", typeof(string)));
        parameters.Columns.Add(
          new DataColumn("FRAMEWORK_TYPE", typeof(string)));
        parameters.Columns.Add(
          new DataColumn("COLUMN_TYPE_NAME", typeof(string)));
        int indexProviderType = parameters.Columns.IndexOf("PROVIDER_TYPE");
        int indexProviderTypeName = parameters.Columns.IndexOf("PROVIDER_TYPE_NAME");
        int indexU2Type = parameters.Columns.IndexOf("FRAMEWORK_TYPE");
        int indexColumnType = parameters.Columns.IndexOf("COLUMN_TYPE");
        int indexColumnTypeName = parameters.Columns.IndexOf("COLUMN_TYPE_NAME");
        int indexSqlType = parameters.Columns.IndexOf("SQL_TYPE");
        // Each row's SQL type is 12, so TypeMap runs the same mapping for all of them.
        foreach (DataRow row in parameters.Rows)
        {
          short sqltype = (short)row[indexSqlType];
          try
          {
            TypeMap typemap = TypeMap.FromSqlType((SQL_TYPE)sqltype, _connection);
            row[indexProviderType] = (int)typemap._U2Type;
            row[indexProviderTypeName] = typemap._U2Type.ToString();
            row[indexU2Type] = typemap._type.FullName;
          }
          catch (ArgumentException e)
          {
            pdFncData1(1306, 77, PD_TYPE_STRING, 0, e.ToString());
          }
          switch ((short)row[indexColumnType])
          {
            case 1:
              row[indexColumnTypeName] = "SQL_PARAM_INPUT";
              break;
            case 2:
              row[indexColumnTypeName] = "SQL_PARAM_INPUT_OUTPUT";
              break;
            case 3:
              row[indexColumnTypeName] = "SQL_RESULT_COL";
              break;
            case 4:
              row[indexColumnTypeName] = "SQL_PARAM_OUTPUT";
              break;
            case 5:
              row[indexColumnTypeName] = "SQL_RETURN_VALUE";
              break;
            default:
              row[indexColumnTypeName] = "SQL_PARAM_TYPE_UNKNOWN";
              break;
          }
        }
  }
      parameters.AcceptChanges();
      pdFncExit(1306);
      return parameters;
    }

    /// <summary>
    /// Runs the prepared command for one result set and copies it into a table named tableName; the
    /// fill closes the reader.
    /// </summary>
    DataTable GetDataTableForCommand(ref U2Command cmd, string tableName)
    {
      pdFncEntry1(1060, PD_TYPE_STRING, 0, tableName);
      DataTable t = new DataTable(tableName);
      // SingleResult limits the read to the first result set.
      U2DataReader reader = cmd.ExecuteReaderObject(CommandBehavior.SingleResult, "ExecuteReader",false);
      FillDataTableFromDataReader(ref t, reader);
      pdFncExit(1060);
      return t;
    }

    /// <summary>
    /// Same as GetDataTableForCommand but with the fill that forces some column types for procedure
    /// results.
    /// </summary>
    DataTable GetDataTableForProcedureColumns(ref U2Command cmd, string tableName)
    {
      pdFncEntry1(1180, PD_TYPE_STRING, 0, tableName);
      DataTable table = new DataTable(tableName);
      U2DataReader reader =
              cmd.ExecuteReaderObject(CommandBehavior.SingleResult, "ExecuteReader",false);
      this.FillDataTableFromDataReaderForProcedureColumns(ref table, reader);
      pdFncExit(1180);
      return table;
    }

    /// <summary>
    /// Builds columns from the reader's schema table, forcing Int16 for four names and Int32 for
    /// ORDINAL_POSITION, then copies every row by position; returns the row count minus one.
    /// </summary>
    int FillDataTableFromDataReaderForProcedureColumns(ref DataTable table, U2DataReader reader)
    {
      pdFncEntry(1181);
      int counter = -1;
      try
      {
        DataColumnCollection columns = table.Columns;

        foreach (DataRow rowenty in reader.GetSchemaTable().Rows)
        {
          // Names are upper-cased and written back into the schema table before the switch, so the
          // cases only need upper-case text.
          rowenty["ColumnName"] = ((string)rowenty["ColumnName"]).ToUpper();
          switch ((string)rowenty["ColumnName"])
          {
            case "DATA_TYPE":
            case "DECIMAL_DIGITS":
            case "NUM_PREC_RADIX":
            case "SQL_DATETIME_SUB":
              // These forced types let callers unbox the values as short whatever type the reader
              // reports for them.
              columns.Add(
                      new DataColumn((string)rowenty["ColumnName"],
                                      typeof(System.Int16)));
              break;
            case "ORDINAL_POSITION":
              columns.Add(
                      new DataColumn((string)rowenty["ColumnName"],
                                      typeof(System.Int32)));
              break;
            default:
              columns.Add(
                      new DataColumn((string)rowenty["ColumnName"],
                                      rowenty["DataType"] as Type));
              break;
          }
        }

        pdFncData2(1181, 10, PD_TYPE_SINT, 0, columns.Count,
                PD_TYPE_SINT, 0, reader.FieldCount);
        // A count mismatch is only traced; filling continues and copies reader.FieldCount values
        // into each row.
        if (columns.Count != reader.FieldCount)
        {
          ADP.TraceException(new Exception("The number of columns specified by schemaTable is different from reader.FieldCount"));
        }
        //Fill Datatable with reader entries - real quick
        while (reader.Read())
        {
          // Cells are filled by ordinal, so column i of the table receives field i of the reader.
          DataRow data = table.NewRow();
          for (int i = 0; i < reader.FieldCount; i++)
          {
            data[i] = reader.GetValue(i);
          }
          table.Rows.Add(data);
          data.AcceptChanges();
          // Counter starts at -1, so three rows return 2 and no rows return -1; the callers here
          // ignore the value.
          counter++;
        }
        table.AcceptChanges();
      }
      finally
      {
        // The reader is closed even when building columns or reading rows throws.
        reader.Close();
      }
      pdFncExit(1181);
      return counter;
    }//end of reader to table

    /// <summary>
    /// Creates one column per schema-table row, typed from its DataType and named in upper case,
    /// then copies every reader row by position; returns rows minus one, traced on exit.
    /// </summary>
    int FillDataTableFromDataReader(ref DataTable table, U2DataReader reader)
    {
      pdFncEntry(1061);
      int counter = -1;
      try
      {
        DataColumnCollection columns = table.Columns;

        foreach (DataRow rowenty in reader.GetSchemaTable().Rows)
        {
          // Upper-casing here is why callers look up names such as TABLE_CAT in upper case.
          rowenty["ColumnName"] = ((string)rowenty["ColumnName"]).ToUpper();

          columns.Add(
                  new DataColumn((string)rowenty["ColumnName"],
                                  rowenty["DataType"] as Type));
        }

        pdFncData2(1061, 10, PD_TYPE_SINT, 0, columns.Count,
                PD_TYPE_SINT, 0, reader.FieldCount);
        if (columns.Count != reader.FieldCount)
        {
          ADP.TraceException(new Exception("The number of columns specified by schemaTable is different from reader.FieldCount"));
        }
        //Fill Datatable with reader entries - real quick
        while (reader.Read())
        {
          DataRow data = table.NewRow();
          for (int i = 0; i < reader.FieldCount; i++)
          {
            data[i] = reader.GetValue(i);
          }
          table.Rows.Add(data);
          data.AcceptChanges();
          // Each copied row is accepted at once, and the final AcceptChanges leaves the table with
          // no pending changes.
          counter++;
        }
        table.AcceptChanges();
      }
      finally
      {
        reader.Close();
      }
      pdFncExit1(1061, 0, PD_TYPE_SINT, 0, counter);
      return counter;
    }//end of reader to table

    /// <summary>
    /// Prepares and returns the shared command: parameters cleared, text command type, the given
    /// SQL; callers add parameters afterwards in marker order.
    /// </summary>
    U2Command SetupCommandObject(string callSql)
    {
      pdFncEntry1(1062, PD_TYPE_STRING, 0, callSql);
      pdFncData1(1062, 10, PD_TYPE_PTR, 0, _cmd);
      // The connection state check runs before the command is touched, on every query.
      _connection.CheckState("SetupCommandObject");
      if (null == _cmd)
      {
        ADP.TraceException(new Exception("_cmd is null"));
      }
      // Clearing is needed because the same command carried the previous query's parameters.
      _cmd.Parameters.Clear();
      _cmd.CommandType = CommandType.Text;
      _cmd.CommandText = callSql;
      pdFncExit(1062);
      return _cmd;
    }

    /// <summary>
    /// Always throws the too-many-restrictions exception for collectionName; the finally block
    /// writes the exit trace on the way out.
    /// </summary>
    void HandleTooManyRestrictions(string collectionName)
    {
      pdFncEntry1(1063, PD_TYPE_STRING, 0, collectionName);
      try
      {
        throw ADP.U2MetaDataFactory_TooManyRestrictions(collectionName);
      }
      finally
      {
        pdFncExit(1063);
      }
    }

    /// <summary>
    /// Converts a catalog restriction for the catalog procedures: null stays null, a value equal to
    /// the connection's database (except on DB2_400) becomes null, a value starting with a double
    /// quote is kept, and anything else is upper-cased.
    /// </summary>
    string HandleCatalogRestriction(string catalogPattern)
    {
      pdFncEntry1(1064, PD_TYPE_STRING, 0, catalogPattern);
      string CLIcatalog = null;//this value must be set as default
      if (null != catalogPattern)
      {
        //Does Not support catalog patterns
        //catalog semantics: use the default connection catalog
        //if no catalog name is provided
        if (catalogPattern == _connection.Database && _connection.eServerType != U2ServerTypes.DB2_400)
        {
          // Null makes the procedure use the connection's own catalog.
          CLIcatalog = null;
        }
        else if (catalogPattern.StartsWith("\""))
        {//assume it has been quoted
          // Kept with its quotes exactly as given, case included.
          CLIcatalog = catalogPattern;
        }
        else
        {
          // For example sales becomes SALES.
          CLIcatalog = catalogPattern.ToUpper();
        }
      }
      pdFncExit1(1064, 0, PD_TYPE_STRING, 0, CLIcatalog);
      return CLIcatalog;
    }

    /// <summary>
    /// Converts a schema restriction: quoted text is kept with its quotes, DB2_IDS lower-cases,
    /// other servers upper-case; null becomes "%" when allowPattern is true and stays null
    /// otherwise.
    /// </summary>
    string HandleSchemaRestriction(string schemaPattern, bool allowPattern)
    {
      pdFncEntry1(1065, PD_TYPE_STRING, 0, schemaPattern);
      string CLIschema = null;

      if (null != schemaPattern)
      {
        // Unlike HandleDefaultValue, this keeps the surrounding double quotes in the returned
        // value.
        if (schemaPattern.StartsWith("\""))
        {//assume it is unescaped and has been quoted as is.
          CLIschema = schemaPattern;
        }
        else if (_connection.eServerType == U2ServerTypes.DB2_IDS)
        {// IDS semantics: all schema names have to be lower case
          CLIschema = schemaPattern.ToLower();
        }
        else
        {
          //Capitilize the name for all DBMS
          CLIschema = schemaPattern.ToUpper();
        }
      }
      else if (allowPattern)
      {
        //pattern semantics: use a wildcard if no name restriction is used.
        CLIschema = "%";
      }//else ==> return null for CLI as the argument.
      pdFncExit1(1065, 0, PD_TYPE_STRING, 0, CLIschema);
      return CLIschema;
    }

    /// <summary>
    /// Converts a name restriction: text wrapped in double quotes loses the quotes and keeps its
    /// case, DB2_IDS lower-cases, others upper-case; null becomes "%" when allowPattern is true,
    /// otherwise null.
    /// </summary>
    string HandleDefaultValue(string restrictValue, bool allowPattern)
    {
      pdFncEntry1(1066, PD_TYPE_STRING, 0, restrictValue);
      string CLIvalue = null;

      if (null != restrictValue)
      {
        if (restrictValue.StartsWith("\"") &&
             restrictValue.EndsWith("\""))
        {//assume it is unescaped and has been quoted as is.
          // For example "MyTab" in double quotes yields MyTab with its mixed case kept.
          CLIvalue = restrictValue.Substring(1, restrictValue.Length - 2);
        }
        else if (_connection.eServerType == U2ServerTypes.DB2_IDS)
        {// IDS semantics: all schema names have to be lower case
          CLIvalue = restrictValue.ToLower();
        }
        else
        {
          CLIvalue = restrictValue.ToUpper();
        }
      }
      else if (allowPattern)
      {
        CLIvalue = "%";
      }//else ==> return null for CLI as the argument.
      pdFncExit1(1066, 0, PD_TYPE_STRING, 0, CLIvalue);
      return CLIvalue;
    }//end of string HandleDefaultValue

    /// <summary>
    /// Returns an array sized to the collection's restriction count, copying the caller's values
    /// into the leading slots and leaving the rest null; too many values throw.
    /// </summary>
    string[] ValidateRestrictions(string collectionName, string[] restrictionValues)
    {
      pdFncEntry2(1067, PD_TYPE_STRING, 0, collectionName, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(restrictionValues));

      pdFncData1(1067, 10, PD_TYPE_BOOL, 0, _RestrictionsHash.ContainsKey(collectionName));
      // The missing-key case is only traced here; the unboxing cast below then cannot read an int
      // from the missing entry.
      if (false == _RestrictionsHash.ContainsKey(collectionName))
      {
        ADP.TraceException(new Exception("RestrictionHash does not contain a key for " + collectionName));
      }
      // For Tables this is 4, so {null, "APP"} becomes {null, "APP", null, null}.
      int length = (int)(_RestrictionsHash[collectionName]);

      string[] includedRestrictons = new string[length];
      for (int i = 0; i < includedRestrictons.Length; i++)
      {
        includedRestrictons[i] = null;
      }
      if ((null != restrictionValues) &&
              (0 != (restrictionValues.Length)))
      {
        //restrictionValues may not be null, validate.
        if (restrictionValues.Length > length)
        {
          // Five values for Tables, whose limit is 4, throw here before any copying.
          this.HandleTooManyRestrictions(collectionName);
        }
        // Values are copied by position, so an element the caller sets to null stays null and gets
        // the helper's default later.
        for (int i = 0; i < restrictionValues.Length; i++)
        {
          includedRestrictons[i] = restrictionValues[i];
        }
      }
      pdFncExit1(1067, 0, PD_TYPE_STRING, 0, U2PoolManager.DumpObjectArrayAsString(includedRestrictons));
      return includedRestrictons;
    }

    void VerifyIsOrdinaryValue(string val, string collectionName, string restrictionName)
    {
    }

    /// <summary>
    /// Turns a comma-separated list into single-quoted upper-case items, with double quotes around
    /// the whole list when bOpt is true; null comes back unchanged.
    /// </summary>
    string FixUpRestrictionValueList(string keywordList, bool bOpt)
    {
      pdFncEntry1(1069, PD_TYPE_STRING, 0, keywordList);
      string retval = keywordList;
      if (keywordList != null)
      {
        // The whole list is trimmed and upper-cased, but spaces around individual items stay.
        keywordList = keywordList.Trim().ToUpper();
        // Surrounding double quotes are stripped once before splitting, so "a,b" in quotes is
        // handled like a,b.
        if (keywordList.StartsWith("\"") &&
                  keywordList.EndsWith("\""))
        {
          //Yes, there is ambiguity here.
          //besides it was already there the way it was passed to us.
          keywordList =
              keywordList.Substring(1, keywordList.Length - 2);
        }
        // Example with bOpt false: table,view becomes 'TABLE','VIEW'; with bOpt true the same list
        // is wrapped in double quotes.
        string[] values = keywordList.Split(',');
        StringBuilder sb = new StringBuilder();
        if (bOpt)
        {//doubleq
          sb.Append("\"");
        }
        for (int i = 0; i < values.Length; i++)
        {
          // An item already starting with a single quote is copied as is, so a pre-quoted list is
          // not quoted twice.
          if (values[i].StartsWith("'"))
          {
            sb.Append(values[i]);
          }
          else
          {
            sb.Append("'" + values[i] + "'");
          }
          if (i + 1 < values.Length)
          {
            sb.Append(',');
          }
        }

        if (bOpt)
        {//doubleq
          sb.Append("\"");
        }
        retval = sb.ToString();
      }
      pdFncExit1(1069, 0, PD_TYPE_STRING, 0, retval);
      return retval;
    }

    /// <summary>
    /// When a table name is given but the schema is null or empty, fills the schema with the
    /// connection's user id, lower-case on DB2_IDS and upper-case otherwise; with no table name
    /// nothing changes.
    /// </summary>
    void SetDefaultSchema(ref string schema, string tableName)
    {
      if ((null != tableName) && (0 != tableName.Length))
      {
        if ((null == schema) || (0 == schema.Length))
        {
          //IDS LUW all schema names have to be lower case
          if (_connection.eServerType == U2ServerTypes.DB2_IDS)
          {
            schema = _connection.UserId.ToLower();
          }
          else
          {
            schema = _connection.UserId.ToUpper();
          }
        }
      }
    }

    /// <summary>
    /// Wraps a keyword in single quotes unless it already starts with one or is wrapped in double
    /// quotes; abc becomes 'abc'. Callers pass only non-null settings.
    /// </summary>
    string SingleQuoteKeyWord(string keyword)
    {
      if (keyword.StartsWith("'"))
      {
        //maybe this escape has already been passed down. No more, no less.
        return keyword;
      }
      if (keyword.StartsWith("\"") &&
               keyword.EndsWith("\""))
      {//assume it is unescaped and has been quoted as is.
        return keyword;
      }
      return "'" + keyword + "'";
    }

    /// <summary>
    /// Doubles every single quote so the value can sit inside a single-quoted SQL literal, for
    /// example O'K becomes O''K; null stays null, and callers then add no filter for it.
    /// </summary>
    static string EscapeSqlLiteral(string value)
    {
      return (null == value) ? null : value.Replace("'", "''");
    }

    #region U2_TRACE

    /// <summary>
    /// Category values placed at bit 16 by ECF_ID_PACK; the external one goes into API ids and the
    /// internal one into function ids.
    /// </summary>
    internal static uint ECF_ID_CAT_INTERNAL_API = 2;
    internal static uint ECF_ID_CAT_EXTERNAL_API = 3;

    internal static uint PROD_DB2 = 3;
    internal static uint SQLT_NMP = 84;//NMP
    /// <summary>
    /// Bit positions for category, component and product fields in a packed id.
    /// </summary>
    internal static uint ECF_ID_CAT_SHIFT = 16;
    internal static uint ECF_ID_COMP_SHIFT = 19;
    internal static uint ECF_ID_PROD_SHIFT = 27;

    /// <summary>
    /// Type tags passed with each traced value to U2Trace.
    /// </summary>
    internal static uint PD_TYPE_BOOL = 33;//NMP
    internal static uint PD_TYPE_STRING = 33;//NMP
    internal static uint PD_TYPE_SINT = 33;//NMP
    internal static uint PD_TYPE_UINT = 33;//NMP
    internal static uint PD_TYPE_PTR = 33;//NMP
    internal static uint PD_TYPE_HEXDUMP = 33;//NMP
    internal static uint PD_TYPE_DECIMAL = 33;//NMP
    internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33;//NMP

    /// <summary>
    /// Packs product, component, category and function into one id; for NMP_API_ID(1042) it gives
    /// 3&lt;&lt;27 | 84&lt;&lt;19 | 3&lt;&lt;16 | 1042 = 446891026, since the fields do not
    /// overlap.
    /// </summary>
    internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
    {
      return ((func) | (cat << (int)ECF_ID_CAT_SHIFT) |
          (comp << (int)ECF_ID_COMP_SHIFT) | (prod << (int)ECF_ID_PROD_SHIFT));
    }

    /// <summary>
    /// API ids use the external category; NMP_FNC_ID differs only in using the internal one, giving
    /// 446825490 for 1042.
    /// </summary>
    internal static uint NMP_API_ID(uint fnc)
    {
      return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
    }
    internal static uint NMP_FNC_ID(uint fnc)
    {
      return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
    }

    /// <summary>
    /// Passes fnc unpacked, unlike the numbered entry variants, which pack it with NMP_API_ID.
    /// </summary>
    internal static void pdApiEntry(uint fnc)
    {
      U2Trace.PDEntry(fnc);
    }

    internal static void pdApiEntry1(uint fnc,
        uint t1, int s1, object d1)
    {
      // Each value is sent as a type tag, a size and the object itself.
      U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
    }

    internal static void pdApiEntry2(uint fnc,
       uint t1, int s1, object d1,
       uint t2, int s2, object d2)
    {
      U2Trace.PDEntry2(NMP_API_ID(fnc),
                      t1, s1, d1, t2, s2, d2);
    }

    internal static void pdApiEntry3(uint fnc,
        uint t1, int s1, object d1,
        uint t2, int s2, object d2,
        uint t3, int s3, object d3)
    {
      U2Trace.PDEntry3(NMP_API_ID(fnc),
                      t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    internal static void pdApiEntry4(uint fnc,
        uint t1, int s1, object d1,
        uint t2, int s2, object d2,
        uint t3, int s3, object d3,
        uint t4, int s4, object d4)
    {
      U2Trace.PDEntry4(NMP_API_ID(fnc),
                      t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }

    internal static void pdApiEntry5(uint fnc,
        uint t1, int s1, object d1,
        uint t2, int s2, object d2,
        uint t3, int s3, object d3,
        uint t4, int s4, object d4,
        uint t5, int s5, object d5)
    {
      U2Trace.PDEntry5(NMP_API_ID(fnc),
                      t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4,
                      t5, s5, d5);
    }

    internal static void pdApiEntry7(uint fnc,
        uint t1, int s1, object d1,
        uint t2, int s2, object d2,
        uint t3, int s3, object d3,
        uint t4, int s4, object d4,
        uint t5, int s5, object d5,
        uint t6, int s6, object d6,
        uint t7, int s7, object d7)
    {
      U2Trace.PDEntry7(NMP_API_ID(fnc),
                      t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4,
                      t5, s5, d5, t6, s6, d6, t7, s7, d7);
    }

    /// <summary>
    /// Passes fnc unpacked with a return code of 0, while pdApiExitRC and the numbered exits pack
    /// the id.
    /// </summary>
    internal static void pdApiExit(uint fnc)
    {
      U2Trace.PDExit(fnc, 0 /*SQL_SUCCESS*/, 0);
    }

    /// <summary>
    /// Records a caller-supplied return code against the packed API id.
    /// </summary>
    internal static void pdApiExitRC(uint fnc, int rc)
    {
      U2Trace.PDExit(NMP_API_ID(fnc), rc, 0);
    }

    internal static void pdApiExit1(uint fnc, int rc,
        uint t1, int s1, object d1)
    {
      U2Trace.PDExit1(NMP_API_ID(fnc), rc, 0, t1, s1, d1);
    }

    internal static void pdApiExit2(uint fnc, int rc,
        uint t1, int s1, object d1,
        uint t2, int s2, object d2)
    {
      U2Trace.PDExit2(NMP_API_ID(fnc), rc, 0,
                      t1, s1, d1, t2, s2, d2);
    }

    internal static void pdApiExit3(uint fnc, int rc,
        uint t1, int s1, object d1,
        uint t2, int s2, object d2,
        uint t3, int s3, object d3)
    {
      U2Trace.PDExit3(NMP_API_ID(fnc), rc, 0,
                      t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    /// <summary>
    /// The probe number tells apart several data points logged within one function.
    /// </summary>
    internal static void pdApiData1(uint fnc, uint probe,
        uint t1, int s1, object d1)
    {
      U2Trace.PDData1(NMP_API_ID(fnc), probe,
                      t1, s1, d1);
    }

    internal static void pdApiData2(uint fnc, uint probe,
       uint t1, int s1, object d1,
       uint t2, int s2, object d2)
    {
      U2Trace.PDData2(NMP_API_ID(fnc), probe,
                      t1, s1, d1, t2, s2, d2);
    }

    internal static void pdApiData3(uint fnc, uint probe,
        uint t1, int s1, object d1,
        uint t2, int s2, object d2,
        uint t3, int s3, object d3)
    {
      U2Trace.PDData3(NMP_API_ID(fnc), probe,
                      t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    internal static void pdApiData4(uint fnc, uint probe,
        uint t1, int s1, object d1,
        uint t2, int s2, object d2,
        uint t3, int s3, object d3,
        uint t4, int s4, object d4)
    {
      U2Trace.PDData4(NMP_API_ID(fnc), probe,
                      t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }

    /// <summary>
    /// Like pdApiEntry this passes fnc unpacked, so it and pdFncEntry1 record different ids for the
    /// same function number.
    /// </summary>
    internal static void pdFncEntry(uint fnc)
    {
      U2Trace.PDEntry(fnc);
    }

    /// <summary>
    /// Packs with NMP_FNC_ID; most methods above start with this form and close with pdFncExit,
    /// which passes the id unpacked.
    /// </summary>
    internal static void pdFncEntry1(uint fnc, uint t1, int s1, object oData1)
    {
      U2Trace.PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1);
    }

    internal static void pdFncEntry2(uint fnc, uint t1, int s1, object oData1,
                                                  uint t2, int s2, object oData2)
    {
      U2Trace.PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2);
    }

    internal static void pdFncEntry3(uint fnc, uint t1, int s1, object oData1,
                                                  uint t2, int s2, object oData2,
                                                  uint t3, int s3, object oData3)
    {
      U2Trace.PDEntry3(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);
    }

    internal static void pdFncEntry4(uint fnc, uint t1, int s1, object oData1,
                                                  uint t2, int s2, object oData2,
                                                  uint t3, int s3, object oData3,
                                                  uint t4, int s4, object oData4)
    {
      U2Trace.PDEntry4(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);
    }

    internal static void pdFncEntry5(uint fnc, uint t1, int s1, object oData1,
                                                  uint t2, int s2, object oData2,
                                                  uint t3, int s3, object oData3,
                                                  uint t4, int s4, object oData4,
                                                  uint t5, int s5, object oData5)
    {
      U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
    }

    /// <summary>
    /// Logs a return code of 0 against the unpacked id; every early return above calls it before
    /// leaving.
    /// </summary>
    internal static void pdFncExit(uint fnc)
    {
      U2Trace.PDExit(fnc, 0 /*SQL_SUCCESS*/, 0);
    }

    /// <summary>
    /// Same as pdFncExit but with a caller-supplied return code.
    /// </summary>
    internal static void pdFncExitRC(uint fnc, int rc)
    {
      U2Trace.PDExit(fnc, rc, 0);
    }

    /// <summary>
    /// Logs the return code and one result value, such as the option string or a converted
    /// restriction.
    /// </summary>
    internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1)
    {
      U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, 0, t1, s1, d1);
    }

    internal static void pdFncExit2(uint fnc, int rc,
        uint t1, int s1, object d1,
        uint t2, int s2, object d2)
    {
      U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, 0,
                      t1, s1, d1, t2, s2, d2);
    }

    /// <summary>
    /// Logs a probe with the fixed text "PROBE ONLY" instead of a value.
    /// </summary>
    internal static void pdFncData(uint fnc, uint probe)
    {
      U2Trace.PDData1(NMP_FNC_ID(fnc), probe,
                      PD_TYPE_STRING, 0, "PROBE ONLY");
    }

    /// <summary>
    /// Used above with probe 77 for unmapped types and probe 10 for counts and flags.
    /// </summary>
    internal static void pdFncData1(uint fnc, uint probe,
        uint t1, int s1, object d1)
    {
      U2Trace.PDData1(NMP_FNC_ID(fnc), probe,
                      t1, s1, d1);
    }

    internal static void pdFncData2(uint fnc, uint probe,
      uint t1, int s1, object d1,
      uint t2, int s2, object d2)
    {
      U2Trace.PDData2(NMP_FNC_ID(fnc), probe,
                      t1, s1, d1, t2, s2, d2);
    }

    internal static void pdFncData3(uint fnc, uint probe,
        uint t1, int s1, object d1,
        uint t2, int s2, object d2,
        uint t3, int s3, object d3)
    {
      U2Trace.PDData3(NMP_FNC_ID(fnc), probe,
                      t1, s1, d1, t2, s2, d2, t3, s3, d3);
    }

    internal static void pdFncData4(uint fnc, uint probe,
        uint t1, int s1, object d1,
        uint t2, int s2, object d2,
        uint t3, int s3, object d3,
        uint t4, int s4, object d4)
    {
      U2Trace.PDData4(NMP_FNC_ID(fnc), probe,
                      t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
    }

    internal static void pdFncData5(uint fnc, uint probe,
        uint t1, int s1, object d1,
        uint t2, int s2, object d2,
        uint t3, int s3, object d3,
        uint t4, int s4, object d4,
        uint t5, int s5, object d5)
    {
      U2Trace.PDData5(NMP_FNC_ID(fnc), probe,
                      t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
    }

    /// <summary>
    /// Requests a stack trace under the packed API id, not the function id.
    /// </summary>
    internal static void pdFncStackTrace(uint fnc, uint probe)
    {
      U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
    }

    internal static void pdTraceCodePath(uint nbit)
    {
    }

    #endregion U2_TRACE
  }//end of nameclass
}//end of namespace
