using System;
using System.Collections.Generic;
using System.Data;
using U2.Data.Client.UO;

namespace U2.Data.Client.NativeAccess
{
	/// <summary>
	/// Runs a command of a native (UniObjects) connection: a SELECT is turned into native syntax (ParseNativeSyntax),
	/// and the file's records are read through the session, each column from its dictionary item's field.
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
			U2AttributeList = new U2Metadata.U2MetaData().GetAttributes(m_Command.Connection.UniSession, lFile);
			return U2AttributeList;
		}

		/// <summary>Describes the columns of a reader on a native connection.</summary>
		internal void BuildMetaDataInfoNative(U2DataReader pReader)
		{
			pReader.BuildMetaDataInfoNative();
		}

		/// <summary>
		/// Runs the command's SELECT: reads the records of its file (those its WHERE clause keeps, selected by a RetrieVe
		/// SELECT ... WITH sentence) through the session's select list, one row a record,
		/// one column a selected attribute (its field, or the record id at location 0; null where the dictionary item
		/// gives no field number). The command's NativeCommandInfo holds the file, the fields and the attributes; the rows
		/// are kept in its U2CacheDataSetNative.
		/// </summary>
		internal DataTableReader ExecuteReaderNative()
		{
			ParseNativeSyntax lSyntax = new ParseNativeSyntax(m_Command, this);
			NativeCommandInfo lInfo = m_Command._cmdWrapper.m_NativeCommandInfo;
			lInfo.Action = lSyntax.GetActionName();
			lInfo.FileName = lSyntax.GetFileName();
			lInfo.Fields = lSyntax.GetAttributesName() ?? new string[0];
			lInfo.U2AttributeList = U2AttributeList;

			DataTable lTable = new DataTable(lInfo.FileName);
			int[] lLocations = new int[lInfo.Fields.Length];
			for (int i = 0; i < lInfo.Fields.Length; i++)
			{
				U2Metadata.U2Attribute lAttribute = U2AttributeList.Find(p => p.Name == lInfo.Fields[i]);
				if (lAttribute == null || !int.TryParse(lAttribute.Location, out lLocations[i]))
				{
					lLocations[i] = -1;
				}
				lTable.Columns.Add(lInfo.Fields[i], typeof(string));
			}

			UniSession lSession = m_Command.Connection.UniSession;
			UniFile lFile = lSession.CreateUniFile(lInfo.FileName);
			UniSelectList lList = lSession.CreateUniSelectList(0);
			string lWhere = lSyntax.GetWhereName().Trim();
			if (lWhere.Length == 0)
			{
				lList.Select(lFile);
			}
			else
			{
				UniCommand lSelect = lSession.CreateUniCommand();
				lSelect.Command = "SELECT " + lInfo.FileName + " WITH " + lWhere;
				lSelect.Execute();
			}
			for (string lId = lList.Next(); !lList.LastRecordRead; lId = lList.Next())
			{
				UniDynArray lRecord = lFile.Read(lId);
				DataRow lRow = lTable.NewRow();
				for (int i = 0; i < lLocations.Length; i++)
				{
					if (lLocations[i] >= 0)
					{
						lRow[i] = lLocations[i] == 0 ? lId : lRecord.Extract(lLocations[i]).StringValue;
					}
				}
				lTable.Rows.Add(lRow);
			}
			lFile.Close();

			m_Command.U2CacheDataSetNative = new DataSet();
			m_Command.U2CacheDataSetNative.Tables.Add(lTable);
			return m_Command.U2CacheDataSetNative.CreateDataReader();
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
