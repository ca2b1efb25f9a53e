namespace U2.Data.Client.EDMDesigner
{
	/// <summary>
	/// Supplies the Entity Data Model designer with the reader of a server type.
	/// </summary>
	internal interface IEDMFactory
	{
		/// <summary>
		/// Gets the reader of the server type.
		/// </summary>
		IGetEDMDbReader GetU2DbReader(Common.EnumServerType pServerType);
	}
}
