using System;

namespace U2.Data.Client.UO
{
	public sealed class UniDictionary : UniFile
	{
	
		internal UniDictionary(UniSession pSession, string pFileName, int pOption):base(pSession,pFileName,pOption) 
		{
		}
		/// <summary>
		// Method:  GetAssoc
		// Action:  gets the A-, N- and V- format
		//          original definition
		//          This routine gets the element ?REC & NO. 7 &.
		// passed:  No Arguments 
		// returns: This GetAssoc method returns the A-, N- and V- format 
		//          original definition.
		/// </summary>
		public UniDynArray GetAssoc()
		{
			return GetIndexedField(RecordID, 7);
		}
		public UniDynArray GetAssoc(string aRecordID)
		{
			return GetIndexedField(aRecordID, 7);
		}

		public void SetAssoc(UniDynArray aString)
		{
			SetIndexedField(RecordID, aString, 7);
		}
		public void SetAssoc(string aRecordID, UniDynArray aString)
		{
			SetIndexedField(aRecordID, aString, 7);
		}


		/// <summary>
		// Method:  GetConv
		// Action:  gets the Conversion-operation 
		//          original definition.
		//          part of the element ?REC & NO. 3 &.
		// passed:  No Arguments 
		// returns: This GetConv method returns the Conversion-operation 
		//          original definition.
		/// </summary>
		public UniDynArray GetConv()
		{
			return GetIndexedField(RecordID, 3);
		}

		public UniDynArray GetConv(string aRecordID)
		{
			return GetIndexedField(aRecordID, 3);
		}

		public void SetConv(UniDynArray aString)
		{
			SetIndexedField(RecordID, aString, 3);
		}
		public void SetConv(string aRecordID, UniDynArray aString)
		{
			SetIndexedField(aRecordID, aString, 3);
		}
		/// <summary>
		// Method:  GetFormat
		// Action:  gets the formatting characteristics 
		//          original definition
		// passed:  No Arguments 
		// returns: This GetFormat method returns the formatting characteristics 
		//          original definition.
		/// </summary>
		public UniDynArray GetFormat()
		{
			return GetIndexedField(RecordID, 5);
		}

		public UniDynArray GetFormat(string aRecordID)
		{
			return GetIndexedField(aRecordID, 5);
		}

		public void SetFormat(UniDynArray aString)
		{
			SetIndexedField(RecordID, aString, 5);
		}
		public void SetFormat(string aRecordID, UniDynArray aString)
		{
			SetIndexedField(aRecordID, aString, 5);
		}

		/// <summary>
		// Method:  GetLoc
		// Action:  gets the original position
		//          number of this field
		// passed:  No Arguments 
		// returns: This GetLoc method returns the original position
		//          number of this field.
		/// </summary>
		public UniDynArray GetLoc()
		{
			return GetIndexedField(RecordID, 2);
		}

		public UniDynArray GetLoc(string aRecordID)
		{
			return GetIndexedField(aRecordID, 2);
		}

		public void SetLoc(UniDynArray aString)
		{
			SetIndexedField(RecordID, aString, 2);
		}
		public void SetLoc(string aRecordID, UniDynArray aString)
		{
			SetIndexedField(aRecordID, aString, 2);
		}


		/// <summary>
		// Method:  GetName
		// Action:  gets the original field name; its heading
		//          part of the element ?REC & NO. 4 &.
		// passed:  No Arguments 
		// returns: This GetName method returns the original field name; its heading.
		/// </summary>
		public UniDynArray GetName()
		{
			return GetIndexedField(RecordID, 4);
		}
		public UniDynArray GetName(string aRecordID)
		{
			return GetIndexedField(aRecordID, 4);
		}

		public void SetName(UniDynArray aString)
		{
			SetIndexedField(RecordID, aString, 4);
		}
		
		public void SetName(string aRecordID, UniDynArray aString)
		{
			SetIndexedField(aRecordID, aString, 4);
		}

		/// <summary>
		// Method:  GetSM
		// Action:  gets the original multivalued indication
		//          part of the element ?REC & NO. 6 &.
		// passed:  No Arguments 
		// returns: This GetSM method returns the original multivalued indication.
		/// </summary>
		public UniDynArray GetSM()
		{
			return GetIndexedField(RecordID, 6);
		}

		public UniDynArray GetSM(string aRecordID)
		{
			return GetIndexedField(aRecordID, 6);
		}

		public void SetSM(UniDynArray aString)
		{
			SetIndexedField(RecordID, aString, 6);
		}
		public void SetSM(string aRecordID, UniDynArray aString)
		{
			SetIndexedField(aRecordID, aString, 6);
		}

		/// <summary>
		// Method:  GetSQLType
		// Action:  gets the SQL data type
		//          of the field
		// passed:  No Arguments 
		// returns: This GetSQLType method returns the 
		//          SQL data type of the field.
		/// </summary>
		public UniDynArray GetSQLType()
		{
			return GetIndexedField(RecordID, 8);
		}

		public UniDynArray GetSQLType(string aRecordID)
		{
			return GetIndexedField(aRecordID, 8);
		}

		public void SetSQLType(UniDynArray aString)
		{
			SetIndexedField(RecordID, aString, 8);
		}
		
		public void SetSQLType(string aString)
		{
			SetIndexedField(RecordID, new UniDynArray(m_Session,aString), 8);
		}
		public void SetSQLType(string aRecordID, UniDynArray aString)
		{
			SetIndexedField(aRecordID, aString, 8);
		}
		
		public void SetSQLType(string aRecordID, string aString)
		{
			SetIndexedField(aRecordID, new UniDynArray(m_Session,aString), 8);
		}
		
		/// <summary>
		// Method:  GetFieldType
		// Action:  gets the type of the field
		// returns: This GetFieldType method returns the type of the field.
		/// </summary>
		public UniDynArray GetFieldType(string aRecordID)
		{
			return GetIndexedField(aRecordID, 1);
		}
		
		public UniDynArray GetFieldType()
		{
			return GetIndexedField(RecordID, 1);
		}

		public void SetType(UniDynArray aString)
		{
			SetIndexedField(RecordID, aString, 1);
		}
		
		public void SetType(string aRecordID, UniDynArray aString)
		{
			SetIndexedField(aRecordID, aString, 1);
		}

		private UniDynArray GetIndexedField(string aRecordID, int aType)
		{
			return ReadField(aRecordID, aType);
		}

		private void SetIndexedField(string aRecordID, UniDynArray aString, int aType)
		{
			WriteField(aRecordID, aType, aString);
		}
	}

}
