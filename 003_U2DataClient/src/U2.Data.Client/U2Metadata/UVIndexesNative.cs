namespace U2.Data.Client.U2Metadata
{
    /// <summary>
    /// Provide the methods for getting the metadata information for indexes.
    /// </summary>

    internal class UVIndexesNative
	{


	}
}
