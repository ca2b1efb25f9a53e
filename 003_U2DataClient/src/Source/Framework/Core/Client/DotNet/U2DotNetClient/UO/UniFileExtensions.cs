/*
 * Maps a U2 file, read through UniFile, to ADO.NET DataSets, XSD schemas and lists of typed
 * objects, and writes changes made to them back to the server. Every entry point stores the file
 * in m_File and calls Init, which reloads attribute metadata and rebuilds the static lists and
 * hashtables that name the association and multivalue child tables. Calls therefore share this
 * state and overwrite it. Readers build one keyed row or object per record for the single values,
 * plus child tables or nested arrays for each association or unassociated multivalue attribute, by
 * splitting fields into values and subvalues. Writers turn DataSet row changes, or the inserts,
 * removals and property changes recorded by collection and object event handlers, into dynamic
 * arrays passed to WriteRecords and DeleteRecord.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections;
using System.Linq;
using U2.Data.Client;
using U2.Data.Client.Common;
using U2.Data.Client.U2Metadata;

namespace U2.Data.Client.UO
{
	/// <summary>
	/// Every member is static and private to this class, so the shared fields below hold the state
	/// of whichever call ran last.
	/// </summary>
	public static class UniFileExtensions
	{
		/// <summary>
		/// Holds the change list that eventHandler most recently created for a record ID not seen
		/// before; the same list object is stored in m_UpdatedDictionary under that ID.
		/// </summary>
		static UpdatedDataList m_UpdatedDataList = new UpdatedDataList();
		/// <summary>
		/// Items removed from a tracked ObservableCollection, appended by list_CollectionChanged
		/// and consumed by WriteServer_Delete_OC; only ClearChanges empties it, and Init leaves it
		/// alone.
		/// </summary>
		static List<System.Object> m_DeletedCollection = new List<System.Object>();
		/// <summary>
		/// Items added to a tracked ObservableCollection; WriteServer_Add_OC turns each into a
		/// record, and like the deleted list it survives Init and is emptied by ClearChanges.
		/// </summary>
		static List<System.Object> m_InsertedCollection = new List<System.Object>();
		/// <summary>
		/// View of m_AllAttributes ordered by LocationInt, rebuilt together with it in
		/// PopulateAllAttributes.
		/// </summary>
		static IOrderedEnumerable<U2Attribute> m_AllSortedAttributes;
		/// <summary>
		/// Property changes grouped by record ID as returned by GetIDFromObject; entries are
		/// appended in the order the PropertyChanged events arrive, and repeated changes to one
		/// property are kept as separate entries.
		/// </summary>
		static Dictionary<String,UpdatedDataList> m_UpdatedDictionary = new Dictionary<String, UpdatedDataList>();
		/// <summary>
		/// Type of every object that raised a recorded property change, one entry per change;
		/// emptied by ClearChanges.
		/// </summary>
		static List<Type> m_UpdatedType = new List<Type>();
		/// <summary>
		/// Distinct non-empty association names among m_Attributes, in first-seen order; Init
		/// rebuilds it and registers a table named file_association for each.
		/// </summary>
		static List<string> m_AssociationCollection = new List<string>();
		/// <summary>
		/// Names of attributes marked multivalued ("M") whose association is the empty string; each
		/// becomes its own child table named file_attribute.
		/// </summary>
		static List<string> m_MultivalueCollection = new List<string>();
		/// <summary>
		/// All attribute metadata of m_File, replaced by PopulateAllAttributes on every Init;
		/// lookups by Name and LocationInt throughout the class read it.
		/// </summary>
		static List<U2Attribute> m_AllAttributes;
		/// <summary>
		/// Attributes limited to m_FieldNames, or the very same list object as m_AllAttributes when
		/// no field names were given, so clearing one then clears the other.
		/// </summary>
		static List<U2Attribute> m_Attributes;
		/// <summary>
		/// Record IDs of the last caller that set them; null means every record, fetched through
		/// GetAllRecordIDs. Init does not reset it to null.
		/// </summary>
		static string[] m_RecordIDs = null;
		static string[] m_FieldNames = null;
		static string[] m_FieldPositions = null;
		/// <summary>
		/// File that every helper reads from and writes to; each entry point sets it before Init,
		/// which needs the file's name and session.
		/// </summary>
		static UniFile m_File = null;
		/// <summary>
		/// Child table name to association or multivalue attribute name; Init fills it for
		/// associations, and the table builders add or overwrite entries.
		/// </summary>
		static System.Collections.Hashtable m_NameAssocHash = new Hashtable();
		/// <summary>
		/// Table name to DataTable for the tables built by the current call; ReadRecordsDS looks up
		/// each child's parent here to build relations.
		/// </summary>
		static System.Collections.Hashtable m_NameTableHash = new Hashtable();
		/// <summary>
		/// Child table name (file_name) to m_TableType; the presence of a key marks a table, or a
		/// class of the same name, as not single-valued.
		/// </summary>
		static System.Collections.Hashtable m_TableName_Type = new Hashtable();
		/// <summary>
		/// Kind of child table stored in m_TableName_Type; Init stores A for associations and M for
		/// unassociated multivalue attributes, and FillDataSet casts the boxed value back to choose
		/// a filler.
		/// </summary>
		enum m_TableType
				{
					S = 1, //Single Values
					A, //Association
					M, //Multi values
					MV, //Multi values table name convention
					MS //Multi values table name convention
				};
		/// <summary>
		/// LocationInt values given to synthetic key attributes so that GetPrimaryKetAttribute can
		/// find them; ordering by LocationInt places such an attribute after every real attribute
		/// with a lower location.
		/// </summary>
		const int m_ASSOC_ROW = 9001;
		const int m_ASSOC_ROW_MV = 9002;
		const int m_ASSOC_ROW_MS = 9003;
		/// <summary>
		/// All three names are identical, so the position key column is called KEY_POS whichever
		/// marker it carries.
		/// </summary>
		const string m_ASSOC_ROW_String = "KEY_POS";
		const string m_ASSOC_ROW_MV_String = "KEY_POS";
		const string m_ASSOC_ROW_MS_String = "KEY_POS";


		/// <summary>
		/// Table names of the schema being generated; the main file name is added first so that
		/// CreateElementmsdata can name the dataset element after it.
		/// </summary>
		static List<String> m_AllFiles = new List<String>();
		/// <summary>
		/// Relationship annotations collected while child tables are described; they are added to
		/// the schema after the dataset element.
		/// </summary>
		static List<System.Xml.Schema.XmlSchemaAnnotation> m_AnnotationList = new List<System.Xml.Schema.XmlSchemaAnnotation>();
		/// <summary>
		/// Writes a plain XSD to pWriter that describes the file as named complex types: one for
		/// the single-valued attributes, one per association and one per multivalue attribute, each
		/// with a global element of the same name. pRecIDs and pFieldNames are stored in the shared
		/// fields, and pFieldNames narrows the association and multivalue lists that Init builds.
		/// </summary>
		static void GenerateSchemaForClasses(this UniFile pFile, U2Connection pCon, string[] pRecIDs, string[] pFieldNames, MemoryStream pWriter)
		{
			string lFileName = pFile.FileName;
			m_File = pFile;
			m_RecordIDs = pRecIDs;
			m_FieldNames = pFieldNames;

			// Init must follow the assignments above, because it reads m_File and m_FieldNames to
			// load metadata and derive the association and multivalue lists used below.
			Init();

			XmlSchema xschema = new XmlSchema();
			// The main file goes first; child names follow as file_multivalue and then
			// file_association, matching the complex type names built further down.
			m_AllFiles.Add(lFileName);

			foreach (var lMultiValueName in m_MultivalueCollection)
			{
				String lTableName1 = lFileName + "_" + lMultiValueName;
				m_AllFiles.Add(lTableName1);
			}

			foreach (var lMultiValueName in m_AssociationCollection)
			{
				String lTableName1 = lFileName + "_" + lMultiValueName;
				m_AllFiles.Add(lTableName1);
			}

			// Each global element is typed by an unqualified name equal to its own; the complex
			// types added below carry those names, so the references resolve when the set is
			// compiled.
			foreach (var name in m_AllFiles)
			{
				XmlSchemaElement l_element = new XmlSchemaElement();
				l_element.Name = name;
				l_element.SchemaTypeName = new XmlQualifiedName(name);
				xschema.Items.Add(l_element);
			}

			// The single-valued type's particle is the sequence built in
			// GetComplexTypeFromSingleValue; child element references are appended to it, so a
			// main row may contain nested association and multivalue rows.
			XmlSchemaComplexType l_rowHrPersons = GetComplexTypeFromSingleValue(lFileName);
			xschema.Items.Add(l_rowHrPersons);

			List<XmlSchemaComplexType> lAssoc_list = GetComplexTypeFromAssociation(lFileName);
			foreach (var lAssociaton in lAssoc_list)
			{
				xschema.Items.Add(lAssociaton);

				XmlSchemaSequence l_temp = (XmlSchemaSequence)l_rowHrPersons.Particle;
				// A reference to the child's global element, optional and unbounded, so a main row
				// can hold any number of child rows, including none.
				XmlSchemaElement l_rename = new XmlSchemaElement()
				{
					RefName = new XmlQualifiedName(lAssociaton.Name),
					MinOccurs = 0,
					MaxOccursString = "unbounded"
				};
				l_temp.Items.Add(l_rename);
			}

			List<XmlSchemaComplexType> lMultivalue_list = GetComplexTypeFromMultivalue(lFileName);
			foreach (var lMultiValue in lMultivalue_list)
			{
				xschema.Items.Add(lMultiValue);

				XmlSchemaSequence l_temp = (XmlSchemaSequence)l_rowHrPersons.Particle;
				XmlSchemaElement l_rename = new XmlSchemaElement()
				{
					RefName = new XmlQualifiedName(lMultiValue.Name),
					MinOccurs = 0,
					MaxOccursString = "unbounded"
				};
				l_temp.Items.Add(l_rename);
			}

			// Compiling resolves the element and type references; because a handler is attached,
			// errors go to ValidationCallbackOne, which prints them, instead of being thrown.
			XmlSchemaSet l_schemaSet = new XmlSchemaSet();
			l_schemaSet.ValidationEventHandler += new ValidationEventHandler(ValidationCallbackOne);
			l_schemaSet.Add(xschema);
			l_schemaSet.Compile();
			XmlSchema cschema = null;

			// The set holds only the schema added above, so after compilation the loop leaves
			// cschema pointing at it.
			foreach (XmlSchema schema in l_schemaSet.Schemas())
				cschema = schema;

			xschema = cschema;

			//now write the schema to the stream
			XmlWriterSettings l_xws = new XmlWriterSettings();
			l_xws.Indent = true;
			l_xws.Encoding = UTF8Encoding.UTF8;
			XmlNamespaceManager l_xnm = new XmlNamespaceManager(new NameTable());
			l_xnm.AddNamespace("xs", XmlSchema.Namespace);
			// The writer is flushed but not closed, so the caller's stream stays open and its
			// position is left at the end of the written schema.
			XmlWriter l_xtr = XmlTextWriter.Create(pWriter, l_xws);
			cschema.Write(l_xtr, l_xnm);
			l_xtr.Flush();
		}


		/// <summary>
		/// Writes an XSD with the msdata annotations that ADO.NET reads for DataSets: one element
		/// per table, a dataset element marked IsDataSet whose choice references each table, a
		/// primary key constraint per table on the dataset element, and a Relationship annotation
		/// linking each child table to the main one.
		/// </summary>
		static void GenerateSchemaForDataSet(this UniFile pFile, U2Connection pCon, string[] pRecIDs, string[] pFieldNames, MemoryStream pWriter)
		{
			string lFileName = pFile.FileName;
			m_File = pFile;
			m_RecordIDs = pRecIDs;
			m_FieldNames = pFieldNames;

			Init();

			XmlSchema xschema = new XmlSchema();
			// The msdata prefix is declared on the schema so that the unhandled attributes and
			// annotations created in that namespace are written with it.
			xschema.Id = "U2dataset";
			xschema.Namespaces.Add("msdata", "urn:schemas-microsoft-com:xml-msdata");

			m_AllFiles.Add(lFileName);
			// CreateElementmsdata names the element after the first entry of m_AllFiles, so the
			// main file name must already have been added.
			XmlSchemaElement l_elementmsdata = CreateElementmsdata();

			IOrderedEnumerable<U2Attribute> SingleValuedSortedAttributes = GetSingleValuedSortedAttributes();
			// For the main table the key list is the location-0 attribute alone, because its
			// attribute set has no synthetic KEY_POS entry.
			List<U2Attribute> primary_key_attr = GetPrimaryKetAttribute(SingleValuedSortedAttributes);
			XmlSchemaElement l_rowHrPersons = CreateElementFromAttribute(SingleValuedSortedAttributes, lFileName);
			xschema.Items.Add(l_rowHrPersons);
			AddFileInmsdataset(l_elementmsdata, lFileName);
			SetPrimaryKey(lFileName, primary_key_attr, l_elementmsdata);

			String lTableName2 = string.Empty;
			List<U2Attribute> association_pri_key_attr = null;
			foreach (var lAssociation in m_AssociationCollection)
			{
				IOrderedEnumerable<U2Attribute> Association_SortedAttributes = GetAssociationSortedAttributes(lFileName, lAssociation);
				// The table name is the FileName of the first attribute in location order, usually
				// the record ID attribute, plus the association name. For file CUST and
				// association PHONES whose attributes report CUST this gives CUST_PHONES; an empty
				// list would give _PHONES.
				lTableName2 = GetFileName(Association_SortedAttributes) + "_" + lAssociation;
				m_AllFiles.Add(lTableName2);

				// Child keys are the record ID attribute followed by the synthetic KEY_POS
				// attribute, so a child row is identified by its record and its position.
				association_pri_key_attr = GetPrimaryKetAttribute(Association_SortedAttributes);
				XmlSchemaElement l_rowHrPersons2 = CreateElementFromAttribute(Association_SortedAttributes, lTableName2);
				xschema.Items.Add(l_rowHrPersons2);
				AddFileInmsdataset(l_elementmsdata, lTableName2);
				SetPrimaryKey(lTableName2, association_pri_key_attr, l_elementmsdata);

				// The relationship pairs the first key of the main table with the first key of the
				// child, both the record ID attribute; both key lists must be non-empty here.
				U2Attribute u2attr = primary_key_attr.FirstOrDefault();
				U2Attribute u2attr2 = association_pri_key_attr.FirstOrDefault();
				
				XmlSchemaAnnotation l_association_Annotation1 = CreateRelationElement(lFileName, lTableName2, u2attr.Name, u2attr2.Name);
				m_AnnotationList.Add(l_association_Annotation1);

			}

			String lTableName3 = string.Empty;
			List<U2Attribute> MVattr_pri_key_attr = null;
			foreach (var lMVaatrName in m_MultivalueCollection)
			{
				// Multivalue tables repeat the association steps, with the attribute matched by
				// name instead of by association.
				IOrderedEnumerable<U2Attribute> MVattr_SortedAttributes = GetMVattrSortedAttributes(lFileName, lMVaatrName);
				lTableName3 = GetFileName(MVattr_SortedAttributes) + "_" + lMVaatrName;
				m_AllFiles.Add(lTableName3);

				MVattr_pri_key_attr = GetPrimaryKetAttribute(MVattr_SortedAttributes);
				XmlSchemaElement l_rowHrPersons3 = CreateElementFromAttribute(MVattr_SortedAttributes, lTableName3);
				xschema.Items.Add(l_rowHrPersons3);
				AddFileInmsdataset(l_elementmsdata, lTableName3);
				SetPrimaryKey(lTableName3, MVattr_pri_key_attr, l_elementmsdata);

				U2Attribute u2attr = primary_key_attr.FirstOrDefault();
				U2Attribute u2attr2 = MVattr_pri_key_attr.FirstOrDefault();

				XmlSchemaAnnotation l_association_Annotation1 = CreateRelationElement(lFileName, lTableName3, u2attr.Name, u2attr2.Name);
				m_AnnotationList.Add(l_association_Annotation1);
			}

			// In schema item order, the dataset element follows the table elements and the
			// relationship annotations follow it.
			xschema.Items.Add(l_elementmsdata);

			foreach (var l_annotation in m_AnnotationList)
			{
				xschema.Items.Add(l_annotation);
			}


			XmlSchemaSet l_schemaSet = new XmlSchemaSet();
			l_schemaSet.ValidationEventHandler += new ValidationEventHandler(ValidationCallbackOne);
			l_schemaSet.Add(xschema);
			l_schemaSet.Compile();
			XmlSchema cschema = null;

			foreach (XmlSchema schema in l_schemaSet.Schemas())
				cschema = schema;

			xschema = cschema;

			//now write the schema to the stream
			XmlWriterSettings l_xws = new XmlWriterSettings();
			l_xws.Indent = true;
			l_xws.Encoding = UTF8Encoding.UTF8;
			XmlNamespaceManager l_xnm = new XmlNamespaceManager(new NameTable());
			l_xnm.AddNamespace("xs", XmlSchema.Namespace);
			XmlWriter l_xtr = XmlTextWriter.Create(pWriter, l_xws);
			cschema.Write(l_xtr, l_xnm);
			l_xtr.Flush();
		}

		/// <summary>
		/// Builds an annotation whose appinfo holds an msdata:Relationship element named
		/// parent_child, with parent, child, parentkey and childkey attributes. For parent CUST,
		/// child CUST_PHONES and key ID on both sides, the name is CUST_CUST_PHONES and both key
		/// attributes are ID.
		/// </summary>
		static XmlSchemaAnnotation CreateRelationElement(string pPatentTable, string pChildTable, string pParentKey, string pChildKey)
		{
			XmlSchemaAnnotation l_xschemaAnnotation = new XmlSchemaAnnotation();
			XmlSchemaAppInfo l_xschemaAppInfo = new XmlSchemaAppInfo();
			l_xschemaAnnotation.Items.Add(l_xschemaAppInfo);

			XmlDocument xdoc2 = new XmlDocument();
			XmlAttribute attrmsdata = xdoc2.CreateAttribute("msdata", "PrimaryKey", "urn:schemas-microsoft-com:xml-msdata");
			attrmsdata.Value = "true";
			XmlAttribute attrmsdata2 = xdoc2.CreateAttribute("msdata", "ConstraintName", "urn:schemas-microsoft-com:xml-msdata");
			attrmsdata2.Value = "KeylConstName";

			XmlDocument xdoc = new XmlDocument();
			// The element is created in a separate XmlDocument and handed over as markup; the
			// schema writer serializes that node inside xs:appinfo.
			XmlElement elem_root = xdoc.CreateElement("msdata", "Relationship", "urn:schemas-microsoft-com:xml-msdata");
			String strRelation = pPatentTable + "_" + pChildTable;
			elem_root.SetAttribute("name", strRelation);
			xdoc.AppendChild(elem_root);

			XmlAttribute attrRel = xdoc.CreateAttribute("msdata", "parent", "urn:schemas-microsoft-com:xml-msdata");
			attrRel.Value = pPatentTable;
			elem_root.SetAttributeNode(attrRel);
			attrRel = xdoc.CreateAttribute("msdata", "child", "urn:schemas-microsoft-com:xml-msdata");
			attrRel.Value = pChildTable;
			elem_root.SetAttributeNode(attrRel);

			attrRel = xdoc.CreateAttribute("msdata", "parentkey", "urn:schemas-microsoft-com:xml-msdata");
			attrRel.Value = pParentKey;
			elem_root.SetAttributeNode(attrRel);
			attrRel = xdoc.CreateAttribute("msdata", "childkey", "urn:schemas-microsoft-com:xml-msdata");
			attrRel.Value = pChildKey;
			elem_root.SetAttributeNode(attrRel);

			XmlNode rnode = xdoc.DocumentElement;
			XmlNode[] schemaMarkup = { rnode };
			l_xschemaAppInfo.Markup = schemaMarkup;
			
			return l_xschemaAnnotation;
		}



		/// <summary>
		/// Attribute list for an association table: the record ID attribute (location 0, no @ in
		/// its name), every attribute of the association, and a synthetic KEY_POS attribute typed
		/// like the record ID, ordered by LocationInt. With locations 0, 3, 4 and 9001 the order is
		/// record ID, the two members, then KEY_POS. A location-0 attribute without @ must exist,
		/// because its type is copied next.
		/// </summary>
		static IOrderedEnumerable<U2Attribute> GetAssociationSortedAttributes(string pFileName, string pAssociationName)
		{
			U2Attribute lSingleValuedAttribute = m_AllAttributes.Find(p => p.LocationInt == 0 && !p.Name.Contains("@"));

			//Add Association Row Attribute
			U2Attribute lAssociationRowAttrib = new U2Attribute();
			lAssociationRowAttrib.Name = m_ASSOC_ROW_String;
			lAssociationRowAttrib.Type = lSingleValuedAttribute.Type;
			lAssociationRowAttrib.XsdType = lSingleValuedAttribute.XsdType;
			lAssociationRowAttrib.LocationInt = m_ASSOC_ROW;

			List<U2Attribute> result_list1 = m_AllAttributes.FindAll(p => p.Association == pAssociationName);
			result_list1.Add(lSingleValuedAttribute);
			result_list1.Add(lAssociationRowAttrib);

			var result_sorted = result_list1.OrderBy(p => p.LocationInt);
			return result_sorted;
		}

		/// <summary>
		/// Same list as for an association, but the member is the attribute whose name equals
		/// pMVattrName, so the result is record ID, that attribute, then KEY_POS.
		/// </summary>
		static IOrderedEnumerable<U2Attribute> GetMVattrSortedAttributes(string pFileName, string pMVattrName)
		{
			U2Attribute lSingleValuedAttribute = m_AllAttributes.Find(p => p.LocationInt == 0 && !p.Name.Contains("@"));

			//Add Association Row Attribute
			U2Attribute lAssociationRowAttrib = new U2Attribute();
			lAssociationRowAttrib.Name = m_ASSOC_ROW_String;
			lAssociationRowAttrib.Type = lSingleValuedAttribute.Type;
			lAssociationRowAttrib.XsdType = lSingleValuedAttribute.XsdType;
			lAssociationRowAttrib.LocationInt = m_ASSOC_ROW;

			List<U2Attribute> result_list1 = m_AllAttributes.FindAll(p => p.Name == pMVattrName);
			result_list1.Add(lSingleValuedAttribute);
			result_list1.Add(lAssociationRowAttrib);

			var result_sorted = result_list1.OrderBy(p => p.LocationInt);
			return result_sorted;
		}

		/// <summary>
		/// Returns the FileName of the first attribute, or an empty string when the sequence is
		/// empty or its first element is null.
		/// </summary>
		private static String GetFileName(IOrderedEnumerable<U2Attribute> pAttributes)
		{
			string lFileName = string.Empty;
			if(pAttributes.Count() != 0)
			{
				U2Attribute lU2Attribute = pAttributes.FirstOrDefault();
				if(lU2Attribute != null)
				{
					lFileName = lU2Attribute.FileName;
				}
			}
			return lFileName;
		}

		/// <summary>
		/// Adds to the dataset element an xs:key marked msdata:PrimaryKey, whose selector matches
		/// the table's rows at any depth and whose fields are the key attributes in list order. For
		/// table CUST_PHONES with keys ID and KEY_POS, the constraint name is KeyCUST_PHONES_ID and
		/// the key name KeyConstCUST_PHONES_ID; an empty list gives Key and KeyConst and no fields.
		/// </summary>
		static void SetPrimaryKey(string lfileName, List<U2Attribute> pU2Attribute_PK, XmlSchemaElement rowset)
		{
			string lPKname = string.Empty;
			U2Attribute lU2Attribute = pU2Attribute_PK.FirstOrDefault();
			if( lU2Attribute != null)
			{
				lPKname = lfileName + "_" + lU2Attribute.Name;
			}

			XmlDocument xdoc2 = new XmlDocument();
			XmlAttribute attrmsdata = xdoc2.CreateAttribute("msdata", "PrimaryKey", "urn:schemas-microsoft-com:xml-msdata");
			attrmsdata.Value = "true";
			XmlAttribute attrmsdata2 = xdoc2.CreateAttribute("msdata", "ConstraintName", "urn:schemas-microsoft-com:xml-msdata");
			attrmsdata2.Value = "Key" + lPKname;
			XmlAttribute[] xattr4 = { attrmsdata, attrmsdata2 };
			var k1 = new XmlSchemaKey()
			{
				UnhandledAttributes = xattr4,
				Name = "KeyConst" + lPKname,
				Selector = new XmlSchemaXPath(),
			};

			k1.Selector.XPath = ".//" + lfileName;

			foreach (U2Attribute lAttribute in pU2Attribute_PK)
			{
				var f1 = new XmlSchemaXPath() { XPath = lAttribute.Name };
				k1.Fields.Add(f1);
			}

			rowset.Constraints.Add(k1);
		}

		/// <summary>
		/// Builds a table element with an anonymous sequence type, one element per attribute in the
		/// given order, each typed by its XsdType in the XSD namespace. Attributes whose name
		/// contains @ are left out, only the first location-0 attribute is emitted and only it is
		/// non-nillable; every other element may be nil.
		/// </summary>
		static XmlSchemaElement CreateElementFromAttribute(IOrderedEnumerable<U2Attribute> result_sorted, string lfileName)
		{
			XmlSchemaElement rowset = new XmlSchemaElement();
			rowset.Name = lfileName;
			XmlSchemaComplexType ct = new XmlSchemaComplexType();
			XmlSchemaSequence seq = new XmlSchemaSequence();
			string ns = "http://www.w3.org/2001/XMLSchema";
			bool singleValuedAttributeFound = false;

			foreach (U2Attribute lAttribute in result_sorted)
			{
				if (!lAttribute.Name.Contains("@"))
				{
					// Skips a second location-0 attribute, so a list holding the record ID more
					// than once still yields one key element.
					if (!(lAttribute.LocationInt == 0 && singleValuedAttributeFound))
					{
						XmlSchemaElement rowElem = new XmlSchemaElement();
						
						rowElem.Name = lAttribute.Name;
						rowElem.SchemaTypeName = new XmlQualifiedName(lAttribute.XsdType, ns);

						if (lAttribute.LocationInt == 0 && !singleValuedAttributeFound)
						{
							rowElem.IsNillable = false;
							singleValuedAttributeFound = true;
						}
						else
							rowElem.IsNillable = true;

						seq.Items.Add(rowElem);
					}
				}
			}

			ct.Particle = seq;
			rowset.SchemaType = ct;
			return rowset;
		}

		/// <summary>
		/// Adds a reference to the named table element under the dataset element's choice; the
		/// casts assume the complex type and choice built by CreateElementmsdata.
		/// </summary>
		static void AddFileInmsdataset(XmlSchemaElement pRowset, string pFileName)
		{
			XmlSchemaChoice l_order = (XmlSchemaChoice)((XmlSchemaComplexType)pRowset.SchemaType).Particle;
			XmlSchemaElement rowElem = new XmlSchemaElement();
			l_order.Items.Add(rowElem);
			rowElem.RefName = new XmlQualifiedName(pFileName);
		}

		/// <summary>
		/// Collects key attributes in a fixed order: the first location-0 attribute without @, then
		/// the attribute carrying each synthetic marker location in turn. For lists from
		/// GetAssociationSortedAttributes or GetMVattrSortedAttributes this gives record ID then
		/// KEY_POS; an empty input gives an empty list.
		/// </summary>
		static List<U2Attribute> GetPrimaryKetAttribute(IOrderedEnumerable<U2Attribute> pAttributes)
		{
			List<U2Attribute> primary_key_attr = new List<U2Attribute>();
			if (pAttributes.Count() != 0)
			{
				U2Attribute lAttribute1 = pAttributes.Where(r => r.LocationInt == 0 && !r.Name.Contains("@")).FirstOrDefault();
				if (lAttribute1 != null)
					primary_key_attr.Add(lAttribute1);

				lAttribute1 = pAttributes.Where(r => r.LocationInt == m_ASSOC_ROW).FirstOrDefault();
				if (lAttribute1 != null)
					primary_key_attr.Add(lAttribute1);

				lAttribute1 = pAttributes.Where(r => r.LocationInt == m_ASSOC_ROW_MV).FirstOrDefault();
				if (lAttribute1 != null)
					primary_key_attr.Add(lAttribute1);

				lAttribute1 = pAttributes.Where(r => r.LocationInt == m_ASSOC_ROW_MS).FirstOrDefault();
				if (lAttribute1 != null)
					primary_key_attr.Add(lAttribute1);
			}

			return primary_key_attr;
		}


		/// <summary>
		/// Single-valued ("S") attributes from the full metadata, not from the field-name subset,
		/// in location order.
		/// </summary>
		static IOrderedEnumerable<U2Attribute> GetSingleValuedSortedAttributes()
		{
			var result_sorted = m_AllAttributes.FindAll(p => p.SingleORMulti == "S").OrderBy(p => p.LocationInt);
			return result_sorted;
		}
		/// <summary>
		/// Creates the dataset root element, named dataset followed by the first table name
		/// (datasetCUST for CUST). It is marked msdata:IsDataSet and holds a choice occurring
		/// exactly once, to which AddFileInmsdataset adds table references.
		/// </summary>
		static XmlSchemaElement CreateElementmsdata()
		{
			XmlSchemaElement dataset = new XmlSchemaElement()
			{
				Name = "dataset" + m_AllFiles.FirstOrDefault(),
			};
			XmlDocument xdoc1 = new XmlDocument();
			XmlAttribute attrmsdata = xdoc1.CreateAttribute("msdata", "IsDataSet", "urn:schemas-microsoft-com:xml-msdata");
			attrmsdata.Value = "true";
			XmlAttribute[] xattr2 = { attrmsdata };
			dataset.UnhandledAttributes = xattr2;

			//create schemacomplextype
			XmlSchemaComplexType ctype = new XmlSchemaComplexType();
			//create choice inside complextype
			XmlSchemaChoice order = (XmlSchemaChoice)(ctype.Particle = new XmlSchemaChoice()
			{
				MinOccurs = 1,
				MaxOccurs = 1
			});

			dataset.SchemaType = ctype;
			return dataset;
		}
		/// <summary>
		/// Prints schema compilation messages to the console; nothing is thrown, so compilation
		/// continues past them.
		/// </summary>
		static void ValidationCallbackOne(object sender, ValidationEventArgs args)
		{
			Console.WriteLine(args.Message);
		}

		
		#region Reader
		/// <summary>
		/// These overloads forward to the three-argument reader; a null ID array reads every record
		/// and a null field array keeps every attribute.
		/// </summary>
		static DataSet ReadRecordsDS(this UniFile pFile)
		{
			return pFile.ReadRecordsDS(null, null);
		}
		static DataSet ReadRecordsDS(this UniFile pFile, string[] pRecIDs)
		{
			return pFile.ReadRecordsDS(pRecIDs, null);
		}
		static DataSet ReadRecordsFieldNameDS(this UniFile pFile, string[] pFieldNames)
		{
			return pFile.ReadRecordsDS(null, pFieldNames);
		}

		/// <summary>
		/// Builds a DataSet holding the main table, one table per unassociated multivalue attribute
		/// and the association tables, then relates each child table to its parent through key
		/// columns. Each table is filled by its own ReadRecords call, so the file is read once per
		/// table.
		/// </summary>
		static DataSet ReadRecordsDS(this UniFile pFile, string[] pRecIDs,string [] pFieldNames)
		{
			DataSet lDataSet = new DataSet();

			try {
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniFile::ReadRecordsDS(this UniFile pFile, string[] pRecIDs,string [] pFieldNames) )");

				m_File = pFile;
				m_RecordIDs = pRecIDs;
				m_FieldNames = pFieldNames;
				// Init runs after m_File, m_RecordIDs and m_FieldNames are set; the field names
				// narrow which attributes become columns and tables.
				Init();

				// Null when no single-valued attribute remains after the field-name filter; in
				// that case no main table is added.
				DataTable dt1 = GetDataTableFromSingleAttribute(pRecIDs, pFieldNames);
				if (dt1 != null)
					lDataSet.Tables.Add(dt1);

				// Multivalue tables are built before association tables, so the DataSet's table
				// order is main, multivalue, association.
				List<DataTable> dt = GetDataTablesFromAttributeMulti(pRecIDs);
				foreach (DataTable dt2 in dt)
					lDataSet.Tables.Add(dt2);

				List<DataTable> dt3 = GetDataTablesFromAssociation(pRecIDs, pFieldNames);
				foreach (DataTable dt4 in dt3)
					lDataSet.Tables.Add(dt4);


				// Each table names its parent in U2_PARENTTABLENAME. The main table names itself
				// and is skipped, and a parent missing from m_NameTableHash leaves the table
				// unrelated.
				foreach (DataTable dt5 in lDataSet.Tables)
				{
					DataColumn[] parent_key_col;
					DataColumn[] child_key_col = dt5.PrimaryKey;

					string lBaseTableName = (string)dt5.ExtendedProperties["U2_PARENTTABLENAME"];
					if (lBaseTableName == dt5.TableName)
						continue;

					DataTable dt6 = (DataTable)m_NameTableHash[lBaseTableName];
					if (dt6 != null)
					{
						DataColumn[] temp_col2 = dt6.PrimaryKey;

						// A child key longer than the parent key is cut to the parent's length,
						// keeping the leading columns. An MS table keyed by ID, ASSOC_ROW_MV and
						// ASSOC_ROW_MS under an MV table keyed by ID and ASSOC_ROW_MV relates
						// through its first two columns; an association table keyed by ID and a
						// position relates to the main table through ID alone.
						if (temp_col2.Length != child_key_col.Length)
						{
							int max = temp_col2.Length;
							parent_key_col = new DataColumn[max];
							for (int i = 0; i < max; i++)
							{
								parent_key_col[i] = child_key_col[i];
							}
						}
						else
							parent_key_col = child_key_col;

						if (parent_key_col.Length != 0)
						{
							// The relation name is the parent name followed directly by the child
							// name, for example CUSTCUST_PHONES.
							DataRelation relation1 = new DataRelation(dt6.TableName + dt5.TableName,
							 temp_col2,
							 parent_key_col);

							lDataSet.Relations.Add(relation1);
						}
					}
				}

				return lDataSet;

			} catch (Exception e) {
				// Any failure is rewrapped as a UniFileException whose message carries the
				// original message and stack trace; it is written to the error trace and then
				// thrown.
				string lMessage = e.Message + e.StackTrace;

				string lGenericMessage = m_File.GetGenericMessage(lMessage, "UniFileExtensions", "ReadRecordsDS");
				UniFileException lUniException = new UniFileException(lGenericMessage);

				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, lGenericMessage);
				throw lUniException;
			}
		}
		#endregion
		#region DataSetFill
		/// <summary>
		/// Fills a caller-built DataSet whose first table is the main table and whose second is a
		/// child table. The column lists of both are read from the server, and the second table's
		/// columns get U2 metadata in ExtendedProperties. It uses m_RecordIDs as the previous
		/// caller left them and returns -1.
		/// </summary>
		static int FillDataSet2(this UniFile pFile, DataSet pDataSet)
		{
			int result = -1;

			try
			{
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniFile::FillDataSet(this UniFile pFile, DataSet pDataSet) )");

				m_File = pFile;
				Init();

				DataTable pDataTable = pDataSet.Tables[0];
				// Registers the main table under the file name; Hashtable.Add would throw on an
				// existing name, and Init has just cleared the table.
				m_NameTableHash.Add(m_File.FileName, pDataTable);
				pDataTable.ExtendedProperties["U2_ASSOCNAME"] = string.Empty;
				pDataTable.ExtendedProperties["U2_ASSOCNAME2"] = string.Empty;
				pDataTable.ExtendedProperties["U2_PARENTTABLENAME"] = m_File.FileName;
				pDataTable.ExtendedProperties["U2_BASETABLENAME"] = m_File.FileName;

				if (pDataTable.Columns.Count == 0)
					return result;

				List<string> lcolumns = new List<string>();

				foreach (DataColumn lColumn in pDataTable.Columns)
				{
					lcolumns.Add(lColumn.ColumnName);
				}

				if (m_RecordIDs == null)
					GetUniDataSet(GetAllRecordIDs().ToArray(), lcolumns.ToArray());
				else
					GetUniDataSet(m_RecordIDs, lcolumns.ToArray());

				lcolumns.Clear();

				// Every column other than KEY_POS must name a known attribute, because its
				// metadata is read next. ExtendedProperties.Add throws on an existing key, so
				// columns already annotated by an earlier fill cannot be annotated again.
				foreach (DataColumn lColumn in pDataSet.Tables[1].Columns)
				{
					//Association
					string lColName = lColumn.ColumnName;
					if (lColName == m_ASSOC_ROW_String)
						continue;

					lcolumns.Add(lColName);
					U2Attribute lAttr = m_AllAttributes.Find(p => p.Name == lColName);

					lColumn.ExtendedProperties.Add("U2_SingleORMultivalues", lAttr.SingleORMulti);
					lColumn.ExtendedProperties.Add("U2_Ordinal", lAttr.LocationInt);
					lColumn.ExtendedProperties.Add("U2_Association", lAttr.Association);
					lColumn.ExtendedProperties.Add("U2_ConversionString", lAttr.ConversionString);
					lColumn.ExtendedProperties.Add("U2_FieldDefn", lAttr.FieldDefn);
					lColumn.ExtendedProperties.Add("U2_FieldType", lAttr.FieldType);
					lColumn.ExtendedProperties.Add("U2_Format", lAttr.Format);
					lColumn.ExtendedProperties.Add("U2_BaseTableName", lAttr.FileName);
				}

				if (m_RecordIDs == null)
					GetUniDataSet(GetAllRecordIDs().ToArray(), lcolumns.ToArray());
				else
					GetUniDataSet(m_RecordIDs, lcolumns.ToArray());
			}
			catch (Exception ex)
			{
				string lMessage = ex.Message + ex.StackTrace;
				string lGenericMessage = m_File.GetGenericMessage(lMessage, "UniFileExtensions", "FillDataSet");
				UniFileException lUniException = new UniFileException(lGenericMessage);

				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, lGenericMessage);
				throw lUniException;
			}

			return result;
		}

		#endregion
		#region DataSetUpdate
		/// <summary>
		/// Writes a DataSet's added, changed and deleted rows table by table. Each row becomes a
		/// dynamic array of its non-key columns that are not of field type I. Rows sharing a record
		/// ID are merged into one record, records are written with WriteRecords, and the records of
		/// deleted rows that are not also being written go to DeleteRecord.
		/// </summary>
		static void UpdateDataSet2(this UniFile pFile, DataSet pDataSet)
		{
			try
			{
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniFile::UpdateDataSet(this UniFile pFile, DataSet pDataSet) )");

				m_File = pFile;
				Init();

				if (!pDataSet.HasChanges())
				{
					return;
				}

				// GetChanges returns a copy, so the changes to rows and row states below do not
				// reach the caller's DataSet, except for the rows of dt2, which are taken from it
				// directly.
				DataSet lDataSet = pDataSet.GetChanges(DataRowState.Modified | DataRowState.Added | DataRowState.Deleted);
				if(lDataSet == null)
					return;

				UniDataSet lInsertData = new UniDataSet(pFile.m_Session);
				UniDataSet lDeleteData = new UniDataSet(pFile.m_Session);
				List<string> lChangedAttributes = new List<string>();

				foreach (DataTable dt in lDataSet.Tables)
				{
					UniRecord lUniRecord = new UniRecord();

					DataTable dt_added = dt.GetChanges(DataRowState.Added | DataRowState.Modified | DataRowState.Deleted);

					if (dt_added != null)
					{
						// Deleted rows cannot be read, so their changes are rejected in the copy
						// to bring their values back; lDeletedRows keeps them for the delete
						// branch below.
						DataRow[] lDeletedRows = dt_added.Select(null, null, DataViewRowState.Deleted);
						foreach (DataRow lDeletedRow in lDeletedRows)
							lDeletedRow.RejectChanges();

						string tName = dt_added.TableName;
						// For an association or multivalue table, every unchanged row in the
						// caller's table that shares the first changed row's record ID is marked
						// modified. The record's whole set of values is then rewritten, not only
						// the edited rows. These marks are made on the caller's DataSet itself.
						if (m_TableName_Type.Contains(tName))
						{
							object adddedid_value = dt_added.Rows[0][0];
							DataTable dt2 = pDataSet.Tables[tName];

							foreach (DataRow dr in dt2.Rows)
							{
								object locid = dr[0];
								if (adddedid_value.Equals(locid))
								{
									DataRowState type = dr.RowState;
									if (type == DataRowState.Added || type == DataRowState.Modified || type == DataRowState.Deleted)
									{
										continue;
									}

									dr.SetModified();
								}
							}
							dt_added = dt2.GetChanges(DataRowState.Added | DataRowState.Modified | DataRowState.Deleted);
						}

						// Key columns supply the record ID and KEY_POS is skipped, so for a child
						// table keyed by ID and KEY_POS the ID value becomes the record ID.
						DataColumn[] dcArr = dt_added.PrimaryKey;

						foreach (DataRow dr in dt_added.Rows)
						{
							UniDynArray dArray1 = new UniDynArray(pFile.m_Session);
							dArray1.UseEmptyStringOnInsert = true;

							foreach (DataColumn dc1 in dt_added.Columns)
							{
								DataColumn dc = dcArr.FirstOrDefault(p => p.ColumnName == dc1.ColumnName);
								if(dc != null)
								{
									string l_ColumnName = dc.ColumnName;
									if (l_ColumnName != m_ASSOC_ROW_String)
									{
										string idVal = Convert.ToString(dr[l_ColumnName]);
										lUniRecord.RecordID = idVal;
									}
								}
								else
								{
									//Non PK data

									string l_ColumnName = dc1.ColumnName;
									string l_FieldType = (string)dc1.ExtendedProperties["U2_FieldType"];
									if (l_FieldType == "I")
									{
										continue;
									}

									Object obj = dr[l_ColumnName];
									string valuestr = Convert.ToString(obj);

									// Dates are written as short date strings in the current
									// culture, and null dates and times as empty strings, since
									// Convert.ToString turns DBNull into an empty string.
									if (dc1.DataType == typeof(DateTime))
									{
										if (obj is DBNull)
											valuestr = Convert.ToString(DBNull.Value);
										else
											valuestr = ((DateTime)obj).ToShortDateString();
									}
									else if (dc1.DataType == typeof(TimeSpan))
									{
										if (obj is DBNull)
											valuestr = Convert.ToString(DBNull.Value);
									}

									if (!lChangedAttributes.Contains(l_ColumnName))
									{
										lChangedAttributes.Add(l_ColumnName);
									}

									// Inserting at field 1 pushes earlier values right, so the
									// array ends up in reverse column order: for columns A, B, C
									// the fields are C, B, A. The name list is reversed after the
									// loop to match.
									dArray1.Insert(1, valuestr);
								}
							}

							lUniRecord.Record = dArray1;
							// A deleted row goes to the delete set unless its record is already
							// queued for writing; in that case its fields are merged into the
							// queued record.
							if (lDeletedRows.Contains(dr))
							{
								// Merging adds each field of this row to the matching field of the
								// queued record, so rows with one record ID form multivalued
								// fields.
								UniRecord lOUniRecord = lInsertData[lUniRecord.RecordID];
								if (lOUniRecord == null)
								{
									lDeleteData.Add(lUniRecord.RecordID, lUniRecord);
								}
								else
								{
									UniDynArray dyna = lOUniRecord.Record;
									int j = dyna.Dcount();

									for (int i = 0; i < j; i++)
									{
										UniDynArray dyn2 = dArray1.Extract(i + 1);

										dyna.Insert(i+1,-(i+1), dyn2.StringValue);
									}

								}

							}
							else
							{
								UniRecord lOUniRecord = lInsertData[lUniRecord.RecordID];
								if (lOUniRecord == null)
								{
									lInsertData.Add(lUniRecord.RecordID, lUniRecord);
								}
								else
								{
									UniDynArray dyna = lOUniRecord.Record;
									int j = dyna.Dcount();

									for (int i = 0; i < j; i++)
									{
										UniDynArray dyn2 = dArray1.Extract(i + 1);

										dyna.Insert(i + 1, -(i + 1), dyn2.StringValue);
									}

								}
							}


						}

						// The reversal lines the names up with the reversed field order produced
						// by Insert(1, ...).
						lChangedAttributes.Reverse();

						// Writing needs both a name list and records. Deletes follow writes, and
						// the sets are cleared afterwards, so each table is written on its own.
						if (lChangedAttributes.Count > 0 && lInsertData.RowCount > 0)
						{
							pFile.WriteRecords(lChangedAttributes.ToArray(), lInsertData);
						}

						if (lDeleteData.RowCount > 0)
						{
							pFile.DeleteRecord(lDeleteData);
						}

						lChangedAttributes.Clear();
						lInsertData.Clear();
						lDeleteData.Clear();
					}
				}
				lInsertData.Clear();
				lDeleteData.Clear();

				return;
			}
			catch (Exception ex)
			{
				string lMessage = ex.Message + ex.StackTrace;
				string lGenericMessage = m_File.GetGenericMessage(lMessage, "UniFileExtensions", "UpdateDataSet");

				UniFileException lUniException = new UniFileException(lGenericMessage);
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, lGenericMessage);
				throw lUniException;
			}
		}

		/// <summary>
		/// Writes changes table by table in the order deletes, adds, modifications. For association
		/// and multivalue tables, deletions and modifications are both done by rewriting every
		/// remaining row of the affected record; only the main table's deletions remove records.
		/// </summary>
		static void UpdateDataSet(this UniFile pFile, DataSet pDataSet)
		{
			try
			{
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniFile::UpdateDataSet(this UniFile pFile, DataSet pDataSet) )");

				m_File = pFile;
				Init();

				if (!pDataSet.HasChanges())
				{
					return;
				}

				DataSet l_DataSet = pDataSet.GetChanges(DataRowState.Modified | DataRowState.Added | DataRowState.Deleted);
				if (l_DataSet == null)
					return;

				foreach (DataTable dt in l_DataSet.Tables)
				{
					// GetChanges with a single row state returns null when no row has that state,
					// and the checks below use this to skip a step.
					DataTable dt_deleted = dt.GetChanges(DataRowState.Deleted);
					DataTable dt_added = dt.GetChanges(DataRowState.Added);
					DataTable dt_modified = dt.GetChanges(DataRowState.Modified);

					if (dt_deleted != null)
						WriteToServer_Delete(dt_deleted, pDataSet);


					if (dt_added != null)
						WriteToServer_Add(dt_added);


					if (dt_modified != null)
						WriteToServer_Update(dt_modified, pDataSet);
				}
				return;
			}
			catch (Exception ex)
			{
				string lMessage = ex.Message + ex.StackTrace;
				string lGenericMessage = m_File.GetGenericMessage(lMessage, "UniFileExtensions", "UpdateDataSet");

				UniFileException lUniException = new UniFileException(lGenericMessage);
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, lGenericMessage);
				throw lUniException;
			}
		}

		#endregion

		#region FillDataSet
		/// <summary>
		/// Replaces the rows of a change table with every current row of the caller's table that
		/// shares the first changed row's key, so a record's values are rewritten as a whole. The
		/// key value is quoted for the Select filter with single quotes doubled: key O'Neil gives
		/// ID = 'O''Neil'. Select returns current rows only, so rows deleted in the caller's table
		/// are left out.
		/// </summary>
		static void MarkAllRowsModified(DataTable pDataTable, DataSet pOriginalDataSet)
		{
			try
			{
				DataTable l_DataTable = pOriginalDataSet.Tables[pDataTable.TableName];
				DataColumn l_pDataColumn = pDataTable.PrimaryKey[0];
				DataRow l_firstRow = pDataTable.Rows[0];
				String l_PK_Name = l_pDataColumn.ColumnName;
				Object l_PK_Value = l_firstRow[l_PK_Name];
				string l_coloum_filter = l_PK_Name + " = '" + Convert.ToString(l_PK_Value).Replace("'", "''") + "'";
				DataRow[] l_DataRows = l_DataTable.Select(l_coloum_filter);
				// Clearing and re-adding copies each row's values as new rows; the later steps
				// need only the values, not the row states.
				pDataTable.Rows.Clear();

				foreach (DataRow dr in l_DataRows)
				{
					pDataTable.Rows.Add(dr.ItemArray);
				}
			}
			catch (Exception e)
			{
				string message = e.Message;
				throw;
			}
		}

		/// <summary>
		/// Writes each row of a change table as a record keyed by the first primary key column,
		/// with one field for every column that is neither a key column nor of field type I. For
		/// child tables the rows are first replaced by all rows of the affected record, and rows
		/// sharing an ID are merged into multivalued fields.
		/// </summary>
		static void WriteToServer_Update(DataTable pDataTable, DataSet pOriginalDataSet)
		{
			if (pDataTable == null)
			{
				return;
			}

			if (!IsSingleValuedTable(pDataTable))
			{
				MarkAllRowsModified(pDataTable, pOriginalDataSet);
			}

			DataColumnCollection lful1Attributes = pDataTable.Columns;
			List<DataColumn> addattr = new List<DataColumn>();

			// Returns without writing when the table has no rows or no primary key.
			if (pDataTable.Rows.Count <= 0)
				return;

			UniDataSet lInsertData = m_File.m_Session.CreateUniDataSet();

			DataColumn[] lPK_Columns = pDataTable.PrimaryKey;
			if (lPK_Columns == null || lPK_Columns.Length == 0)
				return;

			foreach (DataRow dr in pDataTable.Rows)
			{
				UniDynArray dArray1 = new UniDynArray(m_File.m_Session);
				dArray1.UseEmptyStringOnInsert = true;

				DataColumn lPKColumn = lPK_Columns[0];
				String idVal = Convert.ToString(dr[lPKColumn.ColumnName]);

				foreach (DataColumn dc in lful1Attributes)
				{
					if ((string)dc.ExtendedProperties["U2_FieldType"] == "I")
						continue;

					if (lPK_Columns.Contains<DataColumn>(dc))
						continue;

					// The column list comes out the same for every row, so it is built once, and
					// every record's field order matches the names passed to WriteRecords.
					if(!addattr.Contains(dc))
						addattr.Add(dc);
				}

				foreach (DataColumn dc in addattr)
				{
					Object obj = dr[dc.ColumnName];
					string valuestr = Convert.ToString(obj);

					if (dc.DataType == typeof(DateTime))
					{
						if (obj is DBNull)
							valuestr = Convert.ToString(DBNull.Value);
						else
							valuestr = ((DateTime)obj).ToShortDateString();
					}
					else if (dc.DataType == typeof(TimeSpan))
					{
						if (obj is DBNull)
							valuestr = Convert.ToString(DBNull.Value);
					}

					// Position -1 appends, so the fields follow the order of addattr.
					dArray1.Insert(-1, valuestr);
				}


				// A row whose ID is already queued is merged field by field into the queued record
				// instead of being added again.
				UniRecord lUniRecord = lInsertData[idVal];
				if (lUniRecord == null)
				{
					lInsertData.Add(idVal, dArray1.ToString());
				}
				else
				{
					UniDynArray dyna = lUniRecord.Record;
					int j = dyna.Dcount();

					for (int i = 0; i < j; i++)
					{
						UniDynArray dyn2 = dArray1.Extract(i + 1);
						dyna.Insert(i + 1, -(i + 1), dyn2.StringValue);
					}
				}
			}

			// The column names, in field order, tell WriteRecords which attribute each field
			// belongs to.
			string[] addedarray = addattr.Select(p => p.ColumnName).ToArray();
			m_File.WriteRecords(addedarray, lInsertData);
		}


		/// <summary>
		/// Writes added rows the same way as WriteToServer_Update, but without expanding child
		/// tables or merging rows that share a record ID; each row is added to the set under its
		/// first key value.
		/// </summary>
		static void WriteToServer_Add(DataTable pDataTable)
		{
			if (pDataTable == null)
			{
				return;
			}

			DataColumnCollection lful1Attributes = pDataTable.Columns;
			List<DataColumn> addattr = new List<DataColumn>();

			if (pDataTable.Rows.Count <= 0)
				return;

			UniDataSet lInsertData = m_File.m_Session.CreateUniDataSet();

			DataColumn[] lPK_Columns = pDataTable.PrimaryKey;
			if (lPK_Columns == null || lPK_Columns.Length == 0)
				return;

			foreach (DataRow dr in pDataTable.Rows)
			{
				UniDynArray dArray1 = new UniDynArray(m_File.m_Session);
				dArray1.UseEmptyStringOnInsert = true;

				DataColumn lPKColumn = lPK_Columns[0];
				String idVal = Convert.ToString(dr[lPKColumn.ColumnName]);
				foreach (DataColumn dc in lful1Attributes)
				{
					if ((string)dc.ExtendedProperties["U2_FieldType"] == "I")
						continue;

					if (lPK_Columns.Contains<DataColumn>(dc))
						continue;

					if (!addattr.Contains(dc))
						addattr.Add(dc);
				}

				foreach (DataColumn dc in addattr)
				{
					Object obj = dr[dc.ColumnName];
					string valuestr = Convert.ToString(obj);

					if (dc.DataType == typeof(DateTime))
					{
						if (obj is DBNull)
							valuestr = Convert.ToString(DBNull.Value);
						else
							valuestr = ((DateTime)obj).ToShortDateString();
					}
					else if (dc.DataType == typeof(TimeSpan))
					{
						if (obj is DBNull)
							valuestr = Convert.ToString(DBNull.Value);
					}

					dArray1.Insert(-1, valuestr);
				}


				lInsertData.Add(idVal, dArray1.ToString());
			}

			string[] addedarray = addattr.Select(p => p.ColumnName).ToArray();
			m_File.WriteRecords(addedarray, lInsertData);
		}

		/// <summary>
		/// Deletes the records of deleted main-table rows. Rejecting changes first restores the
		/// deleted rows in this copy so that their key values can be read. For a child table the
		/// deletion is handed to WriteToServer_Update, which rewrites the record from the rows
		/// still present in the caller's table.
		/// </summary>
		static void WriteToServer_Delete(DataTable pDataTable, DataSet pOriginalDataSet)
		{
			if (pDataTable == null)
			{
				return;
			}

			pDataTable.RejectChanges();

			if (!IsSingleValuedTable(pDataTable))
			{
				WriteToServer_Update(pDataTable, pOriginalDataSet);
				return;
			}

			if (pDataTable.Rows.Count <= 0)
				return;

			UniDataSet lInsertData = m_File.m_Session.CreateUniDataSet();

			DataColumn[] lPK_Columns = pDataTable.PrimaryKey;
			if (lPK_Columns == null || lPK_Columns.Length == 0)
				return;

			foreach (DataRow dr in pDataTable.Rows)
			{
				DataColumn lPKColumn = lPK_Columns[0];
				String idVal = Convert.ToString(dr[lPKColumn.ColumnName]);
				// DeleteRecord needs only IDs, so each row adds its first key value alone.
				lInsertData.Add(idVal);
			}

			m_File.DeleteRecord(lInsertData);
		}

		/// <summary>
		/// Returns false when the table's name is a registered child table name such as
		/// CUST_PHONES, and true otherwise, the main table included.
		/// </summary>
		static bool IsSingleValuedTable(DataTable pDataTable)
		{
			bool retVal = true;
			string tName = pDataTable.TableName;

			if (m_TableName_Type.Contains(tName))
			{
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Applies the same test to the name of T, so a class counts as a child type when it is
		/// named like a child table.
		/// </summary>
		static bool IsSingleValuedClass<T>(ObservableCollection<T> pBindingList)
		{
			bool retVal = true;
			string l_ClassName = typeof(T).Name;

			if (m_TableName_Type.Contains(l_ClassName))
			{
				retVal = false;
			}

			return retVal;
		}

		#endregion

		#region STATIC_METHODS

		/// <summary>
		/// Reads records into new instances of T and fills nested child objects the same way as
		/// GetBindingList; it also records a ValueData entry for each completed nested array.
		/// </summary>
		static List<T> GetBindingList3<T>(this UniFile pFile, string[] pRecIDs)
		{
			try
			{
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniFileExtensions::GetBindingList(this UniFile pFile, T value) )");

				m_File = pFile;
				Init();

				List<T> lReturnlist = new List<T>();
				List<string> l1 = new List<string>();
				int lTotalNestedObjects = 0;
				U2FieldInfoList lu2fieldinfolist = new U2FieldInfoList();
				// Field names come in property order, with each nested type's names following the
				// property that holds it. ReadRecords returns the fields in that order, so field n
				// maps to l1[n].
				GetAllFieldNames(typeof(T), l1, lu2fieldinfolist, ref lTotalNestedObjects);
				

				UniDataSet uSet = null;
				if (pRecIDs == null)
					uSet = GetUniDataSet(GetAllRecordIDs().ToArray(), l1.ToArray());
				else
					uSet = GetUniDataSet(pRecIDs, l1.ToArray());

			
				ValueDataList lValueDataList = new ValueDataList();
				List<string> lRecIDs = new List<string>();
				foreach (UniRecord rec in uSet)
				{
					string l2 = rec.RecordID;
					lRecIDs.Add(l2);

					UniDynArray a2 = rec.Record;
					int fields_count = a2.Dcount(); // tot no of fields

					object lParentObject = null;

					Type ltypeT = typeof(T);
					// The instance is added to the result before it is filled; the steps below
					// fill it in place.
					var xrow = Activator.CreateInstance(typeof(T));
					lParentObject = xrow;

					lReturnlist.Add((T)xrow);

					int totalPropsCount = 0;
					int currentPropsCount = 0;
					object[] lObjArray_Local = null;

					for (int fmcount = 0; fmcount < fields_count; fmcount++)
					{							//Field
						UniDynArray aa1 = a2.Extract(fmcount + 1);
						// at is the number of values in this field and svm the number of subvalues
						// in its first value; every value is read with that subvalue count.
						int at = aa1.Dcount(1, 0);

						for (int i5 = 0; i5 < at; i5++)				//Values
						{
							int svm = aa1.Dcount(1, 1, 0);

							for (int i = 0; i < svm; i++)
							{
								string xataka = a2.Extract(fmcount + 1, i5 + 1, i + 1).StringValue;

								// A field that T lacks belongs to a nested type. The walk switches
								// ltypeT to the type recorded for the field by GetAllFieldNames
								// and creates one element per value, each given the record ID in
								// the property named by the first field and its 1-based position
								// in KEY_POS. After the switch, later fields are found on the
								// nested type and fill element i5.
								PropertyInfo propertyInfo = ltypeT.GetProperty(l1[fmcount]);
								if (propertyInfo == null)
								{
									lObjArray_Local = new object[at];

									string lFieldName = l1[fmcount];
									U2FieldInfo lU2FieldInfo = lu2fieldinfolist.Find(p => p.Name == lFieldName);
									ltypeT = lU2FieldInfo.FieldType;
									currentPropsCount = 0;
									totalPropsCount = ltypeT.GetProperties().Length;


									if (at > 0)
									{
										for (int j = 0; j < at; j++)
										{
											lObjArray_Local[j] = Activator.CreateInstance(ltypeT);
											PropertyInfo pABC = ltypeT.GetProperty(l1[0]);
											PropertyInfo pKEY = ltypeT.GetProperty(m_ASSOC_ROW_String);
											SetObjectValue(lObjArray_Local[j], l2, pABC);
											SetObjectValue(lObjArray_Local[j], Convert.ToString(j + 1), pKEY);
										}

										propertyInfo = ltypeT.GetProperty(l1[fmcount]);
										SetObjectValue(lObjArray_Local[i5], xataka, propertyInfo);
									}
									else
									{
										xrow = Activator.CreateInstance(ltypeT);
										lParentObject = xrow;
									

										propertyInfo = ltypeT.GetProperty(l1[fmcount]);
										SetObjectValue(xrow, xataka, propertyInfo);
									}

								}
								else
								{
									if (at > 0)
									{
										if (ltypeT == typeof(T))
										{
											SetObjectValue(xrow, xataka, propertyInfo);
										}
										else
										{
											SetObjectValue(lObjArray_Local[i5], xataka, propertyInfo);
										}
									}
									else
										SetObjectValue(xrow, xataka, propertyInfo);
								}

								// currentPropsCount counts the values set on the nested type. When
								// it reaches (properties minus two) times the value count, every
								// property except the record ID and KEY_POS has been set for all
								// elements. With four properties and three values, the array is
								// complete after six values.
								currentPropsCount++;

								if (ltypeT != typeof(T) && ((totalPropsCount - 2) * at == currentPropsCount))
								{
									ValueData valueData = new ValueData();
									valueData.ID = l2;
									valueData.ObjectType = ltypeT;
									valueData.ObjectData = lParentObject;
									valueData.ParentObjectType = typeof(T);
									lValueDataList.Add(valueData);



									currentPropsCount = 0;

									// The elements are copied into an array of the nested type and
									// stored in T's property whose name equals the nested type's
									// name; T must have such a property.
									PropertyInfo GetParentPropertyInfo = typeof(T).GetProperty(ltypeT.Name);
									if (GetParentPropertyInfo.PropertyType.IsArray)
									{
										int count = lObjArray_Local.Length;
										Array lArray = Array.CreateInstance(ltypeT, count);

										for (int j1 = 0; j1 < lArray.Length; j1++)
											lArray.SetValue(lObjArray_Local[j1], j1);

											GetParentPropertyInfo.SetValue(xrow, lArray, null);
									}
								}
							}
						}
					}

					lParentObject = null;

				}

				return lReturnlist;

			}
			catch (Exception ex)
			{
				string lMessage = ex.Message + ex.StackTrace;
				string lGenericMessage = m_File.GetGenericMessage(lMessage, "UniFileExtensions", "GetBindingList");

				UniFileException lUniException = new UniFileException(lGenericMessage);
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, lGenericMessage);
				throw lUniException;
			}
		}

		/// <summary>
		/// Sends the changes recorded on a collection from GetBindingListOC to the server, in the
		/// order inserts, removals, property updates, and then forgets them. Init reloads metadata
		/// but leaves the recorded changes alone, and the method returns 0 when it completes.
		/// </summary>
		static int UpdateBindingListOC<T>(this UniFile pFile, ObservableCollection<T> pBindingList)
		{
			int retVal = 0;

			try
			{
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniFile::UpdateDataSet(this UniFile pFile, DataSet pDataSet) )");

				m_File = pFile;
				Init();

				// Inserts run before removals, so for a single-valued T an item added and then
				// removed before this call is first written and then deleted.
				WriteServer_Add_OC<T>();
				WriteServer_Delete_OC<T>(pBindingList);
				WriteServer_Update_OC<T>();
				ClearChanges();
			}
			catch (Exception ex)
			{
				string lMessage = ex.Message + ex.StackTrace;
				string lGenericMessage = m_File.GetGenericMessage(lMessage, "UniFileExtensions", "UpdateBindingListOC<T>");

				UniFileException lUniException = new UniFileException(lGenericMessage);
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, lGenericMessage);
				throw lUniException;
			}

			return retVal;
		}

		/// <summary>
		/// Writes property changes in two passes. First, for every changed record, the non-array
		/// properties changed on any record are read from that record's first recorded object and
		/// written together. Second, each recorded change to an array property writes the array's
		/// elements as multivalued fields of its record.
		/// </summary>
		static void WriteServer_Update_OC<T>()
		{
			UniDataSet lInsertData = m_File.m_Session.CreateUniDataSet();

			//Single Valued Attributes Prep;

			List<PropertyInfo> lSingleValueProps = new List<PropertyInfo>();

			foreach (var lRowKeys in m_UpdatedDictionary)
			{
				string lRecordID = lRowKeys.Key;
				UpdatedDataList lRowData = lRowKeys.Value;
				foreach (var item2 in lRowData)
				{
					PropertyInfo l_PropertyInfo = typeof(T).GetProperty(item2.Attribute);
					if (l_PropertyInfo.PropertyType.IsArray)
						continue;

					// The PropertyInfo is stored on the first entry with that attribute. A
					// property changed twice appears twice in lSingleValueProps and therefore
					// twice in both the names and the fields written, which keeps them aligned.
					lRowData.Find(p => p.Attribute == item2.Attribute).AttrPropertyInfo = l_PropertyInfo;
					lSingleValueProps.Add(l_PropertyInfo);
				}
			}

			foreach (var lSingleValueAttribute in m_UpdatedDictionary)
			{
				UniDynArray dArray1 = new UniDynArray(m_File.m_Session);
				dArray1.UseEmptyStringOnInsert = true;

				foreach (var l1 in lSingleValueProps)
				{
					string lRecID = lSingleValueAttribute.Key;
					// Values come from the object in the first entry with this record's ID;
					// eventHandler stores the sender there, so the current property values are
					// read.
					UpdatedData data1 = lSingleValueAttribute.Value.Find(p => p.ID == lRecID);

					var val = l1.GetValue(data1.ObjectData);
					SetSingleValueData(dArray1, l1, val);
				}

				lInsertData.Add(lSingleValueAttribute.Key, dArray1);
			}

			string[] lPropNameArray = lSingleValueProps.Select(p => p.Name).ToArray();
			m_File.WriteRecords(lPropNameArray, lInsertData);


			//Multi Valued Attributes
			List<string> lMultiValueProps = new List<string>();
			UniDataSet multi_lInsertData = m_File.m_Session.CreateUniDataSet();

			foreach (var dr1 in m_UpdatedDictionary)
			{
				UniDynArray dArray2 = new UniDynArray(m_File.m_Session);
				dArray2.UseEmptyStringOnInsert = true;

				string lKey = dr1.Key;
				UpdatedDataList lUpdateData = dr1.Value;

				foreach (UpdatedData Updatedev1 in lUpdateData)
				{
					PropertyInfo lPropertyInfo = typeof(T).GetProperty(Updatedev1.Attribute);
					if (lPropertyInfo.PropertyType.IsArray)
					{

						Array lArray = (Array)lPropertyInfo.GetValue(Updatedev1.ObjectData);

						for (int j2 = 0; j2 < lArray.Length; j2++)
						{
							UniDynArray dArray1 = new UniDynArray(m_File.m_Session);
							dArray1.UseEmptyStringOnInsert = true;

							object obj1 = lArray.GetValue(j2);
							string lRecID1 = Updatedev1.ID;
							foreach (PropertyInfo lPropInfo in lPropertyInfo.PropertyType.GetElementType().GetProperties())
							{
								string lPropName = lPropInfo.Name;

								U2Attribute Ycc = m_AllAttributes.Find(p => p.Name == lPropName);

								if (Ycc != null && Ycc.LocationInt != 0 && Ycc.FieldType != "I")
								{
									if (!lMultiValueProps.Contains(lPropName))
									{
										lMultiValueProps.Add(lPropName);
									}

									var val = lPropInfo.GetValue(obj1);
									SetSingleValueData(dArray1, lPropInfo, val);
								}
							}

							// The first element's array becomes the record's array; each later
							// element's fields are added to the matching fields, giving one value
							// per element in each multivalued field.
							if (j2 == 0)
								dArray2 = dArray1;
							else
							{
								int fields_count22 = dArray2.Dcount();
								int ch_fields_count = dArray1.Dcount();

								for (int i = 0; i < fields_count22; i++)
								{
									dArray2.Extract(i + 1);
									UniDynArray dyn2 = dArray1.Extract(i + 1);
									dArray2.Insert(i+1,-(i+1),dyn2.StringValue);
								}

							}
						}

						multi_lInsertData.Add(lKey, dArray2);
					}
				}
			}

			string[] lPropNameArray1 = lMultiValueProps.ToArray();
			m_File.WriteRecords(lPropNameArray1, multi_lInsertData);
		}

		/// <summary>
		/// A variant of UpdateBindingListOC that builds one array per changed record from all of
		/// its recorded changes and writes everything with a single WriteRecords call. Properties
		/// whose name is a registered child table name are written from their array elements; other
		/// properties are written with their current value.
		/// </summary>
		static int UpdateBindingListOC4<T>(this UniFile pFile, ObservableCollection<T> pBindingList)
		{
			int retVal = 0;

			try
			{
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniFile::UpdateDataSet(this UniFile pFile, DataSet pDataSet) )");

				m_File = pFile;
				Init();

				WriteServer_Add_OC<T>();
				WriteServer_Delete_OC<T>(pBindingList);
				

				UniDataSet lInsertData = m_File.m_Session.CreateUniDataSet();
				//Single Valued

				List<string> lPropNames = new List<string>();
				foreach (var dr1 in m_UpdatedDictionary)
				{
					string lKey = dr1.Key;
					UpdatedDataList lUpdateData = dr1.Value;
					UniDynArray dArray1 = new UniDynArray(m_File.m_Session);
					dArray1.UseEmptyStringOnInsert = true;

					foreach (UpdatedData Updatedev1 in lUpdateData)
					{
						PropertyInfo lPropertyInfo = typeof(T).GetProperty(Updatedev1.Attribute);
						// A property counts as nested when its name matches a child table name in
						// m_TableName_Type, for example CUST_PHONES.
						if (m_TableName_Type.Contains(lPropertyInfo.Name))
						{
							lPropertyInfo.GetValue(Updatedev1.ObjectData);

							if (lPropertyInfo.PropertyType.IsArray)
							{
								Array lArray = (Array)lPropertyInfo.GetValue(Updatedev1.ObjectData);

								for (int j2 = 0; j2 < lArray.Length; j2++)
								{
									UniDynArray dArray2 = new UniDynArray(m_File.m_Session);
									dArray2.UseEmptyStringOnInsert = true;
									object obj1 = lArray.GetValue(j2);
									string lRecID1 = Updatedev1.ID;
									foreach (PropertyInfo lPropInfo in lPropertyInfo.PropertyType.GetElementType().GetProperties())
									{
										string lPropName = lPropInfo.Name;

										U2Attribute Ycc = m_AllAttributes.Find(p => p.Name == lPropName);

										if (Ycc != null && Ycc.LocationInt != 0 && Ycc.FieldType != "I")
										{
											if (!lPropNames.Contains(lPropName))
											{
												lPropNames.Add(lPropName);
											}

											var val = lPropInfo.GetValue(obj1);
											SetSingleValueData(dArray2, lPropInfo, val);
										}
									}

									if (j2 == 0)
										dArray1 = dArray2;
									else
									{
										int fields_count22 = dArray1.Dcount();
										int ch_fields_count = dArray2.Dcount();

										for (int i = 0; i < fields_count22; i++)
										{
											dArray1.Extract(i + 1);
											UniDynArray dyn2 = dArray2.Extract(i + 1);
											dArray1.Insert(i + 1, -(i + 1), dyn2.StringValue);
										}

									}
								}
							}
						}
						else
						{
							var val = lPropertyInfo.GetValue(Updatedev1.ObjectData);

							string lRecID2 = Updatedev1.ID;
						
							if (!lPropNames.Contains(lPropertyInfo.Name))
								lPropNames.Add(lPropertyInfo.Name);

							// The entries come from the list stored under this record's key, and
							// eventHandler sets their IDs from the same object, so the value is
							// read from the changing object itself.
							if (lRecID2 == lKey)
							{
								SetSingleValueData(dArray1, lPropertyInfo, val);
							}
							else
							{
								UpdatedData data2 = lUpdateData.Find(p => p.ID == lKey);
								var val2 = lPropertyInfo.GetValue(data2.ObjectData);
								SetSingleValueData(dArray1, lPropertyInfo, val2);
							}
						}
					}

					lInsertData.Add(lKey, dArray1);
				}

				string[] lPropNameArray = lPropNames.ToArray();
				// Nothing is written when no property names were collected.
				if (lPropNameArray != null && lPropNameArray.Length != 0)
					m_File.WriteRecords(lPropNameArray, lInsertData);
				ClearChanges();
			}
			catch (Exception ex)
			{
				string lMessage = ex.Message + ex.StackTrace;
				string lGenericMessage = m_File.GetGenericMessage(lMessage, "UniFileExtensions", "UpdateBindingListOC<T>");

				UniFileException lUniException = new UniFileException(lGenericMessage);
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, lGenericMessage);
				throw lUniException;
			}

			return retVal;
		}

		/// <summary>
		/// Appends one value to a dynamic array as text. Nullable types are unwrapped first. A
		/// DateTime becomes its short date string in the current culture, and null or DBNull
		/// becomes an empty string, since Convert.ToString returns an empty string for both.
		/// </summary>
		static void SetSingleValueData(UniDynArray dyn_array, PropertyInfo lPropertyInfo, Object oVal2)
		{
			Type l_PropertyType = lPropertyInfo.PropertyType;
			if (l_PropertyType.IsGenericType && l_PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				l_PropertyType = Nullable.GetUnderlyingType(l_PropertyType);
			}



			string valuestr = Convert.ToString(oVal2);

			if (l_PropertyType == typeof(DateTime))
			{
				if (oVal2 == null || oVal2 is DBNull)
					valuestr = Convert.ToString(DBNull.Value);
				else
					valuestr = ((DateTime)oVal2).ToShortDateString();
			}
			else if (l_PropertyType == typeof(TimeSpan))
			{
				if (oVal2 == null || oVal2 is DBNull)
					valuestr = Convert.ToString(DBNull.Value);
			}

			dyn_array.Insert(-1, valuestr);
		}

		/// <summary>
		/// Deletes the records of removed objects. The record ID of each object is the value of its
		/// first property, in GetProperties order, that names a location-0 attribute. Nothing
		/// happens when no object was removed or when T is named like a child table.
		/// </summary>
		static void WriteServer_Delete_OC<T>(ObservableCollection<T> pBindingList)
		{
			if (m_DeletedCollection.Count == 0)
				return;

			if (!IsSingleValuedClass<T>(pBindingList))
				return;

			UniDataSet lInsertData = m_File.m_Session.CreateUniDataSet();

			foreach (Object valdev in m_DeletedCollection)
			{
				String l_record_ID = string.Empty;
				PropertyInfo[] lPropInfoArr = typeof(T).GetProperties();
				foreach (PropertyInfo lPropInfo in lPropInfoArr)
				{
					U2Attribute lAttr = m_AllAttributes.Find(p => p.Name == lPropInfo.Name);
					if (lAttr != null && lAttr.LocationInt == 0)
					{
						l_record_ID = Convert.ToString(lPropInfo.GetValue(valdev));
						lInsertData.Add(l_record_ID);
						break;
					}
				}
			}

			m_File.DeleteRecord(lInsertData);
		}

		static void WriteServer_Add_OC<T>()
		{
			if (m_InsertedCollection.Count == 0)
				return;

			UniDataSet lInsertData = m_File.m_Session.CreateUniDataSet();
			List<string> ll_attribute_names1 = new List<string>();
			List<object> ll_nested_objects1 = new List<object>();

			foreach (System.Object valdev in m_InsertedCollection)
			{
				String l_record_ID = string.Empty;
				UniDynArray dArray = new UniDynArray(m_File.m_Session);
				dArray.UseEmptyStringOnInsert = true;
				PropertyInfo[] lPropInfoArr = typeof(T).GetProperties();

				List<string> xlist1 = new List<string>();

				foreach (PropertyInfo lPropInfo in lPropInfoArr)
				{
					if (lPropInfo.PropertyType.IsArray)
					{
						UniDynArray dArray__ = new UniDynArray(m_File.m_Session);
						dArray__.UseEmptyStringOnInsert = true;

						Array lArray = (Array)lPropInfo.GetValue(valdev);
						// Each element produces one array of its attribute properties; the arrays
						// of elements after the first are added field by field into the first
						// one's array, one value per element.
						for (int iii = 0; iii < lArray.Length; iii++)
						{
							UniDynArray dArray_ = new UniDynArray(m_File.m_Session);
							dArray_.UseEmptyStringOnInsert = true;

							object obj1 = lArray.GetValue(iii);
							foreach (PropertyInfo lOPropInfo in lPropInfo.PropertyType.GetElementType().GetProperties())
							{
								string lPropName = lOPropInfo.Name;

								U2Attribute Xcc = m_AllAttributes.Find(p => p.Name == lPropName);
								if (Xcc != null && Xcc.LocationInt != 0 && Xcc.FieldType != "I")
								{
									if (!xlist1.Contains(lPropName))
										xlist1.Add(lPropName);

									var lOVal = lOPropInfo.GetValue(obj1);
									SetSingleValueData(dArray_, lOPropInfo, lOVal);
								}
							}

							if (iii == 0)
								dArray__ = dArray_;
							else
							{
								int fields_count2 = dArray__.Dcount();

								for (int i = 0; i < fields_count2; i++)
								{
									dArray__.Extract(i + 1);
									UniDynArray dyn2 = dArray_.Extract(i + 1);
									dArray__.Insert(i + 1, -(i + 1), dyn2.StringValue);
								}
							}
						}


						// The anonymous object keeps the record ID known when the array property
						// is reached, the merged fields and their attribute names, for the write
						// that follows the main one.
						var anno = new
						{
							RecID = l_record_ID,
							UniDynArray = dArray__,
							Attrs = xlist1
						};

						ll_nested_objects1.Add(anno);

						continue;
					}

					U2Attribute lAttr = m_AllAttributes.Find(p => p.Name == lPropInfo.Name);
					if (lAttr == null)
						continue;

					if (lAttr.LocationInt == 0)
					{
						l_record_ID = Convert.ToString(lPropInfo.GetValue(valdev));
						continue;
					}

					if (lAttr.FieldType == "I")
						continue;

					// Names and fields are appended in the same order, so the field positions
					// match the names passed to WriteRecords.
					ll_attribute_names1.Add(lPropInfo.Name);

					var val = lPropInfo.GetValue(valdev);
					string valuestr = Convert.ToString(val);
					if (lPropInfo.PropertyType == typeof(DateTime))
					{
						if (val is DBNull)
							valuestr = Convert.ToString(DBNull.Value);
						else
							valuestr = ((DateTime)val).ToShortDateString();
					}
					else if (lPropInfo.PropertyType == typeof(TimeSpan))
					{
						if (val is DBNull)
							valuestr = Convert.ToString(DBNull.Value);
					}

					dArray.Insert(-1, valuestr); 
				}

				lInsertData.Add(l_record_ID, dArray.ToString());
			}

			string[] l1 = ll_attribute_names1.ToArray();
			m_File.WriteRecords(l1, lInsertData);

			foreach (var temp1 in ll_nested_objects1)
			{
				UniDataSet lInsertData_temp = m_File.m_Session.CreateUniDataSet();

				dynamic dyn1 = temp1;

				// The members of the anonymous type are read back through reflection on its
				// property names.
				string recId = (string)dyn1.GetType().GetProperty("RecID").GetValue(temp1);
				UniDynArray dyna = (UniDynArray)dyn1.GetType().GetProperty("UniDynArray").GetValue(temp1);
				List<string> attRec = (List<string>)dyn1.GetType().GetProperty("Attrs").GetValue(temp1);
				lInsertData_temp.Add(recId, dyna);

				string[] lPropNameArray = attRec.ToArray();
				m_File.WriteRecords(lPropNameArray, lInsertData_temp);
			}
		}

		/// <summary>
		/// Reads records into an ObservableCollection of T, filled as in GetBindingList, and then
		/// tracks it. Collection adds and removals feed the inserted and deleted lists, and each
		/// loaded item's PropertyChanged feeds m_UpdatedDictionary. T must expose a PropertyChanged
		/// event compatible with eventHandler's signature; the handler itself is found by name
		/// through reflection.
		/// </summary>
		static ObservableCollection<T> GetBindingListOC<T>(this UniFile pFile, string[] pRecIDs)
		{
			try
			{
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniFileExtensions::GetBindingList(this UniFile pFile, T value) )");

				m_File = pFile;
				Init();

				ObservableCollection<T> lReturnlist = new ObservableCollection<T>();

				System.Reflection.EventInfo lEventInfo = typeof(T).GetEvent("PropertyChanged");
				System.Reflection.MethodInfo mi = typeof(UniFileExtensions).GetMethod("eventHandler", BindingFlags.Static | BindingFlags.NonPublic);

				var lTargetDelegate = Delegate.CreateDelegate(lEventInfo.EventHandlerType, mi);

			
				List<string> l1 = new List<string>();
				int lTotalNestedObjects = 0;
				U2FieldInfoList lu2fieldinfolist = new U2FieldInfoList();
				GetAllFieldNames(typeof(T), l1, lu2fieldinfolist, ref lTotalNestedObjects);

				UniDataSet uSet = null;
				if (pRecIDs == null)
					uSet = GetUniDataSet(GetAllRecordIDs().ToArray(), l1.ToArray());
				else
					uSet = GetUniDataSet(pRecIDs, l1.ToArray());

				List<string> lRecIDs = new List<string>();
				foreach (UniRecord rec in uSet)
				{
					string l2 = rec.RecordID;
					lRecIDs.Add(l2);

					UniDynArray a2 = rec.Record;
					int fields_count = a2.Dcount(); // tot no of fields

					object lParentObject = null;

					Type ltypeT = typeof(T);
					var xrow = Activator.CreateInstance(typeof(T));
					lParentObject = xrow;

					lReturnlist.Add((T)xrow);

					int totalPropsCount = 0;
					int currentPropsCount = 0;
					object[] lObjArray_Local = null;

					for (int fmcount = 0; fmcount < fields_count; fmcount++)
					{							//Field
						UniDynArray aa1 = a2.Extract(fmcount + 1);
						int at = aa1.Dcount(1, 0);

						for (int i5 = 0; i5 < at; i5++)				//Values
						{
							int svm = aa1.Dcount(1, 1, 0);

							for (int i = 0; i < svm; i++)
							{
								string xataka = a2.Extract(fmcount + 1, i5 + 1, i + 1).StringValue;

								PropertyInfo propertyInfo = ltypeT.GetProperty(l1[fmcount]);
								if (propertyInfo == null)
								{
									lObjArray_Local = new object[at];

									string lFieldName = l1[fmcount];
									U2FieldInfo lU2FieldInfo = lu2fieldinfolist.Find(p => p.Name == lFieldName);
									ltypeT = lU2FieldInfo.FieldType;
									// Unlike the other readers, the count starts from the field's
									// index among the nested type's matched properties instead of
									// from zero.
									currentPropsCount = lU2FieldInfo.FieldIndex;
									totalPropsCount = ltypeT.GetProperties().Length;


									if (at > 0)
									{
										for (int j = 0; j < at; j++)
										{
											lObjArray_Local[j] = Activator.CreateInstance(ltypeT);
											PropertyInfo pABC = ltypeT.GetProperty(l1[0]);
											PropertyInfo pKEY = ltypeT.GetProperty("KEY_POS");
											SetObjectValue(lObjArray_Local[j], l2, pABC);
											SetObjectValue(lObjArray_Local[j], Convert.ToString(j + 1), pKEY);
										}

										propertyInfo = ltypeT.GetProperty(l1[fmcount]);
										SetObjectValue(lObjArray_Local[i5], xataka, propertyInfo);
									}
									else
									{
										lObjArray_Local = new object[1];
										xrow = Activator.CreateInstance(ltypeT);
										lParentObject = xrow;
										propertyInfo = ltypeT.GetProperty(l1[fmcount]);
										SetObjectValue(xrow, xataka, propertyInfo);
									}

								}
								else
								{
									if (at > 0)
									{
										if (ltypeT == typeof(T))
										{
											SetObjectValue(xrow, xataka, propertyInfo);
										}
										else
										{
											SetObjectValue(lObjArray_Local[i5], xataka, propertyInfo);
										}
									}
									else
										SetObjectValue(xrow, xataka, propertyInfo);
								}

								currentPropsCount++;

								if (ltypeT != typeof(T) && ((totalPropsCount - 2) * at == currentPropsCount))
								{
									currentPropsCount = 0;

									PropertyInfo GetParentPropertyInfo = typeof(T).GetProperty(ltypeT.Name);
									if (GetParentPropertyInfo.PropertyType.IsArray)
									{
										int count = lObjArray_Local.Length;
										Array lArray = Array.CreateInstance(ltypeT, count);

										for (int j1 = 0; j1 < lArray.Length; j1++)
											lArray.SetValue(lObjArray_Local[j1], j1);

										GetParentPropertyInfo.SetValue(xrow, lArray, null);
									}
								}
							}
						}
					}

					lParentObject = null;
					

				}

				// Handlers are attached after loading, so filling the collection records nothing.
				// Items added later are recorded as inserts but get no PropertyChanged
				// subscription here.
				lReturnlist.CollectionChanged += list_CollectionChanged;

				foreach (var k1 in lReturnlist)
				{
					// Every item is subscribed to the same static handler, so changes from all
					// tracked collections go into one shared dictionary.
					lEventInfo.AddEventHandler(k1, lTargetDelegate);
				}

				return lReturnlist;

			}
			catch (Exception ex)
			{

				string lMessage = ex.Message + ex.StackTrace;
				string lGenericMessage = m_File.GetGenericMessage(lMessage, "UniFileExtensions", "GetBindingList");

				UniFileException lUniException = new UniFileException(lGenericMessage);
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, lGenericMessage);
				throw lUniException;
			}
		}

		/// <summary>
		/// Records the first item of each Add and Remove notification; Replace, Move and Reset,
		/// which Clear raises, are not recorded.
		/// </summary>
		static void list_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				m_InsertedCollection.Add(e.NewItems[0]);
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				m_DeletedCollection.Add(e.OldItems[0]);
			}
		}
		/// <summary>
		/// Appends an entry for the changed property to the list for the sender's record ID,
		/// creating and registering a list for an ID not seen before. The ID is computed when the
		/// change happens, so after the ID property itself changes, later entries go under the new
		/// ID.
		/// </summary>
		static void eventHandler(object sender, PropertyChangedEventArgs e)
		{
			string data1 = GetIDFromObject(sender);

			UpdatedData lUpdateddata;
			if (m_UpdatedDictionary.ContainsKey(data1))
			{
				UpdatedDataList m_UpdatedDataList_Local = m_UpdatedDictionary[data1];
				lUpdateddata = new UpdatedData();
				lUpdateddata.Attribute = e.PropertyName;
				lUpdateddata.ObjectData = sender;
				lUpdateddata.ID = data1;
				lUpdateddata.ObjectType = sender.GetType();
				m_UpdatedDataList_Local.Add(lUpdateddata);
				m_UpdatedType.Add(sender.GetType());
			}
			else
			{
				m_UpdatedDataList = new UpdatedDataList();
				lUpdateddata = new UpdatedData();
				lUpdateddata.Attribute = e.PropertyName;
				lUpdateddata.ObjectData = sender;
				lUpdateddata.ID = data1;
				lUpdateddata.ObjectType = sender.GetType();
				m_UpdatedDataList.Add(lUpdateddata);
				m_UpdatedDictionary.Add(data1, m_UpdatedDataList);
				m_UpdatedType.Add(sender.GetType());
			}
		}

		/// <summary>
		/// Returns the value of the object's property mapped to a location-0 attribute, the last
		/// one if there are several, or an empty string when there is none, so objects without such
		/// a property share the empty key.
		/// </summary>
		static string GetIDFromObject(Object sender)
		{
			String l_record_ID = string.Empty;
			PropertyInfo[] lPropInfoArr = sender.GetType().GetProperties();
			foreach (PropertyInfo lPropInfo in lPropInfoArr)
			{
				U2Attribute Ycc = m_AllAttributes.Find(p => p.Name == lPropInfo.Name);
				if (Ycc != null && Ycc.LocationInt == 0)
				{
					l_record_ID = Convert.ToString(lPropInfo.GetValue(sender));
				}
			}

			return l_record_ID;
		}


		/// <summary>
		/// Reads records into new instances of T. GetAllFieldNames lists the attribute-mapped
		/// properties of T and, recursively, those of properties named like child tables. Each
		/// field is walked value by value and subvalue by subvalue, filling T directly or, for
		/// nested types, one element per value that is stored back into T as an array. The nested
		/// element type must be named like both the table and the property of T that holds it.
		/// </summary>
		static List<T> GetBindingList<T>(this UniFile pFile, string[] pRecIDs)
		{
			try
			{
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniFileExtensions::GetBindingList(this UniFile pFile, T value) )");

				m_File = pFile;
				Init();

				List<T> lReturnlist = new List<T>();

				List<string> l1 = new List<string>();
				int lTotalNestedObjects = 0;
				U2FieldInfoList lu2fieldinfolist = new U2FieldInfoList();
				GetAllFieldNames(typeof(T), l1, lu2fieldinfolist, ref lTotalNestedObjects);

				UniDataSet uSet = null;
				if (pRecIDs == null)
					uSet = GetUniDataSet(GetAllRecordIDs().ToArray(), l1.ToArray());
				else
					uSet = GetUniDataSet(pRecIDs, l1.ToArray());


				List<string> lRecIDs = new List<string>();
				foreach (UniRecord rec in uSet)
				{
					string l2 = rec.RecordID;
					lRecIDs.Add(l2);

					UniDynArray a2 = rec.Record;
					int fields_count = a2.Dcount(); // tot no of fields

					object lParentObject = null;

					Type ltypeT = typeof(T);
					var xrow = Activator.CreateInstance(typeof(T));
					lParentObject = xrow;

					lReturnlist.Add((T)xrow);

					int totalPropsCount = 0;
					int currentPropsCount = 0;
					object[] lObjArray_Local = null;

					for (int fmcount = 0; fmcount < fields_count; fmcount++)
					{							//Field
						UniDynArray aa1 = a2.Extract(fmcount + 1);
						int at = aa1.Dcount(1, 0);

						for (int i5 = 0; i5 < at; i5++)				//Values
						{
							int svm = aa1.Dcount(1, 1, 0);

							for (int i = 0; i < svm; i++)
							{
								string xataka = a2.Extract(fmcount + 1, i5 + 1, i + 1).StringValue;

								PropertyInfo propertyInfo = ltypeT.GetProperty(l1[fmcount]);
								if (propertyInfo == null)
								{
									lObjArray_Local = new object[at];

									string lFieldName = l1[fmcount];
									U2FieldInfo lU2FieldInfo = lu2fieldinfolist.Find(p => p.Name == lFieldName);
									ltypeT = lU2FieldInfo.FieldType;
									currentPropsCount = 0;
									totalPropsCount = ltypeT.GetProperties().Length;


									if (at > 0)
									{
										for (int j = 0; j < at; j++)
										{
											lObjArray_Local[j] = Activator.CreateInstance(ltypeT);

											PropertyInfo pABC = ltypeT.GetProperty(l1[0]);
											PropertyInfo pKEY = ltypeT.GetProperty("KEY_POS");
											SetObjectValue(lObjArray_Local[j], l2, pABC);
											SetObjectValue(lObjArray_Local[j], Convert.ToString(j + 1), pKEY);
										}

										propertyInfo = ltypeT.GetProperty(l1[fmcount]);
										SetObjectValue(lObjArray_Local[i5], xataka, propertyInfo);
									}
									else
									{
										xrow = Activator.CreateInstance(ltypeT);
										lParentObject = xrow;

										propertyInfo = ltypeT.GetProperty(l1[fmcount]);
										SetObjectValue(xrow, xataka, propertyInfo);
									}

								}
								else
								{
									if (at > 0)
									{
										if (ltypeT == typeof(T))
										{
											SetObjectValue(xrow, xataka, propertyInfo);
										}
										else
										{
											SetObjectValue(lObjArray_Local[i5], xataka, propertyInfo);
										}
									}
									else
										SetObjectValue(xrow, xataka, propertyInfo);
								}

								currentPropsCount++;
								if (ltypeT != typeof(T) && ( (totalPropsCount -2) * at) == currentPropsCount)
								{
									currentPropsCount = 0;

									PropertyInfo GetParentPropertyInfo = typeof(T).GetProperty(ltypeT.Name);
									if (GetParentPropertyInfo.PropertyType.IsArray)
									{
										int count = lObjArray_Local.Length;
										Array lArray = Array.CreateInstance(ltypeT, count);

										for (int j1 = 0; j1 < lArray.Length; j1++)
											lArray.SetValue(lObjArray_Local[j1], j1);

										GetParentPropertyInfo.SetValue(xrow, lArray, null);
									}
								}
							}
						}
					}

					lParentObject = null;
				}

				return lReturnlist;

			}
			catch (Exception ex)
			{

				string lMessage = ex.Message + ex.StackTrace;
				string lGenericMessage = m_File.GetGenericMessage(lMessage, "UniFileExtensions", "GetBindingList");

				UniFileException lUniException = new UniFileException(lGenericMessage);
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, lGenericMessage);
				throw lUniException;
			}
		}

		/// <summary>
		/// Groups attribute-mapped property names into lists: the first for t's own properties,
		/// then one for each property registered in m_NameAssocHash, holding its element type's
		/// attribute properties and KEY_POS. The lists stay local to the method.
		/// </summary>
		static void GetAllFieldNames2(Type t)
		{
			if (t.IsArray)
				t = t.GetElementType();

			List<List<string>> lMainList = new List<List<string>>();
			
			List<object> types = new List<object>();
			List<string> pList = new List<string>();

			PropertyInfo[] properties1 = t.GetProperties(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance);
			foreach (PropertyInfo pi in properties1)
			{
				string fName = pi.Name;
				object[] attrs3 = pi.GetCustomAttributes(true);

				U2Attribute Ycc = m_AllAttributes.Find(pp => pp.Name == fName);
				if (Ycc != null && !pList.Contains(fName))
				{
					pList.Add(fName);
				}
				
				if (m_NameAssocHash.Contains(fName))
				{
					Type lFieldType = pi.PropertyType;
					types.Add(lFieldType);
				}
			}

			lMainList.Add(pList);

			foreach (object ty in types)
			{
				Type lType = (Type)ty;
				List<string> pList2 = new List<string>();

				if (lType.IsArray)
					lType = lType.GetElementType();

				PropertyInfo[] properties3 = lType.GetProperties(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance);
				foreach (PropertyInfo pi33 in properties3)
				{
					string fName = pi33.Name;
					U2Attribute Ycc = m_AllAttributes.Find(pp => pp.Name == fName);
					if ( Ycc != null || fName.Equals("KEY_POS"))
					{
						if (!pList2.Contains(fName))
						{
							pList2.Add(fName);
						}
					}
				}
				lMainList.Add(pList2);
			}
		}

		/// <summary>
		/// Appends to pFieldNames the properties of t, or of its element type for arrays, that map
		/// to an attribute by name or by XmlElement name, skipping names already listed. Each is
		/// recorded with t, its location and its index among t's matched properties. A property
		/// named like a child table is followed recursively into its type and counted in
		/// pTotalNestedObjects, so nested fields come right after it. SingleOrDefault throws if two
		/// attributes share a name.
		/// </summary>
		static void GetAllFieldNames(Type t, List<string> pFieldNames, U2FieldInfoList pFieldInfoList, ref int pTotalNestedObjects)
		{
			if (t.IsArray)
				t = t.GetElementType();

			int i22 = 0;
			PropertyInfo[] properties1 = t.GetProperties(BindingFlags.ExactBinding | BindingFlags.Public | BindingFlags.Instance);
			foreach (PropertyInfo pi in properties1)
			{
				XmlElementAttribute xmlAnnotation = null;
				String lName = pi.Name;
				object[] attrs3 = pi.GetCustomAttributes(true);

				U2Attribute Ycc = m_AllAttributes.SingleOrDefault(pp => pp.Name == lName);
				if (Ycc != null )
				{
					if (!pFieldNames.Contains(lName))
					{
						pFieldNames.Add(lName);

						U2FieldInfo lU2FieldInfo = new U2FieldInfo();
						lU2FieldInfo.Name = lName;
						lU2FieldInfo.RealName = xmlAnnotation;
						lU2FieldInfo.FieldType = t;
						lU2FieldInfo.FieldLocation = Ycc.LocationInt;
						lU2FieldInfo.FieldIndex = i22;
						i22++;

						pFieldInfoList.Add(lU2FieldInfo);
					}
				}
				else if (attrs3.OfType<XmlElementAttribute>().Any())
				{
					xmlAnnotation = attrs3.OfType<XmlElementAttribute>().First();
					String lOName = xmlAnnotation.ElementName;

					Ycc = m_AllAttributes.SingleOrDefault(pp => pp.Name == lOName);
					if (Ycc != null && !pFieldNames.Contains(lName))
					{
						pFieldNames.Add(lName);

						U2FieldInfo lU2FieldInfo = new U2FieldInfo();
						lU2FieldInfo.Name = lName;
						lU2FieldInfo.RealName = xmlAnnotation;
						lU2FieldInfo.FieldType = t;
						lU2FieldInfo.FieldLocation = Ycc.LocationInt;
						lU2FieldInfo.FieldIndex = i22;
						i22++;

						pFieldInfoList.Add(lU2FieldInfo);
					}
					
				}

				foreach(string i1 in m_TableName_Type.Keys)
				{
					if (lName == i1)
					{
						pTotalNestedObjects++;

						Type lFieldType = pi.PropertyType;
						GetAllFieldNames(lFieldType, pFieldNames, pFieldInfoList, ref pTotalNestedObjects);
					}
				}
			}
		}

		/// <summary>
		/// Lists T's attribute-mapped property names; after each property registered in
		/// m_NameAssocHash come the attribute-mapped names of its property type. Names are not
		/// deduplicated.
		/// </summary>
		static List<string> GetAllFieldNames2<T>()
		{
			List<string> l1 = new List<string>();

			PropertyInfo[] properties1 = typeof(T).GetProperties(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance);
			foreach (PropertyInfo pi in properties1)
			{
				string l_PropName = pi.Name;
				object[] attrs3 = pi.GetCustomAttributes(true);

				U2Attribute Ycc = m_AllAttributes.Find(pp => pp.Name == l_PropName);
				if (Ycc != null)
				{
					l1.Add(l_PropName);
				}

				if (m_NameAssocHash.Contains(l_PropName))
				{
					PropertyInfo[] properties12 = pi.PropertyType.GetProperties(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance);
					foreach (PropertyInfo pi2 in properties12)
					{
						string l_PropName2 = pi2.Name;
						object[] attrs32 = pi2.GetCustomAttributes(true);

						U2Attribute Ycc2 = m_AllAttributes.Find(pp => pp.Name == l_PropName2);
						if (Ycc2 != null)
						{
							l1.Add(l_PropName2);
						}
					}
				}
			}

			return l1;
		}

		/// <summary>
		/// Flat reader: only T's own attribute-mapped properties are read, and each whole field,
		/// values and subvalues included, is set on the property at the same position.
		/// </summary>
		static List<T> GetBindingList2<T>(this UniFile pFile, string[] pRecIDs)
		{
			try
			{
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniFileExtensions::GetBindingList(this UniFile pFile, T value) )");

				m_File = pFile;
				Init();

				List<T> lReturnlist  = new List<T>();

				List<string> l1 = new List<string>();
				PropertyInfo[] properties1 = typeof(T).GetProperties(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance);
				foreach (PropertyInfo pi in properties1)
				{
					string l_PropName = pi.Name;
					object[] attrs3 = pi.GetCustomAttributes(true);
					 
					U2Attribute Ycc = m_AllAttributes.Find(pp => pp.Name == l_PropName);
					if (Ycc != null)
					{
						l1.Add(l_PropName);
					}
				}

				UniDataSet uSet = null;
				if (pRecIDs == null)
					uSet = GetUniDataSet(GetAllRecordIDs().ToArray() , l1.ToArray());
				else
					uSet = GetUniDataSet(pRecIDs, l1.ToArray());

				foreach (UniRecord rec in uSet)
				{
					UniDynArray a2 = rec.Record;
					int fields_count = a2.Dcount(); // tot no of fields

					var xrow = Activator.CreateInstance(typeof(T));

					for (int fmcount = 0; fmcount < fields_count; fmcount++)
					{
						string xataka = a2.Extract(fmcount + 1).StringValue;
						PropertyInfo propertyInfo = typeof(T).GetProperty(l1[fmcount]);
						SetObjectValue(xrow, xataka, propertyInfo);
					}

					lReturnlist.Add((T)xrow);
				}

				return lReturnlist;

			}
			catch (Exception ex)
			{

				string lMessage = ex.Message + ex.StackTrace;
				string lGenericMessage = m_File.GetGenericMessage(lMessage, "UniFileExtensions", "GetBindingList");

				UniFileException lUniException = new UniFileException(lGenericMessage);
				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, lGenericMessage);
				throw lUniException;
			}
		}

		/// <summary>
		/// Converts a field string to the property's type and sets it. Nullable types are
		/// unwrapped. For attributes whose conversion contains $, dollar signs and commas are
		/// removed, so $1,234 becomes 1234. Parsing uses the current culture, and a failed parse
		/// sets null, which reflection stores as the default of a non-nullable value type. byte[]
		/// properties are left untouched, and other types get the raw string.
		/// </summary>
		static void SetObjectValue(object oVal, string lVal, PropertyInfo lPropertyInfo)
		{
			Type l_PropertyType = lPropertyInfo.PropertyType;
			if (l_PropertyType.IsGenericType && l_PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				l_PropertyType = Nullable.GetUnderlyingType(l_PropertyType);
			}

			string l_Name = lPropertyInfo.Name;
			U2Attribute Ycc2 = m_AllAttributes.Find(pp => pp.Name == l_Name);
			if (Ycc2 != null)
			{
				string l_ConversionType = Ycc2.ConversionString;
				if ( l_ConversionType != null)
				{
					if (l_ConversionType.Contains("$"))
					{
						lVal = lVal.Replace("$", "");
						lVal = lVal.Replace(",", "");
					}
				}
			}

			if (l_PropertyType == typeof(Int32) || l_PropertyType == typeof(Int64))
			{
				Int32 output;
				if (Int32.TryParse(lVal, out output))
				{
					lPropertyInfo.SetValue(oVal, output);
				}
				else
				{
					lPropertyInfo.SetValue(oVal, null);
				}
			}
			else if (l_PropertyType == typeof(Int16))
			{
				Int16 output;
				if (Int16.TryParse(lVal, out output))
				{
					lPropertyInfo.SetValue(oVal, output);
				}
				else
				{
					lPropertyInfo.SetValue(oVal, null);
				}
			}
			else if (l_PropertyType == typeof(DateTime))
			{
				DateTime output;
				if (DateTime.TryParse(lVal, out output))
				{
					output.ToShortDateString();

					DateTime output_date;
					DateTime.TryParse(lVal, out output_date);
					lPropertyInfo.SetValue(oVal, output_date);
				}
				else
				{
					lPropertyInfo.SetValue(oVal, null);
				}
			}
			else if (l_PropertyType == typeof(TimeSpan))
			{
				TimeSpan output;
				if (TimeSpan.TryParse(lVal, out output))
				{
					lPropertyInfo.SetValue(oVal, output);
				}
				else
				{
					lPropertyInfo.SetValue(oVal, null);
				}
			}
			else if (l_PropertyType == typeof(decimal))
			{
				decimal output;
				if (decimal.TryParse(lVal, out output))
				{
					lPropertyInfo.SetValue(oVal, output);
				}
				else
				{
					lPropertyInfo.SetValue(oVal, null);
				}
			}
			else if (l_PropertyType == typeof(float))
			{
				float output;
				if (float.TryParse(lVal, out output))
				{
					lPropertyInfo.SetValue(oVal, output);
				}
				else
				{
					lPropertyInfo.SetValue(oVal, null);
				}
			}
			else if (l_PropertyType == typeof(double))
			{
				double output;
				if (Double.TryParse(lVal, out output))
				{
					lPropertyInfo.SetValue(oVal, output);
				}
				else
				{
					lPropertyInfo.SetValue(oVal, null);
				}
			}
			else if (l_PropertyType == typeof(byte))
			{
				byte output;
				if (Byte.TryParse(lVal, out output))
				{
					lPropertyInfo.SetValue(oVal, output);
				}
				else
				{
					lPropertyInfo.SetValue(oVal, null);
				}
			}
			else if (l_PropertyType == typeof(byte[]))
			{

			}
			else
				lPropertyInfo.SetValue(oVal, lVal);
		}
		#endregion


		//FillDataSet with Single Column and Set ExtendedProperties
		static int FillDataSet(this UniFile pFile, DataSet pDataSet)
		{
			// result stays -1 on every normal return; failures are rethrown as UniFileException.
			int result = -1;

			try
			{
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, " UniFile::FillDataSet(this UniFile pFile, DataSet pDataSet) )");

				m_File = pFile;
				Init();

				DataTable pDataTable = pDataSet.Tables[0];
				if (pDataTable != null)
				{
					// The first table is filled as the main table from every record, since a null
					// ID list is passed.
					FillDataSetSV(pDataTable, null);
				}

				int count1 = pDataSet.Tables.Count;
				if (count1 > 1)
				{
					for (int i = 1; i < count1; i++)
					{
						DataTable l_DataTable = pDataSet.Tables[i];

						//Check TableType
						string l_Name = l_DataTable.TableName;
						// Each later table must be named like a registered child table.
						// Association tables are filled with their association name and multivalue
						// tables with an empty one; a name that is not registered makes the cast
						// fail.
						UniFileExtensions.m_TableType l_Type = (UniFileExtensions.m_TableType)m_TableName_Type[l_Name];
						if (l_Type == UniFileExtensions.m_TableType.A)
						{
							string l_attr = (string)m_NameAssocHash[l_Name];
							FillDataSetMV(l_DataTable, null, l_attr);
						}
						else if (l_Type == UniFileExtensions.m_TableType.M)
						{
							FillDataSetMV(l_DataTable, null, string.Empty);
						}
					}
				}

				// Accepting the filled rows leaves them unchanged, so a later UpdateDataSet sees
				// only the caller's own edits.
				pDataSet.AcceptChanges();
			}
			catch (Exception ex)
			{
				string lMessage = ex.Message + ex.StackTrace;
				string lGenericMessage = m_File.GetGenericMessage(lMessage, "UniFileExtensions", "FillDataSet");
				UniFileException lUniException = new UniFileException(lGenericMessage);

				UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, lGenericMessage);
				throw lUniException;
			}

			return result;
		}

		/// <summary>
		/// Fills a caller-built main table. It annotates each column except KEY_POS with its
		/// attribute's metadata, reads those attributes, and adds one row per record with the
		/// record ID in the first primary key column. Field n of a record goes into column n. The
		/// table needs a primary key, and every annotated column must name an attribute.
		/// </summary>
		static void FillDataSetSV(DataTable dt, string [] pRecIDs)
		{
			m_NameTableHash.Add(m_File.FileName, dt);

			dt.ExtendedProperties["U2_ASSOCNAME"] = string.Empty;
			dt.ExtendedProperties["U2_ASSOCNAME2"] = string.Empty;
			dt.ExtendedProperties["U2_PARENTTABLENAME"] = m_File.FileName;
			dt.ExtendedProperties["U2_BASETABLENAME"] = m_File.FileName;

			if (dt.Columns.Count == 0)
				return;

			UniDataSet l_UnidataSet = null;
			List<string> lAttributes = new List<string>();

			foreach (DataColumn lDataColumn in dt.Columns)
			{
				string lColName = lDataColumn.ColumnName;
				if (lColName == m_ASSOC_ROW_String)
					continue;

				lAttributes.Add(lColName);
				U2Attribute lAttr = m_AllAttributes.Find(p => p.Name == lColName);

				lDataColumn.ExtendedProperties.Add("U2_SingleORMultivalues", lAttr.SingleORMulti);
				lDataColumn.ExtendedProperties.Add("U2_Ordinal", lAttr.LocationInt);
				lDataColumn.ExtendedProperties.Add("U2_Association", lAttr.Association);
				lDataColumn.ExtendedProperties.Add("U2_ConversionString", lAttr.ConversionString);
				lDataColumn.ExtendedProperties.Add("U2_FieldDefn", lAttr.FieldDefn);
				lDataColumn.ExtendedProperties.Add("U2_FieldType", lAttr.FieldType);
				lDataColumn.ExtendedProperties.Add("U2_Format", lAttr.Format);
				lDataColumn.ExtendedProperties.Add("U2_BaseTableName", lAttr.FileName);
			}

			if (pRecIDs == null)
				l_UnidataSet = GetUniDataSet(GetAllRecordIDs().ToArray(), lAttributes.ToArray());
			else
				l_UnidataSet = GetUniDataSet(pRecIDs, lAttributes.ToArray());

			string PK_Name = dt.PrimaryKey[0].ColumnName;

			foreach (UniRecord rec in l_UnidataSet)
			{
				string l_recID = rec.RecordID;
				Dictionary<int,DataRow> l_RecordIndex = new Dictionary<int, DataRow>();

				int l_Association_Count = 0;
				int l_Loc_Sgl_Vlu_Cnt = 0;

				string[] lstrArray = rec.Record.ToArrayFMString();
				if(lstrArray != null  && lstrArray.Length != 0)
				{
					foreach (string lRecordData in lstrArray)
					{
						string l_DCName = dt.Columns[l_Loc_Sgl_Vlu_Cnt].ColumnName;
						Type l_DCType = dt.Columns[l_Loc_Sgl_Vlu_Cnt].DataType;

						DataColumn l_pDataColumn = dt.Columns[l_DCName];
						// The counter is reset to 0 for every field, so all fields of a record
						// land in the same row.
						l_Association_Count = 0;

						DataRow lTheDataRow = null;
						String l_RecordData = lRecordData;

						if (!l_RecordIndex.ContainsKey(l_Association_Count))
						{
							lTheDataRow = dt.NewRow();
							lTheDataRow[PK_Name] = l_recID;
							dt.Rows.Add(lTheDataRow);
							l_RecordIndex.Add(l_Association_Count, lTheDataRow);
						}
						else
						{
							lTheDataRow = l_RecordIndex[l_Association_Count];
						}

						l_RecordData = SetColumnData(l_pDataColumn, lTheDataRow, l_RecordData);

						l_Association_Count++;
						l_Loc_Sgl_Vlu_Cnt++;
					}
				}
			}
		}

		/// <summary>
		/// Fills a caller-built child table whose primary key is the record ID column followed by a
		/// position column. Fields map to columns in order, stepping over the position column, and
		/// value k of every field goes into row k of the record, created on first use with the
		/// record ID and position k+1. For PHONE values 555 and 666 and EXT value 1, record 7 gets
		/// a position-1 row with 555 and 1 and a position-2 row with 666 and no EXT.
		/// </summary>
		static void FillDataSetMV(DataTable dt, string[] pRecIDs, string pAssocName)
		{
			// The table is registered under the file name only when that name is free, so an
			// earlier registration there is kept.
			if(!m_NameTableHash.ContainsKey(m_File.FileName))
			{ 
				m_NameTableHash.Add(m_File.FileName, dt);
			}

			dt.ExtendedProperties["U2_ASSOCNAME"] = pAssocName;
			dt.ExtendedProperties["U2_ASSOCNAME2"] = pAssocName;
			dt.ExtendedProperties["U2_PARENTTABLENAME"] = m_File.FileName;
			dt.ExtendedProperties["U2_BASETABLENAME"] = m_File.FileName;

			if (dt.Columns.Count == 0)
				return;

			List<string> lAttributes = new List<string>();
			UniDataSet l_UnidataSet = null;

			foreach (DataColumn lDataColumn in dt.Columns)
			{
				string lColName = lDataColumn.ColumnName;
				if (lColName == m_ASSOC_ROW_String)
					continue;

				lAttributes.Add(lColName);
				U2Attribute lAttr = m_AllAttributes.Find(p => p.Name == lColName);

				lDataColumn.ExtendedProperties.Add("U2_SingleORMultivalues", lAttr.SingleORMulti);
				lDataColumn.ExtendedProperties.Add("U2_Ordinal", lAttr.LocationInt);
				lDataColumn.ExtendedProperties.Add("U2_Association", lAttr.Association);
				lDataColumn.ExtendedProperties.Add("U2_ConversionString", lAttr.ConversionString);
				lDataColumn.ExtendedProperties.Add("U2_FieldDefn", lAttr.FieldDefn);
				lDataColumn.ExtendedProperties.Add("U2_FieldType", lAttr.FieldType);
				lDataColumn.ExtendedProperties.Add("U2_Format", lAttr.Format);
				lDataColumn.ExtendedProperties.Add("U2_BaseTableName", lAttr.FileName);
			}

			if (pRecIDs == null)
				l_UnidataSet = GetUniDataSet(GetAllRecordIDs().ToArray(), lAttributes.ToArray());
			else
				l_UnidataSet = GetUniDataSet(pRecIDs, lAttributes.ToArray());

			DataColumn[] pk_cols = dt.PrimaryKey;
			string PK_Name = pk_cols[0].ColumnName;
			string PK_Name_1 = pk_cols[1].ColumnName;

			foreach (UniRecord rec in l_UnidataSet)
			{
				string rec_id = rec.RecordID;
				int association_count = 1;
				int association_count_cols = 1;

				Dictionary<int, DataRow> l_RecordIndex = new Dictionary<int, DataRow>();

				int l_Association_Count = 0;
				int l_Association_DC_Cnt = 0;

				string[] lstrArray = rec.Record.ToArrayFMString();
				if (lstrArray != null && lstrArray.Length != 0)
				{
					foreach (string lRecordData in lstrArray)
					{
						association_count = 1;

						string l_DCName = dt.Columns[l_Association_DC_Cnt].ColumnName;
						if (PK_Name_1 == l_DCName)
						{
							l_Association_DC_Cnt++;
							l_DCName = dt.Columns[l_Association_DC_Cnt].ColumnName;
						}

						Type l_DCType = dt.Columns[l_Association_DC_Cnt].DataType;
						
						DataColumn l_pDataColumn = dt.Columns[l_DCName];

						UniDynArray u1 = new UniDynArray(m_File.m_Session, lRecordData);
						string[] strArray2 = u1.ToArrayVMString();

						// An empty field adds no rows and just moves on to the next column.
						if (strArray2 == null || strArray2.Length == 0)
						{
							l_Association_DC_Cnt++;
							continue;
						}

						l_Association_Count = 0;
						foreach (string lRecordData1 in strArray2)
						{
							association_count_cols = 1;

							DataRow lTheDataRow = null;
							String l_RecordData = lRecordData1;

							if (!l_RecordIndex.ContainsKey(l_Association_Count))
							{
								lTheDataRow = dt.NewRow();
								lTheDataRow[PK_Name] = rec_id;
								lTheDataRow[PK_Name_1] = association_count;

								dt.Rows.Add(lTheDataRow);
								l_RecordIndex.Add(l_Association_Count, lTheDataRow);
							}
							else
							{
								lTheDataRow = l_RecordIndex[l_Association_Count];
							}

							l_RecordData = SetColumnData(l_pDataColumn, lTheDataRow, l_RecordData);

							l_Association_Count++;
							association_count_cols++;
							association_count++;
						}
						l_Association_DC_Cnt++;
					}
				}
			}
		}

		/// <summary>
		/// Builds one table per unassociated multivalue attribute, named file_attribute, with the
		/// columns record ID, attribute and KEY_POS, keyed by record ID and KEY_POS. Each value of
		/// the field becomes a row with its 1-based position: values A and B in record 7 give rows
		/// (7, A, 1) and (7, B, 2).
		/// </summary>
		static List<DataTable> GetDataTablesFromAttributeMulti(string[] pRecIDs)
		{
			List<DataTable> lDataTables = new List<DataTable>();
			foreach (string lAttributeName in m_MultivalueCollection)
			{
				//Iterate thru attrs & filter the Ones with Given Association
				var result_sorted = m_Attributes.FindAll(p => p.SingleORMulti == "M" && p.Name == lAttributeName).OrderBy(element => element.LocationInt);

				//Declare new Datatable
				string TableName = m_File.FileName + "_" + lAttributeName;
				// Add throws if the name is already registered.
				m_NameAssocHash.Add(TableName, lAttributeName);

				DataTable dt1 = new DataTable(TableName);
				m_NameTableHash.Add(TableName, dt1);

				dt1.ExtendedProperties["U2_ASSOCNAME"] = lAttributeName;
				dt1.ExtendedProperties["U2_ASSOCNAME2"] = lAttributeName;
				dt1.ExtendedProperties["U2_PARENTTABLENAME"] = m_File.FileName;
				dt1.ExtendedProperties["U2_BASETABLENAME"] = m_File.FileName;

				foreach (U2Attribute lAttribute in result_sorted)
				{
					DataColumn dc = new DataColumn();
					dc.ColumnName = lAttribute.Name;
					dc.DataType = lAttribute.Type;

					dc.ExtendedProperties.Add("U2_SingleORMultivalues", lAttribute.SingleORMulti);
					dc.ExtendedProperties.Add("U2_Ordinal", lAttribute.LocationInt);
					dc.ExtendedProperties.Add("U2_Association", lAttribute.Association);
					dc.ExtendedProperties.Add("U2_ConversionString", lAttribute.ConversionString);
					dc.ExtendedProperties.Add("U2_FieldDefn", lAttribute.FieldDefn);
					dc.ExtendedProperties.Add("U2_FieldType", lAttribute.FieldType);
					dc.ExtendedProperties.Add("U2_Format", lAttribute.Format);
					dc.ExtendedProperties.Add("U2_BaseTableName", lAttribute.FileName);

					dt1.Columns.Add(dc);
				}

				//Read Records  
				UniDataSet l_UnidataSet = null;
				List<string> lAttributes = new List<string>();

				foreach (DataColumn lDataColumn in dt1.Columns)
				{
					lAttributes.Add(lDataColumn.ColumnName);
				}

				if (pRecIDs == null)
					l_UnidataSet = GetUniDataSet(GetAllRecordIDs().ToArray(), lAttributes.ToArray());
				else
					l_UnidataSet = GetUniDataSet(pRecIDs, lAttributes.ToArray());

				//Get PK Details
				List<U2Attribute> lAtt1 = m_AllAttributes.FindAll(p => p.LocationInt == 0);
				// The first location-0 attribute supplies the record ID column, so at least one
				// must exist.
				string lPK_Name = lAtt1[0].Name;
				string lM_ASSOC_ROW_String = m_ASSOC_ROW_String;

				DataColumn dc1 = new DataColumn();
				dc1.ColumnName = lAtt1[0].Name;
				dc1.DataType = lAtt1[0].Type;
				dc1.ExtendedProperties.Add("U2_SingleORMultivalues", lAtt1[0].SingleORMulti);
				dc1.ExtendedProperties.Add("U2_Ordinal", lAtt1[0].LocationInt);
				dc1.ExtendedProperties.Add("U2_Association", lAtt1[0].Association);
				dc1.ExtendedProperties.Add("U2_ConversionString", lAtt1[0].ConversionString);
				dc1.ExtendedProperties.Add("U2_FieldDefn", lAtt1[0].FieldDefn);
				dc1.ExtendedProperties.Add("U2_FieldType", lAtt1[0].FieldType);
				dc1.ExtendedProperties.Add("U2_Format", lAtt1[0].Format);
				dt1.Columns.Add(dc1);

				DataColumn dc2 = new DataColumn();
				dc2.ColumnName = lM_ASSOC_ROW_String;
				// KEY_POS takes the type of column 0, which at this point is still the attribute
				// column, because the ID column has only just been appended.
				dc2.DataType = dt1.Columns[0].DataType;
				dt1.Columns.Add(dc2);

				//change position of PK Column to 0
				dc1.SetOrdinal(0);

				// Once the ID column is moved to position 0, the order is ID, attribute, KEY_POS,
				// which is why the loop below reads column index plus one.
				DataColumn[] pk_cols = new DataColumn[2];
				pk_cols[0] = dc1;
				pk_cols[1] = dc2;

				//Write records
				foreach (UniRecord rec in l_UnidataSet)
				{
					string rec_id = rec.RecordID;

					int association_count = 1;
					int association_count_cols = 1;
					int l_Association_Count = 0;
					int l_Association_DC_Cnt = 0;

					Dictionary<int, DataRow> l_RecordIndex = new Dictionary<int, DataRow>();
					string[] lstrArray = rec.Record.ToArrayFMString();

					if (lstrArray != null && lstrArray.Length != 0)
					{
						foreach (string lRecordData in lstrArray)
						{
							association_count = 1;

							string l_DCName = dt1.Columns[l_Association_DC_Cnt + 1].ColumnName;
							Type l_DCType = dt1.Columns[l_Association_DC_Cnt + 1].DataType;
							DataColumn l_pDataColumn = dt1.Columns[l_DCName];

							UniDynArray u1 = new UniDynArray(m_File.m_Session, lRecordData);
							string[] strArray2 = u1.ToArrayVMString();

							if (strArray2 == null || strArray2.Length == 0)
							{
								l_Association_DC_Cnt++;
								continue;
							}

							l_Association_Count = 0;
							foreach (string lRecordData1 in strArray2)
							{
								association_count_cols = 1;
								DataRow lTheDataRow = null;
								String l_RecordData = lRecordData1;

								if (!l_RecordIndex.ContainsKey(l_Association_Count))
								{
									lTheDataRow = dt1.NewRow();
									dt1.Rows.Add(lTheDataRow);
									l_RecordIndex.Add(l_Association_Count, lTheDataRow);
								}
								else
								{
									lTheDataRow = l_RecordIndex[l_Association_Count];
								}

								l_RecordData = SetColumnData(l_pDataColumn, lTheDataRow, l_RecordData);


								lTheDataRow[lPK_Name] = rec_id;
								lTheDataRow[lM_ASSOC_ROW_String] = association_count;

								l_Association_Count++;
								association_count_cols++;
								association_count++;
							}
							l_Association_DC_Cnt++;
						}
					}
				}

				// The key is set after filling; the assignment fails if two rows share a record ID
				// and position pair.
				dt1.PrimaryKey = pk_cols;

				dt1.AcceptChanges();
				lDataTables.Add(dt1);
			}

			return lDataTables;
		}
		/// <summary>
		/// For each association, builds one table for each of the categories M, MV and MS found
		/// among its members: M gives file_assoc under the main table, MV gives file_assoc_MV under
		/// the main table, and MS gives file_assoc_MS under file_assoc_MV. For file CUST and
		/// association PHONES with MV and MS members, this yields CUST_PHONES_MV and
		/// CUST_PHONES_MS.
		/// </summary>
		static List<DataTable> GetDataTablesFromAssociation(string[] pRecIDs, string[] pFieldNames)
		{
			List<DataTable> lDataTables = new List<DataTable>();

			List<string> l_attr_type = new List<string>();
			l_attr_type.Add("M");
			l_attr_type.Add("MV");
			l_attr_type.Add("MS");

			string lAssociationName = string.Empty;
			string PARENTTABLENAME = string.Empty;
			string BASETABLENAME = string.Empty;

			foreach (string assoc_name in m_AssociationCollection)
			{
				lAssociationName = assoc_name;
				List<U2Attribute> SV_list = m_Attributes.FindAll(p => p.LocationInt == 0);

				foreach (string lFieldType in l_attr_type)
				{
					List<U2Attribute> result_list = m_Attributes.FindAll(p => p.SingleORMulti == lFieldType && p.Association == assoc_name);
					if (result_list.Count == 0)
						continue;

					if (lFieldType == "MS")
					{
						lAssociationName = assoc_name + "_MS";
						PARENTTABLENAME = m_File.FileName + "_" + assoc_name + "_MV";
						BASETABLENAME = m_File.FileName;
					}
					else if (lFieldType == "MV")
					{
						lAssociationName = assoc_name + "_MV";
						PARENTTABLENAME = m_File.FileName;
						BASETABLENAME = m_File.FileName;
					}
					else if (lFieldType == "M")
					{
						lAssociationName = assoc_name;
						PARENTTABLENAME = m_File.FileName;
						BASETABLENAME = m_File.FileName;
					}

					//Iterate thru attrs & filter the Ones with Given Association
					var result_sorted = result_list.OrderBy(element => element.LocationInt);

					//Declare new Datatable
					string TableName = m_File.FileName + "_" + lAssociationName;
					// The indexer overwrites the file_assoc entry that Init added, so a variant
					// table name can be registered without a duplicate key error.
					m_NameAssocHash[TableName] = lAssociationName;

					DataTable dt1 = new DataTable(TableName);
					m_NameTableHash.Add(TableName, dt1);

					dt1.ExtendedProperties["U2_ASSOCNAME"] = assoc_name;
					dt1.ExtendedProperties["U2_ASSOCNAME2"] = lAssociationName;
					dt1.ExtendedProperties["U2_PARENTTABLENAME"] = PARENTTABLENAME;
					dt1.ExtendedProperties["U2_BASETABLENAME"] = BASETABLENAME;

					foreach (U2Attribute lAttribute in result_sorted)
					{
						DataColumn dc = new DataColumn();
						dc.ColumnName = lAttribute.Name;
						dc.DataType = lAttribute.Type;

						dc.ExtendedProperties.Add("U2_SingleORMultivalues", lAttribute.SingleORMulti);
						dc.ExtendedProperties.Add("U2_Ordinal", lAttribute.LocationInt);
						dc.ExtendedProperties.Add("U2_Association", lAttribute.Association);
						dc.ExtendedProperties.Add("U2_ConversionString", lAttribute.ConversionString);
						dc.ExtendedProperties.Add("U2_FieldDefn", lAttribute.FieldDefn);
						dc.ExtendedProperties.Add("U2_FieldType", lAttribute.FieldType);
						dc.ExtendedProperties.Add("U2_Format", lAttribute.Format);
						dc.ExtendedProperties.Add("U2_BaseTableName", lAttribute.FileName);

						dt1.Columns.Add(dc);
					}

					//Read Records  
					UniDataSet l_UnidataSet = null;
					List<string> lAttributes = new List<string>();

					foreach (DataColumn lDataColumn in dt1.Columns)
					{
						lAttributes.Add(lDataColumn.ColumnName);
					}

					if (pRecIDs == null)
						l_UnidataSet = GetUniDataSet(GetAllRecordIDs().ToArray(), lAttributes.ToArray());
					else
						l_UnidataSet = GetUniDataSet(pRecIDs, lAttributes.ToArray());

					// Subvalued members get one row per subvalue; other members get one row per
					// value.
					if (lFieldType == "MS")
						CreateDataTableFromUniDataSetMultiSubValue(dt1, l_UnidataSet);
					else
						CreateDataTableFromUniDataSetMultiValue(dt1, l_UnidataSet);
					// Add to List
					lDataTables.Add(dt1);
				}
			}

			return lDataTables;
		}
		/// <summary>
		/// Adds the record ID and a position column to an association table and fills it: field n
		/// goes into column n+1, and value k of every member lands in row k of the record. The
		/// position column is named ASSOC_ROW_MV for a UNIDATA server and ASSOC_ROW otherwise, and
		/// takes the type of the first member column.
		/// </summary>
		static void CreateDataTableFromUniDataSetMultiValue(DataTable dt, UniDataSet uSet)
		{
			var lAtt1 = m_AllAttributes.FindAll(p => p.LocationInt == 0);
			string lPK_Name = lAtt1[0].Name;
			string lM_ASSOC_ROW_String = "";

			if (m_File.m_Session.ServerType == "UNIDATA")
			{
				lM_ASSOC_ROW_String = "ASSOC_ROW_MV";
			}
			else
			{
				lM_ASSOC_ROW_String = "ASSOC_ROW";
			}

			DataColumn dc1 = new DataColumn();
			dc1.ColumnName = lAtt1[0].Name;
			dc1.DataType = lAtt1[0].Type;
			dc1.ExtendedProperties.Add("U2_SingleORMultivalues", lAtt1[0].SingleORMulti);
			dc1.ExtendedProperties.Add("U2_Ordinal", lAtt1[0].LocationInt);
			dc1.ExtendedProperties.Add("U2_Association", lAtt1[0].Association);
			dc1.ExtendedProperties.Add("U2_ConversionString", lAtt1[0].ConversionString);
			dc1.ExtendedProperties.Add("U2_FieldDefn", lAtt1[0].FieldDefn);
			dc1.ExtendedProperties.Add("U2_FieldType", lAtt1[0].FieldType);
			dc1.ExtendedProperties.Add("U2_Format", lAtt1[0].Format);

			DataColumn dc2 = new DataColumn();
			dc2.ColumnName = lM_ASSOC_ROW_String;
			dc2.DataType = dt.Columns[0].DataType;

			dt.Columns.Add(dc1);
			dt.Columns.Add(dc2);

			//change position of PK Column to 0
			dc1.SetOrdinal(0);

			DataColumn[] pk_cols = new DataColumn[2];
			pk_cols[0] = dc1;
			pk_cols[1] = dc2;

			foreach (UniRecord rec in uSet)
			{
				string rec_id = rec.RecordID;

				int association_count = 1;
				int association_count_cols = 1;

				Dictionary<int, DataRow> l_RecordIndex = new Dictionary<int, DataRow>();
				int l_Association_Count = 0;
				int l_Association_DC_Cnt = 0;

				string[] lstrArray = rec.Record.ToArrayFMString();
				if (lstrArray != null && lstrArray.Length != 0)
				{
					foreach (string lRecordData in lstrArray)
					{
						association_count = 1;

						string l_DCName = dt.Columns[l_Association_DC_Cnt + 1].ColumnName;
						Type l_DCType = dt.Columns[l_Association_DC_Cnt + 1].DataType;

						DataColumn l_pDataColumn = dt.Columns[l_DCName];

						UniDynArray u1 = new UniDynArray(m_File.m_Session, lRecordData);
						string[] strArray2 = u1.ToArrayVMString();

						if (strArray2 == null || strArray2.Length == 0)
						{
							l_Association_DC_Cnt++;
							continue;
						}

						l_Association_Count = 0;
						foreach (string lRecordData1 in strArray2)
						{
							association_count_cols = 1;

							DataRow lTheDataRow = null;
							String l_RecordData = lRecordData1;

							// Rows are indexed by value position within the record, so the members
							// of one association share rows: PHONE 555 and 666 with EXT 1 give a
							// first row 555 and 1 and a second row 666 with no EXT.
							if (!l_RecordIndex.ContainsKey(l_Association_Count))
							{
								lTheDataRow = dt.NewRow();
								dt.Rows.Add(lTheDataRow);
								l_RecordIndex.Add(l_Association_Count, lTheDataRow);
							}
							else
							{
								lTheDataRow = l_RecordIndex[l_Association_Count];
							}

							l_RecordData = SetColumnData(l_pDataColumn, lTheDataRow, l_RecordData);

							lTheDataRow[lPK_Name] = rec_id;
							lTheDataRow[lM_ASSOC_ROW_String] = association_count;

							l_Association_Count++;
							association_count_cols++;
							association_count++;
						}
						l_Association_DC_Cnt++;
					}
				}
			}

			dt.PrimaryKey = pk_cols;

			dt.AcceptChanges();
		}
		/// <summary>
		/// Adds ASSOC_ROW_MV and ASSOC_ROW_MS columns alongside the record ID, all three typed like
		/// the record ID and together forming the key. Each subvalue gets its own row, holding its
		/// value number and its subvalue number within that value.
		/// </summary>
		static void CreateDataTableFromUniDataSetMultiSubValue(DataTable dt, UniDataSet uSet)
		{
			var lAtt1 = m_AllAttributes.FindAll(p => p.LocationInt == 0);
			string lPK_Name = lAtt1[0].Name;
			Type lPK_Type = lAtt1[0].Type;
			string lM_ASSOC_ROW_MV_String = "ASSOC_ROW_MV";
			string lM_ASSOC_ROW_MS_String = "ASSOC_ROW_MS";

			DataColumn dc1 = new DataColumn();
			dc1.ColumnName = lPK_Name;
			dc1.DataType = lPK_Type;

			DataColumn dc2 = new DataColumn();
			dc2.ColumnName = lM_ASSOC_ROW_MV_String;
			dc2.DataType = lPK_Type;

			DataColumn dc3 = new DataColumn();
			dc3.ColumnName = lM_ASSOC_ROW_MS_String;
			dc3.DataType = lPK_Type;

			dt.Columns.Add(dc1);
			dt.Columns.Add(dc2);
			dt.Columns.Add(dc3);

			//change position of PK Column to 0
			dc1.SetOrdinal(0);

			DataColumn[] pk_cols = new DataColumn[3];
			pk_cols[0] = dc1;
			pk_cols[1] = dc2;
			pk_cols[2] = dc3;

			foreach (UniRecord rec in uSet)
			{
				string rec_id = rec.RecordID;

				int association_count = 1;
				int association_count_cols = 1;

				Dictionary<int, DataRow> l_RecordIndex = new Dictionary<int, DataRow>();
				int l_Association_Count = 0;
				int l_Association_DC_Cnt = 0;

				string[] lstrArray = rec.Record.ToArrayFMString();
				if (lstrArray != null && lstrArray.Length != 0)
				{
					foreach (string lRecordData in lstrArray)
					{
						association_count = 1;

						string l_DCName = dt.Columns[l_Association_DC_Cnt + 1].ColumnName;
						Type l_DCType = dt.Columns[l_Association_DC_Cnt + 1].DataType;

						DataColumn l_pDataColumn = dt.Columns[l_DCName];

						UniDynArray u1 = new UniDynArray(m_File.m_Session, lRecordData);
						string[] strArray2 = u1.ToArrayVMString();

						if (strArray2 == null || strArray2.Length == 0)
						{
							l_Association_DC_Cnt++;
							continue;
						}

						l_Association_Count = 0;
						// l_Association_Count runs over all subvalues of the field, so rows are
						// indexed in flattened subvalue order. Values (a, b) and (c) give rows a
						// at 1/1, b at 1/2 and c at 2/1, and a second member's subvalues line up
						// with those rows in the same order.
						foreach (string lRecordData1 in strArray2)
						{
							UniDynArray u2 = new UniDynArray(m_File.m_Session, lRecordData1);
							string[] strArray22 = u2.ToArraySVMString();
							// A value with no subvalues adds no row and does not advance the value
							// number.
							if (strArray22 == null || strArray22.Length == 0)
							{
								continue;
							}

							association_count_cols = 1;
							foreach (string lRecordData3 in strArray22)
							{
								DataRow lTheDataRow = null;
								String l_RecordData = lRecordData3;

								if (!l_RecordIndex.ContainsKey(l_Association_Count))
								{
									lTheDataRow = dt.NewRow();
									dt.Rows.Add(lTheDataRow);
									l_RecordIndex.Add(l_Association_Count, lTheDataRow);
								}
								else
								{
									lTheDataRow = l_RecordIndex[l_Association_Count];
								}

								l_RecordData = SetColumnData(l_pDataColumn, lTheDataRow, l_RecordData);

								lTheDataRow[lPK_Name] = rec_id;
								lTheDataRow[lM_ASSOC_ROW_MV_String] = association_count;
								lTheDataRow[lM_ASSOC_ROW_MS_String] = association_count_cols;

								l_Association_Count++;
								association_count_cols++;
							}
							association_count++;
						}
						l_Association_DC_Cnt++;
					}
				}
			}
			dt.PrimaryKey = pk_cols;

			dt.AcceptChanges();
		}

		/// <summary>
		/// Builds named complex types, one per multivalue attribute and named file_attribute, with
		/// elements for record ID, the attribute and KEY_POS under the same rules as
		/// CreateElementFromAttribute. Naming them lets GenerateSchemaForClasses refer to them from
		/// its global elements.
		/// </summary>
		static List<XmlSchemaComplexType> GetComplexTypeFromMultivalue(string pFileName)
		{
			List<XmlSchemaComplexType> l_list = new List<XmlSchemaComplexType>();

			foreach (string lAttrName in m_MultivalueCollection)
			{
				IOrderedEnumerable<U2Attribute> Association_SortedAttributes = GetMVattrSortedAttributes(pFileName, lAttrName);

				string lFileName = pFileName + "_" + lAttrName;
				XmlSchemaComplexType rowElem_Type = new XmlSchemaComplexType();
				rowElem_Type.Name = lFileName;

				XmlSchemaSequence seq2 = new XmlSchemaSequence();
				string ns = "http://www.w3.org/2001/XMLSchema";
				bool singleValuedAttributeFound = false;

				foreach (U2Attribute lAttribute in Association_SortedAttributes)
				{
					if (!lAttribute.Name.Contains("@"))
					{
						if (!(lAttribute.LocationInt == 0 && singleValuedAttributeFound))
						{
							XmlSchemaElement rowElem = new XmlSchemaElement();
							rowElem.Name = lAttribute.Name;
							rowElem.SchemaTypeName = new XmlQualifiedName(lAttribute.XsdType, ns);

							if (lAttribute.LocationInt == 0 && !singleValuedAttributeFound)
							{
								rowElem.IsNillable = false;
								singleValuedAttributeFound = true;
							}
							else
								rowElem.IsNillable = true;

							seq2.Items.Add(rowElem);
						}
					}
				}

				rowElem_Type.Particle = seq2;
				l_list.Add(rowElem_Type);
			}

			return l_list;
		}

		/// <summary>
		/// Same as the multivalue builder, but using the members of each association.
		/// </summary>
		static List<XmlSchemaComplexType> GetComplexTypeFromAssociation(string pFileName)
		{
			List<XmlSchemaComplexType> l_list = new List<XmlSchemaComplexType>();

			foreach (String lAssociation in m_AssociationCollection)
			{
				IOrderedEnumerable<U2Attribute>  Association_SortedAttributes = GetAssociationSortedAttributes(pFileName, lAssociation);

				string lFileName = pFileName + "_" + lAssociation;
				XmlSchemaComplexType rowElem_Type = new XmlSchemaComplexType();
				rowElem_Type.Name = lFileName;

				XmlSchemaSequence seq2 = new XmlSchemaSequence();
				string ns = "http://www.w3.org/2001/XMLSchema";
				bool singleValuedAttributeFound = false;

				foreach (U2Attribute lAttribute in Association_SortedAttributes)
				{
					if (!lAttribute.Name.Contains("@"))
					{
						if (!(lAttribute.LocationInt == 0 && singleValuedAttributeFound))
						{
							XmlSchemaElement rowElem = new XmlSchemaElement();
							rowElem.Name = lAttribute.Name;
							rowElem.SchemaTypeName = new XmlQualifiedName(lAttribute.XsdType, ns);

							if (lAttribute.LocationInt == 0 && !singleValuedAttributeFound)
							{
								rowElem.IsNillable = false;
								singleValuedAttributeFound = true;
							}
							else
								rowElem.IsNillable = true;

							seq2.Items.Add(rowElem);
						}
					}
				}

				rowElem_Type.Particle = seq2;
				l_list.Add(rowElem_Type);
			}

			return l_list;
		}

		/// <summary>
		/// Named complex type for the single-valued attributes, named after the file; its sequence
		/// is later extended with references to the child types.
		/// </summary>
		static XmlSchemaComplexType GetComplexTypeFromSingleValue(string pFileName)
		{
			XmlSchemaComplexType rowElem_Type = new XmlSchemaComplexType();
			IOrderedEnumerable<U2Attribute> SingleValuedSortedAttributes = GetSingleValuedSortedAttributes();
			rowElem_Type.Name = pFileName;

			XmlSchemaSequence seq2 = new XmlSchemaSequence();
			string ns = "http://www.w3.org/2001/XMLSchema";
			bool singleValuedAttributeFound = false;

			foreach (U2Attribute lAttribute in SingleValuedSortedAttributes)
			{
				if (!lAttribute.Name.Contains("@"))
				{
					if (!(lAttribute.LocationInt == 0 && singleValuedAttributeFound))
					{
						XmlSchemaElement rowElem = new XmlSchemaElement();
						rowElem.Name = lAttribute.Name;
						rowElem.SchemaTypeName = new XmlQualifiedName(lAttribute.XsdType, ns);

						if (lAttribute.LocationInt == 0 && !singleValuedAttributeFound)
						{
							rowElem.IsNillable = false;
							singleValuedAttributeFound = true;
						}
						else
							rowElem.IsNillable = true;

						seq2.Items.Add(rowElem);
					}
				}
			}
			rowElem_Type.Particle = seq2;
			return rowElem_Type;
		}

		/// <summary>
		/// Forget the items added, deleted and updated since the last write
		/// </summary>
		static void ClearChanges()
		{
			// Runs after the change lists have been written. Init does not clear them, so edits
			// recorded between reading and updating survive the metadata reload.
			m_InsertedCollection.Clear();
			m_DeletedCollection.Clear();
			m_UpdatedDictionary.Clear();
			m_UpdatedType.Clear();
		}

		static void Init()
		{
			// Clears the derived state and rebuilds it in dependency order: metadata first, then
			// the field-name subset, then associations and multivalue attributes, which read that
			// subset, and finally the child table registrations. The change-tracking lists,
			// m_RecordIDs and m_FieldNames keep the values their callers set.
			m_TableName_Type.Clear();
			m_NameAssocHash.Clear();
			m_NameTableHash.Clear();
			m_AssociationCollection.Clear();
			m_MultivalueCollection.Clear();
			m_AllFiles.Clear();
			m_AnnotationList.Clear();

			// Clearing m_AllAttributes also clears m_Attributes when both refer to one list; the
			// calls below replace both.
			if(m_AllAttributes != null)
				m_AllAttributes.Clear();

			if (m_Attributes != null)
				m_Attributes.Clear();

			if (m_RecordIDs != null)
				m_RecordIDs.Initialize();

			if (m_FieldNames != null)
				m_FieldNames.Initialize();

			if (m_FieldPositions != null)
				m_FieldPositions.Initialize();

			PopulateAllAttributes();
			ExtractAttributesFromFieldNames();
			DetermineAssociations();
			DetermineMultiValues();

			//Assoc Tables
			foreach (string lattrName in m_AssociationCollection)
			{
				string lKey = m_File.FileName + "_" + lattrName;
				// Keys have the form file_name, so an association and a multivalue attribute with
				// the same name would collide and Add would throw.
				m_TableName_Type.Add(lKey, m_TableType.A);
				m_NameAssocHash.Add(lKey, lattrName);
			}

			//MV Tables

			foreach (string lattrName in m_MultivalueCollection)
			{
				string lKey = m_File.FileName + "_" + lattrName;
				m_TableName_Type.Add(lKey, m_TableType.M);
			}
		}

		static DataTable GetDataTableFromSingleAttribute(string[] pRecIDs, string[] pFieldNames)
		{
			// Builds the main table from the single-valued attributes in m_Attributes, leaving out
			// field type PH, with one column each in location order and one row per record keyed
			// by record ID. Returns null when no such attribute is left, after the table has
			// already been registered.
			var result_sorted = m_Attributes.FindAll(p => p.SingleORMulti == "S" && p.FieldType != "PH").OrderBy(element => element.LocationInt);

			//Default DataTable with FileName
			DataTable dt = new DataTable(m_File.FileName);
			m_NameTableHash.Add(m_File.FileName, dt);
	
			dt.ExtendedProperties["U2_ASSOCNAME"] = string.Empty;
			dt.ExtendedProperties["U2_ASSOCNAME2"] = string.Empty;
			dt.ExtendedProperties["U2_PARENTTABLENAME"] = m_File.FileName;
			dt.ExtendedProperties["U2_BASETABLENAME"] = m_File.FileName;

			if (result_sorted.Count() == 0)
				return null;

			foreach (U2Attribute lAttribute in result_sorted)
			{
				DataColumn dc = new DataColumn();
				dc.ColumnName = lAttribute.Name;
				dc.DataType = lAttribute.Type;

				dc.ExtendedProperties.Add("U2_SingleORMultivalues", lAttribute.SingleORMulti);
				dc.ExtendedProperties.Add("U2_Ordinal", lAttribute.LocationInt);
				dc.ExtendedProperties.Add("U2_Association", lAttribute.Association);
				dc.ExtendedProperties.Add("U2_ConversionString", lAttribute.ConversionString);
				dc.ExtendedProperties.Add("U2_FieldDefn", lAttribute.FieldDefn);
				dc.ExtendedProperties.Add("U2_FieldType", lAttribute.FieldType);
				dc.ExtendedProperties.Add("U2_Format", lAttribute.Format);
				dc.ExtendedProperties.Add("U2_BaseTableName", lAttribute.FileName);

				dt.Columns.Add(dc);
			}

			//Read Records  
			UniDataSet l_UnidataSet = null;
			List<string> lAttributes = new List<string>();
			foreach (DataColumn lDataColumn in dt.Columns)
			{
				lAttributes.Add(lDataColumn.ColumnName);
			}

			if (pRecIDs == null)
				l_UnidataSet = GetUniDataSet(GetAllRecordIDs().ToArray(), lAttributes.ToArray());
			else
				l_UnidataSet = GetUniDataSet(pRecIDs, lAttributes.ToArray());

			//Get PK Details
			int ord_loc_att = (int)dt.Columns[0].ExtendedProperties["U2_Ordinal"];
			string PK_Name = string.Empty;
			DataColumn dc1;
			if (ord_loc_att != 0)
			{
				List<U2Attribute> lAtt1 = m_AllAttributes.FindAll(p => p.LocationInt == 0);
				PK_Name = lAtt1[0].Name ;
				dc1 = new DataColumn();
				dc1.ColumnName = lAtt1[0].Name;
				dc1.DataType = lAtt1[0].Type;
				dc1.ExtendedProperties.Add("U2_SingleORMultivalues", lAtt1[0].SingleORMulti);
				dc1.ExtendedProperties.Add("U2_Ordinal", lAtt1[0].LocationInt);
				dc1.ExtendedProperties.Add("U2_Association", lAtt1[0].Association);
				dc1.ExtendedProperties.Add("U2_ConversionString", lAtt1[0].ConversionString);
				dc1.ExtendedProperties.Add("U2_FieldDefn", lAtt1[0].FieldDefn);
				dc1.ExtendedProperties.Add("U2_FieldType", lAtt1[0].FieldType);
				dc1.ExtendedProperties.Add("U2_Format", lAtt1[0].Format);
				dt.Columns.Add(dc1);
			}
			else
			{
				PK_Name = dt.Columns[0].ColumnName;
				dc1 = dt.Columns[0];
				dc1.SetOrdinal(0);
			}
			 

			DataColumn[] pk_cols = new DataColumn[1];
			pk_cols[0] = dc1;

			//Write records
			foreach (UniRecord rec in l_UnidataSet)
			{
				string rec_id = rec.RecordID;

				int association_count = 0;
				int association_count_cols = 0;
				Dictionary<int, DataRow> l_RecordIndex = new Dictionary<int, DataRow>();

				string[] lstrArray = rec.Record.ToArrayFMString();
				if (lstrArray != null && lstrArray.Length != 0)
				{
					foreach (string lRecordData in lstrArray)
					{
						// Field n goes into column n, and association_count is reset for each
						// field, so every field of the record fills the same row.
						string l_DCName = dt.Columns[association_count_cols].ColumnName;
						Type l_DCType = dt.Columns[association_count_cols].DataType;

						DataColumn l_pDataColumn = dt.Columns[l_DCName];

						association_count = 0;
						DataRow lTheDataRow = null;
						String l_RecordData = lRecordData;

						if (!l_RecordIndex.ContainsKey(association_count))
						{
							lTheDataRow = dt.NewRow();
							dt.Rows.Add(lTheDataRow);
							l_RecordIndex.Add(association_count, lTheDataRow);
						}
						else
						{
							lTheDataRow = l_RecordIndex[association_count];
						}
 
						l_RecordData = SetColumnData(l_pDataColumn, lTheDataRow, l_RecordData);

						lTheDataRow[PK_Name] = rec_id;

						association_count++;
						association_count_cols++;
					}
				}
			}

			// The key is set after filling, so the assignment fails if two rows share a record ID.
			dt.PrimaryKey = pk_cols;

			dt.AcceptChanges();

			return dt;
		}

		static List<string> GetAllRecordIDs()
		{
			// Selects the whole file into a select list and collects IDs until LastRecordRead is
			// set. LastRecordRead is checked before the first Next, so an empty file gives an
			// empty list; null or empty IDs are skipped.
			UniSelectList lUniSelectList2 = m_File.m_Session.CreateUniSelectList(2);
			lUniSelectList2.Select(m_File);

			bool lLastRecRead = lUniSelectList2.LastRecordRead;
			List<string> lreturnlist = new List<string>();

			while (!lLastRecRead)
			{
				string l_recID = lUniSelectList2.Next();
				if (!string.IsNullOrEmpty(l_recID))
				{
					lreturnlist.Add(l_recID);
				}

				lLastRecRead = lUniSelectList2.LastRecordRead;
			}

			return lreturnlist;
		}	

		static string SetColumnData(DataColumn dc, DataRow dr5, string l)
		{
			#region Old_Column_Logic
			// Stores a field string in a row column, converted to the column's type. An empty
			// string in a numeric, date or time column becomes DBNull; for conversions containing
			// $, dollar signs and commas are removed; a failed parse gives DBNull. Dates are
			// stored as their short date string in the current culture, so the time of day is
			// dropped. The possibly stripped string is returned.
			Type lconvertType = dc.DataType;
			if (lconvertType == typeof(Int16) || lconvertType == typeof(Int32) || lconvertType == typeof(decimal) || lconvertType == typeof(float) || lconvertType == typeof(DateTime) || lconvertType == typeof(TimeSpan) )
			{
				if(string.IsNullOrEmpty(l))
				{
					dr5[dc.ColumnName] = DBNull.Value;
					return (l);
				}
			}

			string l_ConversionType = (string)dc.ExtendedProperties["U2_ConversionString"];
			if (l_ConversionType != null)
			{
				if (l_ConversionType.Contains("$"))
				{
					l = l.Replace("$", "");
					l = l.Replace(",", "");
				}
			}

			if (lconvertType == typeof(Int32) || lconvertType == typeof(Int64) )
			{
				Int32 output;
				if (Int32.TryParse(l, out output))
				{
					dr5[dc.ColumnName] = output;
				}
				else
				{
					dr5[dc.ColumnName] = DBNull.Value;
				}
			}
			else if (lconvertType == typeof(Int16))
			{
				Int16 output;
				if (Int16.TryParse(l, out output))
				{
					dr5[dc.ColumnName] = output;
				}
				else
				{
					dr5[dc.ColumnName] = DBNull.Value;
				}
			}
			else if (lconvertType == typeof(DateTime))
			{
				DateTime output;
				if (DateTime.TryParse(l, out output))
				{
					dr5[dc.ColumnName] = output.ToShortDateString();
				}
				else
				{
					dr5[dc.ColumnName] = DBNull.Value;
				}
			}
			else if (lconvertType == typeof(TimeSpan))
			{
				TimeSpan output;
				if (TimeSpan.TryParse(l, out output))
				{
					dr5[dc.ColumnName] = output;
				}
				else
				{
					dr5[dc.ColumnName] = DBNull.Value;
				}
			}
			else if (lconvertType == typeof(decimal))
			{
				decimal output;
				if (decimal.TryParse(l, out output))
				{
					dr5[dc.ColumnName] = output;
				}
				else
				{
					dr5[dc.ColumnName] = DBNull.Value;
				}
			}
			else if (lconvertType == typeof(float))
			{
				float output;
				if (float.TryParse(l, out output))
				{
					dr5[dc.ColumnName] = output;
				}
				else
				{
					dr5[dc.ColumnName] = DBNull.Value;
				}
			}
			else if (lconvertType == typeof(Double))
			{
				Double output;
				if (Double.TryParse(l, out output))
				{
					dr5[dc.ColumnName] = output;
				}
				else
				{
					dr5[dc.ColumnName] = DBNull.Value;
				}
			}
			else if (lconvertType == typeof(byte))
			{
				byte output;
				if (byte.TryParse(l, out output))
				{
					dr5[dc.ColumnName] = output;
				}
				else
				{
					dr5[dc.ColumnName] = DBNull.Value;
				}
			}
			else if (lconvertType == typeof(byte[]))
			{
				dr5[dc.ColumnName] = l;
			}
			else
				dr5[dc.ColumnName] = l;

			#endregion
			return (l);
		}
		static void DetermineAssociations()
		{
			// Collects distinct non-empty association names in the order they are first met in
			// m_Attributes.
			foreach (U2Attribute lAttribute in m_Attributes)
			{
				string lAssociationName = lAttribute.Association;
				if (string.IsNullOrEmpty(lAssociationName))
					continue;

				if (!m_AssociationCollection.Contains(lAssociationName))
					m_AssociationCollection.Add(lAssociationName);
			}
		}

		static void DetermineMultiValues()
		{
			// Takes attributes marked M whose association is exactly the empty string. A null
			// association is not matched, and a name listed twice in the field names is added
			// twice.
			foreach (U2Attribute lAttribute in m_Attributes)
			{
				string lAssociationName = lAttribute.Association;

				string SingleORMulti = lAttribute.SingleORMulti;
				if (lAssociationName == string.Empty && SingleORMulti == "M")
				{
					m_MultivalueCollection.Add(lAttribute.Name);
				}
			}
			
		}
		static void ExtractAttributesFromFieldNames()
		{
			// With no field names, the subset is the full list itself. Otherwise attributes follow
			// the field-name order, unknown names are dropped and repeated names are repeated.
			if (m_FieldNames == null)
			{
				m_Attributes = m_AllAttributes;
				return;
			}

			m_Attributes = new List<U2Attribute>();
			foreach (string field_name in m_FieldNames)
			{
				U2Attribute lAttribute = m_AllAttributes.Find(a => a.Name == field_name);
				if (lAttribute != null)
				{
					m_Attributes.Add(lAttribute);
				}
			}
		}

		static void PopulateAllAttributes()
		{
			// Builds an account description from the session's host, user, password, server type,
			// RPC service type and account, and loads the attribute metadata of m_File through it;
			// the metadata object is disposed after the call.
			using (var lU2MetaData = new U2MetaData())
			{
				var lU2Acc = new U2Account();
				string lHostName = m_File.m_Session.HostName;
				string lUserName = m_File.m_Session.UserName;
				string lPassword = m_File.m_Session.Password;
				string ServerType = m_File.m_Session.ServerType;
				string RpcServiceType = m_File.m_Session.RpcServiceType;

				lU2Acc.ServerName = lHostName;
				lU2Acc.UserName = lUserName;
				lU2Acc.Password = lPassword;
				lU2Acc.ServerType = ServerType;
				lU2Acc.RpcServiceType = RpcServiceType;

				lU2Acc.AccountName = m_File.m_Session.Account;
				U2Schema lU2Schema = new U2Schema(lU2Acc);
				U2File lU2File = new U2File(lU2Acc, lU2Schema);
				lU2File.Name = m_File.FileName;

				m_AllAttributes = lU2MetaData.GetAttributes(m_File.m_Session, lU2File);
				m_AllSortedAttributes = m_AllAttributes.OrderBy(p => p.LocationInt);
			}
		}

		static UniDataSet GetUniDataSet(string[] pRecIDList, string[] pPropertyName)
		{
			// Reads the given records restricted to the named attributes; callers map returned
			// field n to the n-th name they passed.
			return m_File.ReadRecords(pRecIDList, pPropertyName, 0);
		}
	}
}
