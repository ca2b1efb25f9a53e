/*
 * Parses the command text of a U2Command with the T-SQL script parser and turns its first
 * statement into a TableInfoForNativeAccess that describes the target file, columns, column and
 * value pairs, the WHERE text and the ORDER BY text for native access. GetTableInformation is the
 * entry point: it rejects text with a parse error, then dispatches on the statement kind to a
 * select, update, insert or delete parser, which in turn call the shared Fill helpers. Table names
 * pass through FindRealFileName, which maps them through the command's entity table lookup when
 * one is present. Attribute metadata comes from the NativeProvider, either from its cached list or
 * fetched by file name. Parameter tokens starting with @ are replaced by the parameter values, and
 * select items that are not plain known attributes are recorded in IncludeColumns by their select
 * position.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using U2.Data.Client.U2Metadata;
using U2.Data.Client.Common;
using System.Text;


namespace U2.Data.Client.NativeAccess
{
    /// <summary>
    /// Instances keep state between calls: the provider for attribute metadata, the result of the
    /// last successful GetTableInformation, and IncludeColumns. FillColumns only adds to
    /// IncludeColumns and nothing in this class clears it, so a second select parsed through the
    /// same instance that records the same position again throws ArgumentException from
    /// Dictionary.Add, unless a caller replaces the dictionary through the setter first.
    /// </summary>
    internal sealed class ExtractInformationFromSQL
    {
        /// <summary>
        /// Source of the file's attribute list: its U2AttributeList when that is set, otherwise
        /// GetAllAttributes for the mapped file name. Each statement parser except insert reads it.
        /// </summary>
        private NativeProvider m_NativeProvider = null;
        private TableInfoForNativeAccess m_TableInfoForNativeAccess = null;

        /// <summary>
        /// Maps a zero-based select-list position to a name for items that are not fetched as
        /// attributes: literals, parameterless calls, repeated columns (stored as NAME_1) and
        /// columns not found among the file's attributes. Example: SELECT NAME, NAME records
        /// position 1 as NAME_1.
        /// </summary>
        private Dictionary<int, string> m_IncludeColumns = new Dictionary<int, string>();

        public ExtractInformationFromSQL(NativeProvider pNativeProvider)
        {
            m_NativeProvider = pNativeProvider;
        }

        /// <summary>
        /// Assigned by GetTableInformation only after a statement parses without exception, so a
        /// failed call leaves the previous value in place.
        /// </summary>
        internal TableInfoForNativeAccess TableInfoForNativeAccess
        {
            get
            {
                return m_TableInfoForNativeAccess;
            }
            set
            {
                m_TableInfoForNativeAccess = value;
            }
        }

        public Dictionary<int, string> IncludeColumns
        {
            get
            {
                return m_IncludeColumns;
            }
            set
            {
                m_IncludeColumns = value;
            }
        }

        /// <summary>
        /// Returns a new TableInfoForNativeAccess for the first statement of the first batch; later
        /// statements in the same text are ignored. A statement that is not a select, update,
        /// insert or delete yields an object whose lists are all empty and whose string fields are
        /// unset. Any exception, including the one built here for parse errors, is traced with its
        /// message, source, stack trace and inner message before being rethrown.
        /// </summary>
        internal TableInfoForNativeAccess GetTableInformation(U2Command pCmdSQL)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "internal TableInfoForNativeAccess GetTableInformation(U2Command pCmdSQL)");
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "SQL Command:" + pCmdSQL.CommandText);
            TableInfoForNativeAccess lRetValue = null;
            try
            {
                StringReader lStringReader = new StringReader(pCmdSQL.CommandText);
                IList<ParseError> lParseErrors;
                // The true argument turns on quoted identifiers, so double-quoted names parse as
                // identifiers; that is why table names and WHERE tokens later have their double
                // quotes trimmed or replaced.
                TSqlParser lParser = new TSql110Parser(true);
                TSqlFragment lFragment = lParser.Parse(lStringReader, out lParseErrors);

                // Only the first parse error is reported; the exception message begins with the
                // whole command text, followed by that error's message, line, column and offset.
                if (lParseErrors != null && lParseErrors.Count() > 0)
                {
                    StringBuilder lErrorMessage = new StringBuilder();
                    lErrorMessage.Append(pCmdSQL.CommandText + Environment.NewLine);
                    lErrorMessage.Append("Message:" + lParseErrors[0].Message + Environment.NewLine);
                    lErrorMessage.Append("Line:" + lParseErrors[0].Line.ToString() + Environment.NewLine);
                    lErrorMessage.Append("Column:" + lParseErrors[0].Column.ToString() + Environment.NewLine);
                    lErrorMessage.Append("Offset:" + lParseErrors[0].Offset.ToString() + Environment.NewLine);
                    lErrorMessage.Append("Errors[0]:" + lParseErrors[0].ToString() + Environment.NewLine);
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Error:" + lErrorMessage.ToString());
                    throw new Exception(lErrorMessage.ToString());
                }

                TSqlScript lTSqlScript = lFragment as TSqlScript;

                TSqlStatement lTSqlStatement = lTSqlScript.Batches[0].Statements[0];

                // Every list and dictionary is created before dispatch so the parsers and Fill
                // helpers can add to them without null checks; ColumnNames, WhereClause and
                // OrdeByClause stay unset unless a parser assigns them.
                lRetValue = new TableInfoForNativeAccess();

                lRetValue.Columns = new List<string>();
                lRetValue.Tables = new List<String>();
                lRetValue.PrimaryKeys = new List<String>();
                lRetValue.ColumnsAndValues = new Dictionary<string, string>();
                lRetValue.PKsAndValues = new List<PKInfoForNativeAccess>();
                lRetValue.ColumnsInWhereClause = new List<string>();

                if (lTSqlStatement is SelectStatement)
                {
                    ParseSelectStatement(pCmdSQL, lRetValue, lTSqlStatement);
                }
                else if (lTSqlStatement is UpdateStatement)
                {
                    ParseUpdateStatement(pCmdSQL, lRetValue, lTSqlStatement, lTSqlScript);
                }
                else if (lTSqlStatement is InsertStatement)
                {
                    PerseInsertStatement(pCmdSQL, lRetValue, lTSqlStatement);
                }
                else if (lTSqlStatement is DeleteStatement)
                {
                    ParseDeleteStatement(pCmdSQL, lRetValue, lTSqlStatement);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is appended to the trace text only when one
                // exists; the exception itself is rethrown after tracing.
                string lErrMessage = ex.Message + ex.Source + ex.StackTrace;
                if (ex.InnerException != null)
                {
                    lErrMessage = lErrMessage + ex.InnerException.Message;
                }
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), lErrMessage);
                throw ex;
            }

            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "internal TableInfoForNativeAccess GetTableInformation(U2Command pCmdSQL)");
            this.m_TableInfoForNativeAccess = lRetValue;
            return lRetValue;
        }

        /// <summary>
        /// Fills the table name and the WHERE text with parameter values substituted, then sets
        /// ColumnNames to the string literals found in the WHERE clause. The delete target must be
        /// a named table for the cast to give a SchemaObject.
        /// </summary>
        private void ParseDeleteStatement(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, TSqlStatement st)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "private void ParseDeleteStatement(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, TSqlStatement st)");
            var lDeleteStatement = st as DeleteStatement;

            var lTableName = (lDeleteStatement.DeleteSpecification.Target as NamedTableReference).SchemaObject.BaseIdentifier.Value;

            // The name is mapped before attributes are looked up, so GetAllAttributes receives the
            // real file name rather than the entity name.
            lTableName = FindRealFileName(pCmdSQL, lTableName);

            List<U2Attribute> lAttrList = null;
            if (m_NativeProvider.U2AttributeList == null)
            {
                lAttrList = m_NativeProvider.GetAllAttributes(lTableName);
            }
            else
            {
                lAttrList = m_NativeProvider.U2AttributeList;
            }

            // Each double quote in the name is replaced by a space here, whereas the insert and
            // update parsers remove double quotes entirely.
            lRetValue.Tables.Add(lTableName.Replace('"', ' '));

            // lColumnList will have list of all columns that were added to the output SQL
            List<string> lColumnList = new List<string>();

            // lFilteredKeysFromTable will store the keys that has been identified from the input SQL
            List<string> lFilteredKeysFromTable = new List<string>();

            // For extracting list of pk's from where clause and getting table details
            var lWhereClause = lDeleteStatement.DeleteSpecification.WhereClause;

            // FillWhereClause needs the attribute list to fill ColumnsInWhereClause;
            // FillColumnsFromWhereClause then sets ColumnNames from the literals, e.g. WHERE ID =
            // 'A1' gives ColumnNames 'A1' with its single quotes.
            FillWhereClause(pCmdSQL, lRetValue, lWhereClause, lAttrList);

            FillColumnsFromWhereClause(pCmdSQL, lRetValue, lWhereClause);

            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "private void ParseDeleteStatement(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, TSqlStatement st)");
        }

        /// <summary>
        /// Reads the first row of a VALUES source against the named column list and builds
        /// ColumnNames as COL=value pairs in column order, with parameters replaced by their
        /// values. The insert must name its columns and use VALUES for the casts below to succeed.
        /// Attributes are not consulted, so no WHERE handling takes place.
        /// </summary>
        private static void PerseInsertStatement(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, TSqlStatement st)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "private static void PerseInsertStatement(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, TSqlStatement st)");
            var lInsertStatement = st as InsertStatement;

            var lTableName = (lInsertStatement.InsertSpecification.Target as NamedTableReference).SchemaObject.BaseIdentifier.Value;

            lTableName = FindRealFileName(pCmdSQL, lTableName);
            lRetValue.Tables.Add(lTableName.Replace("\"", string.Empty));

            IList<ColumnReferenceExpression> columns = lInsertStatement.InsertSpecification.Columns;
            // The loop runs over the named columns, so the first row needs a value at each of
            // those positions.
            int lColumnCount = columns.Count;
            StringBuilder lColNameAndValue = new StringBuilder();

            var lValueSource = lInsertStatement.InsertSpecification.InsertSource as ValuesInsertSource;
            RowValue lRowValues = lValueSource.RowValues[0];
            for (int i = 0; i < lColumnCount; i++)
            {
                string lAssignmentColandVal = string.Empty;
                var lColumnValue = lRowValues.ColumnValues[i];
                string lCol = columns[i].MultiPartIdentifier.Identifiers[0].Value;
                if (lColumnValue != null)
                {
                    string lValue = null;
                    // A variable keeps its @name for substitution below and is not added to
                    // Columns; a literal is added to Columns as COL=value.
                    if (lColumnValue is VariableReference)
                    {
                        lValue = (lColumnValue as VariableReference).Name;
                    }
                    else
                    {
                        lValue = (lColumnValue as Literal).Value;
                        lRetValue.Columns.Add(lCol + "=" + lValue);
                    }

                    // substitute values into sql query
                    if (lValue.StartsWith("@"))
                    {
                        // With no parameter collection the pair stays empty, so only the separator
                        // is written for this column.
                        if (pCmdSQL.Parameters != null)
                        {
                            var x = pCmdSQL.Parameters[lValue].Value;
                            // A null parameter value yields "COL=" with nothing after the equals
                            // sign.
                            lAssignmentColandVal = lCol + "=" + (x != null ? x.ToString() : null);
                        }

                    }
                    else
                    {
                        lAssignmentColandVal = lCol + "=" + lValue;
                    }
                    lColNameAndValue.Append(lAssignmentColandVal);
                }
                else
                {
                    lRetValue.Columns.Add(lCol);
                    lColNameAndValue.Append(lCol);
                }

                // Separators go between columns only, so n columns give n-1 separators and no
                // trailing comma.
                if (i < lColumnCount - 1)
                {
                    lColNameAndValue.Append(", ");
                }
            }

            lRetValue.ColumnNames = lColNameAndValue.ToString();

            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "private static void PerseInsertStatement(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, TSqlStatement st)");
        }

        private void ParseUpdateStatement(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, TSqlStatement st, TSqlScript tsSs)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "private void ParseUpdateStatement(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, TSqlStatement st)");
            var lUpdateStatement = st as UpdateStatement;

            var lTableName = (lUpdateStatement.UpdateSpecification.Target as NamedTableReference).SchemaObject.BaseIdentifier.Value;

            lTableName = FindRealFileName(pCmdSQL, lTableName);

            List<U2Attribute> lAttrList = null;
            if (m_NativeProvider.U2AttributeList == null)
            {
                lAttrList = m_NativeProvider.GetAllAttributes(lTableName);
            }
            else
            {
                lAttrList = m_NativeProvider.U2AttributeList;
            }

            lRetValue.Tables.Add(lTableName.Replace("\"", string.Empty));

            List<SetClause> setClauses = (List<SetClause>)lUpdateStatement.UpdateSpecification.SetClauses;
            int lSetClausesCount = setClauses.Count;

            StringBuilder lColNames = new StringBuilder();
            StringBuilder lColNameAndValue = new StringBuilder();
            string lAssignmentColandVal = string.Empty;

            // Set Values
            for (var i = 0; i < lSetClausesCount; i++)
            {
                // Each clause is read as an AssignmentSetClause, and only the first part of the
                // column name is used as the column.
                var lSetClauseAssignment = setClauses[i] as AssignmentSetClause;
                string lColumnName = lSetClauseAssignment.Column.MultiPartIdentifier.Identifiers[0].Value;

                string lAssignmentValue = string.Empty;
                var lNewValue = lSetClauseAssignment.NewValue;

                // Only literals and variable references give a value; any other expression, such
                // as COL = COL + 1, leaves the value empty and produces the pair "COL=".
                if (lSetClauseAssignment.NewValue is Literal)
                {
                    lAssignmentValue = (lSetClauseAssignment.NewValue as Literal).Value;
                }
                else if (lSetClauseAssignment.NewValue is VariableReference)
                {
                    lAssignmentValue = (lSetClauseAssignment.NewValue as VariableReference).Name;
                }

                // Dictionary.Add throws on a column assigned twice in one SET list, which aborts
                // the whole GetTableInformation call.
                lRetValue.ColumnsAndValues.Add(lColumnName, lAssignmentValue);
                if (lAssignmentValue.StartsWith("@"))
                {
                    if (pCmdSQL.Parameters != null)
                    {
                        // Convert.ToString turns a null parameter value into an empty string, so a
                        // null parameter yields "COL=".
                        string PartOrganizationValue =
                            Convert.ToString(pCmdSQL.Parameters[lAssignmentValue].Value);
                        lAssignmentColandVal = lColumnName + "=" + PartOrganizationValue;
                    }
                }
                else
                {
                    lAssignmentColandVal = lColumnName + "=" + lAssignmentValue;
                }

                lColNames.Append(lAssignmentColandVal);
                lRetValue.Columns.Add(lColumnName);

                lColNameAndValue.Append(lColumnName);
                if (i < lSetClausesCount - 1)
                {
                    lColNameAndValue.Append(", ");
                    lColNames.Append(", ");
                }
            }

            // Example: SET A = 1, B = @p with @p holding "x" gives ColumnNames "A=1, B=x", Columns
            // [A, B] and ColumnsAndValues {A: 1, B: @p}.
            lRetValue.ColumnNames = lColNames.ToString();

            var lWhereClause = lUpdateStatement.UpdateSpecification.WhereClause;
            var lWhereClauseFirst = lWhereClause?.FirstTokenIndex ?? -1;
            var lWhereClauseLast = lWhereClause?.LastTokenIndex ?? -1;

            StringBuilder lWhereClauseSB = new StringBuilder();
            StringBuilder lWhereClauseWithValue = new StringBuilder();

            var lScriptTokenStream = tsSs.Batches[0].ScriptTokenStream;
            for (var y = st.FirstTokenIndex; y < st.LastTokenIndex; y++)
            {
                lWhereClauseSB.Append(lScriptTokenStream[y].Text);
                if (lWhereClauseFirst <= y && y <= lWhereClauseLast)
                {
                    lWhereClauseWithValue.Append(lScriptTokenStream[y].Text);
                }
            }
            // WhereClause is set only when the update has a WHERE clause; without one it stays
            // unset.
            FillWhereClause(pCmdSQL, lRetValue, lWhereClause, lAttrList);

            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "private void ParseUpdateStatement(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, TSqlStatement st)");
        }

        /// <summary>
        /// Takes the file from the first FROM reference, or from the left side of a join, maps it
        /// to the real file name, and fills ColumnNames, the WHERE text and the ORDER BY text. Star
        /// and wildcard selects go through FillColumns2, which lists every attribute; other selects
        /// go through FillColumns, which examines each item.
        /// </summary>
        private void ParseSelectStatement(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, TSqlStatement st)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "private void ParseSelectStatement(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, TSqlStatement st)");
            var lSelectStatement = st as SelectStatement;

            // for order by clause
            var lOrderByClause = lSelectStatement.QueryExpression.OrderByClause;

            // for where clause
            QuerySpecification qs = lSelectStatement.QueryExpression as QuerySpecification;

            var lWhereClause = qs.WhereClause;

            string lFileName = null;

            // For a join only its left table is taken as the file, and the attributes come from
            // that file alone, so columns of the joined table are not found in lAttrList.
            QualifiedJoin qualifiedJoin1 = qs.FromClause.TableReferences[0] as QualifiedJoin;

            if (qualifiedJoin1 != null)
            {
                lFileName = (qualifiedJoin1.FirstTableReference as NamedTableReference).SchemaObject.BaseIdentifier.Value;
            }
            else
            {
                lFileName = (qs.FromClause.TableReferences[0] as NamedTableReference).SchemaObject.BaseIdentifier.Value;
            }

            lFileName = FindRealFileName(pCmdSQL, lFileName);
            lRetValue.Tables.Add(lFileName);

            lRetValue.Columns = new List<string>();

            // Columns for select....from
            int lItemCount = qs.SelectElements.Count;
            StringBuilder lStringBuilder = new StringBuilder();

            // " List of all columns that need to be picked"
            List<string> lColumnList = new List<string>();
            List<U2Attribute> lAttrList = null;

            if (m_NativeProvider.U2AttributeList == null)
            {
                lAttrList = m_NativeProvider.GetAllAttributes(lFileName);
            }
            else
            {
                lAttrList = m_NativeProvider.U2AttributeList;
            }

            if (lAttrList == null)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "lAttrList is null");
            }

            //" If not just as select count(*), look for columns in the select...From clause"
            if (pCmdSQL.CommandText.ToUpper().StartsWith("SELECT COUNT(*) FROM ", StringComparison.OrdinalIgnoreCase) == false)
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "before SelectColumn exp2");
                // Only the first select item chooses the path: a star expression, or a column
                // reference of wildcard type, lists every attribute of the file; otherwise each
                // item is examined by FillColumns.
                SelectElement se = qs.SelectElements[0];
                if (se is SelectStarExpression)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "before FillColumns2()");
                    FillColumns2(lRetValue, qs, lStringBuilder, lColumnList, lAttrList);
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "after FillColumns2()");
                }
                else if (se.GetType() == typeof(SelectScalarExpression))
                {
                    SelectScalarExpression exp = se as SelectScalarExpression;
                    if (exp != null && qs.SelectElements != null && qs.SelectElements.Count > 0)
                    {
                        if ((exp.Expression as ColumnReferenceExpression)?.ColumnType == ColumnType.Wildcard)
                        {
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "before FillColumns2()");
                            FillColumns2(lRetValue, qs, lStringBuilder, lColumnList, lAttrList);
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "after FillColumns2()");
                        }
                        else
                        {
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "before FillColumns() #1");
                            // Columns
                            FillColumns(lRetValue, qs, lItemCount, lStringBuilder, lColumnList, lAttrList);
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "after FillColumns() #1");
                        }
                    }
                }
                else
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "before FillColumns() #2");
                    // Columns
                    FillColumns(lRetValue, qs, lItemCount, lStringBuilder, lColumnList, lAttrList);
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "after FillColumns() #2");
                }
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "after SelectColumn exp2");
                // ColumnNames is the comma-separated list the fill method built, e.g. "NAME,
                // CITY".
                lRetValue.ColumnNames = lStringBuilder.ToString();
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "lRetValue.ColumnNames:" + lRetValue.ColumnNames);
            }
            else // Selct count(*) will fetch all
            {
                lRetValue.ColumnNames = string.Empty;
            }

            // where clause
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "before FillWhereClause");
            // WHERE and ORDER BY are filled for count queries as well as column queries.
            FillWhereClause(pCmdSQL, lRetValue, lWhereClause, lAttrList);
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "after FillWhereClause");

            // order by clause
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "before FillOrderByClause");
            FillOrderByClause(pCmdSQL, lRetValue, lOrderByClause);
            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "after FillOrderByClause");
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "private void ParseSelectStatement(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, TSqlStatement st)");
        }

        // When getting all attributes (Select * from ...)
        private void FillColumns2(TableInfoForNativeAccess lRetValue, QuerySpecification qs, StringBuilder lStringBuilder,
                    List<string> lColumnList, List<U2Attribute> lAttrList)
        {
            // The select list is not read: every attribute of the file, in list order, goes to
            // lColumnList, Columns and ColumnNames, e.g. attributes NAME and CITY give "NAME,
            // CITY".
            int _columnCount = lAttrList.Count;

            for (int i = 0; i < _columnCount; i++)
            {
                string lAttribName = lAttrList[i].Name;
                lColumnList.Add(lAttribName);
                lRetValue.Columns.Add(lAttribName);

                lStringBuilder.Append(lAttribName);
                if (i < _columnCount - 1)
                {
                    lStringBuilder.Append(", ");
                }
            }
        }

        /// <summary>
        /// For each select item, chooses a name and either fetches it (lColumnList, Columns and the
        /// comma-separated lStringBuilder) or records it in IncludeColumns under its position and
        /// moves on. Literals and parameterless calls are recorded, key columns are skipped,
        /// repeats become NAME_1, and names unknown to the file are recorded. Positions count every
        /// item, including skipped ones.
        /// </summary>
        private void FillColumns(TableInfoForNativeAccess lRetValue, QuerySpecification qs, int nCnt, StringBuilder lStringBuilder,
                    List<string> lColumnList, List<U2Attribute> lAttrList)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "ExtractInformationFromSQL::FillColumns()");
            for (int i = 0; i < nCnt; i++)
            {
                // The direct cast requires each of the nCnt items to be a SelectScalarExpression.
                SelectScalarExpression exp = (SelectScalarExpression)qs.SelectElements[i];
                IdentifierOrValueExpression ie = exp.ColumnName;

                string lAttribName = null;
                //FIX: Look at ColumnName first, which will have the aliased column name if it exists.
                if (ie == null)
                {
                    ColumnReferenceExpression cre = exp.Expression as ColumnReferenceExpression;
                    if (cre == null)
                    {
                        Literal lLit = exp.Expression as Literal;
                        lAttribName = lLit != null ? lLit.Value : null;
                    }
                    else if (cre.MultiPartIdentifier.Count == 1)
                    {
                        lAttribName = cre.MultiPartIdentifier[0].Value;
                    }
                    else
                    {
                        lAttribName = cre.MultiPartIdentifier[1].Value;
                    }
                }
                else
                {
                    lAttribName = ie.Value;
                }

                Identifier ident;
                ScalarExpression scEx = exp.Expression;
                ColumnReferenceExpression cre2 = scEx as ColumnReferenceExpression;

                // A literal without an alias is recorded under its value, e.g. the number 5 at
                // position 0 stores 0 -> "5". With an alias it is recorded under the alias; only
                // when the alias has no Identifier does the literal value join the fetched
                // columns.
                if (exp.Expression is Literal)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "exp.Expression is Literal");

                    Literal lLitValue = (Literal)scEx;
                    if (ie == null)
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Value:" + lAttribName);
                        m_IncludeColumns.Add(i, lAttribName);
                        continue;
                    }
                    else
                    {
                        Identifier lIdent = ie.Identifier;
                        if (lIdent != null)
                        {
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Value:" + lIdent.Value);
                            m_IncludeColumns.Add(i, lIdent.Value);
                            continue;
                        }
                        else if (lLitValue.Value != null)
                        {
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Identifier is null in Fillcolumns():" + lLitValue.Value);
                            lColumnList.Add(lLitValue.Value);
                        }
                    }
                }
                else if (exp.Expression is ParameterlessCall)
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "exp.Expression is ParameterlessCall");

                    ParameterlessCall lParameterlessCall = (ParameterlessCall)exp.Expression;
                    if (ie != null)
                    {
                        Identifier lIdent = ie.Identifier;
                        string lValue = string.Empty;
                        if (lIdent != null)
                        {
                            lValue = lIdent.Value;
                            UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Value:" + lValue);
                            m_IncludeColumns.Add(i, lValue);
                            continue;
                        }
                    }
                    else
                    {
                        UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Value:" + lAttribName);
                        m_IncludeColumns.Add(i, lAttribName);
                        continue;
                    }
                }
                else
                {
                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "exp.Expression is Column");

                    // Any other expression is read as a column reference; for a multi-part name
                    // the second identifier is used, e.g. t.NAME gives NAME.
                    MultiPartIdentifier mpi = cre2.MultiPartIdentifier;
                    if (mpi.Identifiers.Count > 1)
                    {
                        ident = mpi.Identifiers[1];
                    }
                    else
                    {
                        ident = mpi.Identifiers[0];
                    }

                    // Key columns, whether named exactly or containing a key name such as
                    // T_Z_MV_KEY, are skipped with no entry in IncludeColumns.
                    if (ident.Value == "Z_MV_KEY" || ident.Value == "Z_MS_KEY" ||
                        ident.Value.Contains("Z_MV_KEY") || ident.Value.Contains("Z_MS_KEY"))
                    {
                        continue;
                    }

                    // A column already fetched is recorded as NAME_1 rather than fetched twice; a
                    // third occurrence also gets NAME_1, because the name is only ever added once
                    // to lColumnList.
                    if (lColumnList.Contains(ident.Value))
                    {
                        m_IncludeColumns.Add(i, ident.Value + "_1");
                        continue;
                    }
                    // Names not among the file's attributes are recorded but not fetched; the
                    // comparison with attribute names is case-sensitive.
                    if (lAttrList.Find(p => p.Name == ident.Value) == null)
                    {
                        m_IncludeColumns.Add(i, ident.Value);
                        continue;
                    }

                    lAttribName = ident.Value;
                }

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "Value:" + lAttribName);
                lColumnList.Add(lAttribName);
                lRetValue.Columns.Add(lAttribName);

                // The separator is written only after something, so skipped or recorded items
                // leave no gaps, e.g. A, Z_MV_KEY, B gives "A, B".
                if (lStringBuilder.Length > 0)
                {
                    lStringBuilder.Append(", ");
                }
                lStringBuilder.Append(lAttribName);
            }
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "ExtractInformationFromSQL::FillColumns()");
        }


        /// <summary>
        /// Maps an entity table name to the real file name through the command's _EFInfo lookup; a
        /// name that is absent from the lookup, or that maps to an empty string, is returned
        /// unchanged.
        /// </summary>
        private static string FindRealFileName(U2Command pCmdSQL, string lTableName)
        {
            string lActualTableName = string.Empty;
            if ((pCmdSQL._EFInfo != null) && pCmdSQL._EFInfo.EntityTableLookup.ContainsKey(lTableName))
            {

                lActualTableName = pCmdSQL._EFInfo.EntityTableLookup[lTableName];
            }

            if (lTableName != lActualTableName && !string.IsNullOrEmpty(lActualTableName))
            {
                lTableName = lActualTableName;
            }

            return lTableName;
        }

        /// <summary>
        /// Rebuilds the ORDER BY text from its tokens, dropping ORDER, BY and ASC while keeping
        /// whitespace and DESC. Example: ORDER BY T.NAME DESC gives "  NAME DESC" with two leading
        /// spaces. OrdeByClause is set only when the select has an ORDER BY.
        /// </summary>
        private static void FillOrderByClause(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, OrderByClause lOrderByClause)
        {

            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "private static void FillOrderByClause(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, OrderByClause lOrderByClause)");
            // get any order by in the select statement
            if (lOrderByClause != null)
            {
                StringBuilder lOrderByClauseSB = new StringBuilder();
                for (int y = lOrderByClause.FirstTokenIndex; y <= lOrderByClause.LastTokenIndex; y++)
                {
                    if (lOrderByClause.ScriptTokenStream[y].TokenType != TSqlTokenType.Order &&
                        lOrderByClause.ScriptTokenStream[y].TokenType != TSqlTokenType.By &&
                        lOrderByClause.ScriptTokenStream[y].TokenType != TSqlTokenType.Asc)
                    {
                        // At a dot, the previous token's text is removed again from the end of the
                        // builder, dropping the table prefix: T.NAME becomes NAME.
                        if (lOrderByClause.ScriptTokenStream[y].TokenType == TSqlTokenType.Dot)
                        {
                            int lDESCLen = lOrderByClause.ScriptTokenStream[y - 1].Text.Length;
                            lOrderByClauseSB.Remove(lOrderByClauseSB.Length - lDESCLen, lDESCLen);
                        }
                        else
                        {
                            string lValue = lOrderByClause.ScriptTokenStream[y].Text;

                            if (lValue.StartsWith("@"))
                            {
                                // this will be a parameter - get it from the list
                                if (pCmdSQL.Parameters != null)
                                {
                                    // A parameter's value is appended as text; the cast requires
                                    // the value to be a string or null.
                                    var lParamValue = (string)pCmdSQL.Parameters[lValue].Value;

                                    lOrderByClauseSB.Append(lParamValue);
                                }
                            }
                            else if (lValue.StartsWith("Extent") != true)
                            {
                                if (lValue != String.Empty)
                                {
                                    lValue = lValue.Trim('"');
                                    lOrderByClauseSB.Append(lValue);
                                }
                            }
                        }
                    }
                }
                lRetValue.OrdeByClause = lOrderByClauseSB.ToString();
            }
            else
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "lOrderByClause is null");
            }

            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "private static void FillOrderByClause(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, OrderByClause lOrderByClause)");
        }
        /// <summary>
        /// Joins the string literal tokens of the WHERE clause into ColumnNames, quotes and all,
        /// since token text is used as written; every other token is ignored. This overwrites any
        /// earlier ColumnNames, and with no WHERE clause the value is left as it was.
        /// </summary>
        private void FillColumnsFromWhereClause(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, WhereClause lWhereClause)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "private void FillColumnsFromWhereClause(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, WhereClause lWhereClause)");

            if (lWhereClause != null)
            {
                StringBuilder lWhereClauseSB = new StringBuilder();

                for (int y = lWhereClause.FirstTokenIndex; y <= lWhereClause.LastTokenIndex; y++)
                {
                    if (lWhereClause.ScriptTokenStream[y].TokenType == TSqlTokenType.AsciiStringLiteral)
                    {
                        string lAttributeValue = lWhereClause.ScriptTokenStream[y].Text;
                        lAttributeValue = lAttributeValue.Trim();
                        lWhereClauseSB.Append(lAttributeValue);

                        // A comma follows each literal except one among the last two tokens, e.g.
                        // IN ('A1', 'B2') ends with 'B2' and then ), which gives "'A1', 'B2'".
                        if (y < lWhereClause.LastTokenIndex - 1)
                        {
                            lWhereClauseSB.Append(", ");
                        }
                    }
                }

                String lColumnNames = lWhereClauseSB.ToString();
                lColumnNames = lColumnNames.Trim();
                lRetValue.ColumnNames = lColumnNames;
            }
            else
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "lWhereClause is null");
            }

            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "private void FillColumnsFromWhereClause(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, WhereClause lWhereClause)");
        }
        /// <summary>
        /// Rebuilds the WHERE text for native access from its tokens: WHERE is dropped, table
        /// prefixes are removed at dots, parameters are replaced by their values, Extent tokens are
        /// dropped and other tokens lose their double quotes. Columns found in pAttrList, and the
        /// two key names, are added to ColumnsInWhereClause in order of appearance.
        /// </summary>
        private void FillWhereClause(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, WhereClause lWhereClause, List<U2Attribute> pAttrList)
        {
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "private  void FillWhereClause(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, WhereClause lWhereClause)");

            if (lWhereClause != null)
            {
                // Remembers the last attribute seen in the clause, so a date parameter is
                // formatted by the conversion of the column before it, e.g. in DOB = @d the
                // attribute DOB.
                U2Attribute lAttrFromWhere = null;

                StringBuilder lWhereClauseSB = new StringBuilder();
                for (int y = lWhereClause.FirstTokenIndex; y <= lWhereClause.LastTokenIndex; y++)
                {
                    string lValue;

                    if (lWhereClause.ScriptTokenStream[y].TokenType != TSqlTokenType.Where)
                    {
                        // As in FillOrderByClause, T.NAME = @p appends T, the dot removes it
                        // again, and NAME stays.
                        if (lWhereClause.ScriptTokenStream[y].TokenType == TSqlTokenType.Dot)
                        {
                            int lDESCLen = lWhereClause.ScriptTokenStream[y - 1].Text.Length;
                            lWhereClauseSB.Remove(lWhereClauseSB.Length - lDESCLen, lDESCLen);
                        }
                        else
                        {
                            lValue = lWhereClause.ScriptTokenStream[y].Text;
                            // figure out if this is a paramter
                            if (lValue.StartsWith("@"))
                            {
                                // this will be a parameter - get it from the list
                                if (pCmdSQL.Parameters != null)
                                {
                                    // The parameter is looked up under the token text with its @
                                    // first.
                                    if (pCmdSQL.Parameters.Contains(lValue))
                                    {
                                        //check for convert date format
                                        DbType lValueDbType = pCmdSQL.Parameters[lValue].DbType;
                                        var lValueDbObject = pCmdSQL.Parameters[lValue].Value;

                                        // A DateTime is formatted according to the column's
                                        // conversion string: YMD gives yyyy/MM/dd and MDY gives
                                        // MM/dd/yyyy, but only on the server type tested in those
                                        // branches; otherwise the current culture's short date is
                                        // used. A null value appends nothing.
                                        if (lValueDbType == DbType.Date || lValueDbType == DbType.DateTime)
                                        {
                                            if (lValueDbObject != null)
                                            {
                                                if (lValueDbObject is DateTime)
                                                {
                                                    DateTime lValueDateTime = (DateTime)lValueDbObject;
                                                    if (lAttrFromWhere != null && lAttrFromWhere.ConversionString.Contains("YMD") &&
                                                        pCmdSQL.Connection.ServerType.ToUpper() == "UNIVERSE")
                                                    {
                                                        lValueDbObject = String.Format("{0:yyyy/MM/dd}", lValueDateTime);
                                                    }
                                                    else if (lAttrFromWhere != null && lAttrFromWhere.ConversionString.Contains("MDY") &&
                                                        pCmdSQL.Connection.ServerType.ToUpper() == "UNIVERSE")
                                                    {
                                                        lValueDbObject = String.Format("{0:MM/dd/yyyy}", lValueDateTime);
                                                    }
                                                    else
                                                    {
                                                        lValueDbObject = lValueDateTime.ToShortDateString();
                                                    }
                                                }
                                                // On the other server type tested here, the value is
                                                // reformatted as MM/dd/yyyy when ConvertDateFormat
                                                // is set, a value that cannot be converted keeps its
                                                // previous text, and the result is always wrapped in
                                                // double quotes.
                                                if (pCmdSQL.Connection.ServerType.ToUpper() == "UNIDATA")
                                                {
                                                    if (pCmdSQL.Connection.ConvertDateFormat == true)
                                                    {
                                                        try
                                                        {
                                                            DateTime lDateTimeVal = Convert.ToDateTime(lValueDbObject);
                                                            lValueDbObject = String.Format("{0:MM/dd/yyyy}", lDateTimeVal);
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                    }
                                                    lValueDbObject = "\"" + lValueDbObject.ToString() + "\"";
                                                }
                                            }
                                        }
                                        //check for convert date format end
                                        else if (lValueDbObject is string lText)
                                        {
                                            lValueDbObject = NativeLiteral(lText);
                                        }

                                        lWhereClauseSB.Append(lValueDbObject);
                                    }
                                    else
                                    {
                                        //not sure how that param so maybe columnname or other type
                                        string lCleanedLValue = lValue.Substring(1);
                                        if (pCmdSQL.Parameters.Contains(lCleanedLValue))
                                        {
                                            var lParamValue = (string)pCmdSQL.Parameters[lCleanedLValue].Value;
                                            if (lParamValue != null)
                                            {
                                                lParamValue = NativeLiteral(lParamValue);
                                            }

                                            lWhereClauseSB.Append(lParamValue);
                                        }
                                    }
                                }
                            }
                            else if (lValue.StartsWith("Extent") != true)
                            {
                                // We need to know the columns from our where clause.
                                U2Attribute lAttrib = pAttrList.Find(p => p.Name == lValue);
                                if (lAttrib != null)
                                {
                                    lAttrFromWhere = lAttrib;
                                }

                                // The key names are listed even though they are not attributes,
                                // and a column used twice in the clause is listed twice.
                                if (lValue == "Z_MS_KEY" || lValue == "Z_MV_KEY" || lAttrib != null)
                                {
                                    lRetValue.ColumnsInWhereClause.Add(lValue);
                                }


                                lValue = lValue.Trim('"');
                                lWhereClauseSB.Append(lValue);
                            }
                        }
                    }
                }
                // Example: WHERE T.NAME = @p with @p holding the string x gives ' NAME = "x"',
                // with a leading space left over from the whitespace after WHERE.
                lRetValue.WhereClause = lWhereClauseSB.ToString();
            }
            else
            {
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Info), "lWhereClause is null");
            }

            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "private  void FillWhereClause(U2Command pCmdSQL, TableInfoForNativeAccess lRetValue, WhereClause lWhereClause)");
        }

        /// <summary>A text value as a quoted literal of the native query, in the quote it does not hold.</summary>
        private static string NativeLiteral(string pText)
        {
            // Example: abc gives "abc", and a"b gives 'a"b'; a text holding both kinds of quote is
            // wrapped in single quotes unchanged.
            return pText.Contains("\"") ? "'" + pText + "'" : "\"" + pText + "\"";
        }
    }
}
