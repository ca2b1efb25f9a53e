/*
 * Presents one row as an updatable record. Reads go through the IDataRecord and typed U2 getters,
 * and writes go through typed setters. Both are served by a per-column data wrapper collection and
 * by a U2DataReader that the internal constructor receives. Most typed getters and setters index
 * m_dataWrappers directly, while string, char, byte, LOB, XML and row-id access goes through the
 * reader. Public members bracket their work with pdApiEntry/pdApiExit trace calls, mostly inside
 * try/finally so the exit is logged even when the work throws. GetParamInfoList later turns the
 * wrappers, the metadata and the base table name into insert parameters.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.ComponentModel;
using System.Data.Common;
using U2.Data.ClientTypes;
using System.Text;
using static System.Console;

namespace U2.Data.Client
{
    public sealed partial class U2UpdatableRecord :
        MarshalByRefObject,
        IU2GetTypedData,
        IU2SetTypedData,
        System.Data.IDataRecord,
        IDisposable
    {
        // IDataRecord methods

        public void Dispose()
        {
            // Disposes the reader that the constructor received. Afterwards, members that forward
            // to m_dataReader (GetString, GetOrdinal, the LOB and XML getters) act on a disposed
            // reader. If the disposal throws, there is no finally here, so the exit trace is
            // skipped.
            pdApiEntry(954);
            m_dataReader.Dispose();
            pdApiExit(954);
        }

        public int FieldCount
        {
            get
            {
                pdApiEntry(955);
                try
                {
                    // Returns the count passed to the constructor, not the reader's own field
                    // count; this value bounds GetValues, GetDB2Values and SetValues.
                    return m_fieldCount;
                }
                finally
                {
                    pdApiExit(955);
                }
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public System.Data.IDataReader GetData(int i)
        {
            pdApiEntry(974);
            try
            {
                // Always throws NotSupported; the finally still logs the exit.
                throw ADP.NotSupported();
            }
            finally
            {
                pdApiExit(974);
            }
        }

        public object this[int i]
        {
            get
            {
                // The index is traced before the lookup, so a bad index still appears in the
                // trace.
                pdApiEntry1(1003, PD_TYPE_SINT, 0, i);
                try
                {
                    // Reads the same wrapper that SetValue and the typed setters write; an
                    // out-of-range i fails in the wrapper collection's indexer.
                    return m_dataWrappers[i].GetValue();
                }
                finally
                {
                    pdApiExit(1003);
                }
            }
        }

        public object this[string inValue]
        {
            get
            {
                pdApiEntry(1004);
                try
                {
                    // Resolves the name to an ordinal through the reader, then reads that column's
                    // wrapper; unlike the int indexer, the name itself is not traced.
                    return m_dataWrappers[m_dataReader.GetOrdinal(inValue)].GetValue();
                }
                finally
                {
                    pdApiExit(1004);
                }
            }
        }

        public string GetDataTypeName(int i)
        {
            pdApiEntry(975);
            // The exit is logged before the reader is called, so a throwing GetDataTypeName still
            // leaves a matched entry/exit pair in the trace.
            pdApiExit(975);
            return m_dataReader.GetDataTypeName(i);
        }

        public Type GetFieldType(int i)
        {
            pdApiEntry(980);
            try
            {
                // Type metadata comes from the reader, not from the wrapper's DWType.
                return m_dataReader.GetFieldType(i);
            }
            finally
            {
                pdApiExit(980);
            }
        }

        public string GetName(int i)
        {
            pdApiEntry(986);
            try
            {
                return m_dataReader.GetName(i);
            }
            finally
            {
                pdApiExit(986);
            }
        }

        public int GetOrdinal(string inValue)
        {
            pdApiEntry(987);
            try
            {
                return m_dataReader.GetOrdinal(inValue);
            }
            finally
            {
                pdApiExit(987);
            }
        }

        public object GetValue(int i)
        {
            pdApiEntry(991);
            try
            {
                return m_dataWrappers[i].GetValue();
            }
            finally
            {
                pdApiExit(991);
            }
        }

        public int GetValues(object[] values)
        {
            pdApiEntry(992);
            try
            {
                // Copies min(values.Length, m_fieldCount) columns and returns that count. A
                // 10-slot array on a 4-column record gets slots 0–3 filled and returns 4; a 2-slot
                // array gets columns 0–1 and returns 2. Slots past the count are left untouched,
                // and an empty array returns 0.
                int count = Math.Min(values.Length, m_fieldCount);
                for (int i = 0; i < count; ++i)
                {
                    values[i] = m_dataWrappers[i].GetValue();
                }
                return count;
            }
            finally
            {
                pdApiExit(992);
            }
        }
        // IDataRecord methods

        // IU2GetTypedData methods
        public object GetDB2Value(int i)
        {
            pdApiEntry(1221);
            try
            {
                return m_dataWrappers[i].GetDB2Value();
            }
            finally
            {
                pdApiExit(1221);
            }
        }

        public int GetDB2Values(object[] values)
        {
            pdApiEntry(1222);
            try
            {
                // Same bounding as GetValues, but each slot receives the wrapper's GetDB2Value
                // form instead of GetValue.
                int count = Math.Min(values.Length, m_fieldCount);
                for (int i = 0; i < count; ++i)
                {
                    values[i] = m_dataWrappers[i].GetDB2Value();
                }
                return count;
            }
            finally
            {
                pdApiExit(1222);
            }
        }

        public bool IsDBNull(int i)
        {
            // IsDBNull is also called from inside the GetU2* getters, so its entry/exit pair
            // appears nested within their trace.
            pdApiEntry1(1001, PD_TYPE_SINT, 0, i);
            try
            {
                // The null state is a flag on the wrapper; SetNull sets it, and the GetU2* getters
                // read it through this method.
                return m_dataWrappers[i].DBNull;
            }
            finally
            {
                pdApiExit(1001);
            }
        }
        // IU2GetTypedData methods

        // IU2SetTypedData methods
        public void SetNull(int i)
        {
            pdApiEntry1(1033, PD_TYPE_SINT, 0, i);
            try
            {
                // Marks the column null on the wrapper only; the value stays null for IsDBNull
                // until another setter changes the wrapper.
                m_dataWrappers[i].DBNull = true;
            }
            finally
            {
                pdApiExit(1033);
            }
        }

        public bool IsSetAsDefault(int i)
        {
            pdApiEntry1(1002, PD_TYPE_SINT, 0, i);
            try
            {
                // Reports whether SetDefault was applied to this column's wrapper.
                return m_dataWrappers[i].IsSetAsDefault();
            }
            finally
            {
                pdApiExit(1002);
            }
        }

        public byte GetByte(int i)
        {
            pdApiEntry(957);
            try
            {
                // GetByte always throws InvalidCast, as do GetBoolean and GetGuid; the finally
                // still logs the exit.
                throw ADP.InvalidCast();
            }
            finally
            {
                pdApiExit(957);
            }
        }

        public Char GetChar(int i)
        {
            pdApiEntry1(959, PD_TYPE_SINT, 0, i);
            try
            {
                // Char, string, byte-range and char-range reads go to the reader rather than to
                // the column wrapper that GetValue and the numeric getters use.
                return m_dataReader.GetChar(i);
            }
            finally
            {
                pdApiExit(959);
            }
        }

        public short GetInt16(int i)
        {
            pdApiEntry1(983, PD_TYPE_SINT, 0, i);
            try
            {
                // The numeric getters return the wrapper's typed property directly, with no DWType
                // check here; any conversion or cast failure comes from the wrapper.
                return m_dataWrappers[i].Int16Value;
            }
            finally
            {
                pdApiExit(983);
            }
        }

        public int GetInt32(int i)
        {
            pdApiEntry1(984, PD_TYPE_SINT, 0, i);
            try
            {
                return m_dataWrappers[i].Int32Value;
            }
            finally
            {
                pdApiExit(984);
            }
        }

        public long GetInt64(int i)
        {
            pdApiEntry1(985, PD_TYPE_SINT, 0, i);
            try
            {
                return m_dataWrappers[i].Int64Value;
            }
            finally
            {
                pdApiExit(985);
            }
        }

        public bool GetBoolean(int i)
        {
            pdApiEntry1(956, PD_TYPE_SINT, 0, i);
            try
            {
                throw ADP.InvalidCast();
            }
            finally
            {
                pdApiExit(956);
            }
        }

        public float GetFloat(int i)
        {
            pdApiEntry1(981, PD_TYPE_SINT, 0, i);
            try
            {
                return m_dataWrappers[i].SingleValue;
            }
            finally
            {
                pdApiExit(981);
            }
        }

        public DateTime GetDate(int i)
        {
            pdApiEntry1(976, PD_TYPE_SINT, 0, i);
            try
            {
                // GetDate accepts only a column whose wrapper type is DateTime and throws
                // InvalidCast otherwise, while GetDateTime reads DateTimeValue with no type check.
                if (m_dataWrappers[i].DWType == DWTypes.DateTime)
                {
                    return m_dataWrappers[i].DateTimeValue;
                }
                else
                {
                    throw ADP.InvalidCast();
                }
            }
            finally
            {
                pdApiExit(976);
            }
        }

        public DateTime GetDateTime(int i)
        {
            pdApiEntry1(977, PD_TYPE_SINT, 0, i);
            try
            {
                return m_dataWrappers[i].DateTimeValue;
            }
            finally
            {
                pdApiExit(977);
            }
        }

        public decimal GetDecimal(int i)
        {
            pdApiEntry1(978, PD_TYPE_SINT, 0, i);
            try
            {
                U2Decimal value;

                // Reads the wrapper as a U2Decimal and unwraps it to System.Decimal through its
                // Value property.
                value = m_dataWrappers[i].U2DecimalValue;
                return value.Value;
            }
            finally
            {
                pdApiExit(978);
            }
        }

        public U2Decimal GetU2Decimal(int i)
        {
            pdApiEntry1(963, PD_TYPE_SINT, 0, i);
            try
            {
                // Typed-null rule shared by most GetU2* getters: a null column yields the type's
                // Null only when the wrapper's DWType matches the requested type. For example,
                // GetU2Decimal on a null U2Decimal column returns U2Decimal.Null, but on a null
                // Int32 column it throws InvalidCast. A non-null column returns the wrapper's
                // value.
                if (IsDBNull(i))
                {
                    if (m_dataWrappers[i].DWType == DWTypes.U2Decimal)
                    {
                        return U2Decimal.Null;
                    }
                    else
                    {
                        throw ADP.InvalidCast();
                    }
                }
                else
                {
                    return m_dataWrappers[i].U2DecimalValue;
                }
            }
            finally
            {
                pdApiExit(963);
            }
        }

        public U2DecimalFloat GetU2DecimalFloat(int i)
        {
            pdApiEntry1(1277, PD_TYPE_SINT, 0, i);
            try
            {
                // Unlike the other GetU2* getters, a null column returns U2DecimalFloat.Null
                // without checking the wrapper's DWType.
                if (IsDBNull(i))
                {
                    return U2DecimalFloat.Null;
                }
                else
                {
                    return m_dataWrappers[i].U2DecimalFloatValue;
                }
            }
            finally
            {
                pdApiExit(1277);
            }
        }

        public double GetDouble(int i)
        {
            pdApiEntry1(979, PD_TYPE_SINT, 0, i);
            try
            {
                return m_dataWrappers[i].DoubleValue;
            }
            finally
            {
                pdApiExit(979);
            }
        }

        public Guid GetGuid(int i)
        {
            pdApiEntry1(982, PD_TYPE_SINT, 0, i);
            try
            {
                throw ADP.InvalidCast();
            }
            finally
            {
                pdApiExit(982);
            }
        }

        public string GetString(int i)
        {
            pdApiEntry1(988, PD_TYPE_SINT, 0, i);
            try
            {
                return m_dataReader.GetString(i);
            }
            finally
            {
                pdApiExit(988);
            }
        }

        public U2String GetU2String(int i)
        {
            pdApiEntry1(969, PD_TYPE_SINT, 0, i);
            try
            {
                // U2String values come from the reader, not from the column wrapper.
                return m_dataReader.GetU2String(i);
            }
            finally
            {
                pdApiExit(969);
            }
        }

        public TimeSpan GetTime(int i)
        {
            pdApiEntry1(989, PD_TYPE_SINT, 0, i);
            try
            {
                // GetTime and GetTimeSpan both read the wrapper's TimeSpanValue; they differ only
                // in their traced function number.
                return m_dataWrappers[i].TimeSpanValue;
            }
            finally
            {
                pdApiExit(989);
            }
        }

        public TimeSpan GetTimeSpan(int i)
        {
            pdApiEntry1(990, PD_TYPE_SINT, 0, i);
            try
            {
                return m_dataWrappers[i].TimeSpanValue;
            }
            finally
            {
                pdApiExit(990);
            }
        }

        public long GetBytes(int i, long dataIndex, byte[] buffer, int bufferIndex, int length)
        {
            pdApiEntry1(958, PD_TYPE_SINT, 0, i);
            try
            {
                // Byte-range reads are served by the reader, with the caller's offsets, buffer and
                // length passed through unchanged.
                return m_dataReader.GetBytes(i, dataIndex, buffer, bufferIndex, length);
            }
            finally
            {
                pdApiExit(958);
            }
        }

        public U2Binary GetU2Binary(int i)
        {
            pdApiEntry(961);
            try
            {
                return (U2Binary)null;
            }
            finally
            {
                pdApiExit(961);
            }
        }

        public U2RowId GetU2RowId(int i)
        {
            pdApiEntry(1108);
            try
            {
                // Row ids come from the reader rather than from a column wrapper.
                return m_dataReader.GetU2RowId(i);
            }
            finally
            {
                pdApiExit(1108);
            }
        }

        public long GetChars(int i, long dataIndex, char[] buffer, int bufferIndex, int length)
        {
            pdApiEntry(960);
            try
            {
                // Unlike GetBytes, the column index is not traced here.
                return m_dataReader.GetChars(i, dataIndex, buffer, bufferIndex, length);
            }
            finally
            {
                pdApiExit(960);
            }
        }

        public U2Xml GetU2Xml(int i)
        {
            pdApiEntry(972);
            try
            {
                return m_dataReader.GetU2Xml(i);
            }
            finally
            {
                pdApiExit(972);
            }
        }

        public U2Date GetU2Date(int i)
        {
            pdApiEntry1(962, PD_TYPE_SINT, 0, i);
            try
            {
                if (IsDBNull(i))
                {
                    if (m_dataWrappers[i].DWType == DWTypes.DateTime)
                    {
                        return U2Date.Null;
                    }
                    else
                    {
                        throw ADP.InvalidCast();
                    }
                }
                else
                {
                    // A non-null DateTime wrapper value is wrapped in a new U2Date; the numeric
                    // GetU2* getters below build their U2 values the same way from the wrapper's
                    // typed property.
                    return new U2Date(m_dataWrappers[i].DateTimeValue);
                }
            }
            finally
            {
                pdApiExit(962);
            }
        }

        public U2Double GetU2Double(int i)
        {
            pdApiEntry1(964, PD_TYPE_SINT, 0, i);
            try
            {
                if (IsDBNull(i))
                {
                    if (m_dataWrappers[i].DWType == DWTypes.Double)
                    {
                        return U2Double.Null;
                    }
                    else
                    {
                        throw ADP.InvalidCast();
                    }
                }
                else
                {
                    return new U2Double(m_dataWrappers[i].DoubleValue);
                }
            }
            finally
            {
                pdApiExit(964);
            }
        }

        public U2Int16 GetU2Int16(int i)
        {
            pdApiEntry1(965, PD_TYPE_SINT, 0, i);
            try
            {
                if (IsDBNull(i))
                {
                    if (m_dataWrappers[i].DWType == DWTypes.Int16)
                    {
                        return U2Int16.Null;
                    }
                    else
                    {
                        throw ADP.InvalidCast();
                    }
                }
                else
                {
                    return new U2Int16(m_dataWrappers[i].Int16Value);
                }
            }
            finally
            {
                pdApiExit(965);
            }
        }

        public U2Int32 GetU2Int32(int i)
        {
            pdApiEntry1(966, PD_TYPE_SINT, 0, i);
            try
            {
                if (IsDBNull(i))
                {
                    if (m_dataWrappers[i].DWType == DWTypes.Int32)
                    {
                        return U2Int32.Null;
                    }
                    else
                    {
                        throw ADP.InvalidCast();
                    }
                }
                else
                {
                    return new U2Int32(m_dataWrappers[i].Int32Value);
                }
            }
            finally
            {
                pdApiExit(966);
            }
        }

        public U2Int64 GetU2Int64(int i)
        {
            pdApiEntry1(967, PD_TYPE_SINT, 0, i);
            try
            {
                if (IsDBNull(i))
                {
                    if (m_dataWrappers[i].DWType == DWTypes.Int64)
                    {
                        return U2Int64.Null;
                    }
                    else
                    {
                        throw ADP.InvalidCast();
                    }
                }
                else
                {
                    return new U2Int64(m_dataWrappers[i].Int64Value);
                }
            }
            finally
            {
                pdApiExit(967);
            }
        }

        public U2Real GetU2Real(int i)
        {
            pdApiEntry1(968, PD_TYPE_SINT, 0, i);
            try
            {
                if (IsDBNull(i))
                {
                    if (m_dataWrappers[i].DWType == DWTypes.Single)
                    {
                        return U2Real.Null;
                    }
                    else
                    {
                        throw ADP.InvalidCast();
                    }
                }
                else
                {
                    return new U2Real(m_dataWrappers[i].SingleValue);
                }
            }
            finally
            {
                pdApiExit(968);
            }
        }

        public U2Real370 GetU2Real370(int i)
        {
            pdApiEntry1(1100, PD_TYPE_SINT, 0, i);
            try
            {
                if (IsDBNull(i))
                {
                    if (m_dataWrappers[i].DWType == DWTypes.U2Real370)
                    {
                        return U2Real370.Null;
                    }
                    else
                    {
                        throw ADP.InvalidCast();
                    }
                }
                else
                {
                    // The Real370 and timestamp getters return the wrapper's value already in its
                    // U2 type, without wrapping it.
                    return m_dataWrappers[i].U2Real370Value;
                }
            }
            finally
            {
                pdApiExit(1100);
            }
        }

        public U2Time GetU2Time(int i)
        {
            pdApiEntry1(970, PD_TYPE_SINT, 0, i);
            try
            {
                if (IsDBNull(i))
                {
                    if (m_dataWrappers[i].DWType == DWTypes.TimeSpan)
                    {
                        return U2Time.Null;
                    }
                    else
                    {
                        throw ADP.InvalidCast();
                    }
                }
                else
                {
                    return new U2Time(m_dataWrappers[i].TimeSpanValue);
                }
            }
            finally
            {
                pdApiExit(970);
            }
        }

        public U2TimeStamp GetU2TimeStamp(int i)
        {
            pdApiEntry1(971, PD_TYPE_SINT, 0, i);
            try
            {
                if (IsDBNull(i))
                {
                    // Either timestamp variant counts as a match for returning U2TimeStamp.Null.
                    if ((m_dataWrappers[i].DWType == DWTypes.U2TimeStamp) ||
                        (m_dataWrappers[i].DWType == DWTypes.U2TimeStampExt))

                    {
                        return U2TimeStamp.Null;
                    }
                    else
                    {
                        throw ADP.InvalidCast();
                    }
                }
                else
                {
                    return m_dataWrappers[i].U2TimeStampValue;
                }
            }
            finally
            {
                pdApiExit(971);
            }
        }

        public U2Clob GetU2Clob(int i)
        {
            pdApiEntry1(1224, PD_TYPE_SINT, 0, i);
            try
            {
                // CLOB and BLOB values are fetched from the reader, not from the column wrapper.
                return m_dataReader.GetU2Clob(i);
            }
            finally
            {
                pdApiExit(1224);
            }
        }

        public U2Blob GetU2Blob(int i)
        {
            pdApiEntry1(1223, PD_TYPE_SINT, 0, i);
            try
            {
                return m_dataReader.GetU2Blob(i);
            }
            finally
            {
                pdApiExit(1223);
            }
        }
        // IU2GetTypedData methods

        public XmlReader GetXmlReader(int i)
        {
            pdApiEntry(993);
            // The XML getters call the exit trace after the reader returns, without try/finally,
            // so an exception from the reader leaves an entry with no matching exit in the trace.
            XmlReader r = m_dataReader.GetXmlReader(i);
            pdApiExit(993);
            return (r);
        }

        public XmlReader GetXmlSaxReader(int i)
        {
            pdApiEntry(994);
            XmlReader r = m_dataReader.GetXmlSaxReader(i);
            pdApiExit(994);
            return (r);
        }

        public XmlSchemaSet GetXmlSchemaSet(int column)
        {
            pdApiEntry1(998, PD_TYPE_SINT, 0, column);
            XmlSchemaSet r = m_dataReader.GetXmlSchemaSet(column);
            pdApiExit(998);
            return (r);
        }

        public XmlSchemaSet GetXmlSchemaSet(long xsrObjectId)
        {
            // The long id is traced as a string value rather than as a signed integer.
            pdApiEntry1(999, PD_TYPE_STRING, 0, xsrObjectId.ToString());
            XmlSchemaSet r = m_dataReader.GetXmlSchemaSet(xsrObjectId);
            pdApiExit(999);
            return (r);
        }

        public XmlSchemaSet GetXmlSchemaSet(U2XsrObjectId xsrObjectId)
        {
            pdApiEntry1(1000, PD_TYPE_STRING, 0, xsrObjectId.Value.ToString());
            XmlSchemaSet r = m_dataReader.GetXmlSchemaSet(xsrObjectId);
            pdApiExit(1000);
            return (r);
        }

        public U2XsrObjectId GetU2XsrObjectId(int column)
        {
            pdApiEntry1(973, PD_TYPE_SINT, 0, column);
            U2XsrObjectId id = m_dataReader.GetU2XsrObjectId(column);
            pdApiExit(973);
            return (id);
        }

        // IU2SetTypedData methods
        public void SetValue(int i, object inValue)
        {
            pdApiEntry1(1037, PD_TYPE_SINT, 0, i);
            try
            {
                // Delegates to the wrapper's SetValue; any conversion or rejection of inValue
                // happens there.
                m_dataWrappers[i].SetValue(inValue);
            }
            finally
            {
                pdApiExit(1037);
            }
        }

        public void SetValues(object[] values)
        {
            pdApiEntry(1038);
            try
            {
                // Writes at most min(values.Length, m_fieldCount) columns and skips null elements,
                // leaving those columns unchanged. For example, {5, null, "x"} on a 3-column
                // record sets columns 0 and 2 only. A null element does not mark a column null;
                // SetNull does that.
                int count = Math.Min(values.Length, m_fieldCount);
                for (int i = 0; i < count; ++i)
                {
                    if (values[i] != null)
                    {
                        m_dataWrappers[i].SetValue(values[i]);
                    }
                }
            }
            finally
            {
                pdApiExit(1038);
            }
        }

        public void SetDefault(int i)
        {
            pdApiEntry1(1026, PD_TYPE_SINT, 0, i);
            try
            {
                // Applies the default flag on the wrapper; IsSetAsDefault reports it back.
                m_dataWrappers[i].SetDefault();
            }
            finally
            {
                pdApiExit(1026);
            }
        }

        public void SetByte(int i, Byte inValue)
        {
            pdApiEntry(1006);
            try
            {
                // SetByte, SetBoolean and SetGuid always throw InvalidCast, matching their
                // getters.
                throw ADP.InvalidCast();
            }
            finally
            {
                pdApiExit(1006);
            }
        }

        public void SetChar(int i, Char inValue)
        {
            pdApiEntry(1008);
            try
            {
                // Each typed setter calls the wrapper's ...Checked method for its type, which
                // decides whether the value fits the column; unlike most setters, SetChar does not
                // trace the index.
                m_dataWrappers[i].SetCharValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1008);
            }
        }

        public void SetInt16(int i, short inValue)
        {
            pdApiEntry1(1030, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetInt16ValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1030);
            }
        }

        public void SetInt32(int i, int inValue)
        {
            pdApiEntry1(1031, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetInt32ValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1031);
            }
        }

        public void SetInt64(int i, long inValue)
        {
            pdApiEntry1(1032, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetInt64ValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1032);
            }
        }

        public void SetBoolean(int i, bool inValue)
        {
            pdApiEntry1(1005, PD_TYPE_SINT, 0, i);
            try
            {
                throw ADP.InvalidCast();
            }
            finally
            {
                pdApiExit(1005);
            }
        }

        public void SetFloat(int i, float inValue)
        {
            pdApiEntry1(1028, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetSingleValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1028);
            }
        }

        public void SetDate(int i, DateTime inValue)
        {
            pdApiEntry1(1023, PD_TYPE_SINT, 0, i);
            try
            {
                // Like GetDate, SetDate rejects any column whose wrapper type is not DateTime
                // before writing anything; SetDateTime writes without that check.
                if (m_dataWrappers[i].DWType == DWTypes.DateTime)
                {
                    m_dataWrappers[i].SetDateTimeValueChecked(inValue);
                }
                else
                {
                    throw ADP.InvalidCast();
                }
            }
            finally
            {
                pdApiExit(1023);
            }
        }

        public void SetDateTime(int i, DateTime inValue)
        {
            pdApiEntry1(1024, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetDateTimeValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1024);
            }
        }

        public void SetDecimal(int i, decimal inValue)
        {
            pdApiEntry1(1025, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetDecimalValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1025);
            }
        }

        public void SetDouble(int i, double inValue)
        {
            pdApiEntry1(1027, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetDoubleValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1027);
            }
        }

        public void SetGuid(int i, Guid inValue)
        {
            pdApiEntry1(1029, PD_TYPE_SINT, 0, i);
            try
            {
                throw ADP.InvalidCast();
            }
            finally
            {
                pdApiExit(1029);
            }
        }

        public void SetString(int i, string inValue)
        {
            pdApiEntry1(1034, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetStringValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1034);
            }
        }

        public void SetU2String(int i, U2String inValue)
        {
            pdApiEntry1(1018, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2StringValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1018);
            }
        }

        public void SetTime(int i, TimeSpan inValue)
        {
            pdApiEntry1(1035, PD_TYPE_SINT, 0, i);
            try
            {
                // SetTime and SetTimeSpan both go through SetTimeSpanValueChecked.
                m_dataWrappers[i].SetTimeSpanValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1035);
            }
        }

        public void SetTimeSpan(int i, TimeSpan inValue)
        {
            pdApiEntry1(1036, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetTimeSpanValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1036);
            }
        }

        public void SetBytes(int i, Byte[] buffer)
        {
            pdApiEntry1(1007, PD_TYPE_SINT, 0, i);
            try
            {
                // Byte and char arrays are handed to the wrapper whole; there is no offset or
                // length as in GetBytes and GetChars.
                m_dataWrappers[i].SetBytesValueChecked(buffer);
            }
            finally
            {
                pdApiExit(1007);
            }
        }

        public void SetU2Binary(int i, U2Binary inValue)
        {
            pdApiEntry1(1010, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2BinaryValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1010);
            }
        }

        public void SetChars(int i, Char[] buffer)
        {
            pdApiEntry1(1009, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetCharsValueChecked(buffer);
            }
            finally
            {
                pdApiExit(1009);
            }
        }

        public void SetU2Date(int i, U2Date inValue)
        {
            pdApiEntry1(1011, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2DateValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1011);
            }
        }

        public void SetU2Decimal(int i, U2Decimal inValue)
        {
            pdApiEntry1(1012, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2DecimalValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1012);
            }
        }

        public void SetU2DecimalFloat(int i, U2DecimalFloat inValue)
        {
            pdApiEntry1(1278, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2DecimalFloatValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1278);
            }
        }

        public void SetU2Xml(int i, U2Xml inValue)
        {
            pdApiEntry(1021);
            try
            {
                // XML is written through the reader's SetU2Xml, not through a column wrapper as in
                // the other setters.
                m_dataReader.SetU2Xml(i, inValue);
            }
            finally
            {
                pdApiExit(1021);
            }
        }

        public void SetU2Double(int i, U2Double inValue)
        {
            pdApiEntry1(1013, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2DoubleValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1013);
            }
        }

        public void SetU2Int16(int i, U2Int16 inValue)
        {
            pdApiEntry1(1014, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2Int16ValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1014);
            }
        }

        public void SetU2Int32(int i, U2Int32 inValue)
        {
            pdApiEntry1(1015, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2Int32ValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1015);
            }
        }

        public void SetU2Int64(int i, U2Int64 inValue)
        {
            pdApiEntry1(1016, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2Int64ValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1016);
            }
        }

        public void SetU2Real(int i, U2Real inValue)
        {
            pdApiEntry1(1017, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2RealValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1017);
            }
        }

        public void SetU2Real370(int i, U2Real370 inValue)
        {
            pdApiEntry1(1101, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2Real370ValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1101);
            }
        }

        public void SetU2Time(int i, U2Time inValue)
        {
            pdApiEntry1(1019, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2TimeValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1019);
            }
        }

        public void SetU2TimeStamp(int i, U2TimeStamp inValue)
        {
            pdApiEntry1(1020, PD_TYPE_SINT, 0, i);
            try
            {
                m_dataWrappers[i].SetU2TimeStampValueChecked(inValue);
            }
            finally
            {
                pdApiExit(1020);
            }
        }
        // IU2SetTypedData methods

        // internal/private methods and fields

        internal U2UpdatableRecord(
            U2ResultSet creator,
            U2DataReader dataReader,
            int fieldCount)
        {
            // Traced as an internal member (NMP_FNC_ID), not through the API ids that the public
            // members use.
            pdFncEntry(953);
            try
            {
                m_creator = creator;
                m_dataReader = dataReader;
                // The descriptor, wrappers and metadata are read from the reader's properties
                // rather than built here; all later column access in this class goes through them.
                m_outputDD = dataReader.sqlddDefColInfo;
                m_dataWrappers = dataReader.DataWrappers;
                // Turns off key-info schema queries on the reader passed in, which changes the
                // reader itself, not only this record.
                dataReader.QuerySchemaForKeyInfo = false;
                m_metaData = dataReader.MetaData;
                // fieldCount comes from the caller rather than from the reader and bounds every
                // array copy in this class.
                m_fieldCount = fieldCount;
                // Only the quoted base table name for ordinal 0 is kept; GetParamInfoList builds
                // its insert against this single table.
                m_quotedBaseTableName = dataReader.GetQuotedQualifiedBaseTableName(0);
            }
            finally
            {
                // Logged in finally, so this probe fires even when a step above throws; in that
                // case the traced name may still be null.
                pdFncData1(953, 50, PD_TYPE_STRING, 0, m_quotedBaseTableName);
                pdFncExit(953);
            }
        }

        internal bool IsChildOf(U2ResultSet resultSet)
        {
            // Compares by reference identity, so a different result set object never counts as the
            // creator, even if it holds equal data.
            return object.ReferenceEquals(resultSet, m_creator);
        }

        internal void GetParamInfoList(
            out int numParams,
            out U2ParamInfo[] rgParamInfo,
            out StringBuilder outCmdTxt)
        {
            // Builds insert parameters from the column wrappers, the reader's metadata and the
            // quoted table name, all of which the constructor sets. The wrapper collection
            // produces all three outputs; this method only forwards them.
            m_dataWrappers.GetParamInfoList(ParamsForOp.Insert, m_metaData, m_quotedBaseTableName, out numParams, out rgParamInfo, out outCmdTxt);
        }

        /// <summary>
        /// The result set that created this record, compared by IsChildOf.
        /// </summary>
        private U2ResultSet m_creator;
        /// <summary>
        /// The reader supplying the wrappers and metadata; it serves the reader-based getters and
        /// is disposed by Dispose.
        /// </summary>
        private U2DataReader m_dataReader;
        /// <summary>
        /// The quoted name of the table behind ordinal 0, used as the insert target.
        /// </summary>
        private string m_quotedBaseTableName;
        private int m_fieldCount;
        /// <summary>
        /// Per-column value holders indexed by ordinal; most getters and setters read and write
        /// through this collection.
        /// </summary>
        private U2DataWrapperCollection m_dataWrappers;
        private U2DataDescriptor m_outputDD;
        /// <summary>
        /// Column metadata taken from the reader and passed to GetParamInfoList.
        /// </summary>
        private MetaData[] m_metaData;
    }
}
