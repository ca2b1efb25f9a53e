/*
 * Answers metadata requests about U2 servers by picking a UniVerse or UniData helper class from a
 * server type string and handing it either a native UniSession or a SQL U2Connection. Types "uvcs"
 * or "universe" go to the UV* classes, "udcs" or "unidata" go to the UD* classes, and any other
 * type leaves the result null. Methods that take an account get their channel through
 * GetActiveSession or GetActiveSQLConnection. Methods that take a U2Connection use the caller's
 * connection and do not dispose it. When a connection reports IsU2Files, the schema argument
 * becomes ".", and each *AsDataReader method wraps its list counterpart in a DataTableReader.
 */
using System.Linq;

namespace U2.Data.Client.U2Metadata {
 /// <summary>
 /// Declares no fields, and every public method builds a fresh server-specific helper for each
 /// call. Calls therefore share no state here beyond whatever GetActiveSession and
 /// GetActiveSQLConnection hand back.
 /// </summary>
 internal class U2MetaData : U2MetaDataRoot {
  public U2MetaData() {
  }
  /// <summary>
  /// Passes the same arguments to GetAccounts and turns the returned list into a DataTable with
  /// U2MapUtil.toDataTable. DataTable.CreateDataReader then exposes it, so the reader walks a table
  /// built at this call.
  /// </summary>
  public System.Data.DataTableReader GetAccountsAsDataReader(string pServer, string pUserName, string pPassword, string pServerType, string pRpcServiceType) {
   return U2MapUtil.toDataTable(GetAccounts(pServer, pUserName, pPassword, pServerType, pRpcServiceType)).CreateDataReader();
  }
  /// <summary>
  /// Chooses the account lister from pServerType, which is compared case-sensitively, so "UniVerse"
  /// or "UVCS" match neither branch and the method returns null. Each branch first asks
  /// GetActiveSession for a session on a fixed account name, "uv" or "demo", and passes that
  /// session to the lister.
  /// </summary>
  public System.Collections.Generic.List<U2Account> GetAccounts(string pServer, string pUserName, string pPassword, string pServerType, string pRpcServiceType) {
   System.Collections.Generic.List<U2Account> lU2Account_collection = null;
   // Only pServer is checked here; the user name, password and RPC service type are passed on as
   // given.
   if ((object)pServer == null) {
    throw new System.ArgumentNullException("pServer in null.");
   }
   
   if (pServerType == "uvcs" || pServerType == "universe") {
    UVAccount ll_UVAccount = new UVAccount();
    U2.Data.Client.UO.UniSession ll_UniSession = GetActiveSession(pServer, pUserName, pPassword, "uv", pServerType, pRpcServiceType);
    lU2Account_collection = ll_UVAccount.GetAccounts(ll_UniSession);
   }
   else if (pServerType == "udcs" || pServerType == "unidata") {
    UDAccount ll_UDAccount = new UDAccount();
    U2.Data.Client.UO.UniSession ll_UniSession = GetActiveSession(pServer, pUserName, pPassword, "demo", pServerType, pRpcServiceType);
    lU2Account_collection = ll_UDAccount.GetAccounts(ll_UniSession);
   }
   return lU2Account_collection;
  }
  /// <summary>
  /// Does the same dispatch as GetAccounts but needs no RPC service type. A SQL connection for the
  /// "uv" account is obtained before the server type is checked, and the using block disposes it
  /// whichever branch runs.
  /// </summary>
  public System.Collections.Generic.List<U2Account> GetAccountsUsingUci(string pServer, string pUserName, string pPassword, string pServerType) 
  {
   System.Collections.Generic.List<U2Account> lU2Account_collection = null;
   
   if ((object)pServer == null) {
    throw new System.ArgumentNullException("pServer in null.");
   }

   using (U2Connection lcon = GetActiveSQLConnection(pServer, pUserName, pPassword, "uv", pServerType)) {
   
    if (pServerType == "uvcs" || pServerType == "universe") {
     UVAccount ll_UVAccount = new UVAccount();
     // UniVerse accounts are read over the SQL connection.
     lU2Account_collection = ll_UVAccount.GetAccountsUsingUci(lcon);
    }
    else if (pServerType == "udcs" || pServerType == "unidata") {
     // UniData accounts are still read through a native session, here for the "demo" account with
     // an empty service type. The inner using disposes that session once the list is built.
     using (Client.UO.UniSession ll_UniSession = GetActiveSession(pServer, pUserName, pPassword, "demo", pServerType, "")) {
      UDAccount ll_UDAccount = new UDAccount();
      lU2Account_collection = ll_UDAccount.GetAccounts(ll_UniSession);
     }
    }
   }
   return lU2Account_collection;
  }
  /// <summary>
  /// Reader form of GetSchemas, built the same way as GetAccountsAsDataReader.
  /// </summary>
  public System.Data.DataTableReader GetSchemasAsDataReader(U2Account pU2Account) {
   return U2MapUtil.toDataTable(GetSchemas(pU2Account)).CreateDataReader();
  }
  /// <summary>
  /// Dispatches on the account's own ServerType with the same case-sensitive strings as
  /// GetAccounts. This method opens no session or connection; only the account is passed to
  /// UVSchema or UDSchema.
  /// </summary>
  public System.Collections.Generic.List<U2Schema> GetSchemas(U2Account pU2Account) {
   System.Collections.Generic.List<U2Schema> lU2Schema_collection = null;
   if (pU2Account == null) {
    throw new System.ArgumentNullException("U2Account in null.");
   }
   
   if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
    UVSchema ll_UVSchema = new UVSchema();
    lU2Schema_collection = ll_UVSchema.GetSchemas(pU2Account);
   }
   else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
    UDSchema ll_UDschema = new UDSchema();
    lU2Schema_collection = ll_UDschema.GetSchemas(pU2Account);
   }
   return lU2Schema_collection;
  }
  /// <summary>
  /// Reader form of GetSubroutines; the access mode is passed through unchanged.
  /// </summary>
  public System.Data.DataTableReader GetSubroutinesAsDataReader(U2Account pU2Account, U2Schema pU2Schema, U2AccessMode lmode) {
   return U2MapUtil.toDataTable(GetSubroutines(pU2Account, pU2Schema, lmode)).CreateDataReader();
  }
  /// <summary>
  /// lmode picks the channel. Native asks GetActiveSession for a session and always reads
  /// pU2Schema.SchemaName, while Uci uses the SQL connection obtained at the top. Any other mode
  /// throws a plain Exception, and an unmatched server type returns null. The connection is
  /// obtained before either check and is disposed on every path out of the using block, the throws
  /// included.
  /// </summary>
  public System.Collections.Generic.List<U2Subroutine> GetSubroutines(U2Account pU2Account, U2Schema pU2Schema, U2AccessMode lmode) {
   System.Collections.Generic.List<U2Subroutine> lU2Subroutine_collection = null;
   

   using (U2Connection lcon = GetActiveSQLConnection(pU2Account)) { 
   
    if (pU2Account == null) {
     throw new System.ArgumentNullException("U2Account in null.");
    }
   
    if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
     if (lmode == U2AccessMode.Native) {
      UVSubroutine ll_UVSubroutine = new UVSubroutine();
      U2.Data.Client.UO.UniSession ll_UniSession = GetActiveSession(pU2Account);
      lU2Subroutine_collection = ll_UVSubroutine.GetSubroutines(ll_UniSession, pU2Account, pU2Schema.SchemaName, lmode);
     }
     else if (lmode == U2AccessMode.Uci) {
      UVSubroutine ll_UVSubroutine = new UVSubroutine();
      // When the connection reports IsU2Files, the schema name is replaced by "." and pU2Schema is
      // not read on this path. Otherwise pU2Schema must be non-null.
      if (lcon.IsU2Files) {
       lU2Subroutine_collection = ll_UVSubroutine.GetSubroutines(lcon, pU2Account, ".", lmode);
      }
      else {
       lU2Subroutine_collection = ll_UVSubroutine.GetSubroutines(lcon, pU2Account, pU2Schema.SchemaName, lmode);
      }
     }
     else {
      throw new System.Exception("Invalid U2 Access Mode");
     } 
    }
    else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
     if (lmode == U2AccessMode.Native) {
      UDSubroutine ll_UDSubroutine = new UDSubroutine();
      U2.Data.Client.UO.UniSession ll_UniSession = GetActiveSession(pU2Account);
      lU2Subroutine_collection = ll_UDSubroutine.GetSubroutines(ll_UniSession, pU2Account, pU2Schema.SchemaName, lmode);
     }
     else if (lmode == U2AccessMode.Uci) {
      UDSubroutine ll_UDSubroutine = new UDSubroutine();
      // Same "." substitution for UniData U2 files as in the UniVerse branch.
      if (lcon.IsU2Files) {
       lU2Subroutine_collection = ll_UDSubroutine.GetSubroutines(lcon, pU2Account, ".", lmode);
      }
      else {
       lU2Subroutine_collection = ll_UDSubroutine.GetSubroutines(lcon, pU2Account, pU2Schema.SchemaName, lmode);
      }
     }
     else {
      throw new System.Exception("Invalid U2 Access Mode");
     }
    }
   }
   return lU2Subroutine_collection;
  }
  /// <summary>
  /// Always asks for Native mode, so the reader form never goes through the SQL connection.
  /// </summary>
  public System.Data.DataTableReader GetSubroutineParamsAsDataReader(U2Account pU2Account, U2Schema pU2Schema, U2Subroutine pU2Subroutine) {
   return U2MapUtil.toDataTable(GetSubroutineParams(pU2Account, pU2Schema, pU2Subroutine, U2AccessMode.Native)).CreateDataReader();
  }
  /// <summary>
  /// Unlike GetSubroutines, this method obtains a SQL connection only in the Uci branch and
  /// disposes it right after the lookup. The Native branch uses a session and always passes
  /// pU2Schema.SchemaName, so pU2Schema must be non-null there. An invalid mode throws before any
  /// connection is obtained.
  /// </summary>
  public System.Collections.Generic.List<U2SubroutineParams> GetSubroutineParams(U2Account pU2Account, U2Schema pU2Schema, U2Subroutine pU2Subroutine, U2AccessMode pMode) 
  {
   System.Collections.Generic.List<U2SubroutineParams> lU2SubroutineParams_collection = null;
   if (pU2Account == null) {
    throw new System.ArgumentNullException("U2Account in null.");
   }
   if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
    if (pMode == U2AccessMode.Native) {
     UVSubroutineParams lUVSubroutineParams = new UVSubroutineParams();
     U2.Data.Client.UO.UniSession ll_UniSession = GetActiveSession(pU2Account);
     lU2SubroutineParams_collection = lUVSubroutineParams.GetSubroutineParams(ll_UniSession, pU2Account, pU2Schema.SchemaName, pU2Subroutine, U2AccessMode.Native);
    }
    else if (pMode == U2AccessMode.Uci) {
     UVSubroutineParams lUVSubroutineParams = new UVSubroutineParams();
     using (Client.U2Connection lcon = GetActiveSQLConnection(pU2Account)) {
      // IsU2Files swaps the schema name for ".", as in the other Uci lookups.
      if (lcon.IsU2Files) {
       lU2SubroutineParams_collection = lUVSubroutineParams.GetSubroutineParams(lcon, pU2Account, ".", pU2Subroutine, pMode);
      }
      else {
       lU2SubroutineParams_collection = lUVSubroutineParams.GetSubroutineParams(lcon, pU2Account, pU2Schema.SchemaName, pU2Subroutine, pMode);
      }
     }
    }
    else {
     throw new System.Exception("Invalid U2AccessMode.");
    }
   }
   else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
    if (pMode == U2AccessMode.Native) {
     UDSubroutineParams lUDSubroutineParams = new UDSubroutineParams();
     U2.Data.Client.UO.UniSession ll_UniSession = GetActiveSession(pU2Account);
     lU2SubroutineParams_collection = lUDSubroutineParams.GetSubroutineParams(ll_UniSession, pU2Account, pU2Schema.SchemaName, pU2Subroutine, U2AccessMode.Native);
    }
    else if (pMode == U2AccessMode.Uci) {
     UDSubroutineParams lUDSubroutineParams = new UDSubroutineParams();
     using (Client.U2Connection lcon = GetActiveSQLConnection(pU2Account)) {
      if (lcon.IsU2Files) {
       lU2SubroutineParams_collection = lUDSubroutineParams.GetSubroutineParams(lcon, pU2Account, ".", pU2Subroutine, pMode);
      }
      else {
       lU2SubroutineParams_collection = lUDSubroutineParams.GetSubroutineParams(lcon, pU2Account, pU2Schema.SchemaName, pU2Subroutine, pMode);
      }
     }
    }
    else {
     throw new System.Exception("Invalid U2AccessMode.");
    }
   }
   return lU2SubroutineParams_collection;
  }
  /// <summary>
  /// Reader form of GetFiles.
  /// </summary>
  public System.Data.DataTableReader GetFilesAsDataReader(U2Account pU2Account, U2Schema pU2Schema) {
   return U2MapUtil.toDataTable(GetFiles(pU2Account, pU2Schema)).CreateDataReader();
  }
  /// <summary>
  /// Serves both server families through a native session and opens no SQL connection. pU2Schema is
  /// passed on as an object rather than reduced to its name, so this method itself does not read
  /// it.
  /// </summary>
  public System.Collections.Generic.List<U2File> GetFiles(U2Account pU2Account, U2Schema pU2Schema) {
   System.Collections.Generic.List<U2File> lU2File_collection = null;
   
   if (pU2Account == null) {
    throw new System.ArgumentNullException("U2Account in null.");
   }
   
   if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
    UVFile ll_UVFile = new UVFile();
    U2.Data.Client.UO.UniSession ll_UniSession = GetActiveSession(pU2Account);
    lU2File_collection = ll_UVFile.GetFiles(ll_UniSession, pU2Account, pU2Schema);
   }
   else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
    UDFile ll_UDFile = new UDFile();
    U2.Data.Client.UO.UniSession ll_UniSession = GetActiveSession(pU2Account);
    lU2File_collection = ll_UDFile.GetFiles(ll_UniSession, pU2Account, pU2Schema);
   }
   return lU2File_collection;
  }
  /// <summary>
  /// Lists schemas over SQL, with the connection obtained inside whichever branch matches. It is
  /// then closed with Close rather than a using block. For an unmatched server type no connection
  /// is obtained, lcon stays null, and the method returns null.
  /// </summary>
  public System.Collections.Generic.List<U2Schema> GetSchemaUsingUci(U2Account pU2Account) {
   System.Collections.Generic.List<U2Schema> lU2Schema_collection = null;
   Client.U2Connection lcon = null;
   if (pU2Account == null) {
    throw new System.ArgumentNullException("U2Account in null.");
   }
   if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
    UVSchema ll_UVSchema = new UVSchema();
    lcon = GetActiveSQLConnection(pU2Account);
    lU2Schema_collection = ll_UVSchema.GetSchemasUsingUci(lcon, pU2Account);
   }
   else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
    UDSchema ll_UDschema = new UDSchema();
    lcon = GetActiveSQLConnection(pU2Account);
    lU2Schema_collection = ll_UDschema.GetSchemasUsingUci(lcon, pU2Account);
   }
   // The null test covers the unmatched-type path, where no connection was obtained.
   if (lcon != null) lcon.Close();
   return lU2Schema_collection;
  }
  /// <summary>
  /// The connection is obtained before the type check and disposed when the method returns.
  /// UniVerse files are listed over that connection. UniData files come from the session-based
  /// GetFiles call, the same one GetFiles uses.
  /// </summary>
  public System.Collections.Generic.List<U2File> GetFilesUsingUci(U2Account pU2Account, U2Schema pU2Schema) {
   using (U2Connection con = GetActiveSQLConnection(pU2Account))
   {
    System.Collections.Generic.List<U2File> lU2File_collection = null;
    if (pU2Account == null) {
     throw new System.ArgumentNullException("U2Account in null.");
    }
    if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
     UVFile ll_UVFile = new UVFile();
     lU2File_collection = ll_UVFile.GetFilesUsingUci(con, pU2Account, pU2Schema);
    }
    else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
     UDFile ll_UDFile = new UDFile();
     U2.Data.Client.UO.UniSession ll_UniSession = GetActiveSession(pU2Account);
     lU2File_collection = ll_UDFile.GetFiles(ll_UniSession, pU2Account, pU2Schema);
    }
    return lU2File_collection;
   } 
  }
  /// <summary>
  /// Reader form of GetTables over an existing connection.
  /// </summary>
  public System.Data.DataTableReader GetTablesAsDataReader(U2Connection pConnection) {
   return U2MapUtil.toDataTable(GetTables(pConnection)).CreateDataReader();
  }
  /// <summary>
  /// Decides whether a set of columns in one table form a single multivalued group that can be
  /// unnested. It fetches the table's attributes over SQL and keeps each requested column whose
  /// SingleORMulti is "M", "MS" or "MV", mapped to its Association. The result is reported through
  /// the ref parameters. The outputs are reset first, so a normal return with no match leaves false
  /// and two empty strings.
  /// </summary>
  public void GetUNNESTInfo(U2Connection pConnection, string pTableName, string[] pColumns, ref bool pIsMV, ref string pAssocName, ref string pFileName) {
   pIsMV = false;
   pAssocName = string.Empty;
   pFileName = string.Empty;
   if (pConnection == null) {
    throw new System.ArgumentNullException("U2Connection in null.");
   }
   try {
    System.Collections.Generic.List<U2Attribute> lU2Attribute_collection = GetAttributesUsingUci(pConnection, pTableName);
    System.Collections.Generic.Dictionary<string, string> lDictColAssoc = new System.Collections.Generic.Dictionary<string, string>();
    System.Collections.Generic.Dictionary<string, string>.ValueCollection lvCollection;
    // A column named twice in pColumns makes Dictionary.Add throw ArgumentException on its second
    // match, which lands in the catch below. Columns that are not found, or are single-valued, are
    // skipped.
    foreach (string ColName in pColumns) {
     U2Attribute lAttr = lU2Attribute_collection.FirstOrDefault(l => l.Name == ColName && (l.SingleORMulti == "M" || l.SingleORMulti == "MS" || l.SingleORMulti == "MV"));
     if (lAttr != null)
      lDictColAssoc.Add(ColName, lAttr.Association);
    }
    lvCollection = lDictColAssoc.Values;
    // The first value in the dictionary decides the case. Example: columns A and B, both
    // multivalued in association "ADDR", give pIsMV true and pAssocName "ADDR". If B were in
    // "PHONE" instead, All fails and the outputs keep their defaults.
    string lAssocName = lvCollection.FirstOrDefault();
    if (! string.IsNullOrEmpty(lAssocName)) {
     if (lvCollection.All(x => x == lAssocName)) {
      pIsMV = true;
      pAssocName = lAssocName;
      // The file name comes from the first attribute in the fetched list; a match above means that
      // list holds at least one entry.
      pFileName = lU2Attribute_collection[0].FileName;
     }
    }
    else if (lvCollection.Count == 1) {
     System.Collections.Generic.KeyValuePair<string, string> lPair = lDictColAssoc.First();
     pIsMV = true;
     pAssocName = lPair.Key;
     pFileName = lU2Attribute_collection[0].FileName;
    }
   }
   catch (System.Exception e) {
    Common.UniTrace.WriteLineIf(Common.UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), e.Message);
    pIsMV = false;
    pAssocName = string.Empty;
    throw (e);
   } 
  }
  /// <summary>
  /// Lists tables through the caller's connection, with pTableName left empty and the type filter
  /// "TABLE". A closed connection throws the ADP closed-connection error before any lookup.
  /// </summary>
  public System.Collections.Generic.List<U2Table> GetTables(U2Connection pConnection) {
   System.Collections.Generic.List<U2Table> lU2Table_collection = null;
   string pTableName = string.Empty;

   if (pConnection == null) {
    throw new System.ArgumentNullException("U2Connection in null.");
   }

   if (pConnection.State == System.Data.ConnectionState.Closed) {
    throw ADP.ClosedConnectionError();
   }

   // The schema is the first entry of the connection's SchemaCollection, or empty when that
   // collection is null or has no entries.
   string pSchemaName = string.Empty;
   if (pConnection.SchemaCollection != null && pConnection.SchemaCollection.Count > 0) {
    pSchemaName = pConnection.SchemaCollection[0];
   }

   // Only the long name is compared without regard to case here, so "UniVerse" is accepted but
   // "UVCS" is not. An unmatched type returns null.
   if (pConnection.ServerType == "uvcs" || string.Compare(pConnection.ServerType, "universe", true) == 0) {
    UVTable ll_UVTable = new UVTable();
    if (pConnection.IsU2Files) {
     // UVTable.GetTables takes an extra leading argument, passed empty, that UDTable.GetTables
     // lacks. For U2 files the schema becomes ".".
     lU2Table_collection = ll_UVTable.GetTables(pConnection, "", ".", pTableName, "TABLE");
    }
    else {
     lU2Table_collection = ll_UVTable.GetTables(pConnection, "", pSchemaName, pTableName, "TABLE");
    }
   }
   else if (pConnection.ServerType == "udcs" || string.Compare(pConnection.ServerType, "unidata", true) == 0) {
    UDTable ll_UDTable = new UDTable();
    if (pConnection.IsU2Files) {
     lU2Table_collection = ll_UDTable.GetTables(pConnection, ".", pTableName, "TABLE");
    }
    else {
     lU2Table_collection = ll_UDTable.GetTables(pConnection, pSchemaName, pTableName, "TABLE");
    }
   }
   return lU2Table_collection;
  }
  /// <summary>
  /// Account form of the table lookup. A connection is obtained from the account and disposed when
  /// the block ends. The schema name comes from pU2Schema unless IsU2Files substitutes ".", and
  /// pTableName is passed through.
  /// </summary>
  public System.Collections.Generic.List<U2Table> GetTables(U2Account pU2Account, U2Schema pU2Schema, string pTableName) {
   System.Collections.Generic.List<U2Table> lU2Table_collection = null;
  
   if (pU2Account == null) {
    throw new System.ArgumentNullException("U2Account in null.");
   }

   using (U2Connection con = GetActiveSQLConnection(pU2Account)) {
    if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
     UVTable ll_UVTable = new UVTable();
     if (con.IsU2Files) {
      lU2Table_collection = ll_UVTable.GetTables(con, "", ".", pTableName, "TABLE");
     }
     else {
      lU2Table_collection = ll_UVTable.GetTables(con, "", pU2Schema.SchemaName, pTableName, "TABLE");
     }
    }
    else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
     UDTable ll_UDTable = new UDTable();
     if (con.IsU2Files) {
      lU2Table_collection = ll_UDTable.GetTables(con, ".", pTableName, "TABLE");
     }
     else {
      lU2Table_collection = ll_UDTable.GetTables(con, pU2Schema.SchemaName, pTableName, "TABLE");
     }
    }
   }
   return lU2Table_collection;
  }
  /// <summary>
  /// The UniVerse branch checks IsU2Files and may use ".". The UniData branch always passes
  /// pU2Schema.SchemaName after an empty leading argument, so pU2Schema must be non-null there.
  /// </summary>
  public System.Collections.Generic.List<U2ViewColumn> GetViewColumns(U2Account pU2Account, U2Schema pU2Schema, string pTableName, string pColumnName) {
   System.Collections.Generic.List<U2ViewColumn> lU2ViewColumn_collection = null;

   using (U2Connection con = GetActiveSQLConnection(pU2Account)) {
    if (pU2Account == null) {
     throw new System.ArgumentNullException("U2Account in null.");
    }
    if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
     UVColumn ll_UVColumn = new UVColumn();
     if (con.IsU2Files) {
      lU2ViewColumn_collection = ll_UVColumn.GetViewColumns(con, "", ".", pTableName, pColumnName);
     }
     else {
      lU2ViewColumn_collection = ll_UVColumn.GetViewColumns(con, "", pU2Schema.SchemaName, pTableName, pColumnName);
     }
    }
    else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
     UDColumn ll_UDColumn = new UDColumn();
     lU2ViewColumn_collection = ll_UDColumn.GetViewColumns(con, "", pU2Schema.SchemaName, pTableName, pColumnName);
    }
   }
   return lU2ViewColumn_collection;
  }
  /// <summary>
  /// Reader form of GetColumns over an existing connection.
  /// </summary>
  public System.Data.DataTableReader GetColumnsAsDataReader(U2Connection pConnection, string pTableName) {
   return U2MapUtil.toDataTable(GetColumns(pConnection, pTableName)).CreateDataReader();
  }
  /// <summary>
  /// Has the same open-connection check and schema choice as GetTables(U2Connection). The column
  /// argument is passed as an empty string, and UVColumn takes one more leading empty argument than
  /// UDColumn.
  /// </summary>
  public System.Collections.Generic.List<U2Column> GetColumns(U2Connection pConnection, string pTableName) {
   System.Collections.Generic.List<U2Column> lU2Column_collection = null;

   if (pConnection == null) {
    throw new System.ArgumentNullException("U2Connection in null.");
   }
   if (pConnection.State == System.Data.ConnectionState.Closed) {
    throw ADP.ClosedConnectionError();
   }

   string pSchemaName = string.Empty;
   if (pConnection.SchemaCollection != null && pConnection.SchemaCollection.Count > 0) {
    pSchemaName = pConnection.SchemaCollection[0];
   }

   if (pConnection.ServerType == "uvcs" || string.Compare(pConnection.ServerType, "universe", true) == 0) {
    UVColumn ll_UVColumn = new UVColumn();
    if (pConnection.IsU2Files) {
     lU2Column_collection = ll_UVColumn.GetColumns(pConnection, "", ".", pTableName, "");
    }
    else {
     lU2Column_collection = ll_UVColumn.GetColumns(pConnection, "", pSchemaName, pTableName, "");
    }
   }
   else if (pConnection.ServerType == "udcs" || string.Compare(pConnection.ServerType, "unidata", true) == 0) {
    UDColumn ll_UDColumn = new UDColumn();
    if (pConnection.IsU2Files) {
     lU2Column_collection = ll_UDColumn.GetColumns(pConnection, ".", pTableName, "");
    }
    else {
     lU2Column_collection = ll_UDColumn.GetColumns(pConnection, pSchemaName, pTableName, "");
    }
   }
   return lU2Column_collection;
  }
  /// <summary>
  /// Account form of GetColumns, with pColumnName passed through. For UniData IsU2Files is not
  /// consulted, so pU2Schema must be non-null on that path.
  /// </summary>
  public System.Collections.Generic.List<U2Column> GetColumns(U2Account pU2Account, U2Schema pU2Schema, string pTableName, string pColumnName) {
   System.Collections.Generic.List<U2Column> lU2Column_collection = null;

   using (U2Connection con = GetActiveSQLConnection(pU2Account)) {
    if (pU2Account == null) {
     throw new System.ArgumentNullException("U2Account in null.");
    }
    if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
     UVColumn ll_UVColumn = new UVColumn();
     if (con.IsU2Files) {
      lU2Column_collection = ll_UVColumn.GetColumns(con, "", ".", pTableName, pColumnName);
     }
     else {
      lU2Column_collection = ll_UVColumn.GetColumns(con, "", pU2Schema.SchemaName, pTableName, pColumnName);
     }
    }
    else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
     UDColumn ll_UDColumn = new UDColumn();
     lU2Column_collection = ll_UDColumn.GetColumns(con, pU2Schema.SchemaName, pTableName, pColumnName);
    }
   }
   return lU2Column_collection;
  }
  /// <summary>
  /// Views are requested with the type filter "VIEW". The UniVerse branch maps U2 files to schema
  /// ".", while the UniData branch always uses pU2Schema.SchemaName.
  /// </summary>
  public System.Collections.Generic.List<U2View> GetViews(U2Account pU2Account, U2Schema pU2Schema, string pTableName) {
   using (U2Connection con = GetActiveSQLConnection(pU2Account)) {
    System.Collections.Generic.List<U2View> lU2View_collection = null;
    if (pU2Account == null) {
     throw new System.ArgumentNullException("U2Account in null.");
    }
    if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
     UVView ll_UVView = new UVView();
     if (con.IsU2Files) {
      lU2View_collection = ll_UVView.GetViews(con, "", ".", pTableName, "VIEW");
     }
     else {
      lU2View_collection = ll_UVView.GetViews(con, "", pU2Schema.SchemaName, pTableName, "VIEW");
     }
    }
    else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
     UDView ll_UDView = new UDView();
     lU2View_collection = ll_UDView.GetViews(con, pU2Schema.SchemaName, pTableName, "VIEW");
    }
    return lU2View_collection;
   }
  }
  public System.Data.DataTableReader GetPrimaryKeysAsDataReader(U2Connection pConnection, string pTableName) {
   return U2MapUtil.toDataTable(GetPrimaryKeys(pConnection, pTableName)).CreateDataReader();
  }
  /// <summary>
  /// Has the same open-connection check and schema choice as GetTables(U2Connection). For UniVerse
  /// the connection's schema name is passed in both IsU2Files cases, so no "." substitution happens
  /// here. UDPrimaryKey takes an extra leading argument, passed empty.
  /// </summary>
  public System.Collections.Generic.List<U2PrimaryKey> GetPrimaryKeys(U2Connection pConnection, string pTableName) {
   System.Collections.Generic.List<U2PrimaryKey> lU2PrimaryKey_collection = null;

   if (pConnection == null) {
    throw new System.ArgumentNullException("U2Connection in null.");
   }
   if (pConnection.State == System.Data.ConnectionState.Closed) {
    throw ADP.ClosedConnectionError();
   }

   string pSchemaName = string.Empty;
   if (pConnection.SchemaCollection != null && pConnection.SchemaCollection.Count > 0) {
    pSchemaName = pConnection.SchemaCollection[0];
   }

   if (pConnection.ServerType == "uvcs" || string.Compare(pConnection.ServerType, "universe", true) == 0) {
    UVPrimaryKey ll_UVPrimaryKey = new UVPrimaryKey();
    if (pConnection.IsU2Files) {
     lU2PrimaryKey_collection = ll_UVPrimaryKey.GetPrimaryKeys(pConnection, pSchemaName, pTableName);
    }
    else {
     lU2PrimaryKey_collection = ll_UVPrimaryKey.GetPrimaryKeys(pConnection, pSchemaName, pTableName);
    }
   }
   else if (pConnection.ServerType == "udcs" || string.Compare(pConnection.ServerType, "unidata", true) == 0) {
    UDPrimaryKey ll_UDPrimaryKey = new UDPrimaryKey();
    lU2PrimaryKey_collection = ll_UDPrimaryKey.GetPrimaryKeys(pConnection, "", pSchemaName, pTableName);
   }
   return lU2PrimaryKey_collection;
  }
  /// <summary>
  /// Account form. The schema name always comes from pU2Schema, so pU2Schema must be non-null for
  /// either server family. The connection is disposed after the lookup.
  /// </summary>
  public System.Collections.Generic.List<U2PrimaryKey> GetPrimaryKeys(U2Account pU2Account, U2Schema pU2Schema, string pTableName) {
   System.Collections.Generic.List<U2PrimaryKey> lU2PrimaryKey_collection = null;
   
   if (pU2Account == null) {
    throw new System.ArgumentNullException("U2Account in null.");
   }
   using (U2Connection con = GetActiveSQLConnection(pU2Account)) {
    if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
     UVPrimaryKey ll_UVPrimaryKey = new UVPrimaryKey();
     if (con.IsU2Files) {
      lU2PrimaryKey_collection = ll_UVPrimaryKey.GetPrimaryKeys(con, pU2Schema.SchemaName, pTableName);
     }
     else {
      lU2PrimaryKey_collection = ll_UVPrimaryKey.GetPrimaryKeys(con, pU2Schema.SchemaName, pTableName);
     }
    }
    else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
     UDPrimaryKey ll_UDPrimaryKey = new UDPrimaryKey();
     lU2PrimaryKey_collection = ll_UDPrimaryKey.GetPrimaryKeys(con, "", pU2Schema.SchemaName, pTableName);
    }
   }
   return lU2PrimaryKey_collection;
  }
  /// <summary>
  /// Finds foreign keys for pFKTableName over the caller's connection, which is left open; only the
  /// command is disposed. For UniVerse it first looks up the base file behind that table by running
  /// a CALL to *HS.FILEINFO and scanning its rows. It then passes that base file to UVForeignKey as
  /// the primary-key table.
  /// </summary>
  public System.Collections.Generic.List<U2ForeignKey> GetForeignKeys(U2Connection pConnection, U2Schema pU2Schema, string pFKTableName) {
   using (U2Command lCmd = pConnection.CreateCommand())
   {
    System.Collections.Generic.List<U2ForeignKey> lU2ForeignKey_collection = null;
    string pPKTableName = string.Empty;
    if (pConnection == null) {
     throw new System.ArgumentNullException("pConnection in null.");
    }
    if (pConnection.ServerType == "uvcs" || pConnection.ServerType.ToLower() == "universe") {
     UVForeignKey ll_UVforeign = new UVForeignKey();
     // Each result row must hold its data in the first column as one comma-separated string of at
     // least seven quoted fields.
     string vCmdString = "CALL *HS.FILEINFO('','SQLTAB','1')";
     lCmd.CommandText = vCmdString;
     U2.Data.Client.U2DataReader vDataReader = lCmd.ExecuteReader();
     System.Data.DataTable vDataTableLoad = new System.Data.DataTable();
     vDataTableLoad.Load(vDataReader);
     System.Data.DataTable vDataTable = new System.Data.DataTable();
     System.Data.DataColumn colTableName = new System.Data.DataColumn("TableName");
     vDataTable.Columns.Add(colTableName);
     System.Data.DataColumn colBaseFileName = new System.Data.DataColumn("BaseFileName");
     vDataTable.Columns.Add(colBaseFileName);
     System.Data.DataColumn colTableExpression = new System.Data.DataColumn("TableExpression");
     vDataTable.Columns.Add(colTableExpression);
     System.Data.DataColumn colAssociation = new System.Data.DataColumn("Association");
     vDataTable.Columns.Add(colAssociation);
     System.Data.DataColumn colSlistName = new System.Data.DataColumn("SlistName");
     vDataTable.Columns.Add(colSlistName);
     System.Data.DataColumn colAccessSetting = new System.Data.DataColumn("AccessSetting");
     vDataTable.Columns.Add(colAccessSetting);
     System.Data.DataColumn colDescription = new System.Data.DataColumn("Description");
     vDataTable.Columns.Add(colDescription);

     // Each string is split on commas and every single quote is removed from the first seven
     // parts. So "'T1','BASE1',..." becomes TableName T1 and BaseFileName BASE1. A value with
     // fewer than seven parts makes the indexing throw.
     foreach (System.Data.DataRow vRow in vDataTableLoad.Rows)
     {
      string vValue = (string)vRow[0];
      string[] vnew = vValue.Split(',');
      System.Data.DataRow vNewRow = vDataTable.NewRow();
      vNewRow[0] = System.Text.RegularExpressions.Regex.Replace(vnew[0], "'", "");
      vNewRow[1] = System.Text.RegularExpressions.Regex.Replace(vnew[1], "'", "");
      vNewRow[2] = System.Text.RegularExpressions.Regex.Replace(vnew[2], "'", "");
      vNewRow[3] = System.Text.RegularExpressions.Regex.Replace(vnew[3], "'", "");
      vNewRow[4] = System.Text.RegularExpressions.Regex.Replace(vnew[4], "'", "");
      vNewRow[5] = System.Text.RegularExpressions.Regex.Replace(vnew[5], "'", "");
      vNewRow[6] = System.Text.RegularExpressions.Regex.Replace(vnew[6], "'", "");
      vDataTable.Rows.Add(vNewRow);
      vDataTable.AcceptChanges();
     }
     // The first row whose TableName equals pFKTableName exactly gives the primary-key table. With
     // no match, pPKTableName stays empty and is passed on that way.
     foreach (System.Data.DataRow vRow in vDataTable.Rows)
     {
      if ((string)vRow["TableName"] == pFKTableName)
      {
       pPKTableName = (string)vRow["BaseFileName"];
       break;
      }
     }
     if (pConnection.IsU2Files) {
      lU2ForeignKey_collection = ll_UVforeign.GetForeignKeys(pConnection, "", ".", pPKTableName, "", ".", pFKTableName);
     }
     else {
      lU2ForeignKey_collection = ll_UVforeign.GetForeignKeys(pConnection, "", pU2Schema.SchemaName, pPKTableName, "", pU2Schema.SchemaName, pFKTableName);
     }
    }
    else if (pConnection.ServerType == "udcs" || pConnection.ServerType == "unidata") {
     UDForeignKey ll_UDforeign = new UDForeignKey();
     lU2ForeignKey_collection = ll_UDforeign.GetForeignKeys(pConnection, "", pU2Schema.SchemaName, pPKTableName, "", pU2Schema.SchemaName, pFKTableName);
    }
    return lU2ForeignKey_collection;
   }
  }
  /// <summary>
  /// Account form where the caller names both tables, so no *HS.FILEINFO lookup is made. The
  /// connection is obtained and disposed here.
  /// </summary>
  public System.Collections.Generic.List<U2ForeignKey> GetForeignKeys(U2Account pU2Account, U2Schema pU2Schema, string pPKTableName, string pFKTableName) {
   System.Collections.Generic.List<U2ForeignKey> lU2ForeignKeys_collection = null;
   if (pU2Account == null) {
    throw new System.ArgumentNullException("U2Account in null.");
   }
   using (U2Connection con = GetActiveSQLConnection(pU2Account)) {
    if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
     UVForeignKey ll_UVforeign = new UVForeignKey();
     if (con.IsU2Files) {
      lU2ForeignKeys_collection = ll_UVforeign.GetForeignKeys(con, "", ".", pPKTableName, "", ".", pFKTableName);
     }
     else {
      lU2ForeignKeys_collection = ll_UVforeign.GetForeignKeys(con, "", pU2Schema.SchemaName, pPKTableName, "", pU2Schema.SchemaName, pFKTableName);
     }
    }
    else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
     UDForeignKey ll_UDforeign = new UDForeignKey();
     lU2ForeignKeys_collection = ll_UDforeign.GetForeignKeys(con, "", pU2Schema.SchemaName, pPKTableName, "", pU2Schema.SchemaName, pFKTableName);
    }
   }
   return lU2ForeignKeys_collection;
  }
  /// <summary>
  /// Takes the schema as a plain string and passes it straight through, except that UniVerse U2
  /// files use ".". pUnique and pReserved go to the index helpers unchanged.
  /// </summary>
  public System.Collections.Generic.List<U2Index> GetIndexes(U2Account pU2Account, string pU2Schema, string pTableName, short pUnique, short pReserved) {
   System.Collections.Generic.List<U2Index> lU2Indexes_collection = null;
   
   using (U2Connection con = GetActiveSQLConnection(pU2Account)) {
    if (pU2Account == null) {
     throw new System.ArgumentNullException("U2Account in null.");
    }
    if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
     UVIndexes ll_UVindexes = new UVIndexes();
     if (con.IsU2Files) {
      lU2Indexes_collection = ll_UVindexes.GetIndexes(con, "", ".", pTableName, pUnique, pReserved);
     }
     else {
      lU2Indexes_collection = ll_UVindexes.GetIndexes(con, "", pU2Schema, pTableName, pUnique, pReserved);
     }
    }
    else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
     UDIndexes ll_UDindexes = new UDIndexes();
     lU2Indexes_collection = ll_UDindexes.GetIndexes(con, "", pU2Schema, pTableName, pUnique, pReserved);
    }
   }
   return lU2Indexes_collection;
  }
  /// <summary>
  /// Same as the string overload, but reads the name from pU2Schema.SchemaName, so pU2Schema must
  /// be non-null unless UniVerse U2 files substitute ".".
  /// </summary>
  public System.Collections.Generic.List<U2Index> GetIndexes(U2Account pU2Account, U2Schema pU2Schema, string pTableName, short pUnique, short pReserved) {
   System.Collections.Generic.List<U2Index> lU2Indexes_collection = null;
   if (pU2Account == null) {
    throw new System.ArgumentNullException("U2Account in null.");
   }
   using (U2Connection con = GetActiveSQLConnection(pU2Account)) {
    if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
     UVIndexes ll_UVindexes = new UVIndexes();
     if (con.IsU2Files) {
      lU2Indexes_collection = ll_UVindexes.GetIndexes(con, "", ".", pTableName, pUnique, pReserved);
     }
     else {
      lU2Indexes_collection = ll_UVindexes.GetIndexes(con, "", pU2Schema.SchemaName, pTableName, pUnique, pReserved);
     }
    }
    else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
     UDIndexes ll_UDindexes = new UDIndexes();
     lU2Indexes_collection = ll_UDindexes.GetIndexes(con, "", pU2Schema.SchemaName, pTableName, pUnique, pReserved);
    }
   }
   return lU2Indexes_collection;
  }
  /// <summary>
  /// The connection is obtained only inside the matched branch, so an unmatched server type obtains
  /// none and returns null.
  /// </summary>
  public System.Collections.Generic.List<U2DataTypes> GetDataTypes(U2Account pU2Account) {
   System.Collections.Generic.List<U2DataTypes> lU2Datatypes_collection = null;
   
   if (pU2Account == null) {
    throw new System.ArgumentNullException("U2Account in null.");
   }

   if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
    UVDataTypes ll_UVDataTypes = new UVDataTypes();
    using (U2Connection con = GetActiveSQLConnection(pU2Account))
    {
     if (con.IsU2Files)
     {
      lU2Datatypes_collection = ll_UVDataTypes.GetDataTypes(con);
     }
     else
     {
      lU2Datatypes_collection = ll_UVDataTypes.GetDataTypes(con);
     }
    }
   }
   else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
    UDDataTypes ll_UDDataTypes = new UDDataTypes();
    using (U2Connection con = GetActiveSQLConnection(pU2Account)) {
     lU2Datatypes_collection = ll_UDDataTypes.GetDataTypes(con);
    }
   }
   return lU2Datatypes_collection;
  }
  /// <summary>
  /// Reserved words are read from the connection alone with no schema involved. The result is null
  /// for an unmatched server type.
  /// </summary>
  public System.Collections.Generic.List<U2ReservedWords> GetReservedWords(U2Account pU2Account) {
   System.Collections.Generic.List<U2ReservedWords> lU2Datatypes_collection = null;
   using (U2Connection con = GetActiveSQLConnection(pU2Account)) {
    if (pU2Account == null) {
     throw new System.ArgumentNullException("U2Account in null.");
    }
    if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
     UVReservedWords ll_UVReservedWords = new UVReservedWords();
     if (con.IsU2Files) {
      lU2Datatypes_collection = ll_UVReservedWords.GetReservedWords(con);
     }
     else {
      lU2Datatypes_collection = ll_UVReservedWords.GetReservedWords(con);
     }
    }
    else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
     UDReservedWords ll_UDReservedWords = new UDReservedWords();
     lU2Datatypes_collection = ll_UDReservedWords.GetReservedWords(con);
    }
   }
   return lU2Datatypes_collection;
  }
  /// <summary>
  /// Reads the account and schema from the file itself and forwards them to the three-argument
  /// overload. A file with no account ends in that overload's ArgumentNullException.
  /// </summary>
  public System.Collections.Generic.List<U2Attribute> GetAttributes(U2File pU2File) {
   U2Account lAccount = pU2File.Account;
   U2Schema lSchema = pU2File.Schema;
   return GetAttributes(lAccount, lSchema, pU2File);
  }
  /// <summary>
  /// Takes the account from the schema and forwards to the three-argument overload.
  /// </summary>
  public System.Collections.Generic.List<U2Attribute> GetAttributes(U2Schema pU2Schema, U2File pU2File) {
   U2Account lAccount = pU2Schema.Account;
   return GetAttributes(lAccount, pU2Schema, pU2File);  
  }
  /// <summary>
  /// Reader form of the three-argument GetAttributes.
  /// </summary>
  public System.Data.DataTableReader GetAttributesAsDataReader(U2Account pU2Account, U2Schema pU2Schema, U2File pU2File) {
   return U2MapUtil.toDataTable(GetAttributes(pU2Account, pU2Schema, pU2File)).CreateDataReader();
  }
  /// <summary>
  /// Session-based attribute lookup for either family. The account, schema and file are passed on
  /// together to UVAttribute or UDAttribute.
  /// </summary>
  public System.Collections.Generic.List<U2Attribute> GetAttributes(U2Account pU2Account, U2Schema pU2Schema, U2File pU2File) {
   System.Collections.Generic.List<U2Attribute> lU2Attribute_collection = null;
   if (pU2Account == null) {
    throw new System.ArgumentNullException("U2Account in null.");
   }
   if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
    UVAttribute ll_UVattr = new UVAttribute();
    U2.Data.Client.UO.UniSession ll_UniSession = GetActiveSession(pU2Account);
    lU2Attribute_collection = ll_UVattr.GetAttributes(ll_UniSession, pU2Account, pU2Schema, pU2File);
   }
   else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
    UDAttribute ll_UDattr = new UDAttribute();
    U2.Data.Client.UO.UniSession ll_UniSession = GetActiveSession(pU2Account);
    lU2Attribute_collection = ll_UDattr.GetAttributes(ll_UniSession, pU2Account, pU2Schema, pU2File);
   }
   return lU2Attribute_collection;
  }
  /// <summary>
  /// Uses a session the caller already holds instead of getting one, and dispatches on that
  /// session's ServerType. The long names are lower-cased before comparison, so "UniVerse" matches
  /// but "UVCS" does not.
  /// </summary>
  public System.Collections.Generic.List<U2Attribute> GetAttributes(Client.UO.UniSession pUniSession, U2File pU2File) {
   System.Collections.Generic.List<U2Attribute> lU2Attribute_collection = null;
   if (pUniSession == null) {
    throw new System.ArgumentNullException("pUniSession in null.");
   }
   if (pUniSession.ServerType == "uvcs" || pUniSession.ServerType.ToLower() == "universe") {
    UVAttribute ll_UVattr = new UVAttribute();
    lU2Attribute_collection = ll_UVattr.GetAttributes(pUniSession, pU2File);
   }
   else if (pUniSession.ServerType == "udcs" || pUniSession.ServerType.ToLower() == "unidata") {
    UDAttribute ll_UDattr = new UDAttribute();
    lU2Attribute_collection = ll_UDattr.GetAttributes(pUniSession, pU2File);
   }
   return lU2Attribute_collection;
  }
  /// <summary>
  /// This method and GetAttributesUsingUci(U2Connection, string) both check the connection and
  /// delegate to GetAttrUsingUci, so they return the same result.
  /// </summary>
  public System.Collections.Generic.List<U2Attribute> GetAttributes(U2Connection pCon, string pU2FileName) {
   System.Collections.Generic.List<U2Attribute> lU2Attribute_collection = null;
   if (pCon == null) {
    throw new System.ArgumentNullException("pCon in null.");
   }
   lU2Attribute_collection = GetAttrUsingUci(pCon, pU2FileName, lU2Attribute_collection);
   return lU2Attribute_collection;
  }
  public System.Collections.Generic.List<U2Attribute> GetAttributesUsingUci(U2Connection pCon, string pU2FileName) {
   System.Collections.Generic.List<U2Attribute> lU2Attribute_collection = null;
   if (pCon == null) {
    throw new System.ArgumentNullException("pCon in null.");
   }
   lU2Attribute_collection = GetAttrUsingUci(pCon, pU2FileName, lU2Attribute_collection);
   return lU2Attribute_collection;
  }
  /// <summary>
  /// Rebuilds account details from the connection string's Server, User ID, Password, ServerType,
  /// RpcServiceType and Database keys. It wraps them in a new schema and a file named pU2FileName,
  /// then passes these with the live connection to UVAttribute or UDAttribute. An unmatched server
  /// type returns the list passed in, which both callers pass as null.
  /// </summary>
  private static System.Collections.Generic.List<U2Attribute> GetAttrUsingUci(U2Connection pCon, string pU2FileName, System.Collections.Generic.List<U2Attribute> lU2Attribute_collection) {
	  U2Account lAccount = new U2Account();
	  U2ConnectionStringBuilder lConBuilder = new U2ConnectionStringBuilder(pCon.ConnectionString);
	  string serverName = (string)lConBuilder["Server"];
	  string userName = (string)lConBuilder["User ID"];
	  string pwd = (string)lConBuilder["Password"];
	  string serverType = (string)lConBuilder["ServerType"];
	  string rpcServiceType = (string)lConBuilder["RpcServiceType"];
	  string accountName = (string)lConBuilder["Database"];
	  lAccount.ServerName = serverName;
	  lAccount.UserName = userName;
	  lAccount.Password = pwd;
	  lAccount.ServerType = serverType;
	  lAccount.RpcServiceType = rpcServiceType;
	  lAccount.AccountName = accountName;
	  U2Schema lSchema = new U2Schema(lAccount);
	  U2File lFile = new U2File(lAccount, lSchema, pU2FileName);
	  // Dispatch uses the connection's own ServerType, not the value just read from the connection
	  // string.
	  if (pCon.ServerType == "uvcs" || pCon.ServerType.ToLower() == "universe")
	  {
		  UVAttribute uvAttr = new UVAttribute();
		  lU2Attribute_collection = uvAttr.GetAttributesUsingUci(pCon, lAccount, lSchema, lFile);
	  }
	  else if (pCon.ServerType == "udcs" || pCon.ServerType.ToLower() == "unidata")
	  {
		  UDAttribute udAttr = new UDAttribute();
		  lU2Attribute_collection = udAttr.GetAttributesUsingUci(pCon, lAccount, lSchema, lFile);
	  }
	  return lU2Attribute_collection;
  }
  /// <summary>
  /// Despite the name, only UniVerse reads attributes over SQL, using a connection that is disposed
  /// afterwards. UniData goes through a session and the session-based GetAttributes.
  /// </summary>
  public System.Collections.Generic.List<U2Attribute> GetAttributesUsingUci(U2Account pU2Account, U2Schema pU2Schema, U2File pU2File) {
   System.Collections.Generic.List<U2Attribute> lU2Attribute_collection = null;
   if (pU2Account == null) {
    throw new System.ArgumentNullException("U2Account in null.");
   }
   if (pU2Account.ServerType == "uvcs" || pU2Account.ServerType == "universe") {
    UVAttribute ll_UVattr = new UVAttribute();
    using (U2Connection lcon = GetActiveSQLConnection(pU2Account)) {
     lU2Attribute_collection = ll_UVattr.GetAttributesUsingUci(lcon, pU2Account, pU2Schema, pU2File);
    }
   }
   else if (pU2Account.ServerType == "udcs" || pU2Account.ServerType == "unidata") {
    UDAttribute ll_UDattr = new UDAttribute();
    U2.Data.Client.UO.UniSession ll_UniSession = GetActiveSession(pU2Account);
    lU2Attribute_collection = ll_UDattr.GetAttributes(ll_UniSession, pU2Account, pU2Schema, pU2File);
   }
   return lU2Attribute_collection;
  }
 }
}
