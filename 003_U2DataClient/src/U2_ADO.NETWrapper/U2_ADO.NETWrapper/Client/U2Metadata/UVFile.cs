/*
 * Builds lists of U2File entries describing the files of a UniVerse account, by three routes. The
 * first runs a VOC query through the *GETXMLSUB procedure and parses its XML reply. The second
 * makes two calls to the *XTOOLSUB subroutine over a UniSession, and the third issues the same two
 * calls as CALL commands over a U2Connection. The first two routes share a static cache keyed on
 * session credentials, host, server and service type and account name, so whichever runs first for
 * a key also supplies the other's result until ClearCache empties it. Both cached routes drop
 * names held in the static ignore list, which the constructor fills; the U2Connection route
 * neither caches nor filters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics;
using U2.Data.Client.UO;
using U2.Data.Client.Common;
using U2.Data.Client.U2Reflection;

namespace U2.Data.Client.U2Metadata
{
    /// <summary>
    /// Inherits GetFMMark and GetVMMark from UVRoot; the XTOOLSUB route uses them to split the
    /// subroutine's reply.
    /// </summary>
    class UVFile : UVRoot
    {
        /// <summary>
        /// Static cache shared by every instance and thread, mapping a session-plus-account key to
        /// the list built for it; all reads and writes lock on this dictionary.
        /// </summary>
        static Dictionary<string, List<U2File>> m_CacheU2Files = new Dictionary<string, List<U2File>>();
        /// <summary>
        /// Static names compared case-sensitively against each reflected file name; a match drops
        /// that file from the cached routes. It is static, so entries added by one instance are
        /// seen by all.
        /// </summary>
        static List<string> m_IgnoreFileList = new List<string>();

        /// <summary>
        /// Empties the shared cache so the next GetFiles or GetFilesUsingXTOOLSUBBDT call for any
        /// key queries the server again.
        /// </summary>
        public static void ClearCache()
        {
            lock (m_CacheU2Files)
            {
                m_CacheU2Files.Clear();
            }
        }

        /// <summary>
        /// Fills the shared ignore list; the cached routes read it while filtering.
        /// </summary>
        public UVFile()
        {
            m_IgnoreFileList.Add("VOC");
            m_IgnoreFileList.Add("UV_VIEWS");
            m_IgnoreFileList.Add("UV_USERS");
            m_IgnoreFileList.Add("UV_TABLES");
            m_IgnoreFileList.Add("UV_SCHEMA");
            m_IgnoreFileList.Add("UV_COLUMNS");
            m_IgnoreFileList.Add("UV_ASSOC");
            m_IgnoreFileList.Add("UV.SAVEDLISTS");
            m_IgnoreFileList.Add("UV.ACCOUNT");
            m_IgnoreFileList.Add("UNIVERSE.VOCLIB");
            m_IgnoreFileList.Add("UNIVERSE.STAT.FILE");
            m_IgnoreFileList.Add("UNIVERSE.MENU.FILE");
            m_IgnoreFileList.Add("UNIVERSE.INCLUDE");
            m_IgnoreFileList.Add("SYS.MESSAGE");
            m_IgnoreFileList.Add("SYS.TERMINALS");
            m_IgnoreFileList.Add("SYS.HELP");
            m_IgnoreFileList.Add("REVISE.PROCESSES");
            m_IgnoreFileList.Add("REVISE.DISCUSSIONS");
            m_IgnoreFileList.Add("BP");
            m_IgnoreFileList.Add("CATALOG.UV_ASSOC");
            m_IgnoreFileList.Add("CATALOG.UV_COLUMNS");
            m_IgnoreFileList.Add("AE_DOC");
            m_IgnoreFileList.Add("APP.PROGS");
            m_IgnoreFileList.Add("BASIC.HELP");
            m_IgnoreFileList.Add("BCI.HELP");
            m_IgnoreFileList.Add("BLTRS");
            m_IgnoreFileList.Add("DICT.DICT");
            m_IgnoreFileList.Add("DICT.PICK");
            m_IgnoreFileList.Add("EDA_DATASOURCE");
            m_IgnoreFileList.Add("EDA_DRIVER");
            m_IgnoreFileList.Add("EDA_EXCEPTION");
            m_IgnoreFileList.Add("GLOBAL.CATDIR");
            m_IgnoreFileList.Add("HS_FILE_ACCESS");
            m_IgnoreFileList.Add("NEWACC");
            m_IgnoreFileList.Add("SQL.HELP");
            m_IgnoreFileList.Add("HELP.FILE");
            m_IgnoreFileList.Add("PTERM.FILE");
            m_IgnoreFileList.Add("ERRMSG");
            m_IgnoreFileList.Add("CATALOG.UV_SCHEMA");
            m_IgnoreFileList.Add("CATALOG.UV_TABLES");
            m_IgnoreFileList.Add("CATALOG.UV_USERS");
            m_IgnoreFileList.Add("CATALOG.UV_VIEWS");
        }

        /// <summary>
        /// Returns the account's files from the VOC query in GetU2FileList, filtered and cached
        /// under the session and account key; pU2Schema is not read.
        /// </summary>
        public List<U2File> GetFiles(UniSession pUniSession, U2Account pU2Account, U2Schema pU2Schema)
        {
            List<U2File> u2FileList = new List<U2File>();
            // The null check runs before the try, so an ArgumentNullException here is traced only
            // at warning level and never reaches the error-level trace below.
            if (pU2Account == null || pUniSession == null)
            {
                String str = "U2Account/UniSession in null in UVFile::public List<U2File> GetFiles(UniSession pUniSession,U2Account pU2Account, U2Schema pU2Schema)";
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), str);
                throw new ArgumentNullException("U2Account/UniSession in null.");
            }
            try
            {
                // Concatenates the parts with no separator, so e.g. user "ab" plus password "c"
                // gives the same key prefix as user "a" plus password "bc".
                string key = pUniSession.UserName + pUniSession.Password + pUniSession.HostName + pUniSession.ServerType + pUniSession.RpcServiceType + pU2Account.AccountName;
                List<U2File> cached;
                bool found;
                // Only the lookup is locked; two callers that miss at once each build a list, and
                // the later store at the end replaces the earlier one.
                lock (m_CacheU2Files)
                {
                    found = m_CacheU2Files.TryGetValue(key, out cached);
                }
                if (found)
                {
                    string str = "return cache value in UVFile::public List<U2File> GetFiles(UniSession pUniSession,U2Account pU2Account, U2Schema pU2Schema)";
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), str);
                    // Returns the cached List instance itself, so every caller for this key shares
                    // one list object.
                    return cached;
                }
                else
                {
                    // Reads the VOC listing as XML through *GETXMLSUB on the session's
                    // U2Connection.
                    List<U2FileForReflection> lU2AccountForReflectionList = this.GetU2FileList(pUniSession);
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), "lU2AccountForReflectionList' count:" + lU2AccountForReflectionList.Count.ToString());
                    foreach (U2FileForReflection lU2FileForReflection in lU2AccountForReflectionList)
                    {
                        try
                        {
                            // Exact, case-sensitive match against the ignore list; "voc" would not
                            // be skipped, but "VOC" would.
                            if (m_IgnoreFileList.Exists(delegate(string p)
                                {
                                    return p.Equals(lU2FileForReflection.Name);
                                })
                                )
                                continue;

                            // Skips names that both begin and end with "&", e.g. "&SAVEDLISTS&"; a
                            // lone "&" also matches because it starts and ends with that
                            // character.
                            if (lU2FileForReflection.Name.StartsWith("&") && lU2FileForReflection.Name.EndsWith("&"))
                                continue;

                            // Drops entries whose path contains "sql/catalog" as a substring
                            // anywhere in it.
                            if (lU2FileForReflection.FilePath.Contains("sql/catalog"))
                                continue;

                            // Each file gets a fresh U2Schema built from the account, an empty
                            // schema name and database, and no attributes.
                            U2File lU2File = new U2File(pU2Account, string.Empty);
                            lU2File.Name = lU2FileForReflection.Name;
                            lU2File.Description = lU2FileForReflection.Description;
                            lU2File.FilePath = lU2FileForReflection.FilePath;
                            lU2File.DictionaryPath = lU2FileForReflection.DictPath;
                            lU2File.SchemaName = string.Empty;
                            lU2File.Schema = new U2Schema(pU2Account);
                            lU2File.U2Attributes = null;
                            lU2File.Database = string.Empty;
                            u2FileList.Add(lU2File);
                        }
                        catch (Exception sex)
                        {
                            // A failure on one entry is traced and that entry is skipped; the
                            // remaining entries are still processed.
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), "Error: Cannot add file" + lU2FileForReflection.Name + sex.Message);
                            continue;
                        }
                    }
                    // Stores the list even when empty, so an account with no usable files is also
                    // served from the cache on the next call.
                    lock (m_CacheU2Files)
                    {
                        m_CacheU2Files[key] = u2FileList;
                    }
                }
            }
            catch (Exception lex)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Error: in GetFiles()" + lex.Message + lex.StackTrace);
                // Rethrows the same exception object after the error trace; callers see what the
                // inner code threw.
                throw lex;
            }
            return u2FileList;
        }



        /// <summary>
        /// Builds the same kind of list as GetFiles, but asks the *XTOOLSUB subroutine for the
        /// files instead of running the VOC query, and applies only the ignore-list filter. It
        /// shares GetFiles' cache and key.
        /// </summary>
        public List<U2File> GetFilesUsingXTOOLSUBBDT(UniSession pUniSession, U2Account pU2Account, U2Schema pU2Schema)
        {
            List<U2File> u2FileList = new List<U2File>();

            if (pU2Account == null || pUniSession == null)
            {
                string msg="U2Account/UniSession in null in UVFile::public List<U2File> GetFiles(UniSession pUniSession,U2Account pU2Account, U2Schema pU2Schema)";
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), msg);

                throw new ArgumentNullException("U2Account/UniSession in null.");
            }

            try
            {
                string key = pUniSession.UserName + pUniSession.Password + pUniSession.HostName + pUniSession.ServerType + pUniSession.RpcServiceType + pU2Account.AccountName;

                List<U2File> cached;
                bool found;
                lock (m_CacheU2Files)
                {
                    found = m_CacheU2Files.TryGetValue(key, out cached);
                }
                if (found)
                {
                    string str = "return cache value in UVFile::public List<U2File> GetFiles(UniSession pUniSession,U2Account pU2Account, U2Schema pU2Schema)";
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), str);
                    return cached;
                }

                // The subroutine takes four arguments: option, data (target in, extra data out),
                // output data or message, and error code.
                int iargCount = 4;
                string subName = "*XTOOLSUB";
                string[] strargs = new string[iargCount];

                //subname,Option<call,retcode,data,err code>
                UniSubroutine subroutine0 = pUniSession.CreateUniSubroutine(subName, iargCount);
                // Option "0" initialises the subroutine; it must succeed before the option "3"
                // request.
                subroutine0.SetArg(0, "0");//option
                subroutine0.SetArg(1, "");
                subroutine0.SetArg(2, "");
                subroutine0.SetArg(3, "");
                subroutine0.Call();
                // Output arguments are read by index; index 3 carries the error code, and any
                // value other than "0" counts as failure.
                UniDynArray dynItem1 = subroutine0.GetArgDynArray(1);
                UniDynArray outMsg = subroutine0.GetArgDynArray(2);

                UniDynArray errCode = subroutine0.GetArgDynArray(3);
                // Arrays are zero based
                if (errCode.StringValue != "0")
                {
                    // Combines the output message and error code, e.g. "msg:12", into the
                    // exception text.
                    string strErrorMsg = outMsg.StringValue + ":" + errCode.StringValue;
                    string msg = "*XTOOLSUB subroutine initilization failed. Error:" + strErrorMsg;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), msg);
                    throw new Exception(msg);
                }

                // Clear Args
                subroutine0.ResetArgs();

                /*
                 *  Parameters for XTOOLSUB to retrieve reflected files:
                 *  BDT ---------------------
                    pOption = 3 // BDT
                    pTargetData:  Account Name
                 */
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), "passed option 0");
                // Option "3" with the account name in argument 1 returns the account's files in
                // argument 2 as one dynamic-array string.
                subroutine0.SetArg(0, "3");//option, option 3 is for getting files for reflection
                subroutine0.SetArg(1, pU2Account.AccountName);
                subroutine0.SetArg(2, "");
                subroutine0.SetArg(3, "");

                subroutine0.Call();

                UniDynArray dynItem2 = subroutine0.GetArgDynArray(1);
                // Argument 2 holds the file data on success, and the error text when argument 3 is
                // not "0".
                UniDynArray u2VOCCollection = subroutine0.GetArgDynArray(2);
                UniDynArray errCode1 = subroutine0.GetArgDynArray(3);
                if (errCode1.StringValue != "0")
                {
                    string strErrorMsg = u2VOCCollection.StringValue + ":" + errCode1.StringValue;
                    string msg = "*XTOOLSUB subroutine failed for getting files. Error:" + strErrorMsg;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), msg);
                    throw new Exception(msg);
                }
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), "passed option 3");
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), "Output:" + u2VOCCollection.StringValue);

                // Maps the reply onto U2FileForReflection objects by reflection; the null second
                // argument is passed through as given.
                U2ReflectionClass lReflectionClass = new U2ReflectionClass(typeof(U2FileForReflection), null);

                List<U2FileForReflection> lU2AccountForReflectionList = null;
                try
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), "before GetEnumeratorFromMVHorizontal");
                    // Parses the reply horizontally: records split on the session's field mark and
                    // values within them on the value mark, as given by GetFMMark and GetVMMark.
                    lU2AccountForReflectionList = lReflectionClass.GetEnumeratorFromMVHorizontal<U2FileForReflection>(u2VOCCollection.StringValue, GetFMMark(pUniSession), GetVMMark(pUniSession), false);
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), "after GetEnumeratorFromMVHorizontal");
                    if (lU2AccountForReflectionList == null)
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), "lU2AccountForReflectionList is null");
                }
                catch (Exception ex)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), "Error: GetEnumeratorFromMVHorizontal failed" + ex.Message);
                    throw;
                }
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), "lU2AccountForReflectionList' count:" + lU2AccountForReflectionList.Count.ToString());
                foreach (U2FileForReflection lU2FileForReflection in lU2AccountForReflectionList)
                {
                    try
                    {
                        // Only the ignore list filters here; the "&" and "sql/catalog" checks in
                        // GetFiles are not applied on this route.
                        if (m_IgnoreFileList.Exists(delegate(string p)
                                {
                                    return p.Equals(lU2FileForReflection.Name);
                                })
                                )
                            continue;

                        // Populated exactly as in GetFiles, so both routes cache objects of the
                        // same shape.
                        U2File lU2File = new U2File(pU2Account, string.Empty);
                        lU2File.Name = lU2FileForReflection.Name;
                        lU2File.Description = lU2FileForReflection.Description;
                        lU2File.FilePath = lU2FileForReflection.FilePath;
                        lU2File.DictionaryPath = lU2FileForReflection.DictPath;
                        lU2File.SchemaName = string.Empty;
                        lU2File.Schema = new U2Schema(pU2Account);
                        lU2File.U2Attributes = null;
                        lU2File.Database = string.Empty;
                        u2FileList.Add(lU2File);
                    }
                    catch (Exception acx)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), "Error: Cannot add file" + lU2FileForReflection.Name + acx.Message);
                        continue;
                    }
                }
                // Writes to the cache slot GetFiles also reads, so a list built here is what
                // GetFiles returns for the same key.
                lock (m_CacheU2Files)
                {
                    m_CacheU2Files[key] = u2FileList;
                }
            }
            catch (Exception ex)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Error: in GetFiles()" + ex.Message + ex.StackTrace);
                // Rethrows after the error trace; the ArgumentNullException above is thrown
                // outside this try and skips this trace.
                throw ex;
            }
            return u2FileList;
        }


        /// <summary>
        /// Runs a VOC LIST command through the *GETXMLSUB stored procedure and turns each VOC
        /// element of the returned XML into a U2FileForReflection.
        /// </summary>
        private List<U2FileForReflection> GetU2FileList(UniSession pUniSession)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Warning), "private List<U2FileForReflection> GetU2FileList(UniSession pUniSession)");
            List<U2FileForReflection> U2ReflectionList = new List<U2FileForReflection>();
            try
            {
                // The command is created from the session's U2Connection and disposed when the
                // block ends.
                using (U2Command lCommand = pUniSession.U2Connection.CreateCommand())
                {
                    // Runs as a stored procedure named by CommandText, so the six parameters are
                    // passed positionally to *GETXMLSUB.
                    lCommand.CommandText = "*GETXMLSUB";
                    lCommand.Parameters.Clear();
                    lCommand.CommandType = System.Data.CommandType.StoredProcedure;

                    U2Parameter parameter1 = new U2Parameter();
                    parameter1.Direction = System.Data.ParameterDirection.InputOutput;


                    // Lists NAME, FILE.NAME, DICT.NAME and TYPE for VOC records whose F2 and F3 do
                    // not match ...!... and whose F1 starts with F, f, Q or q.
                    string pArg = string.Format(@"LIST VOC NAME FILE.NAME DICT.NAME  TYPE  WITH F2 UNLIKE ...!... AND F3 UNLIKE ...!... AND (F1 LIKE F... OR F1 LIKE f... OR F1 LIKE Q... OR F1 LIKE q...)");

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning), "Executing this command in GetU2FileList(...): " + pArg);

                    parameter1.Value = pArg;
                    parameter1.ParameterName = "@arg1";

                    // Parameters 2 to 6 start empty and are InputOutput, so the procedure can
                    // return values through them.
                    U2Parameter parameter2 = new U2Parameter();
                    parameter2.Direction = System.Data.ParameterDirection.InputOutput;
                    parameter2.Value = "";
                    parameter2.ParameterName = "@arg2";
                    U2Parameter parameter3 = new U2Parameter();
                    parameter3.Direction = System.Data.ParameterDirection.InputOutput;
                    parameter3.Value = "";
                    parameter3.ParameterName = "@arg3";

                    U2Parameter parameter4 = new U2Parameter();
                    parameter4.Direction = System.Data.ParameterDirection.InputOutput;
                    parameter4.Value = "";
                    parameter4.ParameterName = "@arg4";

                    U2Parameter parameter5 = new U2Parameter();
                    parameter5.Direction = System.Data.ParameterDirection.InputOutput;
                    parameter5.Value = "";
                    parameter5.ParameterName = "@arg5";

                    U2Parameter parameter6 = new U2Parameter();
                    parameter6.Direction = System.Data.ParameterDirection.InputOutput;
                    parameter6.Value = "";
                    parameter6.ParameterName = "@arg6";

                    // Order matters: the outputs below are read back by index 0 to 5.
                    lCommand.Parameters.Add(parameter1);
                    lCommand.Parameters.Add(parameter2);
                    lCommand.Parameters.Add(parameter3);
                    lCommand.Parameters.Add(parameter4);
                    lCommand.Parameters.Add(parameter5);
                    lCommand.Parameters.Add(parameter6);

                    // Outputs are read from the command's parameter collection after the call
                    // returns.
                    lCommand.ExecuteNonQuery();

                    // Argument 3 carries the XML; arguments 5 and 6 carry a message number and
                    // description that are only traced. ToString on a null Value throws, which the
                    // catch below wraps.
                    string lstrArg1 = lCommand.Parameters[0].Value.ToString();
                    string lstrArg2 = lCommand.Parameters[1].Value.ToString();
                    string lstrArg3 = lCommand.Parameters[2].Value.ToString();
                    string lstrArg4 = lCommand.Parameters[3].Value.ToString();
                    string lstrArg5 = lCommand.Parameters[4].Value.ToString();

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning),"In GetU2FileList()msg #"+lstrArg5);

                    string lstrArg6 = lCommand.Parameters[5].Value.ToString();
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Warning),"In GetU2FileList()msg description"+lstrArg6);
                    // Parses argument 3 as one XML element; an empty or malformed string throws
                    // and is wrapped as a U2 exception below.
                    var xmlDocument = XElement.Load(new System.IO.StringReader(lstrArg3));
                    // Takes only direct VOC children of the root element; deeper or differently
                    // named elements are ignored.
                    var _3PartyPrograms = from el in xmlDocument.Elements("VOC")
                                          select el;


                    // Each VOC element yields one object even when attributes are missing, e.g.
                    // <VOC NAME="X"/> gives Name "X" with the other properties left at their
                    // defaults.
                    foreach (var _3PartyProgram in _3PartyPrograms)
                    {
                        U2FileForReflection obj = new U2FileForReflection();
                        // TYPE is stored as Description, FILE.NAME as FilePath and DICT.NAME as
                        // DictPath.
                        if (_3PartyProgram.Attribute("NAME") != null)
                            obj.Name = _3PartyProgram.Attribute("NAME").Value;
                        if (_3PartyProgram.Attribute("TYPE") != null)
                            obj.Description = _3PartyProgram.Attribute("TYPE").Value;
                        if (_3PartyProgram.Attribute("FILE.NAME") != null)
                            obj.FilePath = _3PartyProgram.Attribute("FILE.NAME").Value;
                        if (_3PartyProgram.Attribute("DICT.NAME") != null)
                            obj.DictPath = _3PartyProgram.Attribute("DICT.NAME").Value;
                        U2ReflectionList.Add(obj);
                    }
                    UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Warning), "private List<U2FileForReflection> GetU2FileList(UniSession pUniSession)");

                }
            }
            catch (Exception ex)
            {
                string lstr = "Error in GetU2ReflectionClassList(). " + ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Error: in GetFiles()" + lstr + ex.StackTrace);

                // Any failure, including XML parsing, reaches the caller as the exception built by
                // U2Helper.GetU2Exception from the message, without the original exception object.
                throw U2Helper.GetU2Exception(lstr);
            }
            return U2ReflectionList;
        }

        /// <summary>
        /// Calls *XTOOLSUB through CALL statements on a U2Connection; the result is neither cached
        /// nor filtered, and pU2Schema is not read.
        /// </summary>
        public List<U2File> GetFilesUsingUci(U2Connection pCon, U2Account pU2Account, U2Schema pU2Schema)
        {
            List<U2File> u2FileList = new List<U2File>();
            if (pU2Account == null || pCon == null)
            {
                throw new ArgumentNullException("U2Account/U2Connection in null.");
            }

            try
            {
                // Option "0" initialises the subroutine; argument 4 returns the error code, with
                // "0" meaning success.
                string strArg1 = "0";
                string strArg2 = string.Empty;
                string strArg3 = string.Empty;
                string strArg4 = string.Empty;
                // Each ? maps in order to the four parameters added below.
                String strCall = "CALL *XTOOLSUB(?,?,?,?)";
                U2Parameter lArg1 = new U2Parameter();
                lArg1.Direction = ParameterDirection.InputOutput;
                lArg1.Value = strArg1;
                lArg1.ParameterName = "@arg1";
                U2Parameter lArg2 = new U2Parameter();
                lArg2.Direction = ParameterDirection.InputOutput;
                lArg2.Value = strArg2;
                lArg2.ParameterName = "@arg2";
                U2Parameter lArg3 = new U2Parameter();
                lArg3.Direction = ParameterDirection.InputOutput;
                lArg3.Value = strArg3;
                lArg3.ParameterName = "@arg3";
                U2Parameter lArg4 = new U2Parameter();
                lArg4.Direction = ParameterDirection.InputOutput;
                lArg4.Value = strArg4;
                lArg4.ParameterName = "@arg4";

                // The second call runs on its own command with new parameter objects; the first
                // command stays open until this block ends.
                using (U2Command lCommand = pCon.CreateCommand())
                {
                    lCommand.CommandText = strCall;
                    lCommand.Parameters.Add(lArg1);
                    lCommand.Parameters.Add(lArg2);
                    lCommand.Parameters.Add(lArg3);
                    lCommand.Parameters.Add(lArg4);
                    lCommand.ExecuteNonQuery();
                    // Casts the returned value to string, so a non-string value throws
                    // InvalidCastException, which the outer catch rethrows.
                    if ((string)lArg4.Value != "0")
                    {
                        throw new Exception("*XTOOLSUB subroutine initilization failed.");
                    }
                    // Option "3" requests the file metadata; argument 2 is left empty here,
                    // whereas the session route passes the account name.
                    strArg1 = "3";
                    strArg2 = string.Empty;
                    strArg3 = string.Empty;
                    strArg4 = string.Empty;
                    U2Parameter lArg1Get = new U2Parameter();
                    lArg1Get.Direction = ParameterDirection.InputOutput;
                    lArg1Get.Value = strArg1;
                    lArg1Get.ParameterName = "@arg1";
                    U2Parameter lArg2Get = new U2Parameter();
                    lArg2Get.Direction = ParameterDirection.InputOutput;
                    lArg2Get.Value = strArg2;
                    lArg2Get.ParameterName = "@arg2";
                    U2Parameter lArg3Get = new U2Parameter();
                    lArg3Get.Direction = ParameterDirection.InputOutput;
                    lArg3Get.Value = strArg3;
                    lArg3Get.ParameterName = "@arg3";
                    U2Parameter lArg4Get = new U2Parameter();
                    lArg4Get.Direction = ParameterDirection.InputOutput;
                    lArg4Get.Value = strArg4;
                    lArg4Get.ParameterName = "@arg4";


                    // The nested command is disposed before the outer one when the blocks end.
                    using (U2Command lCommand1 = pCon.CreateCommand())
                    {
                        lCommand1.CommandText = strCall;
                        lCommand1.Parameters.Add(lArg1Get);
                        lCommand1.Parameters.Add(lArg2Get);
                        lCommand1.Parameters.Add(lArg3Get);
                        lCommand1.Parameters.Add(lArg4Get);
                        lCommand1.ExecuteNonQuery();
                        // A non-"0" code stops the method with no partial list returned.
                        if ((string)lArg4Get.Value != "0")
                        {
                            throw new Exception("*XTOOLSUB subroutine  faile to get Files metadata.");
                        }
                         

                        // Argument 3 holds one row per file, separated by field marks.
                        string strGetArg3 = (string)lArg3Get.Value;
                        // Field and value marks come from the connection's UCI wrapper and are
                        // cast to char before splitting.
                        char lFm = (char)pCon._dbcWrapper._mUciConnectionWrapper.FieldMark;
                        // E.g. "A<VM>F<VM>/p<VM>/d<FM>B<VM>..." yields one U2File for each
                        // field-mark-separated row.
                        foreach (string filerow in strGetArg3.Split(lFm))
                        {
                            char lVm = (char)pCon._dbcWrapper._mUciConnectionWrapper.ValueMark;
                            // Values 0 to 3 are read by position, so a row with fewer than four
                            // values throws IndexOutOfRangeException and the whole call fails
                            // through the outer catch.
                            String[] filerowsArray = filerow.Split(lVm);
                            // Uses the parameterless constructor, so no account or schema is
                            // attached, unlike the other two routes.
                            U2File fileObj = new U2File();
                            fileObj.Name = filerowsArray[0];
                            fileObj.Description = filerowsArray[1];
                            fileObj.FilePath = filerowsArray[2];
                            fileObj.DictionaryPath = filerowsArray[3];
                            u2FileList.Add(fileObj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UniTrace.WriteLineIf( UniTrace.GetTraceCond(TraceLevel.Error),ex.Message+ ex.StackTrace);
                // Traces the message and stack trace at error level, then rethrows the same
                // exception object.
                throw ex;
            }
            return u2FileList;
        }
    }
}
