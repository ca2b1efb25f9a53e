/*
 * Reads a file's dictionary definitions from the server and turns the records into U2Attribute
 * objects describing columns: name, type code, location, conversion, format, single or multi flag,
 * association and .NET type. There are several fetch paths: UCI-connection methods that call
 * GETXMLSUB or three XTOOLSUB steps through U2Command, a native path that selects and reads
 * dictionary records through a UniSession, and a UniSubroutine path that runs the same XTOOLSUB
 * steps. GetAttributes and GetAttributesUsingBDT also filter out records, derive a column type
 * from conversion and format, and can cut the list down to the names held in the @ or @SELECT
 * record. Results go into a static dictionary shared by all instances until ClearCache, and the
 * type table and ignore list are static too and are filled once by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;



using System.Data;
using System.IO;

using U2.Data.Client.Common;

using U2.Data.Client.U2Reflection;
using U2.Data.Client.UO;

using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace U2.Data.Client.U2Metadata
{
    //This class gets the generic attributes for any file
    internal class UDAttribute : UDRoot
    {
        const string m_ATVariable = "@";
        const string m_ATSelectVariable = "@SELECT";

        List<string> m_ATVariableList = new List<string>();
        List<string> m_ATSelectVariableList = new List<string>();

        /// <summary>
        /// Lookup table from SQL type names to .NET types, shared by all instances and filled once
        /// by PopulateTypes. GetDataTypeFromConversionFormat looks entries up by name. The
        /// attribute loops look them up both by name and by Type, and a lookup by Type returns the
        /// first match in list order.
        /// </summary>
        static UDDataTypeList m_ListUDDataTypes = new UDDataTypeList();
        /// <summary>
        /// Attribute lists cached per key for the life of the process or until ClearCache. The UCI
        /// methods key on connection, schema and file. The session methods key on user, password,
        /// host, server type, RPC service, account and file. GetAttributes hands out a new List
        /// over the cached objects, while the other fetch methods return the cached list object
        /// itself, so any change a caller makes to that list is seen by later callers of the same
        /// key.
        /// </summary>
        static Dictionary<string, List<U2Attribute>> m_CacheUDAttribute = new Dictionary<string, List<U2Attribute>>();
        /// <summary>
        /// Dictionary record names that GetAttributes and GetAttributesUsingBDT skip. Matching uses
        /// exact, case-sensitive equality, so "DATE" is skipped but "date" is not.
        /// </summary>
        static List<string> m_IgnoreColumnList = new List<string>();

        /// <summary>
        /// Each construction makes sure the shared type table and ignore list are filled. Both
        /// fills check the count under a lock, so only the first instance in the process adds
        /// entries and later instances add nothing.
        /// </summary>
        public UDAttribute()
        {
            PopulateTypes();
            //ignore attributes as these are generally MV attributes and will throw error
            lock (m_IgnoreColumnList)
            {
                // Filled only while empty, so repeated construction never adds duplicates to this
                // static list.
                if (m_IgnoreColumnList.Count() == 0)
                {
                    m_IgnoreColumnList.Add("@HYPERFIELDS");
                    m_IgnoreColumnList.Add("@MODIFY");
                    m_IgnoreColumnList.Add("@REVISE");
                    m_IgnoreColumnList.Add("@EMPTY.NULL");
                    m_IgnoreColumnList.Add("@ORIGINAL");
                    m_IgnoreColumnList.Add("@SYNONYM");
                    m_IgnoreColumnList.Add("TIME");
                    m_IgnoreColumnList.Add("DATE");
                    m_IgnoreColumnList.Add("CHECK");
                    m_IgnoreColumnList.Add("DESC");
                }
            }
        }

        /// <summary>
        /// Empties the shared cache for every key at once, so the next call of any fetch method
        /// goes back to the server. Lists already handed to callers keep their contents.
        /// </summary>
        public static void ClearCache()
        {
            m_CacheUDAttribute.Clear();
        }

        /// <summary>
        /// Builds attributes for one file over a UCI connection from the XML that
        /// GetAttributesUsingXMLUci gets from GETXMLSUB. Unlike GetAttributes, it applies no ignore
        /// list, type filter or type derivation: fields are copied as they arrive and the file name
        /// is stamped on each entry. A cache hit returns before pU2Account is checked. On a miss, a
        /// null account raises ArgumentNullException, and any later failure surfaces as a
        /// UniException.
        /// </summary>
        public List<U2Attribute> GetAttributesUsingUci(U2Connection pCon,U2Account pU2Account, U2Schema pU2Schema, U2File pU2File)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "UDAttribute:GetAttributesUsingUci");

            // The key joins the UCI connection wrapper's ToString text, the schema name and the
            // file name with no separator; for schema SALES and file CUSTOMER it ends in
            // "SALESCUSTOMER". GetAttributesUsingUciBDT builds exactly the same key, so whichever
            // of the two runs first fills the entry the other then returns.
            String lkey = pCon._dbcWrapper._mUciConnectionWrapper.ToString() + pU2Schema.SchemaName + pU2File.Name;
            // Only the lookup is locked. The fetch below runs outside the lock, so two callers
            // that miss at the same moment both fetch, and the later store replaces the earlier
            // list.
            lock (m_CacheUDAttribute)
            {
                if (m_CacheUDAttribute.ContainsKey(lkey))
                {
                    return m_CacheUDAttribute[lkey];
                }
            }

            List<U2Attribute> lAttributes = new List<U2Attribute>();

          
            if (pU2Account == null)
            {
                String lMsg0 = GetGenericMessage(U2_All_Resource.CONNECTION_NOT_OPEN, "UDAttribute", "GetAttributesUsingUci");
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), lMsg0);
                throw new ArgumentNullException(lMsg0);
            }

            try
            {
                //Attributes from XML go below
                List<U2AttributeForReflection> lData = GetAttributesUsingXMLUci(pCon,pU2File);
                // Each XML entry becomes one U2Attribute. A failure on one entry is traced, that
                // entry is left out, and the loop goes on with the rest.
                foreach (U2AttributeForReflection lUDAttr in lData)
                {
                    try
                    {
                        U2Attribute lU2attr = new U2Attribute();

                        lU2attr.Name = lUDAttr.Name;
                        lU2attr.FieldType = lUDAttr.FieldType;
                        lU2attr.Location = lUDAttr.Location;
                        // The XML path carries no second location value and no field definition,
                        // so both are set to empty strings.
                        lU2attr.Location2 = string.Empty;
                        lU2attr.ConversionString = lUDAttr.ConversionString;

                        lU2attr.DisplayName = lUDAttr.DisplayName;
                        lU2attr.Format = lUDAttr.Format;
                        lU2attr.SingleORMulti = lUDAttr.SingleORMulti;
                        lU2attr.Association = lUDAttr.Association;
                        lU2attr.FieldDefn = string.Empty;
                        lU2attr.FileName = pU2File.Name;
                        lAttributes.Add(lU2attr);
                    }
                    catch (Exception pEx)
                    {
                        string lMsg = GetGenericMessage(pEx.Message, "UDAttribute", "GetAttributesUsingUci");
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), lMsg + pEx.StackTrace);
                    }

                }

                // Stored only after the whole list is built. If GetAttributesUsingXMLUci throws,
                // nothing is cached and the next call tries the server again.
                lock (m_CacheUDAttribute)
                {
                    m_CacheUDAttribute[lkey] = lAttributes;
                }
            }
            catch (Exception pEx)
            {
                // Any failure in the fetch, including XML that XElement.Load cannot parse, is
                // traced with its stack and rethrown as a UniException carrying the generic
                // message.
                string lMsg = GetGenericMessage(pEx.Message, "UDAttribute", "GetAttributesUsingUci");
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), lMsg + pEx.StackTrace);
                throw new UniException(lMsg);
            }
            finally
            {
                UniTrace.ExitIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "UDAttribute:GetAttributesUsingUci");
            }
            return lAttributes;
        }
        
        /// <summary>
        /// Same contract and cache key as GetAttributesUsingUci, but the list comes from XTOOLSUB,
        /// called three times over the UCI connection. Option "0" initializes, option "2" with the
        /// account name logs to the account, and option "33" with the file name returns the
        /// attributes. Each step must return "0" in its fourth argument before the next one runs.
        /// The records in the third argument of the last call are split on the connection's item,
        /// field and value marks, with no filtering or type derivation.
        /// </summary>
        public List<U2Attribute> GetAttributesUsingUciBDT(U2Connection pCon, U2Account pU2Account, U2Schema pU2Schema, U2File pU2File)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "UDAttribute:GetAttributesUsingUci");

            String lkey = pCon._dbcWrapper._mUciConnectionWrapper.ToString() + pU2Schema.SchemaName + pU2File.Name;
            lock (m_CacheUDAttribute)
            {
                if (m_CacheUDAttribute.ContainsKey(lkey))
                {
                    return m_CacheUDAttribute[lkey];
                }
            }

            List<U2Attribute> lAttributes = new List<U2Attribute>();


            if (pU2Account == null)
            {
                String lMsg0 = GetGenericMessage(U2_All_Resource.CONNECTION_NOT_OPEN, "UDAttribute", "GetAttributesUsingUci");
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), lMsg0);
                throw new ArgumentNullException(lMsg0);

            }

            //Bulk execute
            try
            {
                string lArg1 = string.Empty;
                string lArg2 = string.Empty;
                string lArg3 = string.Empty;
                string lArg4 = string.Empty;
                //1. Initialize

                lArg1 = "0";
                lArg2 = String.Empty;
                lArg3 = String.Empty;
                lArg4 = String.Empty;
                // All three steps reuse this CALL text with four placeholders. Every parameter is
                // InputOutput because the subroutine's code and text are read back from the fourth
                // and third arguments after each call.
                var commandText = "CALL XTOOLSUB(?,?,?,?)";
                U2Parameter lPar1 = new U2Parameter();
                lPar1.Direction = ParameterDirection.InputOutput;
                lPar1.Value = lArg1;
                lPar1.ParameterName = "@arg1";

                U2Parameter lPar2 = new U2Parameter();
                lPar2.Direction = ParameterDirection.InputOutput;
                lPar2.Value = lArg2;
                lPar2.ParameterName = "@arg2";

                U2Parameter lPar3 = new U2Parameter();
                lPar3.Direction = ParameterDirection.InputOutput;
                lPar3.Value = lArg3;
                lPar3.ParameterName = "@arg3";

                U2Parameter lPar4 = new U2Parameter();
                lPar4.Direction = ParameterDirection.InputOutput;
                lPar4.Value = lArg4;
                lPar4.ParameterName = "@arg4";

                // The first command is disposed by the using block; its result code is read
                // afterwards from lPar4, the parameter object held in this method.
                using (U2Command lCmd = pCon.CreateCommand())
                { 
                lCmd.CommandText = commandText;
                lCmd.Parameters.Add(lPar1);
                lCmd.Parameters.Add(lPar2);
                lCmd.Parameters.Add(lPar3);
                lCmd.Parameters.Add(lPar4);

                lCmd.ExecuteNonQuery();
                lCmd.CloseFromConnection();
                }
                //2. Login to account
                string lErrors;
                // A fourth argument other than "0" means the initialize step failed. The exception
                // thrown here is inside the outer try, so the caller receives it as a
                // UniException, not as an ArgumentNullException.
                if ((string)lPar4.Value != "0")
                {
                    lErrors = U2_All_Resource.XTOOLSUB_FAILED + U2_All_Resource.XTOOLSUB_INIT;

                    string lMsg1 = GetGenericMessage(lErrors, "UDAttribute", "GetAttributesUsingUci");

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), lMsg1);
                    throw new ArgumentNullException(lMsg1);
                }

                // Second step, option "2" with the account name from pU2Account. Each step builds
                // its own four parameters and its own command.
                lArg1 = "2";
                lArg2 = pU2Account.AccountName;
                lArg3 = "";
                lArg4 = "";

                U2Parameter lParam1 = new U2Parameter();
                lParam1.Direction = ParameterDirection.InputOutput;
                lParam1.Value = lArg1;
                lParam1.ParameterName = "@arg1";
                U2Parameter lParam2 = new U2Parameter();
                lParam2.Direction = ParameterDirection.InputOutput;
                lParam2.Value = lArg2;
                lParam2.ParameterName = "@arg2";
                U2Parameter lParam3 = new U2Parameter();
                lParam3.Direction = ParameterDirection.InputOutput;
                lParam3.Value = lArg3;
                lParam3.ParameterName = "@arg3";
                U2Parameter lParam4 = new U2Parameter();
                lParam4.Direction = ParameterDirection.InputOutput;
                lParam4.Value = lArg4;
                lParam4.ParameterName = "@arg4";

                U2Command lCmd2 = pCon.CreateCommand();
                lCmd2.CommandText = commandText;
                lCmd2.Parameters.Add(lParam1);
                lCmd2.Parameters.Add(lParam2);
                lCmd2.Parameters.Add(lParam3);
                lCmd2.Parameters.Add(lParam4);

                lCmd2.ExecuteNonQuery();
                lCmd2.CloseFromConnection();
                lCmd2.Dispose();
                // On failure, the text returned in the third argument is added to the message,
                // together with the account name formatted into XTOOLSUB_UDACCOUNT.
                string xOut = (string)lParam4.Value;
                string tOut = (string)lParam3.Value;
                if (xOut != "0")
                {
                    string lMsg1 = string.Format(U2_All_Resource.XTOOLSUB_UDACCOUNT, lArg2);
                    string lMsg = GetGenericMessage(U2_All_Resource.XTOOLSUB_FAILED + U2_All_Resource.XTOOLSUB_LOGTOACCOUNT + tOut + ". " + lMsg1, "UDAttribute", "GetAttributesUsingUci");

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), lMsg);
                    throw new Exception(lMsg);
                }
            

                // Third step, option "33" with the file name. On success the third argument holds
                // all attribute records of the file as one delimited string.
                lArg1 = "33";
                lArg2 = pU2File.Name;
                lArg3 = "";
                lArg4 = "";

                U2Parameter lPram1 = new U2Parameter();
                lPram1.Direction = ParameterDirection.InputOutput;
                lPram1.Value = lArg1;
                lPram1.ParameterName = "@arg1";
                U2Parameter lPram2 = new U2Parameter();
                lPram2.Direction = ParameterDirection.InputOutput;
                lPram2.Value = lArg2;
                lPram2.ParameterName = "@arg2";
                U2Parameter lPram3 = new U2Parameter();
                lPram3.Direction = ParameterDirection.InputOutput;
                lPram3.Value = lArg3;
                lPram3.ParameterName = "@arg3";
                U2Parameter lPram4 = new U2Parameter();
                lPram4.Direction = ParameterDirection.InputOutput;
                lPram4.Value = lArg4;
                lPram4.ParameterName = "@arg4";

                U2Command lCmd3 = pCon.CreateCommand();
                lCmd3.CommandText = commandText;
                lCmd3.Parameters.Add(lPram1);
                lCmd3.Parameters.Add(lPram2);
                lCmd3.Parameters.Add(lPram3);
                lCmd3.Parameters.Add(lPram4);
                lCmd3.ExecuteNonQuery();
                lCmd3.CloseFromConnection();
                lCmd3.Dispose();
                //4. Get attributes from schema

                lArg3 = (string)lPram3.Value;
                // A code other than "0" is reported with the returned third argument as detail.
                // The parsing below runs only when the code is exactly "0".
                lArg4 = (string)lPram4.Value;
                if (lArg4 != "0")
                {
                    string lMsg = GetGenericMessage(U2_All_Resource.XTOOLSUB_FAILED + U2_All_Resource.XTOOLSUB_ATTRIBUTES + lArg3, "UDAttribute", "GetAttributesUsingUci");


                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), lMsg);

                    throw new Exception(lMsg);
                }

                string lMVsAttributes = string.Empty;
                lMVsAttributes = lArg3;
                // The record separator is the connection wrapper's ItemMark passed through
                // Convert.ToChar. A value that cannot convert to a single char throws, and the
                // outer handler reports it as a UniException.
                char lName = Convert.ToChar(pCon._dbcWrapper._mUciConnectionWrapper.ItemMark);
                string[] lSVsAttributes = lMVsAttributes.Split(lName);
           

                // One record per attribute. A record with fewer than three fields, such as an
                // empty trailing record, makes ElementAtOrDefault(2) return null, so the Split
                // call throws and the per-record handler traces and skips just that record.
                foreach (string lvMVsAttribute in lSVsAttributes)
                {
                    try
                    {
                        char lFMname = Convert.ToChar(pCon._dbcWrapper._mUciConnectionWrapper.FieldMark);
                        // Field positions after the split, counting from 0, are: 0 name, 1 type, 2
                        // location with value-marked parts, 3 conversion, 4 display name, 5
                        // format, 6 single or multi, 7 association and 8 field definition. Any
                        // absent trailing field comes out as null.
                        string[] lAttribute = lvMVsAttribute.Split(lFMname);


                        U2Attribute lU2attr = new U2Attribute();
                        lU2attr.Name = lAttribute.ElementAtOrDefault(0);
                        lU2attr.FieldType = lAttribute.ElementAtOrDefault(1);

                        char lVmLOC = Convert.ToChar(pCon._dbcWrapper._mUciConnectionWrapper.ValueMark);
                        // The location field may hold two values separated by the value mark. The
                        // first goes to Location and the second to Location2, which is null when
                        // only one value is present.
                        string[] lLoc = lAttribute.ElementAtOrDefault(2).Split(lVmLOC);

                        lU2attr.Location = lLoc.ElementAtOrDefault(0);
                        lU2attr.Location2 = lLoc.ElementAtOrDefault(1);
                        lU2attr.ConversionString = lAttribute.ElementAtOrDefault(3);
                        lU2attr.DisplayName = lAttribute.ElementAtOrDefault(4);
                        lU2attr.Format = lAttribute.ElementAtOrDefault(5);
                        lU2attr.SingleORMulti = lAttribute.ElementAtOrDefault(6);
                        lU2attr.Association = lAttribute.ElementAtOrDefault(7);
                        lU2attr.FieldDefn = lAttribute.ElementAtOrDefault(8);
                        lU2attr.FileName = pU2File.Name;

                        lAttributes.Add(lU2attr);
                    }
                    catch (Exception pEx)
                    {
                        string lMsg = GetGenericMessage(pEx.Message, "UDAttribute", "GetAttributesUsingUci");
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), lMsg + pEx.StackTrace);
                    }
                   
                }
              
                // Only a fully parsed list is cached. A failure in any XTOOLSUB step throws before
                // this point and leaves the cache untouched.
                lock (m_CacheUDAttribute)
                {
                    m_CacheUDAttribute[lkey] = lAttributes;
                }
            }
            catch (Exception pEx)
            {
                // Every failure in the steps above, including the result-code checks, is wrapped
                // into a UniException with the generic message.
                string lMsg = GetGenericMessage(pEx.Message, "UDAttribute", "GetAttributesUsingUci");
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), lMsg + pEx.StackTrace);
                throw new UniException(lMsg);
            }
            finally
            {
                UniTrace.ExitIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "UDAttribute:GetAttributesUsingUci");
            }
            return lAttributes;
        }

        /// <summary>
        /// Convenience overload for callers holding a U2File. Account and schema are passed as
        /// null, which GetAttributes only traces, because it uses neither of them to fetch or to
        /// build the cache key.
        /// </summary>
        public List<U2Attribute> GetAttributes(UniSession pUniSession, U2File pU2File)
        {
            return GetAttributes(pUniSession, null, null, pU2File);
        }

        /// <summary>
        /// Wraps plain names into the U2Account, U2Schema and U2File objects that GetAttributes
        /// takes. The account name comes from the session, not from the caller.
        /// </summary>
        public List<U2Attribute> GetAttributes(UniSession pUniSession, string pSchema, string pFileName)
        {
            U2Account lAccount = new U2Account();
            lAccount.AccountName = pUniSession.Account;

            U2Schema lSchema = new U2Schema();
            lSchema.SchemaName = pSchema;

            U2File lFile = new U2File();
            lFile.Name = pFileName;

            return GetAttributes(pUniSession, lAccount, lSchema, lFile);

        }

        public List<U2Attribute> GetAttributes(UniSession pUniSession, U2Account pU2Account, U2Schema pU2Schema, U2File pU2File)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "UDAttribute:GetAttributes");

            UniSession lUniSession = pUniSession;
            List<U2Attribute> lAttributes = new List<U2Attribute>();

            // A null account is only traced, never rejected. This method does not read pU2Account
            // again, so the fetch goes on.
            if (pU2Account == null)
            {
                string lMsg0 = "pU2Account in null in UDAttribute::GetAttributes()";
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), lMsg0);
            }

            if (lUniSession == null)
            {
                string lMsg = "lUniSession in null in UDAttribute::GetAttributes()";

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), lMsg);
                throw new ArgumentNullException("Session is null.");
            }

            // The lock is held across the server round trip, so concurrent calls on any instance
            // wait for each other. Another caller of this method cannot run between the
            // ContainsKey check and the Add at the end.
            lock (m_CacheUDAttribute)
            {

                // The key concatenates session user, password, host, server type, RPC service
                // type, account and file name with no separators, so the same file read through
                // another login or account gets its own entry. GetAttributesUsingBDT builds the
                // same key and shares entries with this method.
                String lkey = lUniSession.UserName + lUniSession.Password + lUniSession.HostName + lUniSession.ServerType + lUniSession.RpcServiceType + lUniSession.Account + pU2File.Name;
                if (m_CacheUDAttribute.ContainsKey(lkey))
                {
                    // Returns a new List holding the cached U2Attribute objects. A caller can add
                    // or remove entries without touching the cache, but edits to the objects
                    // themselves are shared.
                    return m_CacheUDAttribute[lkey].ToList();
                }

                try
                {
                    // Raw dictionary records as U2AttributeForReflection, with Name set to each
                    // record id in select order.
                    List<U2AttributeForReflection> lData = GetAttributesNative(pUniSession, pU2File);


                    // Counter for attributes whose location is not a plain number. Each such
                    // attribute takes the next value, 9999, then 10000 and so on, so no two of
                    // them share a LocationInt from this counter.
                    int lAttNum = 9999;
                    foreach (U2AttributeForReflection lUDAttr in lData)
                    {
                        U2Attribute lU2attr = new U2Attribute();
                        try
                        {
                            lU2attr.Name = lUDAttr.Name;

                            // The @SELECT and @ records are read before any of the skips below, so
                            // their name lists are collected even when the record itself is later
                            // dropped. For a location "NAME CITY ZIP", the list gains NAME, CITY
                            // and ZIP.
                            if (lU2attr.Name == m_ATSelectVariable)
                            {
                                char[] separators = new char[] { ' ' };
                                string tloc = lUDAttr.Location;
                                if (!string.IsNullOrEmpty(tloc))
                                {
                                    string[] ATsubnames = tloc.Split(separators);
                                    m_ATSelectVariableList.AddRange(ATsubnames);
                                }
                            }
                            if (lU2attr.Name == m_ATVariable)
                            {
                                char[] separators = new char[] { ' ' };
                                string tloc = lUDAttr.Location;
                                if (!string.IsNullOrEmpty(tloc))
                                {
                                    string[] ATsubnames = tloc.Split(separators);
                                    m_ATVariableList.AddRange(ATsubnames);
                                }
                            }
                            // Dictionary records whose id starts with a dot are left out of the
                            // result, after any @ or @SELECT names have already been taken.
                            if (lU2attr.Name.StartsWith("."))
                            {
                                continue;
                            }

                            // Exact, case-sensitive match against the static ignore list. A hit is
                            // traced under TraceInfo and the record is skipped.
                            if (m_IgnoreColumnList.Exists(p => p.Equals(lU2attr.Name)))
                            {
                                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Attribute in ignore list :" + lU2attr.Name);
                                continue;
                            }

                            // The type must have at least one character. An empty type makes
                            // chars[0] throw IndexOutOfRangeException, which the per-record
                            // handler traces, leaving the record out. FieldType keeps only the
                            // first character, so "D" and any longer type starting with D both
                            // store "D".
                            string ltype = lUDAttr.FieldType;
                            if (ltype == "PH") continue;
                            char[] chars = ltype.ToCharArray();
                            lU2attr.FieldType = Convert.ToString(chars[0]);
                            // A record is kept only if its full type string starts with A, I, D, S
                            // or V, so a type "X" is dropped here, after FieldType was set on the
                            // discarded object.
                            if (!ltype.StartsWith("A") && !ltype.StartsWith("I") && !ltype.StartsWith("D") && !ltype.StartsWith("S") && !ltype.StartsWith("V")) continue;

                            string ltype3 = lUDAttr.Location;
                            lU2attr.Location = ltype3;

                            // LocationInt is the location plus one when the location is all
                            // digits: "0" gives 1 and "3" gives 4. An empty location also passes
                            // this test, because the pattern finds no non-digit, but TryParse then
                            // fails and it takes the counter. A digit string too large for Int32
                            // and a location such as "A;B" take the counter as well.
                            if (!Regex.IsMatch(ltype3, @"[^0-9]"))
                            {
                                int attr;
                                if (Int32.TryParse(ltype3, out attr))
                                {
                                    lU2attr.LocationInt = attr + 1;
                                }
                                else
                                { lU2attr.LocationInt = lAttNum++; }
                            }
                            else
                            {
                                lU2attr.LocationInt = lAttNum++;
                            }

                            // Location "0" gives position 1, which is marked not nullable both as
                            // text and as a flag. Other attributes keep whatever U2Attribute gives
                            // them by default.
                            if (lU2attr.LocationInt == 1)
                            {
                                lU2attr.IsNullable = "NO";
                                lU2attr.IsNullableAsBoolean = false;
                            }

                            // A conversion containing a comma is split. "MD2,D2/" gives
                            // ConversionString "MD2" and ConversionString2 "D2/", and anything
                            // after a second comma is dropped. An empty or null conversion leaves
                            // both unset, and GetDataTypeFromConversionFormat then decides by
                            // format alone.
                            string array_conv = lUDAttr.ConversionString;
                            if (!string.IsNullOrEmpty(array_conv))
                            {

                                var conv = array_conv.Split(',');
                                if (conv.Count() > 1)
                                {
                                    lU2attr.ConversionString = conv[0];
                                    lU2attr.ConversionString2 = conv[1];
                                }
                                else
                                {
                                    lU2attr.ConversionString = conv[0];
                                }
                            }

                            lU2attr.DisplayName = lUDAttr.DisplayName;
                            lU2attr.Format = lUDAttr.Format;
                            lU2attr.SingleORMulti = lUDAttr.SingleORMulti;

                            //if association is blank making it S
                            if (string.IsNullOrEmpty(lU2attr.SingleORMulti))
                            {
                                lU2attr.SingleORMulti = "S";
                            }
                            lU2attr.Association = lUDAttr.Association;

                            string lSqlDataType = string.Empty;
                            // The native read has no SQL type field, so FieldDefn is empty. The
                            // lookup below, using that empty name, finds none of the entries
                            // PopulateTypes adds, since all of them are named, so the else branch
                            // sets Type and DataType from the conversion and format.
                            lU2attr.FieldDefn = lSqlDataType;

                            lU2attr.FileName = pU2File.Name;

                            //This determines the data type of the item from the convo and format
                            Type lType = GetDataTypeFromConversionFormat(lU2attr.ConversionString, lU2attr.Format);

                            var lUDDataType = m_ListUDDataTypes.Find(P => P.U2SQLDataTypeName == lSqlDataType);

                            if (lUDDataType != null)
                            {
                                if (lUDDataType.Type == typeof(int) && lType == typeof(DateTime))
                                {
                                    lU2attr.Type = lType;
                                }
                                else if (lUDDataType.Type == typeof(int) && lType == typeof(TimeSpan))
                                {
                                    lU2attr.Type = lType;
                                }
                                else
                                {
                                    lU2attr.Type = lUDDataType.Type;
                                }
                            }
                            else
                            {
                                // DataType is set only on this branch. It is the SQL name of the
                                // first table entry whose Type equals lType, rewritten: VARCHAR or
                                // CHAR become "varchar", DECIMAL and NUMERIC become "decimal",
                                // REAL becomes "single", and FLOAT, INT, SMALLINT, DATE and TIME
                                // are lower-cased. Such an entry always exists, because lType was
                                // itself read from an entry of this table.
                                lU2attr.Type = lType;

                                string lTypeString = m_ListUDDataTypes.Find(p => p.Type == lType).U2SQLDataTypeName;
                                if (lTypeString == "VARCHAR" || lTypeString == "CHAR")
                                    lTypeString = "varchar";
                                else if (lTypeString == "FLOAT")
                                    lTypeString = "float";
                                else if (lTypeString == "INT")
                                    lTypeString = "int";
                                else if (lTypeString == "SMALLINT")
                                    lTypeString = "smallint";
                                else if (lTypeString == "DECIMAL")
                                    lTypeString = "decimal";
                                else if (lTypeString == "NUMERIC")
                                    lTypeString = "decimal";
                                else if (lTypeString == "REAL")
                                    lTypeString = "single";
                                else if (lTypeString == "DATE")
                                    lTypeString = "date";
                                else if (lTypeString == "TIME")
                                    lTypeString = "time";
                                lU2attr.DataType = lTypeString;
                            }

                            lAttributes.Add(lU2attr);
                        }
                        catch (Exception pEx)
                        {
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "Error: Cannot Add Attribute:" + lU2attr.Name + pEx.Message);
                        }
                    }

                    // Trace-only listing of the kept names and of the collected @ and @SELECT
                    // names; it changes nothing.
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Before IsATSelect");
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "AllFields....");

                    foreach (var item in lAttributes)
                    {
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Field:" + item.Name);
                    }

                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "@....");
                    foreach (var item in m_ATVariableList)
                    {
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Field in @:" + item);
                    }
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "@SELECT....");
                    foreach (var item in m_ATSelectVariableList)
                    {
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Field in @SELECT:" + item);
                    }

                    // The filtering below runs only when the connection settings turn it on.
                    // Otherwise every attribute kept by the loop is returned.
                    bool IsATSelect = pUniSession.U2Connection._connSettings._bUseATSelect;
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "IsATSelect:" + IsATSelect);
                    
                    if (IsATSelect)
                    {
                        // Removals are made on lAttributes while the loops walk this copy, since
                        // removing from a List<T> inside its own foreach throws
                        // InvalidOperationException.
                        List<U2Attribute> lAttributes_clone = new List<U2Attribute>(lAttributes);

                        // Only @ names present: any attribute not named in @ is removed. With @
                        // holding NAME and CITY, and attributes NAME, CITY and ZIP, only ZIP goes.
                        // Names are compared exactly and case-sensitively.
                        if (m_ATSelectVariableList.Count == 0 && m_ATVariableList.Count > 0)
                        {
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "if (m_ATSelectVariableList.Count == 0 && m_ATVariableList.Count > 0)");

                            foreach (var item in lAttributes_clone)
                            {
                                if (!m_ATVariableList.Exists(p => p == item.Name))
                                {
                                    lAttributes.Remove(item);
                                }
                            }
                        }

                        // Only @SELECT names present: the same cut, against the @SELECT list.
                        if (m_ATSelectVariableList.Count > 0 && m_ATVariableList.Count == 0)
                        {
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "else if (m_ATSelectVariableList.Count > 0 && m_ATVariableList.Count == 0)");
                            foreach (var item in lAttributes_clone)
                            {
                                if (!m_ATSelectVariableList.Exists(p => p == item.Name))
                                {
                                    lAttributes.Remove(item);
                                }
                            }
                        }
                        // Both lists present: @SELECT decides and @ is ignored. When neither list
                        // has names, no case applies and the list stays whole.
                        if (m_ATSelectVariableList.Count > 0 && m_ATVariableList.Count > 0)
                        {
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "else if (m_ATSelectVariableList.Count > 0 && m_ATVariableList.Count > 0)");
                            foreach (var item in lAttributes_clone)
                            {
                                if (!m_ATSelectVariableList.Exists(p => p == item.Name))
                                {
                                    lAttributes.Remove(item);
                                }
                            }
                        }

                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "After IsATSelect");
                        foreach (var item in lAttributes)
                        {
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Field:" + item.Name);
                        }
                    }



                    // When more than one attribute sits at position 1, the one named "@ID" is
                    // removed. For "@ID" and "CUSTNO" both at location "0", only CUSTNO stays.
                    // With no "@ID" among them, Find returns null and Remove(null) returns false,
                    // leaving the list as it was.
                    var ID_field = lAttributes.FindAll(p => p.LocationInt == 1);

                    if (ID_field != null && ID_field.Count > 1)
                    {
                        // @ID is may be the duplicate field for storing RECORDID. In this case remove that duplicate field.

                        try
                        {
                            var item = lAttributes.Find(p => p.Name == m_ATVariable + "ID");
                            lAttributes.Remove(item);
                        }
                        catch (Exception pEx)
                        {
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), pEx.Message + pEx.StackTrace);
                        }

                    }

                    // Add is used here because the ContainsKey check above ran under the same
                    // lock, so the key cannot already be present for callers of this method.
                    m_CacheUDAttribute.Add(lkey, lAttributes);
                }
                catch (Exception pEx)
                {
                    // Errors outside the per-record handler, such as a failure reading the
                    // dictionary, are traced and rethrown as a plain Exception with the generic
                    // message, and nothing is cached.
                    string lTrace = pEx.Message;
                    string lMsg = GetGenericMessage(lTrace, "UDAttribute", "GetAttributes(...)");
                    Exception lEx = new Exception(lMsg);

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), lMsg + pEx.StackTrace);
                    throw lEx;
                }
            }


            // Trace dump only: the list is turned into a DataTable and written as XML with schema
            // into a string. Cache hits return earlier and skip this.
            DataTable lDataTable = U2MapUtil.toDataTable(lAttributes);
            StringWriter theWriter = new StringWriter();
            lDataTable.WriteXml(theWriter, XmlWriteMode.WriteSchema, true);

            UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "==============================");
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "UDAttribute::GetAttributes");
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "==============================");
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), theWriter.ToString());
            UniTrace.ExitIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "UDAttribute:GetAttributes");

            // Returns a new List over the objects just cached, matching the copy returned on a
            // cache hit.
            return lAttributes.ToList();
        }

        /// <summary>
        /// Reads the file's dictionary over a UniSession. It selects all dictionary record ids,
        /// reads fields 0 to 7 of all of them in one call, and maps the combined data onto
        /// U2AttributeForReflection through reflection. Names are then set from the record ids by
        /// index, so this method relies on the reflected list being in id order and having at least
        /// as many entries as there are ids.
        /// </summary>
        internal List<U2AttributeForReflection> GetAttributesNative(UniSession pUniSession, U2File pU2File)
        {
            try
            {

                string lFileName = pU2File.Name;
                List<string> lRecordIds = new List<string>();
                List<U2AttributeForReflection> lAttributes = new List<U2AttributeForReflection>();

                UniDictionary lDictionary = pUniSession.CreateUniDictionary(lFileName);


                // Select list 0 is used for the dictionary select, and Next is read until
                // LastRecordRead is set.
                UniSelectList lUniSelectList = pUniSession.CreateUniSelectList(0);

                lUniSelectList.Select(lDictionary);

                bool lIsLastRecord = lUniSelectList.LastRecordRead;
                // An empty id returned by Next is skipped, not added. The loop ends only through
                // LastRecordRead, which is read again after every Next.
                while (!lIsLastRecord)
                {
                    string lRecordId = lUniSelectList.Next();
                    if (string.IsNullOrEmpty(lRecordId))
                    {
                        lIsLastRecord = lUniSelectList.LastRecordRead;
                        continue;
                    }
                    lRecordIds.Add(lRecordId);
                    lIsLastRecord = lUniSelectList.LastRecordRead;
                }


                // Field numbers 0 through 7, passed to ReadRecords for every id.
                List<Int32> lFieldList = new List<Int32>();
                lFieldList.Add(0);
                lFieldList.Add(1);
                lFieldList.Add(2);
                lFieldList.Add(3);
                lFieldList.Add(4);
                lFieldList.Add(5);
                lFieldList.Add(6);
                lFieldList.Add(7);

                // All ids go to the server in one ReadRecords call, and the combined record data
                // is wrapped in a UniDynArray for parsing.
                UniDataSet lRecord = lDictionary.ReadRecords(lRecordIds.ToArray(), lFieldList.ToArray(), 0);


                UniDynArray lDyn = new UniDynArray(pUniSession, lRecord.TotalRecordData);



                U2ReflectionClass pReflection = new U2ReflectionClass(typeof(U2AttributeForReflection), null);

                // Parses the data horizontally with the session's item and field marks into a list
                // of U2AttributeForReflection.
                lAttributes = pReflection.GetEnumeratorFromMVHorizontal<U2AttributeForReflection>(lDyn.StringValue, GetIMMark(pUniSession), GetFMMark(pUniSession),false);

                // Indexing by position means a reflected list shorter than lRecordIds throws
                // ArgumentOutOfRangeException, which the catch below passes on unchanged.
                for (int lc = 0; lc < lRecordIds.Count; lc++)
                {
                    lAttributes[lc].Name = lRecordIds[lc];
                }

                return lAttributes;
            }
            catch (Exception)
            {
                // Rethrows keeping the stack trace. GetAttributes' handler adds the generic
                // message.
                throw;
            }


        }

        public List<U2Attribute> GetAttributesUsingBDT(UniSession pUniSession, U2Account pU2Account, U2Schema pU2Schema, U2File pU2File)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "UDAttribute:GetAttributes");

            UniSession lUniSession = pUniSession;
            List<U2Attribute> lAttributes = new List<U2Attribute>();

            if (pU2Account == null)
            {
                string lMsg0 = "pU2Account in null in UDAttribute::GetAttributes()";
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), lMsg0);
            }

            if (lUniSession == null)
            {
                string lMsg = "lUniSession in null in UDAttribute::GetAttributes()";
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), lMsg);
                throw new ArgumentNullException("Session is null.");
            }

            // Built from the same session details as GetAttributes, so an entry stored by either
            // method is returned by the other.
            String lkey = lUniSession.UserName + lUniSession.Password + lUniSession.HostName + lUniSession.ServerType + lUniSession.RpcServiceType + lUniSession.Account + pU2File.Name;
            if (m_CacheUDAttribute.ContainsKey(lkey))
            {
                return m_CacheUDAttribute[lkey];
            }

            try
            {
                //1. Initialize
                int lArgCount = 4;
                string lSubroutineName = "XTOOLSUB";
                // One subroutine object with four arguments is reused for all three steps, and
                // ResetArgs clears its arguments between calls. Argument 3 carries each step's
                // return code, which must be "0", and argument 2 carries the returned text or
                // data.
                UniSubroutine lSubroutine = lUniSession.CreateUniSubroutine(lSubroutineName, lArgCount);
                lSubroutine.SetArg(0, "0");
                lSubroutine.SetArg(1, "");
                lSubroutine.SetArg(2, "");
                lSubroutine.SetArg(3, "");
                lSubroutine.Call();
                lSubroutine.GetArgDynArray(1);
                UniDynArray lInitText = lSubroutine.GetArgDynArray(2);
                UniDynArray lInitCode = lSubroutine.GetArgDynArray(3);
                // On failure, the returned text and code, joined by a colon, are put into the
                // message.
                if (lInitCode.StringValue != "0")
                {
                    string lErrorDetail = lInitText.StringValue + ":" + lInitCode.StringValue;
                    string lErrors = U2_All_Resource.XTOOLSUB_FAILED + U2_All_Resource.XTOOLSUB_INIT + " Error:" + lErrorDetail;
                    string lMsg = GetGenericMessage(lErrors, "UDAttribute", "GetAttributes(...)");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), lMsg);
                    throw new Exception(lMsg);
                }
                lSubroutine.ResetArgs();
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "passed option 0");

                //2. Login to account
                lSubroutine.SetArg(0, "2");
                // Logs to the session's account. On failure, the message formats in the account
                // name read from pU2Account.
                lSubroutine.SetArg(1, lUniSession.Account);
                lSubroutine.SetArg(2, "");
                lSubroutine.SetArg(3, "");
                lSubroutine.Call();
                lSubroutine.GetArgDynArray(1);
                UniDynArray lLoginText = lSubroutine.GetArgDynArray(2);
                UniDynArray lLoginCode = lSubroutine.GetArgDynArray(3);
                if (lLoginCode.StringValue != "0")
                {
                    string lErrorDetail = lLoginText.StringValue + lLoginCode.StringValue;
                    string lMsg1 = string.Format(U2_All_Resource.XTOOLSUB_UDACCOUNT, pU2Account.AccountName);
                    string lErrors = U2_All_Resource.XTOOLSUB_FAILED + U2_All_Resource.XTOOLSUB_LOGTOACCOUNT + lErrorDetail + ". " + lMsg1;
                    string lMsg = GetGenericMessage(lErrors, "UDAttribute", "GetAttributes(...)");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), lMsg);
                    throw new Exception(lMsg);
                }
                lSubroutine.ResetArgs();
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "passed option 2");

                //3. Get attributes of the file
                lSubroutine.SetArg(0, "33");
                // Attribute step with the file name. On success, argument 2 holds every attribute
                // record of the file.
                lSubroutine.SetArg(1, pU2File.Name);
                lSubroutine.SetArg(2, "");
                lSubroutine.SetArg(3, "");
                lSubroutine.Call();
                lSubroutine.GetArgDynArray(1);
                UniDynArray lAttributeData = lSubroutine.GetArgDynArray(2);
                UniDynArray lAttributeCode = lSubroutine.GetArgDynArray(3);
                if (lAttributeCode.StringValue != "0")
                {
                    string lErrorDetail = lAttributeData.StringValue + lAttributeCode.StringValue;
                    string lMsg1 = string.Format(U2_All_Resource.XTOOLSUB_UDACCOUNT, pU2Account.AccountName);
                    string lErrors = U2_All_Resource.XTOOLSUB_FAILED + U2_All_Resource.XTOOLSUB_ATTRIBUTES + lErrorDetail + ". " + lMsg1;
                    string lMsg = GetGenericMessage(lErrors, "UDAttribute", "GetAttributes(...)");
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), lMsg);
                    throw new Exception(lMsg);
                }
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "passed option 33");

                // The record separator is the fixed character in lItemMark, not a mark read from
                // the connection as in GetAttributesUsingUciBDT.
                char[] lItemMark = new char[] { '\u00FF' };
                string[] lRecords = lAttributeData.StringValue.Split(lItemMark);
                if (lRecords == null)
                {
                    string lErrors = "Attributes returned null";
                    string lMsg = GetGenericMessage(lErrors, "UDAttribute", "GetAttributes(...)");
                    Exception lEx = new Exception(lMsg);
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), lMsg);
                    throw lEx;
                }

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "count of Attributes:" + lRecords.Count());

                // Each record is parsed as a UniDynArray. A failure on one record is traced under
                // TraceInfo with whatever name was read so far, and that record is skipped.
                foreach (string lRecord in lRecords)
                {
                    U2Attribute lU2attr = new U2Attribute();
                    try
                    {
                        UniDynArray lAttribute = new UniDynArray(lUniSession, lRecord);
                        // Extract counts fields from 1: 1 name, 2 type, 3 location (values 1 and
                        // 2), 4 conversion, 5 display name, 6 format, 7 single or multi, 8
                        // association, 9 SQL type name.
                        lU2attr.Name = lAttribute.Extract(1).StringValue;

                        if (lU2attr.Name == m_ATSelectVariable)
                        {
                            char[] separators = new char[] { ' ' };
                            // The whole of field 3 is split here, unlike the position below, which
                            // takes only its first value.
                            string tloc = lAttribute.Extract(3).StringValue;
                            if (!string.IsNullOrEmpty(tloc))
                            {
                                string[] ATsubnames = tloc.Split(separators);
                                m_ATSelectVariableList.AddRange(ATsubnames);
                            }
                        }
                        if (lU2attr.Name == m_ATVariable)
                        {
                            char[] separators = new char[] { ' ' };
                            string tloc = lAttribute.Extract(3).StringValue;
                            if (!string.IsNullOrEmpty(tloc))
                            {
                                string[] ATsubnames = tloc.Split(separators);
                                m_ATVariableList.AddRange(ATsubnames);
                            }
                        }
                        if (lU2attr.Name.StartsWith("."))
                        {
                            continue;
                        }

                        if (m_IgnoreColumnList.Exists(p => p.Equals(lU2attr.Name)))
                        {
                            UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Attribute in ignore list :" + lU2attr.Name);
                            continue;
                        }

                        string ltype = lAttribute.Extract(2).StringValue;
                        if (ltype == "PH") continue;
                        char[] chars = ltype.ToCharArray();
                        lU2attr.FieldType = Convert.ToString(chars[0]);
                        if (!ltype.StartsWith("A") && !ltype.StartsWith("I") && !ltype.StartsWith("D") && !ltype.StartsWith("S") && !ltype.StartsWith("V")) continue;

                        // Only the first value of field 3 sets the position. The second value goes
                        // to Location2.
                        string ltype3 = lAttribute.Extract(3, 1).StringValue;
                        lU2attr.Location = ltype3;

                        // Same position rule as GetAttributes, except that every non-numeric
                        // location gets 9999 instead of a rising counter, so several such
                        // attributes can share that value.
                        if (!Regex.IsMatch(ltype3, @"[^0-9]"))
                        {
                            int attr;
                            if (Int32.TryParse(ltype3, out attr))
                            {
                                lU2attr.LocationInt = attr + 1;
                            }
                            else
                            { lU2attr.LocationInt = 9999; }
                        }
                        else
                        {
                            lU2attr.LocationInt = 9999;
                        }

                        if (lU2attr.LocationInt == 1)
                        {
                            lU2attr.IsNullable = "NO";
                            lU2attr.IsNullableAsBoolean = false;
                        }

                        lU2attr.Location2 = lAttribute.Extract(3, 2).StringValue;

                        // Field 4 is split on commas even when empty: "" gives one empty part, so
                        // ConversionString becomes "" and ConversionString2 stays unset.
                        var conv = lAttribute.Extract(4).StringValue.Split(',');
                        if (conv.Count() > 1)
                        {
                            lU2attr.ConversionString = conv[0];
                            lU2attr.ConversionString2 = conv[1];
                        }
                        else
                        {
                            lU2attr.ConversionString = conv[0];
                        }

                        lU2attr.DisplayName = lAttribute.Extract(5).StringValue;
                        lU2attr.Format = lAttribute.Extract(6).StringValue;
                        lU2attr.SingleORMulti = lAttribute.Extract(7).StringValue;

                        //if association is blank making it S
                        if (string.IsNullOrEmpty(lU2attr.SingleORMulti))
                        {
                            lU2attr.SingleORMulti = "S";
                        }
                        lU2attr.Association = lAttribute.Extract(8).StringValue;

                        // Field 9 is the SQL type name, stored as FieldDefn. When it names an
                        // entry in the type table, it drives Type below and DataType is not set.
                        string lSqlDataType = lAttribute.Extract(9).StringValue;
                        lU2attr.FieldDefn = lSqlDataType;
                        lU2attr.FileName = pU2File.Name;

                        //This determines the data type of the item from the convo and format
                        Type lType = GetDataTypeFromConversionFormat(lU2attr.ConversionString, lU2attr.Format);

                        var lUDDataType = m_ListUDDataTypes.Find(P => P.U2SQLDataTypeName == lSqlDataType);

                        // An int SQL type gives way to DateTime or TimeSpan derived from the
                        // conversion; any other pairing keeps the SQL type. SQL type "INT" with
                        // conversion "D2/" yields DateTime, while "INT" with "MD2" keeps the INT
                        // entry's type rather than Double.
                        if (lUDDataType != null)
                        {
                            if (lUDDataType.Type == typeof(int) && lType == typeof(DateTime))
                            {
                                lU2attr.Type = lType;
                            }
                            else if (lUDDataType.Type == typeof(int) && lType == typeof(TimeSpan))
                            {
                                lU2attr.Type = lType;
                            }
                            else
                            {
                                lU2attr.Type = lUDDataType.Type;
                            }
                        }
                        else
                        {
                            // No matching SQL type, so this uses the same fallback as
                            // GetAttributes, with DataType taken from the derived type's table
                            // entry.
                            lU2attr.Type = lType;

                            string lTypeString = m_ListUDDataTypes.Find(p => p.Type == lType).U2SQLDataTypeName;
                            if (lTypeString == "VARCHAR" || lTypeString == "CHAR")
                                lTypeString = "varchar";
                            else if (lTypeString == "FLOAT")
                                lTypeString = "float";
                            else if (lTypeString == "INT")
                                lTypeString = "int";
                            else if (lTypeString == "SMALLINT")
                                lTypeString = "smallint";
                            else if (lTypeString == "DECIMAL")
                                lTypeString = "decimal";
                            else if (lTypeString == "NUMERIC")
                                lTypeString = "decimal";
                            else if (lTypeString == "REAL")
                                lTypeString = "single";
                            else if (lTypeString == "DATE")
                                lTypeString = "date";
                            else if (lTypeString == "TIME")
                                lTypeString = "time";
                            lU2attr.DataType = lTypeString;
                        }

                        lAttributes.Add(lU2attr);
                    }
                    catch (Exception pEx)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "Error: Cannot Add Attribute:" + lU2attr.Name + pEx.Message);
                    }
                }

                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Before IsATSelect");
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "AllFields....");
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Total Fields=" + lAttributes.Count);

                foreach (var item in lAttributes)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Field:" + item.Name);
                }

                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "@....");
                foreach (var item in m_ATVariableList)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Field in @:" + item);
                }
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "@SELECT....");
                foreach (var item in m_ATSelectVariableList)
                {
                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Field in @SELECT:" + item);
                }

                bool IsATSelect = pUniSession.U2Connection._connSettings._bUseATSelect;
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "IsATSelect:" + IsATSelect);

                // Same @ and @SELECT cut as in GetAttributes: @ alone keeps its names, @SELECT
                // alone or both present keeps the @SELECT names, and neither present keeps
                // everything.
                if (IsATSelect)
                {
                    List<U2Attribute> lAttributes_clone = new List<U2Attribute>(lAttributes);

                    if (m_ATSelectVariableList.Count == 0 && m_ATVariableList.Count > 0)
                    {
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "if (m_ATSelectVariableList.Count == 0 && m_ATVariableList.Count > 0)");

                        foreach (var item in lAttributes_clone)
                        {
                            if (!m_ATVariableList.Exists(p => p == item.Name))
                            {
                                lAttributes.Remove(item);
                            }
                        }
                    }

                    if (m_ATSelectVariableList.Count > 0 && m_ATVariableList.Count == 0)
                    {
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "else if (m_ATSelectVariableList.Count > 0 && m_ATVariableList.Count == 0)");
                        foreach (var item in lAttributes_clone)
                        {
                            if (!m_ATSelectVariableList.Exists(p => p == item.Name))
                            {
                                lAttributes.Remove(item);
                            }
                        }
                    }
                    if (m_ATSelectVariableList.Count > 0 && m_ATVariableList.Count > 0)
                    {
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "else if (m_ATSelectVariableList.Count > 0 && m_ATVariableList.Count > 0)");
                        foreach (var item in lAttributes_clone)
                        {
                            if (!m_ATSelectVariableList.Exists(p => p == item.Name))
                            {
                                lAttributes.Remove(item);
                            }
                        }
                    }

                    UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "After IsATSelect");
                    foreach (var item in lAttributes)
                    {
                        UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo, "Field:" + item.Name);
                    }
                }

                // Same rule as GetAttributes: with several attributes at position 1, the one named
                // "@ID" is removed.
                var ID_field = lAttributes.FindAll(p => p.LocationInt == 1);

                if (ID_field != null && ID_field.Count > 1)
                {
                    // @ID is may be the duplicate field for storing RECORDID. In this case remove that duplicate field.

                    try
                    {
                        var item = lAttributes.Find(p => p.Name == m_ATVariable + "ID");
                        lAttributes.Remove(item);
                    }
                    catch (Exception pEx)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), pEx.Message + pEx.StackTrace);
                    }

                }

                // Stores the same list object that is returned below, so later cache hits hand out
                // this exact instance.
                m_CacheUDAttribute.Add(lkey, lAttributes);
            }
            catch (Exception pEx)
            {
                string lTrace = pEx.Message;
                string lMsg = GetGenericMessage(lTrace, "UDAttribute", "GetAttributes(...)");
                Exception lEx = new Exception(lMsg);

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceError), lMsg + pEx.StackTrace);
                throw lEx;
            }

            DataTable lDataTable = U2MapUtil.toDataTable(lAttributes);
            StringWriter theWriter = new StringWriter();
            lDataTable.WriteXml(theWriter, XmlWriteMode.WriteSchema, true);

            UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "==============================");
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "UDAttribute::GetAttributes");
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "==============================");
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), theWriter.ToString());
            UniTrace.ExitIf(UniTrace.GetTraceCond(UniTrace.UniTraceSwitch.TraceInfo), "UDAttribute:GetAttributes");

            return lAttributes;
        }


        private List<U2AttributeForReflection> GetAttributesUsingXMLUci(U2Connection pConn, U2File pU2File)
        {
            try
            {
                using (U2Command lCmd = pConn.CreateCommand())
                {
                    string lFileName = pU2File.Name;
                    List<U2AttributeForReflection> lAttributes = new List<U2AttributeForReflection>();


                    // CommandType is set to StoredProcedure along with the CALL text, and the six
                    // InputOutput parameters fill the six placeholders in the order they are
                    // added.
                    lCmd.CommandText = "CALL GETXMLSUB(?,?,?,?,?,?)";
                    lCmd.Parameters.Clear();
                    lCmd.CommandType = CommandType.StoredProcedure;


                    var lParam1 = new U2Parameter();
                    lParam1.Direction = ParameterDirection.InputOutput;
                    // The file name is appended as it is, after one space following DICT.
                    lParam1.Value = "LIST DICT "  + lFileName;
                    lParam1.ParameterName = "@arg1";

                    var lParam2 = new U2Parameter();
                    lParam2.Direction = ParameterDirection.InputOutput;
                    lParam2.Value = "";
                    lParam2.ParameterName = "@arg2";

                    var lParam3 = new U2Parameter();
                    lParam3.Direction = ParameterDirection.InputOutput;
                    lParam3.Value = "";
                    lParam3.ParameterName = "@arg3";

                    var lParam4 = new U2Parameter();
                    lParam4.Direction = ParameterDirection.InputOutput;
                    lParam4.Value = "";
                    lParam4.ParameterName = "@arg4";

                    var lParam5 = new U2Parameter();
                    lParam5.Direction = ParameterDirection.InputOutput;
                    lParam5.Value = "";
                    lParam5.ParameterName = "@arg5";

                    var lParam6 = new U2Parameter();
                    lParam6.Direction = ParameterDirection.InputOutput;
                    lParam6.Value = "";
                    lParam6.ParameterName = "@arg6";

                    lCmd.Parameters.Add(lParam1);
                    lCmd.Parameters.Add(lParam2);
                    lCmd.Parameters.Add(lParam3);
                    lCmd.Parameters.Add(lParam4);
                    lCmd.Parameters.Add(lParam5);
                    lCmd.Parameters.Add(lParam6);

                    lCmd.ExecuteNonQuery();
                    // Each argument is read back through ToString, so a parameter whose Value is
                    // null after the call throws NullReferenceException, which reaches the caller
                    // through the rethrow. The XML text is the third argument.
                    var rea1 = lCmd.Parameters[0].Value.ToString();
                    var rea2 = lCmd.Parameters[1].Value.ToString();
                    var lXml = lCmd.Parameters[2].Value.ToString();
                    var rea4 = lCmd.Parameters[3].Value.ToString();
                    var rea5 = lCmd.Parameters[4].Value.ToString();
                    var rea6 = lCmd.Parameters[5].Value.ToString();

                    // Elements takes only direct children of the root whose name equals the file
                    // name. A file name that is not a valid XML name makes the conversion to XName
                    // throw, and elements nested deeper are not read.
                    var lXML = (from el in XElement.Load(new StringReader(lXml)).Elements(lFileName)
                                select el);

                    List<U2AttributeForReflection> lDataList = new List<U2AttributeForReflection>();

                    foreach (var lRptsNode in lXML)
                    {
                        U2AttributeForReflection lAttr = new U2AttributeForReflection();
                        if (lRptsNode.Attribute("_ID") != null) lAttr.Name = lRptsNode.Attribute("_ID").Value;
                        if (lRptsNode.Attribute("NAME") != null) lAttr.DisplayName = lRptsNode.Attribute("NAME").Value;
                            if (lRptsNode.Attribute("TYP") != null) lAttr.FieldType  = lRptsNode.Attribute("TYP").Value;
                            if (lRptsNode.Attribute("LOC") != null) lAttr.Location = lRptsNode.Attribute("LOC").Value;
                        if (lRptsNode.Attribute("FORMAT") != null) lAttr.Format = lRptsNode.Attribute("FORMAT").Value;
                            if (lRptsNode.Attribute("ASSOC") != null) lAttr.Association = lRptsNode.Attribute("ASSOC").Value;
                            if (lRptsNode.Attribute("CONV") != null) lAttr.ConversionString = lRptsNode.Attribute("CONV").Value;
                            if (lRptsNode.Attribute("SM") != null) lAttr.SingleORMulti = lRptsNode.Attribute("SM").Value;

                        lAttributes.Add(lAttr);
                    }
                    return lAttributes;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same GETXMLSUB request and XML parsing as GetAttributesUsingXMLUci, but it goes through
        /// the connection behind a UniSession and uses the bare procedure name as CommandText
        /// instead of a CALL statement with placeholders.
        /// </summary>
        private List<U2AttributeForReflection> GetAttributesNative2(UniSession pUniSession, U2File pU2File)
        {
            try
            {
                using (U2Command lCmd = pUniSession.U2Connection.CreateCommand())
                {
                    string lFileName = pU2File.Name;
                    List<U2AttributeForReflection> lAttributes = new List<U2AttributeForReflection>();

                    lCmd.CommandText = "GETXMLSUB";
                    lCmd.Parameters.Clear();
                    lCmd.CommandType = CommandType.StoredProcedure;


                    var lParam1 = new U2Parameter();
                    lParam1.Direction = ParameterDirection.InputOutput;
                    lParam1.Value = "LIST DICT " + lFileName;
                    lParam1.ParameterName = "@arg1";

                    var lParam2 = new U2Parameter();
                    lParam2.Direction = ParameterDirection.InputOutput;
                    lParam2.Value = "";
                    lParam2.ParameterName = "@arg2";

                    var lParam3 = new U2Parameter();
                    lParam3.Direction = ParameterDirection.InputOutput;
                    lParam3.Value = "";
                    lParam3.ParameterName = "@arg3";

                    var lParam4 = new U2Parameter();
                    lParam4.Direction = ParameterDirection.InputOutput;
                    lParam4.Value = "";
                    lParam4.ParameterName = "@arg4";

                    var lParam5 = new U2Parameter();
                    lParam5.Direction = ParameterDirection.InputOutput;
                    lParam5.Value = "";
                    lParam5.ParameterName = "@arg5";

                    var lParam6 = new U2Parameter();
                    lParam6.Direction = ParameterDirection.InputOutput;
                    lParam6.Value = "";
                    lParam6.ParameterName = "@arg6";

                    lCmd.Parameters.Add(lParam1);
                    lCmd.Parameters.Add(lParam2);
                    lCmd.Parameters.Add(lParam3);
                    lCmd.Parameters.Add(lParam4);
                    lCmd.Parameters.Add(lParam5);
                    lCmd.Parameters.Add(lParam6);

                    lCmd.ExecuteNonQuery();
                    var rea1 = lCmd.Parameters[0].Value.ToString();
                    var rea2 = lCmd.Parameters[1].Value.ToString();
                    var lXml = lCmd.Parameters[2].Value.ToString();
                    var rea4 = lCmd.Parameters[3].Value.ToString();
                    var rea5 = lCmd.Parameters[4].Value.ToString();
                    var rea6 = lCmd.Parameters[5].Value.ToString();

                    var lXML = (from el in XElement.Load(new StringReader(lXml)).Elements(lFileName)
                                select el);

                    List<U2AttributeForReflection> lDataList = new List<U2AttributeForReflection>();

                    foreach (var lRptsNode in lXML)
                    {
                        U2AttributeForReflection lAttr = new U2AttributeForReflection();
                        if (lRptsNode.Attribute("_ID") != null) lAttr.Name = lRptsNode.Attribute("_ID").Value;
                        if (lRptsNode.Attribute("NAME") != null) lAttr.DisplayName = lRptsNode.Attribute("NAME").Value;
                        if (lRptsNode.Attribute("TYP") != null) lAttr.FieldType = lRptsNode.Attribute("TYP").Value;
                        if (lRptsNode.Attribute("LOC") != null) lAttr.Location = lRptsNode.Attribute("LOC").Value;
                        if (lRptsNode.Attribute("FORMAT") != null) lAttr.Format = lRptsNode.Attribute("FORMAT").Value;
                        if (lRptsNode.Attribute("ASSOC") != null) lAttr.Association = lRptsNode.Attribute("ASSOC").Value;
                        if (lRptsNode.Attribute("CONV") != null) lAttr.ConversionString = lRptsNode.Attribute("CONV").Value;
                        if (lRptsNode.Attribute("SM") != null) lAttr.SingleORMulti = lRptsNode.Attribute("SM").Value;

                        lAttributes.Add(lAttr);
                    }
                    return lAttributes;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Maps a conversion code, or the format when there is no conversion, to a .NET type
        /// through names in the type table. The checks run on upper-cased copies in order. An empty
        /// conversion gives VARCHAR whatever the format. A conversion starting with D gives DATE.
        /// MD, MR, ML and ME give FLOAT when their third character is a digit above 0, INT when it
        /// is 0, and otherwise stay VARCHAR. MT gives TIME, and anything else stays VARCHAR.
        /// </summary>
        private Type GetDataTypeFromConversionFormat(string pConversion, string pFormat)
        {
            int length = -1;

            string lDataType = "VARCHAR";

            // Upper-casing lets "md2" and "MD2" take the same branch.
            if (pConversion != null) pConversion = pConversion.ToUpper();
            if (pFormat != null) pFormat = pFormat.ToUpper();
            try
            {
                if (string.IsNullOrEmpty(pConversion))
                {
                    if (string.IsNullOrEmpty(pFormat))
                    {
                        lDataType = "VARCHAR";
                    }
                    else if (pFormat.Contains("R"))
                    {
                        // The format branches only parse a width into length, and each of them
                        // still picks VARCHAR. "10R" gives 10, and "R" alone gives 0 after a
                        // failed TryParse. R is tested before L, T and C, so a format containing
                        // several of these letters takes the first branch in that order.
                        int pos = pFormat.IndexOf('R');
                        Int32.TryParse(pFormat.Substring(0, pos), out length);
                        lDataType = "VARCHAR";
                    }
                    else if (pFormat.Contains("L"))
                    {
                        // For L, the width is the first run of digits anywhere in the format, so
                        // "10L" and "L10" both give 10.
                        Int32.TryParse(Regex.Match(pFormat, @"\d+").Value, out length);
                        lDataType = "VARCHAR";
                    }
                    else if (pFormat.Contains("T"))
                    {
                        int pos = pFormat.IndexOf('T');
                        Int32.TryParse(pFormat.Substring(0, pos), out length);
                        lDataType = "VARCHAR";

                    }
                    else if (pFormat.Contains("C"))
                    {
                        int pos = pFormat.IndexOf('C');
                        Int32.TryParse(pFormat.Substring(0, pos), out length);
                        lDataType = "VARCHAR";
                    }
                    else
                    {
                        lDataType = "VARCHAR";
                    }
                }
                else if (pConversion.StartsWith("D"))
                {
                    lDataType = "DATE";
                }
                else if (pConversion.StartsWith("MD") || pConversion.StartsWith("MR") || pConversion.StartsWith("ML"))
                {
                    int lDeciOrNot;

                    // The third character is read as a single digit. "MD2" gives 2 and FLOAT,
                    // "MD0" gives INT, and "MDX" fails TryParse and stays VARCHAR. A bare "MD" has
                    // no third character, so Substring throws and the catch below sets VARCHAR.
                    if (Int32.TryParse(pConversion.Substring(2, 1), out lDeciOrNot))
                    {
                        if (lDeciOrNot > 0)
                        {
                            lDataType = "FLOAT";

                        }
                        else
                        {
                            lDataType = "INT";

                        }
                    }
                }
                else if (pConversion.StartsWith("ME"))
                {
                    // ME follows the same digit rule as MD, MR and ML.
                    int lDeciOrNot;

                    if (Int32.TryParse(pConversion.Substring(2, 1), out lDeciOrNot))
                    {
                        if (lDeciOrNot > 0)
                        {
                            lDataType = "FLOAT";

                        }
                        else
                        {
                            lDataType = "INT";
                        }
                    }
                }
                else if (pConversion.StartsWith("MT"))
                {
                    // Any conversion starting with MT maps to TIME. Other M codes, such as "MCU",
                    // fall through and stay VARCHAR.
                    lDataType = "TIME";
                }

            }
            catch (Exception pEx)
            {
                // Parsing errors are traced and not rethrown, so a malformed conversion leaves the
                // attribute typed as VARCHAR instead of raising.
                lDataType = "VARCHAR";
                string lMsg = pEx.Message + pEx.StackTrace;
                //should not throw exception
                UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, lMsg);
            }

            // This lookup is outside the try. Each name chosen above (VARCHAR, DATE, FLOAT, INT,
            // TIME) must exist in the type table, since a null from Find would make .Type throw,
            // and PopulateTypes adds all five.
            return m_ListUDDataTypes.Find(P => P.U2SQLDataTypeName == lDataType).Type;
        }

        /// <summary>
        /// Fills the shared SQL-to-.NET type table once per process, under a lock on the list and
        /// only while it is empty. Each entry gets an SQL name, a .NET type name, a DbType and a
        /// full type name. Order matters when several entries share a Type, because a lookup by
        /// Type returns the first one: INT precedes INTEGER, FLOAT precedes DOUBLE PRECISION, and
        /// CHAR precedes VARCHAR, NCHAR and NVARCHAR.
        /// </summary>
        private static void PopulateTypes()
        {
            lock (m_ListUDDataTypes)
            {
                if (m_ListUDDataTypes.Count == 0)
                {
                    // A new UDDataType is created for every entry, so each list element is a
                    // separate object.
                    UDDataType lD = new UDDataType();

                    lD.U2SQLDataTypeName = "INT";
                    lD.U2DotNetDataType = "Int32";
                    lD.U2Dbtype = DbType.Int32;
                    lD.TypeName = "System.Int32";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "INTEGER";
                    lD.U2DotNetDataType = "Int32";
                    lD.U2Dbtype = DbType.Int32;
                    lD.TypeName = "System.Int32";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "SMALLINT";
                    lD.U2DotNetDataType = "Int16";
                    lD.U2Dbtype = DbType.Int16;
                    lD.TypeName = "System.Int16";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "DECIMAL";
                    lD.U2DotNetDataType = "Decimal";
                    lD.U2Dbtype = DbType.Decimal;
                    lD.TypeName = "System.Decimal";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "NUMERIC";
                    lD.U2DotNetDataType = "Decimal";
                    lD.U2Dbtype = DbType.Decimal;
                    lD.TypeName = "System.Decimal";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "REAL";
                    lD.U2DotNetDataType = "Single";
                    lD.U2Dbtype = DbType.Single;
                    lD.TypeName = "System.Single";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "FLOAT";
                    lD.U2DotNetDataType = "Double";
                    lD.U2Dbtype = DbType.Double;
                    lD.TypeName = "System.Double";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "DOUBLE PRECISION";
                    lD.U2DotNetDataType = "Double";
                    lD.U2Dbtype = DbType.Double;
                    lD.TypeName = "System.Double";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "DATE";
                    lD.U2DotNetDataType = "DateTime";
                    lD.U2Dbtype = DbType.DateTime;
                    lD.TypeName = "System.DateTime";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "TIME";
                    lD.U2DotNetDataType = "TimeSpan";
                    lD.U2Dbtype = DbType.Time;
                    lD.TypeName = "System.TimeSpan";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "CHAR";
                    lD.U2DotNetDataType = "string";
                    lD.U2Dbtype = DbType.String;
                    lD.TypeName = "System.String";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "VARCHAR";
                    lD.U2DotNetDataType = "string";
                    lD.U2Dbtype = DbType.String;
                    lD.TypeName = "System.String";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "NCHAR";
                    lD.U2DotNetDataType = "string";
                    lD.U2Dbtype = DbType.String;
                    lD.TypeName = "System.String";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "NVARCHAR";
                    lD.U2DotNetDataType = "string";
                    lD.U2Dbtype = DbType.String;
                    lD.TypeName = "System.String";
                    m_ListUDDataTypes.Add(lD);

                    // BIT maps to a single Byte and VARBIT to the type name System.Byte[]; both
                    // carry DbType.Byte.
                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "BIT";
                    lD.U2DotNetDataType = "Byte";
                    lD.U2Dbtype = DbType.Byte;
                    lD.TypeName = "System.Byte";
                    m_ListUDDataTypes.Add(lD);

                    lD = new UDDataType();
                    lD.U2SQLDataTypeName = "VARBIT";
                    lD.U2DotNetDataType = "Byte[]";
                    lD.U2Dbtype = DbType.Byte;
                    lD.TypeName = "System.Byte[]";
                    m_ListUDDataTypes.Add(lD);
                }
            }

        }
    }
}
