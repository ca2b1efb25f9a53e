/*
 * UniDataSet holds a set of records keyed by record ID. Each entry is stored twice: a Hashtable
 * maps the ID to a UniRecord, and an ArrayList keeps the IDs in position order. The full
 * constructor splits three mark-delimited server buffers into one UniRecord per status entry, and
 * the Add and Insert overloads put entries into both collections. CurrentRow is a cursor that
 * Relative and Absolute move and that First, Last, AfterLast and BeforeFirst test. ToString and
 * the Delimited members walk the Hashtable, so their order need not match the ArrayList order used
 * by the integer indexer and the enumerator.
 */
using System;
using System.Collections;
using U2.Data.Client.Common;

namespace U2.Data.Client.UO {
	/// <summary>
	/// Every insertion path calls m_HashList.Add before touching m_IndexList. A duplicate or null
	/// ID therefore fails before the list changes, which keeps both collections the same size.
	/// </summary>
	public sealed class UniDataSet:U2.Data.Client.U2Abstract.U2Root, IEnumerable {
		/// <summary>
		/// Holds the RetData buffer given to the full constructor. It stays null when the set is
		/// built from a session alone.
		/// </summary>
		byte[] m_TotalRecordData = null;

		public byte[] TotalRecordData {
			get {
				return m_TotalRecordData;
			}
			set {
				m_TotalRecordData = value;
			}
		}

		/// <summary>
		/// Maps record ID to the stored UniRecord copy; RowCount is its Count.
		/// </summary>
		Hashtable m_HashList;
		/// <summary>
		/// Record IDs in position order, read by the integer indexer, GetRecord(int),
		/// GetRecordStatus(int) and the enumerator.
		/// </summary>
		ArrayList m_IndexList;
		UniSession m_Session;

		/// <summary>
		/// Each call returns a fresh enumerator positioned before the first record, and it yields
		/// UniRecord objects in m_IndexList order.
		/// </summary>
		public IEnumerator GetEnumerator() {
			return new UniDataSetEnumerator( this );
		}

		public UniDataSet(UniSession pSession) {
			m_Session = pSession;
			m_HashList = new Hashtable();
			m_IndexList = new ArrayList();
		}

		/// <summary>
		/// One record is built per status entry, so RecId, the return data and the return values
		/// must each supply at least that many entries. If any is shorter, the
		/// IndexOutOfRangeException is rethrown as a UniDataSetException.
		/// </summary>
		public UniDataSet(UniSession pSession,string[] RecId, byte [] RetData, byte [] StatusData, byte [] RetValData
			, int optionalRecordSeparator = 0) {
			try {
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo," UniDataSet::UniDataSet(UniSession pSession,string[] RecId, byte [] RetData, byte [] StatusData, byte [] RetValData)");
				m_TotalRecordData = RetData;
				int nRowCount = RecId.Length;
				m_Session = pSession;
				m_HashList = new Hashtable();
				m_IndexList = new ArrayList();

				// The session's IM mark, cast to char, is the separator between records in all
				// three decoded buffers.
				char cDelimiter = (char)pSession.GetIMMark(pSession);

				UniDynArray udaRetData = new UniDynArray(m_Session,RetData);
				// String.Split keeps empty pieces. "A<IM>B" gives ["A","B"], while an empty buffer
				// gives one empty string, and adjacent marks give an empty record.
				string [] sRetData = udaRetData.StringValue.Split(cDelimiter);

				if(sRetData!=null) {
					UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo,"Return Data Count:" + sRetData.Length.ToString());
				}

				UniDynArray udaStatusData = new UniDynArray(m_Session,StatusData);
				string [] sStatusData = udaStatusData.StringValue.Split(cDelimiter);

				if(sStatusData != null) {
					UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo,"Return Sataus Data Count:" + sStatusData.Length.ToString());
				}
				UniDynArray udaRetValData = new UniDynArray(m_Session,RetValData);
				string [] sRetValData = udaRetValData.StringValue.Split(cDelimiter);
				if(sRetValData != null) {
					UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo,"Return Value Data Count:" + sRetValData.Length.ToString());
				}

				if(RecId!=null) {
					UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceInfo,"Total Record IDs:" + RecId.Length.ToString());
				}
				// Example: three status entries read RecId[0..2], sRetData[0..2] and
				// sRetValData[0..2], adding three records in that order.
				for(int i=0; i<sStatusData.Length; i++) {
					UniRecord tmpRec = new UniRecord();
					tmpRec.RecordID = RecId[i];
					tmpRec.Record = new UniDynArray(m_Session, sRetData[i]);
					// Convert.ToInt32 throws FormatException on an empty or non-numeric piece,
					// which aborts the whole construction through the catch below.
					tmpRec.RecordStatus = Convert.ToInt32(sStatusData[i]);
					tmpRec.RecordReturnValue = Convert.ToInt32(sRetValData[i]);
					// Hashtable.Add throws on a repeated ID, so a duplicate anywhere in RecId
					// fails the constructor.
					m_HashList.Add(RecId[i],tmpRec);
					m_IndexList.Add(RecId[i]);
				}
			} 
			catch(Exception exp) {
				// Only the message, source and target site survive; the original exception is not
				// passed on as an inner exception.
				string strErrMsg = exp.Message + " Source: " + exp.Source + " Method: " + exp.TargetSite;
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError,strErrMsg);
				throw new UniDataSetException(strErrMsg);
			}
			UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo," UniDataSet::UniDataSet(UniSession pSession,string[] RecId, byte [] RetData, byte [] StatusData, byte [] RetValData)");
		}

		/// <summary>
		/// Adds the ID with an empty dynamic array, status 0 and return value 0.
		/// </summary>
		public void Add(string pUniRecID) {
			UniDynArray tmpDynArray = new UniDynArray(m_Session,"");
			Add(pUniRecID,tmpDynArray);
		}

		public void Add(string pUniRecID,UniDynArray pUniRecord) {
			UniRecord tmpRec = new UniRecord();
			tmpRec.RecordID = pUniRecID;
			tmpRec.Record = pUniRecord;
			tmpRec.RecordReturnValue = 0;
			tmpRec.RecordStatus = 0; 

			// The string indexer setter appends rather than replaces, so adding an ID that already
			// exists throws UniDataSetException.
			this[pUniRecID] = tmpRec;
		}


		/// <summary>
		/// The entry is keyed by pUniRecID while the stored copy keeps pUniRec.RecordID, so the two
		/// can differ. The copy shares pUniRec's Record object.
		/// </summary>
		public void Add(string pUniRecID,UniRecord pUniRec) {
			try {
				UniRecord tmpRec = new UniRecord();
				tmpRec.RecordID = pUniRec.RecordID;
				tmpRec.Record = pUniRec.Record;
				tmpRec.RecordReturnValue = pUniRec.RecordReturnValue;
				tmpRec.RecordStatus = pUniRec.RecordStatus; 

				m_HashList.Add(pUniRecID,tmpRec);
				m_IndexList.Add(pUniRecID);
			}

			catch(Exception exp) {
				string strErrMsg = exp.Message + " Source: " + exp.Source + " Method: " + exp.TargetSite;
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError,strErrMsg);
				throw new UniDataSetException(strErrMsg);
			}
		}


		public void Add(string pUniRecID,string pRecord) {
			UniDynArray tmpDynArray = new UniDynArray(m_Session,pRecord);
			Add(pUniRecID,tmpDynArray);
		}

		/// <summary>
		/// A negative index is clamped to 0, and an index past RowCount appends through Add. With
		/// RowCount 3, index 5 appends, and index 3 also lands last through ArrayList.Insert.
		/// </summary>
		public void Insert(int pIndexLoc,string pUniRecID, UniDynArray pUniRecord) {
			if(pIndexLoc < 0 ) {
				pIndexLoc = 0;
			}

			if(pIndexLoc > RowCount ) {
				Add(pUniRecID,pUniRecord);
				return;
			}
			try {
				UniRecord tmpRec = new UniRecord();
				tmpRec.RecordID = pUniRecID;
				tmpRec.Record = pUniRecord;
				tmpRec.RecordReturnValue = 0;
				tmpRec.RecordStatus = 0; 

				// Adding to the Hashtable first means a duplicate ID throws before the position
				// list is changed.
				m_HashList.Add(pUniRecID,tmpRec);
				m_IndexList.Insert(pIndexLoc,pUniRecID);
			}

			catch(Exception exp) {
				string strErrMsg = exp.Message + " Source: " + exp.Source + " Method: " + exp.TargetSite;
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError,strErrMsg);
				throw new UniDataSetException(strErrMsg);
			}
		}

		/// <summary>
		/// The dynamic array is built from pRecord before the index is clamped, and both paths then
		/// store that same object.
		/// </summary>
		public void Insert(int pIndexLoc,string pRecID, string pRecord) {
			UniDynArray tmpDynArray = new UniDynArray(m_Session,pRecord);

			if(pIndexLoc < 0 ) {
				pIndexLoc = 0;
			}

			if(pIndexLoc > RowCount ) {
				Add(pRecID,tmpDynArray);
				return;
			}

			try {
				UniRecord tmpRec = new UniRecord();
				tmpRec.RecordID = pRecID;
				tmpRec.Record = tmpDynArray;
				tmpRec.RecordReturnValue = 0;
				tmpRec.RecordStatus = 0; 

				m_HashList.Add(pRecID,tmpRec);
				m_IndexList.Insert(pIndexLoc,pRecID);
			}

			catch(Exception exp) {
				string strErrMsg = exp.Message + " Source: " + exp.Source + " Method: " + exp.TargetSite;
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError,strErrMsg);
				throw new UniDataSetException(strErrMsg);
			}
		}

		/// <summary>
		/// The stored copy takes pRecord.RecordID but is keyed under pRecID, as in Add(string,
		/// UniRecord).
		/// </summary>
		public void Insert(int pIndexLoc,string pRecID, UniRecord pRecord) {
			if(pIndexLoc < 0 ) {
				pIndexLoc = 0;
			}

			if(pIndexLoc > RowCount ) {
				Add(pRecID,pRecord);
				return;
			}

			try {
				UniRecord tmpRec = new UniRecord();
				tmpRec.RecordID = pRecord.RecordID;
				tmpRec.Record = pRecord.Record;
				tmpRec.RecordReturnValue = pRecord.RecordReturnValue;
				tmpRec.RecordStatus = pRecord.RecordStatus;

				m_HashList.Add(pRecID,tmpRec);
				m_IndexList.Insert(pIndexLoc,pRecID);
			}

			catch(Exception exp) {
				// Unlike the other overloads, the wrapped message carries only the original text,
				// without source or method.
				string strErrMsg = exp.Message;
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError,strErrMsg);
				throw new UniDataSetException(strErrMsg);
			}
		}

		/// <summary>
		/// On an empty set this appends directly. Otherwise a fresh enumerator advanced once sits
		/// at position 0, so the record goes to the front.
		/// </summary>
		public void Insert(string pUniRecID,UniDynArray pUniRecord) {
			if(m_IndexList.Count==0 ) {
				Add(pUniRecID, pUniRecord);
				return;
			}
			// The cast holds because GetEnumerator returns UniDataSetEnumerator, whose int Current
			// exposes the position.
			UniDataSetEnumerator tmpEnum = (UniDataSetEnumerator)this.GetEnumerator();
			tmpEnum.MoveNext();
			int tmpIndex = tmpEnum.Current;
			Insert(tmpIndex, pUniRecID, pUniRecord);
		}

		public void Insert(string pUniRecID) {
			Insert(pUniRecID, new UniDynArray(m_Session,String.Empty));
		}

		/// <summary>
		/// The empty-set branch hands the raw string to Add, which builds its own dynamic array.
		/// </summary>
		public void Insert(string pUniRecID,string pRecord) {
			if(m_IndexList.Count==0 ) {
				Add(pUniRecID, pRecord);
				return;
			}
			UniDynArray tmpDynArray = new UniDynArray(m_Session,pRecord);

			UniDataSetEnumerator tmpEnum = (UniDataSetEnumerator)this.GetEnumerator();
			tmpEnum.MoveNext();
			int tmpIndex = tmpEnum.Current;
			Insert(tmpIndex, pUniRecID, tmpDynArray);
		}

		/// <summary>
		/// Same front-insertion rule as the other overloads that take no index.
		/// </summary>
		public void Insert(string pUniRecID,UniRecord pRecord) {
			if(m_IndexList.Count==0 ) {
				Add(pUniRecID, pRecord);
				return;
			}
			UniDataSetEnumerator tmpEnum = (UniDataSetEnumerator)this.GetEnumerator();
			tmpEnum.MoveNext();
			int tmpIndex = tmpEnum.Current;
			Insert(tmpIndex, pUniRecID, pRecord);
		}

		/// <summary>
		/// Returns null rather than throwing when the ID is absent, because the string indexer
		/// getter only logs.
		/// </summary>
		public UniRecord GetRecord(string pUniRecID) {
			return this[pUniRecID];
		}

		/// <summary>
		/// An index outside 0..RowCount-1 throws ArgumentOutOfRangeException from ArrayList, not
		/// UniDataSetException.
		/// </summary>
		public UniRecord GetRecord(int nIndex) {
			string pUniRecID = (string)m_IndexList[nIndex];
			if(pUniRecID!=null) {
				return this[pUniRecID];
			}
			else {
				UniDataSetException udsException = new UniDataSetException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_NOT_FOUND) + " For Index " + nIndex.ToString());
				string strErrMsg = udsException.Message + " Source: " + udsException.Source + " Method: UniDynArray this[string  RecID]"; 
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError,strErrMsg);
				throw udsException;
			}
		}

		/// <summary>
		/// Unlike GetRecord(string), a missing ID here throws UniDataSetException.
		/// </summary>
		public int GetRecordStatus(string pUniRecID) {
			if(m_HashList.Contains(pUniRecID)) {
				return ((UniRecord)m_HashList[pUniRecID]).RecordStatus;
			}
			else {
				UniDataSetException udsException = new UniDataSetException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_NOT_FOUND));
				string strErrMsg = udsException.Message + " Source: " + udsException.Source + " Method: UniDynArray Remove(string pUniRecID)"; 
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError,strErrMsg);
				throw udsException;
			}
		}
		/// <summary>
		/// An out-of-range index throws from the ArrayList before the Contains check runs.
		/// </summary>
		public int GetRecordStatus(int nIndex) {
			string pUniRecID = (string)m_IndexList[nIndex];
			if(m_HashList.Contains(pUniRecID)) {
				return ((UniRecord)m_HashList[pUniRecID]).RecordStatus;
			}
			else {
				UniDataSetException udsException = new UniDataSetException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_NOT_FOUND));
				string strErrMsg = udsException.Message + " Source: " + udsException.Source + " Method: UniDynArray Remove(string pUniRecID)"; 
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError,strErrMsg);
				throw udsException;
			}
		}
		/// <summary>
		/// Concatenates each record's ToString with no separator, in Hashtable order.
		/// </summary>
		public override string ToString() {
			System.Text.StringBuilder strRetString = new System.Text.StringBuilder();

			IDictionaryEnumerator enumerator1 = m_HashList.GetEnumerator();
			
			while(enumerator1.MoveNext()) {
				UniRecord tmpRec = (UniRecord)(enumerator1.Value);
				strRetString.Append(tmpRec.ToString());
			}
			return strRetString.ToString();
		}
		/// <summary>
		/// Shifts CurrentRow and reports whether it lies in 0..RowCount-1; an out-of-range value is
		/// kept. Example: RowCount 3, CurrentRow 2, Relative(1) sets 3, returns false, and
		/// AfterLast becomes true.
		/// </summary>
		public bool Relative(int numRows) {
			CurrentRow +=numRows;
			if(CurrentRow < 0) {
				if(this.First==true) {}//empty statement to placate compiler
				return false;
			}
			else if(CurrentRow >= RowCount) {
				if(this.AfterLast==true) {}//empty statement to placate compiler
				return false;
			}
			return true;
		}
		/// <summary>
		/// A negative rowNum counts from the end. With RowCount 5, Absolute(-1) sets 4 and returns
		/// true, Absolute(-6) sets -1 and returns false, and Absolute(5) returns false.
		/// </summary>
		public bool Absolute(int rowNum) {
			if(rowNum < 0) {
				CurrentRow = RowCount+rowNum;
			}
			else { 
				CurrentRow = rowNum;
			}

			if(CurrentRow < 0) {
				if(this.First==true) {}//empty statement to placate compiler
				return false;
			}
			else if(CurrentRow >= RowCount) {
				if(this.AfterLast==true) {}//empty statement to placate compiler
				return false;;
			}
			return true;
		}
		/// <summary>
		/// ArrayList.Remove drops the first matching ID, which is the only one because the
		/// Hashtable rejects duplicates.
		/// </summary>
		public void Remove(string pUniRecID) {
			if(m_HashList.Contains(pUniRecID)) {
				m_HashList.Remove(pUniRecID);
				m_IndexList.Remove(pUniRecID);
			}
			else {
				UniDataSetException udsException = new UniDataSetException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_NOT_FOUND) + " For Record ID " + pUniRecID);
				string strErrMsg = udsException.Message + " Source: " + udsException.Source + " Method: UniDynArray Remove(string pUniRecID)"; 
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError,strErrMsg);
				throw udsException;
			}
		}
		/// <summary>
		/// CurrentRow is left unchanged, so it may point past the emptied set.
		/// </summary>
		public void Clear() {
			m_HashList.Clear();
			m_IndexList.Clear();
		}
	
		public int RowCount {
			get {
				return m_HashList.Count;
			}
		}
		/// <summary>
		/// Starts at 0 and is set without bounds checks; only the cursor tests interpret it.
		/// </summary>
		int m_CurrentRow;
		public int CurrentRow {
			get {
				return m_CurrentRow;
			}
			set {
				m_CurrentRow = value;
			}
		}
		/// <summary>
		/// The getter builds and logs an exception for a missing ID but returns null. The setter
		/// always appends a copy at the end, keyed by RecID.
		/// </summary>
		public UniRecord this[string RecID] {
			get {
				if(m_HashList.Contains(RecID)) {
					return (UniRecord)m_HashList[RecID];
				}
				else {
					UniDataSetException udsException = new UniDataSetException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_NOT_FOUND) + " For Record ID " + RecID);
					string strErrMsg = udsException.Message + " Source: " + udsException.Source + " Method: UniDynArray this[string  RecID]"; 
					UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError,strErrMsg);
					return null;

				}
			}
			set {
				try {
					UniRecord tmpRec = new UniRecord();
					tmpRec.RecordID = value.RecordID;
					tmpRec.Record = value.Record;
					tmpRec.RecordReturnValue = value.RecordReturnValue;
					tmpRec.RecordStatus = value.RecordStatus;

					m_HashList.Add(RecID,tmpRec);
					m_IndexList.Add(RecID);
				}

				catch(Exception exp) {
					string strErrMsg = exp.Message + " Source: " + exp.Source + " Method: " + exp.TargetSite;
					UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError,strErrMsg);
					throw new UniDataSetException(strErrMsg);
				}
			}
		}

		/// <summary>
		/// Maps a position to its ID through m_IndexList, then looks the record up by that ID.
		/// </summary>
		public UniRecord this[int nIndex] {
			get {
				string pUniRecID = (string)m_IndexList[nIndex];
				if(pUniRecID!=null) {
					return this[pUniRecID];
				}
				else {
					UniDataSetException udsException = new UniDataSetException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_NOT_FOUND) + " For Index " + nIndex.ToString());
					string strErrMsg = udsException.Message + " Source: " + udsException.Source + " Method: UniDynArray this[string  RecID]"; 
					UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError,strErrMsg);
					throw udsException;
				}
			}
		}

		/// <summary>
		/// Joins the Hashtable keys with the session's mark character 0 and then drops the trailing
		/// mark. Example: keys A and B give "A&lt;m&gt;B&lt;m&gt;", which becomes "A&lt;m&gt;B"; an
		/// empty set gives "".
		/// </summary>
		public string DelimitedRecordID {
			get {
				System.Text.StringBuilder strRetString = new System.Text.StringBuilder();
				string idMarkString = "";
				byte[] idMarkByteArray = new byte[1];
				byte idMark = this.m_Session.GetMarkCharacter(0);
				idMarkByteArray[0] = idMark;
				// Encoding.Convert turns the single mark byte from the session encoding into
				// UTF-16, so GetString yields the mark as a .NET string.
				byte[] uniCodeMarkByteArray = System.Text.Encoding.Convert(m_Session.UOEncoding, System.Text.Encoding.Unicode,idMarkByteArray,0,idMarkByteArray.Length);
				idMarkString = System.Text.Encoding.Unicode.GetString(uniCodeMarkByteArray,0,uniCodeMarkByteArray.Length);
				IDictionaryEnumerator enumerator1 = m_HashList.GetEnumerator();
				
				while(enumerator1.MoveNext()) {
					strRetString.Append(enumerator1.Key);
					strRetString.Append(idMarkString);
				}
				int len = strRetString.Length;
				// Removes one UTF-16 char, which matches the trailing mark when the mark decodes
				// to a single char.
				if(len > 0) strRetString.Remove(len-1,1);
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose,"UniDynArray Get DelimitedRecordID is " + strRetString.ToString());
				return strRetString.ToString();
			}
		}
		/// <summary>
		/// Each stored record's RecordID, not the key, is converted to bytes in the session
		/// encoding, with the raw mark byte appended after each.
		/// </summary>
		public byte [] GetDelimitedByteArrayRecordID() {
			byte idMark = this.m_Session.GetMarkCharacter(0);
			byte[] retByteArr = null;
			System.Collections.Generic.List<byte> retByteList = new System.Collections.Generic.List<byte>();
			IDictionaryEnumerator enumerator1 = m_HashList.GetEnumerator();
			
			while(enumerator1.MoveNext()) {
				byte[] tmpByteArray = UniCodeStringToByteArray(((UniRecord)(enumerator1.Value)).RecordID, m_Session.UOEncoding);
				retByteList.AddRange(tmpByteArray);
				retByteList.Add(idMark);
			}
			// Count-1 drops the final mark byte, and Math.Max gives an empty array when the set is
			// empty.
			retByteArr = new byte[Math.Max(retByteList.Count-1,0)];
			retByteList.CopyTo(0,retByteArr,0,retByteArr.Length);
			return retByteArr;
		}

		/// <summary>
		/// Same joining scheme as DelimitedRecordID, applied to each record's Record.ToString.
		/// </summary>
		public string DelimitedRecord {
			get {
				System.Text.StringBuilder strRetString = new System.Text.StringBuilder();
				string idMarkString = "";
				byte[] idMarkByteArray = new byte[1];
				byte idMark = this.m_Session.GetMarkCharacter(0);
				idMarkByteArray[0] = idMark;
				byte[] uniCodeMarkByteArray = System.Text.Encoding.Convert(m_Session.UOEncoding, System.Text.Encoding.Unicode,idMarkByteArray,0,idMarkByteArray.Length);
				idMarkString = System.Text.Encoding.Unicode.GetString(uniCodeMarkByteArray,0,uniCodeMarkByteArray.Length);
				IDictionaryEnumerator enumerator1 = m_HashList.GetEnumerator();
				
				while(enumerator1.MoveNext()) {
					string tmpStr = ((UniRecord)(enumerator1.Value)).Record.ToString();
					strRetString.Append(tmpStr);
					strRetString.Append(idMarkString);
				}
				int len = strRetString.Length;
				if(len > 0) strRetString.Remove(len-1,1);
				return strRetString.ToString();
			}
		}

		/// <summary>
		/// Joins each record's byte form with the raw mark byte, trimming the final one as in
		/// GetDelimitedByteArrayRecordID.
		/// </summary>
		public byte [] GetDelimitedByteArrayRecord() {

			byte idMark = this.m_Session.GetMarkCharacter(0);
			byte[] retByteArr = null;
			System.Collections.Generic.List<byte> retByteList = new System.Collections.Generic.List<byte>();
			IDictionaryEnumerator enumerator1 = m_HashList.GetEnumerator();
			
			while(enumerator1.MoveNext()) {
				UniRecord tmpRecord = (UniRecord)(enumerator1.Value);
				retByteList.AddRange(tmpRecord.Record.ToByteArray());
				retByteList.Add(idMark);
			}
			retByteArr = new byte[Math.Max(retByteList.Count-1,0)];
			retByteList.CopyTo(0,retByteArr,0,retByteArr.Length);
			return retByteArr;
		}
		/// <summary>
		/// True when CurrentRow equals RowCount-1, which on an empty set means CurrentRow -1.
		/// </summary>
		public bool Last {
			get {
				if(CurrentRow == RowCount-1 ) return true;
				return false;
			}
		}

		/// <summary>
		/// Tests only CurrentRow == 0, so it is true even when the set is empty.
		/// </summary>
		public bool First {
			get {
				if(CurrentRow == 0 ) return true;
				return false;
			}
		}
		/// <summary>
		/// True once the cursor has reached or passed RowCount.
		/// </summary>
		public bool AfterLast {
			get {
				if(CurrentRow >= RowCount) return true;
				return false;
			}
		}

		/// <summary>
		/// True for any negative cursor value.
		/// </summary>
		public bool BeforeFirst {
			get {
				if(CurrentRow < 0) return true;
				return false;
			}
		}
		/// <summary>
		/// Copies the bytes from nStartIndex up to the next mark-0 byte, or to the buffer end, and
		/// stores the mark position or -1 in nIndex. Example: [a,b,M,c] from 0 gives [a,b] with
		/// nIndex 2. A nonzero optionalRecordSeparator discards the search, so the rest of the
		/// buffer is returned. Exceptions are logged, and null is returned.
		/// </summary>
		byte[] ExtractRecord(byte[] pSourceByteArray, int nStartIndex, ref int nIndex
			, int optionalRecordSeparator = 0) {
			byte[] extractedRecord = null;
			try {
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo," private byte[] ExtractRecord(byte[] pSourceByteArray,int nStartIndex,ref int nIndex,int optionalRecordSeparator=0)");
				int nFoundAt = 0;
				nFoundAt = Array.IndexOf<byte>(pSourceByteArray, m_Session.GetMarkCharacter(0), nStartIndex);
				if (optionalRecordSeparator != 0)
				{
					//  Stop looking for the delimitter.
					nFoundAt = -1;
				}
				if(nFoundAt!=-1) {
					int recLength = nFoundAt - nStartIndex;
					extractedRecord = new byte[recLength];
					Array.Copy(pSourceByteArray,nStartIndex,extractedRecord,0,recLength);
				}
				else {
					int recLength = pSourceByteArray.Length - nStartIndex;
					extractedRecord = new byte[recLength];
					Array.Copy(pSourceByteArray,nStartIndex,extractedRecord,0,recLength);
				}
				nIndex = nFoundAt;
			}
			catch(Exception exp) {
				string errStr = exp.Message;
				UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceError,errStr);
			}
			UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo," private byte[] ExtractRecord(byte[] pSourceByteArray,int nStartIndex,ref int nIndex,int optionalRecordSeparator=0)");
			return extractedRecord;
		}

		/// <summary>
		/// With a nonzero optionalRecordSeparator, the length becomes Length/pTotlaRecords -
		/// nStartIndex, falling back to the quotient when negative. Example: Length 100 and 4
		/// records give 25, so start 10 copies 15 bytes and start 30 copies 25. nIndex then
		/// receives that length, not a position. A pTotlaRecords of 0 divides by zero, which is
		/// caught, and null is returned.
		/// </summary>
		byte[] ExtractRecord(byte[] pSourceByteArray, int nStartIndex, ref int nIndex, int pTotlaRecords
			, int optionalRecordSeparator = 0) {
			byte[] extractedRecord = null;
			try {
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo," private byte[] ExtractRecord(byte[] pSourceByteArray, int nStartIndex, ref int nIndex, int pTotlaRecords , int optionalRecordSeparator = 0)");
				int nFoundAt = 0;
				nFoundAt = Array.IndexOf<byte>(pSourceByteArray, m_Session.GetMarkCharacter(0), nStartIndex);
				if (optionalRecordSeparator != 0)
				{
					//  Stop looking for the delimitter.
					nFoundAt = -1;
				}
				if(nFoundAt!=-1) {
					int recLength = nFoundAt - nStartIndex;
					extractedRecord = new byte[recLength];
					Array.Copy(pSourceByteArray,nStartIndex,extractedRecord,0,recLength);
				}
				else if(optionalRecordSeparator!=0) {
					int nApproxLimit = pSourceByteArray.Length/pTotlaRecords;
					int recLength = nApproxLimit-nStartIndex;
					if(recLength<0) recLength = nApproxLimit;
					extractedRecord = new byte[recLength];
					Array.Copy(pSourceByteArray,nStartIndex,extractedRecord,0,recLength);
					nFoundAt = recLength;
				}
				else {
					int recLength = pSourceByteArray.Length - nStartIndex;
					extractedRecord = new byte[recLength];
					Array.Copy(pSourceByteArray,nStartIndex,extractedRecord,0,recLength);
				}
				nIndex = nFoundAt;
			}
			catch(Exception exp) {
				string errStr = exp.Message;
				UniTrace.WriteDataIf(UniTrace.UniTraceSwitch.TraceError,errStr);
			}
			UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo," private byte[] ExtractRecord(byte[] pSourceByteArray, int nStartIndex, ref int nIndex, int pTotlaRecords , int optionalRecordSeparator = 0)");
			return extractedRecord;
		}

		/// <summary>
		/// position starts at -1. MoveNext is bounded by the Hashtable count, and records are read
		/// through m_IndexList at the current position. The enumerator reads the live collections,
		/// so changes made during iteration are visible.
		/// </summary>
		class UniDataSetEnumerator : IEnumerator {
			UniDataSet t;
			int position = -1;
			public UniDataSetEnumerator(UniDataSet t ) {
				this.t = t;
			}
			public bool MoveNext() {
				if(position < t.m_HashList.Count-1) {
					position++;
					return true;
				}
				else {
					return false;
				}
			}
			public void Reset() {
				position = -1;
			}
			/// <summary>
			/// Before the first MoveNext, position -1 makes the ArrayList indexer throw
			/// ArgumentOutOfRangeException.
			/// </summary>
			object IEnumerator.Current {
				get {
					string recId = (string)t.m_IndexList[position];
					return (UniRecord)(t.m_HashList[recId]);
				}
			}
			/// <summary>
			/// Exposes the raw position as an int, which Insert(string, …) reads after one MoveNext
			/// to get index 0.
			/// </summary>
			public int Current {
				get {
					return position;
				}
				set {
					position = value;
				}
			}
		} 
	}
}
