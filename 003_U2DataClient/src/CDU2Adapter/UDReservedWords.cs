/*
 * Returns a fixed set of reserved words as U2ReservedWords objects for an open connection, without
 * sending any command to the server. The words come from one comma-separated literal that is
 * split, trimmed, and stripped of blank entries, keeping their listed order. A null or closed
 * connection, or any other failure, is traced at error level and rethrown.
 */
using System;
using System.Collections.Generic;
using U2.Data.Client.Common;



namespace U2.Data.Client.U2Metadata
{
    internal class UDReservedWords : UDRoot
    {
        /// <summary>
        /// Retrieve the U2ReservedWords collection
        /// </summary>

        public List<U2ReservedWords> GetReservedWords(U2Connection pCon)
        {
            List<U2ReservedWords> lReservedWordsList = new List<U2ReservedWords>();

            try
            {
                if (pCon == null)
                {
                    throw new ArgumentNullException("U2Connection in null.");
                }

                // The list is built from the literal below, yet these checks still make the call
                // fail when the connection is null or not open.
                if (pCon.IsOpen == false)
                {
                    throw new Exception("U2Connection is not open");
                }


                // Separators vary: some entries have two spaces after the comma and some have
                // none, as where "EXIT," meets "FENCED" across the concatenation, so splitting on
                // the comma alone still separates every word.
                String AllReservedWords = "AFTER, ALIAS, ALLOW, APPLICATION, ASSOCIATE, ASUTIME, AUDIT, AUX, AUXILIARY, BEFORE, BINARY, " +
        "BUFFERPOOL, CACHE, CALL, CALLED,  CAPTURE, CARDINALITY, CCSID, CLUSTER, COLLECTION, COLLID, COMMENT, " +
        "CONCAT, CONDITION, CONTAINS, COUNT_BIG, CURRENT_LC_CTYPE, CURRENT_PATH, CURRENT_SERVER, CURRENT_TIMEZONE, " +
        "CYCLE, DATA, DATABASE, DAYS, DB2GENERAL, DB2GENRL, DB2SQL, DBINFO, DEFAULTS, DEFINITION, DETERMINISTIC, " +
        "DISALLOW, DO, DSNHATTR, DSSIZE, DYNAMIC, EACH, EDITPROC, ELSEIF, ENCODING, END-EXEC1, ERASE, EXCLUDING, EXIT," +
        "FENCED, FIELDPROC, FILE, FINAL, FREE, FUNCTION, GENERAL, GENERATED, GRAPHIC, HANDLER, HOLD, HOURS, IF, INCLUDING, INCREMENT, INDEX, " +
        "INHERIT, INOUT, INTEGRITY, ISOBID, ITERATE, JAR, JAVA, LABEL, LC_CTYPE, LEAVE, LINKTYPE, LOCALE, LOCATOR, LOCATORS, LOCK, LOCKMAX, LOCKSIZE, LONG, LOOP, " +
        "MAXVALUE, MICROSECOND, MICROSECONDS, MINUTES, MINVALUE, MODE, MODIFIES, MONTHS, NEW, NEW_TABLE, NOCACHE, NOCYCLE, NODENAME, NODENUMBER, NOMAXVALUE, NOMINVALUE, NOORDER, NULLS, NUMPARTS, " +
        "OBID, OLD, OLD_TABLE, OPTIMIZATION, OPTIMIZE, OUT,OVERRIDING, PACKAGE, PARAMETER, PART, PARTITION, PATH, PIECESIZE, PLAN, PRIQTY," +
        "PROGRAM, PSID, QUERYNO, READS, RECOVERY, REFERENCING, RELEASE, RENAME, REPEAT," +
        "RESET, RESIGNAL, RESTART, RESULT, RESULT_SET_LOCATOR, RETURN, RETURNS, ROUTINE, ROW, RRN, RUN, SAVEPOINT, SCRATCHPAD, SECONDS, SECQTY, " +
        "SECURITY, SENSITIVE, SIGNAL, SIMPLE, SOURCE, SPECIFIC, SQLID, STANDARD, START, STATIC, STAY, STOGROUP, STORES, STYLE, SUBPAGES, " +
        "SYNONYM, SYSFUN, SYSIBM, SYSPROC, SYSTEM, TABLESPACE, TRIGGER, TYPE, UNDO, UNTIL, VALIDPROC, VARIABLE, VARIANT, " +
        "VCAT, VOLUMES, WHILE, WLM, YEARS";


                // Splitting on ',' leaves surrounding spaces, so a piece such as " ALIAS" is
                // trimmed to "ALIAS" before use.
                foreach (var item in AllReservedWords.Split(','))
                {
                    string item1 = item.Trim();
                    // Skips empty pieces, which a doubled or trailing comma in the literal would
                    // produce, so no blank reserved word is added.
                    if (item1 != "")
                    {
                        U2ReservedWords lResWord = new U2ReservedWords();
                        lResWord.ReservedWords = item1;
                        lReservedWordsList.Add(lResWord);
                    }
                }
            }


            catch (Exception e)
            {
                // The message and stack trace are joined into one string and written only when
                // error-level tracing is enabled, and the exception is then rethrown to the
                // caller.
                string lMessage = e.Message + e.StackTrace;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), lMessage);
                throw e;
            }

            return lReservedWordsList;
        }
    }
}
