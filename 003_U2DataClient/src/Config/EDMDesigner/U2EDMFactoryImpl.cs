namespace U2.Data.Client.EDMDesigner
{
    /// <summary>
    /// This object supplies Unidata and Universe Configurator with
    /// correct readers depending on server type.
    /// </summary>
    class U2EDMFactoryImpl : IEDMFactory
    {
        public IGetEDMDbReader GetU2DbReader(Common.EnumServerType pServerType)
        {
            IGetEDMDbReader msgReader = null;

            switch (pServerType)
            {
                case Common.EnumServerType.UNIVERSE:
                    msgReader = new UVEDMDbReader();
                    break;
                case Common.EnumServerType.UNIDATA:
                    msgReader = new UDEDMDbReader();
                    break;

            }
            return msgReader;
        }
    }
}
