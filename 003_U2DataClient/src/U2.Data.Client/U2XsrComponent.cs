using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Xml;

namespace U2.Data.Client
{
	/// <summary>
	/// A document of an XML schema kept in the server's XML schema repository (a row of its components).
	/// </summary>
	internal sealed class U2XsrComponent
	{
		internal long _objectId;
		internal string _objectSchema;
		internal string _objectName;
		internal string _targetNamespace;
		internal string _schemaLocation;
		internal long _componentId;
		internal byte[] _component;
		internal string _hierarchyType;
		internal bool _bConsumed;

		internal U2XsrComponent(long pObjectId, string pObjectSchema, string pObjectName, string pTargetNamespace, string pSchemaLocation,
			long pComponentId, byte[] pComponent, string pHierarchyType)
		{
			_objectId = pObjectId;
			_objectSchema = pObjectSchema;
			_objectName = pObjectName;
			_targetNamespace = pTargetNamespace;
			_schemaLocation = pSchemaLocation;
			_componentId = pComponentId;
			// A null document becomes an empty array, so ComponentAsStream always has a buffer to
			// wrap.
			_component = pComponent ?? new byte[0];
			_hierarchyType = pHierarchyType;
		}

		/// <summary>
		/// Returns whether the document is the primary document of its schema (hierarchy type P).
		/// </summary>
		internal bool IsPrimaryDoc()
		{
			return _hierarchyType == "P";
		}

		/// <summary>
		/// Gets the document as a stream.
		/// </summary>
		internal Stream ComponentAsStream
		{
			// Each read makes a new read-only stream over the same bytes, so one document can be
			// handed out more than once and no reader can change it.
			get { return new MemoryStream(_component, false); }
		}

		/// <summary>
		/// Returns the names of the document, for the trace.
		/// </summary>
		public override string ToString()
		{
			return _objectSchema + "." + _objectName + " #" + _componentId + " " + _targetNamespace + " " + _schemaLocation + " " + _hierarchyType;
		}
	}

	/// <summary>
	/// Resolves the schema locations that an XML schema refers to, to the documents of the repository.
	/// </summary>
	internal sealed class U2Resolver : XmlResolver
	{
		private readonly ArrayList m_Components;
		internal U2XsrComponent _currentComponent;

		internal U2Resolver(ArrayList pComponents)
		{
			m_Components = pComponents;
		}

		/// <summary>Sets the credentials (none are used).</summary>
		public override ICredentials Credentials
		{
			set { }
		}

		/// <summary>
		/// Returns the document whose schema location is the URI's, and marks it consumed.
		/// </summary>
		public override object GetEntity(Uri pAbsoluteUri, string pRole, Type pOfObjectToReturn)
		{
			foreach (U2XsrComponent lComponent in m_Components)
			{
				// The URI's original text must equal the schema location or end with "/" plus it,
				// so a location resolved against a base URI still matches. Components with no
				// location are skipped, and the first match in list order wins.
				if (!string.IsNullOrEmpty(lComponent._schemaLocation) && (pAbsoluteUri.OriginalString == lComponent._schemaLocation || pAbsoluteUri.OriginalString.EndsWith("/" + lComponent._schemaLocation)))
				{
					lComponent._bConsumed = true;
					return lComponent.ComponentAsStream;
				}
			}
			// No match throws instead of returning null, so the schema load fails.
			throw new XmlException("No schema document at " + pAbsoluteUri);
		}
	}
}
