#nullable disable

namespace U2.Data.Client
{
    /// <summary>
    /// Provides a read-only stream to read TEXT data from blob columns
    /// </summary>
    internal sealed class U2CharacterStream : U2DataStream
	{
        internal U2CharacterStream( int iCol, U2Command command ) : base( iCol, (ushort) DDTypes.SQLDD_LOBCHARS, command ) {
        }
        internal int Length
        {
            get
            {
                return base.Length / 2;
            }
        }

        // Returns all the characters of the column.
        internal unsafe string GetString()
        {
            char[] aChars = new char[Length];
            ReadChars( 0, aChars, 0, aChars.Length );
            return new string( aChars );
        }

        // Copies characters from iDataIndex into the buffer and returns how many were copied.
        internal unsafe int ReadChars( int iDataIndex, char[] targetBuffer, int iTargetIndex, int iCharsToRead )
        {
            if( 0 == iCharsToRead ) {
                return 0;
            }
            fixed( char * pTargetBuffer = &targetBuffer[iTargetIndex] )
                return this.Read( iDataIndex * 2, (byte *) pTargetBuffer, 0, iCharsToRead * 2 ) / 2;
        }
	}
}
