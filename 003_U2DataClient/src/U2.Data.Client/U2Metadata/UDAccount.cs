/*
 * Builds lists of U2Account descriptors for a UniData session, copying the host, port, server
 * type, RPC service, user name and password from the UniSession into each account. GetAccounts
 * returns a single account whose alias, name and path all equal the session's Account.
 * GetAccounts_BDT_OLDWAY runs the XTOOLSUB server subroutine three times on one UniSubroutine
 * object, checks the status argument after each call, and turns each non-empty entry of the last
 * call's data into an account. Both methods trace failures through UniTrace at Error level and
 * rethrow them.
 */
using System;
using System.Collections.Generic;
using U2.Data.Client.Common;
using System.Diagnostics;
using U2.Data.Client.UO;

namespace U2.Data.Client.U2Metadata
{
    class UDAccount : UDRoot
    {
        /// <summary>
        /// Returns a one-element list without any server call, so the result depends only on
        /// properties the session already holds.
        /// </summary>
        public List<U2Account> GetAccounts(UniSession pUniSession)
        {
            List<U2Account> U2AccountList = new List<U2Account>();
            // A null session is rejected before the try block, so this exception is not traced.
            if (pUniSession == null)
            {
                throw new ArgumentNullException("UniSession in null.");
            }
            try
            {
                U2Account pU2Account = new U2Account();
                pU2Account.ServerName = pUniSession.HostName;
                pU2Account.InstanceName = pUniSession.HostName;
                pU2Account.Port = Convert.ToString(pUniSession.HostPort);
                pU2Account.ServerType = pUniSession.ServerType;
                pU2Account.RpcServiceType = pUniSession.RpcServiceType;
                pU2Account.UserName = pUniSession.UserName;
                pU2Account.Password = pUniSession.Password;
                // Alias, name and path all take the session's Account string; for a session on
                // account DEMO, all three read DEMO.
                pU2Account.AccountAlias = pUniSession.Account;
                pU2Account.AccountName = pUniSession.Account;
                pU2Account.AccountPath = pUniSession.Account;

                U2AccountList.Add(pU2Account);
            }
            catch (Exception ex)
            {
                // A failure while reading session properties is traced with its message and stack,
                // then rethrown, so no list is returned.
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), ex.Message + ex.StackTrace);
                throw ex;
            }
            return U2AccountList;
        }
        /// <summary>
        /// Runs XTOOLSUB with four string arguments. Argument 0 is the value that differs between
        /// the three calls, arguments 1 and 2 are read back after each call, and argument 3 must
        /// read "0" or the method throws.
        /// </summary>
        public List<U2Account> GetAccounts_BDT_OLDWAY(UniSession pUniSession)
        {
            List<U2Account> U2AccountList = new List<U2Account>();
            if (pUniSession == null)
            {
                throw new ArgumentNullException("UniSession in null.");
            }
            try
            {

                // XTOOLSUB is created with four arguments, so the indices 0 to 3 used below must
                // stay within that count.
                int num_args = 4;
                string subroutineName = "XTOOLSUB";

                UniSubroutine pUniSubroutine = pUniSession.CreateUniSubroutine(subroutineName, num_args);



                // The first call sends "0" in argument 0 and leaves the other three empty.
                pUniSubroutine.SetArg(0, "0");
                pUniSubroutine.SetArg(1, "");
                pUniSubroutine.SetArg(2, "");
                pUniSubroutine.SetArg(3, "");

                pUniSubroutine.Call();

                UniDynArray ar1 = pUniSubroutine.GetArgDynArray(1);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "In GetAccounts()ar1:" + ar1.StringValue);
                UniDynArray data = pUniSubroutine.GetArgDynArray(2);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "In GetAccounts()data:" + data.StringValue);
                UniDynArray msgDescription = pUniSubroutine.GetArgDynArray(3);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "In GetAccounts()msg description " + msgDescription.StringValue);


                // Any status other than "0" ends the whole method. The thrown message joins the
                // returned data and status text, and the catch below traces it again before
                // rethrowing.
                if (msgDescription.StringValue != "0")
                {

                    string strMessage = "XTOOLSUB subroutine initilization failed." + data.StringValue + msgDescription.StringValue;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), "In GetAccounts()" + strMessage);
                    throw new Exception(strMessage);

                }


                // ResetArgs clears the previous call's values so they do not carry into this call.
                // The second call sends "2" with the session's Account name in argument 1.
                pUniSubroutine.ResetArgs();
                pUniSubroutine.SetArg(0, "2");
                pUniSubroutine.SetArg(1, pUniSession.Account);
                pUniSubroutine.SetArg(2, "");
                pUniSubroutine.SetArg(3, "");

                pUniSubroutine.Call();

                UniDynArray ar11 = pUniSubroutine.GetArgDynArray(1);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "In GetAccounts()ar111:" + ar11.StringValue);
                UniDynArray data1 = pUniSubroutine.GetArgDynArray(2);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "In GetAccounts()data:" + data1.StringValue);
                UniDynArray msgDescription1 = pUniSubroutine.GetArgDynArray(3);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "In GetAccounts()msg description " + msgDescription1.StringValue);


                if (msgDescription1.StringValue != "0")
                {

                    string strMessage = "XTOOLSUB subroutine account failed." + data1.StringValue + msgDescription1.StringValue;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), "In GetAccounts()" + strMessage);
                    throw new Exception(strMessage);

                }



                // The third call sends "1". Only its data argument, data1a, feeds the account
                // list; the two earlier calls must pass their status checks first.
                pUniSubroutine.ResetArgs();
                pUniSubroutine.SetArg(0, "1");
                pUniSubroutine.SetArg(1, "");
                pUniSubroutine.SetArg(2, "");
                pUniSubroutine.SetArg(3, "");

                pUniSubroutine.Call();

                UniDynArray ar11a = pUniSubroutine.GetArgDynArray(1);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "In GetAccounts()ar11:" + ar11a.StringValue);
                UniDynArray data1a = pUniSubroutine.GetArgDynArray(2);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "In GetAccounts()data:" + data1a.StringValue);
                UniDynArray msgDescription1a = pUniSubroutine.GetArgDynArray(3);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "In GetAccounts()msg description " + msgDescription1a.StringValue);

                if (msgDescription1a.StringValue != "0")
                {

                    string strMessage = "XTOOLSUB subroutine initilization failed." + data1a.StringValue + msgDescription1a.StringValue;
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), "In GetAccounts()" + strMessage);
                    throw new Exception(strMessage);

                }


                // Count() gives the number of top-level entries in the returned data. Entries are
                // addressed with 1-based indexes, so loop index i reads position i + 1.
                int num_rows = data1a.Count();

                for (int i = 0; i <= num_rows; i++)
                {
                    data1a.Extract(i + 1);
                    int num_values = data1a.Count(i + 1);

                    // An entry with no values is skipped, so blank positions produce no account.
                    if (num_values != 0)
                    {
                        // Each account copies the same session connection details; only the alias,
                        // name and path differ from one entry to the next.
                        U2Account pU2Account = new U2Account();
                        pU2Account.ServerName = pUniSession.HostName;
                        pU2Account.InstanceName = pUniSession.HostName;
                        pU2Account.Port = Convert.ToString(pUniSession.HostPort);
                        pU2Account.ServerType = pUniSession.ServerType;
                        pU2Account.RpcServiceType = pUniSession.RpcServiceType;
                        pU2Account.UserName = pUniSession.UserName;
                        pU2Account.Password = pUniSession.Password;

                        for (int j = 0; j <= num_values; j++)
                        {
                            // The first value of an entry becomes both AccountAlias and
                            // AccountName, the second becomes AccountPath, and any further values
                            // are read but ignored. An entry holding DEMO and /u2/DEMO yields name
                            // DEMO and path /u2/DEMO.
                            string str = data1a.Extract(i + 1, j + 1).StringValue;
                            if (j == 0)
                            {
                                pU2Account.AccountAlias = str;
                                pU2Account.AccountName = str;
                            }
                            else if (j == 1)
                                pU2Account.AccountPath = str;
                        }
                        U2AccountList.Add(pU2Account);
                    }


                }

            }
            catch (Exception ex)
            {
                // Exceptions from any of the three calls, including the status failures thrown
                // above, are traced with their stack and rethrown.
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), ex.Message + ex.StackTrace);
                throw ex;
            }
            return U2AccountList;
        }



    }
}
