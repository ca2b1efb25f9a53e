using System;
using System.Collections.Generic;

namespace U2.Data.Client.NativeAccess
{
	/// <summary>
	/// Runs a command of a native (UniObjects) connection. Reading SQL results over a native connection is not
	/// built yet: it needs the metadata layer (U2MetaDataFactory, UVAttribute, UDAttribute) that describes the columns.
	/// </summary>
	public abstract class NativeProvider
	{
		/// <summary>The command run.</summary>
		protected readonly U2Command m_Command;

		/// <summary>Creates the provider of a command.</summary>
		protected NativeProvider(U2Command pCommand)
		{
			m_Command = pCommand;
		}

		/// <summary>Gets the attributes (columns) of the file the command reads.</summary>
		internal List<U2Metadata.U2Attribute> U2AttributeList { get; set; }

		/// <summary>Gets the attributes (dictionary items) of a file of the command's session.</summary>
		internal List<U2Metadata.U2Attribute> GetAllAttributes(string pFileName)
		{
			U2Metadata.U2File lFile = new U2Metadata.U2File();
			lFile.Name = pFileName;
			return new U2Metadata.U2MetaData().GetAttributes(m_Command.Connection.UniSession, lFile);
		}

		/// <summary>Describes the columns of a reader on a native connection.</summary>
		internal void BuildMetaDataInfoNative(U2DataReader pReader)
		{
			throw new NotSupportedException("Reading SQL results over a native (UniObjects) connection needs the metadata layer, which is not in this build.");
		}
	}
}

namespace U2.Data.Client.NativeAccess.Universe
{
	/// <summary>The native provider of a UniVerse connection.</summary>
	public sealed class UV_NativeProvider : NativeProvider
	{
		/// <summary>Creates the provider of a command.</summary>
		public UV_NativeProvider(U2Command pCommand) : base(pCommand)
		{
		}
	}
}

namespace U2.Data.Client.NativeAccess.Unidata
{
	/// <summary>The native provider of a UniData connection.</summary>
	public sealed class UD_NativeProvider : NativeProvider
	{
		/// <summary>Creates the provider of a command.</summary>
		public UD_NativeProvider(U2Command pCommand) : base(pCommand)
		{
		}
	}
}
