using System;
using System.Collections.Generic;
using System.Data;
using U2.Data.Client.Common;
using U2.Data.Client.UO;

namespace U2.Data.Client.NativeAccess
{
	/// <summary>
	/// Runs a command of a native (UniObjects) connection: a SELECT is turned into native syntax (ParseNativeSyntax),
	/// and the file's records are read through the session, each column from its dictionary item's field.
	/// </summary>
	public abstract class NativeProvider
	{
		/// <summary>The key of the ids of the records a SELECT read, in the command's U2CacheDataSetNative.</summary>
		private const string READ_IDS = "Ids";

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
		/// Runs the command's statement, turned into native syntax (ParseNativeSyntax), through the session. A SELECT reads
		/// the records of its file (those its WHERE clause keeps) into the command's U2CacheDataSetNative, one row a record,
		/// one column a selected attribute (its field, the record id at location 0, the value UniFile.iType gives for an
		/// I-descriptor (UniData: V); null where the dictionary item gives no field number), sorted by its ORDER BY; the
		/// command's NativeCommandInfo holds the file, the fields and the attributes. UPDATE, INSERT and DELETE write the
		/// records (Write) and give a reader of no columns.
		/// </summary>
		internal DataTableReader ExecuteReaderNative()
		{
			ParseNativeSyntax lSyntax = new ParseNativeSyntax(m_Command, this);
			string lFileName = lSyntax.GetFileName();
			if (U2AttributeList == null)
			{
				GetAllAttributes(lFileName);
			}
			m_Command.m_iRowsAffected = -1;
			UniSession lSession = m_Command.Connection.UniSession;
			UniFile lFile = lSession.CreateUniFile(lFileName);
			try
			{
				if (lSyntax.GetActionName() != "Select")
				{
					m_Command.m_iRowsAffected = Write(lSyntax, lSession, lFile);
					return new DataTable().CreateDataReader();
				}
				NativeCommandInfo lInfo = m_Command._cmdWrapper.m_NativeCommandInfo;
				lInfo.Action = lSyntax.GetActionName();
				lInfo.FileName = lFileName;
				lInfo.Fields = lSyntax.GetAttributesName() ?? new string[0];
				lInfo.U2AttributeList = U2AttributeList;

				DataTable lTable = new DataTable(lInfo.FileName);
				int[] lLocations = new int[lInfo.Fields.Length];
				bool[] lITypes = new bool[lInfo.Fields.Length];
				for (int i = 0; i < lInfo.Fields.Length; i++)
				{
					lLocations[i] = GetLocation(lInfo.Fields[i]);
					lITypes[i] = U2AttributeList.Exists(p => p.Name == lInfo.Fields[i] && (p.FieldType == "I" || p.FieldType == "V"));
					lTable.Columns.Add(lInfo.Fields[i], typeof(string));
				}
				List<string> lIds = SelectIds(lSyntax, lSession, lFile);
				foreach (string lId in lIds)
				{
					UniDynArray lRecord = lFile.Read(lId);
					DataRow lRow = lTable.NewRow();
					for (int i = 0; i < lLocations.Length; i++)
					{
						if (lITypes[i])
						{
							lRow[i] = lFile.iType(lId, lInfo.Fields[i]).StringValue;
						}
						else if (lLocations[i] >= 0)
						{
							lRow[i] = lLocations[i] == 0 ? lId : lRecord.Extract(lLocations[i]).StringValue;
						}
					}
					lTable.Rows.Add(lRow);
				}
				string lSort = lSyntax.GetSortExpression().Trim();
				if (lSort.Length > 0)
				{
					lTable.DefaultView.Sort = lSort;
					lTable = lTable.DefaultView.ToTable();
				}

				m_Command.U2CacheDataSetNative = new DataSet();
				m_Command.U2CacheDataSetNative.Tables.Add(lTable);
				m_Command.U2CacheDataSetNative.ExtendedProperties[READ_IDS] = lIds;
				return m_Command.U2CacheDataSetNative.CreateDataReader();
			}
			finally
			{
				lFile.Close();
			}
		}

		/// <summary>
		/// Carries out an UPDATE, INSERT or DELETE through the file: an UPDATE writes each of its attributes' values to its
		/// field (the dictionary's location) of each record its WHERE clause selects, a DELETE deletes those records, an
		/// INSERT writes one record, its id the value of the column at location 0 (@ID or the dictionary's key). On a command
		/// that still holds the rows of its SELECT (ParseNativeSyntax then leaves the WHERE out), the records written or
		/// deleted are those the SELECT read. Returns the records written or deleted.
		/// </summary>
		private int Write(ParseNativeSyntax pSyntax, UniSession pSession, UniFile pFile)
		{
			string lAction = pSyntax.GetActionName();
			Dictionary<string, int> lFields = new Dictionary<string, int>();
			Dictionary<string, string> lValues = pSyntax.GetAttributesNameKeyValue(m_Command);
			foreach (string lName in lValues.Keys)
			{
				lFields[lName] = GetLocation(lName);
				if (lFields[lName] < 0)
				{
					throw U2Helper.GetU2Exception("\"" + lName + "\" is no field of the dictionary of " + pSyntax.GetFileName() + ".");
				}
			}
			if (lAction == "Insert")
			{
				UniDynArray lRecord = pSession.CreateUniDynArray();
				string lId = null;
				foreach (KeyValuePair<string, string> lValue in lValues)
				{
					if (lFields[lValue.Key] == 0)
					{
						lId = lValue.Value;
					}
					else
					{
						lRecord.Replace(lFields[lValue.Key], lValue.Value);
					}
				}
				pFile.Write(lId, lRecord);
				return 1;
			}
			List<string> lIds = m_Command.U2CacheDataSetNative == null ? SelectIds(pSyntax, pSession, pFile) : (List<string>)m_Command.U2CacheDataSetNative.ExtendedProperties[READ_IDS];
			foreach (string lId in lIds)
			{
				if (lAction == "Delete")
				{
					pFile.DeleteRecord(lId);
					continue;
				}
				foreach (KeyValuePair<string, string> lValue in lValues)
				{
					pFile.WriteField(lId, lFields[lValue.Key], lValue.Value);
				}
			}
			return lIds.Count;
		}

		/// <summary>
		/// The ids of the records of the file that the statement's WHERE clause keeps (selected by a RetrieVe
		/// SELECT ... WITH sentence), or of all its records, through the session's select list 0.
		/// </summary>
		private List<string> SelectIds(ParseNativeSyntax pSyntax, UniSession pSession, UniFile pFile)
		{
			UniSelectList lList = pSession.CreateUniSelectList(0);
			string lWhere = pSyntax.GetWhereName().Trim();
			if (lWhere.Length == 0)
			{
				lList.Select(pFile);
			}
			else
			{
				UniCommand lSelect = pSession.CreateUniCommand();
				lSelect.Command = "SELECT " + pSyntax.GetFileName() + " WITH " + lWhere;
				lSelect.Execute();
			}
			List<string> lIds = new List<string>();
			for (string lId = lList.Next(); !lList.LastRecordRead; lId = lList.Next())
			{
				lIds.Add(lId);
			}
			return lIds;
		}

		/// <summary>The field of an attribute: its dictionary item's location (0 the record id, as @ID), or -1.</summary>
		private int GetLocation(string pName)
		{
			U2Metadata.U2Attribute lAttribute = U2AttributeList.Find(p => p.Name == pName);
			int lLocation;
			if (lAttribute == null || !int.TryParse(lAttribute.Location, out lLocation))
			{
				return pName == "@ID" ? 0 : -1;
			}
			return lLocation;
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
