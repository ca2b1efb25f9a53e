/*
 * Reports the server's item, field, value, subvalue and text mark bytes and its SQL null byte,
 * each as a raw byte and as a .NET string. When built from a UciConnection, every property
 * forwards to that connection. Otherwise the byte properties return fixed defaults, and the string
 * properties decode those same bytes through the session encoding, or through ISO-8859-1 when no
 * encoding is known. The instance only reads from the connection it is given.
 */
using System;
using System.Text;
using U2.Data.Client.Ucinet;
using U2.Data.Client.UO;

namespace U2.Data.Client
{
    /// <summary>
    /// Used to determine the server character mapping and mark characters.
    /// The reason this is important is that .NET has control / Unicode character meanings. In our case we need to pass through marks like FM, VM or IM in our strings.
    /// </summary>
    public class U2ServerMarks
    {
        /// <summary>
        /// Set only by the UCINET constructor; when non-null it is the sole source for every byte
        /// and string value below.
        /// </summary>
        private UciConnection m_UciConnection;
        /// <summary>
        /// Set only by the UO constructor and used only to pick up its encoding, so with a session
        /// the marks themselves still come from the fixed defaults.
        /// </summary>
        private UniSession m_unisession;
        private Encoding m_encoding;
        /// <summary>
        /// Constructs a UCINET style connection to determine character mapping and other protocol details.
        /// </summary>
        public U2ServerMarks(UciConnection pCon)
        {
            m_UciConnection = pCon;
            // A null connection leaves m_encoding null, so u2_encoding later falls back to
            // ISO-8859-1.
            if (pCon != null) m_encoding = m_UciConnection.uci_encoding;
        }

        /// <summary>
        /// Constructs a UO style connection to determine character mapping and other protocol details.
        /// </summary>
        public U2ServerMarks(UniSession pCon)
        {
            m_unisession = pCon;
            if (pCon != null) m_encoding = m_unisession.UOEncoding;
        }

        public byte ItemMark
        {
            get
            {
                // Without a UCINET connection, including the UO session case, this is a fixed
                // default rather than a value read from the server.
                return m_UciConnection != null ? m_UciConnection.ItemMark : (byte)0xFF;
            }
        }

        internal Encoding u2_encoding
        {
            get
            {
                // ISO-8859-1 maps each byte 0x00 to 0xFF onto the code point of the same value, so
                // the fallback strings are single characters with those code points.
                if (m_encoding != null)
                    return m_encoding;
                else
                    return Encoding.GetEncoding("ISO-8859-1");
            }
        }

        public string ItemMarkAsString
        {
            get
            {
                if (m_UciConnection != null)
                    return m_UciConnection.ItemMarkAsString;

                // Encoding.Convert decodes the one-byte array with the server encoding and
                // re-encodes it as UTF-16LE; under ISO-8859-1, for example, 0xFF becomes the bytes
                // FF 00, which GetString reads back as U+00FF.
                byte[] itemMarkAsBytes = Encoding.Convert(u2_encoding, Encoding.Unicode, new byte[] { 0xFF });
                return Encoding.Unicode.GetString(itemMarkAsBytes);
            }
        }

        public byte FieldMark
        {
            get
            {
                return m_UciConnection != null ? m_UciConnection.FieldMark : (byte)0xFE;
            }
        }

        public string FieldMarkAsString
        {
            get
            {
                if (m_UciConnection != null)
                    return m_UciConnection.FieldMarkAsString;

                // Same conversion as ItemMarkAsString; under ISO-8859-1 the result is U+00FE.
                byte[] fieldMarkAsBytes = Encoding.Convert(u2_encoding, Encoding.Unicode, new byte[] { 0xFE });
                return Encoding.Unicode.GetString(fieldMarkAsBytes);
            }
        }

        public byte ValueMark
        {
            get
            {
                return m_UciConnection != null ? m_UciConnection.ValueMark : (byte)0xFD;
            }
        }

        public string ValueMarkAsString
        {
            get
            {
                if (m_UciConnection != null)
                    return m_UciConnection.ValueMarkAsString;

                byte[] valueMarkAsBytes = Encoding.Convert(u2_encoding, Encoding.Unicode, new byte[] { 0xFD });
                return Encoding.Unicode.GetString(valueMarkAsBytes);
            }
        }

        public byte SubValueMark
        {
            get
            {
                return m_UciConnection != null ? m_UciConnection.SubValueMark : (byte)0xFC;
            }
        }

        public string SubValueMarkAsString
        {
            get
            {
                if (m_UciConnection != null)
                    return m_UciConnection.SubValueMarkAsString;

                byte[] subValueMarkAsBytes = Encoding.Convert(u2_encoding, Encoding.Unicode, new byte[] { 0xFC });
                return Encoding.Unicode.GetString(subValueMarkAsBytes);
            }
        }

        public byte TextMark
        {
            get
            {
                return m_UciConnection != null ? m_UciConnection.TextMark : (byte)0xFB;
            }
        }

        public string TextMarkAsString
        {
            get
            {
                if (m_UciConnection != null)
                    return m_UciConnection.TextMarkAsString;

                byte[] textMarkAsBytes = Encoding.Convert(u2_encoding, Encoding.Unicode, new byte[] { 0xFB });
                return Encoding.Unicode.GetString(textMarkAsBytes);
            }
        }

        public byte SqlNul
        {
            get
            {
                return m_UciConnection != null ? m_UciConnection.SqlNul : (byte)0x80;
            }
        }

        public string SqlNulAsString
        {
            get
            {
                if (m_UciConnection != null)
                    return m_UciConnection.SqlNulAsString;

                // Under a multibyte server encoding a lone 0x80 may not form a valid character,
                // and the decoder's fallback then substitutes a replacement character.
                byte[] sqlNulAsBytes = Encoding.Convert(u2_encoding, Encoding.Unicode, new byte[] { 0x80 });
                return Encoding.Unicode.GetString(sqlNulAsBytes);
            }
        }
    }
}
