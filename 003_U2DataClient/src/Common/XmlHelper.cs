/*
 * Loads one XML file into memory when constructed and answers XPath lookups against it. A failure
 * in loading or in a lookup is traced at error level and then rethrown to the caller. The trace
 * text runs together the exception's message, source, stack trace and any inner message.
 */
using System;
using System.Xml;
using System.Diagnostics;

namespace U2.Data.Client.Common
{
	internal class XmlHelper
	{
		private XmlDocument xmlDoc;

		public XmlHelper( string filePath)
		{
			xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.Load(filePath);
			}
			catch(Exception xmlException)
			{
                string msg = xmlException.Message + xmlException.Source + xmlException.StackTrace;
                if (xmlException.InnerException != null)
                {
                    msg += xmlException.InnerException.Message;
                }

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg);
                throw xmlException;
            }
		}
		
		public string GetNodeValue(string nodePath)
		{
			string sval;
			try
			{
				XmlNode node = xmlDoc.SelectSingleNode(nodePath);

				if(node != null)
				{
					sval = node.InnerText;
					return sval;
				}
			}
			catch(Exception exPath)
			{
                string msg = exPath.Message + exPath.Source + exPath.StackTrace;
                if (exPath.InnerException != null)
                {
                    msg += exPath.InnerException.Message;
                }

                UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), msg);
                throw exPath;
			}
			// Reached only when the XPath matches no node. A match returns its InnerText instead,
			// which is an empty string for an empty element.
			return null;
		}
	}
}
