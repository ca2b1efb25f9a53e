/*
 * Reads a binary large-object column through the U2DataStream base, either all at once with
 * GetBytes or in pieces with ReadBytes into a caller's array. GetBytes expects to be the first
 * read on the stream and traces an exception otherwise. It copies the chunk the base already holds
 * in m_buffer, then has Read fetch the rest.
 */
using System;

#nullable disable

namespace U2.Data.Client
{
    /// <summary>
    /// Provides a read-only stream to read BINARY data from blob columns
    /// </summary>
    internal sealed class U2BinaryStream : U2DataStream
	{
        /// <summary>
        /// Defaults the data type to SQLDD_LOBBYTES; the second constructor lets the caller choose
        /// it.
        /// </summary>
        internal U2BinaryStream( int iCol, U2Command command ) : base( iCol, (ushort) DDTypes.SQLDD_LOBBYTES, command ) {
        }

        internal U2BinaryStream( int iCol, ushort ddTypeIn , U2Command command ) : base( iCol,ddTypeIn, command ) {
        }

        internal int Length 
        {
            get
            {
                return(base.Length);
            }
        }

        internal unsafe byte[] GetBytes() 
        {
            U2DataStream.pdFncEntry1(1183u, U2DataStream.PD_TYPE_SINT, 0, m_iLobLength);
            U2DataStream.pdFncData1(1183u, 10u, U2DataStream.PD_TYPE_SINT, 0, m_iBytesRetrieved);

            if ( 0 != m_iBytesRetrieved ) {
                ADP.TraceException(new System.Exception("GetBytes() must be the first call in U2DataStream"));
            }
            // A length of -1 means the length is still unknown, so a one-byte Read with no target
            // runs before the array is sized.
            if ((-1) == this.m_iLobLength) 
            {
                this.Read(0, null, 0, 1);
            }
            byte[] aTargetBuffer = new byte[this.m_iLobLength];
            // A zero-length column returns an empty array, which has no element 0 to pin.
            if( this.m_iLobLength > 0 ) {
                fixed( byte * pTargetBuffer = &aTargetBuffer[0] ) {
                    System.Runtime.InteropServices.Marshal.Copy( this.m_buffer, 0, new IntPtr( pTargetBuffer ), this.m_iBufferLength );
                    this.m_iBytesRetrieved = this.m_iBufferLength;
                    this.m_iBufferPos = this.m_iBufferLength;
                    // For example, a length of 10000 with 4096 bytes buffered leaves 5904 bytes to
                    // read straight into the array at offset 4096.
                    int iBytesToGetFromLOB = this.m_iLobLength - this.m_iBytesRetrieved;
                    if ( iBytesToGetFromLOB > 0 ) {
                        Read(this.m_iBytesRetrieved,pTargetBuffer,this.m_iBytesRetrieved,iBytesToGetFromLOB);
                    }
                }
            }

            U2DataStream.pdFncExit(1183u);

            return(aTargetBuffer);
        }

        internal unsafe int ReadBytes( int iDataIndex, byte[] targetBuffer, int iTargetIndex, int iBytesToRead ) {
            int iLength;
            // Pins the array so Read can write through a pointer; an empty array throws here
            // because element 0 does not exist.
            fixed( byte * pTargetBuffer = &targetBuffer[0] )
                iLength = this.Read( iDataIndex, pTargetBuffer, iTargetIndex, iBytesToRead );
            return( iLength );
        }
	}
}
