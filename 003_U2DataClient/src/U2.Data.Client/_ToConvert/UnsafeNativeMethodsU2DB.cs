/*
 * Declares a pointer-bearing struct of byte flags, lengths and an output pointer, with a helper
 * that puts default values in its flag fields. Also holds a utility class with code-page number
 * constants and a copy routine that swaps each 2-byte unit. Both use pointers, so the assembly
 * must be compiled with unsafe code enabled.
 */
using System;

namespace U2.Data.Client
{
    internal struct Sqlocvcbx
    {
        internal byte dng_str0;
        internal byte dng_str1;
        internal byte dng_str2;
        internal byte dng_str3;
        internal byte dng_str4;
        internal byte dng_str5;
        internal byte dng_str6;
        internal byte dng_str7;
        internal unsafe byte* data_out;
        internal uint out_len;
        internal ushort dng_str_len;
        internal ushort out_len_needed;
        internal byte bEBCDICisDBCS;
        internal byte bOutputIncludeBOM;
        internal byte bNoMoreInput;
        internal byte bPreserveSurrogate;
        internal byte bTraceData;
        internal byte bConvertLastChar;
        internal Int16 sInputEndian;

        /// <summary>
        /// Sets only the flag, length and endian fields; data_out, out_len, out_len_needed and the
        /// eight byte fields keep whatever the caller's memory held, so the caller must fill them.
        /// </summary>
        internal static unsafe void Initialize(Sqlocvcbx* pConvCB)
        {
            pConvCB->bEBCDICisDBCS = 0;
            pConvCB->dng_str_len = 0;
            pConvCB->bOutputIncludeBOM = 0;
            pConvCB->bNoMoreInput = 1;
            pConvCB->bPreserveSurrogate = 1;
            pConvCB->bTraceData = 1;
            pConvCB->sInputEndian = -1;
            pConvCB->bConvertLastChar = 0;
        }

    }

    internal class U2ConvUtil
    {
        internal const uint SQL_CP_UTF16BE = 1200;
        internal const uint SQL_CP_13488 = 13488;
        internal const uint SQL_CP_UTF16LE = 1202;
        internal const uint SQL_CP_1208 = 1208;

        const uint SQLO_CDRA = 0;

        internal U2ConvUtil()
        {
        }

        /// <summary>
        /// Copies iSourceLen bytes while reversing each pair, so source bytes 0x12 0x34 land in the
        /// target as 0x34 0x12. The length must be even, and the target must hold iSourceLen bytes.
        /// Source and target must differ, since writing pTarget[i] would overwrite the byte that is
        /// read next.
        /// </summary>
        internal unsafe static void CopyAndSwap2(byte* pSource, int iSourceLen, byte* pTarget)
        {
            for (int i = 0; i < iSourceLen; i = i + 2)
            {
                pTarget[i] = pSource[i + 1];
                pTarget[i + 1] = pSource[i];
            }
        }        

        internal unsafe static int ConvertCp(byte* pSource, byte* pTarget,
            int iSourceBytes, int iTargetSize,
            int* piSourceBytesProcessed, int* piTargetBytesReturned,
            uint uiSourceCodePage, uint uiTargetCodePage,
            Sqlocvcbx* pConvCB)
        {
            return 0;
        }
    }

}
