using System;
using System.Collections;
using System.Collections.Generic;
using U2.Data.Client.Common;
using System.Text;
using U2.Data.Client.U2Abstract;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace U2.Data.Client.UO
{
	/// <summary>
	/// Common UniData/UniVerse function equivalents for C# using System.String
	/// </summary>
	/// <remarks>
	/// <para>
	/// U2Data.Client provides a .NET interface to UniData and UniVerse servers. It has no dependencies on other U2 software. Because it is a pure-managed
	/// .NET implementation, U2Data.Client runs on all platforms supported by Microsoft's .NET Framework and Mono.
	/// </para>
	/// <para>
	/// You can retrieve UniData/UniVerse data using SQL-like mechanisms via the ExecuteTable methods, or expose a UniFile object directly and read it one record at a time using normal 
	/// U2 I/O mechanisms. You can retrieve DataSets via SQL mechanisms or ADO.NET's DataAdapter mechanism for executing SELECT statements
	/// against a UniFile object. Developers can directly execute TCL commands and BASIC subroutines on ther server. Server Subroutines can be
	/// called with variable length lists of arguments, both by value and by reference, and arguments can be binary or string.
	/// U2Data.Client also provides support for U2 <I>streaming</I> lists and retrieving a single list one item 
	/// at a time.
	/// </para>
	/// </remarks>
	public sealed class UniDynArray : U2Root
	{
		#region InstanceMembers
		//Instance members
		private byte[] m_Value;
		/// <summary>
		/// Parsed form of m_Value: fields, each a list of values, each a list of subvalues held as
		/// raw bytes. A non-empty record always parses to at least one field holding one value
		/// holding one subvalue, which may be empty.
		/// </summary>
		private List<List<List<byte[]>>> m_DynArray;
		/// <summary>
		/// True while m_DynArray matches m_Value. It is cleared whenever m_Value is set directly,
		/// so the next CheckArrayState reparses.
		/// </summary>
		private bool m_IsArrayActive;
		/// <summary>
		/// True while m_Value matches m_DynArray. Mutators clear it, and ToByteArray rejoins the
		/// lists only while it is false.
		/// </summary>
		private bool m_IsByteArrayActive;
		private UniSession m_Session;
		private int m_FileEncryptionType;
		private bool m_bUseEmptyStringOnInsert;
		private Encoding m_Encoding = Encoding.Default;
		/// <summary>
		/// Indexed as in GetMarkCharacter: 0 item, 1 field, 2 value, 3 subvalue, 4 text, 5 SQL
		/// null, matching the *AsString properties. It is used whenever no active session supplies
		/// the marks.
		/// </summary>
		private byte[] m_UniMarkCharacters = UniTokens.defaultMarkArray;
		private bool m_UseSession = true;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a UniDynArray 
		/// </summary>
		/// <param name="aSession"></param>
		public UniDynArray(UniSession aSession)
		{			
			InitDefaultValues(aSession,string.Empty);
		}

		private UniDynArray(Encoding pEnc)
		{
			InitDefaultValues(pEnc, null, string.Empty);
		}

		private UniDynArray(Encoding pEnc, byte[] Marks, string pString)
		{
			InitDefaultValues(pEnc, Marks, pString);
		}

		/// <summary>
		/// Returns the number of field marks ("|") in the string, where:
		/// <list type="">
		///		<item>A nonexistent string has no field marks</item>		
		///		<item>A string of fewer than three characters has no field marks</item>
		///		<item>The minimum number returned is zero, which indicates the existence of a nonempty string that contains no field marks</item>
		/// </list>
		/// </summary>
		/// <param name="aField">The field number to check for a <c>FieldMark</c></param>
		/// <param name="aValue">The value number to check for a <c>ValueMark</c></param>
		/// <param name="aSubValue">The subvalue number to check for a <c>SubValueMark</c></param>
		public int Count(int aField, int aValue, int aSubValue)
		{
			// Passes 0 as the out-of-range result. See CountMarks.
			return this.CountMarks( aField, aValue, aSubValue, 0 );
		}

		/// <summary>
		/// Initializes a UniDynArray 
		/// </summary>
		/// <param name="aSession"></param>
		public UniDynArray(UniSession aSession, byte[] pData )
		{				
			// A session without an RPC connection is rejected the same way as a null one. The
			// error is traced before it is thrown.
			if (aSession == null || ((aSession.UniRPCConnection == null)))
			{			
				UniDynArrayException aUniDynArrayException = new UniDynArrayException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_UVR_NO_SESSION));
				string errorMessage = aUniDynArrayException.Message + " Source: " + aUniDynArrayException.Source + " Method: UniCommand(UniSession aSession)";
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError	,errorMessage  );
				throw aUniDynArrayException;
			}

			m_Session = aSession;
			m_FileEncryptionType = aSession.EncryptionType;
			// A null pData throws here. m_Value is still null in a new instance, so the code below
			// only copies pData, and the instance never shares the caller's buffer.
			int myDataLength = pData.Length;
			int currentDataSize = 0;
			byte[] aByte = null;
			if (m_Value==null)     // If the current dynamic array is blank
			{
				aByte = new byte[myDataLength+currentDataSize];
			}
			else
			{
				currentDataSize = m_Value.Length;
				aByte = new byte[myDataLength+currentDataSize];
			}
			Array.Copy(pData,0,aByte,currentDataSize,myDataLength);
			m_Value = aByte;
			// Only the byte form is valid now. m_DynArray is built on first structural access.
			m_IsArrayActive=false;					
			m_IsByteArrayActive = true;
			// Marks and encoding are taken from the session so parsing still works once the
			// session is no longer active.
			m_UniMarkCharacters = m_Session.SessionMarks;
			m_Encoding = m_Session.UOEncoding;
		}

		private UniDynArray(Encoding pEnc, byte[] pData)
		{		
			m_Session = null;
			m_Encoding = pEnc;			
			m_FileEncryptionType = 0;

			int myDataLength = pData.Length;
			int currentDataSize = 0;
			byte[] aByte = null;
			if (m_Value==null)     // If the current dynamic array is blank
			{
				aByte = new byte[myDataLength+currentDataSize];
			}
			else
			{
				currentDataSize = m_Value.Length;
				aByte = new byte[myDataLength+currentDataSize];
			}
			Array.Copy(pData,0,aByte,currentDataSize,myDataLength);
			m_Value = aByte;
			m_IsArrayActive=false;					
			m_IsByteArrayActive = true;
		}

		private UniDynArray(Encoding pEnc, byte[] pMarks, byte[] pData)
		{		
			m_Session = null;

			// A null pMarks keeps the default mark table.
			if (pMarks != null)
				m_UniMarkCharacters = pMarks;

			m_Encoding = pEnc;			
			m_FileEncryptionType = 0;

			int myDataLength = pData.Length;
			int currentDataSize = 0;
			byte[] aByte = null;
			if (m_Value==null)     // If the current dynamic array is blank
			{
				aByte = new byte[myDataLength+currentDataSize];
			}
			else
			{
				currentDataSize = m_Value.Length;
				aByte = new byte[myDataLength+currentDataSize];
			}
			Array.Copy(pData,0,aByte,currentDataSize,myDataLength);
			m_Value = aByte;
			m_IsArrayActive=false;					
			m_IsByteArrayActive = true;
		}

		/// <summary>
		/// Initializes a UniDynArray 
		/// </summary>
		/// <param name="aSession"></param>
		public UniDynArray(UniSession aSession, string pString)
		{			
			InitDefaultValues(aSession,pString);
		}

		private UniDynArray(Encoding pEnc,string pString)
		{
			InitDefaultValues(pEnc, null, pString);
		}


		/// <summary>
		/// Counts the number of value marks present in a field
		/// </summary>
		/// <param name="aField">int aField: the field number</param>
		/// <param name="aValue">int aValue: the value of the DynArray</param>
		/// <returns>
		/// Returns the number of value marks in a field
		/// equivalent to DCOUNT( @RECORD<aField>, @VM)
		/// </returns>
		public int Count(int aField, int aValue)
		{
			return Count(aField, aValue,0);
		}

		/// <summary>
		/// Counts the number of field marks in a DynArray
		/// </summary>
		/// <param name="aField">The field number</param>
		/// <returns>Equivalent to DCOUNT( @RECORD<aField>, @FM)</returns>
		public int Count(int aField)
		{
			return CountMarks(aField,0,0,0);
		}

		/// <summary>
		/// Counts the number of marks ("|") in the string
		/// </summary>
		/// <returns>Returns DCOUNT(@RECORD, @FM) </returns>
		public int Count()
		{
			return CountMarks(0,0,0,0);
		}

		/// <summary>
		/// Returns the number of instances of a particular mark present in a multileveled dynamic array.
		/// </summary>
		/// <param name="aField">The field number</param>
		/// <param name="aValue">The value number</param>
		/// <param name="aSubValue">The subvalue number</param>
		/// <returns>
		/// DCOUNT(dynArray, aField, aValue, aSubValue)
		/// </returns>
		public int Dcount(int aField, int aValue, int aSubValue)
		{
			// Dcount returns (at least) 1 if the string is present (not empty)
			if (this.ToByteArray().Length == 0)
				return 0;

			// With except_val at -1, an out-of-range position comes out as 0 after the increment.
			return CountMarks(aField, aValue, aSubValue, -1) + 1;	
		}

		/// <summary>
		/// Returns the number of values in a particular field
		/// </summary>
		/// <param name="aField">The field number</param>
		/// <param name="aValue">The value number</param>
		/// <returns>
		/// DCOUNT(dynArray, aField, aValue)
		/// </returns>
		public int Dcount(int aField, int aValue)
		{
			return Dcount(aField,aValue,0);
		}

		/// <summary>
		/// Returns the number of fields in the string, where:
		/// <list type="">
		///		<item>If the string does not exist, DCOUNT returns a 0 (zero)</item>		
		///		<item>If the string contains no field marks ("|"), DCOUNT returns a 1 (one)</item>
		///		<item>If the string contains any number of field marks, DCOUNT returns the number of fields, which is one more than the number of field marks</item>
		/// </list>
		/// </summary>
		/// <param name="aField">The field number</param>
		/// <returns>
		/// DCOUNT( dynArray, aField )
		/// </returns>
		public int Dcount(int aField)
		{
			return Dcount(aField,0,0);
		}

		/// <summary>
		/// Returns the number of fields in the DynArray
		/// </summary>
		/// <returns>
		/// DCOUNT( dynArray )
		/// </returns>
		public int Dcount()
		{
			return Dcount(0,0,0);
		}

		/// <summary>
		/// Deletes a value in a multi-dimensioned DynArray.
		/// </summary>
		/// <param name="aField">The field number</param>
		/// <param name="aValue">The value number</param>
		/// <param name="aSubValue">The subvalue number</param>
		public void Delete(int aField, int aValue, int aSubValue)
		{		
			UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo,"Delete( int aField, int aValue, int aSubValue )");

			// Check to see if there are any changes made to the internal string representation of m_Value and
			// keep them in our multileveled array m_DynArray
			this.CheckArrayState(false);

			// Out-of-range or non-positive positions leave the array unchanged. Only an actual
			// removal marks m_Value stale.
			if ((aField <=0) || (aField > m_DynArray.Count))
			{
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose,"UniDynArray::Delete( int aField, int aValue, int aSubValue ) Return from ( aField <= 0 ) || ( aField > m_DynArray.Count )");	
				return;
			}
			else if(aValue == 0)
			{
				// Value 0 removes the whole field, so the numbers of all later fields drop by one.
				m_DynArray.RemoveAt(aField-1);
				m_IsByteArrayActive = false;
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose,"UniDynArray::Delete( int aField, int aValue, int aSubValue ) Return from aValue == 0 ");	
				return;
			}
			else
			{	
				List<List<byte[]>> fieldVector = m_DynArray[aField -1];
				// A negative value leaves the array unchanged.
				if ((aValue < 0 ) || (aValue > fieldVector.Count))
				{
					UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose,"UniDynArray::Delete( int aField, int aValue, int aSubValue ) Return from ( aValue < 0 ) || ( aValue > fieldVector.Count)");	
					return;
				}
				else if (aSubValue == 0)
				{
					fieldVector.RemoveAt(aValue-1);					
					m_IsByteArrayActive = false;
					UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose,"UniDynArray::Delete( int aField, int aValue, int aSubValue ) Return from aSubValue == 0");	
					return;
				}
				else
				{
					List<byte[]> valueVector = fieldVector[aValue -1];
					if((aSubValue < 0) || (aSubValue > valueVector.Count))
					{
						UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose,"UniDynArray::Delete( int aField, int aValue, int aSubValue ) Return from ( aSubValue < 0 ) || ( aSubValue > valueVector.Count )");
						return;
					}
					else
					{
						m_IsByteArrayActive = false;
						valueVector.RemoveAt(aSubValue -1);
					}
				}
			}
			UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo,"Delete( int aField, int aValue, int aSubValue )");
		}

		/// <summary>
		/// Deletes a multi-dimensioned DynArray
		/// </summary>
		/// <param name="aField">The field number</param>
		/// <param name="aValue">The value number</param>
		public void Delete(int aField, int aValue)
		{
			Delete(aField, aValue, 0);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		public void Delete(int aField)
		{
			Delete(aField, 0,0);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aSubValue"></param>
		/// <returns></returns>
		public UniDynArray Extract(int aField, int aValue, int aSubValue)
		{
			List<List<byte[]>> fieldVector;
			List<byte[]> valueVector;
			List<byte> theValues = new List<byte>();

			// -1 returns this instance itself, so later changes to the result also change this
			// array.
			if(aField == -1)
				return this;
		
			// Check to see if there are any changes made to the internal string representation of m_Value and
			// keep them in our multileveled array m_DynArray
			this.CheckArrayState(false);
				
			// Any position past the last field gives an empty result rather than an exception.
			if ((aField > m_DynArray.Count) || (aField < -1))
			{				
				// Return an empty string
				if(m_Session!=null)
				{
					// Results carry the active session when there is one, otherwise this
					// instance's encoding and marks, so they parse with the same marks.
					if (m_Session.IsActive)
					{
						return new UniDynArray(m_Session,string.Empty);	
					}
					else
					{				
						return new UniDynArray(m_Encoding, m_UniMarkCharacters, string.Empty);	
					}
				}
				else
				{
					return new UniDynArray(m_Encoding, m_UniMarkCharacters, string.Empty);	
				}				
			}
			else
			{				
				// Field 0 with a nonzero value or subvalue is read as field 1. With both zero the
				// result is empty, not the whole record.
				if (aField == 0)
				{
					if ((aValue == 0) && (aSubValue == 0))
					{						
						if(m_Session!=null)
						{
							if (m_Session.IsActive)
							{
								return new UniDynArray(m_Session,string.Empty);	
							}
							else
							{				
								return new UniDynArray(m_Encoding, m_UniMarkCharacters, string.Empty);	
							}
						}
						else
						{
							return new UniDynArray(m_Encoding, m_UniMarkCharacters, string.Empty);	
						}						
					}
					else
						aField = 1;
				}
				fieldVector = m_DynArray[aField -1];
				if ((aValue == 0) && (aSubValue == 0))
				{					
					// Rebuilds the field from its parts, with subvalue marks between subvalues and
					// value marks between values, and no field mark.
					int fieldCount = fieldVector.Count;
					for(int i =0; i < fieldCount; ++i)
					{
						valueVector = fieldVector[i];							
						int valueCount = valueVector.Count;
						for (int j=0; j< valueCount; j++)
						{														
							byte[] subValue = valueVector[j];																
							theValues.AddRange(subValue);
							if (j != valueCount -1)
								theValues.Add(GetMarkCharacter(3));
						}
											
						if (i != fieldCount -1)
							theValues.Add(GetMarkCharacter(2));
					}

					byte[] thevaluesArray = new byte[theValues.Count];
					theValues.CopyTo(thevaluesArray);

					if(m_Session!=null)
					{
						if (m_Session.IsActive)
						{
							return new UniDynArray(m_Session,thevaluesArray);	
						}
						else
						{				
							return new UniDynArray(m_Encoding, m_UniMarkCharacters, thevaluesArray);	
						}
					}
					else
					{
						return new UniDynArray(m_Encoding, m_UniMarkCharacters, thevaluesArray);	
					}											
				}
				
				// Value 0 with a nonzero subvalue addresses value 1.
				if (aValue == 0)				
					aValue = 1;
				
				if ((aValue > fieldVector.Count) || (aValue <0))
				{
					// Return an empty string
					if(m_Session!=null)
					{
						if (m_Session.IsActive)
						{
							return new UniDynArray(m_Session,string.Empty);	
						}
						else
						{				
							return new UniDynArray(m_Encoding, m_UniMarkCharacters, string.Empty);	
						}
					}
					else
					{				
						return new UniDynArray(m_Encoding, m_UniMarkCharacters, string.Empty);	
					}									
				}
				else
				{
					valueVector = fieldVector[aValue -1];
					if(aSubValue == 0)
					{					
						int valueCount = valueVector.Count;
						for (int j=0; j< valueCount; j++)
						{														
							byte[] subValue = valueVector[j];																
							theValues.AddRange(subValue);
							if (j != valueCount -1)							
								theValues.Add(GetMarkCharacter(3));
						}
						byte[] thevaluesArray = new byte[theValues.Count];
						theValues.CopyTo(thevaluesArray);

						if(m_Session!=null)
						{
							if (m_Session.IsActive)
							{
								return new UniDynArray(m_Session,thevaluesArray);	
							}
							else
							{				
								return new UniDynArray(m_Encoding, m_UniMarkCharacters, thevaluesArray);	
							}
						}
						else
						{				
							return new UniDynArray(m_Encoding, m_UniMarkCharacters, thevaluesArray);	
						}												
					}					

					if ((aSubValue > valueVector.Count) || (aSubValue <0))
					{
						// Return an empty string
						if(m_Session!=null)
						{
							if (m_Session.IsActive)
							{
								return new UniDynArray(m_Session,string.Empty);	
							}
							else
							{				
								return new UniDynArray(m_Encoding, m_UniMarkCharacters, string.Empty);					
							}
						}
						else
						{
							return new UniDynArray(m_Encoding, m_UniMarkCharacters, string.Empty);								
						}									
					}
					else
					{
						// The new instance copies these bytes, so changes to it do not reach this
						// array.
						byte[] theValue = valueVector[aSubValue-1];
						
						if(m_Session!=null)
						{
							if (m_Session.IsActive)
							{
								return new UniDynArray(m_Session,theValue);	
							}
							else
							{				
								return new UniDynArray(m_Encoding, m_UniMarkCharacters, theValue);
							}
						}
						else
						{
							return new UniDynArray(m_Encoding, m_UniMarkCharacters, theValue);	
						}						
					}
				}										
			}		
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <returns></returns>
		public UniDynArray Extract(int aField, int aValue)
		{
			return Extract(aField, aValue,0);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <returns></returns>
		public UniDynArray Extract(int aField)
		{
			return Extract(aField, 0,0);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aSubValue"></param>
		/// <param name="insertString"></param>
		public void Insert(int aField, int aValue, int aSubValue, string insertString)
		{			
			// A null insertString throws here, before any state changes. Empty input is dropped
			// unless UseEmptyStringOnInsert is set.
			if((insertString.Length == 0  ) && !m_bUseEmptyStringOnInsert)
			{
				// We shouldn't be adding empty strings unless specifically told to
				// Checks for m_bUseEmptyStringOnInsert which specifies whether or not to allow adding in empty strings
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose,"UniDynArray::Insert( int aField, int aValue, int aSubValue, string insertString ) Return from insertString.Equals(\"\") ");
				return;
			}

			// Check to see if there are any changes made to the internal string representation of m_Value and
			// keep them in our multileveled array m_DynArray
			// For Insert, always use the m_Value instead
			CheckArrayState(true);
			
			// A negative field appends a new last field. Field 0 inserts before the current first
			// field.
			if (aField < 0) 
			{		
				List<List<byte[]>> nv = new List<List<byte[]>>();
				List<byte[]> nv2 = new List<byte[]>();
				m_DynArray.Add(nv);			
				nv.Add(nv2);			
				nv2.Add(UniCodeStringToByteArray(m_Encoding,insertString));			

				//if the inserted item contains marks then regenerate the items using the marks
				if(HasMarkCharacters(UniCodeStringToByteArray(m_Encoding, insertString)))
				{
					RegenerateDynArray();
				}

			}
			else if (aField == 0)
			{				
				List<List<byte[]>> nv = new List<List<byte[]>>();
				List<byte[]> nv2 = new List<byte[]>();
				m_DynArray.Insert(0, nv);			
				nv.Insert(0,nv2);								
				byte[] insString =UniCodeStringToByteArray(m_Encoding, insertString);
				nv2.Add(insString);			
				//if the inserted item contains marks then regenerate the items using the marks
				if(HasMarkCharacters(UniCodeStringToByteArray(m_Encoding, insertString)))
				{
					RegenerateDynArray();
				}
				
			}
			else
			{	
				
				// Need to fill with blanks because .NET does
				// not zero-fill missing values
				
				if ( aField > m_DynArray.Count )							
				{	
					// Pads with fields holding one empty subvalue up to aField-1. Example: with 2
					// fields, Insert(5, "X") adds empty fields 3 and 4, then puts X in field 5.
					for(int i= m_DynArray.Count; i<aField-1; i++)
					{		
						List<List<byte[]>> nv = new List<List<byte[]>>();
						List<byte[]> nv2 = new List<byte[]>();
						m_DynArray.Add(nv);			
						nv.Add(nv2);			
						nv2.Add(UniCodeStringToByteArray(m_Encoding,string.Empty));			
					}	
					// When a value or subvalue is addressed, an empty field with no values is
					// added so that m_DynArray[aField-1] exists below.
					if((aValue != 0) || (aSubValue != 0))
					{										
						List<List<byte[]>> nv = new List<List<byte[]>>();						
						m_DynArray.Add(nv);											
					}					
				}					
				
				// A whole-field insert shifts the existing field aField and all later fields down
				// by one.
				if ((aValue== 0) && (aSubValue == 0))
				{					
					List<List<byte[]>> nv = new List<List<byte[]>>();
					List<byte[]> nv2 = new List<byte[]>();
					m_DynArray.Insert(aField-1, nv);												
					nv.Insert(0,nv2);			
					nv2.Add(UniCodeStringToByteArray(m_Encoding, insertString));					
					//if the inserted item contains marks then regenerate the items using the marks
					if(HasMarkCharacters(UniCodeStringToByteArray(m_Encoding, insertString)))
					{
						RegenerateDynArray();
					}
					return;
				}
				if (aValue == 0)
				{
					aValue = 1;
				}

				List<List<byte[]>> fv = m_DynArray[aField -1];
									
				if (aValue < 0)
				{
					// A negative value appends after the last value.
					aValue = fv.Count + 1;
				}
				if (aValue > fv.Count)
				{	
					// Pads missing values with one empty subvalue each up to aValue-1. If a
					// subvalue is addressed, one more value with no subvalues is added to hold it.
					for(int i =fv.Count; i<aValue-1; i++)
					{												
						List<byte[]> nv2 = new List<byte[]>();
						fv.Add(nv2);			
						nv2.Add(UniCodeStringToByteArray(m_Encoding,string.Empty));			
					}		
					
					if(aSubValue != 0)
					{	
						List<byte[]> nv2 = new List<byte[]>();
						fv.Add(nv2);
					}						
				}

				if (aSubValue == 0)
				{									
					// A field whose only value is one empty subvalue is overwritten in place
					// instead of shifted. This way, inserting into an empty field leaves no
					// trailing empty value.
					if((fv.Count == 1) && (aValue == 1)) // Make sure the only value is placed in the first element
					{						
						List<byte[]> ff = fv[aValue-1];
						byte[] subVal = ff[0];										
						if(subVal.Length == 0)							
						{
							ff.Clear();
							ff.Add(UniCodeStringToByteArray(m_Encoding, insertString));
						}
						else
						{													
							List<byte[]> newUpdate = new List<byte[]>();
							fv.Insert(aValue -1, newUpdate);				
							newUpdate.Add(UniCodeStringToByteArray(m_Encoding, insertString));
						}
					}
					else
					{
						List<byte[]> newUpdate = new List<byte[]>();
						fv.Insert(aValue -1, newUpdate);				
						newUpdate.Add(UniCodeStringToByteArray(m_Encoding, insertString));
					}
					
					//if the inserted item contains marks then regenerate the items using the marks
					if(HasMarkCharacters(UniCodeStringToByteArray(m_Encoding, insertString)))
					{
						RegenerateDynArray();
					}
					return;
				}

				List<byte[]> vv = fv[aValue-1];
				if (aSubValue < 0)
				{
					byte[] blank = UniCodeStringToByteArray(m_Encoding, string.Empty);
					byte[] zv = null;					
					if(vv.Count > 0)
						zv = vv[0];

					if((zv != null) && (vv.Count == 1) && (blank.Length == vv.Count))						
					{												
						vv[0] = UniCodeStringToByteArray(m_Encoding, insertString);						
					}
					else if((zv != null) && zv.Length != 0)					
						vv.Add(UniCodeStringToByteArray(m_Encoding, insertString));
						
					else if(vv.Count ==0)
						vv.Add(UniCodeStringToByteArray(m_Encoding, insertString));
					else
						vv[0] = UniCodeStringToByteArray(m_Encoding, insertString);
				}
				else
				{
					// Fill
					if (aSubValue > vv.Count)
					{	
						// Pads missing subvalues with empty ones up to aSubValue-1, so the insert
						// below lands at position aSubValue.
						for(int i =vv.Count; i<aSubValue-1; i++)
						{											
							vv.Add(UniCodeStringToByteArray(m_Encoding,string.Empty));			
						}						
					}

					byte[] blank = UniCodeStringToByteArray(m_Encoding,string.Empty);
					byte[] zv = null;

					if(vv.Count > 0)
						zv = vv[0];

					// A value holding one empty subvalue is overwritten instead of shifted down.
					if((zv != null) && (vv.Count == 1) && (blank.Length == zv.Length))						
					{						
						vv[0] = UniCodeStringToByteArray(m_Encoding, insertString);												
					}
					else
					{
						vv.Insert(aSubValue-1, UniCodeStringToByteArray(m_Encoding, insertString));	
					}
				}
				
				//if the inserted item contains marks then regenerate the items using the marks
				if(HasMarkCharacters(UniCodeStringToByteArray(m_Encoding, insertString)))
				{
					RegenerateDynArray();
				}					
			}						
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aSubValue"></param>
		/// <param name="pByteArray"></param>
		public void Insert(int aField, int aValue, int aSubValue, byte[] pByteArray)
		{
			// A null pByteArray throws here. The lists keep a reference to pByteArray rather than
			// a copy, so the caller should leave it unchanged afterwards.
			if(( pByteArray.Length == 0 ) && !m_bUseEmptyStringOnInsert)
			{
				// We shouldn't be adding empty strings unless specifically told to
				// Checks for m_bUseEmptyStringOnInsert which specifies whether or not to allow adding in empty strings
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose,"UniDynArray::Insert( int aField, int aValue, int aSubValue, string insertString ) Return from insertString.Equals(\"\") ");
				return;
			}

			// Check to see if there are any changes made to the internal string representation of m_Value and
			// keep them in our multileveled array m_DynArray
			// For Insert, always use the m_Value instead
			CheckArrayState(true);
			
			if (aField < 0) 
			{		
				List<List<byte[]>> nv = new List<List<byte[]>>();
				List<byte[]> nv2 = new List<byte[]>();
				m_DynArray.Add(nv);			
				nv.Add(nv2);			
				nv2.Add(pByteArray);			

				//if the inserted item contains marks then regenerate the items using the marks
				if(HasMarkCharacters(pByteArray))
				{
					RegenerateDynArray();
				}

			}
			else if (aField == 0)
			{				
				List<List<byte[]>> nv = new List<List<byte[]>>();
				List<byte[]> nv2 = new List<byte[]>();
				m_DynArray.Insert(0, nv);			
				nv.Insert(0,nv2);								
				nv2.Add(pByteArray);			
				//if the inserted item contains marks then regenerate the items using the marks
				if(HasMarkCharacters(pByteArray))
				{
					RegenerateDynArray();
				}
				
			}
			else
			{	
				
				// Need to fill with blanks because .NET does
				// not zero-fill missing values
				
				if ( aField > m_DynArray.Count )							
				{	
					for(int i= m_DynArray.Count; i<aField-1; i++)
					{		
						List<List<byte[]>> nv = new List<List<byte[]>>();
						List<byte[]> nv2 = new List<byte[]>();
						m_DynArray.Add(nv);			
						nv.Add(nv2);			
						nv2.Add(UniCodeStringToByteArray(m_Encoding,string.Empty));			
					}	
					if((aValue != 0) || (aSubValue != 0))
					{										
						List<List<byte[]>> nv = new List<List<byte[]>>();						
						m_DynArray.Add(nv);											
					}					
				}					
				
				if ((aValue== 0) && (aSubValue == 0))
				{					
					List<List<byte[]>> nv = new List<List<byte[]>>();
					List<byte[]> nv2 = new List<byte[]>();
					m_DynArray.Insert(aField-1, nv);												
					nv.Insert(0,nv2);			
					nv2.Add(pByteArray);					
					//if the inserted item contains marks then regenerate the items using the marks
					if(HasMarkCharacters(pByteArray))
					{
						RegenerateDynArray();
					}
					return;
				}
				if (aValue == 0)
					aValue = 1;

				List<List<byte[]>> fv = m_DynArray[aField -1];
									
				if (aValue < 0)
				{
					aValue = fv.Count + 1;
				}
				if (aValue > fv.Count)
				{	
					for(int i =fv.Count; i<aValue-1; i++)
					{												
						List<byte[]> nv2 = new List<byte[]>();
						fv.Add(nv2);			
						nv2.Add(UniCodeStringToByteArray(m_Encoding,string.Empty));			
					}			
					
					if(aSubValue != 0)
					{	
						List<byte[]> nv2 = new List<byte[]>();
						fv.Add(nv2);
					}						
				}

				if(aSubValue == 0)
				{														
					List<byte[]> newUpdate = new List<byte[]>();
					fv.Insert(aValue -1, newUpdate);				
					newUpdate.Add(pByteArray);
					//if the inserted item contains marks then regenerate the items using the marks
					if(HasMarkCharacters(pByteArray))
					{
						RegenerateDynArray();
					}
					return;					
				}

				List<byte[]> vv = fv[aValue-1];
				if (aSubValue < 0)
				{
					byte[] blank = UniCodeStringToByteArray(m_Encoding, string.Empty);
					byte[] zv = null;					
					if(vv.Count > 0)
						zv = (byte[])vv[0];

					// A negative subvalue appends, except that a value holding one empty subvalue
					// is overwritten.
					if((zv != null) && (vv.Count == 1) && (blank.Length == zv.Length))						
					{												
						vv[0] = pByteArray;						
					}					
					else
						vv.Add(pByteArray);						
				}
				else
				{
					// Fill
					if (aSubValue > vv.Count)
					{	
						for(int i =vv.Count; i<aSubValue-1; i++)
						{											
							vv.Add(UniCodeStringToByteArray(m_Encoding,string.Empty));			
						}						
					}

					byte[] blank = UniCodeStringToByteArray(m_Encoding,string.Empty);
					byte[] zv = null;

					if(vv.Count > 0)
						zv = vv[0];

					if((zv != null) && (vv.Count == 1) && (blank.Length == zv.Length))						
					{						
						vv[0] = pByteArray;												
					}
					else
					{
						vv.Insert(aSubValue-1, pByteArray);	
					}
				}
				
				//if the inserted item contains marks then regenerate the items using the marks
				if(HasMarkCharacters(pByteArray))
				{
					RegenerateDynArray();
				}					
			}						
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aSubValue"></param>
		/// <param name="aUniDynArray"></param>
		public void Insert(int aField, int aValue, int aSubValue, UniDynArray aUniDynArray)
		{
			byte[] itemArray = aUniDynArray.ToByteArray();			
			Insert(aField, aValue, aSubValue, itemArray);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aString"></param>
		public void Insert(int aField, int aValue, string aString)
		{
			Insert(aField, aValue, 0, aString);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aUniDynArray"></param>
		public void Insert(int aField, int aValue, UniDynArray aUniDynArray)
		{
			byte[] itemArray = aUniDynArray.ToByteArray();			
			Insert(aField, aValue, 0, itemArray);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aString"></param>
		public void Insert(int aField, string aString)
		{
			Insert(aField, 0,0, aString);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="anUniDynArray"></param>
		public void Insert(int aField, UniDynArray anUniDynArray)
		{
			byte[] itemArray = anUniDynArray.ToByteArray();			
			Insert(aField, 0,0, itemArray);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pByteArray"></param>
		/// <returns></returns>
		private string GetStringFromByteArray(byte[] pByteArray)
		{
			string theString = string.Empty;
			if(pByteArray == null)
				return theString; 
			theString = ByteArrayToUniCodeString(m_Encoding, pByteArray);

			return theString;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aSubValue"></param>
		/// <returns></returns>
		public int Length(int aField, int aValue, int aSubValue)
		{
			// Negative fields return 0 here, because Extract(-1) would return the whole array.
			if (aField < 0)
				return 0;
			
			// Check to see if there are any changes made to the internal string representation of m_Value and
			// keep them in our multileveled array m_DynArray
			this.CheckArrayState(false);
									
			// Counts UTF-16 characters of the decoded text, not bytes. With a multibyte encoding
			// the two differ.
			return Extract(aField, aValue, aSubValue).ToString().Length;		
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <returns></returns>
		public int Length(int aField, int aValue)
		{
			return Length(aField, aValue,0);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <returns></returns>
		public int Length(int aField)
		{
			return Length(aField, 0,0);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aSubValue"></param>
		/// <returns></returns>
		public UniDynArray Remove(int aField, int aValue, int aSubValue)
		{
			UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo,"Remove( int aField, int aValue, int aSubValue");
			
			// Check to see if there are any changes made to the internal string representation of m_Value and
			// keep them in our multileveled array m_DynArray
			this.CheckArrayState(true);
			
			// Extract runs before Delete so the returned instance holds the removed content.
			// m_Value is marked stale even when nothing is deleted.
			UniDynArray theArray = Extract(aField, aValue, aSubValue);			
			Delete(aField, aValue, aSubValue);			
			UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo,"Remove( int aField, int aValue, int aSubValue");
			return theArray;		
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <returns></returns>
		public UniDynArray Remove(int aField, int aValue)
		{
			return Remove(aField, aValue, 0);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <returns></returns>
		public UniDynArray Remove(int aField)
		{
			return Remove(aField, 0,0);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aSubValue"></param>
		/// <param name="replaceString"></param>
		public void Replace(int aField, int aValue, int aSubValue, string replaceString)
		{
			UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo,"Replace( int aField, int aValue, int aSubValue, string  replaceString )");
			
			// Any negative position is handed to Insert, so it appends rather than overwrites and
			// follows Insert's empty-string rule.
			if (aField < 0 || aValue < 0 || aSubValue < 0)
			{
				Insert(aField, aValue, aSubValue, replaceString);
				return;
			}

			// Field 0 is handed to Insert at field 1, which inserts there instead of overwriting.
			if (aField == 0)
			{
				Insert(1,aValue,aSubValue, replaceString);
				return;
			}

			// Check to see if there are any changes made to the internal string representation of m_Value and
			// keep them in our multileveled array m_DynArray
			this.CheckArrayState(true);
			List<List<byte[]>> fv;
			List<byte[]> vv;
			
			// Padding here runs up to aField itself, so the target field exists before it is
			// overwritten. Example: with 2 fields, Replace(4, "X") adds fields 3 and 4, then sets
			// field 4 to X.
			if (aField > m_DynArray.Count)										
			{	
				// Fill with empty strings
				for(int i = m_DynArray.Count; i<aField; i++)
				{						
					List<List<byte[]>> nv = new List<List<byte[]>>();
					List<byte[]> nv2 = new List<byte[]>();
					m_DynArray.Add(nv);			
					nv.Add(nv2);			
					nv2.Add(UniCodeStringToByteArray(m_Encoding,string.Empty));			
				}								
			}
			
																		
			fv = m_DynArray[aField -1];
		
			// Value 0 replaces the whole field, dropping all its values and subvalues.
			if (aValue == 0)
			{								
				List<List<byte[]>> nv = new List<List<byte[]>>();
				List<byte[]> nv2 = new List<byte[]>();
				m_DynArray[aField-1] = nv;									
				nv.Add(nv2);			
				nv2.Add(UniCodeStringToByteArray(m_Encoding,replaceString));						

				if(HasMarkCharacters(UniCodeStringToByteArray(m_Encoding, replaceString)))
				{
					RegenerateDynArray();
				}

				UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo,"Replace( int aField, int aValue, int aSubValue, string  replaceString )");
				return;				
			}

			// Pads values up to aValue and subvalues up to aSubValue so the target slot exists
			// before assignment.
			if (aValue > fv.Count)
			{	
				for(int i = fv.Count; i<aValue; i++)
				{	
										
					List<byte[]> nv2 = new List<byte[]>();
					fv.Add(nv2);			
					nv2.Add(UniCodeStringToByteArray(m_Encoding,string.Empty));			
				}	
			}
			vv = (fv[aValue-1]);															
			
			if (aSubValue > vv.Count)										
			{
				for(int i = vv.Count; i<aSubValue; i++)						
				{						
					vv.Add(UniCodeStringToByteArray(m_Encoding,string.Empty));			
				}
			}						

			// Subvalue 0 replaces the whole value with a single subvalue.
			if (aSubValue == 0)
			{
				List<byte[]> nv2 = new List<byte[]>();
				fv[aValue-1] = nv2;									
				nv2.Add(UniCodeStringToByteArray(m_Encoding,replaceString));						
			}
			else
			{				
				vv[aSubValue-1] = UniCodeStringToByteArray(m_Encoding,replaceString);												
			}	
			
			//if the replacementString contains marks then regenerate the items using the marks
			if(HasMarkCharacters(UniCodeStringToByteArray(m_Encoding, replaceString)))
			{
				RegenerateDynArray();
			}

			UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo,"UniDynArray::Replace( int aField, int aValue, int aSubValue, string  replaceString )");
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aSubValue"></param>
		/// <param name="pByteArray"></param>
		public void Replace(int aField, int aValue, int aSubValue, byte[] pByteArray)
		{
			UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo,"Replace(int aField, int aValue, int aSubValue, byte[] pByteArray)");
			
			if (aField < 0 || aValue < 0 || aSubValue < 0)
			{
				Insert(aField, aValue, aSubValue, pByteArray);
				return;
			}

			if (aField == 0)
			{
				Insert(1,aValue,aSubValue, pByteArray);
				return;
			}

			// Check to see if there are any changes made to the internal string representation of m_Value and
			// keep them in our multileveled array m_DynArray
			this.CheckArrayState(true);
			List<List<byte[]>> fv;
			List<byte[]> vv;
			
			if (aField > m_DynArray.Count)										
			{	
				// Fill with empty strings
				for(int i = m_DynArray.Count; i<aField; i++)
				{						
					List<List<byte[]>> nv = new List<List<byte[]>>();
					List<byte[]> nv2 = new List<byte[]>();
					m_DynArray.Add(nv);			
					nv.Add(nv2);			
					nv2.Add(UniCodeStringToByteArray(m_Encoding,string.Empty));			
				}								
			}
			
																		
			fv = m_DynArray[aField -1];
		
			if (aValue == 0)
			{								
				List<List<byte[]>> nv = new List<List<byte[]>>();
				List<byte[]> nv2 = new List<byte[]>();
				m_DynArray[aField-1] = nv;									
				nv.Add(nv2);			
				// The caller's array is stored by reference, not copied.
				nv2.Add(pByteArray);						

				if(HasMarkCharacters(pByteArray))
				{
					RegenerateDynArray();
				}

				return;				
			}

			if (aValue > fv.Count)
			{	
				for(int i = fv.Count; i<aValue; i++)
				{	
										
					List<byte[]> nv2 = new List<byte[]>();
					fv.Add(nv2);			
					nv2.Add(UniCodeStringToByteArray(m_Encoding,string.Empty));			
				}			
			}
			vv = (fv[aValue-1]);															
			
			if (aSubValue > vv.Count)										
			{
				for(int i = vv.Count; i<aSubValue; i++)						
				{						
					vv.Add(UniCodeStringToByteArray(m_Encoding,string.Empty));			
				}
			}						

			if (aSubValue == 0)
			{
				List<byte[]> nv2 = new List<byte[]>();
				fv[aValue-1] = nv2;									
				nv2.Add(pByteArray);						
			}
			else
			{				
				vv[aSubValue-1] = pByteArray;												
			}	
			
			//if the replacementString contains marks then regenerate the items using the marks
			if(HasMarkCharacters(pByteArray))
			{
				RegenerateDynArray();
			}

			UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo,"UniDynArray::Replace( int aField, int aValue, int aSubValue, string  replaceString )");
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aSubValue"></param>
		/// <param name="aUniDynArray"></param>
		public void Replace(int aField, int aValue, int aSubValue, UniDynArray aUniDynArray)
		{
			byte[] itemArray = aUniDynArray.ToByteArray();		
			Replace(aField, aValue, aSubValue, itemArray);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aString"></param>
		public void Replace(int aField, int aValue, string aString)
		{
			Replace(aField, aValue, 0, aString);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aUniDynArray"></param>
		public void Replace(int aField, int aValue, UniDynArray aUniDynArray)
		{
			byte[] itemArray = aUniDynArray.ToByteArray();		
			Replace( aField, aValue, 0, itemArray);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aString"></param>
		public void Replace(int aField, string aString)
		{
			Replace(aField,0,0,aString);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aUniDynArray"></param>
		public void Replace(int aField, UniDynArray aUniDynArray)
		{
			byte[] itemArray = aUniDynArray.ToByteArray();			
			Replace(aField,0,0,itemArray);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public byte[] ToByteArray()
		{	
			// Returns the cached buffer itself, not a copy.
			if (m_IsByteArrayActive)
				return m_Value;
		
			ArrayList theArray = new ArrayList();

			// Check to see if there are any changes made to the internal string representation of m_Value and
			// keep them in our multileveled array m_DynArray
			this.CheckArrayState(false);
				
			// Joins with subvalue marks inside values, value marks inside fields and field marks
			// between fields, never after the last element. This makes parsing and joining exact
			// inverses. Zero fields give an empty array.
			int fieldCount = m_DynArray.Count;
			List<List<byte[]>> fieldVector;
			List<byte[]> valueVector;						
			for (int i = 0; i<fieldCount; i++) 
			{				
				fieldVector = m_DynArray[i];
				int valueCount = fieldVector.Count;
				for (int j = 0; j<valueCount; j++) 
				{					                      
					valueVector = fieldVector[j];
					int subValueCount = valueVector.Count;
										
					for(int k=0; k<subValueCount; k++)
					{
						byte[] subValue = valueVector[k];																
						theArray.AddRange(subValue);
						if (k != subValueCount -1)							
							theArray.Add(GetMarkCharacter(3));
					}

					if (j != valueCount -1)
						theArray.Add(GetMarkCharacter(2));                                                                                  					
				}
				if (i < fieldCount -1)
					theArray.Add(GetMarkCharacter(1));
			}

			byte[] retArray = new byte[theArray.Count];
			theArray.CopyTo(retArray);	
		
			m_Value = retArray;

			m_IsByteArrayActive = true;
			return retArray;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			byte[] retArray = ToByteArray();
			
			string convertedString =  ByteArrayToUniCodeString( m_Encoding, retArray );

			return convertedString;
		}

		private string ByteArrayToUniCodeString(Encoding pEnc,  byte[] ByteArray)
		{
			byte[] ConvertedByte;
			if(m_Session!=null)
			{
				if (m_Session.IsActive)
				{
					// While the session is active, its current encoding is used in place of pEnc.
					ConvertedByte = Encoding.Convert(m_Session.UOEncoding, Encoding.Unicode, ByteArray, 0, ByteArray.Length);
				}
				else
				{					
					ConvertedByte = Encoding.Convert(pEnc, Encoding.Unicode, ByteArray, 0, ByteArray.Length);					
				}
			}
			else
			{				
				ConvertedByte = Encoding.Convert(pEnc, Encoding.Unicode, ByteArray, 0, ByteArray.Length);								
			}						
			
			return ByteArrayToUniCodeString2(ref ConvertedByte);
		}

		private static string ByteArrayToUniCodeString2(ref byte[] ConvertedByte)
		{
			string odpUCS = Encoding.Unicode.GetString(ConvertedByte);					
			
			// Above 10 MiB (10 * 1024 * 1024 = 10,485,760 bytes of UTF-16, about 5.2 million
			// characters), the buffer is released through the ref parameter and a full collection
			// is forced.
			if(ConvertedByte.Length > 10 * 1024 * 1024)
			{
				ConvertedByte=null;
				GC.Collect();
			}

			return odpUCS;
		}

		internal string[] ToArrayString(char pDelim)
		{
			string[] theValue=null;
            string stringValue = this.ToString();
			// An empty record yields null, not an empty array, here and in the three splitters
			// below.
			if(stringValue.Length > 0)
			{
				theValue =  stringValue.Split(pDelim);
			}
			
			return theValue;
		}
		internal string[] ToArrayFMString()
		{
			string[] theValue = null;		
			if(this.ToString().Length > 0)
			{			
				theValue = Regex.Split(StringValue,FieldMarkAsString);				
			}
			return theValue;
		}
		internal string[] ToArrayVMString()
		{
			string[] theValue=null;
			if(this.ToString().Length > 0)
			{
				theValue = Regex.Split(StringValue, ValueMarkAsString);
			}

			return theValue;
		}
		internal string[] ToArraySVMString()
		{
			string[] theValue = null;			
			if(this.ToString().Length > 0)
			{
				theValue = Regex.Split(StringValue, SubValueMarkAsString);				
			}				
			
			return theValue;
		}		

		/// <summary>
		/// Output order: for each value carrying subvalue marks, a list of its later subvalues; for
		/// each field carrying value marks, a list of the first pieces of its later values; last,
		/// one list of every field's first piece. With F, V and S as marks, "A F B V C S D" gives
		/// [[D], [C], [A, B]].
		/// </summary>
		internal List<Object> ToListString()
		{
			List<Object> theValue = new List<Object>();

			List<string> fieldvalue = new List<string>();
			List<string> valuevalue = new List<string>();
			List<string> subvaluevalue = new List<string>();

			// An empty record gives an empty list.
			int fmcount = Regex.Matches(StringValue,FieldMarkAsString, RegexOptions.IgnoreCase).Count;
			if(fmcount > 0 || StringValue.Length > 0)
			{
				string[] fmarr = Regex.Split(StringValue,FieldMarkAsString);
				foreach(string frd in fmarr)
				{
					int vmcount = Regex.Matches(frd,ValueMarkAsString, RegexOptions.IgnoreCase).Count;
					if(vmcount > 0)
					{
						StringCollection sc = new StringCollection();
						string[] vmarr = Regex.Split(frd,ValueMarkAsString);

						if(vmarr.Length > 0)
						{
							fieldvalue.Add(vmarr[0]);
							for(int i = 1; i < vmarr.Length; i++)
							{
								sc.Add(vmarr[i]);
							}
						}

						foreach (string vvd in sc)
						{
							int svmcount = Regex.Matches(vvd,SubValueMarkAsString, RegexOptions.IgnoreCase).Count;
							if(svmcount > 0)
							{
								StringCollection ssc = new StringCollection();
								string[] svmarr = Regex.Split(vvd,SubValueMarkAsString);

								if(svmarr.Length > 0)
								{
									valuevalue.Add(svmarr[0]);
									for(int j = 1; j < svmarr.Length; j++)
									{
										ssc.Add(svmarr[j]);
									}
								}

                                foreach (string svv in ssc)
								{
									subvaluevalue.Add(svv);
								}
								theValue.Add(subvaluevalue);
								subvaluevalue = new List<string>();
							}
							else
							{
								valuevalue.Add(vvd);
							}
						}
						theValue.Add(valuevalue);
						valuevalue = new List<string>();
					}
					else
						fieldvalue.Add(frd);
				}

				theValue.Add(fieldvalue);
			}
			return theValue;
		}

		private void RegenerateDynArray()
		{
			// Flattening and then reparsing turns mark bytes carried inside an inserted or
			// replaced element into real levels. Example: Replace(2, "X V Y") first stores "X V Y"
			// as one subvalue of field 2; after this step field 2 holds two values, X and Y.
			m_Value = this.ToByteArray();
			ConstructDynArray(m_Value);
			m_IsArrayActive = true;
			m_IsByteArrayActive = true;
		}


		/// <summary>
		/// 
		/// </summary>
		private void CheckArrayState(bool changeStringState)
		{
			if(!m_IsArrayActive)
			{					
				ConstructDynArray(m_Value);
				m_IsArrayActive = true;
			}
			// Passing true marks m_Value stale ahead of a mutation. Read-only callers pass false
			// so the cached bytes stay valid.
			if( changeStringState == true )
				m_IsByteArrayActive = false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pByteArray"></param>
		/// <returns></returns>
		private bool HasMarkCharacters(byte[] pByteArray)
		{			
			// Checks only field, value and subvalue marks. Item, text and SQL null marks do not
			// trigger regeneration.
			if(m_Session!=null)
			{
				if (m_Session.IsActive)
				{
					if(Array.IndexOf(pByteArray, m_Session.GetMarkCharacter(1),0)!=-1)				
						return true;
					if(Array.IndexOf(pByteArray, m_Session.GetMarkCharacter(2),0)!=-1)				
						return true;
					if(Array.IndexOf(pByteArray, m_Session.GetMarkCharacter(3),0)!=-1)				
						return true;
					else
						return false;
				}
				else
				{
					if(Array.IndexOf(pByteArray, GetMarkCharacter(1),0)!=-1)				
						return true;
					if(Array.IndexOf(pByteArray, GetMarkCharacter(2),0)!=-1)				
						return true;
					if(Array.IndexOf(pByteArray, GetMarkCharacter(3),0)!=-1)				
						return true;
					else
						return false;
				}
			}
			else
			{			
				if(Array.IndexOf(pByteArray, GetMarkCharacter(1),0)!=-1)				
					return true;
				if(Array.IndexOf(pByteArray, GetMarkCharacter(2),0)!=-1)				
					return true;
				if(Array.IndexOf(pByteArray, GetMarkCharacter(3),0)!=-1)				
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="itemArray"></param>
		private void ConstructDynArray(byte[] itemArray)
		{
			// The parsed form is rebuilt from scratch here, so any edits held only in the old
			// m_DynArray are lost. Edits must be flushed into m_Value with ToByteArray first, as
			// RegenerateDynArray does.
			m_DynArray = new List<List<List<byte[]>>>();
			// Null or empty input leaves zero fields. Input that holds only a field mark gives two
			// empty fields instead.
			if (itemArray == null || itemArray.Length == 0)
				return;
			
			int fmindex = 0;
			int fmindex_Prev = 0;
			int vmindex = 0;
			int vmindex_Prev = 0;
			int smindex = 0;
			int smindex_Prev = 0;
			
			// Splits on field marks first, then on value marks within each field, then on subvalue
			// marks within each value. Writing F, V and S for the marks, "A F B V C S D" becomes
			// [[[A]], [[B], [C, D]]]. A trailing mark yields one more empty element, so "A F"
			// gives two fields, and rejoining restores the same bytes.
			while (fmindex != -1)
			{
				List<List<byte[]>> tempField = new List<List<byte[]>>();
				m_DynArray.Add(tempField);

				// Check if a field mark is present
				fmindex = Array.IndexOf(itemArray, GetMarkCharacter(1), fmindex_Prev);								
				byte[] fieldArray;
				if (fmindex != -1)
				{
					int Length = fmindex - fmindex_Prev;
					fieldArray = new byte[Length];
					Array.Copy(itemArray, fmindex_Prev, fieldArray, 0, Length);
				}
				else
				{
					int Length = (itemArray.Length) - (fmindex_Prev);
					fieldArray = new byte[Length];
					Array.Copy(itemArray, fmindex_Prev, fieldArray,0 , Length);
				}					
					
				vmindex_Prev = 0;
				while (vmindex_Prev != -1)
				{
					List<byte[]> tempValue = new List<byte[]>();
					tempField.Add(tempValue);

					// Check if a value mark is present
					vmindex = Array.IndexOf(fieldArray, GetMarkCharacter(2), vmindex_Prev);
					byte[] valueArray;
					if (vmindex != -1)
					{
						int Length = vmindex - vmindex_Prev;
						valueArray = new byte[Length];

						Array.Copy(fieldArray, vmindex_Prev, valueArray,0 , Length);
					}
					else
					{
						int Length = (fieldArray.Length) - (vmindex_Prev);
						valueArray = new byte[Length];
						Array.Copy(fieldArray, vmindex_Prev, valueArray,0 , Length);
					}

					smindex_Prev = 0;
					while (smindex_Prev != -1)
					{
						// Check if a subvalue mark is present
						smindex = Array.IndexOf(valueArray, GetMarkCharacter(3), smindex_Prev);
						byte[] subValueArray;
						if (smindex != -1)
						{
							int Length = smindex - smindex_Prev;
							subValueArray = new byte[Length];
							Array.Copy(valueArray, smindex_Prev, subValueArray,0 , Length);
						}
						else
						{							
							int Length = (valueArray.Length) - (smindex_Prev);
							subValueArray = new byte[Length];
							Array.Copy(valueArray, smindex_Prev, subValueArray,0 , Length);
						}
						tempValue.Add(subValueArray);

						// Stepping past the mark keeps it out of the next piece. Leaving the index
						// at -1 ends the loop after the final piece.
						if (smindex != -1)
							smindex++;

						smindex_Prev = smindex;
					}
					if (vmindex != -1)
						vmindex++;

					vmindex_Prev = vmindex;
				}
				if (fmindex != -1)
					fmindex++;
				
				fmindex_Prev = fmindex;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aField"></param>
		/// <param name="aValue"></param>
		/// <param name="aSubValue"></param>
		/// <param name="except_val"></param>
		/// <returns></returns>
		private int CountMarks(int aField, int aValue, int aSubValue, int except_val)
		{
			// Count returns 0 if the string is empty
			if ( this.ToByteArray().Length == 0 )
				return 0;
			
			// Need to pick up any chanegs made to m_Value data			
			this.CheckArrayState(false);
			// Counts delimiters at the addressed level. except_val is the result for an
			// out-of-range or empty target: Count passes 0 and Dcount passes -1, so after Dcount
			// adds one both report 0. For "A F B V C": Count() is 1 and Dcount() is 2, Count(2) is
			// 1 and Dcount(2) is 2, Count(1) is 0 and Dcount(1) is 1, Count(3) and Dcount(3) are
			// both 0.
			List<List<byte[]>> fieldVector;
			List<byte[]> valueVector;

			int fieldCount = m_DynArray.Count;
			if ((aField) <0  || (aField > fieldCount))
			{
				return except_val;
			}

			// Field 0 addresses the whole record, and aValue and aSubValue are ignored.
			if (aField == 0)
				return fieldCount - 1;
			
			fieldVector = m_DynArray[aField -1];

			int valueCount = fieldVector.Count;									
			if ((aValue <0) || (aValue > valueCount))			
			{
				return except_val;	
			}	
					
			if (aValue == 0)
			{
				// A field holding only one empty subvalue counts as empty, so Dcount reports 0 for
				// it instead of 1.
				if ((valueCount == 1) && (fieldVector[0].Count == 1) && (fieldVector[0][0].Length == 0))
				{
					return except_val;	
				}
				return valueCount - 1;					
			}

			valueVector = fieldVector[aValue-1];

			int subValueCount = valueVector.Count;
			if ((aSubValue <0) || (aSubValue > subValueCount))			
				return except_val;
				
			if(aSubValue == 0)
			{
				// A value holding only one empty subvalue counts as empty in the same way.
				if ((subValueCount == 1) && (valueVector[0].Length == 0))
				{
					return except_val;
				}
				return subValueCount -1;			
			}
			
			return subValueCount;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aMarkChar"></param>
		/// <returns></returns>
		internal byte GetMarkCharacter(int aMarkChar)
		{
			byte theMark;
			// Only indexes 0 to 5 are valid, the same range as the mark table. Anything else is
			// traced and throws UniSessionException.
			if (aMarkChar < 0 || aMarkChar > 5)
			{
				UniSessionException aUniSessionException = new UniSessionException("Mark Character  must be between IM-SQLNULL" + UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_EINVAL));
				string errorMessage = aUniSessionException.Message + " Source: " + aUniSessionException.Source + " Method: byte GetMarkCharacter( int aMarkChar )";
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError	,errorMessage  );
				throw aUniSessionException;
			}
			if(m_Session!=null)
			{
				// An active session supplies its current marks. Otherwise the table stored in this
				// instance is used.
				if (m_Session.IsActive)
				{
					theMark = m_Session.GetMarkCharacter(aMarkChar);
				}
				else
				{					
					theMark = m_UniMarkCharacters[aMarkChar];					
				}
			}
			else
			{				
				theMark = m_UniMarkCharacters[aMarkChar];					
			}
			return theMark;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="aSession"></param>
		/// <param name="pString"></param>
		private void InitDefaultValues(UniSession aSession ,string pString)
		{
			if (aSession == null || ((aSession.UniRPCConnection == null)))
			{			
				UniDynArrayException aUniDynArrayException = new UniDynArrayException(UniErrorMessage.GetErrorMessage(UniObjectsTokens.E_UVR_NO_SESSION));
				string errorMessage = aUniDynArrayException.Message + " Source: " + aUniDynArrayException.Source + " Method: UniCommand(UniSession aSession)";
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError	,errorMessage  );
				throw aUniDynArrayException;
			}
			m_Session = aSession;

			// Text is encoded with the session encoding before it is stored.
			byte[] pData = U2Root.UniCodeStringToByteArray(pString, m_Session.UOEncoding);

			m_FileEncryptionType = aSession.EncryptionType;
			int myDataLength = pData.Length;
			int currentDataSize = 0;
			byte[] aByte = null;
			if (m_Value==null)     // If the current dynamic array is blank
			{
				aByte = new byte[myDataLength+currentDataSize];
			}
			else
			{
				currentDataSize = m_Value.Length;
				aByte = new byte[myDataLength+currentDataSize];
			}
			Array.Copy(pData,0,aByte,currentDataSize,myDataLength);
			m_Value = aByte;
			m_IsArrayActive=false;					
			m_IsByteArrayActive = true;
			m_UniMarkCharacters = m_Session.SessionMarks;
			m_Encoding = m_Session.UOEncoding;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pEnc"></param>
		/// <param name="pStringVal"></param>
		/// <returns></returns>
		public byte[] UniCodeStringToByteArray(Encoding pEnc,string pStringVal)
		{					
			// A null pStringVal raises ArgumentNullException during conversion, which is traced
			// and rethrown as UniSessionException. Other exceptions propagate unchanged.
			try
			{
				byte[] origByte;

				if(m_Session!=null)
				{
					if (m_Session.IsActive)
					{						
						origByte = U2Root.UniCodeStringToByteArray(pStringVal,  m_Session.UOEncoding);
					}
					else
					{						
						origByte = UniCodeStringToByteArray2(pEnc, pStringVal);						
					}
				}
				else
				{					
					origByte = UniCodeStringToByteArray2(pEnc, pStringVal);								
				}		
				return origByte;
			}
			catch (ArgumentNullException ex)
			{
				string errorMessage = ex.Message + " Source: " + ex.Source + " Method: " +  ex.TargetSite  +ex.StackTrace;
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError	,errorMessage);
				throw new UniSessionException(errorMessage);
			}
		}

		private byte[] UniCodeStringToByteArray2(Encoding pEnc, string pStringVal)
		{
			Encoding UNIEnc = Encoding.Unicode;
			// Characters that pEnc cannot represent are handled by pEnc's encoder fallback during
			// Convert.
			byte[] Unibytes = UNIEnc.GetBytes(pStringVal);
			return Encoding.Convert(UNIEnc, pEnc, Unibytes);
		}

		
		private void InitDefaultValues(Encoding pEnc, byte[] pUniMarks, string pString)
		{
			// m_Session is cleared first so that UniCodeStringToByteArray below encodes with pEnc
			// rather than a session encoding.
			m_Session = null;

			m_Encoding = pEnc;
			if (pUniMarks != null)
				m_UniMarkCharacters = pUniMarks;

			byte[] pData = UniCodeStringToByteArray(pEnc, pString);
						
			m_FileEncryptionType = 0;
			int myDataLength = pData.Length;
			int currentDataSize = 0;
			byte[] aByte = null;
			if (m_Value==null)     // If the current dynamic array is blank
			{
				aByte = new byte[myDataLength+currentDataSize];
			}
			else
			{
				currentDataSize = m_Value.Length;
				aByte = new byte[myDataLength+currentDataSize];
			}
			Array.Copy(pData,0,aByte,currentDataSize,myDataLength);
			m_Value = aByte;
			m_IsArrayActive=false;					
			m_IsByteArrayActive = true;			
		}
		#endregion

		#region Obsolete Methods
		/// <summary>
		/// 
		/// </summary>
		public void PrintByteArray()
		{
			int i = 0;
			
			foreach(byte b in m_Value)
			{
				string thename = string.Format("byte[{0}] = {1}",i,b);
				Console.WriteLine("byte[{0}] = {1}",i,b);
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceVerbose	, thename );			
				i++;
			}
		}
		#endregion
		#region Properties
		/// <summary>
		/// Creates a display string representation of the DynArray or BSTR
		/// </summary>
		public string StringValue
		{
			get
			{
				return ToString();
			}
		}

		private bool UseSession
		{
			get 
			{
				return m_UseSession;
			}
			set
			{	
				this.m_UseSession = value;
				// Requires a non-null m_Session. It copies the session's marks and encoding before
				// detaching it, so later work uses them without the session.
				m_UniMarkCharacters = m_Session.SessionMarks;
				m_Encoding = m_Session.UOEncoding;
				m_Session = null;
			}
		}

		internal Encoding unidyn_encoding 
		{
			get 
			{
				// Without a session, the mark strings are decoded as ISO-8859-1, not with
				// m_Encoding.
				if (m_Session != null && m_Session.UOEncoding != null)
					return m_Session.UOEncoding;
				else
					return Encoding.GetEncoding("ISO-8859-1");
			}
		}

		internal string TextMarkAsString
		{
			get
			{
                // Each mark is a single byte turned into a one-character string.
                byte[] val = System.Text.Encoding.Convert(unidyn_encoding, System.Text.Encoding.Unicode, new byte[] {m_UniMarkCharacters[4] });
                return System.Text.Encoding.Unicode.GetString(val);
			}
		}
		internal string SubValueMarkAsString
		{
 
			get
			{
				byte[] val = System.Text.Encoding.Convert(unidyn_encoding, System.Text.Encoding.Unicode, new byte[] {m_UniMarkCharacters[3] });
				return System.Text.Encoding.Unicode.GetString(val);
			}
		}
		internal string ValueMarkAsString
		{
			get
			{
				byte[] val = System.Text.Encoding.Convert(unidyn_encoding, System.Text.Encoding.Unicode, new byte[] {m_UniMarkCharacters[2] });
				return System.Text.Encoding.Unicode.GetString(val);
			}
		}
		internal string FieldMarkAsString				
		{	
			get
			{
				byte[] val = System.Text.Encoding.Convert(unidyn_encoding, System.Text.Encoding.Unicode, new byte[] {m_UniMarkCharacters[1] });
				return System.Text.Encoding.Unicode.GetString(val);
			}
		}
		internal string ItemMarkAsString
		{
			get
			{
				byte[] val = System.Text.Encoding.Convert(unidyn_encoding, System.Text.Encoding.Unicode, new byte[] {m_UniMarkCharacters[0] });
				return System.Text.Encoding.Unicode.GetString(val);
			}
		}
		internal string SqlNulAsString
		{
			get
			{
				byte[] val = System.Text.Encoding.Convert(unidyn_encoding, System.Text.Encoding.Unicode, new byte[] {m_UniMarkCharacters[5] });
				return System.Text.Encoding.Unicode.GetString(val);
			}
		}		
		
		internal List<List<List<byte[]>>> UniDynArrayList
		{
			get
			{
				// Rejoins and reparses, then returns the internal list itself, not a copy.
				RegenerateDynArray();
				return m_DynArray;
			}
		}		

		/// <summary>
		/// 
		/// </summary>
		public UniSession CurrentSession
		{
			get
			{
				return m_Session;
			}
		}		

		public bool UseEmptyStringOnInsert
		{
			get
			{
				return m_bUseEmptyStringOnInsert;
			}
			set
			{
				m_bUseEmptyStringOnInsert = value;
			}
		}

		internal byte[] ValueAsByteArray
		{
			get
			{
				// Returns m_Value without joining, so after a mutation it can lag m_DynArray.
				// ToByteArray brings it up to date.
				return (m_Value);
			}
		}
		#endregion
	}
}
