using System;

namespace U2.Data.Client
{
	/// <summary>
	/// Thrown when the server reports that the connection is not in a transaction.
	/// </summary>
	[Serializable]
	public sealed class U2NotInTransactionException : U2Exception
	{
		internal U2NotInTransactionException(U2ErrorCollection errors, U232.RETCODE retcode) : base(errors, retcode)
		{
		}
	}

	/// <summary>
	/// Thrown when the server refuses the DECFLOAT rounding mode.
	/// </summary>
	[Serializable]
	public sealed class U2RoundingModeException : U2Exception
	{
		internal U2RoundingModeException(U2ErrorCollection errors, U232.RETCODE retcode) : base(errors, retcode)
		{
		}
	}
}
