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
	}
}
