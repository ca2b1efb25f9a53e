/*
 * Models one file in an account: its name, paths, description, schema and type, with its attribute
 * list fetched from the server on demand. The constructors tie a file to an account and to a
 * parent schema, either passed in or built from the account. Reading U2Attributes takes the server
 * type from the parent schema's account, picks UVAttribute or UDAttribute to match, and queries
 * through the static U2MetaDataRoot.ActiveSession.
 */
using System;
using System.Collections.Generic;
using U2.Data.Client.UO;

namespace U2.Data.Client.U2Metadata
{
    /// <summary>
    /// Has only four string auto-properties and nothing that reaches a session, so reflection over
    /// it, as in U2MapUtil, reads plain values.
    /// </summary>
    class U2FileForReflection
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string FilePath { get; set; }

        public string DictPath { get; set; }
        public U2FileForReflection()
        {
        }
    }

    class U2File
    {
        private string m_Name;
        private string m_Database;
        private string m_FilePath;
        private string m_DictPath;
        private string m_Description;
        private string m_SchemaName;
        private string m_Remarks = string.Empty;
        /// <summary>
        /// Type starts as "FILE" and Remarks as empty, while the other strings start null.
        /// </summary>
        private string m_Type = "FILE";
        private U2Account m_Account;
        private U2Schema m_ParentSchema;
        private List<U2Attribute> m_U2Attribute_Collection = new List<U2Attribute>();

        /// <summary>
        /// Leaves the parent schema null, so Schema must be set before U2Attributes is read.
        /// </summary>
        public U2File()
        {
        }

        public U2File(U2Account pU2Account)
        {
            m_ParentSchema = new U2Schema(pU2Account);
            m_SchemaName = string.Empty;
            m_Account = pU2Account;
        }

        public U2File(U2Account pU2Account, string pU2Schema)
        {
            // SchemaName comes from the string argument, while the U2Schema is built only from the
            // account, so SchemaName and Schema.SchemaName can differ.
            m_ParentSchema = new U2Schema(pU2Account);
            m_SchemaName = pU2Schema;
            m_Account = pU2Account;
        }

        public U2File(U2Account pU2Account, U2Schema pU2Schema)
        {
            m_ParentSchema = pU2Schema;
            // SchemaName copies the schema's name once; a later rename of the schema does not
            // change it.
            m_SchemaName = m_ParentSchema.SchemaName;
            m_Account = pU2Account;
        }

        public U2File(U2Account pU2Account, U2Schema pU2Schema, string pFileName)
        {
            m_ParentSchema = pU2Schema;
            m_SchemaName = m_ParentSchema.SchemaName;
            m_Account = pU2Account;
            m_Name = pFileName;
        }

        public List<U2Attribute> U2Attributes
        {
            get
            {
                // The server type comes from the parent schema's account, not from the Account
                // property.
                U2Account hAccount = m_ParentSchema.Account;
                if (hAccount.ServerType == "uvcs")
                {
                    UVAttribute newUVAttribute = new UVAttribute();
                    UniSession usess = U2MetaDataRoot.ActiveSession;
                    // Each read runs a fresh query and replaces the stored list, so reading twice
                    // queries twice.
                    m_U2Attribute_Collection = newUVAttribute.GetAttributes(usess, hAccount, m_ParentSchema, this);

                }
                else if (hAccount.ServerType == "udcs")
                {
                    UDAttribute newUDAttribute = new UDAttribute();
                    UniSession usess = U2MetaDataRoot.ActiveSession;
                    m_U2Attribute_Collection = newUDAttribute.GetAttributes(usess, hAccount, m_ParentSchema, this);
                }
                // For any other server type, this returns the list last stored, which starts
                // empty.
                return m_U2Attribute_Collection;
            }
            set
            {
                m_U2Attribute_Collection = value;
            }
        }

        public U2Account Account
        {
            get { return m_Account; }
            set { m_Account = value; }
        }

        public U2Schema Schema
        {
            get { return m_ParentSchema; }
            set { m_ParentSchema = value; }
        }

        public string Database
        {
            get { return m_Database; }
            set { m_Database = value; }
        }

        public string SchemaName
        {
            get { return m_SchemaName; }
            set { m_SchemaName = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Type
        {
            get { return m_Type; }

            set { m_Type = value; }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public string Remarks
        {
            get { return m_Remarks; }
            set { m_Remarks = value; }
        }

        public string FilePath
        {
            get { return m_FilePath; }
            set { m_FilePath = value; }
        }

        public string DictionaryPath
        {
            get { return m_DictPath; }
            set { m_DictPath = value; }
        }
    }
}
