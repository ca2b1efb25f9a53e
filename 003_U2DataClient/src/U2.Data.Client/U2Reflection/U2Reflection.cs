/*
 * Converts between lists of plain objects and delimited multivalue strings by walking a type's
 * public properties with reflection. MV_To_POCO splits on the IM_CHAR token into objects and on
 * FM_CHAR into properties. The two GetEnumerator methods take caller-chosen field and value marks:
 * the vertical one fills one property across all objects from each field, and the horizontal one
 * builds one object from each field. POCO_To_MV writes the reverse. GetTypeValue turns text into a
 * property's primitive type, and GetListDataFromMVInternal turns it into string lists. All mapping
 * is by position, so the order GetProperties returns decides which piece lands in which property.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Data;
using System.Diagnostics;
using System.Linq;

using U2.Data.Client.UO;
using U2.Data.Client.Common;

namespace U2.Data.Client.U2Reflection
{
    /// <summary>
    /// Summary description for U2ReflectionClass.
    /// </summary>
    [global::System.Reflection.ObfuscationAttribute(Exclude = true)]
    internal class U2ReflectionClass
    {
        private Type m_ClassType;
        private object m_ClassObject;

        public U2ReflectionClass(Type pClassType) : this(pClassType, null)
        {
        }

        public U2ReflectionClass(Type pClassType, object pClassObject)
        {
            m_ClassType = pClassType;
            m_ClassObject = pClassObject;
        }

        /// <summary>
        /// Public entry for the vertical layout, where each field holds one property for every
        /// object; arguments pass through unchanged.
        /// </summary>
        public List<T> GetEnumeratorFromMV<T>(string pMVData, Byte pFieldMark, Byte pValueMark, bool ThrowExceptionOnError)
        {
            return GetEnumeratorFromMVInternal<T>(pMVData, pFieldMark, pValueMark, ThrowExceptionOnError);
        }

        /// <summary>
        /// Public entry for the horizontal layout, where each field holds one whole object.
        /// </summary>
        public List<T> GetEnumeratorFromMVHorizontal<T>(string pMVData, Byte pFieldMark, Byte pValueMark, bool ThrowExceptionOnError)
        {
            return GetEnumeratorFromMVHorizontalInternal<T>(pMVData, pFieldMark, pValueMark, ThrowExceptionOnError);
        }

        /// <summary>
        /// Public entry for writing objects back to a multivalue string.
        /// </summary>
        public string POCO_To_MV<T>(List<T> pList, Byte pFieldMark, Byte pValueMark, bool ThrowExceptionOnError)
        {
            return POCO_To_MVInternal<T>(pList, pFieldMark, pValueMark, ThrowExceptionOnError);
        }

        /// <summary>
        /// Pairs field i of each record with property i. Fields beyond the property count are
        /// dropped, and missing trailing fields leave their properties at default. Example: for a
        /// class with properties A and B, "x FM y IM z" yields two objects, (A=x, B=y) and (A=z, B
        /// untouched). List-typed properties take their field through GetListDataFromMVInternal and
        /// all others through GetTypeValue, which yields null for text it cannot parse.
        /// </summary>
        public List<T> MV_To_POCO<T>(string pMVData, bool ThrowExceptionOnError)
        {
            char lFieldMark = (char)UniTokens.FM_CHAR;
            char lValueMark = (char)UniTokens.VM_CHAR;
            char lSubValueMark = (char)UniTokens.SVM_CHAR;
            List<T> lList = new List<T>();
            Type lType = typeof(T);

            PropertyInfo[] lPropertyInfoArray = lType.GetProperties();

            // Empty input still splits into one empty record, which produces one object whose
            // first property is set from an empty string.
            string[] lMVRows = pMVData.Split((char)UniTokens.IM_CHAR);
            int nPropertyInfoArrayLength = lPropertyInfoArray.Length;
            bool lfirst = false;
            int nrowIndex = 0;

            foreach (string mvRowData in lMVRows)
            {
                // lfirst marks whether this record's object exists yet. The first field creates
                // and appends it, and later fields fetch it back by nrowIndex. That index equals
                // the list position, because each record with at least one field to set appends
                // exactly one object.
                lfirst = false;
                string[] lRowData = mvRowData.Split(lFieldMark);
                int nRowDataLength = lRowData.Length;
                // Clamping keeps a record with more fields than properties from indexing past the
                // property array.
                if (nRowDataLength > nPropertyInfoArrayLength)
                {
                    nRowDataLength = nPropertyInfoArrayLength;
                }
                for (int nIndex = 0; nIndex < nRowDataLength; nIndex++)
                {
                    string lCls_PropertyName = lPropertyInfoArray[nIndex].Name;
                    Type lCls_Property = lPropertyInfoArray[nIndex].PropertyType;
                    T instance = default(T);
                    if (!lfirst)
                    {
                        instance = (T)Activator.CreateInstance(lType);
                        lList.Add(instance);
                    }
                    else
                    {
                        instance = lList[nrowIndex];
                    }
                    // A non-null result means the property is a List<> and the field was already
                    // split; otherwise it falls back to scalar conversion.
                    object lTypeValue = GetListDataFromMVInternal(lCls_Property, lRowData[nIndex]);
                    if (lTypeValue == null)
                    {
                        lTypeValue = GetTypeValue(lCls_Property, lRowData[nIndex], false);
                    }
                    lPropertyInfoArray[nIndex].SetValue(instance, lTypeValue, null);
                    lfirst = true;
                }
                nrowIndex++;
            }
            return lList;
        }

        /// <summary>
        /// Returns null for any property type that is not List&lt;&gt;, which tells the caller to
        /// convert the value as a scalar. For a List of List it splits on VM_CHAR into rows and
        /// each row on SVM_CHAR. For any other List it splits on VM_CHAR only. Example: "a VM b SVM
        /// c" gives [[a],[b,c]] nested, or [a, "b SVM c"] flat. Empty text gives one empty string
        /// rather than an empty list. The values are always List&lt;string&gt; or
        /// List&lt;List&lt;string&gt;&gt;, so the property must accept those types.
        /// </summary>
        private System.Object GetListDataFromMVInternal(Type lColType, string pVal)
        {

            if (lColType.IsGenericType && lColType.GetGenericTypeDefinition() == typeof(List<>))
            {
                object lReturnValue = null;
                Type lGenericType = lColType.GetGenericArguments()[0];
                if (lGenericType.IsGenericType && lGenericType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    List<List<string>> lRet = new List<List<string>>();
                    foreach (string lMVVal in pVal.Split((char)UniTokens.VM_CHAR))
                    {
                        List<string> lrow = new List<string>();
                        {
                            foreach (string lSVMVal in lMVVal.Split((char)UniTokens.SVM_CHAR))
                            {
                                lrow.Add(lSVMVal);
                            }
                        }
                        lRet.Add(lrow);
                    }
                    lReturnValue = lRet;
                }
                else
                {
                    List<string> lret = new List<string>();
                    {
                        foreach (string lVal in pVal.Split((char)UniTokens.VM_CHAR))
                        { lret.Add(lVal); }
                    }
                    lReturnValue = lret;
                }
                return lReturnValue;
            }
            return null;
        }

        /// <summary>
        /// Field i, split on pFieldMark, holds property i for every object; its values, split on
        /// pValueMark, go to object 0, 1, 2 in turn. The first field decides how many objects
        /// exist. A later field with more values appends objects whose earlier properties stay
        /// default, and one with fewer values leaves the rest unset. Example with properties A and
        /// B: "a1 VM a2 FM b1" gives (A=a1, B=b1) and (A=a2, B default).
        /// </summary>
        private List<T> GetEnumeratorFromMVInternal<T>(string pMVData, Byte pFieldMark, Byte pValueMark, bool ThrowExceptionOnError)
        {
            char lFieldMark = (char)pFieldMark;
            char lValueMark = (char)pValueMark;
            List<T> lList = new List<T>();
            Type lType = typeof(T);

            PropertyInfo[] lPropertyInfoArray = lType.GetProperties();

            string[] lRows = pMVData.Split(lFieldMark);
            int nPropertyInfoArrayLength = lPropertyInfoArray.Length;
            bool lfirst = false;
            int nrowIndex = 0;

            foreach (string mvRowData in lRows)
            {
                // Stops once every property has had a field, so extra fields never index past the
                // property array.
                if (nrowIndex >= nPropertyInfoArrayLength)
                {
                    break;
                }
                string[] lRowData = mvRowData.Split(lValueMark);
                for (int nIndex = 0; nIndex < lRowData.Length; nIndex++)
                {
                    string lCls_PropertyName = lPropertyInfoArray[nrowIndex].Name;
                    Type lCls_Property = lPropertyInfoArray[nrowIndex].PropertyType;
                    T instance = default(T);
                    // The second test creates an object for a value position that no earlier field
                    // reached.
                    if (!lfirst || nIndex >= lList.Count)
                    {
                        instance = (T)Activator.CreateInstance(lType);
                        lList.Add(instance);
                    }
                    else
                    {
                        instance = lList[nIndex];
                    }
                    object lTypeValue = GetTypeValue(lCls_Property, lRowData[nIndex], false);
                    lPropertyInfoArray[nrowIndex].SetValue(instance, lTypeValue, null);
                }
                nrowIndex++;
                lfirst = true;
            }
            return lList;
        }

        /// <summary>
        /// Each pFieldMark-separated field becomes one object, and its pValueMark-separated values
        /// fill properties in order, value k into property k. Example with properties A and B: "x
        /// VM y VM w FM z" gives (A=x, B=y), with w skipped, and (A=z, B default). Empty input
        /// gives a single object built from one empty value.
        /// </summary>
        private List<T> GetEnumeratorFromMVHorizontalInternal<T>(string pMVData, Byte pFieldMark, Byte pValueMark, bool ThrowExceptionOnError)
        {
            try
            {
                char lFieldMark = (char)pFieldMark;
                char lValueMark = (char)pValueMark;

                List<T> lList = new List<T>();
                Type lType = typeof(T);

                PropertyInfo[] lPropertyInfoArray = lType.GetProperties();

                string[] lRows = pMVData.Split(lFieldMark);
                int nPropertyInfoArrayLength = lPropertyInfoArray.Length;
                bool lfirst = false;
                int ncolIndex = 0;
                int nrowIndex = 0;

                foreach (string mvRowData in lRows)
                {
                    string[] lRowData = mvRowData.Split(lValueMark);
                    int lRowElementCount = lRowData.Length;
                    ncolIndex = 0;
                    for (int nindex = 0; nindex < lRowElementCount; nindex++)
                    {
                        Type lCls_Property = null;
                        // Values past the last property are skipped without creating or changing
                        // anything.
                        if (ncolIndex < lPropertyInfoArray.Count())
                        {
                            try
                            {
                                string lCls_PropertyName = lPropertyInfoArray[ncolIndex].Name;
                                lCls_Property = lPropertyInfoArray[ncolIndex].PropertyType;
                            }
                            catch (Exception ex)
                            {
                                // Logs the failure with its row and column numbers and moves on to
                                // the next value instead of aborting the conversion.
                                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Error : private List<T> GetEnumeratorFromMVHorizontalInternal<T>(string pMVData, byte pFieldMark, byte pValueMark, bool ThrowExceptionOnError)" + ex.Message + " Row#:" + nrowIndex.ToString() + " Col#:" + ncolIndex.ToString());
                                continue;
                            }
                            T instance = default(T);
                            // The first value of each field creates that field's object. Later
                            // values fetch it by nrowIndex, which matches its list position
                            // because each field appends exactly one object.
                            if (!lfirst)
                            {
                                instance = (T)Activator.CreateInstance(lType);
                                lfirst = true;
                                lList.Add(instance);
                            }
                            else
                            {
                                try
                                {
                                    instance = lList[nrowIndex];
                                }
                                catch (Exception ex)
                                {
                                    UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "Error: private List<T> GetEnumeratorFromMVHorizontalInternal<T>(string pMVData, byte pFieldMark, byte pValueMark, bool ThrowExceptionOnError instance = lList[nrowIndex];)" + ex.Message + " Row#:" + nrowIndex.ToString() + " Col#:" + ncolIndex.ToString());
                                    continue;
                                }
                            }
                            object lTypeValue = GetTypeValue(lCls_Property, lRowData[nindex], false);

                            lPropertyInfoArray[ncolIndex].SetValue(instance, lTypeValue, null);
                            ncolIndex++;
                        }
                    }
                    // Resetting lfirst makes the next field start a new object.
                    lfirst = false;
                    nrowIndex++;
                }
                return lList;
            }
            catch (Exception ex)
            {
                string eStr = "Error:private List<T> GetEnumeratorFromMVHorizontalInternal<T>(string pMVData, byte pFieldMark, byte pValueMark, bool ThrowExceptionOnError)";
                eStr = eStr + ex.Message + ex.Source + ex.StackTrace + ex.TargetSite;
                throw ex;
            }

        }

        /// <summary>
        /// Writes each object as one record, joining records with IM_CHAR and properties with
        /// pFieldMark in GetProperties order. A List&lt;string&gt; property writes its items joined
        /// by pValueMark. A List of List writes inner items joined by SVM_CHAR and entries by
        /// pValueMark, and a null list writes nothing. Other properties use Convert.ToString, so
        /// null becomes empty text. Example: (A=1, B=[p,q]) and (A=2, B=null) give "1 FM p VM q IM
        /// 2 FM". With FM_CHAR and VM_CHAR as marks, this matches the layout MV_To_POCO reads.
        /// </summary>
        private string POCO_To_MVInternal<T>(List<T> pList, byte pFieldMark, byte pValueMark, bool ThrowExceptionOnError = false)
        {
            string lELMarks = string.Empty;
            UniTrace.EnterIf(UniTrace.GetTraceCond(TraceLevel.Info), "POCO_To_MVInternal<T>(List<T> pList, byte pFieldMark, byte pValueMark, bool ThrowExceptionOnError = false)");
            // A null list throws; an empty list skips the loop and returns an empty string.
            if (pList == null)
            {
                string message = "List<T> is empty";
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), message);
                throw ADP.ArgumentNull(message);
            }

            PropertyInfo[] propertyInfo = typeof(T).GetProperties();
            // A type without public properties has no fields to write, so it throws instead of
            // emitting empty records.
            if (propertyInfo.Length == 0)
            {
                string msg = "Class  has no Fields";
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg);
                throw new U2Exception(null, U232.RETCODE.SUCCESS, msg, null);

            }
            char lFieldMark = (char)pFieldMark;
            char lValueMark = (char)pValueMark;
            char lSVMark = (char)UniTokens.SVM_CHAR;
            char lIMark = (char)UniTokens.IM_CHAR;

            System.Text.StringBuilder mvStr = new System.Text.StringBuilder();
            int nCols = propertyInfo.Length;
            int nRows = pList.Count;
            int rowCount = 0;
            foreach (T tableRow in pList)
            {
                int tableCol = 0;

                // The mark goes before every record but the first, so n records give n-1 marks and
                // no trailing one.
                if (rowCount > 0)
                {
                    mvStr.Append(lIMark);
                }

                foreach (PropertyInfo propInfo in propertyInfo)
                {
                    // The mark is written before the list checks, so list-typed properties keep
                    // their field position even when they write nothing.
                    if (tableCol > 0)
                    {
                        mvStr.Append(lFieldMark);
                    }
                    tableCol++;

                    if (propInfo.PropertyType.IsGenericType && propInfo.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        Type lgenerictype1 = propInfo.PropertyType.GetGenericArguments()[0];
                        if (lgenerictype1.IsGenericType && lgenerictype1.GetGenericTypeDefinition() == typeof(List<>))
                        {
                            List<List<string>> rowItemList = (List<List<string>>)(propInfo.GetValue(tableRow, null)) ?? new List<List<string>>();
                            {
                                int rowItemCount = 0;
                                foreach (List<string> invalue in rowItemList)
                                {
                                    int colItemCount = 0;

                                    if (rowItemCount > 0)
                                    {
                                        mvStr.Append(lValueMark);
                                    }
                                    foreach (string valueitem in invalue)
                                    {
                                        if (colItemCount > 0)
                                        {
                                            mvStr.Append(lSVMark);
                                        }
                                        mvStr.Append(valueitem);
                                        colItemCount++;
                                    }
                                    rowItemCount++;
                                }
                                // continue skips the scalar write below, which would otherwise
                                // append the list's own ToString text after its items.
                                continue;
                            }

                        }
                        else
                        {
                            List<string> rowItemList = (List<string>)(propInfo.GetValue(tableRow, null)) ?? new List<string>();
                            {
                                int rowItemCount = 0;

                                foreach (string valueitem in rowItemList)
                                {
                                    if (rowItemCount > 0)
                                    {
                                        mvStr.Append(lValueMark);
                                    }
                                    mvStr.Append(valueitem);
                                    rowItemCount++;
                                }
                            }
                            continue;
                        }
                    }
                    string colsVal = Convert.ToString(propInfo.GetValue(tableRow, null));
                    mvStr.Append(colsVal);
                }
                rowCount++;
            }
            string mvcStr = mvStr.ToString();
            UniTrace.ExitIf(UniTrace.GetTraceCond(TraceLevel.Info), "POCO_To_MVInternal<T>(List<T> pList, byte pFieldMark, byte pValueMark, bool ThrowExceptionOnError = false)");
            return mvcStr;
        }

        private static void ThrowExceptionDataTypeMismatch(string pVal, string lTypeName, bool ThrowExceptionOnError)
        {
            if (ThrowExceptionOnError == true)
            {
                string lErrorString = "Data Type Mismatch:" + "Data Type=" + lTypeName + " and Data=" + pVal;
            }
        }

        /// <summary>
        /// Picks a parser by the type's short Name, so Nullable&lt;int&gt;, whose Name is
        /// "Nullable`1", and enums fall through to the raw text. Each branch uses TryParse, and
        /// numeric and date parses follow the current culture. A failure leaves DBNull, which
        /// becomes null at the end, so callers get the parsed value, the original string, or null.
        /// Example: Int32 with "12" gives 12, with "12.5" or "" gives null; Boolean with "1" gives
        /// null.
        /// </summary>
        private object GetTypeValue(Type pT, string pVal, bool ThrowExceptionOnError)
        {
            object lReturnValue = DBNull.Value;
            string lTypeName = pT.Name;
            if (lTypeName == "Int32")
            {
                int n;
                if (!int.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }

            }
            else if (lTypeName == "Int16")
            {
                short n;
                if (!short.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }

            }
            else if (lTypeName == "Int64")
            {
                long n;
                if (!long.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }

            }
            else if (lTypeName == "DateTime")
            {
                DateTime n;
                if (!DateTime.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }
            }
            else if (lTypeName == "TimeSpan")
            {
                TimeSpan n;
                if (!TimeSpan.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }
            }
            else if (lTypeName == "Single")
            {
                float n;
                if (!float.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }

            }
            else if (lTypeName == "Double")
            {
                double n;
                if (!double.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }

            }
            else if (lTypeName == "Decimal")
            {
                decimal n;
                if (!decimal.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }

            }
            else if (lTypeName == "Char")
            {
                char n;
                if (!char.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }
            }
            else if (lTypeName == "Byte")
            {
                byte n;
                if (!byte.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }
            }
            else if (lTypeName == "long")
            {
                long n;
                if (!long.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }

            }
            else if (lTypeName == "Boolean")
            {
                bool n;
                if (!bool.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }
            }

            else if (lTypeName == "SByte")
            {
                sbyte n;
                if (!sbyte.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }

            }
            else if (lTypeName == "UInt32")
            {
                uint n;
                if (!uint.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }

            }
            else if (lTypeName == "UInt64")
            {
                ulong n;
                if (!ulong.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }

            }
            else if (lTypeName == "UInt16")
            {
                ushort n;
                if (!ushort.TryParse(pVal, out n))
                {
                    ThrowExceptionDataTypeMismatch(pVal, lTypeName, ThrowExceptionOnError);
                    lReturnValue = DBNull.Value;
                }
                else
                {
                    lReturnValue = n;
                }
            }
            else
            {
                // Any type not listed, String included, gets the text unchanged.
                lReturnValue = pVal;
            }
            // Collapses the failure marker to null so no property is ever handed DBNull.
            if (lReturnValue == DBNull.Value)
            {
                lReturnValue = null;
            }
            return lReturnValue;
        }
    }
}
