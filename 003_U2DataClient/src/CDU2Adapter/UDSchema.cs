/*
 * Builds the schema list for an account in two ways. GetSchemas wraps the account in a single
 * U2Schema without touching the database. GetSchemasUsingUci queries the distinct table owners
 * from SQLTables and makes one U2Schema per owner, tied to the given account. Both log any error
 * and rethrow it.
 */
using System;
using System.Collections.Generic;
using U2.Data.Client.Common;

namespace U2.Data.Client.U2Metadata
{
    /// <summary>
    /// This class finds the list of schemas
    /// </summary>
    internal class UDSchema : UDRoot
    {


        /// <summary>
        /// Retrieve the U2Schema collection
        /// </summary>
        /// <param name="pU2Account">U2Account</param>
        /// <returns>List of U2Schema</returns>
        public List<U2Schema> GetSchemas(U2Account pU2Account)
        {
          
            

            try
            {
                List<U2Schema> lSchemaList = new List<U2Schema>();
                U2Schema lSchema = new U2Schema(pU2Account);
                lSchemaList.Add(lSchema);
                return lSchemaList;
                
            }
            catch (Exception e)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), e.Message + e.StackTrace);
                throw e;
            }
        }

        public List<U2Schema> GetSchemasUsingUci(U2Connection pCon, U2Account pU2Account)
        {
            List<U2Schema> lU2SchemaList = new List<U2Schema>();
          

            try
            {
                using (U2Command lU2Command = pCon.CreateCommand())
                {
                    if (pCon == null)
                    {
                        throw new ArgumentNullException("U2Connection in null.");
                    }

                    if (pCon.IsOpen == false)
                    {
                        throw new Exception("U2Connection is not open");
                    }
                    string lCommandText = "SELECT DISTINCT TABLE_OWNER FROM SQLTables;";
                    lU2Command.CommandText = lCommandText;
                    using (U2DataReader xselectU2DataReader = lU2Command.ExecuteReader())
                    {

                    // The returned schema table is discarded; the rows are read one by one below.
                    xselectU2DataReader.GetSchemaTable();

                    while (xselectU2DataReader.Read())
                    {


                        U2Schema lSchema = new U2Schema();
                        // A DBNull owner makes this cast throw, which abandons the whole list
                        // through the catch below.
                        lSchema.SchemaName = (string)xselectU2DataReader["TABLE_OWNER"];
                        lSchema.Account = pU2Account;

                        lU2SchemaList.Add(lSchema);

                    }
                    }
                }
                
                
                
            }
            catch (Exception e)
            {
                // Any failure is logged and rethrown, so callers never receive a partial schema
                // list.
                string lMessage = e.Message + e.StackTrace;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), lMessage);
                throw e;
            }

            return lU2SchemaList;
        }


        
    }
}
