/*
 * Holds one parameter of a U2 subroutine for metadata queries: its name, position, data type, size
 * and direction, plus flags describing the routine it belongs to. The constructors only record the
 * owning account, schema object and subroutine. Every other value is filled in through the
 * properties.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2SubroutineParams
    {
        private string m_ArgName;
        private string m_SubroutineName;
        private int m_Ordinal;
        private int m_Total;

        /// <summary>
        /// Only m_Account is exposed, through Account. The schema object and subroutine stored by
        /// the constructors are separate from the string properties SchemaName, Schema and
        /// SubroutineName.
        /// </summary>
        private U2Account m_Account;
        private U2Schema m_Schema;
        private U2Subroutine m_U2Subroutine;

        public string Database { get; set; }
        public string SchemaName { get; set; }
        public string StoredProcedure { get; set; }

        public string ReturnDataType { get; set; }
        public bool IsAggregate { get; set; }
        public bool IsBuiltIn { get; set; }
        public bool IsNiladicFunction { get; set; }
        public bool IsComposable { set; get; }
        public string Name { get; set; }
        public string DataType { get; set; }
        public string Mode { get; set; }
        public string Schema { set; get; }
        public int MaxLength { get; set; }
        /// <summary>
        /// IsOutput is a string, not a bool, so callers compare text rather than test a flag.
        /// </summary>
        public string IsOutput { get; set; }
        public int Length { get; set; }
        /// <summary>
        /// Precision is a byte (0 to 255), while Scale is an int.
        /// </summary>
        public byte Precision { get; set; }

        public int Scale { get; set; }
        public U2SubroutineParams() { }
        public U2SubroutineParams(U2Account pU2Account)
        {
            m_Account = pU2Account;
        }
        public U2SubroutineParams(U2Account pU2Account, U2Schema pSchema)
        {
            m_Account = pU2Account;
            m_Schema = pSchema;
        }
        public U2SubroutineParams(U2Account pU2Account, U2Schema pSchema, U2Subroutine pU2Subroutine)
        {
            m_Account = pU2Account;
            m_Schema = pSchema;
            m_U2Subroutine = pU2Subroutine;
        }
        public U2Account Account
        {
            get { return m_Account; }
            set { m_Account = value; }
        }

        public string ArgumentName
        {
            get { return m_ArgName; }
            set { m_ArgName = value; }
        }
        public string SubroutineName
        {
            get { return m_SubroutineName; }
            set { m_SubroutineName = value; }
        }
        public int Ordinal
        {
            get { return m_Ordinal; }
            set { m_Ordinal = value; }
        }

        /// <summary>
        /// Total and Ordinal are set independently; nothing here checks that Ordinal stays within
        /// Total.
        /// </summary>
        public int Total
        {
            get { return m_Total; }
            set { m_Total = value; }
        }

    }
}
