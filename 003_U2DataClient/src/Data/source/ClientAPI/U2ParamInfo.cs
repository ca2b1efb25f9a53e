/*
 * Describes one parameter whose length, indicator, optional array cardinality and data live in
 * unmanaged memory, and carves those slots out of a shared native buffer. Each UseNativeBuffer
 * overload points the fields into the buffer and moves the caller's pointer past the region it
 * used, so parameters are laid out back to back. ReUseNativeBuffer points another instance at an
 * already assigned region. SetDataAtExec then writes markers through those pointers.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;

using U2.Data.Client;

namespace U2.Data.Client
{
    internal struct U2ParamInfo
    {
        internal const int NATIVE_BUFFER_USE_SIZE = 16;
        internal int iU2ParamInfoSize;
        internal byte iDirection;
        internal byte cType;
        internal short ddType;
        internal int iSize;
        internal byte iPrecision;
        internal byte iScale;
        internal byte bHasOwnMemory;
        internal byte pad1;
        internal int iBufferSize;
        internal nint piDataLength;
        internal nint piIndicator;
        internal nint pData;
        internal int iCol;
        internal int iCardinality;
        private nint piCardinality;
        /// <summary>
        /// The integer is read and written directly at piIndicator, so the pointer must be assigned
        /// by UseNativeBuffer or ReUseNativeBuffer before use. The same holds for iDataLength and
        /// Cardinality.
        /// </summary>
        internal int iIndicator
        {
            get { return Marshal.ReadInt32(piIndicator); }
            set { Marshal.WriteInt32(piIndicator, value); }
        }
        internal int iDataLength
        {
            get { return Marshal.ReadInt32(piDataLength); }
            set { Marshal.WriteInt32(piDataLength, value); }
        }
        internal int Cardinality
        {
            get { return Marshal.ReadInt32(piCardinality); }
            set { Marshal.WriteInt32(piCardinality, value); }
        }
        /// <summary>
        /// Scalar layout: length at offset 0, indicator at 8, data at 16. With bufferSize 100, data
        /// starts at +16 and the pointer advances 116 bytes.
        /// </summary>
        internal unsafe void UseNativeBuffer(ref byte* pNativeBuffer, int bufferSize)
        {
            piDataLength = (nint)pNativeBuffer;
            piIndicator = (nint)(pNativeBuffer + 8);
            pData = (nint)(pNativeBuffer + NATIVE_BUFFER_USE_SIZE);

            iBufferSize = bufferSize;

            pNativeBuffer += bufferSize + NATIVE_BUFFER_USE_SIZE;
        }

        internal unsafe void UseNativeBuffer(ref byte* pNativeBuffer, int iArrayLength, int elementBufferSize, bool bIsFixedSizeType)
        {
            // Four bytes per element, padded to a multiple of 8. For example, 3 elements give 12 +
            // 4 = 16.
            int indicatorBufferSize = iArrayLength * 4 + (iArrayLength % 2) * 4;
            // Fixed-size types share one 8-byte length slot. Other types get separate length and
            // indicator arrays. With 3 variable elements this is 32, cardinality sits at +32 and
            // data at +40.
            int lenAndIndicatorBufferSize = bIsFixedSizeType ? (8 + indicatorBufferSize) : (2 * indicatorBufferSize);

            piDataLength = (nint)pNativeBuffer;
            piIndicator = (nint)(pNativeBuffer + (bIsFixedSizeType ? 8 : indicatorBufferSize));
            piCardinality = (nint)(pNativeBuffer + lenAndIndicatorBufferSize);
            pData = (nint)(pNativeBuffer + (lenAndIndicatorBufferSize + 8));

            iBufferSize = elementBufferSize;
            iCardinality = iArrayLength;

            pNativeBuffer += lenAndIndicatorBufferSize + 8 + elementBufferSize * iArrayLength;
        }
        /// <summary>
        /// Only pointers and sizes are copied, so both instances then address the same native
        /// region.
        /// </summary>
        internal void ReUseNativeBuffer(ref U2ParamInfo paramInfo)
        {
            piDataLength = paramInfo.piDataLength;
            piIndicator = paramInfo.piIndicator;
            pData = paramInfo.pData;

            iBufferSize = paramInfo.iBufferSize;
            bHasOwnMemory = paramInfo.bHasOwnMemory;

            piCardinality = paramInfo.piCardinality;
            iCardinality = paramInfo.iCardinality;
        }


        /// <summary>
        /// This aliases piDataLength, because the length slot starts the region in both layouts.
        /// </summary>
        internal nint NativeBuffer
        {
            get { return piDataLength; }
            set { piDataLength = value; }
        }

        internal void FreeNativeMemory()
        {
        }

        internal void EnsureAlloc(IntPtr memPool, int iByteLength)
        {

        }

        internal void EnsureAlloc(IntPtr memPool, int iArrayLength,
                                    int iElementByteLength, bool bIsFixedSizeType)
        {

        }

        /// <summary>
        /// Output parameters get an allocation of allocSize before pData is written.
        /// </summary>
        internal unsafe void SetDataAtExec(U2ParameterCollection paramColl, int allocSize)
        {
            if (iDirection == (byte)ParameterDirection.Output)
            {
                EnsureAlloc(U2PoolManager._hEnvMemPool, allocSize);
            }

            // Explicit cast to avoid unnecessary conversion later
            *((int*)pData) = iCol;

            // A value of -2 in both length and indicator marks the parameter as data-at-exec, and
            // the collection is flagged to match.
            iDataLength = -2;
            iIndicator = -2;
            paramColl._bDataAtExecParams = true;
        }
    }
}
