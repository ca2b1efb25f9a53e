/*
 * Lists the files (tables) of an account for metadata use by running a server-side listing,
 * turning each returned entry into a U2FileForReflection, dropping system, directory and ignored
 * entries, and wrapping the rest as U2File objects. GetFiles gets its entries from GetU2FileList,
 * which runs a VOC listing through the *GETXMLSUB stored procedure and parses the returned XML.
 * GetFilesUsingXTOOLSUBBDT gets them from three ordered XTOOLSUB subroutine calls. Both share one
 * static cache keyed by session identity and account, so whichever runs first for a key fills it
 * until ClearCache empties it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using U2.Data.Client;
using System.Data;
using U2.Data.Client.U2Reflection;
using U2.Data.Client.UO;
using U2.Data.Client.Common;
using System.Net.Sockets;
using System.Xml.Linq;
using System.Linq;


namespace U2.Data.Client.U2Metadata
{
    /// <summary>
    /// This class represents ALRALOR File. A database table is called a file in ALRALOR.
    /// </summary>
    /// <exclude/>
    internal class UDFile : UDRoot
    {
        
        
        #region Static

        /// <summary>
        /// Shared by every UDFile instance and by both listing methods, this maps a key built from
        /// session fields and the account name to the filtered list. The dictionary object itself
        /// serves as the lock. The stored list instance is handed out as is, so a caller that
        /// changes a returned list changes what later cache hits see.
        /// </summary>
        private static Dictionary<string, List<U2File>> m_CacheU2Files = new Dictionary<string, List<U2File>>();

        /// <summary>
        /// List of files that are left out of the file list
        /// </summary>
        private static List<string> m_IgnoreFileList = new List<string>();

        #endregion

        #region Constructor

        /// <summary>
        /// Public constructor.
        /// </summary>
        public UDFile()
        {
            // The names go into a static list, so they apply to every instance. Matching against
            // them below is exact and case-sensitive, which is why both voc and VOC appear; a name
            // such as Voc would not be skipped by this list.
            m_IgnoreFileList.Add("&MAP&");
            m_IgnoreFileList.Add("&report&");
            m_IgnoreFileList.Add("__SCHEMA__MAP");
            m_IgnoreFileList.Add("__SCHEMA__PROC");
            m_IgnoreFileList.Add("voc");
            m_IgnoreFileList.Add("VOC");
            m_IgnoreFileList.Add("VOC_SOURCE");
            m_IgnoreFileList.Add("__V__VIEW");
            m_IgnoreFileList.Add("_DEBUG_");
            m_IgnoreFileList.Add("_EDAMAP_");
            m_IgnoreFileList.Add("_ENCINFO_");
            m_IgnoreFileList.Add("_KEYSTORE_");
            m_IgnoreFileList.Add("_REPORT_");
            m_IgnoreFileList.Add("privilege");
            m_IgnoreFileList.Add("_SCREEN_");
            m_IgnoreFileList.Add("AE_COMS");
            m_IgnoreFileList.Add("ENGLISH.MSG");
            m_IgnoreFileList.Add("UD_SQLTABLES");
            m_IgnoreFileList.Add("FCallBas"); // This table has issues. Avoid it.
            

        }

        #endregion Constructor
        
        /// <summary>
        /// Clears the cached file lists.
        /// </summary>
        public static void ClearCache()
        {
            // Taking the same lock as the lookups keeps Clear from running while another thread
            // reads or stores an entry. After it, the next GetFiles or GetFilesUsingXTOOLSUBBDT
            // call for any key queries the server again.
            lock (m_CacheU2Files) m_CacheU2Files.Clear();
        }

        /// <summary>
        /// Gets the list of files/tables.
        /// </summary>
        /// <param name="pUniSession"></param>
        /// <param name="pU2Account"></param>
        /// <param name="pU2Schema"></param>
        /// <returns>List of U2File</returns>
        public List<U2File> GetFiles(UniSession pUniSession, U2Account pU2Account, U2Schema pU2Schema)
        {
            UniSession lUniSession = pUniSession;
            List<U2File> lU2Files = new List<U2File>();

            // Both the account and the session are required, because the cache key and every
            // U2File below use them; a null schema is accepted. The failure is traced at Warning
            // level before the argument exception is thrown, and since this check is outside the
            // try, it is not traced again at Error level.
            if ((pU2Account == null) || (lUniSession == null))
            {
                string lMessage = "U2Account/" + "UniSession in null in " + "UDFile::public List<U2File> GetFiles(UniSession pUniSession,U2Account pU2Account, U2Schema pU2Schema)";
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), lMessage);
                throw new ArgumentNullException("U2Account/" + "UniSession in null.");
            }


            try
            {
                // The key joins the session's user name, password, host name, server type and RPC
                // service type with the account name, so two sessions that agree on all six values
                // share one cached list.
                string cache_key = lUniSession.UserName + lUniSession.Password + lUniSession.HostName + lUniSession.ServerType + lUniSession.RpcServiceType + pU2Account.AccountName; 
                // The lock covers only this lookup, not the server query. Two threads that miss
                // the same key at once therefore both run the listing, and the later store below
                // replaces the earlier list.
                lock (m_CacheU2Files) if (m_CacheU2Files.ContainsKey(cache_key))
                {
                    string lMessage1 = "return cache value in " + "UDFile::public List<U2File> GetFiles(UniSession pUniSession,U2Account pU2Account, U2Schema pU2Schema)";
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), lMessage1);
                    return m_CacheU2Files[cache_key];
                }
                                
                List<U2FileForReflection> lU2AccountForReflectionList = null;
                try
                {
                    // A failure here is traced at Warning level and rethrown; the outer catch then
                    // traces it again at Error level before it reaches the caller.
                    lU2AccountForReflectionList = GetU2FileList(pUniSession);
                }
                catch (Exception e)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "Error: GetEnumeratorFromMVHorizontal failed" + e.Message);
                    throw;
                }
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "lU2AccountForReflectionList' count:" + lU2AccountForReflectionList.Count.ToString());

                // Each entry is tested against five filters in turn and is skipped by the first
                // that matches: a dictionary path or a data path containing /sys/, a name
                // containing DV_, a description containing DIR, or a name exactly equal to an
                // ignore-list entry. For example, an entry whose description is DIR is skipped, as
                // is one whose data path is /usr/sys/x.
                foreach (U2FileForReflection lU2FileForReflection in lU2AccountForReflectionList)
                {
                    try
                    {

                        if (lU2FileForReflection.DictPath != null && lU2FileForReflection.DictPath.Contains("/sys/")) 
                        { 
                            continue;
                        }
                        if (lU2FileForReflection.FilePath != null && lU2FileForReflection.FilePath.Contains("/sys/"))
                        {
                            continue;
                        }
                        if (lU2FileForReflection.Name != null && lU2FileForReflection.Name.Contains("DV_"))
                        {
                            continue;
                        }
                        //  Skip fields which have description DIR
                        if (lU2FileForReflection.Description != null && lU2FileForReflection.Description.Contains("DIR"))
                        {
                            continue;
                        }

                        // Exists with Equals compares ordinally, so case must match exactly; a
                        // null Name never matches here, because Equals on a non-null string
                        // returns false for null.
                        if (m_IgnoreFileList.Exists(p => p.Equals(lU2FileForReflection.Name)))
                        {
                            continue;
                        }
                        
                        
                        
                        

                        // Each kept entry becomes a U2File tied to the caller's account, with a
                        // fresh U2Schema for that account, an empty schema name and database, and
                        // U2Attributes left null, so this listing does not fill in columns.
                        U2File lFile = new U2File(pU2Account, string.Empty);
                        lFile.Name = lU2FileForReflection.Name;

                        lFile.Description = lU2FileForReflection.Description;
                        lFile.FilePath = lU2FileForReflection.FilePath;
                        lFile.DictionaryPath = lU2FileForReflection.DictPath;
                        lFile.SchemaName = string.Empty;
                        lFile.Schema = new U2Schema(pU2Account);
                        lFile.U2Attributes = null;
                        lFile.Database = string.Empty;
                        
                        lU2Files.Add(lFile);
                    }
                    catch (Exception e)
                    {
                        // An entry that fails while being checked or built is traced and skipped,
                        // so one bad entry does not stop the rest of the list.
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "Error: Cannot add file" + lU2FileForReflection.Name + e.Message);
                    }
                }

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "Total Files:" + lU2Files.Count.ToString());
                
                // Stored through the indexer rather than Add, so that a concurrent call that
                // already stored this key is overwritten instead of causing a duplicate-key
                // exception. Only a completed list is cached; an exception earlier leaves the
                // cache untouched.
                lock (m_CacheU2Files) { m_CacheU2Files[cache_key] = lU2Files; }
            }
            catch (Exception e)
            {
                // Traces the message and stack trace at Error level, then rethrows the same
                // exception object to the caller.
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), e.Message + e.StackTrace);
                throw e;
            }
            return lU2Files;

            
        }
        
        /// <summary>
        /// Gets the list of u2 table files.
        /// </summary>
        /// <param name="pUniSession">UniSession</param>
        /// <returns>List of ALRALOR file information</returns>
        private List<U2FileForReflection> GetU2FileList(UniSession pUniSession)
        {
            // Entry and exit are traced at Warning level; the exit trace sits inside the using
            // block, so it is not written when an exception is thrown.
            UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "private List<U2FileForReflection> GetU2FileList(UniSession pUniSession)");

            List<U2FileForReflection> lU2AccountForReflectionList = new List<U2FileForReflection>();

            try
            {
                // The command comes from the connection the session holds and is disposed when the
                // block ends, whether parsing succeeds or fails.
                using (U2Command lCommand = pUniSession.U2Connection.CreateCommand())
                {

                    lCommand.CommandText = "*GETXMLSUB";
                    lCommand.Parameters.Clear();
                    lCommand.CommandType = System.Data.CommandType.StoredProcedure;

                    U2Parameter lParamOption = new U2Parameter();
                    lParamOption.Direction = System.Data.ParameterDirection.InputOutput;
                    // The listing selects VOC records with fields F2, F1, F3 and F4. In this query
                    // language ... is a wildcard, so entries whose F1 starts with F or Q in either
                    // case are kept, and entries whose F2 or F3 contains ! are dropped.
                    string cmd_to_exec = string.Format("LIST VOC F2 F1 F3 F4  WITH F2 UNLIKE ...!... AND F3 UNLIKE ...!... AND (F1 LIKE F... OR F1 LIKE f... OR F1 LIKE Q... OR F1 LIKE q...)");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "Executing this command in GetU2FileList(...): " + cmd_to_exec);
                    // The command text goes in through the first parameter. Because that parameter
                    // is InputOutput, the procedure may overwrite it, and it is read back below as
                    // the error value.
                    lParamOption.Value = cmd_to_exec;
                    lParamOption.ParameterName = "@arg1";

                    // The other five parameters start empty and are InputOutput so the procedure
                    // can return its outputs in them.
                    U2Parameter lParamValue = new U2Parameter();
                    lParamValue.Direction = System.Data.ParameterDirection.InputOutput;
                    lParamValue.Value = "";
                    lParamValue.ParameterName = "@arg2";

                    U2Parameter lParamValue2 = new U2Parameter();
                    lParamValue2.Direction = System.Data.ParameterDirection.InputOutput;
                    lParamValue2.Value = "";
                    lParamValue2.ParameterName = "@arg3";

                    U2Parameter lParamValue3 = new U2Parameter();
                    lParamValue3.Direction = System.Data.ParameterDirection.InputOutput;
                    lParamValue3.Value = "";
                    lParamValue3.ParameterName = "@arg4";

                    U2Parameter lParamValue4 = new U2Parameter();
                    lParamValue4.Direction = System.Data.ParameterDirection.InputOutput;
                    lParamValue4.Value = "";
                    lParamValue4.ParameterName = "@arg5";

                    U2Parameter lParamValue5 = new U2Parameter();
                    lParamValue5.Direction = System.Data.ParameterDirection.InputOutput;
                    lParamValue5.Value = "";
                    lParamValue5.ParameterName = "@arg6";


                    // The order of these Add calls matters: results are read back by index 0 to 5,
                    // not by name, so reordering these lines would mix up the outputs.
                    lCommand.Parameters.Add(lParamOption);
                    lCommand.Parameters.Add(lParamValue);
                    lCommand.Parameters.Add(lParamValue2);
                    lCommand.Parameters.Add(lParamValue3);
                    lCommand.Parameters.Add(lParamValue4);
                    lCommand.Parameters.Add(lParamValue5);


                    lCommand.ExecuteNonQuery();

                    string lRetError = lCommand.Parameters[0].Value.ToString();
                    string lRetString = lCommand.Parameters[1].Value.ToString();

                    // Index 2 carries the XML document parsed below; indexes 4 and 5, a message
                    // number and its description, go only to the trace.
                    string lOutOSOutput = lCommand.Parameters[2].Value.ToString();
                    string lRetArg = lCommand.Parameters[3].Value.ToString();
                    string lRetMsgNum = lCommand.Parameters[4].Value.ToString();
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "In GetU2FileList()msg #" + lRetMsgNum);
                    string lRetMsgDesc = lCommand.Parameters[5].Value.ToString();
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "In GetU2FileList()msg description" + lRetMsgDesc);


                    // XElement.Load requires well-formed XML with a single root element. An empty
                    // or malformed output throws, and the catch turns that into a U2 exception
                    // carrying the parser's message.
                    var data = XElement.Load(new StringReader(lOutOSOutput));
                    // Only direct VOC children of the root are taken, and each becomes one record,
                    // with the _ID attribute as Name and F1, F2 and F3 as Description, FilePath
                    // and DictPath. A missing attribute leaves that property unset; if it stays
                    // null, the filters in GetFiles do not skip the entry on that field.
                    var query = from el in data.Elements("VOC") select el;   

                    
                    foreach (var el in query)
                    {
                        U2FileForReflection lU2FileForReflection = new U2FileForReflection();
                        if (el.Attribute("_ID") != null)
                        {
                            lU2FileForReflection.Name = el.Attribute("_ID").Value;
                        }
                        if (el.Attribute("F1") != null)
                        {
                            lU2FileForReflection.Description = el.Attribute("F1").Value;
                        }
                        if (el.Attribute("F2") != null)
                        {
                            lU2FileForReflection.FilePath = el.Attribute("F2").Value;
                        }
                        if (el.Attribute("F3") != null)
                        {
                            lU2FileForReflection.DictPath = el.Attribute("F3").Value;
                        }
                        lU2AccountForReflectionList.Add(lU2FileForReflection);
                        

                    }    
                   
                   UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "private List<U2FileForReflection> GetU2FileList(UniSession pUniSession)");
                }

            }
            catch (Exception ex)
            {
                // Any failure here, from the command, the parameter reads or the XML parse, is
                // traced at Error level and replaced by the exception that U2Helper.GetU2Exception
                // builds from the message text.
                string lMessage = "Error in GetU2FileList(). " + ex.Message;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), "Error: in GetU2FileList()" + lMessage + ex.StackTrace);
                throw U2Helper.GetU2Exception(lMessage);
            }
            return lU2AccountForReflectionList;
        }


        /// <summary>
        /// Applies the same filtering and caching as GetFiles, but takes the file entries from the
        /// XTOOLSUB subroutine instead of the VOC listing. It shares the cache with GetFiles, so
        /// once either method has run for a key, this one returns the cached list without calling
        /// the subroutine.
        /// </summary>
        public List<U2File> GetFilesUsingXTOOLSUBBDT(UniSession pUniSession, U2Account pU2Account, U2Schema pU2Schema)
        {
            UniSession lUniSession = pUniSession;
            List<U2File> lU2Files = new List<U2File>();

            if ((pU2Account == null) || (lUniSession == null))
            {
                string lMessage = "U2Account/" + "UniSession in null in " + "UDFile::public List<U2File> GetFiles(UniSession pUniSession,U2Account pU2Account, U2Schema pU2Schema)";
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), lMessage);
                throw new ArgumentNullException("U2Account/" + "UniSession in null.");
            }


            try
            {
                string cache_key = lUniSession.UserName + lUniSession.Password + lUniSession.HostName + lUniSession.ServerType + lUniSession.RpcServiceType + pU2Account.AccountName; 
                lock (m_CacheU2Files) if (m_CacheU2Files.ContainsKey(cache_key))
                {
                    string lMessage1 = "return cache value in " + "UDFile::public List<U2File> GetFiles(UniSession pUniSession,U2Account pU2Account, U2Schema pU2Schema)";
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), lMessage1);
                    return m_CacheU2Files[cache_key];
                }

                // XTOOLSUB is called with four arguments. Argument 0 selects the option, and
                // arguments 1 to 3 carry inputs and outputs, with argument 3 holding a status that
                // must read "0" for success.
                int lArgCount = 4;
                string lSubFileName = "XTOOLSUB";
                string[] lArgStr = new string[lArgCount];
                UniSubroutine lSub = lUniSession.CreateUniSubroutine(lSubFileName, lArgCount);

                /*
                 * 0 – Initialize
               a.Account
                2 – Open Account for Delegate
               a.Output
                3 – Files using setofiles verb
                 */

                lSub.SetArg(0, "0");
                // Option 0 initializes the subroutine, and all three data arguments start empty.
                lSub.SetArg(1, "");
                lSub.SetArg(2, "");
                lSub.SetArg(3, "");

                // After each call, argument 3 is checked. Any value other than "0" stops the
                // sequence with an exception whose text joins argument 2 and argument 3, so the
                // later options never run after a failed step.
                lSub.Call();

                UniDynArray lRetString = lSub.GetArgDynArray(1);
                UniDynArray lOutputIfForErr = lSub.GetArgDynArray(2);
                UniDynArray lErrMsgDynArray = lSub.GetArgDynArray(3);

                if ((lErrMsgDynArray.StringValue) != "0")
                {
                    string lSubErrMsg = lOutputIfForErr.StringValue + ":" + lErrMsgDynArray.StringValue;
                    string lSubMessage = "*XTOOLSUB subroutine initilization failed. Error:" + lSubErrMsg;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), lSubMessage);
                    throw new System.Exception(lSubMessage);
                }

                // ResetArgs is called between steps, before the next option's arguments are set.
                lSub.ResetArgs();
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "passed option 0");


                // Option 2 passes the session's account in argument 1. It runs only after option 0
                // succeeded, and option 3 runs only after it succeeds, following the Initialize,
                // Open Account, Files order noted above.
                lSub.SetArg(0, "2");
                lSub.SetArg(1, lUniSession.Account);
                lSub.SetArg(2, "");
                lSub.SetArg(3, "");

                lSub.Call();

                UniDynArray lRetStringTmp = lSub.GetArgDynArray(1);// Ret string
                UniDynArray lOutputIfForError = lSub.GetArgDynArray(2);// out os
                UniDynArray lErrMsgDynArrayErr3 = lSub.GetArgDynArray(3);// Error Message

                if ((lErrMsgDynArrayErr3.StringValue) != "0")
                {
                    string lSubErrMsg = lOutputIfForError.StringValue + ":" + lErrMsgDynArrayErr3.StringValue;
                    string lSubMessage = "*XTOOLSUB subroutine failed for logto. Error:" + lSubErrMsg;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), lSubMessage);
                    throw new System.Exception(lSubMessage);
                }

                lSub.ResetArgs();
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "passed option 2");

                // Option 3 returns the file list in argument 2; on failure, that same argument
                // forms the first part of the error text.
                lSub.SetArg(0, "3");
                lSub.SetArg(1, "");
                lSub.SetArg(2, "");
                lSub.SetArg(3, "");

                lSub.Call();

                UniDynArray lRetStringInDynArray = lSub.GetArgDynArray(1);
                UniDynArray lRetU2FileListInDynArray = lSub.GetArgDynArray(2);
                UniDynArray lErrMsgDynArrayErr = lSub.GetArgDynArray(3);

                if ((lErrMsgDynArrayErr.StringValue) != "0")
                {
                    string lSubErrMsg = lRetU2FileListInDynArray.StringValue + ":" + lErrMsgDynArrayErr.StringValue;
                    string lSubMessage = "*XTOOLSUB subroutine failed for files. Error:" + lSubErrMsg;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), lSubMessage);
                    throw new System.Exception(lSubMessage);
                }

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "passed option 3");
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "Output:" + lRetU2FileListInDynArray.StringValue);
                // The reflection helper is built for U2FileForReflection. It is given the returned
                // string together with this session's field and value marks from GetFMMark and
                // GetVMMark, and false as the last argument.
                U2ReflectionClass lU2ReflectionClass = new U2ReflectionClass(typeof(U2FileForReflection));

                List<U2FileForReflection> lU2AccountForReflectionList = null;
                try
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "before GetEnumeratorFromMVHorizontal");


                    lU2AccountForReflectionList = lU2ReflectionClass.GetEnumeratorFromMVHorizontal<U2FileForReflection>(lRetU2FileListInDynArray.StringValue, GetFMMark(lUniSession), GetVMMark(lUniSession), false);
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "after GetEnumeratorFromMVHorizontal");

                    if (lU2AccountForReflectionList == null)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "lU2AccountForReflectionList is null");
                    } 
                    

                    
                }
                catch (Exception e)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "Error: GetEnumeratorFromMVHorizontal failed" + e.Message);
                    throw;
                }
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "lU2AccountForReflectionList' count:" + lU2AccountForReflectionList.Count.ToString());

                // From here on, the filtering, U2File construction, per-entry error handling and
                // cache store match GetFiles. A change to the rules in one method needs the same
                // change in the other to keep the two listings consistent.
                foreach (U2FileForReflection lU2FileForReflection in lU2AccountForReflectionList)
                {
                    try
                    {

                        if (lU2FileForReflection.DictPath != null && lU2FileForReflection.DictPath.Contains("/sys/")) 
                        { 
                            continue;
                        }
                        if (lU2FileForReflection.FilePath != null && lU2FileForReflection.FilePath.Contains("/sys/"))
                        {
                            continue;
                        }
                        if (lU2FileForReflection.Name != null && lU2FileForReflection.Name.Contains("DV_"))
                        {
                            continue;
                        }
                        //  Skip fields which have description DIR
                        if (lU2FileForReflection.Description != null && lU2FileForReflection.Description.Contains("DIR"))
                        {
                            continue;
                        }

                        if (m_IgnoreFileList.Exists(p => p.Equals(lU2FileForReflection.Name)))
                        {
                            continue;
                        }
                        
                        
                        
                        

                        U2File lFile = new U2File(pU2Account, string.Empty);
                        lFile.Name = lU2FileForReflection.Name;

                        lFile.Description = lU2FileForReflection.Description;
                        lFile.FilePath = lU2FileForReflection.FilePath;
                        lFile.DictionaryPath = lU2FileForReflection.DictPath;
                        lFile.SchemaName = string.Empty;
                        lFile.Schema = new U2Schema(pU2Account);
                        lFile.U2Attributes = null;
                        lFile.Database = string.Empty;
                        
                        lU2Files.Add(lFile);
                    }
                    catch (Exception e)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "Error: Cannot add file" + lU2FileForReflection.Name + e.Message);
                    }
                }

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Warning), "Total Files:" + lU2Files.Count.ToString());
                
                // Stores under the same key format as GetFiles, so this result also answers later
                // GetFiles calls for the same session and account.
                lock (m_CacheU2Files) { m_CacheU2Files[cache_key] = lU2Files; }
            }
            catch (Exception e)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), e.Message + e.StackTrace);
                // This Error-level trace also covers the subroutine status failures, which were
                // already traced at Warning level when raised.
                throw e;
            }
            return lU2Files;

            
        }
        
        

        
    }
}
