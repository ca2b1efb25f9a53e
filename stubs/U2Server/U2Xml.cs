// Stand-in for a U2 (UniVerse/UniData) database server, written from the calls that the
// UniObjects client in 003 sends: this part is the cataloged XML subroutines that UniXML calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace U2Server
{
	/// <summary>
	/// *GETXMLSUB(command, options, xml, xsd, error code, error text) lists a file's records as XML: one element
	/// named after the file a record, the id in _ID and each field as an attribute (a field with several values
	/// as FIELD_MV child elements). An XMAP is a record of the account's _XML_ file:
	/// &lt;U2XMAP FILE="f" ROOT="r" RECORD="e"&gt;&lt;MAP FIELD="dictionary name or @ID" NODE="element"/&gt;…&lt;/U2XMAP&gt;.
	/// *DBTOXMLXMAP(xmap, options, xml, error code, error text) writes the file through it;
	/// *XMLTODBXMAP(xmap, xml or the name of an _XML_ record, 1 or 0 then error code, error text) writes its records back.
	/// </summary>
	internal static class U2Xml
	{
		private const string XML_FILE = "_XML_";

		/// <summary>The subroutine cataloged under a name (without its *), with its argument count; null when none.</summary>
		internal static Action<U2ServerSession, string[]> Subroutine(string pName, out int pArgCount)
		{
			switch (pName)
			{
				case "GETXMLSUB": pArgCount = 6; return GetXml;
				case "DBTOXMLXMAP": pArgCount = 5; return (s, a) => Run(a, 3, () => DbToXml(s, a));
				case "XMLTODBXMAP": pArgCount = 4; return (s, a) => Run(a, 2, () => XmlToDb(s, a));
				default: pArgCount = 0; return null;
			}
		}

		/// <summary>Runs a subroutine's work, leaving "0" in the error code argument, or "1" and the message after it.</summary>
		private static void Run(string[] pArgs, int pErrorArg, Action pWork)
		{
			try
			{
				pWork();
				pArgs[pErrorArg] = "0";
			}
			catch (Exception e) when (e is InvalidDataException || e is XmlException)
			{
				pArgs[pErrorArg] = "1";
				pArgs[pErrorArg + 1] = e.Message;
			}
		}

		private static void GetXml(U2ServerSession pSession, string[] pArgs)
		{
			Run(pArgs, 4, () =>
			{
				U2Query lQuery = new U2Query(pSession, pArgs[0]);
				if (lQuery.Error != null || (lQuery.Verb != "LIST" && lQuery.Verb != "SORT"))
				{
					throw new InvalidDataException(lQuery.Error ?? "Not a LIST sentence: " + pArgs[0]);
				}
				XElement lRoot = new XElement("ROOT");
				foreach (string lId in lQuery.Ids())
				{
					byte[] lRecord = pSession.Read(lQuery.FilePath, lId);
					XElement lElement = new XElement(XmlConvert.EncodeName(lQuery.FileName), new XAttribute("_ID", lId));
					foreach (string lField in lQuery.Fields)
					{
						string lName = XmlConvert.EncodeName(lField);
						List<string> lValues = U2Store.Split(lQuery.Value(lField, lId, lRecord), U2Store.VM).Select(U2Store.Text).ToList();
						if (lValues.Count <= 1)
						{
							lElement.Add(new XAttribute(lName, lValues.FirstOrDefault() ?? ""));
						}
						else
						{
							lElement.Add(lValues.Select(v => new XElement(lName + "_MV", new XAttribute(lName, v))));
						}
					}
					lRoot.Add(lElement);
				}
				pArgs[2] = lRoot.ToString();
				DataSet lSet = new DataSet();
				lSet.ReadXml(new StringReader(pArgs[2]));
				pArgs[3] = lSet.GetXmlSchema();
			});
		}

		/// <summary>Reads an XMAP: the file's query and the field each node maps.</summary>
		private static XElement Xmap(U2ServerSession pSession, string pName, out U2Query pQuery)
		{
			string lPath = pSession.Store.FilePath(pSession.Account, XML_FILE, false);
			byte[] lXmap = lPath == null ? null : pSession.Store.Read(lPath, pName);
			if (lXmap == null)
			{
				throw new InvalidDataException("XMAP " + pName + " is not in " + XML_FILE + ".");
			}
			XElement lMap = XElement.Parse(U2Store.Text(lXmap));
			pQuery = new U2Query(pSession, "LIST " + (string)lMap.Attribute("FILE"));
			if (pQuery.Error != null)
			{
				throw new InvalidDataException(pQuery.Error);
			}
			return lMap;
		}

		private static void DbToXml(U2ServerSession pSession, string[] pArgs)
		{
			XElement lMap = Xmap(pSession, pArgs[0], out U2Query lQuery);
			XElement lRoot = new XElement((string)lMap.Attribute("ROOT"));
			foreach (string lId in lQuery.Ids())
			{
				byte[] lRecord = pSession.Read(lQuery.FilePath, lId);
				lRoot.Add(new XElement((string)lMap.Attribute("RECORD"), lMap.Elements("MAP").SelectMany(m =>
					U2Store.Split(lQuery.Value((string)m.Attribute("FIELD"), lId, lRecord), U2Store.VM).Select(v => new XElement((string)m.Attribute("NODE"), U2Store.Text(v))))));
			}
			pArgs[2] = lRoot.ToString();
		}

		private static void XmlToDb(U2ServerSession pSession, string[] pArgs)
		{
			XElement lMap = Xmap(pSession, pArgs[0], out U2Query lQuery);
			string lXml = pArgs[1];
			if (pArgs[2] == "0")
			{
				byte[] lRecord = pSession.Store.Read(pSession.Store.FilePath(pSession.Account, XML_FILE, false), pArgs[1]);
				lXml = lRecord == null ? throw new InvalidDataException("XML " + pArgs[1] + " is not in " + XML_FILE + ".") : U2Store.Text(lRecord);
			}
			foreach (XElement lElement in XElement.Parse(lXml).Elements((string)lMap.Attribute("RECORD")))
			{
				string lId = lMap.Elements("MAP").Where(m => lQuery.Field((string)m.Attribute("FIELD")) == 0).Select(m => (string)lElement.Element((string)m.Attribute("NODE"))).FirstOrDefault();
				if (string.IsNullOrEmpty(lId))
				{
					throw new InvalidDataException("A " + (string)lMap.Attribute("RECORD") + " has no id.");
				}
				byte[] lRecord = pSession.Read(lQuery.FilePath, lId) ?? new byte[0];
				foreach (XElement lField in lMap.Elements("MAP").Where(m => lQuery.Field((string)m.Attribute("FIELD")) > 0))
				{
					IEnumerable<byte[]> lValues = lElement.Elements((string)lField.Attribute("NODE")).Select(e => U2Store.Bytes(e.Value));
					lRecord = U2Store.ReplaceField(lRecord, lQuery.Field((string)lField.Attribute("FIELD")), U2Store.Join(lValues, U2Store.VM));
				}
				pSession.Write(lQuery.FilePath, lId, lRecord);
			}
		}
	}
}
