/*
 * Presents one SharePoint list, or one content type of a list, as a forward-only record set that
 * reads and writes items through the Lists, UserGroup and plugin web services. The constructor
 * turns the list schema into m_ListFieldCollection and adds synthetic fields for a file-name
 * pattern, subfolder levels, role permissions and the folder path. Callers then set field values
 * and call Insert, Update, Delete or Query, all of which go through WSSListOperation. Query keeps
 * the result in m_NodeListItems, or in m_QueryResult for V3 discussion boards, and OpenRecordSet
 * followed by repeated FetchNextItem walks it, loading each row into the field collection and
 * setting m_CurrentItemID. Attachment, rich-text, permission and read-only-field methods act on
 * that current item ID, so a fetch or insert must have run before them.
 */
namespace WSSConnector
{
	using System;
	using System.Xml;
	using System.Collections;
	using System.Net;
	using Microsoft.Win32;
	using System.Data;
	using System.Web;
	using System.IO;
	using System.Text;
	using WSSConnector.kauai;
	using WSSConnector.kauaiDocUpload;
	using WSSConnector.ecKWSSPlugin;
	using WSSConnector.kauaiUserGroup;
	using WSSConnector.V3Lists;
	

	/// <summary>
	/// Cursor state is m_CurrentIndex against m_Max, and the item being worked on is
	/// m_CurrentItemID. Both change as rows are fetched or items are inserted, so one instance
	/// works on one item at a time.
	/// </summary>
	public class SPRecordSet:SPMisc, IEnumerator
	{
	
	//
	// Constant definitions
	//
		const string OP_CODE              = "<<opcode>>"; 
		/// <summary>
		/// These strings serve both as the switch labels in WSSListOperation and as the Cmd
		/// attribute written into the CAML Batch Method element, so "New", "Update" and "Delete"
		/// must match what UpdateListItems accepts.
		/// </summary>
		const string INSERT                 = "New"; 
		const string UPDATE               = "Update"; 
		const string DELETE               = "Delete"; 
		const string QUERY                = "Query"; 
		/// <summary>
		/// Service paths are appended to m_Site to form the endpoint URL of each web-service
		/// client.
		/// </summary>
		const string LIST_SERVICE         = "/_vti_bin/Lists.asmx";
		const string USER_SERVICE         = "/_vti_bin/UserGroup.asmx";
		const string ECK_V2DOC_SERVICE     = "/_vti_bin/WSSDocUpload.asmx";
		const string ECK_V3DOC_SERVICE     = "/_vti_bin/ecKWSSPlugin.asmx";
		const string DWS_SERVICE          = "/_vti_bin/Dws.asmx";
		const string ECK_CUST_COMPUTED     = "File Name";
		/// <summary>
		/// Prefix of the synthetic folder-level fields. The level number is appended, giving
		/// "Subfolder Level 1", "Subfolder Level 2" and so on, and the number is parsed back from
		/// the text after the last space.
		/// </summary>
		const string ECK_LIST_SUB_FOLDER   = "Subfolder Level ";
		/// <summary>
		/// Marks a folder level in m_arrCategory that has no mapped value. It is distinct from an
		/// empty string, which means the level is mapped but blank.
		/// </summary>
		const string ECK_NOT_MAPPED        = "<UNMAPPED>";

		const string PARENT_UNID          = "ParentUNID";
		const string ORDERING             = "Ordering";
		const string THREAD_ID            = "ThreadID";
		const string UNID                 = "UNID";
		const string COMPUTED_KEY         = "Computed_Key";
		const string FIELD_CONTENT_TYPE   = "Content Type";
		const string FIELD_CONTRIBUTORS   = "Contributors";
		const string FIELD_READERS        = "Readers";
		/// <summary>
		/// The end tags contain a single backslash, because the C# literal escapes it. The text
		/// looks for "[\ecKDocLink]" and "[\ecKAttachLink]".
		/// </summary>
		const string TAG_START_ECKDOC_LINK = "[ecKDocLink]";
		const string TAG_END_ECKDOC_LINK   = "[\\ecKDocLink]";
		const string TAG_START_ECKATTACH_LINK = "[ecKAttachLink]";
		const string TAG_END_ECKATTACH_LINK   = "[\\ecKAttachLink]";
		const string FIELD_FOLDERPATH     = "FOLDERPATH";
		const string FIELD_POST_ID        = "Post Id";

		/// <summary>
		/// Splits doc-link tag content into UNID and caption. For example, "K1::Spec" links item K1
		/// with the caption "Spec".
		/// </summary>
		const string ECK_DOC_LINK_VALUE_SEPARATOR = "::";
		/// <summary>
		/// Content type ID prefix of folders. IsRelated uses StartsWith, so every content type
		/// derived from it also counts as a folder.
		/// </summary>
		const string FOLDER_CTYPEID               = "0x0120";	

		/// <summary>
		/// Chosen from bits of the option word in SetAdvAttachOption. They decide whether
		/// GetAttachmentLink and GetDocLinkUrl emit site-absolute, site-relative or bare-file-name
		/// links.
		/// </summary>
		const long LINK_TYPE_ABSOLUTE    = 1;
		const long LINK_TYPE_RELATIVE    = 2;
		const long LINK_TYPE_FILENAME    = 3;

		/// <summary>
		/// Upload-type codes from SetAdvAttachOption. Upload only tests for MHT, and skips tag
		/// rewriting for it.
		/// </summary>
		const long UPLOAD_TYPE_NONE      = 0;
		const long UPLOAD_TYPE_MSRTF     = 1;
		const long UPLOAD_TYPE_HTML      = 2;
		const long UPLOAD_TYPE_XHTML     = 3;
		const long UPLOAD_TYPE_MHT       = 4;

		/// <summary>
		/// Same path as ECK_V3DOC_SERVICE. Every eckWSSPlugin client created in this class points
		/// here.
		/// </summary>
		const string ECK_V3DISCUSS_SRVICE   ="/_vti_bin/ecKWSSPlugin.asmx";

		#region -- Class Variables --------------------------------
		/// <summary>
		/// First non-whitespace child of the last batch query result. Its ChildNodes, whitespace
		/// nodes included, are the rows FetchNextItem indexes by m_CurrentIndex.
		/// </summary>
		private XmlNode				m_NodeListItems;
		/// <summary>
		/// CAML query text from SetXMLQuery. It is used by the QUERY branch of WSSListOperation and
		/// by processCAMLQuerrys.
		/// </summary>
		private string				m_XMLQuery;
		private string				m_XMLViewFields;
		/// <summary>
		/// List GUID taken from wssObject.guid. It is passed to every Lists service call made
		/// against this list.
		/// </summary>
		private string				m_CurrentListID;
		/// <summary>
		/// ID of the current item. FetchNextItem, DigestReturnXML, inserts and
		/// UpdateFolderListItems results set it; ClearCurrentItemID nulls it; SetCurrentItemID
		/// ignores empty values.
		/// </summary>
		private string				m_CurrentItemID;

		private V3Lists.Lists		m_ListService;
		private string				m_Site;
		private	SPSiteVersion		m_SiteVersion;
		private string				m_ErrorMessage;
		private NetworkCredential	m_UserCredential;
		private int					m_AttachmentCount;
		/// <summary>
		/// Attachment URLs cached by HasAttachments. Download, DownloadFromIndex and
		/// GetAttachmentName read only this cache.
		/// </summary>
		private string[]			m_Attachments;
		/// <summary>
		/// Starts at -1 so the first FetchNextItem increments it to row 0. m_Max is the row count
		/// (child-node count in XML mode), and HasMoreItems compares the two.
		/// </summary>
		private int					m_CurrentIndex;
		private int					m_Max;
		private ListFieldCollection	m_ListFieldCollection;
		private WSSObject			m_wssObject;
		/// <summary>
		/// Selects the discussion hierarchy level. It decides which plugin call V3 discussion
		/// inserts, updates, deletes and queries use, and which rows GetHierarchyDepth accepts.
		/// </summary>
		private HierarchyLevel		m_responseLevel;
		private WSSQueryType		m_queryType;
		/// <summary>
		/// True when the constructor could Discover the document-upload service. It routes inserts
		/// through ListItemInsert or UpdateFolderListItems and enables item-level permission
		/// writes.
		/// </summary>
		private bool				m_bUseOM;
		/// <summary>
		/// Index 0 is a placeholder so that folder level N sits at index N. Slots
		/// 1..m_MaxCategoryLevels hold a level value or ECK_NOT_MAPPED.
		/// </summary>
		private ArrayList			m_arrCategory;
		/// <summary>
		/// Folder path relative to the list root that is used for the current insert, folder
		/// queries and doc-library links. It is built in WSSListOperation and extended by
		/// CreateCategoryFolders and CreateFolder.
		/// </summary>
		private string				m_FolderPath;
		/// <summary>
		/// Raw option word. m_nLinkType and m_nUploadType are derived from it in
		/// SetAdvAttachOption.
		/// </summary>
		private	UInt16				m_uAdvAttachOption;
		/// <summary>
		/// Incremented by each ProcessHierarchy call and added to the new item's ordering prefix,
		/// so that successive inserts get different orderings.
		/// </summary>
		private	int					m_InsertCount;
		private const char SLASH  = '/';
		private const char BACKSLASH   = '\\';
		private const char REPLACEMENT_CHAR = '_';
		/// <summary>
		/// FOLDERPATH value from the latest insert or update that had one set, before any trimming.
		/// </summary>
		private string				m_strFolderPath = "";
		private const string EMPTY_FOLDER_DEFAULT_CAPTION = "(Not Categorized)";

		/// <summary>
		/// Number of "Subfolder Level N" fields created. It comes from the FolderLevelColumnCount
		/// registry value and falls back to 2.
		/// </summary>
		private int                 m_MaxCategoryLevels;
		private RegistryKey   hkeyWSSOptions; 
		private RegistryKey VirtualAttachmentSuffixRegKey;
		private RegistryKey IgnoreFileNameTransformationRegKey;

		//suffix for the "virtual" attachments
		private string m_strSuffix;
		/// <summary>
		/// Value of the File Name field, captured at the end of WSSListOperation just before field
		/// values are cleared. Upload and UpdateRTF read it afterwards.
		/// </summary>
		private string m_strComputedFileName;
		/// <summary>
		/// False only when the registry value IgnoreFileNameTransformation is 1. In that case
		/// Upload keeps the source path for ordinary attachments.
		/// </summary>
		private bool m_bApplyTransformation;
		private long m_nLinkType;
		private long m_nUploadType;
		/// <summary>
		/// Path part of the site URL, for example "/sites/hr". It is empty for a root site, whose
		/// path "/" has length 1.
		/// </summary>
		private string m_strSiteName;
		private eckWSSPlugin m_ecKWSSPluginSrvc;
		/// <summary>
		/// DataSet returned by the last V3 discussion query. Initialize and FetchNextItem read rows
		/// from its first table.
		/// </summary>
		private DataSet m_QueryResult;

		private RegistryKey ItemSecurityMethodRegKey;
		/// <summary>
		/// Item security method passed to SetListItemPermissions. It is clamped to the
		/// eckSecMethodType range m_NoUnique..m_UseGiven.
		/// </summary>
		private int m_nItemSecurityMethod;
        

		private string m_strContributors;
		private string m_strReaders;
		/// <summary>
		/// Parallel arrays with one slot per PERM__ field. GetFieldListString fills them with role
		/// definition names and user lists, and they are sent together to SetListItemPermissions.
		/// </summary>
		private string[] m_strArrUserlist;
		private string[] m_strArrRoleDef;
		private bool m_bRecursiveFetch;
		/// <summary>
		/// Count of PERM__ role fields added in the constructor. It sizes m_strArrRoleDef and
		/// m_strArrUserlist.
		/// </summary>
		private int m_nLogicalFieldCount;
		/// <summary>
		/// Set in GetFieldListString when a mapped PERM__ field carries a value. Permissions are
		/// written after insert or update only while it is true.
		/// </summary>
		private bool m_bItemLevelPermission ;

		/// <summary>
		/// Document-library base URL, always ending in "/" when set. m_bDoclibURL tells UpdateRTF
		/// to point attachment links into that library.
		/// </summary>
		private string m_strDoclibURL;
		private bool m_bDoclibURL;

		#endregion
		//
		#region  -- Class Methods ---------------------------------------

		public void SetErrorMessage( string errorMessage)
		{
			// Every stored error is prefixed with the connector tag so that console output can be
			// traced to this class.
			m_ErrorMessage = "[Connector, SPRecordSet]" + errorMessage;

		}

		/// <summary>
		/// Two replacements turn this into a Method element: OP_CODE becomes the command, and
		/// &lt;&lt;fieldlist&gt;&gt; becomes the concatenated Field elements.
		/// </summary>
		private string XML_OP_TEMPLATE   = "<Method ID='1' Cmd='<<opcode>>'><<fieldlist>></Method>";
		/// <summary>
		/// &lt;&lt;Attr&gt;&gt; becomes either HTMLEncode = "TRUE" for text values or nothing, and
		/// &lt;&lt;fieldtype&gt;&gt; becomes the field's data type.
		/// </summary>
		private string XML_ATTR_TYPE_TEMPLATE = "<Field <<Attr>> Name='<<fieldname>>' Type='<<fieldtype>>'><<value>></Field>";
		private string XML_ATTR_TEMPLATE = "<Field <<Attr>> Name='<<fieldname>>'><<value>></Field>";

		/// <summary>
		/// QueryOptions Folder element that scopes GetListItems to a folder path.
		/// </summary>
		private string FOLDER_TEMPLATE    = "<Folder><<subFoldername>></Folder>";

		//
		// constructor
		//
		public SPRecordSet( string aSite, WSSObject wssObject, V3Lists.Lists listService, NetworkCredential userCred, SPSiteVersion ver ) : base()
		{						
			// Defaults are set first, because a null wssObject returns early and leaves the field
			// collection and credentials unset.
			m_Max                = 0;
			m_CurrentIndex		 = -1;

			m_Site               = aSite;
			m_ListService        = listService;

			m_NodeListItems      = null;
			
			m_AttachmentCount    = 0;

			// set default
			m_responseLevel		=  HierarchyLevel.wssDontCare;

			// set default
			m_uAdvAttachOption	= 0;
			m_queryType			= WSSQueryType.BatchQuery ;

			m_InsertCount		= 0;

			m_strComputedFileName = "";

			m_SiteVersion = ver;
			m_nLinkType = LINK_TYPE_ABSOLUTE;
			m_nUploadType = UPLOAD_TYPE_NONE;

			m_strContributors = "";
			m_strReaders      = "";

			m_strFolderPath = "";
						
			m_ecKWSSPluginSrvc = null;

			// Without a list object there is no schema to load, so construction stops here with
			// only the defaults.
			if (wssObject == null){
				return;
			}

			m_wssObject          = wssObject;
			m_UserCredential     = userCred;
			m_CurrentListID       = wssObject.guid;

			m_strSiteName = "";
			m_strDoclibURL = "";
			try{
				// For a site whose path is /sites/hr this yields "/sites/hr". An unparsable URL
				// falls back to an empty site name instead of failing the constructor.
				Uri uriSite = new Uri(m_Site);
				m_strSiteName = uriSite.AbsolutePath;
				if (m_strSiteName.Length == 1){
					m_strSiteName = "";
				}

			}catch (Exception){
				m_strSiteName = "";
			}

			//
			// construct list fields.
			//

			m_ErrorMessage = "";
			m_ListFieldCollection = new ListFieldCollection();

			try{
				SPListField  fieldGrp;
				string colName       ;
				string displayName       ;
				string dataType ;
				bool readOnly          ;
				bool primaryKey        ;
				bool bFromBaseType;
				bool bRichText  ;

				//reset to empty collection.
				m_ListFieldCollection.RemoveAll();

				XmlNode rsNode;
	
				// A content-type object takes its schema from GetListContentType. A plain list
				// uses GetList and derives the internal list name from the last RootFolder
				// segment, for example ".../Lists/Tasks" gives "Tasks".
				if (wssObject.isContentType){

					rsNode = m_ListService.GetListContentType(wssObject.listName, wssObject.contentTypeID );

				}else{

					rsNode = m_ListService.GetList(m_CurrentListID);

					// get list URL and retrieve internal list name
					string strRootFolder = rsNode.Attributes["RootFolder"].Value;
					int nPosition = strRootFolder.LastIndexOf( "/" );
					if( nPosition != -1 ) 
					{
						wssObject.internalName = strRootFolder.Substring( nPosition + 1 );
					}

				}
 
				XmlNode nodes  ;

				// V2 schema XML has the field list as its first child. For V3 the siblings are
				// scanned for the element named "Fields"; if none is found, nodes stays at the
				// first child.
				if ( m_SiteVersion == SPSiteVersion.V2 )
				{
					nodes = rsNode.FirstChild;											
				}
				else
				{
					nodes = rsNode.FirstChild;
					XmlNode fieldsNode = nodes;
					while ( fieldsNode != null )
					{
						if ( fieldsNode.Name == "Fields" )
						{
							// found
							nodes = fieldsNode;
							break;
						}
						fieldsNode = fieldsNode.NextSibling;
					}
												
				}
										
				string readOnlyValue;
				string hiddenValue;
				string resultTypeValue;

				// Boolean schema attributes count as true only when they are the exact text
				// "TRUE", and a missing attribute counts as false. A missing Name attribute throws
				// and ends schema loading through the outer catch.
				foreach(XmlNode node in nodes)
				{					

					colName	    = node.Attributes["Name"].Value;
						
					readOnlyValue	= ( (node.Attributes["ReadOnly"] != null)?(node.Attributes["ReadOnly"].Value):"FALSE" );
					if ( readOnlyValue.CompareTo("TRUE") == 0 )
					{	readOnly	= true ;		}
					else
					{	readOnly	= false;	}


					// Hidden="TRUE" also makes a field read-only. When Hidden is absent the
					// fallback is readOnly.ToString(), which yields "True" or "False" and so never
					// matches "TRUE".
					hiddenValue = ( (node.Attributes["Hidden"] != null)?(node.Attributes["Hidden"].Value):readOnly.ToString() );
					if ( hiddenValue.CompareTo("TRUE") == 0 )
					{	readOnly	= true ;		}

					dataType    = node.Attributes["Type"] != null?node.Attributes["Type"].Value:"Undefined Type";

					string primaryKeyValue	= ( (node.Attributes["PrimaryKey"] != null)?(node.Attributes["PrimaryKey"].Value):"FALSE" );
					if ( primaryKeyValue.CompareTo("TRUE") == 0 )
					{	primaryKey	= true ;		}
					else
					{	primaryKey	= false;	}

					displayName = node.Attributes["DisplayName"] != null?node.Attributes["DisplayName"].Value:"NONE" ;

					string fromBaseTypeValue	= ( (node.Attributes["FromBaseType"] != null)?(node.Attributes["FromBaseType"].Value):"Unknown" );
					if ( fromBaseTypeValue.CompareTo("TRUE") == 0 )
					{	bFromBaseType	= true;		}
					else
					{	bFromBaseType	= false;	}

					string richTextValue	= ( (node.Attributes["RichText"] != null)?(node.Attributes["RichText"].Value):"Unknown" );
					if ( richTextValue.CompareTo("TRUE") == 0 )
					{	bRichText	= true;		}
					else
					{	bRichText	= false;	}

					resultTypeValue = ( (node.Attributes["ResultType"] != null)?(node.Attributes["ResultType"].Value):"" );

					// These four system columns are forced writable, so mapped values for them
					// reach the batch and can later be reapplied by UpdateSystemAtributes.
					if (colName.Equals("Modified") || colName.Equals("Created") || colName.Equals("Author") ||colName.Equals("Editor")){
						readOnly = false;
					}


					// A ResultType replaces the declared type, except for Computed fields. For
					// example, Type Calculated with ResultType Number becomes a Number field
					// marked IsCalculated.
					if ( dataType != "Computed" && resultTypeValue.Length > 0 )
						dataType = resultTypeValue;

					//for folder		
					if (colName == "FileDirRef"){	//if "FileDirRef" MEMBER of SharePoint listItem		
						fieldGrp = new SPListField(colName, FIELD_FOLDERPATH, dataType, bFromBaseType, primaryKey, readOnly, bRichText);
						fieldGrp.Classification = FieldClassification.SystemAttributeType;
						m_ListFieldCollection.SetItem(fieldGrp );
						continue;
					}

					// skip 'Computed'
					if ( dataType != "Computed" ) {
						fieldGrp = new SPListField(colName, displayName, dataType, bFromBaseType, primaryKey, readOnly, bRichText);
						if ( dataType == "Note" )
							fieldGrp.Classification = FieldClassification.RichTextType;
						else if ( dataType == "Attachments" )
							fieldGrp.Classification = FieldClassification.AttachmentType;
						else
							fieldGrp.Classification = FieldClassification.BasicType;
						if ( resultTypeValue.Length > 0 )
						{
							fieldGrp.IsCalculated = true;
						}

						m_ListFieldCollection.SetItem(fieldGrp );
					}
				}

				//define the "virtual" attachment field name
				colName = ECK_CUST_COMPUTED;
				// Adds the File Name field, classified as an attachment field, so that a file-name
				// pattern can be mapped like an ordinary column.
				dataType    = "Text";
				primaryKey  = false;
				displayName = ECK_CUST_COMPUTED;
				bFromBaseType = true;
				readOnly = false;
				bRichText = false;

				//add the new field to the collection
				fieldGrp = new SPListField(colName, displayName, dataType, 
					bFromBaseType, primaryKey, readOnly, bRichText);
				fieldGrp.Classification = FieldClassification.AttachmentType;
				m_ListFieldCollection.SetItem(fieldGrp );


				// get max category levels form WSSOptions
				try{
					// A missing key throws NullReferenceException and a non-integer value throws
					// InvalidCastException. Both are caught and give two levels.
					hkeyWSSOptions   = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ZALMEZO Technology, Inc.\\ecKnowledge\\Server\\WSSOptions");
					m_MaxCategoryLevels = (int)hkeyWSSOptions.GetValue("FolderLevelColumnCount", 2);
				}catch{
					m_MaxCategoryLevels = 2;
				}

				// V3 task lists always get the folder-path field. It reuses the type and flags
				// left over from the File Name field: Text and writable.
				if ( (m_SiteVersion == SPSiteVersion.V3) && (m_wssObject.wssType == WSSBaseType.Tasks) ) 
				{
					// load internal folder-path
					fieldGrp = new SPListField("FileDirRef", FIELD_FOLDERPATH, dataType, bFromBaseType, primaryKey, readOnly, bRichText);
					fieldGrp.Classification = FieldClassification.SystemAttributeType;
					m_ListFieldCollection.SetItem(fieldGrp );						
				}

				//intialize arrCategory
				m_arrCategory = new ArrayList( m_MaxCategoryLevels + 1);
				m_arrCategory.Add("<UNUSED>");
				{
					// With two levels this adds "Subfolder Level 1" and "Subfolder Level 2", and
					// m_arrCategory becomes ["<UNUSED>", "<UNMAPPED>", "<UNMAPPED>"].
					for ( int nIndex = 1 ; nIndex <= m_MaxCategoryLevels ; nIndex ++ )
					{
						string flName;
						flName = ECK_LIST_SUB_FOLDER + nIndex.ToString();
						fieldGrp = new SPListField(flName, flName, "Text", true, false, false, false);
						fieldGrp.Classification = FieldClassification.SystemAttributeType;
						m_ListFieldCollection.SetItem(fieldGrp );
						//return back the not-mapped flag
						m_arrCategory.Add(ECK_NOT_MAPPED);
					}
				}

				//for building XSLT
				if( wssObject.isContentType )
				{

					// Content-type schemas do not provide these system columns, so they are added
					// as read-only fields for the XSLT mapping.
					fieldGrp = new SPListField("Modified", "Modified", "DateTime", true, false, true, false);
					fieldGrp.Classification = FieldClassification.SystemAttributeType;
					m_ListFieldCollection.SetItem(fieldGrp  );

					fieldGrp = new SPListField("Created", "Created", "DateTime", true, false, true, false);
					fieldGrp.Classification = FieldClassification.SystemAttributeType;
					m_ListFieldCollection.SetItem(fieldGrp  );
				
					fieldGrp = new SPListField("Author", "Created By", "User", true, false, true, false);
					fieldGrp.Classification = FieldClassification.SystemAttributeType;
					m_ListFieldCollection.SetItem(fieldGrp  );
				
					fieldGrp = new SPListField("Editor",   "Modified By", "User", true, false, true, false);
					fieldGrp.Classification = FieldClassification.SystemAttributeType;
					m_ListFieldCollection.SetItem(fieldGrp  );

					//here to get "ID" famliy name for folders
					rsNode = m_ListService.GetList(m_CurrentListID);

					// get list URL and retrieve internal list name
					string strRootFolder = rsNode.Attributes["RootFolder"].Value;
					int nPosition = strRootFolder.LastIndexOf( "/" );
					if( nPosition != -1 ) 
					{
						wssObject.internalName = strRootFolder.Substring( nPosition + 1 );
					}
						
					// The content-type schema has no ID field, so the full list schema is read
					// again and only its ID field is added; the loop stops at the first field
					// named ID.
					nodes = rsNode.FirstChild;

					foreach(XmlNode node in nodes)
					{					

						colName	    = node.Attributes["Name"].Value;
						
						readOnlyValue	= ( (node.Attributes["ReadOnly"] != null)?(node.Attributes["ReadOnly"].Value):"FALSE" );
						if ( readOnlyValue.CompareTo("TRUE") == 0 )
						{	readOnly	= true ;		}
						else
						{	readOnly	= false;	}

						dataType    = node.Attributes["Type"] != null?node.Attributes["Type"].Value:"Undefined Type";

						string primaryKeyValue	= ( (node.Attributes["PrimaryKey"] != null)?(node.Attributes["PrimaryKey"].Value):"FALSE" );
						if ( primaryKeyValue.CompareTo("TRUE") == 0 )
						{	primaryKey	= true ;		}
						else
						{	primaryKey	= false;	}

						displayName = node.Attributes["DisplayName"] != null?node.Attributes["DisplayName"].Value:"NONE" ;

						string fromBaseTypeValue	= ( (node.Attributes["FromBaseType"] != null)?(node.Attributes["FromBaseType"].Value):"Unknown" );
						if ( fromBaseTypeValue.CompareTo("TRUE") == 0 )
						{	bFromBaseType	= true;		}
						else
						{	bFromBaseType	= false;	}

						string richTextValue	= ( (node.Attributes["RichText"] != null)?(node.Attributes["RichText"].Value):"Unknown" );
						if ( richTextValue.CompareTo("TRUE") == 0 )
						{	bRichText	= true;		}
						else
						{	bRichText	= false;	}

						//added folder name field
						if (colName == "ID"){	//if "ID" MEMBER of SharePoint listItem
							//add new field to the collection
							fieldGrp = new SPListField(colName, displayName, dataType, bFromBaseType, primaryKey, readOnly, bRichText);
							fieldGrp.Classification = FieldClassification.BasicType;
							m_ListFieldCollection.SetItem(fieldGrp );
							break;
						}
					}
				}

				//for wss 3.0 permission info
				if(m_SiteVersion == SPSiteVersion.V3)
				{
					// For V3 sites each role definition becomes a writable text field
					// "PERM__<role>", classified as security. Its mapped value lists the users who
					// receive that role on the item.
					string url = m_Site + "/default.aspx" ;
						
					m_ecKWSSPluginSrvc = new  eckWSSPlugin() ;
					m_ecKWSSPluginSrvc.Credentials = this.m_UserCredential ;
					m_ecKWSSPluginSrvc.Url = m_Site + ECK_V3DISCUSS_SRVICE;						                 
					string[] arr_roledef = m_ecKWSSPluginSrvc.GetRoleDefinitions(url) ;
					for(int i =0 ; i < arr_roledef.Length ; i++)
					{
						if(arr_roledef[i] != null)
						{
							string roledef_name = "PERM__" + arr_roledef[i] ; 

							colName			= roledef_name ;
							readOnly		= false ; 
							dataType		= "Text" ; 
							primaryKey		= false ;
							displayName		= roledef_name ;
							bFromBaseType	= true;
							bRichText		= false;

							fieldGrp = new SPListField(colName, displayName, dataType, bFromBaseType , primaryKey, readOnly, bRichText);
							fieldGrp.Classification = FieldClassification.SecurityType;
							m_ListFieldCollection.SetItem(fieldGrp );
							// Counts role fields only; null entries from the service are skipped
							// and get no slot in the permission arrays.
							m_nLogicalFieldCount ++;
							
						}
					}

					// define field level
					m_strArrRoleDef = new string[m_nLogicalFieldCount];
					m_strArrUserlist = new string[m_nLogicalFieldCount];

				}

				// check whether the document upload service is available
				try{
					if ( m_SiteVersion == SPSiteVersion.V2 )
					{
						kauaiDocUpload.WSSDocService docUpload = new kauaiDocUpload.WSSDocService();
						docUpload.Credentials = m_UserCredential;
						docUpload.Url = m_Site + ECK_V2DOC_SERVICE;
						docUpload.Discover();
					}
					else
					{
						eckWSSPlugin docUpload = new eckWSSPlugin();
						docUpload.Credentials = m_UserCredential;
						docUpload.Url = m_Site + ECK_V3DOC_SERVICE;
						docUpload.Discover();
					}
					m_bUseOM = true;
				}catch{
					m_bUseOM = false;
				}

			}
			catch(System.Web.Services.Protocols.SoapException soape)
			{
				// Schema failures are recorded and printed but do not abort construction, so the
				// registry options below are still read.
				SetErrorMessage( "Error Message: " + soape.Message + "\nDetail: " + soape.Detail.InnerText);
				System.Console.WriteLine(m_ErrorMessage);
			}
			catch(System.Exception soape)
			{
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);
			}

			try
			{
				// Each registry option has its own try block and default, so a missing key affects
				// only that option.
				VirtualAttachmentSuffixRegKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ZALMEZO Technology, Inc.\\ecKnowledge\\Server\\WSSOptions");
				m_strSuffix = (string)VirtualAttachmentSuffixRegKey.GetValue("VirtualAttachmentSuffix", "_master");
			}catch (System.Exception ){
				m_strSuffix = "_master";
			}

			try{
				m_bApplyTransformation = true;
				IgnoreFileNameTransformationRegKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ZALMEZO Technology, Inc.\\ecKnowledge\\Server\\WSSOptions");
				int ignoreTransform = (int)IgnoreFileNameTransformationRegKey.GetValue("IgnoreFileNameTransformation", 0 );
				if (ignoreTransform == 1){
					m_bApplyTransformation = false;
				}

			}catch (System.Exception ){
			}

			try
			{
				ItemSecurityMethodRegKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ZALMEZO Technology, Inc.\\ecKnowledge\\Server\\WSSOptions");
				m_nItemSecurityMethod = (int)ItemSecurityMethodRegKey.GetValue("ItemSecurityMethod", (int)eckSecMethodType.m_UseGiven );
			}catch (System.Exception ){
				m_nItemSecurityMethod = (int)eckSecMethodType.m_UseGiven;
			}

			// Out-of-range registry values fall back to m_UseGiven, the same value used when the
			// key is missing.
			if (m_nItemSecurityMethod < (int)eckSecMethodType.m_NoUnique || m_nItemSecurityMethod > (int)eckSecMethodType.m_UseGiven)
				m_nItemSecurityMethod = (int)eckSecMethodType.m_UseGiven ;

			if(ver == SPSiteVersion.V3)
			{
				// Tells the plugin service which site and list the later discussion and folder
				// calls apply to. This client replaces the one created while reading role
				// definitions.
				try
				{
					// set the sites and list name
					// to be used by ecKWSSPlugin webservice
					// to connect back to the wfe
                    
					m_ecKWSSPluginSrvc = new  eckWSSPlugin() ;
					m_ecKWSSPluginSrvc.Credentials = this.m_UserCredential ;
					m_ecKWSSPluginSrvc.Url = m_Site + ECK_V3DISCUSS_SRVICE;			
					string url = m_Site + "/default.aspx" ;
					m_ecKWSSPluginSrvc.GetSiteAndListNames(url , m_wssObject.listName) ;
				}
				catch(System.Web.Services.Protocols.SoapException soape){
					SetErrorMessage( "Error Message: " + soape.Message + "\nDetail: " + soape.Detail.InnerText);
					System.Console.WriteLine(m_ErrorMessage);
				}
				catch(System.Exception soape){
					SetErrorMessage( "Error Message: " + soape.Message);
					System.Console.WriteLine(m_ErrorMessage);
				}
			}

			m_QueryResult	= null;

			// Recursive fetch is off until SetRecursiveFlag turns it on.
			m_bRecursiveFetch = false;

		}




		public string GetErrorMessage()
		{
			return m_ErrorMessage ;

		}

		public long GetWSSObjectType()
		{
			return ((long)m_wssObject.wssType );
		}

		public void SetDoclibURL( string strDoclibURL )
		{
			// An empty URL switches doc-library links off and clears any earlier value.
			if ( strDoclibURL == "" ) 
			{
				m_bDoclibURL = false;
				m_strDoclibURL = "";
				return;
			}

			// Normalises the path separator and the ending. For example, "docs\lib" becomes
			// "docs/lib/", so file names can be appended directly.
			m_bDoclibURL = true; 

			// replace back slashes
			strDoclibURL = strDoclibURL.Replace( BACKSLASH, SLASH );		

			if( !strDoclibURL.EndsWith( "/" ))
				strDoclibURL += "/";

			m_strDoclibURL = strDoclibURL;

		}

		public string GetDoclibURL() {
			return m_strDoclibURL;
		}
		
		//
		//initialize fetch
		//
		public void Initialize()
		{
			// Resets the cursor to before the first row and sets m_Max from the current result; it
			// does not run a query itself.
			bool bHasItems = false	;

			m_CurrentIndex = -1;
            
			try{

				// For V3 discussions the row count comes from the DataSet. If no query result
				// exists yet, m_Max keeps its previous value.
				if ( IsSPV3Discussion() )
				{
					//get the result as a dataset
					if(m_QueryResult != null )
					{
						DataTable dt = m_QueryResult.Tables[0] ;
						m_Max = dt.Rows.Count ;
					}
				}
				else
				{

					// check if there is any document in the database.
					if ( m_NodeListItems != null )
					{
						// In XML mode m_Max counts every child node, whitespace included. It is
						// forced to 0 when all children are whitespace, so HasMoreItems is false
						// for an empty result.
						m_Max = m_NodeListItems.ChildNodes.Count;

						for ( int i = 0; i < m_Max; ++i )
						{
							XmlNode node = m_NodeListItems.ChildNodes[i];

							if ( node.NodeType != XmlNodeType.Whitespace )
							{
								bHasItems = true;
								break ;
							}
						}

						if ( !bHasItems )
						{
							m_Max = 0;
						}

					}
				}
			}catch(System.Exception oe){
				SetErrorMessage( "Error Message: " + oe.Message);
				System.Console.WriteLine(m_ErrorMessage);				
			}
		}

		public void Close()
		{
			// Forgets the result and the field values but keeps the schema, so the same instance
			// can run another query.
			try{
			
				m_Max = 0 ;
			
				m_CurrentIndex = -1;

				m_NodeListItems = null;
				m_ListFieldCollection.ClearValues();

			}catch(System.Exception oe){
				SetErrorMessage( "Error Message: " + oe.Message);
				System.Console.WriteLine(m_ErrorMessage);
			}		
		}
		public bool HasMoreItems( )
		{
			// Because m_Max counts whitespace nodes, this can return true when only whitespace
			// remains; FetchNextItem then returns null.
			if ( m_CurrentIndex >= m_Max ) 
			{
				return false; ;
			}

			return true ;
		}
		//
		public System.Object FetchNextItem() 
		{
			// Advances one row and loads it into the field collection, converting
			// SharePoint-encoded values. It returns the DataRow (V3 discussions) or the XmlNode of
			// the row, or null at the end or on error.
			System.Object  ret  = null;

			if ( IsSPV3Discussion() )
			{
				DataRow  currRow = null;
				try{
					//get # of rows
					DataTable table = m_QueryResult.Tables[0] ;
					// The row count is re-read on every call, so a refreshed m_QueryResult takes
					// effect at once.
					m_Max = table.Rows.Count ;
				
					m_CurrentIndex++;

					if ( m_CurrentIndex < m_Max) {

						// Clearing the item ID also drops the cached attachment list of the
						// previous row.
						ClearCurrentItemID();

						currRow = m_QueryResult.Tables[0].Rows[m_CurrentIndex] ;
						
						ListFieldCollection  listCollection  = ListFieldCollectionMember ;
						listCollection.ClearValues();	// clear value

						string strID = "";

						//populate the list
						if( currRow != null )
						{							
							DataColumnCollection columns = table.Columns ;
							// Fields whose internal name is not a column of the table keep an
							// empty display name, so the value-copy block below skips them.
							for(int i = 0 ; i < listCollection.GetItemCount() ; i++)
							{
								ISPListField listField = listCollection.GetItem(i);
								string strColumnName = string.Empty;
								string strDisplayName = string.Empty;
								if ( columns[ listField.InternalName ] != null )
								{
									strColumnName = listField.InternalName;
									strDisplayName = listField.DisplayName ;
								}

								if (strColumnName.CompareTo("ID") == 0)
								{
									strID = (string)currRow[ strColumnName ];									
								}	

								if ( m_SiteVersion == SPSiteVersion.V3 )
								{
									// The role name is the internal name minus its six-character
									// "PERM__" prefix. Each mapped role field costs one
									// GetRoleDefinitionUsers call per row.
									if( listField.IsMapped && listField.InternalName.StartsWith( "PERM__" ) )
									{
										string strRoleDefName = listField.InternalName ;
										strRoleDefName = strRoleDefName.Remove(0,6) ;
										m_ecKWSSPluginSrvc = new  eckWSSPlugin() ;
										m_ecKWSSPluginSrvc.Credentials = m_UserCredential ;
										m_ecKWSSPluginSrvc.Url = m_Site + ECK_V3DISCUSS_SRVICE;
										string url = m_Site + "/default.aspx" ;
										// Uses the row's own ID column when present, otherwise the
										// ID picked up earlier in this loop. Convert.ToInt32
										// throws if neither is numeric.
										string strID2 = columns[ "ID" ] == null?(strID):(string)currRow["ID"];
										string strValue = m_ecKWSSPluginSrvc.GetRoleDefinitionUsers(url , m_wssObject.listName, Convert.ToInt32(strID2) , strRoleDefName);
										listCollection.SetItem( listField.InternalName , strValue);										
									}									
								}

								if ( strDisplayName != "" )
								{
									//get col value
									string strValueTemp = (string)currRow[listField.InternalName];

									//will go into following if-block if current column being procesed is Lookup.
									if ( listField.DataType == "Lookup" && !listField.FromBaseType && !listField.ReadOnly )
									{
										// Lookup values arrive as "12;#Seattle". The text before
										// the first ';' is the target item ID, which
										// GetLookupValue turns back into the shown field value.
										int	nIndex	= strValueTemp.IndexOf( ";" );
										string strValue = GetLookupValue( strDisplayName, strValueTemp.Substring( 0, nIndex ) );

										listCollection.SetItem(strDisplayName , strValue);
									}
									else if ( listField.DataType == "User" )
									{
										// User values look like "5;#user1" and become "user1". A
										// value with no '#' after position 0 is kept whole.
										string strValueTempCloned	= strValueTemp;
										int				nIndex					= strValueTempCloned.IndexOf( "#" );
										if ( nIndex > 0 ) {
											strValueTempCloned = strValueTemp.Substring( nIndex + 1 );
										}

										listCollection.SetItem(strDisplayName , strValueTempCloned);
									}
									else if ( listField.DataType == "Calculated" || listField.IsCalculated )
									{
										// Calculated values carry a type prefix. For example,
										// "float;#3.5" becomes "3.5", and a value without ";#" is
										// kept as is.
										string strValueTempCloned	= strValueTemp;
										int				nIndex					= strValueTempCloned.IndexOf( ";#" );
										if ( nIndex > 0 ) {
											strValueTempCloned = strValueTemp.Substring( nIndex + 2 );
										}

										listCollection.SetItem(strDisplayName , strValueTempCloned);
									}
									else if ( listField.DataType == "MultiChoice" )
									{
										// ";#Red;#Blue;#" becomes ";Red;Blue;" and then, with the
										// first and last characters dropped, "Red;Blue".
										string		strValueTempCloned	= strValueTemp;
										int			nIndex					= strValueTempCloned.IndexOf(";#");
										if (nIndex > -1){
											strValueTempCloned = strValueTempCloned.Replace(";#", ";");
											strValueTempCloned = strValueTempCloned.Substring(1, strValueTempCloned.Length - 2);
										}
										listCollection.SetItem(strDisplayName, strValueTempCloned);
									}
									else if ( strDisplayName == FIELD_FOLDERPATH ) 
									{
										// The text after the first '#' is kept, then everything up
										// to and including "Lists/<internal name>". For example,
										// "1;#Lists/Tasks/A" with list Tasks gives "/A".
										string strValueTempCloned = string.Empty ;
										// remove doc-directory
										int nPosition = strValueTemp.IndexOf("#");
										strValueTempCloned = strValueTemp.Substring( nPosition + 1 );
										string strPrefix = "Lists/"+m_wssObject.internalName;
										nPosition = strValueTempCloned.IndexOf( strPrefix );
										if( nPosition >= 0 ) 
										{
											strValueTempCloned = strValueTempCloned.Remove( 0, nPosition + strPrefix.Length );
										}
										listCollection.SetItem(strDisplayName , strValueTempCloned);
									
									}else if( listField.DataType == "Number" ) {
										//from string to numeric types. - trim the leding #
										string	strValueTempCloned	= strValueTemp;
										// Number values strip a leading type or ID prefix the same
										// way as calculated ones.
										int nIndex = strValueTempCloned.IndexOf( ";#" );
										if ( nIndex > 0 ) {
											strValueTempCloned = strValueTempCloned.Substring( ( nIndex + 2 ) );
										}
										listCollection.SetItem(strDisplayName , strValueTempCloned);
									}
									else
									{
										listCollection.SetItem( strDisplayName , strValueTemp );
									}
									
									if ( strDisplayName.CompareTo("ID") == 0 )
									{
										strID = strValueTemp;
									}
								}

							}
							SetCurrentItemID(strID);

						}
					}


				}catch(System.Data.DataException oe){
					SetErrorMessage( "Error Message: " + oe.Message);
					System.Console.WriteLine(m_ErrorMessage);
					return null;
				}

				ret = currRow;
			}
			else
			{
						
				// loop in the table-record to get "NodeType"=="Element"
				XmlNode	rowItemNode = null; //--- Node of an item in SharePoint listItem ---
				// The outer loop repeats only for non-V3 discussion forums, where
				// GetHierarchyDepth can reject a row that is not at the requested level; every
				// other case breaks after one row.
				do
				{
					rowItemNode = null;
					XmlNode nodeListItem = m_NodeListItems;	// this value should not be changed
	
					//get # of items
					try{
						// m_NodeListItems is read, never replaced, here; only the index moves.
						m_Max = nodeListItem.ChildNodes.Count;
	
						m_CurrentIndex++;

						if ( m_CurrentIndex < m_Max) {
					
							// GET VALUES

							if (nodeListItem.HasChildNodes)	{

								ClearCurrentItemID();

								do
								{
									// The inner loop advances past whitespace, V3 folder rows,
									// and, for content-type objects, rows of other content types.
									// Each skip moves m_CurrentIndex, and continue re-tests the
									// loop condition.
									rowItemNode = nodeListItem.ChildNodes[m_CurrentIndex];

									if ( rowItemNode.NodeType != XmlNodeType.Whitespace )
									{
										// folder fix
										if ( m_SiteVersion == SPSiteVersion.V3 )
										{
											// On V3 every row is expected to carry
											// ows_ContentTypeId; a missing attribute throws and
											// the call returns null through the catch.
											string strContentType = rowItemNode.Attributes["ows_ContentTypeId"].Value;
											if( IsRelated( FOLDER_CTYPEID , strContentType) )
											{
												m_CurrentIndex++;
												continue ;
											}

										}

										// A content-type record set shows only rows whose content
										// type ID matches exactly; derived types are skipped.
										if ( m_wssObject.isContentType ){
											string contentTypeID = rowItemNode.Attributes["ows_ContentTypeId"].Value;
											if (contentTypeID != m_wssObject.contentTypeID){
												m_CurrentIndex++;
												continue;
											}
										}
											
									}

									if ( rowItemNode.NodeType != XmlNodeType.Whitespace ) {
										break;
									}
								
									m_CurrentIndex++;
								
								} while ( m_CurrentIndex < m_Max );

								// Every remaining node was skipped, so the result is exhausted.
								if ( m_CurrentIndex >= m_Max ) 
								{
									return null ;
								}

							}else{ // nothing (len = 0) in the message...
								return null ; 
							}
					
							ListFieldCollection  listCollection  = ListFieldCollectionMember ;
							listCollection.ClearValues();	// clear value

							string strID = "";

							//populate the list
							if( rowItemNode != null && rowItemNode.Attributes != null)
							{							
								// Each field is looked up as the attribute "ows_" plus its
								// internal name; for example, Title is read from ows_Title.
								for(int i = 0 ; i < listCollection.GetItemCount() ; i++)
								{
									ISPListField listField = listCollection.GetItem(i);
									string strColumnName = string.Empty;
									string strDisplayName = string.Empty;
									// Fields with no such attribute on this row keep an empty
									// display name and get no value.
									if ( rowItemNode.Attributes[ "ows_" + listField.InternalName ] != null )
									{
										strColumnName = "ows_" + listField.InternalName;
										strDisplayName = listField.DisplayName ;
									}

									if (strDisplayName.CompareTo("ID") == 0)
									{
										strID =  rowItemNode.Attributes[ strColumnName ].Value ;
									}			

									if ( m_SiteVersion == SPSiteVersion.V3 )
									{
										// Same role lookup as the DataSet branch. The item ID
										// prefers ows_ID and falls back to the ID already
										// captured.
										if( listField.IsMapped && listField.InternalName.StartsWith( "PERM__" ) )
										{
											string strRoleDefName = listField.InternalName ;
											strRoleDefName = strRoleDefName.Remove(0,6) ;
											m_ecKWSSPluginSrvc = new  eckWSSPlugin() ;
											m_ecKWSSPluginSrvc.Credentials = m_UserCredential ;
											m_ecKWSSPluginSrvc.Url = m_Site + ECK_V3DISCUSS_SRVICE;
											string url = m_Site + "/default.aspx" ;
											string strID2 = rowItemNode.Attributes[ "ows_ID" ] == null?(strID):rowItemNode.Attributes[ "ows_ID" ].Value ;
											string strValue = m_ecKWSSPluginSrvc.GetRoleDefinitionUsers(url , m_wssObject.listName, Convert.ToInt32(strID2) , strRoleDefName);
											listCollection.SetItem( listField.InternalName , strValue);										
										}									
									}

									if ( strDisplayName != "" )
									{
										//will go into following if-block if current column being procesed is Lookup.
										if ( listField.DataType == "Lookup" && !listField.FromBaseType && !listField.ReadOnly )
										{
											// Lookup IDs are taken before the first ';'. A value
											// without ';' gives IndexOf -1, and Substring throws
											// into the catch.
											int	nIndex	= rowItemNode.Attributes[ strColumnName ].Value.IndexOf( ";" );
											string	strValue = GetLookupValue( strDisplayName, rowItemNode.Attributes[ strColumnName ].Value.Substring( 0, nIndex ) );

											listCollection.SetItem(strDisplayName , strValue);
										}
										else if ( listField.DataType == "User" && listField.IsMapped)
										{ 
											// Only mapped User fields are converted here. A value
											// with no '#' after position 0 gives an empty string,
											// unlike the DataSet branch, which keeps the raw
											// value.
											string	strValue = "";

											int nIndex = rowItemNode.Attributes[ strColumnName ].Value.IndexOf("#");
											if (nIndex > 0){
												strValue = rowItemNode.Attributes[ strColumnName ].Value.Substring(nIndex + 1);
											}
											
											listCollection.SetItem(strDisplayName , strValue);
										}
										else if ( listField.DataType == "Calculated" || listField.IsCalculated )
										{						
											// Calculated values without ";#" become an empty
											// string in this branch.
											string		strValueTemp	= "";
											int nIndex = rowItemNode.Attributes[ strColumnName ].Value.IndexOf( ";#" );
											if ( nIndex > 0 ) {
												strValueTemp = rowItemNode.Attributes[ strColumnName ].Value.Substring( nIndex + 2 );
											}

											listCollection.SetItem(strDisplayName , strValueTemp);
										}
										else if ( listField.DataType == "MultiChoice" )
										{
											// Same MultiChoice unwrapping as above:
											// ";#Red;#Blue;#" becomes "Red;Blue".
											string		strValueTemp	= rowItemNode.Attributes[ strColumnName ].Value.ToString();
											int nIndex = strValueTemp.IndexOf(";#");
											if (nIndex > -1){
												strValueTemp = strValueTemp.Replace(";#", ";");
												strValueTemp = strValueTemp.Substring(1, strValueTemp.Length - 2);
											}
											listCollection.SetItem(strDisplayName, strValueTemp);
										}
										else if ( strDisplayName == FIELD_FOLDERPATH ) 
										{
											// Same folder-path reduction as the DataSet branch. A
											// value without '#' gives IndexOf -1, so the whole
											// value is kept before the prefix is removed.
											string	strValueTemp	= rowItemNode.Attributes[ strColumnName ].Value.ToString();
											// remove doc-directory
											int nPosition = rowItemNode.Attributes[ strColumnName ].Value.IndexOf("#");
											strValueTemp = rowItemNode.Attributes[ strColumnName ].Value.Substring( nPosition + 1 );

											string strPrefix = "Lists/"+m_wssObject.internalName;
											nPosition = strValueTemp.IndexOf( strPrefix );
											if( nPosition >= 0 ) 
											{
												strValueTemp = strValueTemp.Remove( 0, nPosition + strPrefix.Length );
											}

											listCollection.SetItem( strDisplayName, strValueTemp );
									
										}
										else if ( strDisplayName == FIELD_POST_ID ) 
										{
											// Post Id keeps only the text after its first '#', and
											// becomes empty when there is none.
											string strValueTempCloned = "";
											int nPosition = rowItemNode.Attributes[ strColumnName ].Value.IndexOf("#");
											if (nPosition > 0){
												strValueTempCloned = rowItemNode.Attributes[ strColumnName ].Value.Substring( nPosition + 1 );
											}

											listCollection.SetItem( strDisplayName, strValueTempCloned );
									
										}else if( listField.DataType == "Number" ) {											
											// Number values keep the part after ";#" when the
											// prefix is present.
											string	strValueTemp	= rowItemNode.Attributes[ strColumnName ].Value.ToString();
											int nPosition = strValueTemp.IndexOf( ";#" );
											if( nPosition > 0 ) 
											{
												strValueTemp = strValueTemp.Substring( (nPosition + 2) );
											}
											listCollection.SetItem(strDisplayName , strValueTemp);
										}else{
											listCollection.SetItem(strDisplayName , rowItemNode.Attributes[ strColumnName ].Value);
										}
				
										if ( strColumnName.CompareTo("ID") == 0 )
										{
											strID = rowItemNode.Attributes[ strColumnName ].Value;
										}
									}
								}
								SetCurrentItemID(strID);
							}
						}
					
						// Only non-V3 discussion forums can loop again; any other list type breaks
						// out with the row just loaded.
						if(m_SiteVersion != SPSiteVersion.V3)
						{
							if ( m_wssObject.wssType == WSSBaseType.DiscussionForum && rowItemNode != null )
							{
								bool bFoundRow = false; 
								GetHierarchyDepth(rowItemNode,ref bFoundRow);
								if ( bFoundRow ) { break; }
							}else{
								break;
							}
						}else{
							break;
						}
					
					}catch(System.Web.Services.Protocols.SoapException soape){
						SetErrorMessage( "Error Message: " + soape.Message + "\nDetail: " + soape.Detail.InnerText);
						System.Console.WriteLine(m_ErrorMessage);
						return null;
					}
					catch(System.Exception soape){
						SetErrorMessage( "Error Message: " + soape.Message);
						System.Console.WriteLine(m_ErrorMessage);
						return null;
					}

				}while (rowItemNode != null);

				ret =  rowItemNode ;
			
			}
			return ret ;
		}

		//set permission information
		private void SetPermissionLevelFields( ListFieldCollection  listFC)
		{
			// Refreshes every mapped PERM__ field with the users holding that role on
			// m_CurrentItemID. A non-numeric or null ID makes Convert.ToInt32 throw to the caller.
			for(int i = 0 ; i < listFC.GetItemCount() ; i++)
			{
				ISPListField listField = listFC.GetItem(i);
		
				if( listField.IsMapped && listField.InternalName.StartsWith( "PERM__" ) )
				{
					string strRoleDefName = listField.InternalName ;
					strRoleDefName = strRoleDefName.Remove(0,6) ;
					m_ecKWSSPluginSrvc = new  eckWSSPlugin() ;
					m_ecKWSSPluginSrvc.Credentials = m_UserCredential ;
					m_ecKWSSPluginSrvc.Url = m_Site + ECK_V3DISCUSS_SRVICE;
					string url = m_Site + "/default.aspx" ;
					string strValue = m_ecKWSSPluginSrvc.GetRoleDefinitionUsers(url , m_wssObject.listName, Convert.ToInt32(m_CurrentItemID) , strRoleDefName);
					listFC.SetItem( listField.InternalName , strValue);										
				}
			}
		}

		//
		public HierarchyLevel GetHierarchyDepth(XmlNode Row, ref bool bFoundRow )
		{
			// Classifies a discussion row as main topic, response, or response to a response from
			// its Ordering value. It updates UNID and ParentUNID in the field collection and sets
			// bFoundRow when the row matches m_responseLevel.
			HierarchyLevel thisRowType = HierarchyLevel.wssMainTopix;
			bFoundRow = false;
			try
			{
				ISPListField computedKeyField = ListFieldCollectionMember.GetItem ( COMPUTED_KEY );
				string COMPUTED_KEY_ows =  "ows_" + COMPUTED_KEY ;
				string THREAD_attrib = "ows_" + THREAD_ID;
				string threadID = Row.Attributes.GetNamedItem(THREAD_attrib).Value.ToString();

				string ORDERING_attrib =  "ows_" + ORDERING ;
				string ordering = Row.Attributes.GetNamedItem(ORDERING_attrib).Value.ToString();
				int nLen = ordering.Length;


				// Orderings grow by 14 characters per level. A single 14-character segment is at
				// most 20 long and marks a main topic, so only longer orderings need the thread
				// query.
				if(nLen > 20){
					thisRowType = HierarchyLevel.wssResp2Resp;
				}else{
					thisRowType = HierarchyLevel.wssMainTopix;
				}
	
				string mainTopixOrdering = "";
				string mainTopixUNID  = "";
				string mainTopixComputed_Key = "";

				string parentOrdering = "";
				string parentUNID = "";
				string parentComputed_Key = "";

				if(thisRowType != HierarchyLevel.wssMainTopix)
				{
	
					// The first 14 characters identify the thread root. The query returns every
					// item in the same thread that shares that root.
					string orderString = ordering.Substring(0, 14);

					string ThreadWhereClause = "<Where><And><BeginsWith><FieldRef Name=\"Ordering\"/><Value Type=\"Threading\">" + orderString +
						"</Value></BeginsWith><Eq><FieldRef Name=\"ThreadID\" /><Value Type=\"Guid\">" + threadID + "</Value></Eq></And></Where>";

					string ThreadViewFields = "";
					if ( computedKeyField == null ) 
					{
						ThreadViewFields = "<FieldRef Name=\"Ordering\" /> <FieldRef Name=\"UNID\" /> ";
					}
					else
					{
						ThreadViewFields = "<FieldRef Name=\"Ordering\" /> <FieldRef Name=\"UNID\" /> <FieldRef Name=\"Computed_Key\" />";
					}

					//search main-topic
					XmlDocument requestDoc = new XmlDocument() ;
					XmlElement queryTag    = requestDoc.CreateElement(  QUERY);
					XmlElement viewFieldTag = requestDoc.CreateElement("ViewFields");
					XmlElement queryOption = requestDoc.CreateElement("QueryOptions");


					queryTag.InnerXml = ThreadWhereClause;
					viewFieldTag.InnerXml = ThreadViewFields;
					queryOption.InnerXml = "";


					XmlNode rsNode = null;
					XmlNode mainTopic = null;
					string rowLimit = "";

					// A null result from ecKGetListItems makes this foreach throw, and the catch
					// then returns the provisional row type.
					rsNode = ecKGetListItems( m_CurrentListID, null, queryTag, viewFieldTag, rowLimit, null, "" );
				
					foreach ( XmlNode dsNode in rsNode){
						if ( dsNode.NodeType != XmlNodeType.Whitespace ){
							mainTopic = dsNode;
							break;
						}
					}

					if ( mainTopic != null )
					{

						// j is reset to 0 once the direct parent is found, so the next pass
						// searches for that parent's own parent. Because ++j runs next, the second
						// pass starts at index 1.
						int nNodeCount = mainTopic.ChildNodes.Count;
						int j = 0;

						// set defaults
						mainTopixOrdering = "";
						mainTopixUNID  = "";
						mainTopixComputed_Key = "";
						parentOrdering = "";
						parentUNID = "";
						parentComputed_Key = "";
				
						XmlNode rowNode;		
						do{
				
							rowNode = mainTopic.ChildNodes[j];
							if ( rowNode.NodeType != XmlNodeType.Whitespace && rowNode.Attributes != null )
							{
								string tmpOrdering = rowNode.Attributes[ORDERING_attrib].Value.ToString();

								// IsResponse(tmp, ordering) matches the row whose ordering equals
								// this row's minus its last 14 characters. For a 42-character
								// ordering A+B+C the parent is A+B.
								if ( mainTopixOrdering.Length == 0 && IsResponse(tmpOrdering, ordering) ) 
								{
									mainTopixOrdering = tmpOrdering;
									mainTopixUNID = rowNode.Attributes[UNID] != null?rowNode.Attributes[UNID].Value.ToString():"" ;
					
									// look for computed key
									if ( computedKeyField != null )
									{
										mainTopixComputed_Key = rowNode.Attributes[COMPUTED_KEY_ows].Value.ToString();
										int nPosition = mainTopixComputed_Key.IndexOf( ";#" );
										if( nPosition > 0 ) 
										{
											mainTopixComputed_Key = mainTopixComputed_Key.Substring( nPosition + 2 );
										}
							
										if ( mainTopixUNID.Length == 0 )
										{
											mainTopixUNID = mainTopixComputed_Key;
										}
									}

									// loop back to find the parent of the topic
									j = 0; 
								}

								// Finds the parent's parent. With ordering A+B+C the grandparent
								// is A. With ordering A+B the parent is A and the grandparent
								// would be an empty ordering, so no row matches and the row counts
								// as a plain response.
								if ( mainTopixOrdering.Length > 0  &&  IsResponse(tmpOrdering, mainTopixOrdering) ) 
								{
									parentOrdering = tmpOrdering;
									parentUNID = rowNode.Attributes[UNID] != null?rowNode.Attributes[UNID].Value.ToString():"" ;
									if ( computedKeyField == null )
									{
										break;
									}

									parentComputed_Key = rowNode.Attributes[COMPUTED_KEY_ows].Value.ToString();
									int  nPosition = parentComputed_Key.IndexOf( ";#" );
									if ( nPosition > 0 ) 
									{
										parentComputed_Key = parentComputed_Key.Substring( nPosition + 2 );
									}
									if ( parentUNID.Length == 0 )
									{
										parentUNID = parentComputed_Key;
									}
									break;
								}
							}
					
						}while ( ++j < nNodeCount );
	
					}
					// With no parent the row counts as a main topic, with only a parent it counts
					// as a response, and with a grandparent as well it counts as a response to a
					// response.
					if ( mainTopixOrdering.Length == 0 ) {
						thisRowType = HierarchyLevel.wssMainTopix;
					}else if ( parentOrdering.Length == 0 ){
						thisRowType = HierarchyLevel.wssResponses;
					}else{
						thisRowType = HierarchyLevel.wssResp2Resp;
					}

				}
						
				// Upper level items are included if asked for them.
				if ( (m_responseLevel <= HierarchyLevel.wssMainTopix) && (thisRowType == HierarchyLevel.wssMainTopix) )
				{				

					// Main topics are accepted when the requested level is at or below
					// wssMainTopix, comparing the enum's underlying values. An empty UNID is
					// filled from Computed_Key.
					ListFieldCollection  groupFC = ListFieldCollectionMember ;
				
					ISPListField UNIDField				= groupFC.GetItem ( UNID );
				
					if ( UNIDField != null) {
						if ( UNIDField.Value == null || UNIDField.Value.ToString().Length == 0 ) {
							if ( computedKeyField != null ) {
								ISPListField COMPUTED_KEYField	= groupFC.GetItem ( COMPUTED_KEY );
								if ( COMPUTED_KEYField != null && COMPUTED_KEYField.Value != null ){
									groupFC.SetItem(UNID , COMPUTED_KEYField.Value.ToString());					
								}
							}
						}
					}
				
					bFoundRow = true;

				}else if ( (m_responseLevel > HierarchyLevel.wssMainTopix) && (thisRowType > HierarchyLevel.wssMainTopix) )
				{
					// For response levels, ParentUNID is set to the direct parent's UNID, or its
					// Computed_Key when the UNID is empty. The row is found on an exact level
					// match, or for wssAllResponses on either response level.
					ListFieldCollection  groupFC = ListFieldCollectionMember ;
					ISPListField UNIDField				= groupFC.GetItem ( UNID );
					ISPListField PARENT_UNIDField		= groupFC.GetItem ( PARENT_UNID );

					if ( UNIDField != null) {
						if ( UNIDField.Value == null || UNIDField.Value.ToString().Length == 0 ) {
							if ( computedKeyField != null )	{
								ISPListField COMPUTED_KEYField	= groupFC.GetItem ( COMPUTED_KEY );
								if ( COMPUTED_KEYField != null && COMPUTED_KEYField.Value != null){
									groupFC.SetItem(UNID , COMPUTED_KEYField.Value.ToString());
								}
							}
						}
					}

					// reset parent 
					if ( PARENT_UNIDField != null) {
						groupFC.SetItem(PARENT_UNID , (mainTopixUNID.Length > 0?mainTopixUNID:mainTopixComputed_Key));
					}
					// check the thread hierarchy to make sure we're the right level
					bFoundRow = (( thisRowType == m_responseLevel )?true:false);
					if ( !bFoundRow ) {
						if ( m_responseLevel == HierarchyLevel.wssAllResponses ) {
							if (
								thisRowType == HierarchyLevel.wssResponses || 
								thisRowType == HierarchyLevel.wssResp2Resp
								) {
								
								bFoundRow = true;

							}

						}
					}
				}
			}catch(Exception oe){
				SetErrorMessage( "Error Message: " + oe.Message);
				System.Console.WriteLine(m_ErrorMessage);
			}
			return thisRowType ;
		}

		//
		private bool IsResponse(string mainTopic, string resp)
		{
			bool	bResponse = false;
			// resp minus its last 14 characters must equal mainTopic exactly. A resp shorter than
			// 14 characters makes Substring throw.
			string	respParent = resp.Substring(0, resp.Length - 14);
			if ( mainTopic.CompareTo(respParent) == 0 )	{
				bResponse = true ;
			}

			return bResponse;
		}

		//
		#region Properties
		//
		public IListFieldCollection ListFieldCollectionIP
		{ 	
			get
			{
				return m_ListFieldCollection;
			}
			
		}

		//
		public int GetItemCount()
		{
			// Counts child nodes including whitespace in XML mode, so it can exceed the number of
			// real rows.
			return m_Max;
		}

		public int GetCurrentItemIndex()
		{
			return m_CurrentIndex;
		}
		
		public void SetXMLQuery(string strQuery)
		{	
			// A query containing "Where" becomes a lookup query, unless it is a range query
			// without an <Eq> on Computed_Key, which turns back into a batch query. A query
			// without "Where" leaves the previous type unchanged.
			m_XMLQuery				= strQuery; 
			if ( m_XMLQuery.IndexOf("Where") >= 0){
				m_queryType = WSSQueryType.LookupQuery;
			}
			
			if ( m_queryType != WSSQueryType.LookupQuery ) return ;

			if ( m_XMLQuery.IndexOf("<Eq>") >= 0 && m_XMLQuery.IndexOf(COMPUTED_KEY) >= 0) {
				return ;
			}else{
				if ( m_XMLQuery.IndexOf("<Geq>") >= 0) {
					m_queryType	= WSSQueryType.BatchQuery;
				}

				if ( m_XMLQuery.IndexOf("<Leq>") >= 0) {
					m_queryType	= WSSQueryType.BatchQuery;
				}

			}

		}

		public void SetResponse(int nResponseLevel)
		{
			// The integer is cast to HierarchyLevel without a range check.
			m_responseLevel = (HierarchyLevel)nResponseLevel;
		}


		public void SetXMLViewFields(string strViewFields)
		{	m_XMLViewFields = strViewFields;
		}
		#endregion


		public bool HasAttachments()
		{
			// Replaces the attachment cache with the current item's attachment URLs. On any error
			// the count is 0 and the method returns false.
			try{

				XmlNode aCol = m_ListService.GetAttachmentCollection(m_CurrentListID, m_CurrentItemID);
						
				m_AttachmentCount = aCol.ChildNodes.Count;
			
				m_Attachments = new string[m_AttachmentCount];

				for(int i = 0; i < m_AttachmentCount; i++){
					m_Attachments.SetValue( aCol.ChildNodes[i].InnerXml, i);
				}

			}catch(System.Exception soape) {
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);
				m_AttachmentCount = 0;
				
			}

			if ( m_AttachmentCount > 0){
				return true;
			}else{
				return false;
			}
		}
		public int	GetAttachmentCount()
		{
			return m_AttachmentCount;
		}
		public void DownloadFromIndex(int nFileIndex, string ToFileName)
		{
			// Reads from the cache filled by HasAttachments, so that method must run first for the
			// current item.
			Download(m_Attachments[nFileIndex], ToFileName);
		}

		public void DownloadFromURL(string sFileURL,
							string ToFileName)
		{
		}


		public string GetAttachmentName(int nIndex)
		{
			// Returns the text after the last '/', for example ".../Attachments/7/report.pdf"
			// gives "report.pdf". An out-of-range index or a URL without '/' gives "".
			string fName = "";
			if ( nIndex <  m_Attachments.Length) {
				int nPos = m_Attachments[nIndex].LastIndexOf("/");
				if(nPos != -1){
					fName = m_Attachments[nIndex].Substring(nPos + 1);
				}
			}

			return fName;
	
		}
		public void ClearCurrentItemID()
		{	
			// Also drops the attachment cache, so it cannot leak into the next item.
			m_CurrentItemID = null;
			m_AttachmentCount = 0;
			m_Attachments	  = null;
		}

		public void SetCurrentItemID(string currID)
		{
			// Empty IDs are ignored, so a row without an ID leaves the cleared null in place.
			if ( currID == null || currID.Length == 0 ) {
				return ;
			}
			m_CurrentItemID =  currID;	
		}


		public long WSSListOperation(string OpCode)
		{
			// Runs one list operation and returns 0 on success or -1 after setting m_ErrorMessage.
			// In every path that completes it ends by capturing the File Name pattern and clearing
			// all field values, so callers must set values again before each operation.
			long				ret;

			ret = 0;

			string strRetValue = "";
		
			try{
				
				XmlDocument doc                = new XmlDocument();

				string xmlInnerString          = "";
	
				//folder enhance
				if( OpCode == INSERT || OpCode == UPDATE )
				{
					// The folder path is FOLDERPATH trimmed of slashes plus each mapped folder
					// level. For example "\Projects\", "Alpha" and a mapped but blank level 2 give
					// "Projects/Alpha/(Not Categorized)".
					string	folderPath	= string.Empty;
					ISPListField	FolderPathField		= m_ListFieldCollection.GetItem(FIELD_FOLDERPATH);
					if ( FolderPathField != null && FolderPathField.ValueSet ) 
					{
						m_strFolderPath = FolderPathField.Value.ToString();
						folderPath = m_strFolderPath;
						folderPath = folderPath.Trim( new char []{ BACKSLASH, SLASH } );
					}
					
					// Level values here have both slash kinds replaced, so each level adds exactly
					// one path segment.
					GetSubFolderLevelValues();
					for( int nIndex = 1 ; nIndex < m_arrCategory.Count ; nIndex ++ )
					{
				
						string strCategory = m_arrCategory[nIndex].ToString();	// can't fetch any thing from "arr[0]" 
						if( strCategory.CompareTo( ECK_NOT_MAPPED ) != 0 ){
							if( strCategory.Trim() == string.Empty )
								strCategory = EMPTY_FOLDER_DEFAULT_CAPTION ;
							if( folderPath != string.Empty)
								folderPath += SLASH ;
							folderPath += strCategory ;
						}
					}
					// Folders are created only for inserts outside V3 discussions. Failure is only
					// logged, and the insert still goes ahead.
					if ( IsSPV3Discussion() == false && OpCode == INSERT  && folderPath != string.Empty ) 
					{
						bool bCreateFolder = CreateFolder( folderPath );
						if( !bCreateFolder ) 
						{
							System.Console.WriteLine("[Connector, SPRecordSet]Error:unable to create folder [" + m_wssObject.name + "/" + folderPath + "]");
						}
					}

					// m_FolderPath combines the object's subfolder with the computed path. Setting
					// it before IsSPV3ListFolders is checked means category folders switch V3
					// inserts to the folder-aware plugin call.
					m_FolderPath = string.Empty;
					if( !string.IsNullOrEmpty( m_wssObject.subFolder )) {
						m_FolderPath = m_wssObject.subFolder;
					}
					if( !string.IsNullOrEmpty( folderPath )) {
						if( m_FolderPath != string.Empty )
							m_FolderPath += SLASH ;
						m_FolderPath += folderPath;
					}
					
				}

				// V3 discussion boards are written and read only through the plugin service; the
				// Lists batch path below is not used for them.
				if ( IsSPV3Discussion() )
				{
				
					if( m_ecKWSSPluginSrvc == null ) 
						throw new System.Exception("ecKWSSPlugin webservice could not be initialized");
		
					//initial field info
					eckFieldsInfo[] Fields = null ;
					XmlElement myItemNode = null;
					if ( OpCode == INSERT || OpCode == UPDATE )
					{
						GetFieldListString( ref xmlInnerString , OpCode );  // initialize list
						// The generated Field elements are wrapped in an Item element so that
						// CopyFields can turn each child into an eckFieldsInfo entry with name,
						// text and type.
						myItemNode = doc.CreateElement("Item");
						myItemNode.InnerXml = xmlInnerString ;
						Fields = new eckFieldsInfo[myItemNode.ChildNodes.Count] ;
						// initialize each field
						InitializECKFields(ref Fields);
						// copy fields from the XmlNode
						CopyFields(ref Fields , myItemNode) ;						
					}
							

					//notify the WFE
					string url = m_Site + "/default.aspx" ;
					// Tells the plugin service the site and list before each operation, so its
					// calls apply to this list.
					m_ecKWSSPluginSrvc.GetSiteAndListNames( url , m_wssObject.listName) ;
				
					switch (OpCode)
					{
						case INSERT:			
							//Add row
							InsertSPV3Discussion(Fields);
							break;
						case UPDATE:
							UpdateSPV3Discussion(Fields);							
							ClearItemAttachments();
							UpdateSystemAtributes(myItemNode.ChildNodes);
							break;
						case DELETE:
							// Deletes are keyed by the value of the mapped ID field, or "" when no
							// ID field exists.
							ISPListField fldID = m_ListFieldCollection.GetItem("ID");
							string idVal = (fldID != null)? (string)fldID.Value: "";
							DeleteSPV3Discussion(idVal);
							break;
						case QUERY:
							string WhereClause = ""; 

							// The query is used only when GetIDValue returns an empty string or a
							// value IsNaturalNumber accepts; anything else is reported as an ID
							// mapping error.
							string idValue = GetIDValue(m_XMLQuery);

							if ( idValue == "" || IsNaturalNumber( idValue ) ) {
								WhereClause = m_XMLQuery;
							} else {
								throw new System.Exception("\"ID\" column cannot be mapped to a non-numeric data type. Remove the \"ID\" column from mapping.");
							} 
							m_QueryResult = QuerySPV3Discussion( WhereClause);
							break;
					}

					switch (OpCode)
					{
						case INSERT:	
						case UPDATE:
						
							// Item-level permissions are written only after an insert or update,
							// and only when the upload service was found and some PERM__ field had
							// a value. A non-empty return string is the service's error text.
							if( m_bUseOM && m_bItemLevelPermission)
							{
								strRetValue = m_ecKWSSPluginSrvc.SetListItemPermissions(url , m_wssObject.listName, Convert.ToInt32(m_CurrentItemID ,10) , m_strArrRoleDef , m_strArrUserlist , m_nItemSecurityMethod );
								if( strRetValue.Length > 0 ) 
								{									
									SetErrorMessage( strRetValue );
									Console.WriteLine( strRetValue );
								}
							}							
						break;
					}
				
				}
				else
				{				
					switch (OpCode)
					{
					case INSERT:
					case UPDATE:
					case DELETE:

						// OnError="Continue" keeps the batch going past a failing method. The
						// outcome is read from the first Result element below.
						XmlElement batch      = doc.CreateElement("Batch");
						batch.SetAttribute("OnError", "Continue");
						batch.SetAttribute("ListVersion", "1");

						string strMethodTmp    = XML_OP_TEMPLATE.Replace(OP_CODE, OpCode) ;

						GetFieldListString( ref xmlInnerString , OpCode );

						// When the upload service was found, inserts bypass UpdateListItems. A
						// numeric reply is the new item ID, and any other non-empty reply is
						// thrown as the error text.
						if ( (OpCode == INSERT) && m_bUseOM ) 
						{
							kauaiDocUpload.WSSDocService localService = new kauaiDocUpload.WSSDocService() ;
							localService.Credentials = this.m_UserCredential ;
							if( m_SiteVersion == SPSiteVersion.V2 )
							{
								localService.Url = m_Site + ECK_V2DOC_SERVICE;
							}
							else
							{
								localService.Url = m_Site + ECK_V3DOC_SERVICE ;
							}

							// Folder inserts go to parentFolder/m_FolderPath through
							// UpdateFolderListItems, because a plain insert would land in the list
							// root.
							if( IsSPV3ListFolders() )
							{
								string sRet = "";
								string webURL = m_Site ;
								string subFolder = null;
								
								//Create the ECK plugin instance so that setting the property is possible
								m_ecKWSSPluginSrvc = new  eckWSSPlugin() ;
								m_ecKWSSPluginSrvc.Credentials = m_UserCredential ;
								m_ecKWSSPluginSrvc.Url = m_Site + ECK_V3DISCUSS_SRVICE;                                 								
							
								subFolder = m_wssObject.parentFolder ;
								// only when a subfolder is specified, otherwise an error will occur
								if( m_FolderPath != null && m_FolderPath.Length > 0 ) 
								{
									subFolder = subFolder + "/" + m_FolderPath ;
								}


								//initial field info
								eckFieldsInfo[] Fields = null ;
					
								XmlElement myItemNode = doc.CreateElement("Item");
								myItemNode.InnerXml = xmlInnerString ;
								Fields = new eckFieldsInfo[myItemNode.ChildNodes.Count] ;
								// initialize each field
								InitializECKFields(ref Fields);
								// copy fields from the XmlNode
								CopyFields(ref Fields , myItemNode) ;	
								// The same numeric-ID or error-text contract applies to
								// UpdateFolderListItems.
								sRet = m_ecKWSSPluginSrvc.UpdateFolderListItems(webURL , subFolder, Fields , OpCode );
								if (IsNaturalNumber(sRet))
									m_CurrentItemID = sRet ;
								else if(sRet.Length>0)
									throw new System.Exception(sRet);
								
							}
							else
							{
								// Non-folder inserts pass the raw field XML to ListItemInsert,
								// with the site URL and list name identifying the target.
								string rs =  localService.ListItemInsert(m_Site, m_wssObject.listName , xmlInnerString);

								if( IsNaturalNumber(rs))
								{
									m_CurrentItemID = rs ;
								}
								else if(rs.Length>0)
									throw new System.Exception(rs);
							}

						}
						else
						{							

							// Even without the upload service, V3 folder inserts still use the
							// plugin's folder-aware call.
							if ( OpCode == INSERT && IsSPV3ListFolders()) 
							{
								string sRet = "";
								string webURL = m_Site ;
								string subFolder = null;
								
								//Create the ECK plugin instance so that setting the property is possible
								m_ecKWSSPluginSrvc = new  eckWSSPlugin() ;
								m_ecKWSSPluginSrvc.Credentials = m_UserCredential ;
								m_ecKWSSPluginSrvc.Url = m_Site + ECK_V3DISCUSS_SRVICE;
							
								subFolder = m_wssObject.parentFolder ;
								// only when a subfolder is specified, otherwise an error will occur
								if( m_FolderPath != null && m_FolderPath.Length > 0 ) 
								{
									subFolder = subFolder + "/" + m_FolderPath ;
								}


								//initial field info
								eckFieldsInfo[] Fields = null ;
					
								XmlElement myItemNode = doc.CreateElement("Item");
								myItemNode.InnerXml = xmlInnerString ;
								Fields = new eckFieldsInfo[myItemNode.ChildNodes.Count] ;
								// initialize each field
								InitializECKFields(ref Fields);
								// copy fields from the XmlNode
								CopyFields(ref Fields , myItemNode) ;	
								sRet = m_ecKWSSPluginSrvc.UpdateFolderListItems(webURL , subFolder, Fields , OpCode );
								if (IsNaturalNumber(sRet))
									m_CurrentItemID = sRet ;
								else if(sRet.Length>0)
									throw new System.Exception(sRet);


							}
							else
							{
								strMethodTmp           = strMethodTmp.Replace("<<fieldlist>>", xmlInnerString);
								batch.InnerXml        = strMethodTmp;

								// The standard route: one Method element with the generated Field
								// list, sent to UpdateListItems.
								XmlNode rsNode       = m_ListService.UpdateListItems(m_CurrentListID , batch );

								// Captures ows_ID from the returned row, which gives an insert its
								// new m_CurrentItemID before the error check.
								DigestReturnXML(rsNode);

								// The first Result's first child holds the error code.
								// "0x00000000" means success; otherwise the following sibling's
								// text is thrown as the message.
								XmlNode methodNode    = rsNode.FirstChild ;
								XmlNode rowNode       = methodNode.FirstChild ;
								if ( rowNode.InnerXml.CompareTo("0x00000000") != 0){
									// error
									XmlNode xn_errorText = rowNode.NextSibling;
									throw new System.Exception(xn_errorText.InnerXml);		
								}
							}
						}					

						if ( OpCode == INSERT ) 
						{		
							// Discussion-forum responses are re-parented by ProcessHierarchy; for
							// other list types ret stays 0.
							if ( m_wssObject.wssType == WSSBaseType.DiscussionForum ) {
								ret = ProcessHierarchy();
							}
							if ( ret == -1 )
							{
								// The response could not be attached to a parent, so the item just
								// inserted is deleted again with a Delete batch keyed by its ID
								// before -1 is returned.
								XmlDocument batchDoc    = new XmlDocument();
								XmlElement batchBatchNode     = batchDoc.CreateElement("Batch");

								batchBatchNode.SetAttribute("OnError", "Continue");
								batchBatchNode.SetAttribute("ListVersion", "1");

								string batchXmlInnerString = "";
								string batchStrMethod    = XML_OP_TEMPLATE.Replace(OP_CODE, DELETE);

								batchXmlInnerString = "<Field Name='ID'>" + m_CurrentItemID.ToString() + "</Field>";

								batchXmlInnerString         = batchStrMethod.Replace("<<fieldlist>>", batchXmlInnerString );

								// remove the inserted item again
								batchBatchNode.InnerXml        = batchXmlInnerString;
								m_ListService.UpdateListItems(m_CurrentListID , batchBatchNode );


								SetErrorMessage("Error Message: Unable to insert Response without corresponding Parent document");

								return -1; 
							}
						}


						// clear the attachment
						if(OpCode == UPDATE){
							// An update removes all attachments of the item, which are re-sent by
							// later Upload calls. The Modified and Editor values from the batch
							// are then reapplied.
							ClearItemAttachments();
							UpdateSystemAtributes(batch.FirstChild.ChildNodes);
						}

					
						//set permission information
						if( m_SiteVersion == SPSiteVersion.V3 && ( OpCode == INSERT || OpCode == UPDATE ) && m_bUseOM && m_bItemLevelPermission)
						{
							// Same permission write as the discussion branch, with a fresh plugin
							// client.
							string url = m_Site + "/default.aspx" ;
							m_ecKWSSPluginSrvc = new  eckWSSPlugin() ;
							m_ecKWSSPluginSrvc.Credentials = m_UserCredential ;
							m_ecKWSSPluginSrvc.Url = m_Site + ECK_V3DISCUSS_SRVICE;						
							strRetValue = m_ecKWSSPluginSrvc.SetListItemPermissions(url , m_wssObject.listName, Convert.ToInt32(m_CurrentItemID ,10) , m_strArrRoleDef , m_strArrUserlist , m_nItemSecurityMethod );
							if( strRetValue.Length > 0 ) 
							{									
								SetErrorMessage( strRetValue );
								Console.WriteLine( strRetValue );
							}
						}
						break;
					case QUERY:

						// Queries request up to 100000 rows in one call.
						XmlElement queryTag     = doc.CreateElement(QUERY);
						XmlElement viewFieldTag = doc.CreateElement("ViewFields");
						XmlElement queryOption  = doc.CreateElement("QueryOptions");

						string viewName = "";
						string rowLimit = "100000";

						// V3 folder scope adds a FileDirRef filter to the caller's query and sets
						// the Folder option to the subfolder.
						if ( IsSPV3ListFolders() )
						{

				
							queryTag.InnerXml = processCAMLQuerrys(m_XMLQuery) ;

							viewFieldTag.InnerXml = (m_XMLViewFields != null) ? m_XMLViewFields : "";

							queryOption.InnerXml = FOLDER_TEMPLATE.Replace("<<subFoldername>>" , m_wssObject.subFolder );

						}
						else
						{
							// Outside folder mode the caller's query is used verbatim once its ID
							// value passes the numeric check. Recursive fetch adds
							// Scope="Recursive" view attributes.
							string idValue = GetIDValue( m_XMLQuery );
							if( idValue == "" || IsNaturalNumber( idValue ) ){
								queryTag.InnerXml = m_XMLQuery ;
							} else {
								throw new System.Exception("\"ID\" column cannot be mapped to a non-numeric data type. Remove the \"ID\" column from mapping.");
							}
							viewFieldTag.InnerXml = (m_XMLViewFields != null)?(m_XMLViewFields):"" ;
							if ( m_bRecursiveFetch ) {
				
								XmlElement viewAttributeTag = doc.CreateElement("ViewAttributes");
								XmlAttribute viewAttributeAttrib = doc.CreateAttribute("Scope");
								viewAttributeAttrib.Value = "Recursive";
								viewAttributeTag.Attributes.Append(viewAttributeAttrib);
								queryOption.AppendChild( viewAttributeTag );
				
							}else{
								queryOption.InnerXml = "";
							}
						}

						// add folder-path in case ....
						if ( queryOption.InnerXml == "" && SPSiteVersion.V3 == m_SiteVersion )
						{
							// V3 queries with no other options are scoped to parentFolder.
							queryOption.InnerXml = FOLDER_TEMPLATE.Replace("<<subFoldername>>" , m_wssObject.parentFolder );
						}

						XmlNode rsd = ecKGetListItems( m_CurrentListID, viewName, queryTag, viewFieldTag, rowLimit, queryOption, "" );
				
						// The first non-whitespace child of the result becomes the row container
						// for FetchNextItem. A null result throws here and the method returns -1.
						foreach ( XmlNode node in rsd){
							if ( node.NodeType != XmlNodeType.Whitespace ) {
								m_NodeListItems = node; 
								if(m_NodeListItems != null){
									break;
								}
							}
						}

						break;


					}
				}

				ISPListField computedFileNameField = null;
				object computedFileName = null ;
                
				// The File Name pattern must be read before ClearValues wipes it, because Upload
				// and UpdateRTF use it after this call returns.
				computedFileNameField = m_ListFieldCollection.GetItemByInternalName( ECK_CUST_COMPUTED );
				computedFileName = (computedFileNameField == null )?null:computedFileNameField.Value;

				m_strComputedFileName = (computedFileName == null)?"":computedFileName.ToString();
				m_ListFieldCollection.ClearValues();


			}catch(System.Web.Services.Protocols.SoapException soape){
				SetErrorMessage( "Error Message: " + soape.Message + "\nDetail: " + soape.Detail.InnerText);
				System.Console.WriteLine(m_ErrorMessage);
				
				ret = -1;
			}
			catch(System.Exception soape){
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);
				
				ret = -1;
			}

			return ret;
		}

		private string processCAMLQuerrys(string XMLQuerry)
		{
			string	strSiteName				= "";

			// The site path loses its leading slash and gains a trailing one, for example
			// "/sites/hr" becomes "sites/hr/", to match FileDirRef values.
			if( m_strSiteName.Length > 0 )
				strSiteName = m_strSiteName.Substring(1) + "/";

			//
			string filterWhereClause_start	= "<Where><And>";
			string filterClause_start		= "<Where>";
			string filterClause_end			= "</Where>";
			string filterWhereClause_end	= "</And></Where>";
			string filter					= "";

			// With parentFolder Tasks and subFolder A on that site, the filter requires FileDirRef
			// "sites/hr/Lists/Tasks/A".
			string FileFilter				= "<Eq><FieldRef Name=\"FileDirRef\"/><Value Type=\"String\">" + strSiteName + "Lists/" + m_wssObject.parentFolder + "/" + 
				m_wssObject.subFolder + "</Value></Eq>";
		
			string strID					= "";

			strID = GetIDValue(XMLQuerry);
			if(strID != "" && IsNaturalNumber( strID ) == false)
				throw new System.Exception("\"ID\" column cannot be mapped to a non-numeric data type. Remove the \"ID\" column from mapping.");

			// An empty query becomes just the folder filter.
			if(XMLQuerry == "" )
			{
				filter = filterClause_start;
				filter += FileFilter;
				filter += filterClause_end;
			}
			else
			{
				if(XMLQuerry.IndexOf("<Where>") > -1)
				{
						
					// The caller's conditions are AND-ed with the folder filter. For
					// "<Where><Eq>X</Eq></Where>" the start index is 7 and the length is 17 - 7 =
					// 10, extracting "<Eq>X</Eq>" when the query starts with "<Where>".
					filter = filterWhereClause_start;
					filter += FileFilter;
					int nIndex = XMLQuerry.IndexOf("<Where>") + "<where>".Length ;
					int len =  XMLQuerry.IndexOf("</Where>") - "<where>".Length ;
					filter += XMLQuerry.Substring(nIndex , len );
					filter += filterWhereClause_end;

				}
				else if (XMLQuerry.IndexOf("<OrderBy>") > -1)
				{
					// An OrderBy-only query keeps its ordering after the folder filter.
					filter = filterClause_start;
					filter += FileFilter;
					filter += filterClause_end;
					filter += XMLQuerry;
				}
				else
				{
					// A query with neither Where nor OrderBy is replaced by the folder filter
					// alone.
					filter = filterClause_start;
					filter += FileFilter;
					filter += filterClause_end;				
				}
			}

			return filter;
		}

		private int ProcessHierarchy()
		{
			// Re-parents a newly inserted discussion response under the item whose UNID or
			// Computed_Key equals ParentUNID, by rewriting its Ordering and ThreadID. It returns 0
			// when there is nothing to do or on success, and -1 when the parent is missing or an
			// error occurs.
			string	strViewFields		= "";
			string	strSearch			= "";
			string	parentUNID			= "";
			string	ordering			= "";
			string	parentOrdering		= "";
			int		ret					= 0;

			
			if ( m_wssObject.wssType != WSSBaseType.DiscussionForum ){
				return ret;
			}

			try{

				if ( m_CurrentItemID == null ) {
					return ret;
				}

				// The freshly inserted item is found by its numeric ID.
				strSearch				= "<Where><Eq><FieldRef Name=\"ID\" /><Value Type=\"Counter\">" + m_CurrentItemID.ToString() + "</Value></Eq></Where>";

				//search parentUNID in add list...Get PARENTUNIDField
				ISPListField	PARENT_UNIDField		= m_ListFieldCollection.GetItem(PARENT_UNID);
				// Items with no ParentUNID value are main topics and are left alone.
				if( PARENT_UNIDField == null || PARENT_UNIDField.Value == null ){
					return ret;
				}

				//get other fields first...
				strViewFields	= "<FieldRef Name=\"" + ORDERING + "\" /><FieldRef Name=\"" + THREAD_ID + "\" />";
				parentUNID				= PARENT_UNIDField.Value.ToString();					

				string[] fieldsName = new string[1] { ORDERING };

				// Reads the new item's own Ordering; WSSLookUP returns null entries for missing
				// columns.
				string[] arrString = WSSLookUP(fieldsName , strViewFields, strSearch);
						
				ordering = arrString[0];

				// The first four characters are read as a number and bumped by 1000 plus the
				// insert count. For example, "1234…" with m_InsertCount 1 becomes "2235…".
				int i = Convert.ToInt32(ordering.Substring(0,4));
				m_InsertCount++;
				i = i + 1000 + m_InsertCount;
				ordering = ordering.Remove(0,4);
				ordering = ordering.Insert(0 , Convert.ToString(i));

				ISPListField	COMPUTED_KEYField		= m_ListFieldCollection.GetItem(COMPUTED_KEY);

				string[] fieldsName1 = new string[2] { ORDERING, THREAD_ID };
				string parentThread = "";
				string escapedParentUNID = System.Security.SecurityElement.Escape( parentUNID );

				// The parent is searched by Computed_Key when that field exists, and by UNID when
				// it does not or when nothing is found. The UNID is XML-escaped into the CAML
				// value.
				if ( COMPUTED_KEYField != null )
				{
					strSearch			= "<Where><Eq><FieldRef Name=\"" + COMPUTED_KEY + "\" /><Value Type=\"Text\">" + escapedParentUNID + "</Value></Eq></Where>";
					arrString			= WSSLookUP(fieldsName1, strViewFields, strSearch);
					parentOrdering		= arrString[0] == null?"":arrString[0] ;
					parentThread	    = arrString[1] == null?"":arrString[1] ;
				}

				// The UNID search repeats the lookup whenever the Computed_Key search yielded
				// neither ordering nor thread.
				if ( COMPUTED_KEYField == null || ( (parentOrdering == null || parentOrdering == "") && (parentThread == null || parentThread == "") ) )
				{
					strSearch			= "<Where><Eq><FieldRef Name=\"" + UNID + "\" /><Value Type=\"Text\">" + escapedParentUNID + "</Value></Eq></Where>";
					arrString			= WSSLookUP(fieldsName1, strViewFields, strSearch);
					parentOrdering		= arrString[0] == null?"":arrString[0] ;
					parentThread	    = arrString[1] == null?"":arrString[1] ;
				}
				
				// No ordering and no thread means no parent. The caller deletes the inserted item
				// on -1.
				if ( parentOrdering == null || (parentOrdering.Length == 0 && parentThread.Length == 0) ){
					// the parent document was not found
					ret = -1;
					return ret;
				}

				// only connect the response if it does not already belong to the parent
				if ( ordering.IndexOf( parentOrdering ) != -1 || parentOrdering.Length == 0 ) {
					return ret;
				}

				// Prefixing the parent's ordering nests the item one level down. A 14-character
				// parent plus a 14-character own ordering gives 28 characters, which IsResponse
				// recognises.
				string batchOrdering					= parentOrdering + ordering;

				//process...
				XmlDocument batchDoc    = new XmlDocument() ;
				XmlElement batchNode    = batchDoc.CreateElement("Batch") ;

				batchNode.SetAttribute("OnError", "Continue");
				batchNode.SetAttribute("ListVersion", "1");

				string strMethod    =  "<Method ID='1' Cmd='Update'><<fieldlist>></Method>";
				string xmlInnerString = "";

				xmlInnerString = "<Field Name='ID'>" + m_CurrentItemID.ToString() + "</Field><Field Name='Ordering'>" + batchOrdering + "</Field><Field Name='ThreadID'>" + parentThread + "</Field>";

				xmlInnerString         = strMethod.Replace("<<fieldlist>>", xmlInnerString );
				batchNode.InnerXml    = xmlInnerString ;

				//get read only fields before update list
				System.Data.DataRow roFields =  GetReadOnlyFields();

				// Modified and Editor were read just before this update so that
				// UpdateSystemAtributes can restore the values this write changes.
				XmlNode rsNode       = m_ListService.UpdateListItems(m_CurrentListID , batchNode );
						
				//error checking
				XmlNode methodNode    = rsNode.FirstChild ;
				XmlNode rowNode       = methodNode.FirstChild ;
				// Same Result-code check as in WSSListOperation.
				if ( rowNode.InnerXml.CompareTo("0x00000000") != 0){
					// error
					XmlNode xn_errorText = rowNode.NextSibling;
					throw new System.Exception(xn_errorText.InnerXml);						
				}

				// update read-only fields after previous change
				UpdateSystemAtributes(roFields);

			}catch(System.Exception soape){
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);

				ret  = -1;
			}

			return ret;
		
		}
	
		private string[] WSSLookUP( string[] selectColumns, string selectClause, string whereClause)
		{
			// Returns one value per requested column, taken from the first matching row. Entries
			// stay null for columns the row lacks, and the whole result is null when the data node
			// has only whitespace.
			int aLen = selectColumns.Length;
			string[] strReturn = new string[aLen] ;

			try
			{
				// V3 discussions read row 0 of the plugin query. An empty table throws, and the
				// catch returns the unfilled array.
				if ( IsSPV3Discussion() )
				{
					DataSet	ds = QuerySPV3Discussion( whereClause );
					if ( ds.Tables != null ) {
						if ( ds.Tables[0].Rows != null ) {
							for( int j = 0 ; j < selectColumns.Length ; j ++ )
							{
								strReturn[j] = ds.Tables[0].Rows[0][selectColumns[j]].ToString();
							}
						}
					}
				}
				else
				{

					XmlDocument doc					= new XmlDocument() ;
					XmlElement queryTag				= doc.CreateElement(  QUERY);
					XmlElement viewFieldTag			= doc.CreateElement("ViewFields");
					XmlElement queryOption			= doc.CreateElement("QueryOptions");
					queryTag.InnerXml				= whereClause;
					viewFieldTag.InnerXml			= selectClause;
					string strQueryOption						= string.Empty;
					// In folder mode the lookup is scoped to subFolder/m_FolderPath, escaped for
					// XML.
					if ( IsSPV3ListFolders() )
					{
						string subFolderPath		= string.Empty;
						if( !string.IsNullOrEmpty( m_wssObject.subFolder )) {
							subFolderPath = m_wssObject.subFolder;
						}
						if( !string.IsNullOrEmpty( m_FolderPath )) {
							if( subFolderPath != string.Empty )
								subFolderPath += SLASH ;
							subFolderPath += m_FolderPath;
						}

						if ( subFolderPath != string.Empty ) 
						{
							strQueryOption = FOLDER_TEMPLATE.Replace( "<<subFoldername>>" , System.Security.SecurityElement.Escape( subFolderPath ) );
						}
					}
                    
					queryOption.InnerXml			= strQueryOption;

					string rowLimit					= "100000";
					XmlNode rsNode					= ecKGetListItems( m_CurrentListID, null, queryTag, viewFieldTag, rowLimit, queryOption, "" );

					XmlNode node					= null;
					// The first non-whitespace child of the result is the data container; a null
					// result throws into the catch.
					foreach ( XmlNode dsNode in rsNode){
						if ( dsNode.NodeType != XmlNodeType.Whitespace ){
							node = dsNode;
							break;
						}
					}

					if ( node != null )
					{
						int nTotal = node.ChildNodes.Count;
						int i = 0;
						XmlNode rowNode        = null;
						do
						{
							// whitespace...
							rowNode = node.ChildNodes[i];
							if ( rowNode.NodeType != XmlNodeType.Whitespace ){
								break;
							}
								
							i++;
							
						}while(i < nTotal);

						// All children were whitespace, so there is no row to read.
						if ( rowNode.NodeType == XmlNodeType.Whitespace && i >= nTotal ) 
						{
							return null;
						}

						if ( rowNode.Attributes != null )
						{
							for(int j = 0 ; j < rowNode.Attributes.Count ; j ++ )
							{
								// Attribute names lose their "ows_" prefix and are matched exactly
								// against the requested column names.
								string nodeName = rowNode.Attributes[j].Name.Replace("ows_","") ;

								for( int k = 0 ; k < aLen ; k ++ )
								{
									if ( nodeName.CompareTo(selectColumns[k]) == 0 ){
										strReturn[k] = rowNode.Attributes[j].Value.ToString();
										break;
									}                        
								}
							}
						}
					}
				}
			}catch(System.Exception soape) {
				// Errors are recorded but not printed, and the partly filled array is still
				// returned.
				SetErrorMessage( "Error Message: " + soape.Message);
			}	

			return strReturn ;
		}

		
		public void DigestReturnXML( XmlNode rsNode )
		{
			try{
				// Reads ows_ID from each returned row. When several rows carry one, the last one
				// read becomes m_CurrentItemID.
				foreach ( XmlNode rsDataNode in rsNode ){
					if ( rsDataNode.NodeType != XmlNodeType.Whitespace ) {
		
						foreach ( XmlNode node in rsDataNode ){
							if ( node.Attributes != null ) {
								for( int i = 0 ; i < node.Attributes.Count ; i ++ )
								{
									string nodeName = node.Attributes[i].Name;
									if( nodeName.CompareTo("ows_ID") == 0){
										m_CurrentItemID = node.Attributes[i].Value;
										break;
									}
								}

							}
						}
					}
				}

			
			}catch(System.Exception soape){
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);
			}

		}

		public void ClearItemAttachments()
		{ 

			// Deletes every attachment of the current item. Exceptions are not caught here and
			// reach the caller's handler.
			XmlNode attachmentCollection = m_ListService.GetAttachmentCollection(m_CurrentListID, m_CurrentItemID);
			string fileURL;
			foreach(XmlNode xmlAttach in attachmentCollection){
				fileURL = xmlAttach.InnerText;
				m_ListService.DeleteAttachment(m_CurrentListID, m_CurrentItemID, fileURL);
			}
		}

		#region attachment operations  ///////////////////////////////////////////////////
		public long Upload(string FromFileName,
							string asFileName, bool bVirtualAttachment, string strVersionSuffix, bool bDarftFlag)
		{
			//upload attachment file

			long		ret;
			// Attaches a local file to the current item under a name derived from the File Name
			// pattern. The file may first be rewritten with resolved attachment and doc links.
			// Same-named attachments are replaced, and the local file is deleted afterwards.
			// Returns 0 or -1.
			ret			= 0;

			System.Net.WebClient client = new System.Net.WebClient();
			client.Credentials          = m_UserCredential;
			XmlDocument inBoundParams	= new XmlDocument();

			try{
				string fileContent			= "";
				string tmpItemID			= m_CurrentItemID;
				
				// parsing the given fielname so we have the valid filename to be transfered
				// Find the directory seperator and filename

				int nPos = FromFileName.LastIndexOf('\\' );
				// The short name is taken after whichever separator comes last. For example,
				// "C:\tmp\note.html" gives "note.html".
				int nPos2 = FromFileName.LastIndexOf('/' );
				string strShortFileName = FromFileName;
				if( nPos > -1 || nPos2 > -1 )
				{
					strShortFileName = FromFileName.Substring( ( nPos2 > nPos )?(nPos2+1):(nPos+1) ); 
				}

				//substitute filename
				string destFileName		= "";
				string destFilePath		= "";			
				string destExt			= "";
				string destPreName		= "";
				string destSufName		= "";				
				string sourceFileName	= strShortFileName;
				string rawFileName		= m_strComputedFileName;
				int nIndex0;

				if ( rawFileName.Length > 0 ) 
				{
					int nPosition = rawFileName.IndexOf("<<file>>"); 
					if ( nPosition != -1 ) {
						destPreName = rawFileName.Substring(0,nPosition);
						destSufName = rawFileName.Substring(nPosition+8);// <<file>> 8 letters

						destPreName = destPreName.TrimStart( ' ' );
						for( int i = 0 ; i < arInvalidChars.Length ; i ++ )
						{
							destPreName = destPreName.Replace(arInvalidChars[i] , REPLACEMENT_CHAR );
							destSufName = destSufName.Replace(arInvalidChars[i] , REPLACEMENT_CHAR );
						}

					}
					nIndex0 = FromFileName.LastIndexOf('\\');
					if (nIndex0 >= 0){
						destFilePath = FromFileName.Substring(0, nIndex0);
						destFilePath += "\\";
					}	
					// Only the last dot separates the extension; a name without a dot has none.
					nIndex0 = sourceFileName.LastIndexOf('.');

					if (nIndex0 >= 0){
						destExt = sourceFileName.Substring(nIndex0);
						destFileName = sourceFileName.Substring(0, nIndex0);
					}else{
						destFileName = sourceFileName;
					}


					//add suffix for the "virtual" attachment
					if (bVirtualAttachment) {

						string normalizedFileName = rawFileName.Replace("<<file>>", "");
						if (normalizedFileName.Length > 0){
							rawFileName = normalizedFileName;
						}

						rawFileName     += m_strSuffix;

					} else {

						rawFileName     = rawFileName.Replace("<<file>>", destFileName);

					}

					// For an ordinary attachment the name becomes "Ref-note-v.html", with
					// characters from arInvalidChars replaced by '_' and the source directory put
					// back in front.
					sourceFileName = rawFileName + destExt;
					sourceFileName = sourceFileName.TrimStart( ' ' );
					for( int i = 0 ; i < arInvalidChars.Length ; i ++ )
					{
						sourceFileName = sourceFileName.Replace(arInvalidChars[i] , REPLACEMENT_CHAR );
					}
					sourceFileName = destFilePath + sourceFileName;
				}

				//load file content into string variable
				byte [] bytes;
				try{

					// Virtual attachments, other than MHT uploads, are rewritten in place.
					// Attachment tags are resolved first, then doc-link tags, and the result is
					// written back to the same file before its bytes are read.
					if ( bVirtualAttachment && m_nUploadType != UPLOAD_TYPE_MHT ) {
						
						string strContent		= "";
						string sURI				= HttpUtility.HtmlEncode(FromFileName);
						int nIndex				= sURI.LastIndexOf( "." );
						string strFileType		= sURI.Substring( nIndex + 1 );
						System.IO.TextReader reader = new System.IO.StreamReader(FromFileName);
						fileContent = reader.ReadToEnd();

						strContent				= fileContent;

						int nStart				= 0;
						int nLength				= fileContent.Length;
						bool bReturn			= true;
						
						while ( nStart < nLength ) {
							// The file type is the text after the last dot. "html" produces HTML
							// links and "rtf" produces RTF links; other types replace each tag
							// with nothing.
							bReturn				= ReplaceEckAttachTag( ref strContent, strFileType , destPreName, destSufName, ref nStart );
							if ( !bReturn ) {
								break;
							}
							nLength				= strContent.Length;
						}
						nStart					= 0;
						nLength					= strContent.Length;
						while ( nStart < nLength ) {
							// Each call resolves one tag and moves nStart past it; false means no
							// tag remains.
							bReturn				= ReplaceEckDocLinkTag( ref strContent, ref nStart );
							if ( !bReturn ) {
								break;
							}
							nLength				= strContent.Length;
						}
		
		
						reader.Close();
						
						System.IO.TextWriter writer = new System.IO.StreamWriter(FromFileName);
						writer.Write(strContent);
						writer.Close();
					}

					// The whole file is read into memory for the base64 conversion.
					System.IO.FileStream	fileStream	= new System.IO.FileStream( FromFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read );
																			
					bytes						= new byte[fileStream.Length];
												
					fileStream.Read( bytes, 0 , (int)fileStream.Length );


					fileStream.Close();
				
				}catch(System.Exception soape){
					SetErrorMessage( "Error: " + soape.Message);
					System.Console.WriteLine("{0}" , m_ErrorMessage);
				
					return -1;
				}
				

				string strBase64Content;
				try{
					strBase64Content = Convert.ToBase64String(bytes, 0, bytes.Length);
				}
				catch( ArgumentNullException ){ 
					SetErrorMessage( "Error: Binary data array is null.");
					System.Console.WriteLine(m_ErrorMessage);
				
					return -1;
				}	

				// Existing attachments are matched on the short source name, for example
				// "note.html", not on the transformed name.
				XmlNode rsNode	= m_ListService.GetAttachmentCollection( m_CurrentListID , tmpItemID);
				int	nCount		= 0;
				int nTotal		= rsNode.ChildNodes.Count;
				// remove file with the same file-name
				for( nCount = 0; nCount < nTotal; nCount++ ) {
					if ( rsNode.ChildNodes[nCount].InnerXml.EndsWith( strShortFileName )) {
						m_ListService.DeleteAttachment(m_CurrentListID, tmpItemID, rsNode.ChildNodes[nCount].InnerXml );
					}
				}

				string filePath;

				// file name transformation
				if (m_bApplyTransformation || bVirtualAttachment) {
					// The transformed name is used when transformation is on or the upload is
					// virtual; otherwise the original path is passed on.
					filePath     = sourceFileName;
				} else {
					filePath     = FromFileName;
				}
				
				//get read only fields before update list
				filePath = GetSPValidFileName(filePath);
				// Modified and Editor are captured before AddAttachment so they can be restored,
				// since adding an attachment counts as an item change.
				System.Data.DataRow roFields =  GetReadOnlyFields();

				m_ListService.AddAttachment(m_CurrentListID , tmpItemID , filePath, Convert.FromBase64String(strBase64Content) );				

				//update read only field

				if( roFields != null )
				{
					UpdateSystemAtributes( roFields );
				}

			}catch(System.Web.Services.Protocols.SoapException soape){
				SetErrorMessage( "Message: " + soape.Message + "\nDetail: " + soape.Detail.InnerText);
				System.Console.WriteLine(m_ErrorMessage);
				
				return -1;
			}
			catch(System.Exception soape){
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);
				
				ret = -1;

			}

			try{
				// Reached after success and after general exceptions, but not after the early
				// returns above. In those cases the local file is kept.
				if (System.IO.File.Exists(FromFileName)){
					// upload file so, remove physical file..
					System.IO.File.Delete(FromFileName);
				}			
			}catch(System.Exception soape){
				System.Console.WriteLine(soape.Message);
			}
		
			return ret;

		}

		public void Download(	string sFileName,
							string ToFileName)
		{
			//get the URL address of this attachments collection
			
			string	strLink	= "";
			string	strAttachmentURL = "";
			int		nURLLength	= 0;
			// Finds the cached attachment URL ending with sFileName and downloads it with the
			// stored credentials. HasAttachments must have filled the cache for this item.
			int		nFileNameLength	= sFileName.Length;


			try{


				System.Net.WebClient client			= new System.Net.WebClient();

				client.Credentials					= m_UserCredential;

				// URLs shorter than the file name cannot end with it and are skipped before the
				// tail comparison.
				for(int i = 0; i < m_AttachmentCount; i++){
										
					strAttachmentURL = m_Attachments[i];
										
					nURLLength = strAttachmentURL.Length;

					if(nURLLength < nFileNameLength){
						continue;
					}

					string strURLTail = strAttachmentURL.Substring( nURLLength - nFileNameLength);
					if(strURLTail.CompareTo( sFileName ) == 0){
						// If nothing matched, strLink stays empty and DownloadFile throws into the
						// catch.
						strLink = strAttachmentURL;
						break;
					}							
				}

				// download the file...

				client.DownloadFile(strLink, ToFileName);

			}catch(System.Exception soape){
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);
				
			}

			
		}

		#endregion ////////////////////////////////////////////////////////////



		public long Insert()
		{
			// The four public operations are thin wrappers that pass their command string to
			// WSSListOperation.
			return WSSListOperation(INSERT);
		}

		public long Update()
		{
			return WSSListOperation(UPDATE);
		}

		public long Delete()
		{
			return WSSListOperation(DELETE);
		}

		public long Query()
		{
			return WSSListOperation(QUERY);
		}


		//following function re-arrange XmlDoc
		private long GetFieldListString(ref string xmlInnerString, string OpCode )
		{
			// Builds the concatenated Field elements for the batch from fields whose ValueSet is
			// true. It also fills the permission arrays and folder levels as side effects, then
			// creates category folders.
			long ret							= 0;

			DateTime dtTime						=DateTime.Now;

			// reset the unmapped columns
			for( int nInd = 1 ; nInd < m_arrCategory.Count ; nInd ++ )
				m_arrCategory[nInd] = ECK_NOT_MAPPED ;
		
			try{

				// nCount2 counts down from the number of role fields, so nIndex numbers mapped
				// PERM__ fields 0, 1, 2… in collection order.
				int nCount = m_ListFieldCollection.GetItemCount();
				int nCount2 = m_nLogicalFieldCount;
				
				for( int i = 0 ; i < nCount ; i++ ) 
				{
					ISPListField listField = m_ListFieldCollection.GetItem(i);

					if ( listField.IsMapped && listField.ColumnName.StartsWith( "PERM__" ) )
					{
						// A mapped role field without a value still takes its slot but leaves the
						// array entry untouched.
						int nIndex = m_nLogicalFieldCount - nCount2 ;
						if( listField.Value != null ) 
						{
							m_strArrRoleDef[nIndex] = listField.InternalName.Remove(0, 6);
							m_strArrUserlist[nIndex] = listField.Value.ToString() ;
							m_bItemLevelPermission = true;
						}
						nCount2 -- ;
					} 
					else 
					{
					
						// Content-type records always write the content type name, so new items
						// get the right type.
						if ( m_wssObject.isContentType && listField.ColumnName == FIELD_CONTENT_TYPE ) {
							listField.Value = m_wssObject.contentTypeName;
							listField.ValueSet = true;
						}
											

						if(listField.ColumnName.StartsWith( ECK_LIST_SUB_FOLDER ) ) {

							// extract the index
							if( listField.IsMapped == true ) {
								//get from the last space
								int nLevel = System.Convert.ToInt32(listField.ColumnName.Substring(listField.ColumnName.LastIndexOf(" ") + 1));
								// Level values lose the listed characters. '/' is among them but
								// '\' is not, so "X\Y" survives for CreateCategoryFolders to split
								// into nested folders.
								string strValue = "";
								if( listField.Value != null ) {
									strValue = (listField.Value.ToString()).Trim() ;
								} else {
									strValue = "";
								}
								if( strValue.Length > 0 ) 
								{
									// Each listed character becomes REPLACEMENT_CHAR '_'.
									char[]	disallowedChars			= { '~', '#', '%', '&', '*', '{', '}', '|', ':', '"', '<', '>', '/', '?' };
									for( int j = 0; j < disallowedChars.Length; j ++ ) 
									{
										strValue = strValue.Replace(disallowedChars[j], REPLACEMENT_CHAR );
									}
								}
								m_arrCategory[nLevel] = strValue;
							}
						} else if( String.Compare( listField.ColumnName, FIELD_FOLDERPATH, true ) == 0 ){
							//to skip the internal path
							continue;
						} else if(listField.ReadOnly == false || OpCode == INSERT || ((OpCode == UPDATE || OpCode == DELETE) && listField.PrimaryKey == true) ) {
							// FOLDERPATH is skipped because WSSListOperation handles it. A field
							// is written when it is writable, on any insert, or when it is the
							// primary key of an update or delete; Attachments and File Name are
							// never written as columns.
							if(listField.ValueSet == true && listField.ColumnName.CompareTo("Attachments") != 0 && 
								listField.ColumnName.CompareTo(ECK_CUST_COMPUTED) != 0) {
													

								string xmlAttrTypeTemplate;

								// The internal name is HTML-encoded so that quotes or angle
								// brackets cannot break the attribute.
								xmlAttrTypeTemplate		= XML_ATTR_TYPE_TEMPLATE.Replace("<<fieldname>>", HttpUtility.HtmlEncode(listField.InternalName) );
								string fldVal;

								if(listField.Value == null) {
									fldVal = "";
								}else{
									// Dates are written as yyyy-MM-ddTHH:mm:ss with the 'T'
									// replaced by a space.
									if (listField.Value.GetType().IsInstanceOfType(dtTime)) {
										fldVal = ((DateTime)listField.Value).ToString("s");
										fldVal = fldVal.Replace("T"," ");
									}else{
										if (listField.DataType.CompareTo("User") == 0) {
											// Users are resolved to their numeric ID; an unknown
											// user leaves the field out of the batch.
											fldVal	= GetUserID(listField.Value.ToString());
											if (fldVal.Length < 1) {
												continue; //not found.
											}
										} else if ( listField.DataType.CompareTo("Lookup") == 0 ) {
											
											// Lookup text is resolved to the ID of the matching
											// item in the target list; no match leaves the field
											// out with a console note.
											fldVal = GetLookupIndex(listField.ColumnName, listField.Value.ToString());
											if ( fldVal.Length < 1 ) {
												Console.WriteLine( "The value '{0}' specified for field '{1}' could not be found on the lookup target", listField.Value, listField.DisplayName );
												continue; //not found.
											}

										} else if ( listField.DataType.CompareTo("MultiChoice") == 0 ) {
											// "Red;Blue" becomes "Red;#Blue" and is then wrapped
											// as ";#Red;#Blue;#". A single value "Red" has no ";#"
											// and stays "Red".
											fldVal = HttpUtility.HtmlEncode(listField.Value.ToString().Replace(";", ";#") );
											if ( fldVal.Length == 0 ) {
												continue;
											}

											// escape
											if (fldVal.IndexOf(";#") > -1){
												fldVal = ";#" + fldVal + ";#";
											}
										} else if ( listField.DataType.CompareTo("Boolean") == 0){
											// An empty string or "0" is written as "0", and any
											// other text, for example "true", as "-1".
											if (listField.Value.ToString().Length > 0 && listField.Value.ToString() != "0") {
												fldVal = "-1";
											} else {
												fldVal = "0";
											}

										} else {													
											
											// Text values are marked HTMLEncode="TRUE"; this
											// replacement consumes the placeholder before the
											// general one below.
											xmlAttrTypeTemplate = xmlAttrTypeTemplate.Replace("<<Attr>>", "HTMLEncode = \"TRUE\"" ) ;

											fldVal = listField.Value.ToString();

											// Control characters below 32 other than tab, line
											// feed and carriage return become spaces, since they
											// are not allowed in XML.
											for( int fldValI = 0 ; fldValI < 32 ; fldValI ++ ) {
												if( fldValI != 0x9 && fldValI != 0xa && fldValI != 0xd ) {
													char fldValChar = (char)fldValI;
													fldVal	= fldVal.Replace( fldValChar, ' ' );
												}
											}

											fldVal = HttpUtility.HtmlEncode(fldVal);
										}
									}

								}

								// For non-text types the attribute placeholder is simply removed.
								xmlAttrTypeTemplate = xmlAttrTypeTemplate.Replace("<<Attr>>", "" ) ;
								xmlAttrTypeTemplate = xmlAttrTypeTemplate.Replace("<<fieldtype>>", listField.DataType );
								xmlAttrTypeTemplate = xmlAttrTypeTemplate.Replace("<<value>>", fldVal);
								xmlInnerString += xmlAttrTypeTemplate ;
								// Clearing ValueSet stops the same value being sent again by a
								// later call.
								listField.ValueSet = false;

							}						
						}
					}
				}
				// Category folders are created after the level values have been collected above.
				CreateCategoryFolders();

			}catch(System.Exception soape){
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);

				ret = -1;
			}

			return ret;
		}

		public long OpenRecordSet()
		{
			// Call after Query so that m_Max reflects the new result.
			Initialize();
			return 0;
		}

		//for Read OLE DB way...
		public IEnumerator RecordSetIP
		{
			get
			{
				// The record set is its own enumerator.
				return this;
			}
		}

		public long CloseRecordSet()
		{
			Close();
			return 0;
		}

		public ListFieldCollection ListFieldCollectionMember
		{ 	
			get
			{
				return m_ListFieldCollection;
			}	
		}

		public XmlNode NodeListItems
		{ 	
			get
			{
				return m_NodeListItems;
			}	
		}

		public string GetUserID( string strUserName )
		{
			// Loads every user of the web on each call and matches strUserName case-insensitively
			// against Name or LoginName. It returns the ID attribute, or "" when there is no match
			// or the call fails.
			string	retValue	= "";
		
			kauaiUserGroup.UserGroup		userGroup	= new kauaiUserGroup.UserGroup();
			userGroup.Credentials						= m_UserCredential;
			userGroup.Url                               = m_Site + USER_SERVICE;

			try{	
				XmlNode      allUsers      = userGroup.GetAllUserCollectionFromWeb();
				XmlNode      userNode         = allUsers.FirstChild;

				string userName;
				string loginName;
				foreach (XmlNode suNode in userNode){
					userName         = suNode.Attributes["Name"].Value;
					loginName        = suNode.Attributes["LoginName"].Value;


					// ToUpper on both sides makes the comparison case-insensitive.
					if ((userName.ToUpper().CompareTo(strUserName.ToUpper()) == 0) ||
						(loginName.ToUpper().CompareTo(strUserName.ToUpper()) == 0)) 
					{
						retValue         = suNode.Attributes["ID"].Value;
						break;
					}
				}
			}catch(System.Web.Services.Protocols.SoapException soape){
				SetErrorMessage( "Error Message: " + soape.Message + "\nDetail: " + soape.Detail.InnerText);
				System.Console.WriteLine(m_ErrorMessage);
				retValue		= "";

			}
			catch(System.Exception soape){
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);
				retValue		= "";

			}

			return retValue;
		}

		public string GetUserName(string strUserID)
		{
			// The reverse of GetUserID: an exact ID match returns the user's Name, and anything
			// else returns "".
			string retValue = "";
		
			kauaiUserGroup.UserGroup      userGroup  = new kauaiUserGroup.UserGroup();
			userGroup.Credentials                  = m_UserCredential;

			userGroup.Url                        = m_Site + USER_SERVICE;

			try{
			
				XmlNode      allUsers      = userGroup.GetAllUserCollectionFromWeb();
				XmlNode      userNode         = allUsers.FirstChild;

				foreach (XmlNode suNode in userNode){
					if (suNode.Attributes["ID"].Value.CompareTo(strUserID) == 0) {
						retValue         = suNode.Attributes["Name"].Value;
						break;
					}
				}
			}catch(System.Web.Services.Protocols.SoapException soape){
				SetErrorMessage( "Error Message: " + soape.Message + "\nDetail: " + soape.Detail.InnerText);
				System.Console.WriteLine(m_ErrorMessage);
				retValue = "";

			}
			catch(System.Exception soape){
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);
				retValue = "";

			}

			return retValue;
		}

		public string GetLookupIndex(string strLookupFld, string strLookupVal )
		{
			// Turns a lookup's shown text into the ID of the item in the target list. It returns
			// "" when the field, the item or the service call is not found.
			XmlDocument    doc                  = new XmlDocument();
			XmlElement     vFields              = doc.CreateElement("ViewFields");
			XmlNode        query                = doc.CreateElement(  QUERY);
			XmlNode        queryOptions         = null;
			string         strRowLimit          = "10000";

			try{
				// The schema's first child holds the fields, which are matched by DisplayName.
				// ShowField and List give the shown column and the target list.
				XmlNode        ListLookup           = m_ListService.GetList(m_CurrentListID);
				XmlNode        schemaSubNode        = ListLookup.FirstChild;
				foreach(XmlNode schemaSubSubNode in schemaSubNode)
				{

					// lookup ...
					if((schemaSubSubNode.Attributes["DisplayName"] != null ? schemaSubSubNode.Attributes["DisplayName"].Value : "" ) == strLookupFld)
					{
						// lookup field name
						string strField                      = schemaSubSubNode.Attributes["ShowField"].Value.ToString();

						// lookup list
						string strList                       = schemaSubSubNode.Attributes["List"].Value.ToString();

						vFields.InnerXml = REF_FIELD_TEMPLATE.Replace("<<fieldname>>", strField) ;

						string Filter = LOOKUP_QRY_TEMPLATE.Replace("<<fieldname>>", strField);
						Filter = Filter.Replace("<<fieldtype>>", "Text" );
						// The query value is passed through XMLInvalidCharReplace, but the match
						// below compares the original text exactly.
						Filter = Filter.Replace("<<fieldvalue>>", XMLInvalidCharReplace(strLookupVal) );
						query.InnerXml = Filter;
						
						XmlNode retNode  = ecKGetListItems(strList, null, query, vFields, strRowLimit, queryOptions, "");

						foreach ( XmlNode rsNode in retNode){
							if ( rsNode.NodeType == XmlNodeType.Whitespace ){
								continue;
							}
							foreach ( XmlNode aRowNode in rsNode ){
								if(aRowNode.Attributes == null) continue;
								// The first row whose shown column equals the value gives the ID.
								if(strLookupVal == aRowNode.Attributes["ows_"+strField].Value)
								{
									return aRowNode.Attributes["ows_ID"].Value;
								}
							}

						}
					}
				}
			}catch(System.Web.Services.Protocols.SoapException soape){
				SetErrorMessage( "Error Message: " + soape.Message + " Detail: " + soape.Detail.InnerText);
				System.Console.WriteLine(m_ErrorMessage);

			}catch(System.Exception soape){
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);
			}

			return "";
		}

		public string GetLookupValue(string strLookupFld, string strLookupIdx )
		{
			// The reverse of GetLookupIndex. It reads up to 10000 items of the target list with an
			// empty query and returns the shown value of the item whose ID matches, or ""
			// otherwise.
			try{
				XmlDocument  doc                  = new XmlDocument();
				XmlElement   vFields              = doc.CreateElement("ViewFields");
				XmlNode      query                = doc.CreateElement(  QUERY );
				XmlNode      queryOptions         = null;
				string       strRowLimit          = "10000";

				XmlNode      ListLookup           = m_ListService.GetList(m_CurrentListID);
				XmlNode	     schemaSubNode        = ListLookup.FirstChild;

				foreach(XmlNode schemaSubSubNode in schemaSubNode){

					if((schemaSubSubNode.Attributes["DisplayName"] != null?schemaSubSubNode.Attributes["DisplayName"].Value:"") == strLookupFld){

						string strField                      = schemaSubSubNode.Attributes["ShowField"].Value.ToString();
						// lookup list
						string strList                       = schemaSubSubNode.Attributes["List"].Value.ToString();

						vFields.InnerXml = REF_FIELD_TEMPLATE.Replace("<<fieldname>>", strField) ;

						// No filter is sent, so the matching is done on the client side by ID.
						XmlNode	retNode  = ecKGetListItems( strList, "", query, vFields, strRowLimit, queryOptions, "" );

						if ( retNode != null ) {
							foreach ( XmlNode rsNode in retNode ){
								if ( rsNode.NodeType != XmlNodeType.Whitespace ){
									foreach ( XmlNode aRowNode in rsNode ){
										if ( aRowNode.Attributes == null ) continue;
										// IDs are compared as strings, so the index text must
										// match exactly.
										if(strLookupIdx == aRowNode.Attributes["ows_ID"].Value)
										{
											return aRowNode.Attributes["ows_"+strField].Value;
										}
									}
								}
							}
						}
					}
				}

			}catch(System.Web.Services.Protocols.SoapException soape){
				SetErrorMessage( "Error Message: " + soape.Message + " Detail: " + soape.Detail.InnerText);
				System.Console.WriteLine(m_ErrorMessage);
			}
			catch(System.Exception soape){
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);
			}

			return "";
		}

		private string CreateCategoryFolders()
		{
			// WSS 3.0: create the folders based on the category fields of the mapping table
			if(m_SiteVersion == SPSiteVersion.V3 && m_wssObject.wssType != WSSBaseType.DiscussionForum)
			{
				// Applies only to V3 lists other than discussions. An m_FolderPath that is already
				// set is returned unchanged and no folders are created.
				if( m_FolderPath != null && m_FolderPath.Length > 0 ) 
				{
					return m_FolderPath ;
				}
				else
				{
					// The exists code is accepted alongside success, so re-creating a folder that
					// is already present does not fail.
					string strReturn	= "";
					string strSuccessCode	= "0x00000000";
					string strFolderExistsCode = "0x8107090d"; // folder already existing skip to the next
					int start			= 1;
					int numLevel		= 1 ;

					if ( m_wssObject.subFolder != null && m_wssObject.subFolder.Length > 0 ) 
					{
						m_FolderPath = m_wssObject.subFolder ;
					}

					// Removes unmapped or empty levels and appends them at the end, shifting the
					// mapped ones left. ["<UNUSED>","A","<UNMAPPED>","B"] becomes
					// ["<UNUSED>","A","B","<UNMAPPED>"] with start ending at 3.
					for ( ; numLevel <= m_MaxCategoryLevels; ++numLevel ) 
					{
						if(m_arrCategory[start].ToString().CompareTo( ECK_NOT_MAPPED ) == 0 || m_arrCategory[start].ToString().Length == 0 ) 
						{		
							m_arrCategory.RemoveAt(start);
							m_arrCategory.Add(ECK_NOT_MAPPED);
						} else {
							start ++;
						}
					}
				
					// now create the folder based on the categories...
					if( start > 1 )
					{
						// Mapped levels are now at indices 1..start-1.
						int nMarker = start;

						for ( start = 1; start < nMarker; start++ ) 
						{
							string strFolderName = m_arrCategory[start].ToString();		

							while( strFolderName.Length > 0 ) 
							{
								string strPath = "";
								// A level value is split on backslashes, so "X\Y" creates X and
								// then X/Y. A backslash at position 0 is not split because the
								// test is nPos > 0.
								int nPos = strFolderName.IndexOf( "\\" );
								if( nPos > 0 ) 
								{									
									strPath = strFolderName.Substring(0, nPos);
									strFolderName = strFolderName.Substring( nPos +1 ) ;
								} 
								else 
								{
									strPath = strFolderName ;
									strFolderName = "";
								}

								if( m_FolderPath != null && m_FolderPath.Length > 0 ) 
								{
									m_FolderPath = m_FolderPath + "/" + strPath  ;
								} 
								else
								{
									m_FolderPath = strPath;								
								}

								XmlDocument doc = new XmlDocument();

								XmlElement batchNode = doc.CreateElement("Batch");
								batchNode.SetAttribute("OnError", "Continue");
								batchNode.SetAttribute("PreCalc", "TRUE" );
								batchNode.SetAttribute("ListVersion", "0");
								batchNode.SetAttribute("ViewName", "");

								// FSObjType 1 makes the new item a folder. BaseName is the escaped
								// cumulative path, so each segment is created inside the previous
								// one.
								batchNode.InnerXml ="<Method ID=\"1\" Cmd=\"New\"><Field Name=\"ID\">New</Field><Field Name=\"FSObjType\">1</Field><Field Name=\"BaseName\">"+System.Security.SecurityElement.Escape( m_FolderPath )+"</Field></Method>";
								XmlNode returnNode ;
								returnNode = m_ListService.UpdateListItems(m_wssObject.parentFolder, batchNode );
									
								strReturn = returnNode.InnerText;
								// The response text is compared as a whole, so success must be
								// exactly "0x00000000".
								if (strReturn.CompareTo(strSuccessCode) != 0 && strReturn.StartsWith(strFolderExistsCode) == false) 
								{	
									throw new System.Exception(strReturn);
								}
							}
						}
					}
				}
			}
			return m_FolderPath;
		}

		public long GetRTF(string colName, string xhtmlWSSFile )
		{
			// Writes the named field's current value to a file using the system default encoding.
			// A null value gives an empty file, and an unknown column name fails with -1.
			long ret = 0;

			string  htmlBuffer = "";
				
			try{
				ISPListField fg = m_ListFieldCollection.GetItem(colName);

				// The file is first truncated by writing an empty buffer, then reopened for the
				// real content.
				System.IO.StreamWriter htmlOutFile = new System.IO.StreamWriter(xhtmlWSSFile);
				htmlOutFile.Write(htmlBuffer);
				htmlOutFile.Close();

				System.IO.StreamWriter file = new System.IO.StreamWriter(xhtmlWSSFile
					, false // default - erase existing content
					, Encoding.Default);

				// The value written is whatever the last fetch or QueryTSItem loaded for this
				// column.
				if ( fg.Value != null ) {
					htmlBuffer = fg.Value.ToString();
				} else {
					htmlBuffer = "";
				}

				file.Write(htmlBuffer);
				file.Close();

			}catch(System.Web.Services.Protocols.SoapException soape){
				SetErrorMessage( "Error Message: " + soape.Message + "\nDetail: " + soape.Detail.InnerText);
				System.Console.WriteLine(m_ErrorMessage);
			
				ret = -1;
			}catch(System.Exception soape){
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);
			
				ret = -1;
			}
		
			return ret;
		}

		public long UpdateRTF(
			string colName,
			string htmlFile,
			string htmlBuffer ) 
		{
			long ret = 0;

			// An empty buffer and the reserved Attachments column both return 0 without any
			// request.
			if ( htmlBuffer.Length <= 0 ) { 
				return ret;
			}

			GetDoclibURL();

			//checks on reserved column name...
			if ( colName.CompareTo("Attachments") == 0 ) { 
				return ret; 
			}

			string destPreName		= "";
			string destSufName		= "";				
			string rawFileName		= m_strComputedFileName;

			try {

				// The prefix and suffix of the File Name pattern are worked out as in Upload, so
				// rich-text links point at the names Upload gives attachments.
				if ( rawFileName.Length > 0 ) 
				{
					int nPosition = rawFileName.IndexOf("<<file>>"); 
					if ( nPosition != -1 ) {
						destPreName = rawFileName.Substring(0,nPosition);
						destSufName = rawFileName.Substring(nPosition+8);

						destPreName = destPreName.TrimStart( ' ' );
						for( int i = 0 ; i < arInvalidChars.Length ; i ++ )
						{
							destPreName = destPreName.Replace(arInvalidChars[i] , REPLACEMENT_CHAR );
							destSufName = destSufName.Replace(arInvalidChars[i] , REPLACEMENT_CHAR );
						}
					}
				}

				int nPos					= 0;
				int bufferLength			= htmlBuffer.Length;
				bool bReturn				= true;

				// change link type and replace attachment link..
				if(m_bDoclibURL)
				{
					// With a doc-library URL, attachment tags link into that library and
					// m_FolderPath instead of the item's attachment folder.
					while ( nPos < bufferLength ) 
					{
						bReturn				= ReplaceEckAttachTagWithDoclibURL(ref htmlBuffer, "HTML" , destPreName, destSufName, ref nPos);
						if ( !bReturn ) 
						{
							break;
						}
						bufferLength			= htmlBuffer.Length;
					}
				}
				else
				{		
					while ( nPos < bufferLength ) {
						bReturn				= ReplaceEckAttachTag( ref htmlBuffer, "HTML", destPreName, destSufName, ref nPos);
						if ( !bReturn ) {
							break;
						}
						bufferLength			= htmlBuffer.Length;
					}
				}

				// Doc-link tags are resolved after attachment tags, scanning from the start again.
				nPos					= 0;
				bufferLength			= htmlBuffer.Length;
				while ( nPos < bufferLength ) {
					bReturn			= ReplaceEckDocLinkTag( ref htmlBuffer, ref nPos);
					if ( !bReturn ) {
						break;
					}
					bufferLength		= htmlBuffer.Length;
				}

			}catch(System.Exception ec){
				SetErrorMessage( "Error Message: " + ec.Message);
				System.Console.WriteLine(m_ErrorMessage);
				ret = -1;
			}

			try{

				XmlDocument batchDoc = new XmlDocument();
				XmlElement batchNode = batchDoc.CreateElement("Batch");

				batchNode.SetAttribute("OnError", "Continue");
				batchNode.SetAttribute("ListVersion", "1");

				// The field is looked up by the display name passed in; an unknown name throws
				// NullReferenceException, which the catch turns into -1.
				string strColName			= m_ListFieldCollection.GetItem(colName).InternalName;

				string XMLAttrTemplate = XML_ATTR_TEMPLATE.Replace("<<fieldname>>", strColName);
				string strHtmlEncode;
				try
				{
					XMLAttrTemplate	= XMLAttrTemplate.Replace("<<Attr>>", "RichText = \"TRUE\"" ) ;
					// Text that does not start with '<' is treated as plain text. Line breaks
					// become <BR> and tabs become four non-breaking spaces before encoding.
					if(htmlBuffer.Substring(0,1).CompareTo("<")!=0)
					{
						htmlBuffer = htmlBuffer.Replace("\r\n" , "<BR>");
						htmlBuffer = htmlBuffer.Replace("\t" , "&nbsp;&nbsp;&nbsp;&nbsp;");
					}
					// The whole buffer is HTML-encoded so that it can sit inside the Field
					// element; RichText="TRUE" marks it as rich text.
					strHtmlEncode = HttpUtility.HtmlEncode(htmlBuffer);
				}
				catch(System.Exception ex)
				{
					// If preparation fails, the warning text is stored in the field instead and
					// ret becomes 1, but the update is still sent.
					XMLAttrTemplate = XMLAttrTemplate.Replace("<<Attr>>", "" ) ;
					strHtmlEncode = "Warning: " + ex.Message;
					SetErrorMessage( ex.Message );
					System.Console.WriteLine("{0}", m_ErrorMessage);
					ret = 1;
				}
				XMLAttrTemplate = XMLAttrTemplate.Replace("<<value>>", strHtmlEncode);

				// Only the ID and the rich-text field are sent, so other columns of the item are
				// not touched.
				string strTmp = XML_ATTR_TEMPLATE.Replace("<<fieldname>>", "ID");
				strTmp = strTmp.Replace("<<Attr>>", "" ) ;
				strTmp = strTmp.Replace("<<value>>", m_CurrentItemID );

				string xmlInnerString      = strTmp + XMLAttrTemplate ;

				xmlInnerString         = XML_OP_TEMPLATE.Replace("<<fieldlist>>", xmlInnerString );
				xmlInnerString         = xmlInnerString.Replace(OP_CODE, UPDATE);

				batchNode.InnerXml     = xmlInnerString;

				//get read only fields before update list
				System.Data.DataRow roFields =  GetReadOnlyFields();

				// The same Result-code check as the other batch calls follows.
				XmlNode rsNode			   = m_ListService.UpdateListItems(this.m_CurrentListID , batchNode );

				XmlNode methodNode            = rsNode.FirstChild ;
				XmlNode rowNode            = methodNode.FirstChild ;
				if ( rowNode.InnerXml.CompareTo("0x00000000") != 0){
					// error
					XmlNode xn_errorText    = rowNode.NextSibling;
					throw new System.Exception(xn_errorText.InnerXml);
				}

				// update read-only field
				if( roFields != null )
				{
					UpdateSystemAtributes( roFields );
				}

			}catch(System.Web.Services.Protocols.SoapException soape){
				SetErrorMessage( "Error Message: " + soape.Message + "\nDetail: " + soape.Detail.InnerText);
				System.Console.WriteLine(m_ErrorMessage);
				ret = -1;
			}
			catch(System.Exception soape){
				SetErrorMessage( "Error Message: " + soape.Message);
				System.Console.WriteLine(m_ErrorMessage);
				ret = -1;
			}

			return ret;
		}



		public long UploadDocumentToDocLib(string sourceFileName, string sourceString, string destSiteName, string destFolderName,
											string destFileName, string authorName, string editorName, DateTime dtCreated, DateTime dtModified, string xmlString, bool bDraftFlag)
		{
			return -1;
		}


		public IVersionHistoryCollection GetDocVersions(string sFileURL)
		{
			return null;

		}

		public IVersionHistoryCollection GetContentVersions(string colName)
		{
			return null;

		}

		public object QueryTSItem()
		{
			// Reloads the current item by ID into the field collection and returns its DataRow or
			// XmlNode, or null when there is no match or an error occurs.
			object ret = null;
			string strWhere = "<Where><Eq> <FieldRef Name=\"ID\"/> <Value Type=\"Counter\"><<currentID>></Value> </Eq></Where>";
			strWhere = strWhere.Replace("<<currentID>>", m_CurrentItemID);

			ListFieldCollection listCollection = ListFieldCollectionMember;
			listCollection.ClearValues();

			// V3 discussions query through the plugin at the current response level, so the item
			// must belong to that level.
			if ( IsSPV3Discussion() )
			{
				if( m_ecKWSSPluginSrvc == null ) 
					throw new System.Exception("ecKWSSPlugin webservice could not be initialized");

				DataRow currRow = null;
				try
				{
					DataSet ds = QuerySPV3Discussion( strWhere );
					DataTable table = ds.Tables[0];
					if ( table.Rows.Count > 0 )
					{
						currRow = table.Rows[0];
						foreach ( DataColumn column in table.Columns )
						{
							string strDisplayName = listCollection.GetDisplayName( column.ColumnName );
							if ( strDisplayName == "" )
								continue;

							ISPListField listField = listCollection.GetItem( strDisplayName );
							// Only columns that map to a display name are copied, and each is
							// converted by its field type.
							string strValueTemp = (string)currRow[ listField.InternalName ];

							if ( listField.DataType == "Lookup" && !listField.FromBaseType && !listField.ReadOnly )
							{
								int nIndex = strValueTemp.IndexOf( ";" );
								string strValue = GetLookupValue( strDisplayName, strValueTemp.Substring( 0, nIndex ) );
								listCollection.SetItem( strDisplayName, strValue );
							}
							else if ( listField.DataType == "User" )
							{
								string strValue = strValueTemp;
								int nIndex = strValueTemp.IndexOf( "#" );
								if ( nIndex > 0 ) {
									strValue = strValueTemp.Substring( nIndex + 1 );
								}
								listCollection.SetItem( strDisplayName, strValue );
							}
							else if ( listField.IsCalculated || listField.DataType == "Calculated" || listField.DataType == "Number" )
							{
								// Number values share the ";#" stripping with calculated ones
								// here.
								string strValue = strValueTemp;
								int nIndex = strValueTemp.IndexOf( ";#" );
								if ( nIndex > 0 ) {
									strValue = strValueTemp.Substring( nIndex + 2 );
								}
								listCollection.SetItem( strDisplayName, strValue );
							}
							else if ( listField.DataType == "MultiChoice" )
							{
								string strValue = strValueTemp;
								int nIndex = strValue.IndexOf( ";#" );
								if ( nIndex > -1 ) {
									strValue = strValue.Replace( ";#", ";" );
									strValue = strValue.Substring( 1, strValue.Length - 2 );
								}
								listCollection.SetItem( strDisplayName, strValue );
							}
							else
							{
								listCollection.SetItem( strDisplayName, strValueTemp );
							}
						}
					}
				}
				catch(System.Web.Services.Protocols.SoapException soape){
					SetErrorMessage( "Error Message: " + soape.Message + "\nDetail: " + soape.Detail.InnerText);
					System.Console.WriteLine(m_ErrorMessage);
					return null;
				}
				catch(System.Exception oe){
					SetErrorMessage( "Error Message: " + oe.Message);
					System.Console.WriteLine(m_ErrorMessage);
					return null;
				}

				ret = currRow;
			}
			else
			{
				XmlNode nodeListItems = null;

				XmlDocument doc = new XmlDocument();
				XmlElement queryTag = doc.CreateElement( QUERY );
				XmlElement viewFieldTag = doc.CreateElement( "ViewFields" );
				XmlElement queryOption = doc.CreateElement( "QueryOptions" );
				queryTag.InnerXml = strWhere;
				viewFieldTag.InnerXml = "";
				// A recursive scope finds the item even inside folders.
				queryOption.InnerXml = "<ViewAttributes Scope=\"Recursive\"/>";

				string viewName = "";
				string rowLimit = "100000";
				XmlNode rsNode = ecKGetListItems( m_CurrentListID, viewName, queryTag, viewFieldTag, rowLimit, queryOption, "" );

				foreach ( XmlNode node in rsNode ) {
					if ( node.NodeType != XmlNodeType.Whitespace ) {
						nodeListItems = node;
						if ( nodeListItems != null ) {
							break;
						}
					}
				}

				if ( nodeListItems == null )
					return null;

				// Only the first non-whitespace row is used, since an ID query matches one item.
				int nIndex = -1;
				XmlNode rowItemNode = null;
				try
				{
					int nMax = nodeListItems.ChildNodes.Count;
					nIndex++;
					if ( nIndex < nMax )
					{
						if ( !nodeListItems.HasChildNodes )
							return null;

						do
						{
							rowItemNode = nodeListItems.ChildNodes[nIndex];
							if ( rowItemNode.NodeType != XmlNodeType.Whitespace ) {
								break;
							}
							nIndex++;
						} while ( nIndex < nMax );

						if ( rowItemNode.NodeType == XmlNodeType.Whitespace && nIndex >= nMax )
							return null;

						if ( rowItemNode != null && rowItemNode.Attributes != null )
						{
							for ( int i = 0; i < rowItemNode.Attributes.Count; i++ )
							{
								// Attribute names lose "ows_" and are mapped to display names;
								// unmapped columns are skipped.
								string strColumnName = rowItemNode.Attributes[i].Name.Replace( "ows_", "" );
								string strDisplayName = listCollection.GetDisplayName( strColumnName );
								if ( strDisplayName == "" )
									continue;

								ISPListField listField = listCollection.GetItem( strDisplayName );
								if ( listField.DataType == "Lookup" && !listField.FromBaseType && !listField.ReadOnly )
								{
									int nPos = rowItemNode.Attributes[i].Value.IndexOf( ";" );
									string strValue = GetLookupValue( strDisplayName, rowItemNode.Attributes[i].Value.Substring( 0, nPos ) );
									listCollection.SetItem( strDisplayName, strValue );
								}
								else if ( listField.IsCalculated || listField.DataType == "Number" )
								{
									// A calculated value without ";#" becomes "", while a Number
									// keeps its raw text.
									string strValue = listField.DataType == "Number" ? rowItemNode.Attributes[i].Value : "";
									int nPos = rowItemNode.Attributes[i].Value.IndexOf( ";#" );
									if ( nPos > 0 ) {
										strValue = rowItemNode.Attributes[i].Value.Substring( nPos + 2 );
									}
									listCollection.SetItem( strDisplayName, strValue );
								}
								else
								{
									listCollection.SetItem( strDisplayName, rowItemNode.Attributes[i].Value );
								}
							}
						}
					}
				}
				catch(System.Web.Services.Protocols.SoapException soape){
					SetErrorMessage( "Error Message: " + soape.Message + "\nDetail: " + soape.Detail.InnerText);
					System.Console.WriteLine(m_ErrorMessage);
					return null;
				}
				catch(System.Exception oe){
					SetErrorMessage( "Error Message: " + oe.Message);
					System.Console.WriteLine(m_ErrorMessage);
					return null;
				}

				ret = rowItemNode;
			}
			return ret;
		}

		private string GetAttachmentLink( string strRelativeListPrefix, string strListName, string strItemID, string fileprefix, string strFileName, string filesuffix )
		{
			// Absolute links start with m_Site, for example
			// "<site>/Lists/Tasks/Attachments/7/Ref-note-v.html". Relative links start with the
			// site path, and the file-name type yields just the file name.
			if ( m_nLinkType == LINK_TYPE_ABSOLUTE )
			{
				return m_Site + "/Lists/" + strListName + "/Attachments/" + strItemID + "/" + fileprefix + strFileName + filesuffix;
			}
			else if ( m_nLinkType == LINK_TYPE_RELATIVE )
			{
				return m_strSiteName + strRelativeListPrefix + strListName + "/Attachments/" + strItemID + "/" + fileprefix + strFileName + filesuffix;
			}
			return fileprefix + strFileName + filesuffix;
		}

		private bool ReplaceEckAttachTag( ref string strText, string strFileType, string fileprefix, string filesuffix, ref int StartPos )
		{
			// Resolves the next attachment tag at or after StartPos and returns false when none is
			// left. String.Replace swaps every identical copy of that tag at once.
			strFileType = strFileType.ToUpper();
			bool bReturn = true;
			int nEndPos = 0;
			string strTag = "";
			string strFileName = "";
			string strLink = "";
			string strListName = "";
			string strExt = "";
			bool bImage = false;

			// The internal list name is preferred because it is the one used in the list's URL.
			if ( m_wssObject.internalName != "" ) {
				strListName = m_wssObject.internalName.Trim();
			} else {
				strListName = m_wssObject.listName.Trim();
			}
			string strItemID = m_CurrentItemID;

			// StartPos moves onto the tag found. nEndPos stays 0 when no start tag exists, and
			// that case reaches the false branch.
			StartPos = strText.IndexOf( TAG_START_ECKATTACH_LINK, StartPos );
			if ( StartPos > -1 ) {
				nEndPos = strText.IndexOf( TAG_END_ECKATTACH_LINK, StartPos );
			}

			if ( nEndPos > -1 && StartPos > -1 )
			{
				// The tag's inner text is the file name, made valid by GetSPValidFileName before
				// use.
				strFileName = strText.Substring( StartPos + TAG_START_ECKATTACH_LINK.Length, nEndPos - ( StartPos + TAG_START_ECKATTACH_LINK.Length ) );
				strFileName = GetSPValidFileName( strFileName );

				// The extension is split off. JPG, GIF and BMP files, in any letter case, are
				// shown as images in HTML.
				int nDot = strFileName.LastIndexOf( "." );
				if ( nDot != -1 )
				{
					strExt = strFileName.Substring( nDot );
					strFileName = strFileName.Substring( 0, nDot );
					if ( strExt.ToUpper() == ".JPG" || strExt.ToUpper() == ".GIF" || strExt.ToUpper() == ".BMP" ) {
						bImage = true;
					}
				}

				// Dots in the prefix become '_'; the same rule applies in the doc-library variant.
				fileprefix = fileprefix.Replace( ".", "_" );
				strTag = strText.Substring( StartPos, nEndPos + TAG_END_ECKATTACH_LINK.Length - StartPos );

				// RTF output is a paragraph break followed by the plain link text.
				if ( strFileType == "RTF" )
				{
					strLink += "\\par ";
					strLink += GetAttachmentLink( "/", strListName, strItemID, fileprefix, strFileName, filesuffix + strExt );
				}

				// Images become an IMG tag and other files an anchor showing the file name, each
				// wrapped in <br> and </br>.
				if ( strFileType == "HTML" )
				{
					strLink += "<br>";
					if ( bImage )
					{
						strLink += "<IMG SRC =\"";
						strLink += GetAttachmentLink( "/Lists/", strListName, strItemID, fileprefix, strFileName, filesuffix + strExt );
						strLink += "\">";
					}
					else
					{
						strLink += "<A href =\"";
						strLink += GetAttachmentLink( "/Lists/", strListName, strItemID, fileprefix, strFileName, filesuffix + strExt );
						strLink += "\">" + strFileName + strExt;
						strLink += "</A>";
					}
					strLink += "</br>";
				}

				// Scanning resumes at the end tag's old index, applied to the changed text.
				strText = strText.Replace( strTag, strLink );
				StartPos = nEndPos;
			}
			else
			{
				bReturn = false;
			}
			return bReturn;
		}

		private bool ReplaceEckAttachTagWithDoclibURL( ref string strText, string strFileType, string fileprefix, string filesuffix, ref int StartPos )
		{
			// Same tag handling as ReplaceEckAttachTag, but every link targets m_strDoclibURL plus
			// m_FolderPath, and images are linked rather than embedded.
			strFileType = strFileType.ToUpper();
			bool bReturn = true;
			int nEndPos = 0;
			string strTag = "";
			string strFileName = "";
			string strLink = "";

			StartPos = strText.IndexOf( TAG_START_ECKATTACH_LINK, StartPos );
			if ( StartPos > -1 ) {
				nEndPos = strText.IndexOf( TAG_END_ECKATTACH_LINK, StartPos );
			}

			if ( nEndPos > -1 && StartPos > -1 )
			{
				// The extension is taken from the last dot, or is empty, and removed from the base
				// name.
				strFileName = strText.Substring( StartPos + TAG_START_ECKATTACH_LINK.Length, nEndPos - ( StartPos + TAG_START_ECKATTACH_LINK.Length ) );
				strFileName = GetSPValidFileName( strFileName );
				string strExt = ( strFileName.LastIndexOf( "." ) != -1 ) ? strFileName.Substring( strFileName.LastIndexOf( "." ) ) : "";
				strFileName = strFileName.Substring( 0, strFileName.Length - strExt.Length );

				fileprefix = fileprefix.Replace( ".", "_" );
				strTag = strText.Substring( StartPos, nEndPos + TAG_END_ECKATTACH_LINK.Length - StartPos );

				// RTF again gets a paragraph break and the bare URL.
				if ( strFileType == "RTF" )
				{
					strLink += "\\par ";
					strLink += m_strDoclibURL;
					if ( !string.IsNullOrEmpty( m_FolderPath ) ) {
						strLink += m_FolderPath + "/";
					}
					strLink += fileprefix + strFileName + filesuffix + strExt;
				}

				if ( strFileType == "HTML" )
				{
					strLink += "<br>";
					strLink += "<A href =\"";
					strLink += m_strDoclibURL;
					if ( !string.IsNullOrEmpty( m_FolderPath ) ) {
						strLink += m_FolderPath + "/";
					}
					strLink += fileprefix + strFileName + filesuffix + strExt;
					strLink += "\">" + strFileName + strExt;
					strLink += "</A>";
					strLink += "</br>";
				}

				strText = strText.Replace( strTag, strLink );
				StartPos = nEndPos;
			}
			else
			{
				bReturn = false;
			}
			return bReturn;
		}

		private string GetDocLinkUrl( string strListPath, string strPage )
		{
			// Absolute links use m_Site and relative ones the site path. The file-name link type
			// returns the page alone, for example "DispForm.aspx?ID=7".
			if ( m_nLinkType == LINK_TYPE_ABSOLUTE )
			{
				return m_Site + "/" + strListPath + "/" + strPage;
			}
			else if ( m_nLinkType == LINK_TYPE_RELATIVE )
			{
				return m_strSiteName + "/" + strListPath + "/" + strPage;
			}
			return strPage;
		}

		private bool ReplaceEckDocLinkTag( ref string strText, ref int StartPos )
		{
			// Resolves the next doc-link tag into display-form links for every item whose UNID
			// matches the tag content; false means no tag remains.
			bool bReturn = true;
			int nEndPos = 0;
			string strListPath = "";
			if ( m_wssObject.internalName != "" ) {
				strListPath = "Lists/" + m_wssObject.internalName.Trim();
			} else {
				strListPath = "Lists/" + m_wssObject.listName.Trim();
			}

			string strUNID = "";
			string strCaption = "";
			string strValue = "";
			string strTag = "";
			string strLink = "";
			bool bCaption = false;

			// A start tag without an end tag gives nEndPos -1, which reaches the false branch.
			StartPos = strText.IndexOf( TAG_START_ECKDOC_LINK, StartPos );
			if ( StartPos > -1 ) {
				nEndPos = strText.IndexOf( TAG_END_ECKDOC_LINK, StartPos );
			}

			if ( nEndPos > -1 && StartPos > -1 )
			{
				strTag = strText.Substring( StartPos, nEndPos + TAG_END_ECKDOC_LINK.Length - StartPos );
				strValue = strTag.Replace( TAG_START_ECKDOC_LINK, "" );
				strValue = strValue.Replace( TAG_END_ECKDOC_LINK, "" );

				// The caption is everything after the first "::" and the UNID is what precedes it.
				// For example, "K1::Spec" gives UNID K1 and caption Spec.
				int nSeparator = strValue.IndexOf( ECK_DOC_LINK_VALUE_SEPARATOR );
				if ( nSeparator > -1 )
				{
					strCaption = strValue.Substring( nSeparator + ECK_DOC_LINK_VALUE_SEPARATOR.Length );
					strUNID = strValue.Substring( 0, strValue.Length - ( strCaption.Length + ECK_DOC_LINK_VALUE_SEPARATOR.Length ) );
					bCaption = true;
				}
				// Without a caption the whole inner text is the UNID, including a trailing "::" if
				// present.
				if ( strCaption == "" )
				{
					strUNID = strText.Substring( StartPos + TAG_START_ECKDOC_LINK.Length, nEndPos - ( StartPos + TAG_START_ECKDOC_LINK.Length ) );
				}

				strLink = "";
				// The first match becomes the main link. Further matches are children of the
				// returned node and get links of their own.
				XmlNode itemNode = QueryLists( strUNID );
				if ( itemNode != null )
				{
					string strPage = "DispForm.aspx?ID=" + itemNode.Attributes["ows_ID"].Value;
					strLink += "<br>";
					strLink += "<A href =\"";
					strLink += GetDocLinkUrl( strListPath, strPage );
					if ( bCaption ) {
						strLink += "\">" + strCaption;
					} else {
						strLink += "\">Link";
					}
					strLink += "</A>";
					strLink += "</br>";

					// Extra links use the caption, or without one the raw tag text as the anchor
					// text.
					int nCount = itemNode.ChildNodes.Count;
					for ( int i = 0; i < nCount; i++ )
					{
						strPage = "DispForm.aspx?ID=" + itemNode.ChildNodes[i].Attributes["ows_ID"].Value;
						strLink += "<br>";
						strLink += "<A href =\"";
						strLink += GetDocLinkUrl( strListPath, strPage );
						if ( bCaption ) {
							strLink += "\">" + strCaption;
						} else {
							strLink += "\">" + strTag;
						}
						strLink += "</A>";
						strLink += "</br>";
					}
				}

				// If no item matched, the tag stays in the text and scanning simply continues past
				// it.
				if ( strLink != "" ) {
					strText = strText.Replace( strTag, strLink );
				}
				StartPos = nEndPos;
			}
			else
			{
				bReturn = false;
			}
			return bReturn;
		}

		private XmlNode QueryLists( string strUNID )
		{
			// Returns the first row whose ows_UNID equals strUNID, cloned, with later matches
			// appended as its children. It returns null when nothing matches or on any error.
			XmlNode retNode = null;
			string strListID = m_CurrentListID;
			string strWhere = "<Where><Eq><FieldRef Name=\"UNID\" /><Value Type=\"Text\">" + System.Security.SecurityElement.Escape( strUNID ) + "</Value></Eq></Where>";
			string strViewFields = "";

			XmlDocument doc = new XmlDocument();
			XmlElement queryTag = doc.CreateElement( QUERY );
			XmlElement viewFieldTag = doc.CreateElement( "ViewFields" );
			XmlElement queryOption = doc.CreateElement( "QueryOptions" );
			queryTag.InnerXml = strWhere;
			viewFieldTag.InnerXml = strViewFields;
			// With a subfolder set, the search is scoped to parentFolder\subFolder.
			if ( m_wssObject.subFolder != null ) {
				queryOption.InnerXml = FOLDER_TEMPLATE.Replace( "<<subFoldername>>", m_wssObject.parentFolder + "\\" + m_wssObject.subFolder );
			} else {
				queryOption.InnerXml = "";
			}

			XmlNode rsNode = null;
			XmlNode dataNode = null;
			string rowLimit = "10000";
			try
			{
				rsNode = ecKGetListItems( strListID, null, queryTag, viewFieldTag, rowLimit, queryOption, "" );
				foreach ( XmlNode node in rsNode ) {
					if ( node.NodeType != XmlNodeType.Whitespace ) {
						dataNode = node;
						break;
					}
				}

				if ( dataNode != null )
				{
					XmlNode rowNode = null;
					int nCount = dataNode.ChildNodes.Count;
					bool bFirst = true;
					string strRowUNID = "";
					int i = 0;
					do
					{
						// Every row must carry ows_UNID; a missing attribute throws and the method
						// returns null.
						rowNode = dataNode.ChildNodes[i];
						if ( rowNode != null && rowNode.Attributes != null && rowNode.NodeType != XmlNodeType.Whitespace )
						{
							strRowUNID = rowNode.Attributes["ows_UNID"].Value.ToString();
							if ( strRowUNID == strUNID )
							{
								if ( bFirst )
								{
									// Rows are cloned so the returned node does not depend on the
									// response document.
									retNode = rowNode.CloneNode( true );
									bFirst = false;
								}
								else
								{
									retNode.AppendChild( rowNode.CloneNode( true ) );
								}
							}
						}
						i++;
					} while ( i < nCount );
				}
			}
			catch ( System.Exception oe )
			{
				SetErrorMessage( "Error: Exception occurred in QueryDocLibrary. \nDetail:" + oe.Message );
				System.Console.WriteLine( m_ErrorMessage );
				return null;
			}
			return retNode;
		}

		public void SetAdvAttachOption( UInt16 uAdvAttachOption )
		{
			// The link type is bits 13 and up of the high byte, and the upload type is bits 5-7.
			// For example, 0x4040 gives (0x4000 >> 13) = 2, relative links, and (0x40 >> 5) = 2,
			// HTML upload.
			m_uAdvAttachOption = uAdvAttachOption;
			m_nLinkType = uAdvAttachOption & 0xFF00;
			m_nLinkType >>= 13;
			m_nUploadType = uAdvAttachOption & 0xF0;
			m_nUploadType >>= 5;
		}

		public UInt16 GetAdvAttachOption()
		{
			return m_uAdvAttachOption;
		}

		public XmlNode ecKGetListItems( string listName, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions, string webID )
		{
			// V2 sites use a separate V2 proxy on the same URL. Exceptions there reach the caller,
			// unlike the V3 branch.
			if ( m_SiteVersion == SPSiteVersion.V2 )
			{
				kauai.Lists listService = new kauai.Lists();
				listService.Url = m_ListService.Url;
				listService.Credentials = m_UserCredential;
				return listService.GetListItems( listName, viewName, query, viewFields, rowLimit, queryOptions );
			}

			XmlNode retNode = null;
			try
			{
				// V3 failures are printed and return null; the webID argument is not passed on.
				m_ListService.Credentials = m_UserCredential;
				retNode = m_ListService.GetListItems( listName, viewName, query, viewFields, rowLimit, queryOptions, "" );
			}
			catch ( System.Web.Services.Protocols.SoapException )
			{
				System.Console.WriteLine( m_ErrorMessage );
			}
			catch ( System.Exception oe )
			{
				System.Console.WriteLine( oe.Message );
			}
			return retNode;
		}

		private void InitializECKFields( ref eckFieldsInfo[] Fields )
		{
			// Every slot gets a fresh object so that CopyFields can assign members directly.
			Fields.Initialize();
			for ( int i = 0; i < Fields.Length; i++ )
			{
				Fields[i] = new eckFieldsInfo();
			}
		}

		private void CopyFields( ref eckFieldsInfo[] Fields, XmlElement InPutNode )
		{
			// Copies each child Field element's Name, text and Type in order, so Fields needs one
			// slot per child. A missing attribute is rethrown as an Exception carrying
			// m_ErrorMessage.
			int nIndex = 0;
			try
			{
				foreach ( XmlNode fieldNode in InPutNode )
				{
					Fields[nIndex].FieldName = fieldNode.Attributes["Name"].Value;
					Fields[nIndex].FieldValue = fieldNode.InnerText;
					Fields[nIndex].FieldType = fieldNode.Attributes["Type"].Value;
					nIndex++;
				}
			}
			catch ( System.Exception oe )
			{
				SetErrorMessage( "Error Message: " + oe.Message );
				throw new System.Exception( m_ErrorMessage );
			}
		}

		private void InsertSPV3Discussion( eckFieldsInfo[] Fields )
		{
			// A timeout of -1 makes the web-service proxy wait without limit. Levels other than
			// the three handled leave m_CurrentItemID unchanged.
			m_ecKWSSPluginSrvc.Timeout = -1;
			switch ( m_responseLevel )
			{
				case HierarchyLevel.wssMainTopix:
					m_CurrentItemID = m_ecKWSSPluginSrvc.InsertMainTopic( Fields );
					break;
				case HierarchyLevel.wssResponses:
					m_CurrentItemID = m_ecKWSSPluginSrvc.InsertResponse( Fields );
					break;
				case HierarchyLevel.wssResp2Resp:
					m_CurrentItemID = m_ecKWSSPluginSrvc.InsertResponseToResponse( Fields );
					break;
			}
		}

		private void UpdateSPV3Discussion( eckFieldsInfo[] Fields )
		{
			// The update call is chosen by the configured response level; other levels send
			// nothing.
			m_ecKWSSPluginSrvc.Timeout = -1;
			switch ( m_responseLevel )
			{
				case HierarchyLevel.wssMainTopix:
					m_ecKWSSPluginSrvc.UpDateMainTopic( Fields );
					break;
				case HierarchyLevel.wssResponses:
					m_ecKWSSPluginSrvc.UpDateResponse( Fields );
					break;
				case HierarchyLevel.wssResp2Resp:
					m_ecKWSSPluginSrvc.UpDateResponseToResponse( Fields );
					break;
			}
		}

		private void DeleteSPV3Discussion( string ComputedKey )
		{
			// The value passed is whatever the caller supplies, the ID field in WSSListOperation.
			m_ecKWSSPluginSrvc.Timeout = -1;
			switch ( m_responseLevel )
			{
				case HierarchyLevel.wssMainTopix:
					m_ecKWSSPluginSrvc.DeleteMainTopic( ComputedKey );
					break;
				case HierarchyLevel.wssResponses:
					m_ecKWSSPluginSrvc.DeleteResponse( ComputedKey );
					break;
				case HierarchyLevel.wssResp2Resp:
					m_ecKWSSPluginSrvc.DeleteResponseToResponse( ComputedKey );
					break;
			}
		}

		private DataSet QuerySPV3Discussion( string WhereClause )
		{
			DataSet ds = null;
			// For responses, the registry value ResponseQueryOption = 1 selects
			// QueryResponseByOption with option 1. Unhandled levels return null.
			m_ecKWSSPluginSrvc.Timeout = -1;
			switch ( m_responseLevel )
			{
				case HierarchyLevel.wssMainTopix:
					ds = m_ecKWSSPluginSrvc.QueryMainTopic( WhereClause );
					break;
				case HierarchyLevel.wssResponses:
					if ( ReadRegResponseQueryOption() ) {
						ds = m_ecKWSSPluginSrvc.QueryResponseByOption( WhereClause, 1 );
					} else {
						ds = m_ecKWSSPluginSrvc.QueryResponse( WhereClause );
					}
					break;
				case HierarchyLevel.wssResp2Resp:
					ds = m_ecKWSSPluginSrvc.QueryResponseToResponse( WhereClause );
					break;
			}
			return ds;
		}

		private bool IsSPV3Discussion()
		{
			// True only for discussion boards on V3 sites, which are handled by the plugin service
			// rather than batch XML.
			bool bV3 = ( m_SiteVersion == SPSiteVersion.V3 );
			bool bDiscussion = ( m_wssObject.wssType == WSSBaseType.DiscussionForum );
			return bV3 && bDiscussion;
		}

		private bool IsSPV3ListFolders()
		{
			// Folder mode needs a V3 non-discussion list with either a configured subfolder or a
			// computed m_FolderPath.
			bool bV3 = ( m_SiteVersion == SPSiteVersion.V3 );
			bool bFolder = !( ( m_wssObject.subFolder == null || m_wssObject.subFolder.Length <= 0 ) && ( m_FolderPath == null || m_FolderPath.Length <= 0 ) );
			bool bNotDiscussion = ( m_wssObject.wssType != WSSBaseType.DiscussionForum );
			return bV3 && bFolder && bNotDiscussion;
		}

		private bool IsRelated( string parentCTypeID, string contentTypeID )
		{
			// Prefix test, so "0x0120" matches every content type ID derived from it.
			return contentTypeID.StartsWith( parentCTypeID );
		}

		private void UpdateSystemAtributes( DataRow readOnlyFlds )
		{
			// Runs only when the registry allows it (SQLServerAccess = 1). It writes back the
			// Modified and Editor values captured earlier, and any failure is rethrown with the
			// message prefixed.
			if ( IsSQLAccessAllowed() )
			{
				try
				{
					if ( m_SiteVersion == SPSiteVersion.V3 )
					{
						m_ecKWSSPluginSrvc.UpdateSystemAttributes( m_Site, m_CurrentListID, m_CurrentItemID, DateTime.Parse( readOnlyFlds["Modified"].ToString() ), readOnlyFlds["Editor"].ToString() );
					}
					else
					{
						kauaiDocUpload.WSSDocService docService = new kauaiDocUpload.WSSDocService();
						docService.Credentials = m_UserCredential;
						docService.Url = m_Site + ECK_V2DOC_SERVICE;
						docService.UpdateSystemAttributes( m_Site, m_CurrentListID, m_CurrentItemID, DateTime.Parse( readOnlyFlds["Modified"].ToString() ), readOnlyFlds["Editor"].ToString() );
					}
				}
				catch ( System.Exception oe )
				{
					SetErrorMessage( "Error Message: [Update read-only fields] " + oe.Message );
					throw new System.Exception( m_ErrorMessage );
				}
			}
		}

		private void UpdateSystemAtributes( XmlNodeList fields )
		{
			// Takes Modified and Editor from the Field elements just sent. Both must be present,
			// and Editor holds the numeric user ID that GetUserName turns back into a name.
			string strModified = "";
			string strEditor = "";
			foreach ( XmlNode field in fields )
			{
				if ( field.Attributes["Name"].Value == "Modified" ) {
					strModified = field.InnerText;
				}
				if ( field.Attributes["Name"].Value == "Editor" ) {
					strEditor = field.InnerText;
				}
			}

			// If either value is missing, nothing is restored.
			if ( !string.IsNullOrEmpty( strModified ) && !string.IsNullOrEmpty( strEditor ) )
			{
				string strEditorName = GetUserName( strEditor );
				if ( IsSQLAccessAllowed() )
				{
					try
					{
						if ( m_SiteVersion == SPSiteVersion.V3 )
						{
							m_ecKWSSPluginSrvc.UpdateSystemAttributes( m_Site, m_CurrentListID, m_CurrentItemID, DateTime.Parse( strModified ), strEditorName );
						}
						else
						{
							kauaiDocUpload.WSSDocService docService = new kauaiDocUpload.WSSDocService();
							docService.Credentials = m_UserCredential;
							docService.Url = m_Site + ECK_V2DOC_SERVICE;
							docService.UpdateSystemAttributes( m_Site, m_CurrentListID, m_CurrentItemID, DateTime.Parse( strModified ), strEditorName );
						}
					}
					catch ( System.Exception oe )
					{
						SetErrorMessage( "Error Message: [Update read-only fields] " + oe.Message );
						throw new System.Exception( m_ErrorMessage );
					}
				}
			}
		}

		private bool IsSQLAccessAllowed()
		{
			// A missing key counts as not allowed; only the value 1 permits the write-back.
			RegistryKey optionsKey = null;
			int nValue = 0;
			optionsKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ZALMEZO Technology, Inc.\\ecKnowledge\\Server\\WSSOptions");
			if ( optionsKey != null ) {
				nValue = (int)optionsKey.GetValue( "SQLServerAccess", 0 );
			}
			return ( nValue == 1 );
		}

		private bool ReadRegResponseQueryOption()
		{
			// Same pattern as IsSQLAccessAllowed for the ResponseQueryOption value.
			RegistryKey optionsKey = null;
			int nValue = 0;
			optionsKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ZALMEZO Technology, Inc.\\ecKnowledge\\Server\\WSSOptions");
			if ( optionsKey != null ) {
				nValue = (int)optionsKey.GetValue( "ResponseQueryOption", 0 );
			}
			return ( nValue == 1 );
		}

		private string[] GetCurrentItemFields( string[] selectFields )
		{
			// Reads the named columns of the current item by its numeric ID.
			string strSearch = "<Where><Eq><FieldRef Name=\"ID\" /><Value Type=\"Counter\">" + m_CurrentItemID.ToString() + "</Value></Eq></Where>";
			string strViewFields = "";
			for ( int i = 0; i < selectFields.Length; i++ )
			{
				strViewFields = strViewFields + "<FieldRef Name=\"" + selectFields[i] + "\" />";
			}

			// A null result means no row was found, which is reported as an exception.
			string[] arrValues = WSSLookUP( selectFields, strViewFields, strSearch );
			if ( arrValues == null )
			{
				throw new System.Exception( "Lookup Failed" );
			}

			for ( int j = 0; j < selectFields.Length; j++ )
			{
				// Values are converted like FetchNextItem's DataSet branch, by the field mapped to
				// each column; unmapped columns keep their raw text.
				string strDisplayName = m_ListFieldCollection.GetDisplayName( selectFields[j] );
				if ( strDisplayName == "" )
					continue;

				ISPListField listField = m_ListFieldCollection.GetItem( strDisplayName );
				if ( listField.DataType == "Lookup" && !listField.FromBaseType && !listField.ReadOnly )
				{
					int nIndex = arrValues[j].IndexOf( ";" );
					arrValues[j] = GetLookupValue( strDisplayName, arrValues[j].Substring( 0, nIndex ) );
				}
				else if ( listField.DataType == "User" )
				{
					string strValue = arrValues[j];
					int nIndex = arrValues[j].IndexOf( "#" );
					if ( nIndex > 0 ) {
						strValue = arrValues[j].Substring( nIndex + 1 );
					}
					arrValues[j] = strValue;
				}
				else if ( listField.DataType == "Calculated" || listField.IsCalculated )
				{
					string strValue = arrValues[j];
					int nIndex = arrValues[j].IndexOf( ";#" );
					if ( nIndex > 0 ) {
						strValue = arrValues[j].Substring( nIndex + 2 );
					}
					arrValues[j] = strValue;
				}
				else if ( listField.DataType == "MultiChoice" )
				{
					string strValue = arrValues[j];
					int nIndex = strValue.IndexOf( ";#" );
					if ( nIndex > -1 ) {
						strValue = strValue.Replace( ";#", ";" );
						strValue = strValue.Substring( 1, strValue.Length - 2 );
					}
					arrValues[j] = strValue;
				}
			}
			return arrValues;
		}

		private DataRow GetReadOnlyFields()
		{
			// Returns a one-row snapshot of Modified and Editor. It is null unless SQL write-back
			// is allowed and either column is mapped, or when reading fails.
			DataRow roFields = null;
			try
			{
				if ( IsSQLAccessAllowed() )
				{
					ISPListField modifiedField = m_ListFieldCollection.GetItem( "Modified" );
					ISPListField modifiedByField = m_ListFieldCollection.GetItem( "Modified By" );
					// Both fields are looked up by display name; a missing one throws into the
					// catch and yields null.
					if ( modifiedField.IsMapped || modifiedByField.IsMapped )
					{
						string[] selectFields = new string[2] { "Modified", "Editor" };
						string[] values = GetCurrentItemFields( selectFields );
						DataTable table = new DataTable();
						table.Columns.Add( "Modified" );
						table.Columns.Add( "Editor" );
						// The row is never added to its table; it only carries the two values.
						roFields = table.NewRow();
						roFields["Modified"] = values[0];
						roFields["Editor"] = values[1];
					}
				}
			}
			catch ( System.Exception oe )
			{
				SetErrorMessage( "Warning: Unable to get read only fields." + oe.Message );
				System.Console.WriteLine( "{0}", m_ErrorMessage );
			}
			return roFields;
		}

		public void SetCheckInComments( string comments )
		{
		}

		public void SetRecursiveFlag( bool bRecursive )
		{
			m_bRecursiveFetch = bRecursive;
		}
		
		#region Create Folder
		public bool CreateFolder( string strFolderPath ) {

			// Creates every level of a folder path under the object's subfolder in one batch. For
			// "A\B" with subfolder "Sub" it creates Sub/A and Sub/A/B, and m_FolderPath becomes
			// "Sub/A/B". An empty path returns true at once.
			bool bCreateFolder = true;			
			if( !string.IsNullOrEmpty( strFolderPath )) 
			{
				string	strCurrentSubFolder	= "";
				
				if( !string.IsNullOrEmpty( m_wssObject.subFolder ))
				{
					strCurrentSubFolder += m_wssObject.subFolder;
				}				
				// Invalid characters become '_', and backslashes become slashes so the path splits
				// on '/'.
				strFolderPath	= ReplaceInvalidChars( strFolderPath );
				strFolderPath	= strFolderPath.Replace( BACKSLASH, SLASH );
				string[] arrFolderPath	= strFolderPath.Split( SLASH );
				string strMethod		= string.Empty;
				for( int i = 0; i < arrFolderPath.Length; i ++ ) 
				{
					if( !string.IsNullOrEmpty( arrFolderPath[i] )) 
					{						
						if( strCurrentSubFolder != string.Empty )
							strCurrentSubFolder += SLASH;
						strCurrentSubFolder	+= arrFolderPath[i];
						// Method IDs follow segment positions, so an empty segment leaves a gap in
						// the numbering.
						strMethod += "<Method ID=\"" + (i+1) + "\" Cmd=\"New\"><Field Name=\"ID\">New</Field><Field Name=\"FSObjType\">1</Field><Field Name=\"BaseName\">" + System.Security.SecurityElement.Escape( strCurrentSubFolder ) + "</Field></Method>";
					}
				}
				try{
					if( strMethod != string.Empty ) 
					{
						// Points the Lists client at this site's service before the batch, since
						// the client may have been aimed elsewhere.
						m_ListService.Url = m_Site + LIST_SERVICE;
						m_ListService.Credentials = m_UserCredential;
						XmlDocument doc					= new XmlDocument();
						XmlElement batchNode			= doc.CreateElement("Batch");
						batchNode.SetAttribute("OnError", "Continue");
						batchNode.InnerXml				= strMethod ;
						m_ListService.UpdateListItems( m_wssObject.listName , batchNode );
						m_FolderPath					= strCurrentSubFolder;
					}
				} catch (System.Exception ){
					// Any failure returns false and leaves m_FolderPath unchanged.
					bCreateFolder = false;
				}

			}
			return bCreateFolder;	

		}

		private string ReplaceInvalidChars(string folderPath)
		{
			// Each of ~ " # % & * : < > ? { | } becomes '_'; slashes are left for the callers to
			// handle.
			char[] charsInvalid = "~\"#%&*:<>?{|}".ToCharArray();
			foreach( char charInvalid in charsInvalid)
			{
				folderPath = folderPath.Replace(charInvalid, REPLACEMENT_CHAR);
			}
			return folderPath;
		}

		#endregion 
		//

		private void GetSubFolderLevelValues() {
			// Resets every level to unmapped, then fills mapped levels from the "Subfolder Level
			// N" fields; exceptions are swallowed.
			for ( int nIndex = 1 ; nIndex < m_arrCategory.Count ; nIndex ++ )
			{
				m_arrCategory[nIndex] = ECK_NOT_MAPPED;
			}
			try{
				int nCount = m_ListFieldCollection.GetItemCount();
				for( int i = 0 ; i < nCount ; i++ ) {
					ISPListField listField = m_ListFieldCollection.GetItem(i);
					// The level number is the text after the last space, for example 2 for
					// "Subfolder Level 2".
					if ( listField.IsMapped && listField != null && listField.ColumnName.StartsWith( ECK_LIST_SUB_FOLDER ) &&  listField.IsMapped ) {
						int nLevel		= System.Convert.ToInt32(listField.ColumnName.Substring(listField.ColumnName.LastIndexOf(" ") + 1));
						string strValue = "";
						if( listField.Value != null ) {
							strValue = (listField.Value.ToString()).Trim() ;
						} else {
							strValue = "";
						}
						if( strValue.Length > 0 ) 
						{
							// Both slash kinds also become '_', so "A/B" turns into the single
							// segment "A_B".
							strValue = ReplaceInvalidChars(strValue);
							strValue = strValue.Replace( BACKSLASH , REPLACEMENT_CHAR);
							strValue = strValue.Replace( SLASH , REPLACEMENT_CHAR);
						}
						m_arrCategory[nLevel]		= strValue;
					}
				}
			} catch (System.Exception ){
			}
		}

		#endregion
	
	};
}
