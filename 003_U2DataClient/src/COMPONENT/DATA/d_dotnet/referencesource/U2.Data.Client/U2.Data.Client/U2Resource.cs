/*
 * Loads a message table from an XML document and returns message text by element name, with %n
 * token substitution. U2Resource's constructor picks a file in a message directory, which is
 * either the one passed in or the one GetMsgPath finds. When the path cannot be built, or the file
 * is missing or cannot be opened, it falls back to a resource embedded in the executing assembly.
 * CNLS holds one lazily built static U2Resource, and U2Resources caches one U2Resource per
 * culture. The remaining static helpers pack function IDs and forward trace probes to U2Trace.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Globalization;
using U2.Data.Client.Common;
namespace U2.Data.Client
{
	/// <summary>
	/// Holds the root NLS_STRINGS node of the loaded document and also serves as a one-pass
	/// enumerator over its child elements. If loading failed, m_topNode is null: GetString then
	/// returns its last token, and enumeration yields nothing.
	/// </summary>
	public sealed class U2Resource : System.Collections.IEnumerator
	{
		internal const string DB2_PATH_KEY = "SOFTWARE\\IBM\\DB2";

		/// <summary>
		/// Used when no file name is given; it is joined to the message directory, and the embedded
		/// resource replaces it if that file does not exist.
		/// </summary>
		private const string DEFAULT_RESOURCE_FILE_NAME = "db2vsnls.xml";

		/// <summary>
		/// Manifest resource name looked up in the executing assembly, the last resort for each
		/// failed step of the constructor.
		/// </summary>
		private const string INTERNAL_RESOURCE_FILE_NAME = "U2.Data.Client.U2Provider.xml";

		/// <summary>
		/// Root NLS_STRINGS element; stays null if the document could not be loaded or has another
		/// root, which switches GetString and MoveNext to their empty behaviour.
		/// </summary>
		private System.Xml.XmlNode m_topNode;

		/// <summary>
		/// Enumerator cursor: equal to m_topNode before the first MoveNext, a child node while
		/// positioned, null once past the end.
		/// </summary>
		private System.Xml.XmlNode m_currNode;

		/// <summary>
		/// Each shorter constructor forwards to the three-argument one with the current culture and
		/// null for the missing name or path, so defaults are resolved in one place.
		/// </summary>
		public U2Resource() : this(System.Globalization.CultureInfo.CurrentCulture, null, null)
		{
		}

		public U2Resource(string szResFileName) : this(System.Globalization.CultureInfo.CurrentCulture, szResFileName, null)
		{
		}

		public U2Resource(string szResFileName, string szMsgPath) : this(System.Globalization.CultureInfo.CurrentCulture, szResFileName, szMsgPath)
		{
		}

		public U2Resource(System.Globalization.CultureInfo cultureInfo, string szResFileName) : this(cultureInfo, szResFileName, null)
		{
		}

		/// <summary>
		/// Missing or unreadable files do not make it throw: each failure step swaps in the
		/// embedded resource, and a failure while parsing only leaves m_topNode null. flag records
		/// that the embedded resource was chosen, and text holds either the full file path or the
		/// resource name.
		/// </summary>
		public U2Resource(System.Globalization.CultureInfo cultureInfo, string szResFileName, string szMsgPath):base()
		{
			// The entry probe is paired with pdFncExit in the finally block, so the exit is traced
			// even on the early return further down.
			pdFncEntry2(1178u, 33u, 0, szResFileName, 33u, 0, szMsgPath);
			string text = string.Empty;
			bool flag = false;

			if (szResFileName == null)
			{
				szResFileName = DEFAULT_RESOURCE_FILE_NAME;
			}
			// An explicit szMsgPath skips GetMsgPath entirely; the combined path is still subject
			// to the existence check below.
			if (szMsgPath == null)
			{
				try
				{
					szMsgPath = GetMsgPath(cultureInfo, szResFileName);
				}
				catch (System.Exception)
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "Read registry fail. Use internal default resource file U2.Data.Client.U2Provider.xml");
					// Setting flag makes the Path.Combine and File.Exists steps skip, so text
					// stays the embedded resource name.
					flag = true;
					text = INTERNAL_RESOURCE_FILE_NAME;
				}
			}
			try
			{
				if (!flag)
				{
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "before calling Path.Combine(...)");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "szMsgPath:" + szMsgPath);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "szResFileName:" + szResFileName);
					// Path.Combine throws for a null argument; the catch below then logs both
					// inputs and switches to the embedded resource.
					text = System.IO.Path.Combine(szMsgPath, szResFileName);
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "after calling Path.Combine(...)");
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "szFullResFileName:" + text);
				}
			}
			catch (System.Exception)
			{
				string text2 = string.Empty;
				string text3 = string.Empty;
				if (szMsgPath == null)
				{
					text2 = "szMsgPath is null";
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), text2);
				}
				else
				{
					text2 = "szMsgPath:" + szMsgPath;
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), text2);
				}
				if (szResFileName == null)
				{
					text3 = "szResFileName is null";
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), text3);
				}
				else
				{
					text3 = "szResFileName:" + szResFileName;
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), text3);
				}
				flag = true;
				text = INTERNAL_RESOURCE_FILE_NAME;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "Can't find installed U2Provider.xml, use internal default resource file:" + text);
			}
			// A missing file is detected here rather than by the FileStream, so that case falls
			// back to the embedded resource without an exception.
			if (!flag && !System.IO.File.Exists(text))
			{
				string text4 = INTERNAL_RESOURCE_FILE_NAME;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), text + " doesn't exist, use internal default resource file: " + text4);
				text = text4;
				flag = true;
			}
			System.IO.Stream stream = null;
			try
			{
				try
				{
					if (!flag)
					{
						// FileShare.Read lets other readers open the same file while it is parsed.
						// Only IOException from this open is caught below; others, such as
						// UnauthorizedAccessException, reach the outer catch and leave m_topNode
						// null.
						stream = new System.IO.FileStream(text, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
					}
					else
					{
						// GetManifestResourceStream returns null when no resource has that name;
						// the load below cannot succeed then, and the outer catch leaves m_topNode
						// null.
						stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
					}
				}
				catch (System.IO.IOException)
				{
					string text4 = INTERNAL_RESOURCE_FILE_NAME;
					UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), "Use internal default resource file:" + text4);
					try
					{
						stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(text4);
					}
					catch (System.Exception)
					{
						UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), "Fail to use internal default file:" + text4);
						// Returning inside the outer try still runs its finally, so the exit probe
						// is traced; the instance keeps null nodes.
						return;
					}
				}
				// The code-pages provider is registered before Load so that a document declaring a
				// code-page encoding not built into .NET can be decoded.
				System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
				System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
				xmlDocument.Load(stream);
				stream.Close();
				string xpath = "/NLS_STRINGS";
				// SelectSingleNode returns null if the root element is not NLS_STRINGS, which has
				// the same effect as a failed load.
				m_topNode = xmlDocument.SelectSingleNode(xpath);
				// Positions the enumerator before the first entry.
				m_currNode = m_topNode;
			}
			catch (System.Exception)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), "Fail to use internal default file:" + text);
			}
			finally
			{
				pdFncExit(1178u);
			}
		}

		internal static string GetRegistryValue(string subKey, string keyName)
		{
			return "";
		}

		internal static string[] GetRegistryKeys(string subKey)
		{
			return new string[] {""};
		}

		/// <summary>
		/// Reads the MsgPath value under a CurrentVersion subkey chosen by
		/// U2PoolManager.U2ImageFileMachine and the operating system bitness. When that yields
		/// nothing, it uses the folder that contains the assembly defining U2Connection.
		/// </summary>
		private static string GetMsgPath(System.Globalization.CultureInfo cultureInfo, string szResFileName)
		{
			string text = string.Empty;
			// The value 332 selects the keys named X86, split again by
			// Environment.Is64BitOperatingSystem; any other value selects the X64 key.
			if (U2PoolManager.U2ImageFileMachine == 332u)
			{
				bool is64BitOperatingSystem = Environment.Is64BitOperatingSystem;
				string text2 = U2_PATH_KEY_X86 + "\\CurrentVersion";
				if (!is64BitOperatingSystem)
				{
					text2 = U2_PATH_KEY_X86_32BITOS + "\\CurrentVersion";
				}
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "before calling GetRegistryValue s11:" + text2);
				text = GetRegistryValue(text2, "MsgPath");
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "after calling GetRegistryValue lGetMsgPath:" + text);
			}
			else
			{
				string text2 = U2_PATH_KEY_X64 + "\\CurrentVersion";
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "before calling GetRegistryValue s11:" + text2);
				text = GetRegistryValue(text2, "MsgPath");
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "after calling GetRegistryValue lGetMsgPath:" + text);
			}
			// A null or empty lookup result falls back to the directory of U2Connection's
			// assembly, so a resource file deployed next to that DLL is found without a registry
			// entry.
			if (string.IsNullOrEmpty(text))
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "lGetMsgPath is NULL or Empty , try to find the location of U2.Data.Client.DLL");
				string location = typeof(U2Connection).Assembly.Location;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "File Location of U2.Data.Client.DLL:" + location);
				string directoryName = System.IO.Path.GetDirectoryName(location);
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "Directory Location of U2.Data.Client.DLL:" + directoryName);
				text = directoryName;
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "lGetMsgPath=" + text);
			}
			return text;
		}

		/// <summary>
		/// Same as GetString(stringID, null): no token substitution.
		/// </summary>
		public string GetString(string stringID)
		{
			return this.GetString(stringID, null);
		}

		/// <summary>
		/// Looks up stringID as an XPath relative to the NLS_STRINGS root, trims it, removes CRLF
		/// pairs and replaces %1, %2, ... with the tokens in order. For example, stored text
		/// "Column %1 in %2" with tokens {"ID", "T1"} becomes "Column ID in T1". Any failure,
		/// including an ID with no matching node, is rethrown as a plain Exception naming the ID
		/// with reason code 4.
		/// </summary>
		public string GetString(string stringID, string[] subStrings)
		{
			string text;
			try
			{
				// Without a loaded document the last token is returned unchanged, and with null
				// tokens the result is empty. An empty token array gives index -1 and ends in the
				// rethrown Exception.
				if (m_topNode == null)
				{
					if (subStrings != null)
					{
						int num = subStrings.Length;
						text = subStrings[num - 1];
					}
					else
					{
						text = string.Empty;
					}
				}
				else
				{
					// A missing node raises NullReferenceException here, which the catch turns
					// into the Exception below. Only CRLF pairs are removed; a lone LF stays in
					// the text.
					text = m_topNode.SelectSingleNode(stringID).InnerText.Trim();
					if (text != null)
					{
						text = text.Replace("\r\n", "");
					}
					if (subStrings != null)
					{
						// Tokens are applied first to last, so a token whose own text contains a
						// later marker such as %2 is itself replaced in the next step.
						for (int i = 0; i < subStrings.Length; i++)
						{
							string text2 = subStrings[i];
							int num2 = i;
							text = text.Replace("%" + (num2 + 1).ToString(), text2);
						}
					}
				}
			}
			catch (System.Exception)
			{
				// The caught exception is not attached; only the ID and the fixed reason code 4
				// are reported.
				throw new System.Exception(string.Concat(new string[]
				{
					"Message \"",
					stringID,
					"\" could not be retrieved.  Reason code: \"",
					4.ToString(),
					"\"."
				}));
			}
			return text;
		}

		/// <summary>
		/// Formats the positioned entry as "Name: trimmed text"; an element E1 containing " Bad
		/// value " yields "E1: Bad value". Throws InvalidOperationException before the first
		/// MoveNext, after Reset, and past the end.
		/// </summary>
		public object Current
		{
			get
			{
				if (m_currNode == m_topNode || m_currNode == null)
				{
					throw new System.InvalidOperationException();
				}
				return m_currNode.Name + ": " + m_currNode.InnerText.Trim();
			}
		}

		/// <summary>
		/// Steps from the root to its first child, otherwise to the next sibling, skipping comment
		/// nodes. It returns false once the cursor passes the last child and stays false, because a
		/// null cursor is not moved again. With no loaded document both nodes are null, so it
		/// returns false at once.
		/// </summary>
		public bool MoveNext()
		{
			bool result;
			if (m_currNode != null)
			{
				if (m_currNode != m_topNode)
				{
					m_currNode = m_currNode.NextSibling;
				}
				else
				{
					m_currNode = m_topNode.FirstChild;
				}
				while (m_currNode != null && m_currNode.Name == "#comment")
				{
					m_currNode = m_currNode.NextSibling;
				}
				if (m_currNode != null)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Puts the cursor before the first entry again; with no document it stays null.
		/// </summary>
		public void Reset()
		{
			m_currNode = m_topNode;
		}

		/// <summary>
		/// Returns the instance itself, so every foreach over one U2Resource shares one cursor and
		/// continues where the previous loop stopped unless Reset is called.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return this;
		}

		/// <summary>
		/// GetMsgPath appends "\CurrentVersion" to these subkeys before reading MsgPath.
		/// </summary>
		internal static string U2_PATH_KEY_X86 = "SOFTWARE\\Wow6432Node\\WelraVo\\U2 Toolkit for .NET\\U2 Database Provider for .NET";
		
		internal static string U2_PATH_KEY_X64 = "SOFTWARE\\WelraVo\\U2 Toolkit for .NET\\U2 Database Provider for .NET";
		
		internal static string U2_PATH_KEY_X86_32BITOS = "SOFTWARE\\WelraVo\\U2 Toolkit for .NET\\U2 Database Provider for .NET";
		
		internal static uint ECF_ID_CAT_INTERNAL_API = 2u;

		internal static uint ECF_ID_CAT_EXTERNAL_API = 3u;

		internal static uint PROD_DB2 = 3u;

		internal static uint SQLT_NMP = 84u;

		internal static uint ECF_ID_CAT_SHIFT = 16u;

		internal static uint ECF_ID_COMP_SHIFT = 19u;

		internal static uint ECF_ID_PROD_SHIFT = 27u;

		internal static uint PD_TYPE_BOOL = 33u;

		internal static uint PD_TYPE_STRING = 33u;

		internal static uint PD_TYPE_SINT = 33u;

		internal static uint PD_TYPE_UINT = 33u;

		internal static uint PD_TYPE_PTR = 33u;

		internal static uint PD_TYPE_HEXDUMP = 33u;

		internal static uint PD_TYPE_DECIMAL = 33u;

		internal static uint PD_TYPE_NMP_CONNECTIONSTRING = 33u;

		/// <summary>
		/// Packs four fields into one ID: func in the low 16 bits, cat from bit 16, comp from bit
		/// 19, prod from bit 27. For NMP_FNC_ID(1178): 1178 | 2&lt;&lt;16 (131072) | 84&lt;&lt;19
		/// (44040192) | 3&lt;&lt;27 (402653184) = 446825626.
		/// </summary>
		internal static uint ECF_ID_PACK(uint prod, uint comp, uint cat, uint func)
		{
			return func | cat << 16 | comp << 19 | prod << 27;
		}

		/// <summary>
		/// External-API IDs use category 3, while NMP_FNC_ID uses category 2; both share the same
		/// product and component values.
		/// </summary>
		internal static uint NMP_API_ID(uint fnc)
		{
			return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_EXTERNAL_API, fnc);
		}

		internal static uint NMP_FNC_ID(uint fnc)
		{
			return ECF_ID_PACK(PROD_DB2, SQLT_NMP, ECF_ID_CAT_INTERNAL_API, fnc);
		}

		internal static void pdApiEntry(uint fnc)
		{
			U2Trace.PDEntry(fnc);
		}

		/// <summary>
		/// These pdApi wrappers pack fnc with NMP_API_ID and pass their type, size and data triples
		/// unchanged to the U2Trace method of the same arity.
		/// </summary>
		internal static void pdApiEntry1(uint fnc, uint t1, int s1, object d1)
		{
			U2Trace.PDEntry1(NMP_API_ID(fnc), t1, s1, d1);
		}

		internal static void pdApiEntry2(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			U2Trace.PDEntry2(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2);
		}

		internal static void pdApiEntry3(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
		{
			U2Trace.PDEntry3(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3);
		}

		internal static void pdApiEntry4(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
		{
			U2Trace.PDEntry4(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
		}

		internal static void pdApiEntry5(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5)
		{
			U2Trace.PDEntry5(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
		}

		internal static void pdApiEntry7(uint fnc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5, uint t6, int s6, object d6, uint t7, int s7, object d7)
		{
			U2Trace.PDEntry7(NMP_API_ID(fnc), t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5, t6, s6, d6, t7, s7, d7);
		}

		internal static void pdApiExit(uint fnc)
		{
			ulong lRCAddr = 0uL;
			U2Trace.PDExit(fnc, 0, lRCAddr);
		}

		/// <summary>
		/// The exit wrappers pass 0 as the return-code address argument.
		/// </summary>
		internal static void pdApiExitRC(uint fnc, int rc)
		{
			ulong lRCAddr = 0uL;
			U2Trace.PDExit(NMP_API_ID(fnc), rc, lRCAddr);
		}

		internal static void pdApiExit1(uint fnc, int rc, uint t1, int s1, object d1)
		{
			ulong lRCAddr = 0uL;
			U2Trace.PDExit1(NMP_API_ID(fnc), rc, lRCAddr, t1, s1, d1);
		}

		internal static void pdApiExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			ulong lRCAddr = 0uL;
			U2Trace.PDExit2(NMP_API_ID(fnc), rc, lRCAddr, t1, s1, d1, t2, s2, d2);
		}

		internal static void pdApiExit3(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
		{
			ulong lRCAddr = 0uL;
			U2Trace.PDExit3(NMP_API_ID(fnc), rc, lRCAddr, t1, s1, d1, t2, s2, d2, t3, s3, d3);
		}

		internal static void pdApiData1(uint fnc, uint probe, uint t1, int s1, object d1)
		{
			U2Trace.PDData1(NMP_API_ID(fnc), probe, t1, s1, d1);
		}

		internal static void pdApiData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			U2Trace.PDData2(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
		}

		internal static void pdApiData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
		{
			U2Trace.PDData3(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
		}

		internal static void pdApiData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
		{
			U2Trace.PDData4(NMP_API_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
		}

		internal static void pdFncEntry(uint fnc)
		{
			U2Trace.PDEntry(fnc);
		}

		/// <summary>
		/// The pdFnc wrappers do the same with NMP_FNC_ID, so their records carry category 2.
		/// </summary>
		internal static void pdFncEntry1(uint fnc, uint t1, int s1, object oData1)
		{
			U2Trace.PDEntry1(NMP_FNC_ID(fnc), t1, s1, oData1);
		}

		internal static void pdFncEntry2(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2)
		{
			U2Trace.PDEntry2(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2);
		}

		internal static void pdFncEntry3(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3)
		{
			U2Trace.PDEntry3(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3);
		}

		internal static void pdFncEntry4(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4)
		{
			U2Trace.PDEntry4(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4);
		}

		internal static void pdFncEntry5(uint fnc, uint t1, int s1, object oData1, uint t2, int s2, object oData2, uint t3, int s3, object oData3, uint t4, int s4, object oData4, uint t5, int s5, object oData5)
		{
			U2Trace.PDEntry5(NMP_FNC_ID(fnc), t1, s1, oData1, t2, s2, oData2, t3, s3, oData3, t4, s4, oData4, t5, s5, oData5);
		}

		internal static void pdFncExit(uint fnc)
		{
			ulong lRCAddr = 0uL;
			U2Trace.PDExit(fnc, 0, lRCAddr);
		}

		internal static void pdFncExitRC(uint fnc, int rc)
		{
			ulong lRCAddr = 0uL;
			U2Trace.PDExit(NMP_FNC_ID(fnc), rc, lRCAddr);
		}

		internal static void pdFncExit1(uint fnc, int rc, uint t1, int s1, object d1)
		{
			ulong lRCAddr = 0uL;
			U2Trace.PDExit1(NMP_FNC_ID(fnc), rc, lRCAddr, t1, s1, d1);
		}

		internal static void pdFncExit2(uint fnc, int rc, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			ulong lRCAddr = 0uL;
			U2Trace.PDExit2(NMP_FNC_ID(fnc), rc, lRCAddr, t1, s1, d1, t2, s2, d2);
		}

		/// <summary>
		/// Emits a data probe with a fixed string payload, recording only that the probe point was
		/// reached.
		/// </summary>
		internal static void pdFncData(uint fnc, uint probe)
		{
			U2Trace.PDData1(NMP_FNC_ID(fnc), probe, PD_TYPE_STRING, 0, "PROBE ONLY");
		}

		internal static void pdFncData1(uint fnc, uint probe, uint t1, int s1, object d1)
		{
			U2Trace.PDData1(NMP_FNC_ID(fnc), probe, t1, s1, d1);
		}

		internal static void pdFncData2(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2)
		{
			U2Trace.PDData2(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2);
		}

		internal static void pdFncData3(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3)
		{
			U2Trace.PDData3(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3);
		}

		internal static void pdFncData4(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4)
		{
			U2Trace.PDData4(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4);
		}

		internal static void pdFncData5(uint fnc, uint probe, uint t1, int s1, object d1, uint t2, int s2, object d2, uint t3, int s3, object d3, uint t4, int s4, object d4, uint t5, int s5, object d5)
		{
			U2Trace.PDData5(NMP_FNC_ID(fnc), probe, t1, s1, d1, t2, s2, d2, t3, s3, d3, t4, s4, d4, t5, s5, d5);
		}

		/// <summary>
		/// Packs with NMP_API_ID, so stack-trace records carry category 3.
		/// </summary>
		internal static void pdFncStackTrace(uint fnc, uint probe)
		{
			U2Trace.PDStackTrace(NMP_API_ID(fnc), probe);
		}

		internal static void pdTraceCodePath(uint nbit)
		{
		}
	}

	/// <summary>
	/// Process-wide holder for one U2Resource: the setters store configuration in static fields,
	/// and Initialize builds the resource from them the first time it is needed. Settings changed
	/// after the resource exists have no effect, since Initialize builds only while m_resource is
	/// null.
	/// </summary>
	public class CNLS
	{
		/// <summary>
		/// Public and writable; setting it to null makes the next loadString rebuild it from the
		/// current settings.
		/// </summary>
		public static U2Resource m_resource;

		private static string m_locale;

		private static string m_localeFileName;

		private static string m_location;

		public static void SetLocale(string locale)
		{
			m_locale = locale;
		}

		public static void SetLocaleFileName(string fileName)
		{
			m_localeFileName = fileName;
		}

		public static void SetLocaleFileLocation(string location)
		{
			m_location = location;
		}
		
		/// <summary>
		/// A null locale uses the current culture through the shorter constructor. A non-null
		/// locale goes to the CultureInfo constructor, which throws for an unknown culture name;
		/// that exception is caught neither here nor in loadString. Null file name and location
		/// take U2Resource's defaults.
		/// </summary>
		public static void Initialize()
		{
			if (m_resource == null)
			{
				if (m_locale == null)
				{
					m_resource = new U2Resource(m_localeFileName, m_location);
				}
				else
				{
					m_resource = new U2Resource(new System.Globalization.CultureInfo(m_locale), m_localeFileName, m_location);
				}
			}
		}

		/// <summary>
		/// Initializes on first use, then maps any lookup failure, such as an unknown ID, to the
		/// literal "UnknownID" instead of throwing.
		/// </summary>
		public static string loadString(string stringID)
		{
			if (m_resource == null)
			{
				Initialize();
			}
			string result;
			try
			{
				result = m_resource.GetString(stringID);
			}
			catch
			{
				result = "UnknownID";
			}
			return result;
		}

		/// <summary>
		/// After a failed load, U2Resource returns the last token, so the caller's final token
		/// becomes the message; an empty token array still yields "UnknownID".
		/// </summary>
		public static string loadString(string stringID, string[] subStrings)
		{
			if (m_resource == null)
			{
				Initialize();
			}
			string result;
			
			try
			{
				result = m_resource.GetString(stringID, subStrings);
			}
			catch
			{
				result = "UnknownID";
			}
			return result;
		}
	}

	/// <summary>
	/// This component supports to get error string by its ID.
	/// </summary>
	public class U2Resources : System.Collections.IEnumerator
	{
		/// <summary>
		/// NLS resource file name
		/// </summary>
		private const string U2_RESOURCE_FILE = "U2Provider.xml";

		/// <summary>
		/// resource file name
		/// </summary>
		private string m_resFileName = U2_RESOURCE_FILE;

		/// <summary>
		/// resource table
		/// </summary>
		private Hashtable m_resourceTable = new Hashtable();

		/// <summary>
		/// default culture information
		/// </summary>
		private CultureInfo m_defaultCulture = CultureInfo.CurrentCulture;
		/// <summary>
		/// Constructor
		/// </summary>
		public U2Resources()
		{
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cultureInfo">culture information</param>
		public U2Resources(CultureInfo cultureInfo)
		{
			// Only changes the culture used by the overloads without a culture argument and by the
			// enumerator members.
			m_defaultCulture = cultureInfo;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="resFileName">resource file name</param>
		public U2Resources(string resFileName)
		{
			// Applies to every culture's U2Resource created afterwards; the directory is still
			// resolved by U2Resource.
			m_resFileName = resFileName;
		}
		/// <summary>
		/// Get error string
		/// </summary>
		/// <param name="stringID">ID</param>
		/// <returns>error string</returns>
		public string GetString(string stringID)
		{
			// Each lookup first fetches or creates the cached U2Resource for the culture, so the
			// first call per culture pays for the file load.
			return GetResource(m_defaultCulture).GetString(stringID, null);
		}
		/// <summary>
		/// Get error string
		/// </summary>
		/// <param name="stringID">ID</param>
		/// <param name="tokens">tokens</param>
		/// <returns>error string</returns>
		public string GetString(string stringID, string[] tokens)
		{
			return GetResource(m_defaultCulture).GetString(stringID, tokens);
		}
		/// <summary>
		/// Get error string
		/// </summary>
		/// <param name="cultureInfo">culture information</param>
		/// <param name="stringID">ID</param>
		/// <returns>error string</returns>
		public string GetString(CultureInfo cultureInfo, string stringID)
		{
			return GetResource(cultureInfo).GetString(stringID, null);
		}
		/// <summary>
		/// Get error string
		/// </summary>
		/// <param name="cultureInfo">culture information</param>
		/// <param name="stringID">ID</param>
		/// <param name="tokens">tokens</param>
		/// <returns>error string</returns>
		public string GetString(CultureInfo cultureInfo, string stringID, string[] tokens)
		{
			return GetResource(cultureInfo).GetString(stringID, tokens);
		}
		/// <summary>
		/// Get error resource
		/// </summary>
		/// <param name="cultureInfo">culture information</param>
		/// <returns>error resource</returns>
		private U2Resource GetResource(CultureInfo cultureInfo)
		{
			// Double-checked caching: the unlocked Contains serves the usual hit, and the second
			// check under the lock stops two threads from both adding the same culture, which
			// would make Hashtable.Add throw on the duplicate key.
			U2Resource resource;
			if (m_resourceTable.Contains(cultureInfo))
			{
				resource = (m_resourceTable[cultureInfo] as U2Resource);
			}
			else
			{
				lock (this)
				{
					if (m_resourceTable.Contains(cultureInfo))
					{
						resource = (m_resourceTable[cultureInfo] as U2Resource);
					}
					else
					{
						// An instance whose load failed is stored like any other and reused, so
						// later calls for this culture do not retry the file.
						resource = new U2Resource(cultureInfo, m_resFileName);
						m_resourceTable.Add(cultureInfo, resource);
					}
				}
			}
			return resource;
		}
		/// <summary>
		/// Get current object
		/// </summary>
		public object Current
		{
			get
			{
				// The enumerator members act on the cached default-culture instance, so its cursor
				// persists between calls.
				return GetResource(m_defaultCulture).Current;
			}
		}
		/// <summary>
		/// Move to next
		/// </summary>
		/// <returns>false if not found next element, true if found next element</returns>
		public bool MoveNext()
		{
			return GetResource(m_defaultCulture).MoveNext();
		}
		/// <summary>
		/// Reset
		/// </summary>
		public void Reset()
		{
			GetResource(m_defaultCulture).Reset();
		}
		/// <summary>
		/// Get enumerator
		/// </summary>
		/// <returns>enumerator</returns>
		public IEnumerator GetEnumerator()
		{
			// Returns itself, so foreach over this object walks the default culture's entries with
			// that shared cursor.
			return this;
		}
	}
}
