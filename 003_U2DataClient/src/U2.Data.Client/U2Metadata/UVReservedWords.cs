/*
 * Returns a fixed list of reserved words as U2ReservedWords rows, one per word, in the order they
 * appear in a built-in comma-separated string. The connection is only checked for being non-null
 * and open; no server call is made.
 */
using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
    using U2.Data.Client.Common;

    /// <summary>
    /// Provides methods to get reserved words.
    /// </summary>
    internal class UVReservedWords : UVRoot
	{

        /// <summary>
        /// Provides the methods for getting the reserved words.
        /// </summary>
		/// <param name="pCon">A <see cref="U2.Data.Client.U2Connection"/> object that connects to the UniVerse database.</param>
		/// <returns>A <see cref="System.Collections.Generic.List&lt;U2.Data.Client.U2ReservedWords&gt;"/>
        /// object that contains row and columns data.</returns>
		public List<U2ReservedWords> GetReservedWords(U2Connection pCon)
		{

				// A new list is built on every call, so changes a caller makes don't carry over to
				// later calls.
				List<U2ReservedWords> lresults = new List<U2ReservedWords>();

			try
				{
				if (pCon == null) throw new System.ArgumentNullException("U2Connection in null in GetReservedWords().");
				if (!pCon.IsOpen) throw new System.Exception("U2Connection is not open in GetReservedWords()");
				// The pieces are joined before splitting, so each piece must end with a comma, or
				// its last word would merge with the first word of the next piece.
				string[] restrictions = ("AFTER, ALIAS, ALLOW, APPLICATION, ASSOCIATE, ASUTIME, AUDIT, AUX, AUXILIARY, BEFORE, BINARY, BUFFERPOOL, CACHE, CALL, CALLED,  "
								 + "CAPTURE, CARDINALITY, CCSID, CLUSTER, COLLECTION, COLLID, COMMENT, CONCAT, CONDITION, CONTAINS, COUNT_BIG, CURRENT_LC_CTYPE, CURRENT_PATH, CURRENT_SERVER, CURRENT_TIMEZONE, CYCLE, DATA, "
								 + "DATABASE, DAYS, DB2GENERAL, DB2GENRL, DB2SQL, DBINFO, DEFAULTS, DEFINITION, DETERMINISTIC, DISALLOW, DO, DSNHATTR, DSSIZE, DYNAMIC, EACH, EDITPROC, ELSEIF, ENCODING, END-EXEC1, "
						  + "ERASE, EXCLUDING, EXIT,"
						 + "FENCED, FIELDPROC, FILE, FINAL, FREE, FUNCTION, GENERAL, GENERATED, GRAPHIC, HANDLER, HOLD, HOURS, IF, INCLUDING, INCREMENT, INDEX, INHERIT, INOUT, INTEGRITY, ISOBID, ITERATE, JAR, "
								 + "JAVA, LABEL, LC_CTYPE, LEAVE, LINKTYPE, LOCALE, LOCATOR, LOCATORS, LOCK, LOCKMAX, LOCKSIZE, LONG, LOOP, MAXVALUE, MICROSECOND, MICROSECONDS, MINUTES, MINVALUE, MODE, MODIFIES, "
								 + "MONTHS, "
								 + "NEW, NEW_TABLE, NOCACHE, NOCYCLE, NODENAME, NODENUMBER, NOMAXVALUE, NOMINVALUE, NOORDER, NULLS, NUMPARTS, OBID, OLD, OLD_TABLE, OPTIMIZATION, OPTIMIZE, OUT,"
						 + "OVERRIDING, PACKAGE, PARAMETER, PART, PARTITION, PATH, PIECESIZE, PLAN, PRIQTY,"
						 + "PROGRAM, PSID, QUERYNO, READS, RECOVERY, REFERENCING, RELEASE, RENAME, REPEAT,"
						 + "RESET, RESIGNAL, RESTART, RESULT, RESULT_SET_LOCATOR, RETURN, RETURNS, ROUTINE, ROW, RRN, RUN, "
						 + "SAVEPOINT, SCRATCHPAD, SECONDS, SECQTY, SECURITY, SENSITIVE, SIGNAL, SIMPLE, SOURCE, SPECIFIC, SQLID, STANDARD, START, STATIC, STAY, "
						 + "STOGROUP, STORES, STYLE, SUBPAGES, SYNONYM, SYSFUN, SYSIBM, SYSPROC, SYSTEM, TABLESPACE, TRIGGER, TYPE, UNDO, UNTIL, VALIDPROC, "
						 + "VARIABLE, VARIANT, VCAT, VOLUMES, WHILE, WLM, YEARS").Split(new[] { ',' });

				// Entries are trimmed because most commas are followed by spaces. Example:
				// "CALLED,  " joined to "CAPTURE" splits into "  CAPTURE", which becomes
				// "CAPTURE".
				foreach (string strLine in restrictions)
				{
					//skip blank lines
					string restriction = strLine.Trim();
					// Entries left empty after trimming, such as consecutive commas would produce,
					// are skipped.
					if (restriction != "")
					{
						U2ReservedWords vdr = new U2ReservedWords();
						vdr.ReservedWords=restriction;
						lresults.Add(vdr);
					}
				}

			}
			catch (System.Exception x)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), x.Message + x.StackTrace);
				// Traced at error level and rethrown, including the null and not-open errors
				// raised above.
				throw x;
			}
		return lresults;
		}
	}
}
