namespace U2.Data.Client
{
	/// <summary>
	/// Features a server release may support.
	/// </summary>
	internal enum U2ServerFeatures
	{
		SUPPORTS_NAMED_PARAMETER,
		VARIABLE_LEN_TIMESTAMP,
		RESULTSET_AS_RETURNVALUE,
		BIGSERIAL_AND_BIGINT,
	}
}
