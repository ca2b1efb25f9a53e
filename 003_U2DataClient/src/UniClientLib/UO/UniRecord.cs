using System;

using U2.Data.Client;
using U2.Data.Client.Unirpc;
using U2.Data.Client.U2Abstract;
using U2.Data.Client.Common;

namespace U2.Data.Client.UO {
    /// <summary>
    /// UniRecord represents a record in a UNIVERSE file.
    /// </summary>

    public sealed class UniRecord : U2Root {
        private string m_RecId;
        private UniDynArray m_RetData;
        private int m_Status;
        private int m_ReturnValue;

        /// <summary>
        /// UniRecord Constructor.
        /// </summary>
        public UniRecord() {
        }

        /// <summary>
        /// Represents the record contents.
        /// </summary>

        public UniDynArray Record {
            get {
                return m_RetData;
            }
            set {
                m_RetData = value;
            }
        }

        /// <summary>
        /// Represents the record ID
        /// </summary>

        public string RecordID {
            get {
                return m_RecId;
            }
            set {
                m_RecId = value;
            }
        }

        /// <summary>
        /// Represents the I/O status of Read or ReadList method.
        /// </summary>

        public int RecordStatus {
            get {
                return m_Status;
            }
            set {
                m_Status = value;
            }
        }

        /// <summary>
        /// Represents a return value.
        /// </summary>

        public int RecordReturnValue {
            get {
                return m_ReturnValue;
            }
            set {
                m_ReturnValue = value;
            }
        }

        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("\n");
            sb.Append("Record ID : ");
            sb.Append(m_RecId);
            sb.Append("\n");
            sb.Append("Record Status : ");
            sb.Append(m_Status);
            sb.Append("\n");
            sb.Append("Record ReturnValue : ");
            sb.Append(m_ReturnValue);
            sb.Append("\n");
            sb.Append("Record : ");
            sb.Append(m_RetData);
            return sb.ToString();
        }
    }

    /// <summary>
    /// The UniRecordException is thrown when an exception occurs during the
    /// execution of a UniRecord.
    /// </summary>

    public sealed class UniRecordException : ApplicationException {

        /// <summary>
        /// This constructor creates a UniRecordException with
        /// its properties set to default values.
        /// </summary>

        public UniRecordException() {
        }

    }
}
