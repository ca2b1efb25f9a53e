/*
 * Holds a multivalued record in two forms, a delimited byte buffer and a three-level tree of
 * fields, values and subvalues, and keeps them in step lazily. Constructors load raw bytes, a
 * string converted through a character encoding, or a DataSet flattened into marked text.
 * ConstructDynArray splits the bytes into ArrayLists when an operation first needs the tree, and
 * ToByteArray joins the tree back with field, value and subvalue marks when the bytes are stale.
 * Two flags record which form is current, and CheckArrayState(true) must run before the tree
 * changes so that the bytes and the cached DataSet are rebuilt later. Positions are 1-based; 0 and
 * negative numbers select special cases, and without a connection ISO-8859-1 and the byte marks
 * 254, 253 and 252 apply.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;
using U2.Data.Client.Ucinet;
using U2.Data.Client;

namespace U2.Data.ClientTypes
{
    public sealed class U2UniDynArray
    {
		#region Member variables
        /// <summary>
        /// Cache for ToDataSet, returned unchanged while m_IsDataSetCreated is true;
        /// CheckArrayState(true) clears that flag on every edit.
        /// </summary>
        private DataSet m_ds;
        /// <summary>
        /// Serialized record bytes, valid only while m_IsByteArrayActive is true. ToByteArray
        /// returns this array itself, not a copy.
        /// </summary>
        private byte[] m_Value;
        /// <summary>
        /// Tree form: an ArrayList of fields, each an ArrayList of values, each an ArrayList of
        /// byte[] subvalues. It is valid only while m_IsArrayActive is true and is rebuilt from
        /// m_Value by ConstructDynArray.
        /// </summary>
        private ArrayList m_DynArray;
        /// <summary>
        /// The mark bytes start at fixed defaults and InitMarks replaces them with the connection's
        /// marks. Parsing and serializing read the connection's marks directly, or the literals
        /// 254, 253 and 252, so changing these fields affects only the *AsString properties and the
        /// DataSet constructors that use them.
        /// </summary>
        private byte m_ItemMark = 255;
        private byte m_FieldMark = 254;
        private byte m_ValueMark = 253;
        private byte m_SubValueMark = 252;
        private byte m_TextMark = 251;
        private byte m_SqlNul = 128;
        /// <summary>
        /// True when m_DynArray matches the record. Both flags can be true at once; an edit leaves
        /// only this one set.
        /// </summary>
        private bool m_IsArrayActive;
        /// <summary>
        /// True when m_Value matches the tree. CheckArrayState(true) clears it, and so does Delete.
        /// </summary>
        private bool m_IsByteArrayActive;
        private bool m_IsDataSetCreated;
        /// <summary>
        /// Source of marks and encoding for parsing, serializing and decoding. It is null for
        /// objects built without a session, including every result of Extract, and those objects
        /// fall back to the literal marks and m_encoding.
        /// </summary>
        private UciConnection m_UciConnectionWrapper;
        /// <summary>
        /// Single-byte default used for string conversion whenever no connection wrapper is
        /// present; InitMarks replaces it from the wrapper.
        /// </summary>
        private System.Text.Encoding m_encoding = System.Text.Encoding.GetEncoding("ISO-8859-1");

		#endregion Member variables

		#region Properties
		public byte SqlNull
        {
            get { return m_SqlNul; }
            set { m_SqlNul = value; }
        }

        public byte ItemMark
        {
            get { return m_ItemMark; }
            set { m_ItemMark = value; }
        }

        public byte FieldMark
        {
            get { return m_FieldMark; }
            set { m_FieldMark = value; }
        }

        public byte ValueMark
        {
            get { return m_ValueMark; }
            set { m_ValueMark = value; }
        }

        public byte SubValueMark
        {
            get { return m_SubValueMark; }
            set { m_SubValueMark = value; }
        }

        public byte TextMark
        {
            get { return m_TextMark; }
            set { m_TextMark = value; }
        }

		/// <summary>
		/// Decodes the one mark byte through m_encoding into a UTF-16 string, giving the mark as
		/// text for building or splitting strings. The other *AsString properties follow the same
		/// pattern for their marks.
		/// </summary>
		public String TextMarkAsString
        {
            get
            {
                byte[] strBytes = System.Text.Encoding.Convert(m_encoding, System.Text.Encoding.Unicode, new byte[] { this.m_TextMark });
                return System.Text.Encoding.Unicode.GetString(strBytes);
            }
        }

		public String SubValueMarkAsString
        {
            get
            {
                byte[] strBytes = Encoding.Convert(m_encoding, System.Text.Encoding.Unicode, new byte[] { this.m_SubValueMark });
                return Encoding.Unicode.GetString(strBytes);
            }

        }

		public String ValueMarkAsString
        {
            get
            {
                byte[] strBytes = Encoding.Convert(m_encoding, System.Text.Encoding.Unicode, new byte[] { this.m_ValueMark });
                return Encoding.Unicode.GetString(strBytes);
            }

        }

		/// <summary>
		/// The DataSet constructors append this after each item from the first table.
		/// </summary>
		public string FieldMarkAsString
        {
            get
            {
                byte[] strBytes = Encoding.Convert(m_encoding, System.Text.Encoding.Unicode, new byte[]{this.m_FieldMark});
                return Encoding.Unicode.GetString(strBytes);
            }

        }

		public String ItemMarkAsString
        {
            get
            {
                byte[] strBytes = Encoding.Convert(m_encoding, Encoding.Unicode, new byte[] { this.m_ItemMark });
                return Encoding.Unicode.GetString(strBytes);
            }

        }

		public String SqlNullAsString
        {
            get
            {
                byte[] strBytes = System.Text.Encoding.Convert(m_encoding, System.Text.Encoding.Unicode, new byte[]{this.m_SqlNul});
                return System.Text.Encoding.Unicode.GetString(strBytes);
            }

        }
       
		#endregion Properties

		#region Public methods / constructors

		/// <summary>
		/// Copies marks and encoding from the session's wrapper. The null-conditional on
		/// _dbcWrapper lets a session without one fall through to the early return, which keeps the
		/// defaults from the field initializers. When a wrapper is found it stays in
		/// m_UciConnectionWrapper, and that switches parsing, serializing and decoding to the
		/// wrapper's values.
		/// </summary>
		private void InitMarks(U2Connection aSession)
        {
            if (aSession != null)
                m_UciConnectionWrapper = aSession._dbcWrapper?._mUciConnectionWrapper;

            if (aSession == null || m_UciConnectionWrapper == null)
                return;

            TextMark = m_UciConnectionWrapper.TextMark;
            ItemMark = m_UciConnectionWrapper.ItemMark;
            FieldMark = m_UciConnectionWrapper.FieldMark;
            ValueMark = m_UciConnectionWrapper.ValueMark;
            SubValueMark = m_UciConnectionWrapper.SubValueMark;
            SqlNull = m_UciConnectionWrapper.SqlNul;
            // The encoding is taken from uci_encoding here, while string conversion elsewhere
            // reads UciEncoding from the wrapper.
            m_encoding = m_UciConnectionWrapper.uci_encoding;

            return;
        }
        /// <summary>
        /// Empty record bound to a session. InitDefaultValues stores the encoding of an empty
        /// string, so the byte form is current and empty.
        /// </summary>
        public U2UniDynArray(U2Connection aSession)
        {
            InitMarks(aSession);
            InitDefaultValues(aSession, string.Empty);
        }

        /// <summary>
        /// Takes bytes that are already encoded and marked; nothing is converted. The data is
        /// copied into a new buffer, so later writes to pData do not reach this object.
        /// </summary>
        public U2UniDynArray(U2Connection aSession, byte[] pData)
        {
            // Reads _dbcWrapper without a null check, unlike InitMarks, so a session passed here
            // must carry one.
            if (aSession != null)
                m_UciConnectionWrapper = aSession._dbcWrapper._mUciConnectionWrapper;

            InitMarks(aSession);
            int dataLength = pData.Length;
            int copystart = 0;
            byte[] newarray = null;
            if (m_Value == null)
            {
                newarray = new byte[dataLength + copystart];
            }
            else
            {
                copystart = m_Value.Length;
                newarray = new byte[dataLength + copystart];
            }
            System.Array.Copy(pData, 0, newarray, copystart, dataLength);
            m_Value = newarray;
            // Only the byte form is valid now; CheckArrayState builds the tree on first use.
            m_IsArrayActive = false;
            m_IsByteArrayActive = true;
        }

        public U2UniDynArray(U2Connection aSession, String pString)
        {
            InitMarks(aSession);
            InitDefaultValues(aSession, pString);
        }

        /// <summary>
        /// Flattens up to three tables into marked text. The first row of table 0 gives
        /// field-separated items, every item of table 1 is value-separated, and every item of table
        /// 2 is subvalue-separated; later tables are ignored. Table 0 needs at least one row,
        /// because Rows[0] is read directly. Example with table 0 row (A, B) and table 1 rows (x),
        /// (y): this builds A FM B FM x VM y VM, and the trailing mark is then cut.
        /// </summary>
        public U2UniDynArray(U2Connection aSession, System.Data.DataSet pds)
        {
            StringBuilder strUniDynArray = new StringBuilder();

            // With no DataSet the constructor returns before InitMarks, so m_Value stays null and
            // the tree is built empty on first use.
            if (pds == null)
                return;

            InitMarks(aSession);
            int R1 = 0;
            foreach (DataTable dt in pds.Tables)
            {
                switch (R1)
                {
                    case 0:
                        foreach (object val in dt.Rows[0].ItemArray)
                        {
                            // StringBuilder.Append(object) adds each item through its ToString.
                            strUniDynArray.Append(val);
                            strUniDynArray.Append(this.FieldMarkAsString);
                        }
                        break;
                    case 1:
                        foreach (DataRow row in dt.Rows)
                            foreach (object item in row.ItemArray)
                            {
                                strUniDynArray.Append(item);
                                strUniDynArray.Append(this.ValueMarkAsString);
                            }
                        break;
                    case 2:
                        foreach (DataRow row in dt.Rows)
                            foreach (object item in row.ItemArray)
                            {
                                strUniDynArray.Append(item);
                                strUniDynArray.Append(this.SubValueMarkAsString);
                            }
                        break;
                }
                R1++;
            }
            if (strUniDynArray.Length > 0)
                strUniDynArray.Length--; // the mark after the last item ends nothing
            // The flattened text is encoded and stored as the byte form, so the first tree access
            // parses the appended marks as structure.
            InitDefaultValues(aSession, strUniDynArray.ToString());
        }

        /// <summary>
        /// Same flattening as the session overload, but the *AsString marks come from the field
        /// defaults and the text is encoded with m_encoding.
        /// </summary>
        public U2UniDynArray(DataSet pds)
        {
            StringBuilder strUniDynArray = new StringBuilder();

            if (pds == null)
                return;

            int R1 = 0;
            foreach (DataTable dt in pds.Tables)
            {
                switch (R1)
                {
                    case 0:
                        foreach (object val in dt.Rows[0].ItemArray)
                        {
                            strUniDynArray.Append(val);
                            strUniDynArray.Append(this.FieldMarkAsString);
                        }
                        break;
                    case 1:
                        foreach (DataRow row in dt.Rows)
                            foreach (object item in row.ItemArray)
                            {
                                strUniDynArray.Append(item);
                                strUniDynArray.Append(this.ValueMarkAsString);
                            }
                        break;
                    case 2:
                        foreach (DataRow row in dt.Rows)
                            foreach (object item in row.ItemArray)
                            {
                                strUniDynArray.Append(item);
                                strUniDynArray.Append(this.SubValueMarkAsString);
                            }
                        break;
                }
                R1++;
            }
            if (strUniDynArray.Length > 0)
                strUniDynArray.Length--; // the mark after the last item ends nothing
            InitDefaultValues(null, strUniDynArray.ToString());
        }

        public U2UniDynArray()
        {
            InitDefaultValues(null, string.Empty);
        }

        /// <summary>
        /// Wraps raw bytes with no connection, so parsing uses the literal marks and decoding uses
        /// m_encoding. Extract builds its results through this constructor.
        /// </summary>
        public U2UniDynArray(byte[] pData)
        {

            m_UciConnectionWrapper = null;
            int dataLength = pData.Length;
            int copystart = 0;
            byte[] newarray = null;
            if (m_Value == null)
            {
                newarray = new byte[dataLength + copystart];
            }
            else
            {
                copystart = m_Value.Length;
                newarray = new byte[dataLength + copystart];
            }
            System.Array.Copy(pData, 0, newarray, copystart, dataLength);
            m_Value = newarray;
            m_IsArrayActive = false;
            m_IsByteArrayActive = true;
        }

        /// <summary>
        /// Encodes pString with m_encoding and keeps no connection. The implicit conversion from
        /// string uses this constructor.
        /// </summary>
        public U2UniDynArray(String pString)
        {
            InitDefaultValues(null, pString);
        }
        /// <summary>
        /// The GetCount overloads count marks, not elements. For A FM B FM C, GetCount() is 2.
        /// </summary>
        public int GetCount()
        {
            return this.GetCount(0, 0, 0);
        }
        public int GetCount(int aField)
        {
            return this.GetCount(aField, 0, 0);
        }

        public int GetCount(int aField, int aValue)
        {
            return this.GetCount(aField, aValue, 0);
        }

        /// <summary>
        /// Out-of-range positions give 0 through CountMarks' except_val.
        /// </summary>
        public int GetCount(int aField, int aValue, int aSubValue)
        {

            return this.CountMarks(aField, aValue, aSubValue, 0);
        }

        /// <summary>
        /// Counts elements instead of marks: CountMarks with -1 for out-of-range positions, plus 1.
        /// For A FM B VM C, GetDcount() is 1 + 1 = 2, GetDcount(2) is 2, and GetDcount(3) is -1 + 1
        /// = 0. A field holding one empty subvalue also gives 0.
        /// </summary>
        public int GetDcount(int aField, int aValue, int aSubValue)
        {
            // An empty record has no elements at all, rather than one empty element.
            if (this.ToByteArray().Length == 0) {
                return 0;
            }
            return this.CountMarks(aField, aValue, aSubValue, -1) + 1;
        }

        public int GetDcount(int aField, int aValue)
        {
            return this.GetDcount(aField, aValue, 0);
        }

        public int GetDcount(int aField)
        {
            return this.GetDcount(aField, 0, 0);
        }

        public int GetDcount()
        {
            return this.GetDcount(0, 0, 0);
        }

        /// <summary>
        /// Removes a field, a value or a subvalue; the first zero among aValue and aSubValue
        /// chooses the level. Later siblings shift down one position, and positions out of range
        /// are ignored. CheckArrayState(true) runs first, so even an ignored call marks the bytes
        /// and the cached DataSet stale, and the next ToByteArray reserializes the unchanged tree.
        /// </summary>
        public void Delete(int aField, int aValue, int aSubValue)
        {
            this.CheckArrayState(true);
            // Field 0 and negative fields do nothing.
            if (aField <= 0 || aField > this.m_DynArray.Count) {
                return;
            }
            if (aValue == 0)
            {
                // Delete field

                m_DynArray.RemoveAt(aField - 1);
                m_IsByteArrayActive = false;
                return;
            }
            ArrayList fieldList = (ArrayList)this.m_DynArray[aField - 1];
            // A value position of 0 was handled above, so only a negative or too large value
            // returns here.
            if (aValue < 0 || aValue > fieldList.Count) {
                return;
            }
            if (aSubValue == 0)
            {
                // Delete value
                fieldList.RemoveAt(aValue - 1);
                m_IsByteArrayActive = false;
                return;
            }
            ArrayList valueList = (ArrayList)fieldList[aValue - 1];
            if (aSubValue < 0 || aSubValue > valueList.Count) {
                return;
            }
            // Delete subvalue
            m_IsByteArrayActive = false;
            valueList.RemoveAt(aSubValue - 1);
        }

        public void Delete(int aField, int aValue)
        {
            this.Delete(aField, aValue, 0);
        }

        public void Delete(int aField)
        {
            this.Delete(aField, 0, 0);
        }
        
        /// <summary>
        /// Returns a new object holding a copy of the addressed part, serialized with its inner
        /// marks. For A FM B VM C SVM D, Extract(2) gives B VM C SVM D, Extract(2,2) gives C SVM D,
        /// and Extract(2,2,2) gives D. Positions past the end or below range give an empty object
        /// instead of an error.
        /// </summary>
        public U2UniDynArray Extract(int aField, int aValue, int aSubValue)
        {
            // -1 returns this same instance, not a copy, so changes made to the result change the
            // source.
            if (aField == -1)
            {
                return this;
            }
            // This only reads, so the tree is built if needed and the bytes stay marked current.
            CheckArrayState(false);
            if (aField > m_DynArray.Count || aField < -1)
            {
                return new U2UniDynArray(string.Empty);
            }
            // Field 0 on its own addresses nothing. With a value or subvalue it is read as field
            // 1, so Extract(0,1) equals Extract(1,1).
            if (aField == 0)
            {
                if (aValue == 0 && aSubValue == 0)
                {
                    return new U2UniDynArray(string.Empty);
                }
                aField = 1;
            }
            ArrayList fieldList = (ArrayList)this.m_DynArray[aField - 1];
            List<byte> bytes = new List<byte>();
            // For a whole field, values are joined with the value mark and their subvalues with
            // the subvalue mark, with no mark after the last element.
            if (aValue == 0 && aSubValue == 0)
            {
                // Extract field including value/subvalue marks

                int valueCount = fieldList.Count;
                for (int i = 0; i < valueCount; i++)
                {
                    ArrayList subValues = (ArrayList)fieldList[i];
                    int subValueCount = subValues.Count;
                    for (int j = 0; j < subValueCount; j++)
                    {
                        byte[] subValue = (byte[])subValues[j];
                        bytes.AddRange(subValue);
                        if (j != subValueCount - 1)
                        {
                            if (m_UciConnectionWrapper != null)
                            {
                                bytes.Add(m_UciConnectionWrapper.SubValueMark);
                            }
                            else             // Hardcode  
                            {
                                bytes.Add(252);
                            }
                        }
                    }
                    if (i != valueCount - 1)
                    {
                        if (m_UciConnectionWrapper != null)
                        {
                            bytes.Add(m_UciConnectionWrapper.ValueMark);
                        }
                        else             // Hardcode
                        {
                            bytes.Add(253);
                        }
                    }
                }
                byte[] fieldBytes = new byte[bytes.Count];
                ((System.Collections.Generic.ICollection<byte>)bytes).CopyTo(fieldBytes, 0);
                return new U2UniDynArray(fieldBytes);
            }
            // A subvalue requested with value 0 is read from value 1, so Extract(2,0,2) equals
            // Extract(2,1,2).
            if (aValue == 0)
            {
                aValue = 1;
            }
            if (aValue > fieldList.Count || aValue < 0)
            {
                return new U2UniDynArray(string.Empty);
            }
            ArrayList valueList = (ArrayList)fieldList[aValue - 1];
            if (aSubValue == 0)
            {
                int subCount = valueList.Count;
                for (int k = 0; k < subCount; k++)
                {
                    byte[] subBytes = (byte[])valueList[k];
                    bytes.AddRange(subBytes);
                    if (k != subCount - 1)
                    {
                        if (m_UciConnectionWrapper != null)
                        {
                            bytes.Add(m_UciConnectionWrapper.SubValueMark);
                        }
                        else             // Hardcode
                        {
                            bytes.Add(252);
                        }
                    }
                }
                byte[] valueBytes = new byte[bytes.Count];
                ((System.Collections.Generic.ICollection<byte>)bytes).CopyTo(valueBytes, 0);
                return new U2UniDynArray(valueBytes);
            }
            // A negative subvalue, or one past the end, gives an empty result.
            if (aSubValue > valueList.Count || aSubValue < 0)
            {
                return new U2UniDynArray(string.Empty);
            }
            // The byte constructor copies the stored bytes, so edits to the result leave this
            // record unchanged.
            return new U2UniDynArray((byte[])valueList[aSubValue - 1]);
        }

        public U2UniDynArray Extract(int aField, int aValue)
        {
            return this.Extract(aField, aValue, 0);
        }

        public U2UniDynArray Extract(int aField)
        {
            return this.Extract(aField, 0, 0);
        }

        /// <summary>
        /// Inserts a new element before the addressed one and shifts later siblings; positions past
        /// the end are first padded with empty elements. Negative positions append: aField &lt; 0
        /// appends a field, aValue &lt; 0 a value within the field, and aSubValue &lt; 0 a
        /// subvalue. An empty insertString changes nothing, not even the staleness flags. If the
        /// encoded string contains field, value or subvalue mark bytes, the tree is rebuilt so
        /// those marks become real structure.
        /// </summary>
        public void Insert(int aField, int aValue, int aSubValue, String insertString)
        {

            if (insertString.Length == 0)
            {
                return;
            }
            this.CheckArrayState(true);
            // A negative field ignores the value and subvalue positions and makes the string the
            // last field.
            if (aField < 0)
            {
                ArrayList fieldList = new ArrayList();
                ArrayList valueList = new ArrayList();
                this.m_DynArray.Add(fieldList);
                fieldList.Add(valueList);
                valueList.Add(this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString));
                if (this.HasMarkCharacters(this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString)))
                {
                    this.RegenerateDynArray();
                }
            }
            else if (aField == 0)
            {
                // Field 0 puts the string in a new first field, whatever aValue and aSubValue are.
                ArrayList fieldList = new ArrayList();
                ArrayList valueList = new ArrayList();
                this.m_DynArray.Insert(0, fieldList);
                fieldList.Insert(0, valueList);
                var arr = this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString);

                valueList.Add(arr);
                if (this.HasMarkCharacters(this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString)))
                {
                    this.RegenerateDynArray();
                }
            }
            else
            {
                // Empty fields fill positions up to aField - 1. For a record holding only A,
                // Insert(3, X) adds one empty field and then inserts X as field 3, giving A FM FM
                // X.
                if (aField > this.m_DynArray.Count)
                {
                    for (int i = this.m_DynArray.Count; i < aField - 1; i++)
                    {
                        ArrayList fieldList = new ArrayList();
                        ArrayList valueList = new ArrayList();
                        this.m_DynArray.Add(fieldList);
                        fieldList.Add(valueList);
                        valueList.Add(this.UniCodeStringToByteArray(m_UciConnectionWrapper, string.Empty));
                    }
                    // When a value or subvalue is addressed, one more field with no values is
                    // appended so that index aField - 1 exists for the code below.
                    if (aValue != 0 || aSubValue != 0)
                    {
                        ArrayList fieldList = new ArrayList();
                        this.m_DynArray.Add(fieldList);
                    }
                }


                // A whole-field insert puts the new field at aField - 1 and pushes the old one to
                // aField + 1.
                if (aValue == 0 && aSubValue == 0)
                {
                    ArrayList fieldList = new ArrayList();
                    ArrayList valueList = new ArrayList();
                    this.m_DynArray.Insert(aField - 1, fieldList);
                    fieldList.Insert(0, valueList);
                    valueList.Add(this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString));
                    if (this.HasMarkCharacters(this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString)))
                    {
                        this.RegenerateDynArray();
                    }
                }
                else
                {
                    // Value 0 combined with a subvalue addresses value 1.
                    if (aValue == 0)
                    {
                        aValue = 1;
                    }
                    ArrayList fieldList = (ArrayList)this.m_DynArray[aField - 1];
                    // A negative aValue appends after the last value.
                    if (aValue < 0)
                    {
                        aValue = fieldList.Count + 1;
                    }
                    // The same padding happens at the value level. For a record holding only A,
                    // Insert(2, 2, X) adds an empty field, then one empty value, then inserts X as
                    // value 2, giving A FM VM X.
                    if (aValue > fieldList.Count)
                    {
                        for (int j = fieldList.Count; j < aValue - 1; j++)
                        {
                            ArrayList valueList = new ArrayList();
                            fieldList.Add(valueList);
                            valueList.Add(this.UniCodeStringToByteArray(m_UciConnectionWrapper, string.Empty));
                        }
                        if (aSubValue != 0)
                        {
                            ArrayList valueList = new ArrayList();
                            fieldList.Add(valueList);
                        }
                    }
                    if (aSubValue == 0)
                    {
                        ArrayList valueList = new ArrayList();
                        // The new value goes before the current value at aValue, which moves to
                        // aValue + 1.
                        fieldList.Insert(aValue - 1, valueList);
                        valueList.Add(this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString));
                        if (this.HasMarkCharacters(this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString)))
                        {
                            this.RegenerateDynArray();
                        }
                    }
                    else
                    {
                        ArrayList valueList = (ArrayList)fieldList[aValue - 1];
                        // A value that holds only one subvalue, as long as an encoded empty
                        // string, is overwritten instead of gaining a second subvalue, so
                        // appending to an empty value leaves no leading empty subvalue. Otherwise
                        // the string is added after the last subvalue.
                        if (aSubValue < 0)
                        {
                            byte[] emptyBytes = this.UniCodeStringToByteArray(m_UciConnectionWrapper, string.Empty);
                            byte[] firstSubValue = null;
                            if (valueList.Count > 0)
                            {
                                firstSubValue = (byte[])valueList[0];
                            }
                            if (firstSubValue != null && valueList.Count == 1 && emptyBytes.Length == firstSubValue.Length)
                            {
                                valueList[0] = this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString);
                            }
                            else
                            {
                                valueList.Add(this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString));
                            }
                        }
                        else
                        {
                            // Empty subvalues fill positions up to aSubValue - 1 so that the
                            // insert index is in range.
                            if (aSubValue > valueList.Count)
                            {
                                for (int k = valueList.Count; k < aSubValue - 1; k++)
                                {
                                    valueList.Add(this.UniCodeStringToByteArray(m_UciConnectionWrapper, string.Empty));
                                }
                            }
                            byte[] emptyBytes = this.UniCodeStringToByteArray(m_UciConnectionWrapper, string.Empty);
                            byte[] firstSubValue = null;
                            if (valueList.Count > 0)
                            {
                                firstSubValue = (byte[])valueList[0];
                            }
                            // Same overwrite rule for a lone empty subvalue as in the append
                            // branch; otherwise the string goes before the current subvalue at
                            // aSubValue.
                            if (firstSubValue != null && valueList.Count == 1 && emptyBytes.Length == firstSubValue.Length)
                            {
                                valueList[0] = this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString);
                            }
                            else
                            {
                                valueList.Insert(aSubValue - 1, this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString));
                            }
                        }
                        // The rebuild reparses the serialized tree. A string holding a value mark
                        // becomes two values instead of one subvalue containing the mark byte.
                        if (this.HasMarkCharacters(this.UniCodeStringToByteArray(m_UciConnectionWrapper, insertString)))
                        {
                            this.RegenerateDynArray();
                        }
                    }
                }
            }
        }

        public void Insert(int aField, int aValue, string aString)
        {
            this.Insert(aField, aValue, 0, aString);
        }

        public void Insert(int aField, string aString)
        {
            this.Insert(aField, 0, 0, aString);
        }

        /// <summary>
        /// Length in UTF-16 characters of the extracted part after decoding, with its inner mark
        /// characters included. For A FM BC VM D, GetLength(2) is 4: B, C, the value mark and D.
        /// </summary>
        public int GetLength(int aField, int aValue, int aSubValue)
        {
            // Negative fields give 0 here, so -1 never reaches Extract's whole-record case.
            if (aField < 0)
            {
                return 0;
            }
            this.CheckArrayState(false);
            return this.Extract(aField, aValue, aSubValue).ToString().Length;
        }

        public int GetLength(int aField, int aValue)
        {
            return this.GetLength(aField, aValue, 0);
        }

        public int GetLength(int aField)
        {
            return this.GetLength(aField, 0, 0);
        }

        /// <summary>
        /// Writes each byte of m_Value to the console with its index. It reads the field directly
        /// instead of through ToByteArray, so after an edit it prints the bytes from before that
        /// edit until something reserializes.
        /// </summary>
        public void PrintByteArray()
        {
            int index = 0;
            byte[] value = this.m_Value;
            for (int i = 0; i < value.Length; i++)
            {
                byte b = value[i];
                Console.WriteLine("byte[{0}] = {1}", index, b);
                index++;
            }
        }

        /// <summary>
        /// Runs Extract and then Delete at the same position and returns the removed part. Extract
        /// copies the part into a new object before Delete changes the tree, so the result keeps
        /// the content. Field -1 is the exception: Extract returns this object and Delete does
        /// nothing.
        /// </summary>
        public U2UniDynArray Remove(int aField, int aValue, int aSubValue)
        {
            this.CheckArrayState(true);
            U2UniDynArray result = this.Extract(aField, aValue, aSubValue);
            this.Delete(aField, aValue, aSubValue);
            return result;
        }

        public U2UniDynArray Remove(int aField, int aValue)
        {
            return this.Remove(aField, aValue, 0);
        }

        public U2UniDynArray Remove(int aField)
        {
            return this.Remove(aField, 0, 0);
        }

        /// <summary>
        /// Overwrites the addressed element in place, padding with empty fields, values and
        /// subvalues until the position exists. Any negative position goes to Insert, which
        /// appends. Field 0 goes to Insert at field 1, which shifts the old first field down
        /// instead of overwriting it. For a record holding only A, Replace(2, 3, X) creates field 2
        /// with one empty value, adds two more empty values, and sets value 3 to X, giving A FM VM
        /// VM X.
        /// </summary>
        public void Replace(int aField, int aValue, int aSubValue, string replaceString)
        {
            if (aField < 0 || aValue < 0 || aSubValue < 0)
            {
                this.Insert(aField, aValue, aSubValue, replaceString);
                return;
            }
            if (aField == 0)
            {
                this.Insert(1, aValue, aSubValue, replaceString);
                return;
            }
            this.CheckArrayState(true);
            if (aField > this.m_DynArray.Count)
            {
                for (int i = this.m_DynArray.Count; i < aField; i++)
                {
                    ArrayList newField = new ArrayList();
                    ArrayList newValue = new ArrayList();
                    this.m_DynArray.Add(newField);
                    newField.Add(newValue);
                    newValue.Add(this.UniCodeStringToByteArray(m_UciConnectionWrapper, string.Empty));
                }
            }
            ArrayList fieldList = (ArrayList)this.m_DynArray[aField - 1];
            // Value 0 replaces the whole field and drops all its values and subvalues.
            if (aValue == 0)
            {
                ArrayList newField = new ArrayList();
                ArrayList newValue = new ArrayList();
                this.m_DynArray[aField - 1] = newField;
                newField.Add(newValue);
                newValue.Add(this.UniCodeStringToByteArray(m_UciConnectionWrapper, replaceString));
                if (this.HasMarkCharacters(this.UniCodeStringToByteArray(m_UciConnectionWrapper, replaceString)))
                {
                    this.RegenerateDynArray();
                }
            }
            else
            {
                if (aValue > fieldList.Count)
                {
                    for (int j = fieldList.Count; j < aValue; j++)
                    {
                        ArrayList newValue = new ArrayList();
                        fieldList.Add(newValue);
                        newValue.Add(this.UniCodeStringToByteArray(m_UciConnectionWrapper, string.Empty));
                    }
                }
                ArrayList valueList = (ArrayList)fieldList[aValue - 1];
                if (aSubValue > valueList.Count)
                {
                    for (int k = valueList.Count; k < aSubValue; k++)
                    {
                        valueList.Add(this.UniCodeStringToByteArray(m_UciConnectionWrapper, string.Empty));
                    }
                }
                // Subvalue 0 replaces the whole value with a single subvalue.
                if (aSubValue == 0)
                {
                    valueList = new ArrayList();
                    fieldList[aValue - 1] = valueList;
                    valueList.Add(this.UniCodeStringToByteArray(m_UciConnectionWrapper, replaceString));
                }
                else
                {
                    valueList[aSubValue - 1] = this.UniCodeStringToByteArray(m_UciConnectionWrapper, replaceString);
                }
                if (this.HasMarkCharacters(this.UniCodeStringToByteArray(m_UciConnectionWrapper, replaceString)))
                {
                    this.RegenerateDynArray();
                }
            }
        }

        public void Replace(int aField, int aValue, string aString)
        {
            this.Replace(aField, aValue, 0, aString);
        }

        public void Replace(int aField, string aString)
        {
            this.Replace(aField, 0, 0, aString);
        }

        public string Value
        {
            get { return this.ToString(); }
        }

        /// <summary>
        /// Splits the decoded text on pDelim and keeps empty entries, so A,B,,C split on a comma
        /// gives four strings with the third empty. It returns null, not an empty array, when the
        /// text is empty.
        /// </summary>
        public string[] ToArrayString(char pDelim)
        {
            string[] result = null;
            string text = this.ToString();
            if (text.Length > 0)
            {
                result = text.Split(pDelim, StringSplitOptions.None);
            }
            return result;
        }

        /// <summary>
        /// ToByteArray reserializes a stale tree first; the bytes are then decoded with the
        /// connection's encoding, or with m_encoding when there is none.
        /// </summary>
        public override string ToString()
        {
            byte[] pByteArray = this.ToByteArray();
            return this.ByteArrayToUniCodeString(pByteArray);
        }
        /// <summary>
        /// Reserializes and reparses, then hands out the internal tree itself, not a copy. The
        /// rebuild marks both forms current, so ToByteArray keeps returning its present bytes until
        /// a method of this class calls CheckArrayState(true).
        /// </summary>
        public ArrayList DB2DynArrayList
        {
            get
            {
                this.RegenerateDynArray();
                return this.m_DynArray;
            }
        }

        /// <summary>
        /// A single empty instance shared by every user of this field. The class is mutable, so an
        /// Insert or Replace on it is seen by every holder.
        /// </summary>
        static public readonly U2UniDynArray Null = new U2UniDynArray();

        /// <summary>
        /// Built with m_encoding and no connection, which means the default marks.
        /// </summary>
        public static implicit operator U2UniDynArray(String source)
        {
            return new U2UniDynArray(source);
        }

        public static explicit operator String(U2UniDynArray source)
        {
            return source.Value;
        }

        /// <summary>
        /// Places the tables from ToDataSet side by side in one table with columns C1 to Cn: FM
        /// columns first, then VM, then SVM. The row count is that of the largest table, and
        /// shorter tables repeat from their first row to fill it. With FM 1 row, VM 2 rows and SVM
        /// 4 rows, the result has 4 rows: the FM row in each, VM rows 1, 2, 1, 2 and SVM rows 1 to
        /// 4. Tables are read by index 0, 1 and 2, which matches ToDataSet's FM, VM, SVM order.
        /// </summary>
        public DataTable ToDataTableExplode()
        {
            DataTable oNewDataTable = new DataTable("Explode");
            ToDataSet();
            if (m_ds == null)
                return oNewDataTable;
            if (m_ds.Tables.Count == 0)
                return oNewDataTable;
            int iFmRowCount = 0, iVmRowCount = 0, iSvmRowCount = 0, iFmColumnCount = 0, iVmColumnCount = 0, iSvmColumnCount = 0;
            List<object[]> sourceListFM = new List<object[]>();
            List<object[]> sourceListVM = new List<object[]>();
            List<object[]> sourceListSVM = new List<object[]>();

            if (m_ds.Tables.Count >= 1)
            { 
                iFmRowCount = m_ds.Tables[0].Rows.Count;
                iFmColumnCount = m_ds.Tables[0].Columns.Count;
                for (int i = 0; i < m_ds.Tables[0].Rows.Count; i++)
                { 
                    object[] sourceRow1 = m_ds.Tables[0].Rows[i].ItemArray;
                    sourceListFM.Add(sourceRow1);
                }
            }
            if (m_ds.Tables.Count >= 2)
            { 
                iVmRowCount = m_ds.Tables[1].Rows.Count;
                iVmColumnCount = m_ds.Tables[1].Columns.Count;
                for (int i = 0; i < m_ds.Tables[1].Rows.Count; i++)
                {
                    object[] sourceRow1 = m_ds.Tables[1].Rows[i].ItemArray;
                    sourceListVM.Add(sourceRow1);
                }
            }
            if (m_ds.Tables.Count >= 3)
            {
                iSvmRowCount = m_ds.Tables[2].Rows.Count;
                iSvmColumnCount = m_ds.Tables[2].Columns.Count;
                for (int i = 0; i < m_ds.Tables[2].Rows.Count; i++)
                {
                    object[] sourceRow1 = m_ds.Tables[2].Rows[i].ItemArray;
                    sourceListSVM.Add(sourceRow1);
                }
            }

            int iModCount = Math.Max(iFmRowCount,iVmRowCount);
            iModCount = Math.Max(iModCount, iSvmRowCount);

            int iColMod = iFmColumnCount + iVmColumnCount + iSvmColumnCount;
            for(int i = 1; i < iColMod + 1; i++)
            {
                oNewDataTable.Columns.Add("C" + i.ToString());
            }

            // The FM pass creates the rows and the later passes only fill cells in them, so this
            // pass must come first. Each inner foreach finishes a full pass before the bound is
            // checked again, so a table repeats whole. This lines up with ToDataSet, whose SVM row
            // count is the VM row count times the largest subvalue count.
            for (int i = 0; i < iModCount && m_ds.Tables.Count >= 1; )
            {
                foreach (var objarr in sourceListFM)
                {
                    DataRow newRow = oNewDataTable.NewRow();
                    Object[] values = objarr;
                    for (int ix = 0; ix < values.Length; ix++)
                    {
                        newRow[ix] = values[ix];
                    }
                    oNewDataTable.Rows.Add(newRow);
                    i++;
                }
            }

            for (int i = 0; i < iModCount && m_ds.Tables.Count >= 2;)
            {
                foreach (var objarr in sourceListVM)
                {
                    DataRow currentRow = oNewDataTable.Rows[i];
                    Object[] values = objarr;
                    for (int ix = 0; ix < values.Length; ix++)
                    {
                        // VM cells start after the FM columns; SVM cells start after both the FM
                        // and VM columns.
                        currentRow[iFmColumnCount + ix] = values[ix];
                    }
                    i++;
                }
            }
            for (int i = 0; i < iModCount && m_ds.Tables.Count >= 3; )
            {
                foreach (var objarr in sourceListSVM)
                {
                    DataRow currentRow = oNewDataTable.Rows[i];
                    Object[] values = objarr;
                    for (int ix = 0; ix < values.Length; ix++)
                    {
                        currentRow[iFmColumnCount + iVmColumnCount + ix] = values[ix];
                    }
                    i++;
                }
            }
            return oNewDataTable;
        }
        /// <summary>
        /// Spreads the record over up to three tables and caches the result until the next edit.
        /// Each field becomes one column. A field with at most one value goes to Table_FM; a
        /// multi-valued field goes to Table_SVM if its first value has more than one subvalue, and
        /// to Table_VM otherwise. Table_FM gets one row of whole fields, Table_VM one row per value
        /// position up to the largest value count, and Table_SVM one row per value and subvalue
        /// pair. Cells are filled from Extract and are empty where a field has no such position.
        /// </summary>
        public DataSet ToDataSet()
        {
            if (this.m_IsDataSetCreated)
            {
                return this.m_ds;
            }
            DataSet dataSet = new DataSet();
            int fmRowCount = 0;
            int maxValueCount = 0;
            int maxSubValueCount = 0;
            List<int> fmFields = new List<int>();
            List<int> vmFields = new List<int>();
            List<int> svmFields = new List<int>();
            int fmColumnCount = 0;
            int vmColumnCount = 0;
            int svmColumnCount = 0;
            DataTable fmTable = new DataTable("Table_FM");
            DataTable vmTable = new DataTable("Table_VM");
            DataTable svmTable = new DataTable("Table_SVM");
            // Example A FM B SVM C VM D: field 1 has one value and gets ColumnFM1. Field 2 has two
            // values and its first has two subvalues, so it gets ColumnSVM1 and both maxima become
            // 2.
            int fieldCount = this.GetDcount();
            for (int i = 1; i < fieldCount + 1; i++)
            {
                // Any field sets the FM row count to 1, so an empty record produces no FM row.
                fmRowCount = 1;
                int valueCount = this.GetDcount(i);
                if (valueCount > 1)
                {
                    for (int j = 0; j < valueCount; j++)
                    {
                        if (valueCount > maxValueCount)
                        {
                            maxValueCount = valueCount;
                        }
                        int subValueCount = this.GetDcount(i, j + 1);
                        if (subValueCount > 1)
                        {
                            if (subValueCount > maxSubValueCount)
                            {
                                maxSubValueCount = subValueCount;
                            }
                            // The Contains checks let only the first value, j = 0, decide the
                            // table, but every value still raises maxSubValueCount.
                            if (!vmFields.Contains(i) && !svmFields.Contains(i) && !fmFields.Contains(i))
                            {
                                svmColumnCount++;
                                string columnName = "ColumnSVM" + svmColumnCount.ToString();
                                svmTable.Columns.Add(columnName);
                                this.GetDcount(i, valueCount, subValueCount);
                                svmFields.Add(i);
                            }
                        }
                        else if (!vmFields.Contains(i) && !svmFields.Contains(i) && !fmFields.Contains(i))
                        {
                            vmColumnCount++;
                            string columnName2 = "ColumnVM" + vmColumnCount.ToString();
                            vmTable.Columns.Add(columnName2);
                            vmFields.Add(i);
                        }
                    }
                }
                else if (!vmFields.Contains(i) && !svmFields.Contains(i) && !fmFields.Contains(i))
                {
                    fmColumnCount++;
                    string columnName3 = "ColumnFM" + fmColumnCount.ToString();
                    fmTable.Columns.Add(columnName3);
                    fmFields.Add(i);
                }
            }
            int rowIndex = 0;
            while (rowIndex < fmRowCount)
            {
                DataRow fmRow = fmTable.NewRow();
                for (int k = 0; k < fmTable.Columns.Count; k++)
                {
                    fmRow[k] = this.Extract(fmFields[k]);
                }
                fmTable.Rows.Add(fmRow);
                rowIndex++;
            }
            // Table_VM gets a row per value position even when no field landed in it, which leaves
            // rows with no columns. In the example above it has 2 such rows.
            for (int l = 0; l < maxValueCount; l++)
            {
                DataRow vmRow = vmTable.NewRow();
                for (int m = 0; m < vmTable.Columns.Count; m++)
                {
                    int field = vmFields[m];
                    int value = l + 1;
                    vmRow[m] = this.Extract(field, value);
                }
                vmTable.Rows.Add(vmRow);
            }
            // Rows run value by value and subvalue by subvalue within each value. For the example
            // the SVM rows are B, C, D, and an empty result for value 2 subvalue 2.
            for (int n = 0; n < maxValueCount; n++)
            {
                int subValueIndex = 0;
                for (int s = 0; s < maxSubValueCount; s++)
                {
                    DataRow svmRow = svmTable.NewRow();
                    int columnIndex = 0;
                    for (int c = 0; c < svmTable.Columns.Count; c++)
                    {
                        int field2 = svmFields[columnIndex];
                        int value2 = n + 1;
                        int subValue = subValueIndex + 1;
                        svmRow[c] = this.Extract(field2, value2, subValue);
                        columnIndex++;
                    }
                    subValueIndex++;
                    svmTable.Rows.Add(svmRow);
                }
            }
            // A table is added only when it has rows. Table_SVM has rows only when some field is
            // multi-valued, and that also gives Table_VM rows, so the FM, VM, SVM order holds by
            // index.
            if (fmTable.Rows.Count > 0)
            {
                dataSet.Tables.Add(fmTable);
            }
            if (vmTable.Rows.Count > 0)
            {
                dataSet.Tables.Add(vmTable);
            }
            if (svmTable.Rows.Count > 0)
            {
                dataSet.Tables.Add(svmTable);
            }
            // The cache flag stays true until CheckArrayState(true) runs on an edit.
            this.m_IsDataSetCreated = true;
            this.m_ds = dataSet;
            return dataSet;
        }

        /// <summary>
        /// Builds one row with one column per field, named Column0 onward, each cell filled from
        /// Extract of that whole field. An empty record gives one row and no columns.
        /// </summary>
        public DataTable ToDataTableMarks()
        {
            DataTable dataTable = new DataTable("TableMarks");
            int dcount = this.GetDcount();
            DataRow dataRow = dataTable.NewRow();
            for (int i = 0; i < dcount; i++)
            {
                dataTable.Columns.Add("Column" + i.ToString());
                dataRow[i] = this.Extract(i + 1);
            }
            dataTable.Rows.Add(dataRow);
            return dataTable;
        }

        /// <summary>
        /// True when the decoded text is empty, for example for a fresh object or after every field
        /// has been deleted.
        /// </summary>
        public bool IsNull()
        {
            return string.IsNullOrEmpty(this.Value);
        }

		#endregion Public methods / constructors

		#region Private methods

		/// <summary>
		/// Returns the byte form and rebuilds it from the tree when an edit has made it stale.
		/// Marks go only between siblings, never after the last one, so the tree [[[A]], [[B], [C,
		/// D]]] gives A FM B VM C SVM D, and an empty tree gives an empty array. The returned array
		/// is m_Value itself, so a caller that writes into it changes this object.
		/// </summary>
		public byte[] ToByteArray()
        {
            if (m_IsByteArrayActive)
            {
                return this.m_Value;
            }

            System.Collections.ArrayList newarray1;
            List<byte> newarray = new List<byte>();
            // Makes sure the tree exists; for an object whose m_Value was never set, this gives an
            // empty tree.
            this.CheckArrayState(false);

            int arrayDimension = this.m_DynArray.Count;

            for (int R1 = 0; R1 < arrayDimension; R1++)
            {
                newarray1 = (ArrayList)this.m_DynArray[R1];
                int DimentionDimension1 = newarray1.Count;
                for (int R2 = 0; R2 < DimentionDimension1; R2++)
                {
                    ArrayList newArray2 = (ArrayList)newarray1[R2];
                    int d2 = newArray2.Count;
                    for (int R3 = 0; R3 < d2; R3++)
                    {
                        byte[] row = (byte[])newArray2[R3];
                        newarray.AddRange(row);
                        if (R3 != d2 - 1)
                        {
                            if (m_UciConnectionWrapper != null)
                            {
                                newarray.Add(m_UciConnectionWrapper.SubValueMark);
                            }
                            else             // Hardcode
                            {
                                newarray.Add(252);
                            }
                        }
                    }
                    if (R2 != DimentionDimension1 - 1)
                    {
                        if (m_UciConnectionWrapper != null)
                        {
                            newarray.Add(m_UciConnectionWrapper.ValueMark);
                        }
                        else             // Hardcode
                        {
                            newarray.Add(253);
                        }
                    }
                }
                if (R1 < arrayDimension - 1)
                {
                    if (m_UciConnectionWrapper != null)
                    {
                        newarray.Add(m_UciConnectionWrapper.FieldMark);
                    }
                    else             // Hardcode
                    {
                        newarray.Add(254);
                    }
                }
            }
            byte[] byteArray = new byte[newarray.Count];
            newarray.CopyTo(byteArray);
            // Storing the result and setting the flag lets later calls return it without
            // reserializing.
            m_Value = byteArray;
            m_IsByteArrayActive = true;
            return byteArray;
        }

        /// <summary>
        /// Encodes pString with the session's encoding, or with m_encoding when there is no
        /// session, and stores it as the byte form. Only constructors call this, while m_Value is
        /// still null, so the stored bytes are the encoded string alone.
        /// </summary>
        private void InitDefaultValues(U2Connection aSession, string pString)
        {
            // There is no null check on _dbcWrapper, so a session passed here must have one.
            if (aSession != null)
                m_UciConnectionWrapper = aSession._dbcWrapper._mUciConnectionWrapper;

            byte[] pData = this.UniCodeStringToByteArray(aSession, pString);
            int dataLength = pData.Length;
            int copystart = 0;
            byte[] newarray = null;
            if (this.m_Value == null)
            {
                newarray = new byte[dataLength + copystart];
            }
            else
            {
                copystart = this.m_Value.Length;
                newarray = new byte[dataLength + copystart];
            }
            Array.Copy(pData, 0, newarray, copystart, dataLength);
            this.m_Value = newarray;
            this.m_IsArrayActive = false;
            this.m_IsByteArrayActive = true;
        }

        /// <summary>
        /// Encodes to UTF-16 and converts to the connection's encoding, or to m_encoding without a
        /// connection; Insert and Replace use this overload with m_UciConnectionWrapper. A null
        /// string or encoding raises ArgumentNullException, which is rethrown as a U2Exception
        /// carrying one error entry and RETCODE.ERROR.
        /// </summary>
        private byte[] UniCodeStringToByteArray(UciConnection aSession, string pStringVal)
        {
            try
            {
                Encoding uniCode = System.Text.Encoding.Unicode;
                byte[] uniCodeBytes = uniCode.GetBytes(pStringVal);
                byte[] converted = null;
                if (aSession != null)
                {
                    converted = System.Text.Encoding.Convert(uniCode, aSession.UciEncoding, uniCodeBytes);
                }
                else
                {
                    converted = System.Text.Encoding.Convert(uniCode, m_encoding, uniCodeBytes);
                }
                return converted;
            }
            catch (System.ArgumentNullException e)
            {
                U2ErrorCollection Errors = new U2ErrorCollection();
                U2Error ne = new U2Error(e.Message, "nmpDB2UniDynArray_UniCodeStringToByteArray", -1);
                Errors.Add(ne);
                throw new U2Exception(Errors, U232.RETCODE.ERROR);

            }
        }
        /// <summary>
        /// Reverses the string conversion: decodes stored bytes into a .NET string through the
        /// connection's encoding, or through m_encoding.
        /// </summary>
        private string ByteArrayToUniCodeString(byte[] ByteArray)
        {
            byte[] referenceToValueMark = null;
            if (m_UciConnectionWrapper != null)
            {
                referenceToValueMark = System.Text.Encoding.Convert(m_UciConnectionWrapper.UciEncoding, System.Text.Encoding.Unicode, ByteArray, 0, ByteArray.Length);
            }
            else
            {
                referenceToValueMark = System.Text.Encoding.Convert(m_encoding, System.Text.Encoding.Unicode, ByteArray, 0, ByteArray.Length);
            }
            return System.Text.Encoding.Unicode.GetString(referenceToValueMark);
        }
        /// <summary>
        /// Same as the overload above, but reaches the encoding through the session's wrapper;
        /// InitDefaultValues uses this one.
        /// </summary>
        private byte[] UniCodeStringToByteArray(U2Connection aSession, string pStringVal)
        {
            try
            {
                Encoding uniCode = System.Text.Encoding.Unicode;
                byte[] uniCodeBytes = uniCode.GetBytes(pStringVal);
                byte[] converted = null;
                if (aSession != null)
                {
                    converted = System.Text.Encoding.Convert(uniCode, aSession._dbcWrapper._mUciConnectionWrapper.UciEncoding, uniCodeBytes);
                }
                else
                {
                    converted = System.Text.Encoding.Convert(uniCode, m_encoding, uniCodeBytes);
                }
                return converted;
            }
            catch (System.ArgumentNullException e)
            {
                U2ErrorCollection Errors = new U2ErrorCollection();
                U2Error ne = new U2Error(e.Message, "nmpDB2UniDynArray_UniCodeStringToByteArray", -1);
                Errors.Add(ne);
                throw new U2Exception(Errors, U232.RETCODE.ERROR);

            }
        }

        /// <summary>
        /// Round-trips the tree through bytes so that mark bytes inside element data are split into
        /// real fields, values and subvalues. It calls ToByteArray while the bytes are still marked
        /// stale, so the serialization includes the edit just made; afterwards both forms agree.
        /// </summary>
        private void RegenerateDynArray()
        {
            m_Value = this.ToByteArray();
            this.ConstructDynArray(m_Value);
            this.m_IsArrayActive = true;
            this.m_IsByteArrayActive = true;
        }
        /// <summary>
        /// Makes m_DynArray current before a read or an edit. Callers that will change the tree
        /// pass true, which marks the bytes and the cached DataSet stale; without that, ToByteArray
        /// and ToDataSet would keep returning the content from before the edit.
        /// </summary>
        private void CheckArrayState(bool changeStringState)
        {
            if (!this.m_IsArrayActive)
            {
                this.ConstructDynArray(this.m_Value);
                this.m_IsArrayActive = true;
            }
            if (changeStringState)
            {
                this.m_IsByteArrayActive = false;
                this.m_IsDataSetCreated = false;
            }
        }
        /// <summary>
        /// Looks only for field, value and subvalue mark bytes; item or text marks in the data do
        /// not trigger a rebuild.
        /// </summary>
        private bool HasMarkCharacters(byte[] pByteArray)
        {
            if (m_UciConnectionWrapper != null)
            {
                if (Array.IndexOf(pByteArray, m_UciConnectionWrapper.FieldMark) != -1)
                {
                    return true;
                }
                if (Array.IndexOf(pByteArray, m_UciConnectionWrapper.ValueMark) != -1)
                {
                    return true;
                }
                if (Array.IndexOf(pByteArray, m_UciConnectionWrapper.SubValueMark) != -1)
                {
                    return true;
                }
            }
            else
            {
                if (Array.IndexOf(pByteArray, (byte)254) != -1)
                {
                    return true;
                }
                if (Array.IndexOf(pByteArray, (byte)253) != -1)
                {
                    return true;
                }
                if (Array.IndexOf(pByteArray, (byte)252) != -1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Splits the bytes three times: on field marks, then each field on value marks, then each
        /// value on subvalue marks, copying each segment into its own byte[]. Every mark ends one
        /// element and starts the next, so consecutive or trailing marks produce empty elements: A
        /// FM gives the fields A and empty, and A FM B VM C gives [[[A]], [[B], [C]]]. Null or
        /// empty input gives an empty tree, which ToByteArray turns back into an empty array.
        /// </summary>
        private void ConstructDynArray(byte[] itemArray)
        {
            int fieldStart = 0;
            int fieldEnd = 0;
            int valueStart = 0;
            int valueEnd = 0;
            int subValueEnd = 0;
            int length;
            this.m_DynArray = new ArrayList();
            if (itemArray != null && itemArray.Length != 0)
            {
                while (fieldStart != -1)
                {
                    ArrayList fieldList = new ArrayList();
                    this.m_DynArray.Add(fieldList);
                    if (m_UciConnectionWrapper != null)
                    {
                        fieldEnd = Array.IndexOf(itemArray, m_UciConnectionWrapper.FieldMark, fieldStart);
                    }
                    else
                    {
                        fieldEnd = Array.IndexOf(itemArray, (byte)254, fieldStart);
                    }
                    byte[] fieldBytes;
                    if (fieldEnd != -1)
                    {
                        length = fieldEnd - fieldStart;
                        fieldBytes = new byte[length];
                        Array.Copy(itemArray, fieldStart, fieldBytes, 0, length);
                    }
                    else
                    {
                        length = itemArray.Length - fieldStart;
                        fieldBytes = new byte[length];
                        Array.Copy(itemArray, fieldStart, fieldBytes, 0, length);
                    }
                    valueStart = 0;
                    while (valueStart != -1)
                    {
                        ArrayList valueList = new ArrayList();
                        fieldList.Add(valueList);
                        if (m_UciConnectionWrapper != null)
                        {
                            valueEnd = Array.IndexOf(fieldBytes, m_UciConnectionWrapper.ValueMark, valueStart);
                        }
                        else
                        {
                            valueEnd = Array.IndexOf(fieldBytes, (byte)253, valueStart);
                        }
                        byte[] valueBytes;
                        if (valueEnd != -1)
                        {
                            length = valueEnd - valueStart;
                            valueBytes = new byte[length];
                            Array.Copy(fieldBytes, valueStart, valueBytes, 0, length);
                        }
                        else
                        {
                            length = fieldBytes.Length - valueStart;
                            valueBytes = new byte[length];
                            Array.Copy(fieldBytes, valueStart, valueBytes, 0, length);
                        }
                        int subValueStart = 0;
                        while (subValueStart != -1)
                        {
                            if (m_UciConnectionWrapper != null)
                            {
                                subValueEnd = Array.IndexOf(valueBytes, m_UciConnectionWrapper.SubValueMark, subValueStart);
                            }
                            else
                            {
                                subValueEnd = Array.IndexOf(valueBytes, (byte)252, subValueStart);
                            }
                            byte[] value;
                            if (subValueEnd != -1)
                            {
                                length = subValueEnd - subValueStart;
                                value = new byte[length];
                                Array.Copy(valueBytes, subValueStart, value, 0, length);
                            }
                            else
                            {
                                length = valueBytes.Length - subValueStart;
                                value = new byte[length];
                                Array.Copy(valueBytes, subValueStart, value, 0, length);
                            }
                            valueList.Add(value);
                            // This steps past the mark. When the mark was the last byte, the next
                            // start equals the length, IndexOf then returns -1, and a final empty
                            // subvalue is added.
                            if (subValueEnd != -1)
                            {
                                subValueEnd++;
                            }
                            subValueStart = subValueEnd;
                        }
                        if (valueEnd != -1)
                        {
                            valueEnd++;
                        }
                        valueStart = valueEnd;
                    }
                    if (fieldEnd != -1)
                    {
                        fieldEnd++;
                    }
                    fieldStart = fieldEnd;
                }
            }
        }

        /// <summary>
        /// Counts marks at the addressed level. Field 0 gives fields minus one; a value count and a
        /// subvalue count each give elements minus one; a given subvalue position gives the plain
        /// subvalue count. except_val is returned for positions out of range and for a level
        /// holding one empty subvalue only, which lets GetCount use 0 and GetDcount use -1 before
        /// adding 1.
        /// </summary>
        private int CountMarks(int aField, int aValue, int aSubValue, int except_val)
        {
            if (this.ToByteArray().Length == 0) {
                return 0;
            }
            this.CheckArrayState(false);
            int fieldCount = this.m_DynArray.Count;
            if (aField < 0 || aField > fieldCount) {
                return except_val;
            }
            // Field 0 returns fieldCount - 1, whatever aValue and aSubValue are.
            if (aField == 0) {
                return fieldCount - 1;
            }
            ArrayList fieldList = (ArrayList)this.m_DynArray[aField - 1];
            int valueCount = fieldList.Count;
            if (aValue < 0 || aValue > valueCount) {
                return except_val;
            }
            if (aValue == 0)
            {
                // A field that is just one empty subvalue counts as having no values, so GetDcount
                // gives 0 for it rather than 1.
                if (valueCount == 1 && ((ArrayList)fieldList[0]).Count == 1 && ((byte[])((ArrayList)fieldList[0])[0]).Length == 0)
                {
                    return except_val;
                }
                return valueCount - 1;
            }
            else
            {
                ArrayList valueList = (ArrayList)fieldList[aValue - 1];
                int subValueCount = valueList.Count;
                if (aSubValue < 0 || aSubValue > subValueCount) {
                    return except_val;
                }
                if (aSubValue == 0)
                {
                    if (subValueCount == 1 && ((byte[])valueList[0]).Length == 0)
                    {
                        return except_val;
                    }
                    return subValueCount - 1;
                }
                else
                {
                    // With a subvalue position the count itself is returned, so GetDcount(f, v, s)
                    // is the number of subvalues plus 1. For a value B SVM C this gives 3.
                    return subValueCount;
                }
            }
        }

		#endregion Private methods
    }
}
