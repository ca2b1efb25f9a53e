using System;
using System.Data;

namespace U2.Data.Client
{
	// Declared here only until the metadata layer builds: U2MetaDataFactory.cs and
	// GitHub_Open_Source/UvODBC/UdtODBC/Data/U2Metadata.cs then take the place of these and this file goes.

	/// <summary>
	/// Serves U2Connection.GetSchema; the collections need the metadata layer, which is not in this build.
	/// </summary>
	internal sealed class U2MetaDataFactory
	{
		internal U2MetaDataFactory(U2Connection pConnection)
		{
		}

		internal DataTable GetSchema(string pCollectionName, string[] pRestrictionValues)
		{
			throw new NotSupportedException("GetSchema(" + pCollectionName + ") needs the metadata layer (U2MetaDataFactory.cs), which is not in this build.");
		}
	}
}

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// An attribute (column) of a U2 file, as the native reader describes it.
	/// </summary>
	internal class U2Attribute
	{
		internal string Name { get; set; }
		internal int LocationInt { get; set; }
		internal int MaxLength { get; set; }
		internal int Precision { get; set; }
		internal int Scale { get; set; }
	}
}
