/*
 * Builds U2Account entries that describe server accounts. GetAccounts returns a single entry for
 * the account the session is logged into, copying host, port, server type and credentials from the
 * session. GetAccounts_BDT_OLDWAY and GetAccountsUsingUci each call the *XTOOLSUB subroutine
 * twice, first with a leading argument of "0" and then "1". Both treat a fourth argument other
 * than "0" as failure, then split the returned text into one entry per account. The first method
 * works through a UniSubroutine on a UniSession and parses the result by reflection. The second
 * issues CALL statements on a U2Connection and splits the text on the connection's field and value
 * marks.
 */
using Microsoft.Win32;
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;
using U2.Data.Client.Common;
using U2.Data.Client.UO;
using U2.Data.Client.U2Reflection;


namespace U2.Data.Client.U2Metadata
{
    /// <summary>
    /// ViewAccount
    /// </summary>
    internal class UVAccount : UVRoot
    {
        /// <summary>
        /// return the account where this users logged in
        /// </summary>
        /// <param name="pUniSession">The UniO session.</param>
        /// <returns></returns>
        public List<U2Account> GetAccounts(UniSession pUniSession)
        {
            // The result holds exactly one account, or the method throws.
            List<U2Account> lU2Accounts = new List<U2Account>();

            // This check sits outside the try block, so a null session is not traced before the
            // exception propagates.
            if (pUniSession == null)
            {
                throw new ArgumentNullException("UniSession in null in GetAccounts().");
            }

            try
            {
                U2Account lAccount = new U2Account();
                lAccount.ServerName = pUniSession.HostName;
                lAccount.InstanceName = pUniSession.HostName;
                // The port number is converted to text. Alias, name and path all receive the same
                // session Account value.
                lAccount.Port = Convert.ToString(pUniSession.HostPort);
                lAccount.ServerType = pUniSession.ServerType;
                lAccount.RpcServiceType = pUniSession.RpcServiceType;
                lAccount.UserName = pUniSession.UserName;
                lAccount.Password = pUniSession.Password;
                lAccount.AccountAlias = pUniSession.Account;
                lAccount.AccountName = pUniSession.Account;
                lAccount.AccountPath = pUniSession.Account;
                lU2Accounts.Add(lAccount);
            }
            catch (System.Exception ex)
            {
                string excp = ex.Message + ex.StackTrace;
                U2.Data.Client.Common.UniTrace.WriteLineIf(U2.Data.Client.Common.UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), excp);
                // The failure is traced at error level and rethrown to the caller.
                throw ex;
            }

            return lU2Accounts;
        }


        /// <summary>
        /// Gets the accounts.
        /// </summary>
        /// <param name="pUniSession">The UniO session.</param>
        /// <returns></returns>
        public List<U2Account> GetAccounts_BDT_OLDWAY(UniSession pUniSession)
        {
            List<U2Account> lU2Account = new List<U2Account>();

            if (pUniSession == null)
            {
                throw new ArgumentNullException("UniSession in null in GetAccounts().");
            }

            try
            {
                #region call XTOOLSUB to return accounts

                // Every argument is a string; the same four slots are filled for both subroutine
                // calls.
                int lSizeOfArgs = 4;
                string lSubroutineName = @"*XTOOLSUB";
                var lArgs = new string[lSizeOfArgs];

                UniSubroutine uSub1 = pUniSession.CreateUniSubroutine(lSubroutineName, lSizeOfArgs);
                uSub1.SetArg(0, @"0");
                uSub1.SetArg(1, @"");
                uSub1.SetArg(2, @"");
                uSub1.SetArg(3, @"");
                uSub1.Call();

                var lArg0 = uSub1.GetArgDynArray(1);
                var lArg1 = uSub1.GetArgDynArray(2);
                // Argument 3 carries the status of the first call; any value other than "0" aborts
                // the method with the initialization-failure message.
                var lArgSummary = uSub1.GetArgDynArray(3);
                if (lArgSummary.StringValue != @"0")
                {
                    throw new Exception(@"*XTOOLSUB subroutine initilization failed.");
                }

                // All four arguments are set again after the reset, with the leading argument now
                // "1".
                uSub1.ResetArgs(); // to make the GetArg work
                uSub1.SetArg(0, @"1");
                uSub1.SetArg(1, @"");
                uSub1.SetArg(2, @"");
                uSub1.SetArg(3, @"");
                uSub1.Call();

                var lArg0_1 = uSub1.GetArgDynArray(1);
                var lArg1_1 = uSub1.GetArgDynArray(2);
                // The status of the second call is checked in the same slot. The account data
                // itself is read from argument 2 (lArg1_1).
                var lArgSummary_1 = uSub1.GetArgDynArray(3);
                if (lArgSummary_1.StringValue != @"0")
                {
                    throw new Exception(@"*XTOOLSUB subroutine initilization failed.");
                }
                #endregion

                // Each account in the result is parsed into a U2AccountForReflection instance.
                U2ReflectionClass lClass = new U2ReflectionClass(typeof(U2AccountForReflection), null);

                // Using reflexion, read the MVs of data set in Arg1
                // Populate the account list
                foreach (U2AccountForReflection lAccount in lClass.GetEnumeratorFromMVHorizontal<U2AccountForReflection>(lArg1_1.StringValue, GetFMMark(pUniSession), GetVMMark(pUniSession), false))
                {
                    // Connection details come from the session, and account details come from each
                    // parsed item. Alias and name both take the Account value, while the path
                    // takes AccountPath.
                    U2Account lU2File = new U2Account();
                    lU2File.ServerName = pUniSession.HostName;
                    lU2File.InstanceName = pUniSession.HostName;
                    lU2File.Port = Convert.ToString(pUniSession.HostPort);
                    lU2File.ServerType = pUniSession.ServerType;
                    lU2File.RpcServiceType = pUniSession.RpcServiceType;
                    lU2File.UserName = pUniSession.UserName;
                    lU2File.Password = pUniSession.Password;
                    lU2File.AccountAlias = lAccount.Account;
                    lU2File.AccountName = lAccount.Account;
                    lU2File.AccountPath = lAccount.AccountPath;
                    lU2Account.Add(lU2File);
                }
            }
            catch (System.Exception ex)
            {
                string excp = ex.Message + ex.StackTrace;
                U2.Data.Client.Common.UniTrace.WriteLineIf(U2.Data.Client.Common.UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), excp);
                throw ex;
            }

            return lU2Account;
        }

        /// <summary>
        /// Gets the accounts using uci.
        /// </summary>
        /// <param name="pCon">The connection.</param>
        /// <returns></returns>
        public List<U2Account> GetAccountsUsingUci(U2Connection pCon)
        {
            // Performs the same two-call *XTOOLSUB exchange as the UniSession version, but through
            // SQL CALL statements with four InputOutput parameters.
            List<U2Account> lU2Account = new List<U2Account>();

            if (pCon == null)
            {
                throw new ArgumentNullException("U2Connection in null in GetAccountsUsingUci().");
            }

            try
            {

                #region call XTOOLSUB to return accounts
                string val1 = "0";
                string val2 = string.Empty;
                string val3 = string.Empty;
                string val4 = string.Empty; 

                // Each ? placeholder binds, in order, to the parameters added below.
                string lU2SQL = @"CALL *XTOOLSUB(?,?,?,?)";
                using (U2Command cmd = pCon.CreateCommand())
                {
                    U2Parameter uParm1 = new U2Parameter();
                    uParm1.Direction = ParameterDirection.InputOutput;
                    uParm1.Value = val1;
                    uParm1.ParameterName = @"@arg1";

                    U2Parameter uParm2 = new U2Parameter();
                    uParm2.Direction = ParameterDirection.InputOutput;
                    uParm2.Value = val2;
                    uParm2.ParameterName = @"@arg2";

                    U2Parameter uParm3 = new U2Parameter();
                    uParm3.Direction = ParameterDirection.InputOutput;
                    uParm3.Value = val3;
                    uParm3.ParameterName = @"@arg3";

                    U2Parameter uParm4 = new U2Parameter();
                    uParm4.Direction = ParameterDirection.InputOutput;
                    uParm4.Value = val4;
                    uParm4.ParameterName = @"@arg4";

                    cmd.CommandText = lU2SQL;
                    cmd.Parameters.Add(uParm1);
                    cmd.Parameters.Add(uParm2);
                    cmd.Parameters.Add(uParm3);
                    cmd.Parameters.Add(uParm4);

                    // After ExecuteNonQuery, the InputOutput parameters hold the values returned
                    // by the subroutine, so the fourth one can be read as the status.
                    cmd.ExecuteNonQuery();

                    if ((string)uParm4.Value != @"0")
                    {
                        throw new Exception(@"*XTOOLSUB subroutine initilization failed.");
                    }

                    // call with arg1 = 1
                    val1 = "1";
                    val2 = string.Empty;
                    val3 = string.Empty;
                    val4 = string.Empty;

                    lU2SQL = @"CALL *XTOOLSUB(?,?,?,?)";
                    // New parameter objects are built for the second call, which runs on a
                    // separate command created while the first is still open.
                    U2Parameter uParm1_1 = new U2Parameter();
                    uParm1_1.Direction = ParameterDirection.InputOutput;
                    uParm1_1.Value = val1;
                    uParm1_1.ParameterName = @"@arg1";

                    U2Parameter uParm2_1 = new U2Parameter();
                    uParm2_1.Direction = ParameterDirection.InputOutput;
                    uParm2_1.Value = val2;
                    uParm2_1.ParameterName = @"@arg2";

                    U2Parameter uParm3_1 = new U2Parameter();
                    uParm3_1.Direction = ParameterDirection.InputOutput;
                    uParm3_1.Value = val3;
                    uParm3_1.ParameterName = @"@arg3";

                    U2Parameter uParm4_1 = new U2Parameter();
                    uParm4_1.Direction = ParameterDirection.InputOutput;
                    uParm4_1.Value = val4;
                    uParm4_1.ParameterName = @"@arg4";

                    using (U2Command cmd2 = pCon.CreateCommand())
                    {
                        cmd2.CommandText = lU2SQL;
                        cmd2.Parameters.Add(uParm1_1);
                        cmd2.Parameters.Add(uParm2_1);
                        cmd2.Parameters.Add(uParm3_1);
                        cmd2.Parameters.Add(uParm4_1);

                        cmd2.ExecuteNonQuery();
                    }
                    // The status is read after cmd2 is disposed; the parameter objects still hold
                    // the returned values.
                    if ((string)uParm4_1.Value != @"0")
                    {
                        throw new Exception(@"*XTOOLSUB subroutine  faile to get Files metadata.");
                    }

                    // The third parameter holds the account list. It is split on the field mark
                    // into one string per account, and each string is split on the value mark into
                    // name and path. For example, ACC1<VM>PATH1<FM>ACC2 gives ACC1 with PATH1, and
                    // ACC2 with a null path, because ElementAtOrDefault returns null when a part
                    // is missing. An empty string still yields one account whose name is empty.
                    string lStringValue = (string)uParm3_1.Value;
                    char lFM = (char)pCon._dbcWrapper._mUciConnectionWrapper.FieldMark;
                    string[] lAccount = lStringValue.Split(lFM);

                    // Server, server type, user and password are read from the connection string.
                    // The port is the fixed literal below, whatever the connection string says.
                    U2ConnectionStringBuilder lU2ConStringBld = new U2ConnectionStringBuilder(pCon.ConnectionString);

                    foreach (var lAccountString in lAccount)
                    {
                        char lVM = (char)pCon._dbcWrapper._mUciConnectionWrapper.ValueMark;
                        string[] lAccountVals = lAccountString.Split(lVM);
                        U2Account lU2Account_1 = new U2Account();
                        lU2Account_1.ServerName = (string)lU2ConStringBld[@"Server"];
                        lU2Account_1.InstanceName = (string)lU2ConStringBld[@"Server"];
                        lU2Account_1.Port = "31438";
                        lU2Account_1.ServerType = (string)lU2ConStringBld[@"ServerType"];
                        lU2Account_1.UserName = (string)lU2ConStringBld[@"User ID"];
                        lU2Account_1.Password = (string)lU2ConStringBld[@"Password"];
                        lU2Account_1.AccountName = lAccountVals.ElementAtOrDefault(0);
                        lU2Account_1.AccountAlias = lAccountVals.ElementAtOrDefault(0);
                        lU2Account_1.AccountPath = lAccountVals.ElementAtOrDefault(1);
                        lU2Account.Add(lU2Account_1);
                    }
                }
                #endregion
            }
            catch (System.Exception ex)
            {
                // The failure is traced at error level and rethrown, whichever of the two calls or
                // the parsing step failed.
                string excp = ex.Message + ex.StackTrace;
                U2.Data.Client.Common.UniTrace.WriteLineIf(U2.Data.Client.Common.UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), excp);
                throw ex;
            }
            return lU2Account;
        }
    }

}
