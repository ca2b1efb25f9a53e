/*
 * Turns a SQL command into a semicolon-separated Name=Value string with up to five keys (Action,
 * File, Attributes, Where, Sort) and loads it into a DbConnectionStringBuilder, whose keys the
 * getters then read back. InternalParseNativeSyntax is run by the two-argument constructor or
 * called directly. It creates an ExtractInformationFromSQL from the provider, picks a
 * Create...Syntax method by the command's leading keyword, and stores the result. Those methods
 * take the table, column list, where clause and order from the extractor's table information. The
 * getters share the stored text and builder, and each returns an empty string, null or an empty
 * collection when nothing was parsed or its key is absent; some also replace parameter names with
 * parameter values, or split the Attributes and Where text into names and pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Data.Common;
using System.Text.RegularExpressions;
using U2.Data.Client.Common;
using U2.Data.Client.U2Metadata;

namespace U2.Data.Client.NativeAccess
{
    /// <summary>
    /// This class is used for Parsing and Constructing the Native Syntax from viso SQL Queries.
    /// </summary>
    internal class ParseNativeSyntax
    {
        /// <summary>
        /// Holds the command text, then the Name=Value string built from it; every getter returns
        /// its empty default while this is null or empty, as it is after the parameterless
        /// constructor.
        /// </summary>
        private string m_CommandText = string.Empty;
        /// <summary>
        /// Created anew by each InternalParseNativeSyntax call from the provider passed in; the
        /// Create...Syntax methods and the fallback in GetWhereNames read table details through it,
        /// so it must be set before they run.
        /// </summary>
        private ExtractInformationFromSQL m_ExtractInformationFromSQL;

        // DbConnectionStringBuilder follows the Name = Value Scheme. This Name = Value Scheme is very similar to Native Syntax Schema.
        private System.Data.Common.DbConnectionStringBuilder m_DbConnectionStringBuilder = new System.Data.Common.DbConnectionStringBuilder(true);

        /// <summary>
        /// Key names looked up in the builder; CreateNativeSelectSyntax writes all five of these,
        /// while the other Create...Syntax methods write only some of them.
        /// </summary>
        private const string m_Action = "Action";
        private const string m_File = "File";
        private const string m_Attributes = "Attributes";
        private const string m_Where = "Where";
        private const string m_Sort = "Sort";

        /// <summary>
        /// Alternative sort key, read by GetOrderByAsString only when no Sort key is present; no
        /// Create...Syntax method emits it, so it can only come from command text that is already
        /// in Name=Value form.
        /// </summary>
        public const string m_SortDsnd = "Sort.DSND";
        /// <summary>
        /// Starts false; GetOrderByAsString is its only writer and sets it to true when it takes
        /// the order from Sort.DSND, so after that it stays true for the life of the instance.
        /// </summary>
        private bool _isDsndOrder = false;
        public bool IsDsndOrder
        {
            get
            {
                return _isDsndOrder;
            }
        }
        /// <summary>
        /// Read only by GetFirstLimitation; like Sort.DSND, this key is never written by the
        /// Create...Syntax methods.
        /// </summary>
        private const string m_First = "First";

        /// <summary>
        /// Splits the Attributes value into entries; for example, "ID, NAME" yields "ID" and "NAME"
        /// once each entry is trimmed.
        /// </summary>
        private char m_AttributeSeparator = ',';

        /// <summary>
        /// A value set here is used by later Create...Syntax calls and by the GetWhereNames
        /// fallback, but the next InternalParseNativeSyntax call replaces it.
        /// </summary>
        internal ExtractInformationFromSQL ExtractInformationFromSQL
        {
            get
            {
                return m_ExtractInformationFromSQL;
            }
            set
            {
                m_ExtractInformationFromSQL = value;
            }
        }

        /// <summary>
        /// Explicit Parsing of the SQl Syntax Constructor
        /// </summary>
		public ParseNativeSyntax(U2Command pCommand, NativeProvider pNativeProvider)
		{
			// Parses at once; with the parameterless constructor nothing is parsed, so all getters
			// return their empty defaults until InternalParseNativeSyntax is called.
			InternalParseNativeSyntax(pCommand, pNativeProvider);
		}

        /// <summary>
        /// Default Parsing of the SQl Syntax constructor.
        /// </summary>
        public ParseNativeSyntax()
        {

        }

		/// <summary>
		/// Explicit Parsing of the SQl Syntax Method
		/// </summary>
		internal void InternalParseNativeSyntax(U2Command pCommand, NativeProvider pNativeProvider)
		{
			UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "public ParseNativeSyntax(U2Command pCommand)");
			m_ExtractInformationFromSQL = new ExtractInformationFromSQL(pNativeProvider);
			m_CommandText = pCommand.CommandText;
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "SQL Command in public ParseNativeSyntax(U2Command pCommand):" + m_CommandText);

			// The command kind is chosen by a case-insensitive prefix test on the raw text, so
			// "select ..." matches, but text with leading whitespace matches none of the four
			// branches. Text that matches none is passed to the builder unchanged, so it must
			// already be made of Name=Value pairs.
			if (pCommand.CommandText.StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
			{
				m_CommandText = CreateNativeSelectSyntax(pCommand);
			}
			else if (pCommand.CommandText.StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase))
			{
				m_CommandText = CreateNativeUpdateSyntax(pCommand);
			}
			else if (pCommand.CommandText.StartsWith("INSERT", StringComparison.OrdinalIgnoreCase))
			{
				m_CommandText = CreateNativeInsertSyntax(pCommand);
			}
			else if (pCommand.CommandText.StartsWith("DELETE", StringComparison.OrdinalIgnoreCase))
			{
				m_CommandText = CreateNativeDeleteSyntax(pCommand);
			}

			// Assigning ConnectionString parses the string into the keys the getters read. The
			// empty string that the Update, Insert and Delete builders return when no table
			// information is found leaves no keys at all, and malformed text makes the builder
			// throw ArgumentException.
			m_DbConnectionStringBuilder.ConnectionString = m_CommandText;
			UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "public ParseNativeSyntax(U2Command pCommand)");
		}

		/// <summary>
		/// To get the Action Name from built Native Syntax
		/// </summary>
		/// <returns></returns>
		internal string GetActionName()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetActionName()");
            string lActionName = string.Empty;
            if (!string.IsNullOrEmpty(m_CommandText) && m_DbConnectionStringBuilder.ContainsKey(m_Action) == true)
            {

                    // Values parsed from a connection string come back as strings, so the cast
                    // holds for keys set through InternalParseNativeSyntax.
                    lActionName = (string)m_DbConnectionStringBuilder[m_Action];
            }
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Action Name:" + lActionName);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetActionName()");
            return lActionName;
        }

        /// <summary>
        /// To get the Sort Expression from the built Native Syntax
        /// </summary>
        /// <returns></returns>
        internal string GetSortExpression()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetSortExpression()");
            string lSortExpression = string.Empty;
            if (!string.IsNullOrEmpty(m_CommandText) && m_DbConnectionStringBuilder.ContainsKey(m_Sort) == true)
            {

                // Returned untrimmed; GetOrderByAsString trims the same value and also falls back
                // to Sort.DSND.
                lSortExpression = (string)m_DbConnectionStringBuilder[m_Sort];

            }
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "SortExpression" + lSortExpression);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetSortExpression()");
            return lSortExpression;

        }


        /// <summary>
        /// To get the Table Name from the built Native Syntax
        /// </summary>
        /// <returns></returns>
        internal string GetFileName()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetFileName()");
            string lFileName = string.Empty;
            if (!string.IsNullOrEmpty(m_CommandText) && m_DbConnectionStringBuilder.ContainsKey(m_File) == true)
            {

                    lFileName = (string)m_DbConnectionStringBuilder[m_File];
            }
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "File Name:" + lFileName);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetFileName()");
            return lFileName;
        }

        /// <summary>
        /// To get the Table's AttributesName from the built Syntax
        /// </summary>
        /// <returns></returns>
        internal string[] GetAttributesName()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string [] GetAttributesName()");
            string lAttributes = string.Empty;
            string[] lAttributesNameArry = null;
            // Returns null, not an empty array, when the key is missing or its value is empty;
            // GetAttributesName3 returns an empty array in those cases.
            if (!string.IsNullOrEmpty(m_CommandText) && m_DbConnectionStringBuilder.ContainsKey(m_Attributes) == true)
            {
                lAttributes = (string)m_DbConnectionStringBuilder[m_Attributes];

                if (string.IsNullOrEmpty(lAttributes) == false)
                { 
                // Each comma-separated entry is trimmed but kept even if empty, so "A,,B" yields
                // "A", "" and "B".
                lAttributesNameArry = lAttributes.Split(m_AttributeSeparator).Select(sValue => sValue.Trim()).ToArray();
                }
            }

            if (lAttributesNameArry != null)
            {
                foreach (string schema in lAttributesNameArry)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "AttributeName:" + schema);
                }
            }
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string [] GetAttributesName()");
            return lAttributesNameArry;
        }


        /// <summary>
        /// To get the Table's AttributesName from the built Syntax
        /// </summary>
        /// <returns></returns>
        internal string[] GetAttributesName3()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string[] GetAttributesName3()");
            string       lAttributes       = string.Empty;
            string[]     lAttributesNameArry = null;
            // Collecting into a list makes the result an empty array rather than null when there
            // is nothing to split; entries are trimmed and empty ones kept, as in
            // GetAttributesName.
            var          lAttributesNameLst  = new List<string>();

            if (!string.IsNullOrEmpty(m_CommandText) && m_DbConnectionStringBuilder.ContainsKey(m_Attributes) == true)
            {
                lAttributes = (string)m_DbConnectionStringBuilder[m_Attributes];

                if (string.IsNullOrEmpty(lAttributes) == false)
                {
                    foreach (string schema in lAttributes.Split(m_AttributeSeparator))
                    {
                        lAttributesNameLst.Add(schema.Trim());
                    }
                }
            }

            lAttributesNameArry = lAttributesNameLst.ToArray();

            foreach (string schema in lAttributesNameArry)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "AttributeName:" + schema);
            }
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string[] GetAttributesName3()");

            return lAttributesNameArry;
        }



        /// <summary>
        /// To get the Table's AttributesName from the built Syntax
        /// </summary>
        /// <returns></returns>
        internal string[] GetAttributesName2(List<U2Attribute> pU2AttributeList = null)
        {
            // Returns attribute names filtered by form. An entry "Name=Value" gives its trimmed
            // Name unless that is Z_MV_KEY or Z_MS_KEY. A bare name is kept only when
            // pU2AttributeList has an attribute with exactly that Name, and anything else is
            // dropped. Example: "ID=?, NAME, COST" with a list holding only NAME gives ID and
            // NAME.
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string[] GetAttributesName2()");
            string   lAttributes = string.Empty;
            string[] lAttributesNameArry = null;
            var      lAttributesNameLst  = new List<string>();

            if (!string.IsNullOrEmpty(m_CommandText) && m_DbConnectionStringBuilder.ContainsKey(m_Attributes) == true)
            {
                lAttributes = (string)m_DbConnectionStringBuilder[m_Attributes];

                if (string.IsNullOrEmpty(lAttributes) == false)
                {
                    foreach (string schema in lAttributes.Split(m_AttributeSeparator))
                    {
                        // Entries containing '?' skip the bare-name check, so a '?' entry without
                        // a single '=' is dropped; an empty entry also lands in the else branch
                        // and, having no '=', adds nothing.
                        if (!schema.Contains('?') && !string.IsNullOrEmpty(schema))
                        {
                            String[] keyValue = schema.Split('=');
                            // Exactly one '=' is required. In this branch "A=B=C" splits into
                            // three parts and is then handled as a bare name, kept only if an
                            // attribute's Name is that whole text.
                            if (keyValue.Count() == 2)
                            {
                                string keyName     = keyValue[0].Trim();
                                string valueString = keyValue[1];

                                if (keyName != "Z_MV_KEY" && keyName != "Z_MS_KEY")
                                {
                                    lAttributesNameLst.Add(keyName);
                                }
                            }
                            else
                            {
                                string valueString = schema.Trim();
                                // When no list is passed (the default), every bare name is
                                // dropped.
                                if (pU2AttributeList != null && pU2AttributeList.Find(p => p.Name == valueString) != null)
                                {
                                    lAttributesNameLst.Add(valueString); // U2 attribute is OK
                                }
                            }
                        }
                        else
                        {
                            String[] keyValue = schema.Split('=');
                            if (keyValue.Count() == 2)
                            {
                                string keyName     = keyValue[0].Trim();
                                string valueString = keyValue[1];


                                if (keyName != "Z_MV_KEY" && keyName != "Z_MS_KEY")
                                {
                                    lAttributesNameLst.Add(keyName);
                                }
                            }
                        }
                    }
                }
            }

            lAttributesNameArry = lAttributesNameLst.ToArray();

            foreach (string schema in lAttributesNameArry)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "AttributeName:" + schema);
            }
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string[] GetAttributesName2()");

            return lAttributesNameArry;
        }

        /// <summary>
        /// To get the Table's AttributesName from the built Syntax
        /// </summary>
        /// <returns></returns>
        internal Dictionary<string,string> GetAttributesNameKeyValue(U2Command pCmd)
        {
            // Maps each "key=value" Attributes entry to its value, with parameter names inside the
            // value replaced by parameter values. Entries without exactly one '=' are skipped, and
            // keys are trimmed while values are not.
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal Dictionary<string, string> GetAttributesNameKeyValue()");
            Dictionary<string, string> dict = new Dictionary<string, string>();
            string lAttributes = string.Empty;

            if (!string.IsNullOrEmpty(m_CommandText) && m_DbConnectionStringBuilder.ContainsKey(m_Attributes) == true)
            {
                lAttributes = (string)m_DbConnectionStringBuilder[m_Attributes];

                    if (!string.IsNullOrEmpty(lAttributes)) 
                {
                    foreach (string schema in lAttributes.Split(m_AttributeSeparator))
                    {
                        String[] keyValue = schema.Split('=');
                        
                        if (keyValue.Count() == 2)
                        {
                            string keyName    = keyValue[0].Trim();
                            string valueString = keyValue[1];


                            // Parameters are applied longest name first so a short name cannot
                            // overwrite the start of a longer one. With @id=5 and @id2=7, the
                            // value "@id2" becomes "7", whereas replacing @id first would give
                            // "52".
                            if(valueString.Contains("@"))
                            {
                                foreach(U2Parameter param in pCmd.Parameters.Cast<U2Parameter>().OrderByDescending(p => p.ParameterName.Length))
                                {
                                    string key    = param.ParameterName;
                                    string lvalue = param.Value.ToString();

                                    valueString = valueString.Replace(key, lvalue);

                                }
                            }
                            // Dictionary.Add throws ArgumentException when the same key appears
                            // twice, and this method does not catch it.
                            dict.Add(keyName, valueString);
                        }
                    }
                }
            }
            foreach(KeyValuePair<string, string> schema in dict)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "KeyName:" + schema.Key + "::Value:" + schema.Value);
            }
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal Dictionary<string, string> GetAttributesNameKeyValue()");
            return dict;
        }

        /// <summary>
        /// To get the Table's AttributesName from the built Syntax
        /// </summary>
        /// <returns></returns>
        internal string GetWhereName()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetWhereName()");
            string lWhereName = string.Empty;
            if (!string.IsNullOrEmpty(m_CommandText) && m_DbConnectionStringBuilder.ContainsKey(m_Where) == true)
            {
                 lWhereName = (string)m_DbConnectionStringBuilder[m_Where];
            }
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "WhereName:" + lWhereName);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetWhereName()");
            return lWhereName;
        }

        /// <summary>
        /// To get the Table's AttributesName from the built Syntax
        /// </summary>
        /// <returns></returns>
        internal string GetWhereName(U2Command pcmd)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetWhereName()");
            string lWhereName = string.Empty;
            // Returns the same raw Where text as the parameterless overload; the command's
            // parameters are not substituted here.
            if (!string.IsNullOrEmpty(m_CommandText))
            {
                if (m_DbConnectionStringBuilder.ContainsKey(m_Where) == true)
                {
                    lWhereName = (string)m_DbConnectionStringBuilder[m_Where];
                }
                bool result = lWhereName.Contains("@");
            }
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "WhereName:" + lWhereName);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetWhereName()");
            return lWhereName;
        }

        /// <summary>
        /// Get the resulting string from Where Condition
        /// </summary>
        /// <param name="pCmd"></param>
        /// <returns></returns>
        internal string GetWhereNameAsString(U2Command pCmd)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetWhereNameAsString()");
            string  lWhereString = "";
            try
            {
                if (!string.IsNullOrEmpty(m_CommandText) && m_DbConnectionStringBuilder.ContainsKey(m_Where) == true)
                    {
                    lWhereString = (string)m_DbConnectionStringBuilder[m_Where];
                    // Substitution runs only when '@' is present and uses the same
                    // longest-name-first order as GetAttributesNameKeyValue; for "ID = @id" with
                    // @id=5 the result is "ID = 5".
                    if (lWhereString.Contains("@"))
                        {
                        foreach (U2Parameter param in pCmd.Parameters.Cast<U2Parameter>().OrderByDescending(p => p.ParameterName.Length))
                        {
                            string key = param.ParameterName;
                            string value = param.Value.ToString();

                            lWhereString = lWhereString.Replace(key, value);

                        }
                    }
                }
            }
            catch (Exception e)
            {
                // If any step throws, the method still returns the text as replaced up to that
                // point.
                string lMessage = e.Message + e.Source + e.StackTrace;
            }
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "WhereNameAsString:" + lWhereString);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetWhereNameAsString()");
            return lWhereString;
        }

        /// <summary>
        /// To get the Table's AttributesName from the built Syntax
        /// </summary>
        /// <returns></returns>
        internal string GetOrderByAsString()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetOrderByAsString()");
            string lOrderBy = "";
            try
            {
                if (!string.IsNullOrEmpty(m_CommandText))
                {
                    // Sort wins when both keys exist. Sort.DSND is used only as a fallback, and
                    // using it sets the flag read through IsDsndOrder; either value is trimmed.
                    if (m_DbConnectionStringBuilder.ContainsKey(m_Sort) == true)
                    {
                        lOrderBy = (string)m_DbConnectionStringBuilder[m_Sort];
                        lOrderBy = lOrderBy.Trim();
                    }
                    else if (m_DbConnectionStringBuilder.ContainsKey(m_SortDsnd) == true)
                    {
                        lOrderBy = (string)m_DbConnectionStringBuilder[m_SortDsnd];
                        lOrderBy = lOrderBy.Trim();
                        _isDsndOrder = true;
                    }
                }
            }
            catch (Exception e)
            {
                string lMessage = e.Message + e.Source + e.StackTrace;
            }
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "OrderByAsString:" + lOrderBy);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetOrderByAsString()");
            return lOrderBy;
        }


        /// <summary>
        /// To get the Table's AttributesName from the built Syntax
        /// </summary>
        /// <returns></returns>
        internal Dictionary<string, string> GetWhereNames(U2Command pCmd)
        {
            // Produces a map from where-clause column to compared value. It first collects the
            // comparisons that the regex finds in the raw Where text and keeps those with exactly
            // one '='. Only when none survive does it fall back to the extractor's
            // ColumnsInWhereClause, reading each value from the parameter-substituted text.
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal Dictionary<string,string> GetWhereNames()");
            System.Collections.Generic.Dictionary<string, string> lDict = new Dictionary<string, string>();
            try
            {
                string lWhereName = string.Empty;
                if (!string.IsNullOrEmpty(m_CommandText) && m_DbConnectionStringBuilder.ContainsKey(m_Where) == true)
                {
                    List<string> lIDFields = new List<string>();
                    lWhereName = (string)m_DbConnectionStringBuilder[m_Where];

                    // Matches a name, an operator made of one or two of <, > and =, then either
                    // '?', a name, or a run of text that may contain balanced parentheses.
                    // IgnorePatternWhitespace makes the spaces in the pattern itself
                    // insignificant. For "(ID = ?) AND (NAME = 'x')" the matches are "ID = ?" and
                    // "NAME = 'x'", the second stopping at the unmatched ')'.
                    var regex = new Regex(@"\w[\w\d]* \s*[<>=]{1,2}\s* ( \?|\w[\w\d]*|(\w[\w\d]*)*((?<PR>\()|(?<-PR>\))|[^()])+ )", RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled);
                    string input = lWhereName;
                    MatchCollection matches = regex.Matches(input);
                    if (matches.Count == 0)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "No matches found." );
                    }
                    else
                    {
                        foreach (Match match in matches)
                        {
                            string current = match.Value;
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "match found:" + current);
                            // All whitespace is removed, including inside quotes, so "NAME = 'x
                            // y'" becomes "NAME='xy'".
                            current = System.Text.RegularExpressions.Regex.Replace(current, @"\s+", "");
                            lIDFields.Add(current);
                        }
                    }
                    // Only lWhereName is substituted. The pairs already collected keep their
                    // parameter names, so "ID = @id" maps ID to "@id", while the fallback below
                    // sees the substituted text.
                    if (lWhereName.Contains("@"))
                    {
                        foreach (U2Parameter param in pCmd.Parameters.Cast<U2Parameter>().OrderByDescending(p => p.ParameterName.Length))
                        {
                            string key = param.ParameterName;
                            string value = param.Value.ToString();

                            lWhereName = lWhereName.Replace(key, value);

                        }
                    }

                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal Dictionary<string,string> GetWhereNames()=>lWhereName:" + lWhereName);
                    foreach (string item in lIDFields)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal Dictionary<string,string> GetWhereNames()=>item:" + item);
                    }

                    foreach (string item in lIDFields)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal Dictionary<string,string> lIDFields=>item:" + item);
                        string whereKey = string.Empty;
                        string whereVal = string.Empty;

                        string[] terms = item.Split('=').Select(sValue => sValue.Trim()).ToArray();
                        // Comparisons without exactly one '=' are skipped, for example "A<5". A
                        // repeated column makes Add throw; the catch below traces it, and the
                        // entries added so far are returned.
                        if (terms.Length == 2)
                        {
                            whereKey = terms[0];
                            whereVal = terms[1];

                            if (!string.IsNullOrEmpty(whereKey))
                            {
                                lDict.Add(whereKey, whereVal);
                            }
                        }
                    }

                    // Reached when no pair survived. Each value is the text after "column =" up to
                    // the next ')', matched lazily, so for "(ID = 5)" the value for ID is "5"; a
                    // column with no such match maps to an empty string.
                    if (lDict.Count == 0)
                    {
                        foreach (string whereKey in m_ExtractInformationFromSQL.TableInfoForNativeAccess.ColumnsInWhereClause)
                        {
                            string whereVal = "";
                            string key = whereKey;
                            Match match = Regex.Match(lWhereName, @"(?<=" + whereKey + @"\s*=).*?(?=\))");
                            if (match.Success)
                            {
                                whereVal = match.Value.Trim();
                            }
                            lDict.Add(key, whereVal);
                        }
                    }

                    foreach (KeyValuePair<string, string> itemDict in lDict)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal Dictionary<string,string> lDict=>itemDict:" + itemDict);
                    }
                }
            }
            catch (Exception e)
            {
                // Any error, including a duplicate key, is traced at Error level, and the partly
                // filled map is still returned.
                string lreturn = e.Message + e.Source + e.StackTrace;
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Got Exception in internal Dictionary<string,string> GetWhereNames(U2Command pCmd)" + lreturn);

            }

            foreach (KeyValuePair<string, string> item in lDict)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "KeyName:" + item.Key + "::Value:" + item.Value);
            }

            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal Dictionary<string,string> GetWhereNames()");
            return lDict;
        }


        /// <summary>
        /// To Build the Native SELECT Syntax from pCmd CommandText.
        /// </summary>
        /// <param name="pcmd"></param>
        /// <returns></returns>
        internal string CreateNativeSelectSyntax(U2Command pCmd)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal static string CreateNativeSelectSyntax(U2Command pCmd)");
            string lSQLStatement = pCmd.CommandText;
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "lSQLStatement in CreateNativeSelectSyntax:" + lSQLStatement);
            TableInfoForNativeAccess lNativeMapping = this.m_ExtractInformationFromSQL.GetTableInformation(pCmd);

            string lReturn = "";
            lSQLStatement = lSQLStatement.Replace('"', ' ');

            string lColumnNames = "";
            string lTableName = "";

            lColumnNames = lNativeMapping.ColumnNames;
            // Only the first table reported by the extractor becomes File, so a query over several
            // tables is mapped to that table alone.
            lTableName = lNativeMapping.Tables[0];

            // Writes all five keys. For table CUST, columns "ID,NAME", where clause "ID = @id" and
            // an empty order, the output is "Action=Select;File=CUST;Attributes=ID,NAME;Where=ID =
            // @id;Sort=".
            lReturn = string.Format("Action=Select;File={0};Attributes={1};Where={2};Sort={3}", lTableName, lColumnNames, lNativeMapping.WhereClause, lNativeMapping.OrdeByClause);

            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Input CreateNativeSelectSyntax:" + pCmd.CommandText);
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Output CreateNativeSelectSyntax:" + lReturn);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal static string CreateNativeSelectSyntax(U2Command pCmd)");
            return lReturn;
        }

        /// <summary>
        /// To Build the Native UPDATE Syntax from pCmd CommandText.
        /// </summary>
        /// <param name="pcmd"></param>
        /// <returns></returns>
        internal string CreateNativeUpdateSyntax(U2Command pCmd)
        {

            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal static string CreateNativeUpdateSyntax(U2Command pCmd)");
            string lSQLStatement = pCmd.CommandText;
            TableInfoForNativeAccess lNativeMapping = this.m_ExtractInformationFromSQL.GetTableInformation(pCmd);

            // When the extractor returns null, Trace.Assert(false) reports the message through the
            // trace listeners and an empty string is returned. That leaves the builder with no
            // keys, so every getter returns its empty default.
            if (lNativeMapping == null)
            {
                string lMessage =  "Error : can not extract table information from SQL Syntax internal static string CreateNativeUpdateSyntax(U2Command pCmd).";
                Trace.Assert(false, lMessage);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), lMessage);
                return string.Empty;
            }

            string lReturn = "";
            lSQLStatement = lSQLStatement.Replace("\"", string.Empty);

            string lTableName = lNativeMapping.Tables[0];
            // A command with a cached native data set gets no Where key; CreateNativeDeleteSyntax
            // follows the same rule.
            bool needWhere = (pCmd.U2CacheDataSetNative == null);

            if (needWhere == true)
            {
                lReturn = string.Format("Action=Update;File={0};Attributes={1};Where={2}", lTableName, lNativeMapping.ColumnNames, lNativeMapping.WhereClause);
            }
            else
            {
                string lColumnNames = lNativeMapping.ColumnNames;
                lReturn = string.Format("Action=Update;File={0};Attributes={1}", lTableName, lColumnNames);
            }
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Input CreateNativeUpdateSyntax:" + pCmd.CommandText);
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Output CreateNativeUpdateSyntax:" + lReturn);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal static string CreateNativeUpdateSyntax(U2Command pCmd)");
            return lReturn;
        }

        /// <summary>
        /// To Build the Native INSERT Syntax from pCmd CommandText.
        /// </summary>
        /// <param name="pcmd"></param>
        /// <returns></returns>
        internal string CreateNativeInsertSyntax(U2Command pCmd)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal static string CreateNativeInsertSyntax(U2Command pCmd)");
            string lSQLStatement = pCmd.CommandText;
            TableInfoForNativeAccess lNativeMapping = this.m_ExtractInformationFromSQL.GetTableInformation(pCmd);

            // Gives the same empty-string result as CreateNativeUpdateSyntax when no table
            // information is found.
            if (lNativeMapping == null)
            {
                string lMessage = "Error : can not extract table information from SQL Syntax internal static string CreateNativeInsertSyntax(U2Command pCmd).";
                Trace.Assert(false, lMessage);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), lMessage);
                return string.Empty;
            }

            string lReturn = "";
            lSQLStatement = lSQLStatement.Replace('"', ' ');

            string lColumnNames = lNativeMapping.ColumnNames;
            string lTableName = lNativeMapping.Tables[0];

            // Insert syntax never carries Where or Sort, so the Where and order getters return
            // empty for it.
            lReturn = string.Format("Action=Insert;File={0};Attributes={1}", lTableName, lColumnNames);
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Input CreateNativeInsertSyntax:" + pCmd.CommandText);
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Output CreateNativeInsertSyntax:" + lReturn);

            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal static string CreateNativeInsertSyntax(U2Command pCmd)");
            return lReturn;
        }

        /// <summary>
        /// To Build the Native DELETE Syntax from pCmd CommandText.
        /// </summary>
        /// <param name="pcmd"></param>
        /// <returns></returns>
        internal string CreateNativeDeleteSyntax(U2Command pCmd)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal static string CreateNativeDeleteSyntax(U2Command pCmd)");
            string lSQLStatement = pCmd.CommandText;
            TableInfoForNativeAccess lNativeMapping = this.m_ExtractInformationFromSQL.GetTableInformation(pCmd);

            if (lNativeMapping == null)
            {
                string lMessage = "Error : can not extract table information from SQL Syntax in internal static string CreateNativeDeleteSyntax(U2Command pCmd).";
                Trace.Assert(false, lMessage);
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), lMessage);
                return string.Empty;
            }

            string lReturn = "";
            lSQLStatement = lSQLStatement.Replace('"', ' ');

            string lColumnNames = lNativeMapping.ColumnNames;
            string lTableName = lNativeMapping.Tables[0];

            // Attributes is written in both branches; only Where depends on whether a cached
            // native data set is attached.
            if (pCmd.U2CacheDataSetNative == null)
            {
                lReturn = string.Format("Action=Delete;File={0};Attributes={1};Where={2}", lTableName, lNativeMapping.ColumnNames, lNativeMapping.WhereClause);
            }
            else
            {
                lReturn = string.Format("Action=Delete;File={0};Attributes={1}", lTableName, lColumnNames);
            }
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Input CreateNativeDeleteSyntax:" + pCmd.CommandText);
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "Output CreateNativeDeleteSyntax:" + lReturn);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal static string CreateNativeDeleteSyntax(U2Command pCmd)");
            return lReturn;
        }

        /// <summary>
        /// To get the First Attributes from the built Native Syntax
        /// </summary>
        /// <returns></returns>
        internal string GetFirstLimitation()
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetFirstLimitation()");
            string   lFirstLimitation = string.Empty;

            // Returns the raw First value as text, or empty when the key is absent; no conversion
            // to a number happens here.
            if (!string.IsNullOrEmpty(m_CommandText) && m_DbConnectionStringBuilder.ContainsKey(m_First) == true)
            {
                lFirstLimitation = (string)m_DbConnectionStringBuilder[m_First];
            }
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "GetFirstLimitation" + lFirstLimitation);
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Verbose), "internal string GetFirstLimitation()");
            return lFirstLimitation;
        }
    }
}
