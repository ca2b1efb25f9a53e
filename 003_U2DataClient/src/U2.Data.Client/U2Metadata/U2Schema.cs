/*
 * Represents one schema of a U2 account, named after that account, and loads its files and
 * subroutines from the server on demand. Each read of Files or Subroutines picks a UniVerse or
 * UniData loader from the account's ServerType string and queries it through the shared
 * U2MetaDataRoot.ActiveSession, replacing the cached list. For any other server type, the last
 * stored list is returned. Account must be set, and the active session usable, before either
 * collection is read.
 */
using System;
using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2Schema
    {
        private string m_SchemaName;
        private U2Account m_U2Account;
        private List<U2File> m_File_Collection = new List<U2File>();
        private List<U2Subroutine> m_Subroutine_Collection = new List<U2Subroutine>();


        /// <summary>
        /// Copies the account's AccountName into SchemaName, so a schema built this way carries its
        /// account's name.
        /// </summary>
        public U2Schema(U2Account pU2Account)
        {
            m_U2Account = pU2Account;
            m_SchemaName = pU2Account.AccountName;
        }

        /// <summary>
        /// Leaves Account null, so reading Files or Subroutines before Account is assigned throws
        /// NullReferenceException.
        /// </summary>
        public U2Schema()
        {
        }
        public U2Account Account { get { return m_U2Account; } set { m_U2Account = value; } }

        public List<U2File> Files
        {
            get
            {
                // The comparison is exact and case-sensitive: only "uvcs" and "udcs" trigger a
                // fetch, and any other value returns m_File_Collection unchanged.
                if (m_U2Account.ServerType == "uvcs")
                {
                    UVFile uvfile = new UVFile();
                    U2.Data.Client.UO.UniSession uvfileSession = U2.Data.Client.U2Metadata.U2MetaDataRoot.ActiveSession;
                    // Passes this schema with the account; the fetched list overwrites anything
                    // assigned through the setter, so every read queries the server again.
                    m_File_Collection = uvfile.GetFiles(uvfileSession, m_U2Account, this);
                }
                else if (m_U2Account.ServerType == "udcs")
                {
                    UDFile udfile = new UDFile();
                    U2.Data.Client.UO.UniSession udFileSession = U2.Data.Client.U2Metadata.U2MetaDataRoot.ActiveSession;
                    m_File_Collection = udfile.GetFiles(udFileSession, m_U2Account, this);
                }


                return m_File_Collection;
            }
            set { m_File_Collection = value; }
        }
        public List<U2Subroutine> Subroutines
        {
            get
            {
                U2Account pU2Account = Account;
                // Subroutines are always requested in Native access mode, whatever the server
                // type.
                U2AccessMode AccessMode = U2AccessMode.Native;

                if (pU2Account.ServerType == "uvcs")
                {
                    UVSubroutine uvsub = new UVSubroutine();
                    U2.Data.Client.UO.UniSession uvsubSession = U2MetaDataRoot.ActiveSession;
                    m_Subroutine_Collection = uvsub.GetSubroutines(uvsubSession, pU2Account, SchemaName, AccessMode);
                }
                else if (pU2Account.ServerType == "udcs")
                {
                    UDSubroutine udsub = new UDSubroutine();
                    U2.Data.Client.UO.UniSession udsubSession = U2MetaDataRoot.ActiveSession;
                    m_Subroutine_Collection = udsub.GetSubroutines(udsubSession, pU2Account, SchemaName, AccessMode);
                }
                return m_Subroutine_Collection;
            }
            set { m_Subroutine_Collection = value; }
        }

        public string SchemaName
        {
            get { return m_SchemaName; }
            set { m_SchemaName = value; }
        }

    }


}
