using System.IO;
using System.Xml;

namespace U2.Data.Client
{
	/// <summary>
	/// Reads an XML value of a U2 column.
	/// </summary>
	internal sealed class U2XmlTextReader : XmlTextReader
	{
		/// <summary>Reads XML from a stream.</summary>
		internal U2XmlTextReader(Stream pStream) : base(pStream)
		{
		}

		/// <summary>Reads XML from a text reader.</summary>
		internal U2XmlTextReader(TextReader pReader) : base(pReader)
		{
		}
	}
}
