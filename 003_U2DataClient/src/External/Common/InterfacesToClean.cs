/*
 * Declares a public interface for reading column values as typed U2 and DB2 objects by column
 * index. It also holds internal enums numbering fetch directions, fetch types and value kinds.
 */
using System;
using U2.Data.Client;
using U2.Data.Client.U2Abstract;
using U2.Data.Client.Common;
using U2.Data.ClientTypes;

namespace U2.Data.Client
{
    /// <summary>
    /// Each getter takes a column index and returns that column as the named U2 type. GetDB2Values
    /// fills the caller's array and returns an int.
    /// </summary>
    public interface IU2GetTypedData
    {
        U2Binary GetU2Binary(Int32 i);
        U2Blob GetU2Blob(Int32 i);
        U2Clob GetU2Clob(Int32 i);
        U2Date GetU2Date(Int32 i);
        U2Decimal GetU2Decimal(Int32 i);
        U2DecimalFloat GetU2DecimalFloat(Int32 i);
        U2Double GetU2Double(Int32 i);
        U2Int16 GetU2Int16(Int32 i);
        U2Int32 GetU2Int32(Int32 i);
        U2Int64 GetU2Int64(Int32 i);
        U2Real GetU2Real(Int32 i);
        U2Real370 GetU2Real370(Int32 i);
        U2RowId GetU2RowId(Int32 i);
        U2String GetU2String(Int32 i);
        U2Time GetU2Time(Int32 i);
        U2TimeStamp GetU2TimeStamp(Int32 i);
        U2Xml GetU2Xml(Int32 i);
        U2XsrObjectId GetU2XsrObjectId(int column);
        int GetDB2Values(object[] values);
        object GetDB2Value(Int32 i);
    }

    internal enum FetchDirection
    {
        First = 0,
        Last = 1,
        Next = 2,
        Previous = 3,
        Relative = 4,
        Absolute = 5,
    }

    /// <summary>
    /// Shares names with FetchDirection but not all numbers. First is 0 there and 2 here, Relative
    /// is 4 there and 6 here, and only Absolute is 5 in both. Converting between the two enums
    /// therefore needs an explicit mapping, not a cast.
    /// </summary>
    internal enum FetchType
    {
        First = 2,
        Last = 3,
        Absolute = 5,
        Relative = 6
    }

    /// <summary>
    /// Numbers value kinds from Invalid at 0 to RowId at 19 with no gaps, grouped by the comments
    /// above each block.
    /// </summary>
    internal enum DWTypes
    {
        // nothing at the moment
        Invalid = 0,

        // int types
        Int16 = 1,
        Int32 = 2,
        Int64 = 3,

        // floating types
        Single = 4,
        Double = 5,

        // date/time types
        DateTime = 6,
        TimeSpan = 7,

        // string type
        String = 8,

        // byte[] type
        Bytes = 9,

        // XmlBytes
        XmlBytes = 10,

        // I/O Streams
        CharacterStream = 11,
        BinaryStream = 12,
        XmlStream = 13,

        // decimal type
        U2Decimal = 14,
        U2DecimalFloat = 15,
        U2TimeStamp = 16,
        U2TimeStampExt = 17,

        //Real370
        U2Real370 = 18,

        //Row ID type
        RowId = 19
    }
}
