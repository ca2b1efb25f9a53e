// U2SqlType is U2Common's; the Ucinet classes and the reader name it without its class.
global using U2SqlType = U2.Data.Client.U2Common.U2SqlType;
