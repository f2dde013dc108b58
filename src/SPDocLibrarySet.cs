/*
 * Exposes one SharePoint document library, or one content type inside it, as a record set whose
 * single field collection is used for both reading and writing. The constructor builds that
 * collection from the list schema and adds extra fields for the file, a file-name pattern,
 * subfolder levels and (on V3) permission levels. Query then stores the rows node, OpenRecordSet
 * resets the cursor, and FetchNextItem decodes one row at a time into the collection. Insert
 * creates the category folders and sets m_FolderPath, and Upload, UpdateRTF and UpdateWikiContent
 * then write files and metadata through the upload web services, or on V2 also through a multipart
 * server-extension POST. Lookup, user and version helpers share the cached user collection,
 * m_CurrentItemID and m_CurrentFileName.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;			//for HTTP upload
using System.Configuration;
using System.Xml;
using System.Net;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Text;
using WSSConnector.V3Lists;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using DSOFile;

namespace WSSConnector {
	/// <summary>
	/// Summary description for SPDocLibrary.
	/// This class has a recordset and item interface
	/// </summary>
	public class SPDocLibrarySet: SPMisc, IEnumerator {
		/// <summary>
		/// To Set Error Messages
		/// </summary>
		public void SetErrorMessage(string errorMessage) {
			// Every error path ends here, so GetErrorMessage only reports the most recent failure;
			// the bracketed tag is put in front of each message stored this way.
			m_ErrorMessage = "[Connector, SPDocLibrarySet]" + errorMessage;
		}

		/// <summary>
		///  constructor
		/// </summary>
		/// <param name="aSite"></param>
		/// <param name="wssObject"></param>
		/// <param name="listService"></param>
		public SPDocLibrarySet(String aSite, WSSObject wssObject, Lists listService, NetworkCredential userCred, SPSiteVersion ver)  {
			// The templates hold <<name>> placeholders that callers fill with string.Replace; the
			// templates do no escaping, so callers must encode values first.
			FIELD_TEMPLATE = "<Field Name='<<fieldname>>' Type='<<fieldtype>>'><<value>></Field>";
			XML_OP_TEMPLATE = "<Method ID='1' Cmd='<<opcode>>'><<fieldlist>></Method>";
			XML_ATTR_TEMPLATE = "<Field <<Attr>> Name='<<fieldname>>'><<value>></Field>";
			FOLDER_TEMPLATE = "<Folder><<subFoldername>></Folder>";
			DELETE_STR_TEMPLATE = "<Field Name='ID' Type='text'><<ID>></Field><Field Name='FileRef' Type='text'><<URL>></Field>";
			m_strDoclibURL = "";

			m_ListService = listService;
			// Turns the two percent escapes back into a space and an apostrophe, because every
			// service URL below is built by appending a path to m_Site.
			m_Site = aSite.Replace("%20", " ").Replace("%27", "'");
			m_SiteVersion = ver;
			m_strContributors = "";
			m_strReaders = "";
			m_strFolderPath = "";
			
			m_strSiteName = "";
			try {
				Uri URI = new Uri(m_Site);
				m_strSiteName = URI.AbsolutePath;
				// A root site has the path "/", and clearing it to "" stops relative links from
				// starting with "//".
				if (m_strSiteName.Length == 1) {	// this is the default root
					m_strSiteName = "";
				}
			} catch (System.Exception) {
				m_strSiteName = "";
			}

			// Links default to absolute and placeholder processing has no upload type until
			// SetAdvAttachOption decodes a caller's option word.
			m_bVirtualAttachment = false;
			m_uAdvAttachOption = 0;	
			m_nLinkType = LINK_TYPE_ABSOLUTE;
			m_nUploadType = UPLOAD_TYPE_NONE;

			// Without a wssObject the constructor stops here, so the field collection, list ID,
			// category array and registry options stay unset, and every later method depends on
			// them.
			if (wssObject == null) return;
			
			try {
				// OpenSubKey returns null when the key is absent, and the null dereference lands
				// in the catch, so a missing key gives the "_master" suffix.
				VirtualAttachmentSuffixRegKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ZALMEZO Technology, Inc.\\ecKnowledge\\Server\\WSSOptions");
				m_strSuffix = (string)VirtualAttachmentSuffixRegKey.GetValue("VirtualAttachmentSuffix", "_master");
			}
			catch(Exception) {	// in case of error revert to default
				m_strSuffix = "_master";
			}
			try {
				// Reuses the key opened above; a missing key or a non-integer value makes the cast
				// or call fail, which falls back to two category levels.
				m_MaxCategoryLevels = (int)VirtualAttachmentSuffixRegKey.GetValue("FolderLevelColumnCount", 2);
			}
			catch	{
				m_MaxCategoryLevels = 2;
			}
	
			m_wssObject = wssObject;
			m_UserCredential = userCred;
			m_CurrentListID = wssObject.guid;
			m_CurrentFileName = "";
			
			m_ErrorMessage = "";

			// All reads and writes go through this collection, so FetchNextItem, QueryTSItem and
			// the Close path clear it, and the write paths read whatever values callers set into
			// it.
			m_ListFieldCollection = new ListFieldCollection();

			try {

				// fieldNames has seven entries, while fieldTypes and isAttribute are indexed in
				// step with it.
				string[] fieldNames = {ECK_DOCLIB_AUTHOR, ECK_DOCLIB_EDITOR, ECK_DOCLIB_CREATE_DT, 
									   ECK_DOCLIB_MODIFIED_DT,ECK_DOCLIB_ATTACHMENT,ECK_DOCLIB_COMPUTED, ECK_DOCLIB_ID};

				
				string[] fieldTypes = {"Text", "Text", "DateTime", "DateTime", "Attachments", "Text", "Text", "Text", "Counter"};
				bool allowNull = true;
				bool[] isAttribute = {false, false, false, false, false, false, false, false, true};
				bool readOnlyField = false, multiLines = false;

				// The loop runs only for indexes 4 and 5 (it stops before Length - 1 = 6), which
				// adds "Attachment" as type "Attachments" and "File Name" as type "Text", both
				// classed as attachment fields.
				for (int i = 4; i < (fieldNames.Length-1); i++ ) {
					SPListField newField = new SPListField(fieldNames[i],fieldNames[i],fieldTypes[i], allowNull, isAttribute[i], readOnlyField, multiLines);
					newField.Classification = FieldClassification.AttachmentType;
					m_ListFieldCollection.SetItem(newField);


				}
		
				// Slot 0 is a filler so that slot n matches the field "Subfolder Level n"; with
				// the default of two levels the array starts as [filler, "<UNMAPPED>",
				// "<UNMAPPED>"].
				m_arrCategory = new ArrayList(m_MaxCategoryLevels+1);
				m_arrCategory.Add("<UNUSED>");
				for (int i = 1; i<=m_MaxCategoryLevels; i++ ) {
					string fieldname = ECK_DOCLIB_SUB_FOLDER + i.ToString();
					SPListField subFolderField = new SPListField(fieldname, fieldname, "Text", true, false, false, false);
					subFolderField.Classification = FieldClassification.SystemAttributeType;
					m_ListFieldCollection.SetItem(subFolderField);
					
					m_arrCategory.Add(ECK_NOT_MAPPED);
				}

				// Get field
				System.Xml.XmlNode currList;
				// A content-type binding reads only that content type's schema, while a plain
				// library reads the whole list schema.
				if (m_wssObject.isContentType) {
					currList = m_ListService.GetListContentType(wssObject.listName, wssObject.contentTypeID);
				}
				else {
					currList = m_ListService.GetList(m_CurrentListID);
				}
				XmlNode fieldsNode;
				// In a V2 reply the first child is already the Fields element.
				if (m_SiteVersion == SPSiteVersion.V2) {
					fieldsNode = currList.FirstChild;    // now at <List>
				} 
				else {			
					// A V3 reply may put other elements before Fields, so its siblings are scanned
					// by name; if none is called Fields, fieldsNode stays on the first child.
					XmlNode tmpNode = currList.FirstChild;
					fieldsNode = tmpNode;
					while (tmpNode != null) {
						if (tmpNode.Name == "Fields") {
							fieldsNode = tmpNode;
							break;
						}
						else {
							tmpNode = tmpNode.NextSibling;
							if (tmpNode == null) {
								System.Diagnostics.Debug.WriteLine("Node \"Fields\" not found");
								break;
							}
						}
					}

					// On V3 each role definition of the web becomes a column named "PERM__<role>",
					// so callers can map a list of users to a role for item-level permissions.
					if (m_SiteVersion == SPSiteVersion.V3) {
						m_ecKWSSPluginSrvc = new ecKWSSPlugin.eckWSSPlugin();
						m_ecKWSSPluginSrvc.Credentials = m_UserCredential;
						m_ecKWSSPluginSrvc.Url = m_Site + ECK_V3DOC_SERVICE;

						string webFullUrl = m_Site + "/default.aspx";
						string[] rolesDef = m_ecKWSSPluginSrvc.GetRoleDefinitions(webFullUrl);

						// m_nLogicalFieldCount counts the roles added, and the two arrays below
						// are sized by it so that GetFieldListString can fill one slot per mapped
						// role.
						for (int i = 0; i < rolesDef.Length; i++) {
							if (rolesDef[i] != null) {
								string permLevelName =  "PERM__" + rolesDef[i];
								string dataType = "Text";
								bool primaryKey = false;
								//need to add additional fields to the field collection otherwise the table will have mismatch # of columns.
								SPListField newField = new SPListField( permLevelName, permLevelName, dataType, allowNull, primaryKey, readOnlyField, multiLines );
								newField.Classification = FieldClassification.SecurityType;
								m_ListFieldCollection.SetItem( newField );
								m_nLogicalFieldCount++;
							}
						}
						m_strArrRoleDef = new string[m_nLogicalFieldCount];
						m_strArrUserlist = new string[m_nLogicalFieldCount];
					}
				}
				// From here on each schema Field element becomes one collection entry; the Name
				// attribute must be present, or the loop throws into the catch below.
				foreach (XmlNode fieldNode in fieldsNode) {

					//
					//Get Field Attributes we are interested in from List
					//
					string currentColumn = fieldNode.Attributes[ECK_DOCLIB_NAME].Value;
					// The field is treated as read-only when either ReadOnly or Hidden equals
					// "TRUE"; when Hidden is absent, the ReadOnly result stands.
					readOnlyField = ((fieldNode.Attributes["ReadOnly"] != null? fieldNode.Attributes["ReadOnly"].Value: "FALSE").CompareTo("TRUE") == 0);
					readOnlyField = ((fieldNode.Attributes["Hidden"] != null? fieldNode.Attributes["Hidden"].Value: readOnlyField.ToString()).CompareTo("TRUE") == 0)?true:readOnlyField;
					string dataType = (fieldNode.Attributes["Type"] != null? fieldNode.Attributes["Type"].Value: "Undefined Type");
					bool primaryKey = ((fieldNode.Attributes["PrimaryKey"]!= null? fieldNode.Attributes["PrimaryKey"].Value: "FALSE").CompareTo("TRUE") == 0);
					string displayName = (fieldNode.Attributes["DisplayName"] != null? fieldNode.Attributes["DisplayName"].Value: "NONE");
					// The value passed in the allowNull position is whether the schema marks the
					// field FromBaseType="TRUE".
					allowNull = ((fieldNode.Attributes["FromBaseType"] != null? fieldNode.Attributes["FromBaseType"].Value: "Unknown").CompareTo("TRUE") == 0);

					// A non-computed field that has a ResultType takes it as its data type, so
					// Type="Calculated" with ResultType="Number" is stored as "Number".
					string resultType = (fieldNode.Attributes["ResultType"] != null? fieldNode.Attributes["ResultType"].Value: "");
					if ((dataType != "Computed") && (resultType.Length>0)) {
						dataType = resultType;
					}

					if (dataType.CompareTo("Note") == 0) {
						multiLines = true;
					}
					else {
						multiLines = false;
					}

					// Created and Modified are left out entirely. NotesBody and FileDirRef get
					// special entries and skip the generic handling below.
					switch (currentColumn) {	// handle non-updateable fields exceptions
						case "Modified": 	// skip
						case "Created": 		// skip
							continue;
						// NotesBody starts as "0" and is marked set so that it is always written;
						// Upload later writes "1" for virtual attachments, which QueryDocLibrary
						// looks for.
						case ECK_DOCLIB_NOTES_BODY: 
							SPListField listField = new SPListField(currentColumn, displayName, dataType, allowNull, primaryKey, readOnlyField, multiLines);
							if (resultType.Length>0) {
								listField.IsCalculated= true;
							}
							listField.Value = "0";
							listField.ValueSet       = true;
							listField.Classification = FieldClassification.AttachmentType;
							m_ListFieldCollection.SetItem(listField);
							continue;
						// FileDirRef is registered under the display name FOLDERPATH and forced
						// writable; FetchNextItem strips it down to a library-relative path, and
						// Insert reads it as the base folder.
						case "FileDirRef" :
							listField = new SPListField(currentColumn, FIELD_FOLDERPATH, dataType, allowNull, primaryKey, false, multiLines);
							listField.Classification= FieldClassification.SystemAttributeType;
							m_ListFieldCollection.SetItem(listField);
							continue;
					}

					// Computed fields are never added, so they can neither be fetched nor written.
					if (dataType != "Computed")	{
						SPListField newField = new SPListField( currentColumn, displayName, dataType, allowNull, primaryKey, readOnlyField, multiLines );
						if (dataType == "Note") {
							newField.Classification= FieldClassification.RichTextType;
						}
						else if (dataType == "Attachments")	{
							newField.Classification = FieldClassification.AttachmentType;
						}
						else {
							newField.Classification= FieldClassification.BasicType;
						}
						m_ListFieldCollection.SetItem(newField);
					}
				}
				// if contentType, also add field from Base type to support ID field (for queries)
				if (m_wssObject.isContentType) {
					// A content-type schema does not include the base ID column, so it is taken
					// from the full list schema for ID queries; the loop stops as soon as ID is
					// found.
					currList = m_ListService.GetList(m_CurrentListID);    // now at <List>
					fieldsNode = currList.FirstChild;   // now at <Fields>
					foreach (XmlNode fieldNode in fieldsNode) {
						//
						//Get Field Attributes we are interested in
						//
						string currentColumn = fieldNode.Attributes[ECK_DOCLIB_NAME].Value;
						readOnlyField = ((fieldNode.Attributes["ReadOnly"] != null? fieldNode.Attributes["ReadOnly"].Value: "FALSE").CompareTo("TRUE") == 0);
						string dataType = (fieldNode.Attributes["Type"] != null? fieldNode.Attributes["Type"].Value: "Undefined Type");
						bool primaryKey = ((fieldNode.Attributes["PrimaryKey"]!= null? fieldNode.Attributes["PrimaryKey"].Value: "FALSE").CompareTo("TRUE") == 0);
						string displayName = (fieldNode.Attributes["DisplayName"] != null? fieldNode.Attributes["DisplayName"].Value: "NONE");
						allowNull = ((fieldNode.Attributes["FromBaseType"] != null? fieldNode.Attributes["FromBaseType"].Value: "Unknown").CompareTo("TRUE") == 0);
						multiLines = ((fieldNode.Attributes["RichText"] != null? fieldNode.Attributes["RichText"].Value: "Unknown").CompareTo("TRUE") == 0);
						string resultType = (fieldNode.Attributes["ResultType"] != null? fieldNode.Attributes["ResultType"].Value: "");

						if (currentColumn==ECK_DOCLIB_ID) {
							SPListField newField = new SPListField( currentColumn, displayName, dataType, allowNull, primaryKey, readOnlyField, multiLines );
							newField.Classification = FieldClassification.BasicType;
							m_ListFieldCollection.SetItem(newField);
							break;
						}
					}
				}

				// Discover only checks that the upload service answers at the site. If it does,
				// m_bUseOM enables the WSSUpload path in UploadDocumentToDocLib.
				try { // use OM if possible
					if (m_SiteVersion == SPSiteVersion.V2) {
						WSSConnector.kauaiDocUpload.WSSDocService wssService = new WSSConnector.kauaiDocUpload.WSSDocService();
						wssService.Credentials = m_UserCredential;
						wssService.Url = m_Site + ECK_V2DOC_SERVICE;
						wssService.Discover();	
					}
					else {
						ecKWSSPlugin.eckWSSPlugin wssService = new ecKWSSPlugin.eckWSSPlugin();
						wssService.Credentials = m_UserCredential; 
						wssService.Url = m_Site + ECK_V3DOC_SERVICE;
						wssService.Discover();
					}
					
					// If either Discover call throws, the flag stays false and V3 uploads skip the
					// service upload altogether.
					m_bUseOM = true;
				}
				catch (System.Exception excOMDoc) {
					System.Console.WriteLine (excOMDoc.Message);
					m_bUseOM = false;
				}
				
			}
			catch( System.Web.Services.Protocols.SoapException e ) {
				// A failure anywhere in the schema load leaves the object partly built. The
				// constructor does not throw, so callers must check GetErrorMessage.
				SetErrorMessage("Error Message: " + e.Message + "\nDetail: " + e.Detail.InnerText);
				System.Console.WriteLine (m_ErrorMessage);
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
			}

			// This setting is read into m_ConvertDocLinkPlaceholdersToURLs, with 0 when the key or
			// value is missing.
			try {
				hkeyWSSOptions = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ZALMEZO Technology, Inc.\\ecKnowledge\\Server\\WSSOptions");
				m_ConvertDocLinkPlaceholdersToURLs = (int)hkeyWSSOptions.GetValue("ConvertDocLinkPlaceholdersToURLs", 0);
			}
			catch( System.Exception ) {
				m_ConvertDocLinkPlaceholdersToURLs = 0;
			}
			//read ItemSecurityMethodRegKey
			try {
				// The security method is passed to SetListItemPermissions on V3 uploads.
				ItemSecurityMethodRegKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ZALMEZO Technology, Inc.\\ecKnowledge\\Server\\WSSOptions");
				m_nItemSecurityMethod = (int)ItemSecurityMethodRegKey.GetValue("ItemSecurityMethod", (int)eckSecMethodType.m_UseGiven);
			}
			catch (System.Exception) {
				m_nItemSecurityMethod = (int)eckSecMethodType.m_UseGiven;
			}
			// Values outside the enum range from m_NoUnique to m_UseGiven fall back to m_UseGiven;
			// this relies on the enum values being in that order.
			if (m_nItemSecurityMethod < (int)eckSecMethodType.m_NoUnique || m_nItemSecurityMethod > (int)eckSecMethodType.m_UseGiven) {
				m_nItemSecurityMethod = (int)eckSecMethodType.m_UseGiven;
			}

			// Check-in comments are used once by the next upload and then cleared by
			// GetCheckInCommentsXml.
			m_CheckInComments = "";
			m_bRecursiveFetch = false;
		}


		/// <summary>
		/// pass on the error message from the latest api called
		/// </summary>
		/// <returns></returns>
		public string GetErrorMessage() {
			// The text carries the prefix added by SetErrorMessage, except after Upload and
			// UpdateRTF, which store the bare exception message.
			return m_ErrorMessage;
		}

		/// <summary>
		/// return the wssObject type of the current object
		/// </summary>
		/// <returns></returns>
		public Int64 GetWSSObjectType() {
			return (Int64)m_wssObject.wssType;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="strDoclibURL"></param>
		public void SetDoclibURL(string strDoclibURL) {
			// An empty string switches the library URL off; any other value is stored with forward
			// slashes and a trailing slash, so "lib\docs" becomes "lib/docs/".
			if (strDoclibURL == "") {
				m_bDoclibURL = false;
				m_strDoclibURL = "";
			}
			else {
				m_bDoclibURL = true;
				strDoclibURL = strDoclibURL.Replace('\\','/');
				//make sure the last char is always a '/'
				if (!strDoclibURL.EndsWith("/")) {
					strDoclibURL += "/";
				}
				m_strDoclibURL = strDoclibURL;
			}	
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public string GetDoclibURL() {
			return m_strDoclibURL;
		}
		/// <summary>
		/// 
		/// </summary>
		public void Initialize() {
			// The cursor starts at -1 so that the first FetchNextItem lands on child 0.
			bool bReturn = false;
			m_CurrentIndex = -1;
			try {
				// With no query result, m_Max keeps its old value.
				if (m_NodeListItems != null) {
					m_Max = m_NodeListItems.ChildNodes.Count;
					#region parse to make sure there is real documents to display
					// m_Max counts raw child nodes, including whitespace; it is set to 0 only when
					// every child is whitespace.
					for (int i=0; i<m_Max ;i++ ) {
						System.Xml.XmlNode tmpNode = m_NodeListItems.ChildNodes[i];
						if (tmpNode.NodeType != XmlNodeType.Whitespace) {
							bReturn = true;
							break;
						}
					}
					if (bReturn == false) {
						m_Max = 0;
					}
					#endregion
				}
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
			}
		}
		/// <summary>
		/// 
		/// </summary>
		public void Close() {
			// Drops the query result and clears all field values; the field definitions stay in
			// place.
			try {
				m_Max = 0;
				m_CurrentIndex = -1;
				m_NodeListItems = null;
				m_ListFieldCollection.ClearValues();
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns>bool</returns>
		public bool HasMoreItems(){

			// Answers true while the cursor is below m_Max. FetchNextItem recomputes m_Max and
			// returns null past the end, so callers can also stop on a null result.
			if (m_CurrentIndex >= m_Max) {
				return false;
			}
			else {
				return true;
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns>XmlNode</returns>
		public object FetchNextItem(){
			// The returned node is the matching z:row, and its decoded values are left in the
			// field collection for callers to read by display name.
			System.Xml.XmlNode itemNode = null;

			XmlNode currNodeList = m_NodeListItems;
			try {
				// m_Max is recomputed on every call from the current rows node, including
				// whitespace children.
				m_Max = currNodeList.ChildNodes.Count;
				m_CurrentIndex+=1;
				if ( m_CurrentIndex < m_Max) {
					if (currNodeList.HasChildNodes){
						// The previous item ID is cleared before scanning, so a fetch that finds
						// no row leaves no stale ID.
						ClearCurrentItemID();
						//SharPoint V3 issue. The first node of the XML return is a folder.
						//We must parse it to make sure it's a document node.
						string contentType;
						string ctypeID;
						// Skips whitespace nodes, V3 folder rows and, for a content-type binding,
						// rows of other content types; the loop leaves itemNode on the first row
						// that qualifies.
						while (m_CurrentIndex < m_Max) {
							itemNode = currNodeList.ChildNodes[m_CurrentIndex];
							if (itemNode.NodeType != XmlNodeType.Whitespace) {
								if (m_SiteVersion == SPSiteVersion.V3) {
									// On V3 every row must carry ows_ContentType, or the null
									// dereference ends the fetch with null.
									contentType = itemNode.Attributes[ "ows_ContentType" ].Value;
									if (contentType == "Folder") {
										m_CurrentIndex+=1;
										continue;
									}
								}
								if (m_wssObject.isContentType) {
									ctypeID = itemNode.Attributes["ows_ContentTypeId"].Value;
									if (ctypeID != m_wssObject.contentTypeID) {
										m_CurrentIndex+=1;
										continue;
									}
								}

							}


							if (itemNode.NodeType != XmlNodeType.Whitespace) {
								break;
							}
							m_CurrentIndex+=1;
						};
						// Running off the end while skipping returns null, which is also how
						// callers learn there are no more rows.
						if (m_CurrentIndex >= m_Max) {
							return null;
						}
					}
					else {
						return null;
					}
					// Values are cleared first, so fields that have no attribute in this row read
					// as null rather than the previous row's value.
					ListFieldCollection listFC = this.ListFieldCollectionMember;
					listFC.ClearValues();
					string tmpCurrentID="";
					if (itemNode != null && itemNode.Attributes != null) {
						// Each field matches the attribute "ows_" + InternalName. When there is no
						// such attribute, mappingColumn stays empty and only the permission branch
						// below can still set the field.
						for (int i = 0; i < listFC.GetItemCount(); i++) {
							ISPListField listFCItem = listFC.GetItem(i);
							string xmlColumn = string.Empty;
							string mappingColumn = string.Empty;
						
							if (itemNode.Attributes["ows_" + listFCItem.InternalName] != null) {
								xmlColumn = "ows_" + listFCItem.InternalName;
								mappingColumn = listFCItem.DisplayName;
							}

							// The item ID is taken from the field whose display name is "ID".
							if (mappingColumn.CompareTo(ECK_DOCLIB_ID) == 0) {
								tmpCurrentID=itemNode.Attributes[xmlColumn].Value;
							}

							// Permission fields have no row attribute, so on V3 each mapped one
							// costs a web call per row: the role name is the internal name after
							// "PERM__", and the users are fetched for this item.
							if (m_SiteVersion == SPSiteVersion.V3 && listFCItem.IsMapped && listFCItem.InternalName.StartsWith("PERM__")) {
								string strRole = listFCItem.InternalName;
								strRole = strRole.Remove(0,6);

								this.m_ecKWSSPluginSrvc = new ecKWSSPlugin.eckWSSPlugin();
								this.m_ecKWSSPluginSrvc.Credentials = m_UserCredential;
								this.m_ecKWSSPluginSrvc.Url = m_Site + ECK_V3DOC_SERVICE;

								string webFullUrl = m_Site + "/default.aspx";
								// The item ID must be numeric, or Convert.ToInt32 throws and the
								// whole fetch returns null.
								string docId = (itemNode.Attributes["ows_ID"] == null)? tmpCurrentID: itemNode.Attributes["ows_ID"].Value;
								string userNames = this.m_ecKWSSPluginSrvc.GetRoleDefinitionUsers(webFullUrl, this.m_wssObject.listName,
									Convert.ToInt32(docId), strRole);
								listFC.SetItem(listFCItem.InternalName, userNames);
							}

							// The cases below decode SharePoint's "<id>;#<text>" style values, and
							// each branch is chosen by data type or by column.
							if (mappingColumn!="" && listFCItem.InternalName != "Created" && listFCItem.InternalName != "Modified" ) {
								// A mapped User value looks like "7;#Display Name"; the text
								// before the first ';' is looked up in the cached user collection,
								// and a value without ';' makes Substring throw.
								if (listFCItem.DataType == "User" && listFCItem.IsMapped ) {
									int nSemiColon = itemNode.Attributes[xmlColumn].Value.IndexOf(";");
									string userName = this.GetUserNameFromCollection(itemNode.Attributes[xmlColumn].Value.Substring(0,nSemiColon));
									listFC.SetItem(mappingColumn, userName);
								}
								else if (listFCItem.InternalName == ECK_DOCLIB_CREATE_DT || listFCItem.InternalName == ECK_DOCLIB_MODIFIED_DT) {

									// For the two date columns, only the text after the first '#'
									// is kept, so "3;#<timestamp>" becomes "<timestamp>".
									int nPound = itemNode.Attributes[xmlColumn].Value.IndexOf ( "#" );

									string dateTimeString = itemNode.Attributes[xmlColumn].Value.Substring(nPound +1);
									listFC.SetItem(mappingColumn, dateTimeString);
								}
								else if (listFCItem.DataType == "Lookup" && !listFCItem.FromBaseType && !listFCItem.ReadOnly) {
									// For an editable, non-base lookup, the ID before ';' is
									// turned back into its display value, which means one GetList
									// and one GetListItems call per lookup field per row.
									int nSemiColon = itemNode.Attributes[xmlColumn].Value.IndexOf(";");
									string fValue = this.GetLookupValue(mappingColumn, itemNode.Attributes[xmlColumn].Value.Substring(0,nSemiColon));
									listFC.SetItem(mappingColumn, fValue);
								}
								else if (listFCItem.DataType == "Calculated" || listFCItem.IsCalculated) {
									// Calculated values look like "float;#12.5" and yield "12.5";
									// a value without ";#" after its first character is stored as
									// an empty string.
									string retVal = "";
									int nPoundSemiColon = itemNode.Attributes[xmlColumn].Value.IndexOf ( ";#" );
									if (nPoundSemiColon > 0) {
										retVal = itemNode.Attributes[xmlColumn].Value.Substring(nPoundSemiColon+2);
									}
									listFC.SetItem(mappingColumn, retVal);
								}
								else if (listFCItem.DataType=="MultiChoice") {
									// ";#A;#B;#" becomes ";A;B;" and then "A;B" once the first and
									// last characters are removed; a value without ";#" is kept as
									// it is.
									string retValue = itemNode.Attributes[xmlColumn].Value.ToString();
									int nSemiColon = retValue.IndexOf(";#");
									if (nSemiColon > -1) {
										retValue = retValue.Replace(";#",";");
										retValue = retValue.Substring(1,retValue.Length -2);
									}
									listFC.SetItem(mappingColumn, retValue);
								}
								else if (mappingColumn == ECK_DOCLIB_NAME) {
									// Name values drop a leading "<id>;#". Wiki libraries also
									// drop ".aspx", so "Home.aspx" is read as "Home".
									string retValue = itemNode.Attributes[xmlColumn].Value.ToString();
									int nSemiColon = retValue.IndexOf(";#");
									if (nSemiColon > 0) {
										retValue = retValue.Substring(nSemiColon + 2);
									}

									if (m_wssObject.wssType == WSSBaseType.WikiPageLibrary) { // will not return wiki's page html ext
										if (retValue.EndsWith(".aspx")) {
											retValue = retValue.Substring(0, retValue.Length - ".aspx".Length);
										}
									}

									listFC.SetItem(mappingColumn, retValue);
								}
								else if (mappingColumn == FIELD_FOLDERPATH) {
									// FOLDERPATH keeps the text after the first '#' and then
									// removes everything up to and including the first match of
									// the library folder.
									string retValue = itemNode.Attributes[xmlColumn].Value.ToString();
									int position = itemNode.Attributes[xmlColumn].Value.IndexOf("#");
									if (position > -1) { // there is a "1#" in front in SP V3
										retValue = itemNode.Attributes[xmlColumn].Value.Substring(position+1);
									}
									string rootFolder = m_wssObject.parentFolder;
									// For example, "1;#sites/team/Docs/A/B" with parentFolder
									// "Docs" becomes "sites/team/Docs/A/B" and then "/A/B".
									position = retValue.IndexOf(rootFolder);
									if (position > -1) {	// there is more than one instance (one is duplicating the root
										retValue = retValue.Remove(0, position + rootFolder.Length);
									}
									listFC.SetItem(mappingColumn, retValue);
								}
								else if (mappingColumn=="Check In Comment") {
									// Check-in comments drop a leading "<id>;#" the same way.
									string retValue = itemNode.Attributes[xmlColumn].Value.ToString();
									int nSemiColon = retValue.IndexOf(";#");
									if (nSemiColon > 0) {
										retValue = retValue.Substring(nSemiColon + 2);
									}
									listFC.SetItem(mappingColumn, retValue);
								}
								else if (listFCItem.DataType == "Number") {
									// Number values drop a leading "<id>;#", so "4;#12" is read as
									// "12".
									string retValue = itemNode.Attributes[xmlColumn].Value.ToString();
									int position = retValue.IndexOf(";#");
									if (position > 0) {
										retValue = retValue.Substring(position + 2);
									}

									listFC.SetItem(mappingColumn, retValue);
								}
								else {
									listFC.SetItem(mappingColumn, itemNode.Attributes[xmlColumn].Value);
								}
								if (xmlColumn.CompareTo(ECK_DOCLIB_ID) == 0) {
									tmpCurrentID =itemNode.Attributes[xmlColumn].Value;
								}

							}
						}
						// An empty ID is ignored by SetCurrentItemID, so a row without ID leaves
						// the ID cleared.
						SetCurrentItemID(tmpCurrentID);
					}
				}
			}
			catch( System.Web.Services.Protocols.SoapException e ) {
				// Any failure while decoding returns null, which callers cannot tell apart from
				// the end of the rows; the cause is left in the error message.
				SetErrorMessage("Error Message: " + e.Message + "\nDetail: " + e.Detail.InnerText);
				System.Console.WriteLine (m_ErrorMessage);
				return null;
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				return null;
			}
			return itemNode;
		}

		/// <summary>
		/// Fills each mapped "PERM__" field with the users of that role for m_CurrentItemID, which
		/// must hold a numeric ID; exceptions are not caught here.
		/// </summary>
		private void SetPermissionLevelFields(ListFieldCollection listFC) {
			for (int i = 0; i < listFC.GetItemCount(); i++) {
				ISPListField listFCItem = listFC.GetItem(i);
				if (listFCItem.IsMapped && listFCItem.InternalName.StartsWith("PERM__")) {
					string strRole = listFCItem.InternalName;
					strRole = strRole.Remove(0,6);

					this.m_ecKWSSPluginSrvc = new ecKWSSPlugin.eckWSSPlugin();
					this.m_ecKWSSPluginSrvc.Credentials = m_UserCredential;
					this.m_ecKWSSPluginSrvc.Url = m_Site + ECK_V3DOC_SERVICE;

					string webFullUrl = m_Site + "/default.aspx";

					// A fresh plugin client is created for each role, with the same site,
					// credentials and web page URL as in FetchNextItem.
					string userNames = this.m_ecKWSSPluginSrvc.GetRoleDefinitionUsers(webFullUrl, this.m_wssObject.listName,
						Convert.ToInt32(this.m_CurrentItemID), strRole);
					listFC.SetItem(listFCItem.InternalName, userNames);
				}
			}
		}

		/// <summary>
		/// Gets the collection of fields. Also allow the user to specify each field with url type of access
		/// </summary>
		public IListFieldCollection ListFieldCollectionIP { 
			// Returns the same object as ListFieldCollectionMember, typed as the interface.
			get { return m_ListFieldCollection; }
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns>Int32</returns>
		public Int32 GetItemCount(){
			// This counts raw child nodes of the last query, whitespace and skipped folder rows
			// included, so it is an upper bound and not the number of documents.
			return m_Max;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public Int32 GetCurrentItemIndex() {
			// Returns -1 before the first fetch and after Close.
			return m_CurrentIndex;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="strQuery"></param>
		public void SetXMLQuery(string strQuery){
			m_XMLQuery = strQuery;
			// The check is a case-sensitive substring test, so any query text containing "Where"
			// sets the lookup flag.
			m_bLookUpFetch = (strQuery.IndexOf("Where")<0?false:true);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="strViewFields"></param>
		public void SetXMLViewFields(string strViewFields) {
			m_XMLViewFields = strViewFields;
		}

		/// <summary>
		/// A document library item always carries its file
		/// </summary>
		/// <returns></returns>
		public bool HasAttachments() {
			// Always answers true, since each item in a library is itself a file.
			return true;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public Int32 GetAttachmentCount() { // This field collection will always only have 1 file

			// Always answers 1, for the same reason.
			return 1;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="nFileIndex"></param>
		/// <returns></returns>
		public void DownloadFromIndex(Int32  nFileIndex, string ToFileName){
			// The index is not used: the name comes from the current row, as the text after the
			// last '#' of FileLeafRef for content types, or after the last '/' of FileRef
			// otherwise.
			string absolutepath ="";
			// FileLeafRef or FileRef must have been fetched, or the null value throws to the
			// caller.
			if (m_wssObject.isContentType) {
				absolutepath = m_ListFieldCollection.GetItemByInternalName( "FileLeafRef" ).Value.ToString();
				absolutepath = absolutepath.Substring(absolutepath.LastIndexOf("#") + 1);
			}
			else {
				absolutepath = m_ListFieldCollection.GetItemByInternalName( "FileRef" ).Value.ToString();
				absolutepath = absolutepath.Substring(absolutepath.LastIndexOf("/") + 1);			
			}
			Download(absolutepath, ToFileName);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="nIndex"></param>
		/// <returns></returns>
		public string GetAttachmentName(Int32  nIndex) {
			// For example, FileRef "5;#sites/team/Docs/a.docx" gives "a.docx"; the index argument
			// is not read.
			string attachmentName ="";
			if (m_wssObject.isContentType) {
				attachmentName = m_ListFieldCollection.GetItemByInternalName( "FileLeafRef" ).Value.ToString();
				attachmentName = attachmentName.Substring(attachmentName.LastIndexOf("#") + 1);
			}
			else {
				attachmentName = m_ListFieldCollection.GetItemByInternalName( "FileRef" ).Value.ToString();
				attachmentName = attachmentName.Substring(attachmentName.LastIndexOf("/") + 1);
				
			}
			return attachmentName;
		}

		/// <summary>
		/// 
		/// </summary>
		public void ClearCurrentItemID() {
			// Also drops the cached attachment names, so both are reset together at the start of
			// each fetch.
			m_CurrentItemID = null;
			m_Attachments = null;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="currID"></param>
		public void SetCurrentItemID(string currID) {
			// Null or empty IDs are ignored, so the ID from an earlier step survives.
			if (currID==null || currID.Length == 0) return;
			m_CurrentItemID = currID;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="OpCode"></param>
		public Int64 WSSDocLibraryOperation(string OpCode){
			// Returns 0 on success and -1 on any caught failure, with the cause left in
			// GetErrorMessage.
			Int64 returnValue=0;
			try {
				// m_FolderPath is reset for every operation; Upload, link building and delete URLs
				// all read it afterwards.
				if (m_wssObject.subFolder == "" || m_wssObject.subFolder == null)
					m_FolderPath = m_wssObject.parentFolder;
				else {
					m_FolderPath = m_wssObject.parentFolder + "/" + m_wssObject.subFolder;
				}
				// Only Insert builds and creates the folder path; Upload then uploads into
				// whatever m_FolderPath ends up being.
				if (OpCode ==INSERT) {
					string folderPath = string.Empty;
					// A FOLDERPATH value that a caller set becomes the base of the new path.
					ISPListField tmpListfield = m_ListFieldCollection.GetItem(FIELD_FOLDERPATH);
					if (tmpListfield != null && tmpListfield.ValueSet ) {
						m_strFolderPath = tmpListfield.Value.ToString();
						if (m_strFolderPath.Length > 0) {
							folderPath = m_strFolderPath;
						}
					}
					// GetSubFolderLevelValues refreshes m_arrCategory from the mapped "Subfolder
					// Level n" fields before the levels are joined.
					GetSubFolderLevelValues();
					//create non-exist category folders
					for (int nIndex = 1; nIndex < m_arrCategory.Count; nIndex++) {
						// Unmapped levels are skipped, and a mapped but blank level becomes "(Not
						// Categorized)"; for example, FOLDERPATH "/A", level 1 "Sales" and a blank
						// level 2 give "/A/Sales/(Not Categorized)".
						string folder = m_arrCategory[nIndex].ToString();
						if (folder.CompareTo(ECK_NOT_MAPPED) != 0) {
							if (folder.Trim() == String.Empty) {
								folder = ECK_NO_CATEGORY;
							}
							if (folderPath != string.Empty) {
								folderPath += SLASH;
							}

							folderPath += folder;
						}
					}

					if (folderPath != String.Empty) {
						// CreateFolder creates each segment under the library and moves
						// m_FolderPath to the deepest one; a failure here is only logged, and the
						// operation still returns 0.
						bool bFolderCreated = CreateFolder(folderPath);
						if (!bFolderCreated) {
							System.Console.WriteLine("[Connector, SPDocLibrarySet]Error:unable to create folder [" + m_wssObject.name + folderPath + "]");
						}
					}
				}
				XmlDocument xmlDoc = new XmlDocument();
				switch (OpCode) {
					case INSERT:
						// On a V3 wiki library, Insert creates the page named by the Name field
						// through the plugin and keeps the returned ID; nothing else happens for a
						// wiki insert.
						if (IsSPV3WikiPage()) {
							int count = this.m_ListFieldCollection.GetItemCount();
							string wikiValue = null;
							for (int i = 0; i < count; i++) {
								ISPListField listFC = this.m_ListFieldCollection.GetItem(i);
								if (listFC.ColumnName == ECK_DOCLIB_NAME) {
									wikiValue = listFC.Value.ToString();
									ecKWSSPlugin.eckWSSPlugin wikiService = new ecKWSSPlugin.eckWSSPlugin();
									wikiService.Credentials = m_UserCredential;
									wikiService.Url = m_Site + ECK_V3DOC_SERVICE;
									wikiService.GetSiteAndListNames(this.m_Site, this.m_wssObject.listName);
									
									this.m_CurrentItemID = wikiService.InsertWikiPage(wikiValue);
									break;
								}
							}
							// For other libraries the insert itself sends nothing: the file and
							// its metadata are sent later by Upload.
							return 0;
						}
						break;
					case UPDATE:		
						// Wiki content is written through UpdateRTF and UpdateWikiContent, so a
						// plain update does nothing here.
						if (m_wssObject.wssType == WSSBaseType.WikiPageLibrary) {
							return 0;
						}
						// The constructor adds the Attachment field before contacting the server.
						// When that field has no value, only the metadata is sent; otherwise the
						// update is left to Upload.
						ISPListField tmpField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_ATTACHMENT);
						if (!tmpField.ValueSet) {
							// no file attached: update the item's metadata only
							string updateFieldList = "";
							string idFieldString = "";
							string uploadResult = "";
							// GetFieldListString writes only writable, set fields and leaves out
							// system columns such as ID, Author and the dates.
							GetFieldListString(ref updateFieldList);
							// The ID is added here, outside that list, so that the service can
							// find the item to update.
							ISPListField idField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_ID);
							idFieldString = FIELD_TEMPLATE.Replace("<<fieldname>>", idField.InternalName);
							idFieldString = idFieldString.Replace("<<fieldtype>>", idField.DataType);
							idFieldString = idFieldString.Replace("<<value>>", idField.Value.ToString());
							updateFieldList += idFieldString;
							int sqlAccessFlag = (IsSQLAccessAllowed()? 1: 0);
							updateFieldList += "<Field Name='SQLServerAccess' Type='System'>" + sqlAccessFlag + "</Field>";

							// Author, editor and the two dates travel as separate arguments, and a
							// missing date field falls back to the current time; both dates are
							// sent in UTC.
							ISPListField sysField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_AUTHOR);
							string updAuthor = (sysField == null ? "" : sysField.Value.ToString());
							sysField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_CREATE_DT);
							DateTime updCreated = Convert.ToDateTime(sysField == null ? DateTime.Now : sysField.Value).ToUniversalTime();
							sysField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_EDITOR);
							string updEditor = (sysField == null ? "" : sysField.Value.ToString());
							sysField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_MODIFIED_DT);
							DateTime updModified = Convert.ToDateTime(sysField == null ? DateTime.Now : sysField.Value).ToUniversalTime();

							kauaiDocUpload.WSSDocService updateService = new kauaiDocUpload.WSSDocService();
							updateService.Credentials = m_UserCredential;
							updateService.Url = m_Site + (m_SiteVersion == SPSiteVersion.V2 ? ECK_V2DOC_SERVICE : ECK_V3DOC_SERVICE);
							// The credentials go into the field list as System fields.
							// SecurityElement.Escape turns characters such as '<', '&' and quotes
							// into entities, so the XML stays well-formed.
							updateFieldList += "<Field Name='Username' Type='System'>" + System.Security.SecurityElement.Escape(m_UserCredential.UserName) + "</Field>";
							updateFieldList += "<Field Name='Password' Type='System'>" + System.Security.SecurityElement.Escape(m_UserCredential.Password) + "</Field>";
							updateFieldList += "<Field Name='Domain' Type='System'>" + System.Security.SecurityElement.Escape(m_UserCredential.Domain) + "</Field>";
							if (m_FolderPath == null) {
								m_FolderPath = "";
							}
							// Empty source file and name arguments tell the service that there is
							// no file content. Any result text is only printed, and the return
							// value stays 0.
							uploadResult = updateService.WSSUpload("", "", m_Site, m_FolderPath, "", updAuthor, updEditor, updCreated, updModified, updateFieldList);
							if (uploadResult.Length > 0) {
								System.Console.Write(uploadResult);
							}
						}
						break;
					case DELETE:
						// OnError="Continue" with a single Method element; the delete sends only
						// the ID and the file URL.
						XmlElement deleteNode = xmlDoc.CreateElement("Batch");
						deleteNode.SetAttribute("OnError", "Continue");
						deleteNode.SetAttribute("ListVersion", "1");

						string fieldList = this.XML_OP_TEMPLATE.Replace(OP_CODE, OpCode);
						string deleteStr = "";
						if (OpCode == DELETE) {
							GetFieldListDeleteString(ref deleteStr);
						}
						else {
							GetFieldListString(ref deleteStr);
						}

						fieldList = fieldList.Replace("<<fieldlist>>",deleteStr);

						deleteNode.InnerXml = fieldList;

						XmlNode delXmlNode = m_ListService.UpdateListItems(m_CurrentListID, deleteNode);
						// DigestReturnXML may update m_CurrentItemID from the reply before the
						// result code is checked.
						DigestReturnXML( delXmlNode);
					
						XmlNode batchDel = delXmlNode.FirstChild;    // now at result node
						XmlNode resultDel = batchDel.FirstChild;
						// Any result code other than the all-zero one counts as failure; the next
						// sibling's text becomes the exception message, which ends as a -1 return.
						if (resultDel.InnerXml.CompareTo("0x00000000")!=0) {
							XmlNode errorNodeDel	= resultDel.NextSibling;
							throw new Exception(errorNodeDel.InnerXml);
						}
						break;
					case QUERY:
						string queryString;

						XmlNode Query = xmlDoc.CreateElement(QUERY);
						XmlElement ViewFields = xmlDoc.CreateElement("ViewFields");
						XmlElement QueryOptions = xmlDoc.CreateElement("QueryOptions");

						queryString = "";
						// GetIDValue extracts any ID value from the CAML query; a non-numeric ID
						// is refused before anything is sent.
						queryString = GetIDValue(m_XMLQuery);
						if (queryString == "" || IsNaturalNumber(queryString)) {
							Query.InnerXml = m_XMLQuery;
						}
						else {
							throw new Exception("\"ID\" column cannot be mapped to a non-numeric data type. Remove the \"ID\" column from mapping.");
						}

						ViewFields.InnerXml = (m_XMLViewFields == null ? "" : m_XMLViewFields);
						
						QueryOptions.InnerXml = "";
						// A subfolder limits the query through a Folder option of the form
						// "parent\sub".
						if (m_wssObject.subFolder != null && m_wssObject.subFolder!="") {
							QueryOptions.InnerXml = FOLDER_TEMPLATE.Replace("<<subFoldername>>",m_wssObject.parentFolder+ "\\" +  m_wssObject.subFolder);
						}

						//Added the "Scope" element to include the subfolders of the library
						if (m_bRecursiveFetch) {
							// With the recursive flag, Scope="Recursive" also returns items in
							// nested folders.
							XmlElement ViewAttributes = xmlDoc.CreateElement("ViewAttributes");
							XmlAttribute ScopeAttribute = xmlDoc.CreateAttribute("Scope");
							ScopeAttribute.Value = "Recursive";
							ViewAttributes.Attributes.Append(ScopeAttribute);
							QueryOptions.AppendChild(ViewAttributes);
						}

						string viewName;
						viewName = "";
						string rowLimit;
						// The row limit is fixed at 100000, so a larger library returns only its
						// first 100000 rows.
						rowLimit = "100000";
						XmlNode returnNode = ecKGetListItems(m_CurrentListID, viewName, Query, ViewFields, rowLimit, QueryOptions, "");

						// The first non-whitespace child of the reply is the rows container;
						// FetchNextItem walks it after OpenRecordSet resets the cursor.
						foreach (XmlNode currNode in returnNode) {
							if (currNode.NodeType != XmlNodeType.Whitespace) {
								m_NodeListItems = currNode;
								if (m_NodeListItems != null)
									break;
							}
						}
						break;
				}
			}
			catch( System.Web.Services.Protocols.SoapException e ) {
				SetErrorMessage("Error Message: " + e.Message + "\nDetail: " + e.Detail.InnerText);
				System.Console.WriteLine (m_ErrorMessage);
				returnValue = -1;
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				returnValue = -1;
			}
			return returnValue;
		}
		/// <summary>
		/// Parses the insert return xml to look for the insert id
		/// and update the return id accordingly
		/// </summary>
		public void DigestReturnXML(XmlNode rsNode) {
			// Every row in the reply that has an ows_ID overwrites m_CurrentItemID, so the last
			// such row wins.
			try {
				foreach (XmlNode docNode in rsNode) {
					if (docNode.NodeType != XmlNodeType.Whitespace) {
						foreach (XmlNode currNode in docNode) {
							if (currNode.Attributes != null) {
								for (int i = 0; i < currNode.Attributes.Count; i++) {
									string columnName = currNode.Attributes[i].Name;
									if (columnName.CompareTo("ows_ID") == 0) {
										m_CurrentItemID = currNode.Attributes[i].Value;
										break;
									}
								}
							}
						}
					}
				}
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				return;
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="FromFileName"></param>
		/// <param name="asFileName"></param>
		/// <param name="bVirtualAttach"></param>
		/// <returns></returns>
		public Int64 Upload(string FromFileName, string asFileName, bool bVirtualAttach, string strVersionSuffix, bool bDraftFlag) {
			// Returns 0 when the upload succeeded and -1 otherwise; the source file is deleted by
			// UploadDocumentToDocLib whatever the outcome.
			Int64 returnValue = 0;
			try {
				// Wiki libraries take no file uploads, and the call returns 0 without doing
				// anything.
				if (m_wssObject.wssType == WSSBaseType.WikiPageLibrary) {
					return 0;
				}
				string tmpFileName = "";
				// The target name is the part after the last '\' or '/', taken from asFileName
				// when given and from the source path otherwise, so "C:\tmp\rep.doc" gives
				// "rep.doc".
				if (asFileName != "")	{
					tmpFileName = asFileName;
					int slashPos = asFileName.LastIndexOf("\\");
					int fwSlashPos = asFileName.LastIndexOf("/");
					if ((slashPos > -1) || (fwSlashPos > -1)) {
						tmpFileName = asFileName.Substring((slashPos > fwSlashPos ? slashPos : fwSlashPos) + 1);
					}
				}
				else {
					tmpFileName = FromFileName;
					int slashPos = FromFileName.LastIndexOf("\\");
					int fwSlashPos = FromFileName.LastIndexOf("/");
					if ((slashPos > -1) || (fwSlashPos > -1)) {
						tmpFileName = FromFileName.Substring((slashPos > fwSlashPos ? slashPos : fwSlashPos) + 1);
					}					
				}
				string fileSuffix = "";
				// The flag must be set before GetFieldListString runs below, because it makes
				// NotesBody write "1" for virtual attachments.
				m_bVirtualAttachment = bVirtualAttach;
				ISPListField tmpField;
                Object tmpValue;
				tmpField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_AUTHOR) ;
                tmpValue = (tmpField == null? tmpField: tmpField.Value);
                string AuthorName = (tmpValue==null?"":tmpValue.ToString());

                tmpField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_EDITOR);
                tmpValue = (tmpField == null ? tmpField : tmpField.Value);
                string EditorName = (tmpValue == null ? "" : tmpValue.ToString());

                tmpField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_CREATE_DT);
                tmpValue = (tmpField == null ? tmpField : tmpField.Value);
				// A missing date field falls back to the current time, and both dates are
				// converted to UTC before upload.
				DateTime fCreated = (Convert.ToDateTime(tmpValue== null? DateTime.Now: tmpField.Value)).ToUniversalTime();

                tmpField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_MODIFIED_DT);
                tmpValue = (tmpField == null ? tmpField : tmpField.Value);
				DateTime fModified = (Convert.ToDateTime(tmpValue == null ? DateTime.Now : tmpField.Value)).ToUniversalTime();

                tmpField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_COMPUTED) ;
                tmpValue = (tmpField == null ? tmpField : tmpField.Value);
                string defFileName = (tmpValue == null ? "" : tmpValue.ToString());
				string fXMLParameter="";
				// Besides building the metadata XML, this refreshes the category levels and the
				// permission arrays used later in the upload.
				GetFieldListString(ref fXMLParameter);

				string filePrefix = "";
				string fileNameExt = "";
				string destDir = "";
				/*
				 * The following logic first look at the definition. If definition has file name, it processes the 
				 * the file name
				 */
				if (defFileName.Length > 0) {
					int placeholderPos = defFileName.IndexOf("<<file>>");
					if (placeholderPos != -1) {
						filePrefix = defFileName.Substring(0, placeholderPos);
						fileSuffix = defFileName.Substring(placeholderPos + "<<file>>".Length);
						// there might be more than one space, trim the function will remove all
						filePrefix = filePrefix.TrimStart(' ');
						// replace illegal chars
						for (int i = 0; i < arInvalidChars.Length; i++) {
							filePrefix = filePrefix.Replace(arInvalidChars[i], REPLACEMENT_CHAR);
							fileSuffix = fileSuffix.Replace(arInvalidChars[i], REPLACEMENT_CHAR);
						}
					}

					// destDir is the source file's folder with a trailing backslash.
					int backSlashPos = FromFileName.LastIndexOf(BACKSLASH);
					if (backSlashPos >= 0) {
						// there's folder path before the file
						destDir = FromFileName.Substring(0, backSlashPos);
						destDir += "\\";
					}
					//split the the extension from the current file name
					int lastPeriodPos = tmpFileName.LastIndexOf('.');
					if (lastPeriodPos >= 0) {
						fileNameExt = tmpFileName.Substring(lastPeriodPos);
						tmpFileName = tmpFileName.Substring(0, lastPeriodPos);
					}

					if (bVirtualAttach) { // currently virtual attachment requires that the file name come from the definition.
						// For a virtual attachment the placeholder is dropped and the suffix
						// added, so the same pattern gives "KB--v_master.doc" with the default
						// suffix.
						string XMLFileName = defFileName.Replace("<<file>>", "");
						if (XMLFileName.Length > 0) {
							defFileName = XMLFileName;
						}
						defFileName += m_strSuffix;
					}
					else {
						// substitue the current file name in definition with computed name
						defFileName = defFileName.Replace("<<file>>", tmpFileName);
					}
					// reconstruct the definition name with the extension
					tmpFileName = defFileName + fileNameExt; 
				} else if (bVirtualAttach) { // in this case we only need to add the suffix to tmpFileName
					// Without a pattern, a virtual attachment only gets the suffix before the
					// extension: "rep.doc" becomes "rep_master.doc", and a name without '.' stays
					// as it is.
					int lastPeriodPos = tmpFileName.LastIndexOf('.');
					if (lastPeriodPos >= 0) {
						fileNameExt = tmpFileName.Substring(lastPeriodPos);
						tmpFileName = tmpFileName.Substring(0, lastPeriodPos);
						tmpFileName = tmpFileName + m_strSuffix + fileNameExt;				
					}
				}
				// if bad chars are in the user defined file name, replace them too
				tmpFileName = tmpFileName.TrimStart(' ');
				// replace illegal chars
				for (int i = 0; i < arInvalidChars.Length; i++) {
					// Leading spaces are trimmed first, and each character in arInvalidChars then
					// becomes '_'.
					tmpFileName = tmpFileName.Replace(arInvalidChars[i], REPLACEMENT_CHAR);
				}
			
				//process documents to replace placeholders with actual URL links for virtual attachments
				if (bVirtualAttach && (m_nUploadType != UPLOAD_TYPE_MHT)) {
					// For virtual attachments other than MHT, the source file is read as text and
					// its placeholder tags are turned into links; the rewritten text then replaces
					// the source file.
					string strFileType = "";
					// The target name's extension picks the link format, and only "rtf" and "html"
					// (in any case) produce links.
					string strUploadFileName = HttpUtility.HtmlEncode(tmpFileName);
					int position = strUploadFileName.LastIndexOf(".");
						strFileType = strUploadFileName.Substring(position + 1);
						// With another extension, attachment tags are removed, because the
						// replacement text is empty, while doc-link tags are left unchanged.
						StreamReader srFrom = new StreamReader(FromFileName);
						string strFromText = srFrom.ReadToEnd();
						string strNewText = strFromText;

						//replace EckAttach tags with URL links
						int nCurPos = 0;
						int nStrLength = strFromText.Length;
						bool bRetVal = true;
					
						// Each call replaces one tag and moves nCurPos past it; the length is
						// re-read because replacing changes the text's size, and false means no
						// further tag.
						while(nCurPos < nStrLength)
						{
							bRetVal = ReplaceEckAttachTag(ref strNewText, strFileType, filePrefix, fileSuffix, ref nCurPos);
							if(bRetVal == false)
								break;
							nStrLength = strNewText.Length;
						}
						//replace EckDocLink tags with URL link
						nCurPos = 0;
						nStrLength = strNewText.Length;
						while(nCurPos < nStrLength)
						{
							bRetVal = ReplaceEckDocLinkTag(ref strNewText, strFileType, ref nCurPos);
							if(bRetVal == false)
								break;
							nStrLength = strNewText.Length;
						}
						// The reader is closed before the writer opens the same path, which is
						// needed to overwrite the file.
						srFrom.Close();
						StreamWriter sw =new StreamWriter(FromFileName);
						sw.Write(strNewText);
						sw.Close();
				}
				// strip the version suffix
				if (strVersionSuffix != null && strVersionSuffix.Length > 0) {
					// Only the first occurrence of the version suffix is removed, so "rep_v2.doc"
					// with suffix "_v2" becomes "rep.doc".
					int versionPos = tmpFileName.IndexOf(strVersionSuffix);
					if (versionPos != -1) {
						tmpFileName = tmpFileName.Remove(versionPos, strVersionSuffix.Length);
					}
				}
				// m_FolderPath is whatever the last Insert or CreateFolder left, so Insert must
				// run first for category folders to apply.
				returnValue = this.UploadDocumentToDocLib(
					FromFileName,
					"",  
					m_Site,
					m_FolderPath,
					tmpFileName, 
					AuthorName, 
					EditorName,
					fCreated,
					fModified,
					fXMLParameter,
					bDraftFlag
				);
			}
			catch( System.Exception e ) {
				// This stores the bare exception text, without the prefix that SetErrorMessage
				// adds.
				m_ErrorMessage = e.Message;
				returnValue = -1;
			}
			return returnValue;
		}

		public Int64 GetRTF(string colName, string xhtmlWSSFile) {
			// Writes the named column's value to the file with the system's default ANSI encoding;
			// colName is a display name.
			Int64 returnValue = 0;
			String tmpValue = "";
			try {
				ISPListField notesBody = m_ListFieldCollection.GetItem(colName);
				// The first writer truncates the file, and the second rewrites it with
				// Encoding.Default.
				StreamWriter sw = new StreamWriter(xhtmlWSSFile);
				sw.Write(tmpValue);
				sw.Close();

				StreamWriter sw1 = new StreamWriter(xhtmlWSSFile, false, Encoding.Default);
				// A null value writes an empty file, while a missing column throws into the catch
				// and returns -1.
				if (notesBody.Value != null) {
					tmpValue = notesBody.Value.ToString();
				}
				else {
					tmpValue = "";
				}
				sw1.Write(tmpValue);
				sw1.Close();
			}
			catch( System.Web.Services.Protocols.SoapException e ) {
				SetErrorMessage("Error Message: " + e.Message + "\nDetail: " + e.Detail.InnerText);
				System.Console.WriteLine (m_ErrorMessage);
				returnValue = -1;
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				returnValue = -1;
			}
			return returnValue;
		}
		/// <summary>
		/// Update Note/RTF column with a new target html/xhtml file
		/// The htmlStream parameter will contain the actual data passed in
		/// </summary>
		/// <param name="colName"></param>
		/// <param name="htmlFile"></param>
		/// <returns></returns>
		public Int64 UpdateRTF(string colName, string htmlFile, string htmlStream) {
			// Returns 0 on success and -1 on failure; V3 wiki pages go to UpdateWikiContent and
			// may also return 1 for a conversion warning.
			Int64 returnValue = 0;	// 0 - success
			try {
				if (IsSPV3WikiPage()) {
					returnValue = UpdateWikiContent(colName, htmlFile, htmlStream);
					return returnValue;
				}
				Object tmpValue;
				// The HTML file is named after the item ID, so ID "42" gives "42.htm"; a missing
				// ID field gives ".htm".
				ISPListField tmpField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_ID) ;
                tmpValue = (tmpField == null ? tmpField : tmpField.Value);
                string defFileName = (tmpValue == null ? "" : tmpValue.ToString());
				defFileName = defFileName + ".htm"; // create the html/xhtml name that SPS uses
					
				tmpField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_AUTHOR) ;
                tmpValue = (tmpField == null ? tmpField : tmpField.Value);
                string AuthorName = (tmpValue == null ? "" : tmpValue.ToString());

				tmpField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_EDITOR);
				tmpValue = (tmpField == null ? tmpField : tmpField.Value);
			    string EditorName = (tmpValue == null ? "" : tmpValue.ToString());

				tmpField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_CREATE_DT);
				tmpValue = (tmpField == null ? tmpField : tmpField.Value);
				DateTime fCreated = (Convert.ToDateTime(tmpValue == null ? DateTime.Now : tmpField.Value)).ToUniversalTime();

				tmpField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_MODIFIED_DT);
				tmpValue = (tmpField == null ? tmpField : tmpField.Value);
				DateTime fModified = (Convert.ToDateTime(tmpValue == null ? DateTime.Now : tmpField.Value)).ToUniversalTime();

				string fXMLParameter="";
				GetFieldListString(ref fXMLParameter);

				// The HTML is sent as a string with no source file, so UploadDocumentToDocLib has
				// nothing to delete afterwards.
				returnValue = UploadDocumentToDocLib(
					"",
					htmlStream,
					m_Site,
					m_FolderPath,
					defFileName, 
					AuthorName, 
					EditorName, 
					fCreated,
					fModified,
					fXMLParameter,
					false	// not a draft version
					);
			}
			catch( System.Exception e ) {
				m_ErrorMessage = e.Message;
				returnValue = -1;
			}
			return returnValue;
		}

		public IVersionHistoryCollection GetContentVersions(string colName) {
			try {
				// Asks the plugin for the versions of one column of the current item, which needs
				// a numeric m_CurrentItemID.
				VersionHistoryCollection vColl = new VersionHistoryCollection();// version Collection

				ecKWSSPlugin.eckWSSPlugin versionService = new ecKWSSPlugin.eckWSSPlugin();
				versionService.Credentials = m_UserCredential;
				versionService.Url = m_Site + ECK_V3DOC_SERVICE;
				this.m_strVersions = versionService.GetVersions(this.m_Site, this.m_wssObject.listName, 
					Convert.ToInt32(this.m_CurrentItemID), colName);

				// A null reply gives an empty collection, and each returned string becomes one
				// SPVersion.
				if (this.m_strVersions != null) {
					int count = this.m_strVersions.Length;

					for (int i = 0; i < count; i++) {	//for each version
						SPVersion sVer = new SPVersion (
							this.m_strVersions[i], true);
						vColl.AddVersion(sVer);
					}
				}

				return vColl;
			}
			catch(System.Exception e) {
				this.SetErrorMessage("Error on loading versions for a wiki page" + Environment.NewLine + e.Message);
			}
			return null; // error cond.
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="xmlString"></param>
		/// <returns></returns>
		private Int64 GetFieldListString(ref string xmlString)
		{
			// Appends one <Field> element per writable, set, non-system field to xmlString, and
			// also refreshes the category levels and the permission arrays.
			Int64 returnValue = 0;
			string fieldXml;           
			DateTime d1 = DateTime.Now;
			string fieldValue = "";
			// Category levels are reset so that values from a previous item cannot carry over into
			// this one.
			for (int i = 1; i < this.m_arrCategory.Count; i++) {
				m_arrCategory[i] = ECK_NOT_MAPPED;	//reset value so when run, if previous item has value and current doesn't, won't 
				//save anything.
			}
			try {
				int itemCount = m_ListFieldCollection.GetItemCount();
				//start with the current number of logical fields, count down by one whenever
				//we find a permission level field. This way we get it right, wether
				//the field is mapped or not.
				int logicalFieldCount = m_nLogicalFieldCount;
				// The collection's own order decides the order of the Field elements and of the
				// permission slots.
				for (int i = 0; i < itemCount; i++) {
					ISPListField currentFieldInfo = m_ListFieldCollection.GetItem(i);
					// The file-name pattern is never sent as metadata.
					if (currentFieldInfo.ColumnName == ECK_DOCLIB_COMPUTED) {
						continue;	// if this item is the computed file name, skip. 
					}
					else if (currentFieldInfo.IsMapped && currentFieldInfo.ColumnName.StartsWith("PERM__")) {
						//only set if value is not null
						int fieldNo = m_nLogicalFieldCount - logicalFieldCount;
						// Only mapped permission fields take a slot, in collection order (0, 1, 2
						// for three roles); a null value leaves the slot as it was but still uses
						// it up.
						if (currentFieldInfo.Value != null) {
							m_strArrRoleDef[fieldNo] = currentFieldInfo.InternalName.Remove(0, 6); // internal name == Perm__<rolename>
							m_strArrUserlist[fieldNo] = currentFieldInfo.Value.ToString();
							m_bItemLevelPermission = true;
						}
						logicalFieldCount--;
						continue;
					}
					else if (currentFieldInfo.ColumnName.StartsWith(ECK_DOCLIB_SUB_FOLDER)) {
						// The level number is the text after the last space, so "Subfolder Level
						// 2" fills slot 2.
						if (currentFieldInfo.IsMapped) {	// only process if mapped
							int index = Convert.ToInt32(currentFieldInfo.ColumnName.Substring(currentFieldInfo.ColumnName.LastIndexOf(" ")+1));
							string folderName = "";
							if (currentFieldInfo.Value != null) {
								folderName = currentFieldInfo.Value.ToString().Trim();
							}
							else {
								folderName = "";
							}
							if(folderName.Length > 0) {
								// The folder value is trimmed, invalid characters and both slashes
								// become '_', and "A/B" is stored as "A_B", so one level is never
								// split into two folders.
								folderName = ReplaceInvalidChars(folderName);
                                // remove the path separator
								folderName = folderName.Replace('/', REPLACEMENT_CHAR);  
								folderName = folderName.Replace('\\', REPLACEMENT_CHAR);  
							}
							m_arrCategory[index] = folderName;
						}
						continue;
					}

					// NotesBody is forced to "0" and marked set on every call, so it is always
					// written, as "1" for virtual attachments.
					if (currentFieldInfo.ColumnName == ECK_DOCLIB_NOTES_BODY) {
						fieldValue = "0";	//always hardcode this field to zero
						currentFieldInfo.Value = fieldValue;
						currentFieldInfo.ValueSet = true;
					}

					// Primary keys pass even when read-only, but the condition below still keeps
					// out ID and the other system columns.
					if (!currentFieldInfo.ReadOnly || currentFieldInfo.PrimaryKey) {
							// Author, editor, the dates, ID, Name, Attachment and FOLDERPATH are
							// sent by other means or not at all.
							if ((currentFieldInfo.ValueSet
								&& currentFieldInfo.InternalName != ECK_DOCLIB_MODIFIED_DT
								&& currentFieldInfo.InternalName != ECK_DOCLIB_CREATE_DT
								&& currentFieldInfo.InternalName != ECK_DOCLIB_EDITOR
								&& currentFieldInfo.InternalName != ECK_DOCLIB_AUTHOR
								&& currentFieldInfo.InternalName != ECK_DOCLIB_ID	
								&& currentFieldInfo.ColumnName != ECK_DOCLIB_NAME
								&& currentFieldInfo.ColumnName != ECK_DOCLIB_ATTACHMENT
								&& currentFieldInfo.ColumnName != FIELD_FOLDERPATH
								)) // don't update system fields
							{
								// Internal names escape characters as _x00HH_, and they are
								// decoded back for the field name, so "Created_x0020_Date" becomes
								// "Created Date".
								string decodedColumnName = currentFieldInfo.InternalName;
								int underStrokeX00 = currentFieldInfo.InternalName.IndexOf( "_x00" );
								while (underStrokeX00 >= 0) {
									string subStringX00 = currentFieldInfo.InternalName.Substring(underStrokeX00, 7);
									if (subStringX00.Substring(6, 1).CompareTo( "_" ) == 0 ) {
										try {
											// Only the two hex digits after "_x00" are read, so
											// only code points up to 0xFF are decoded; a piece
											// that does not parse is left as it is.
											int hexInt = Convert.ToInt32(subStringX00.Substring(4, 2), 16);
											char newChar = Convert.ToChar(hexInt);
											string replaceCharString = new string(newChar, 1);
											decodedColumnName = decodedColumnName.Replace(subStringX00, replaceCharString);
										}
										catch {}
									}
									underStrokeX00 = currentFieldInfo.InternalName.IndexOf( "_x00", underStrokeX00 + 7);
								}

								// The name is HTML-encoded and apostrophes become &apos;, because
								// the template quotes it with single quotes.
								fieldXml = FIELD_TEMPLATE.Replace("<<fieldname>>", HttpUtility.HtmlEncode(decodedColumnName).Replace("'","&apos;") );
								// A null value is written as empty text.
								if (currentFieldInfo.Value == null ) {
									fieldValue = "";	//since null value may fail query
									if (currentFieldInfo.ColumnName == ECK_DOCLIB_NOTES_BODY) {
										fieldValue = "0";	//always hardcode this field to zero
										currentFieldInfo.Value = fieldValue;
										currentFieldInfo.ValueSet = true;
									}
								}
								else {
									// DateTime values are written in sortable form with a space
									// instead of 'T', for example "yyyy-MM-dd HH:mm:ss".
									if ( currentFieldInfo.Value.GetType().IsInstanceOfType(d1)) {
										fieldValue = ((DateTime) currentFieldInfo.Value).ToString("s");
										fieldValue = fieldValue.Replace("T", " ");
									}
									else {
										// User names are turned into numeric user IDs, which
										// fetches the whole user collection each time; a user that
										// is not found is left out.
										if (currentFieldInfo.DataType.CompareTo("User") == 0 ) {
											fieldValue = GetUserID(currentFieldInfo.Value.ToString());
											if (fieldValue.Length == 0 ) {	// if not found, skip this field
												continue;
											}													
										}
										else if (currentFieldInfo.DataType.CompareTo("Lookup") == 0) {
											//lookup column need to map to index
											fieldValue = GetLookupIndex(currentFieldInfo.ColumnName, currentFieldInfo.Value.ToString());
											// Lookup values are turned into the target item's ID;
											// a value that is not found is logged and the field
											// left out.
											if (fieldValue.Length == 0) {	// if not found, skip this field
												System.Console.WriteLine("The value '{0}' specified for field '{1}' could not be found on the lookup target", currentFieldInfo.Value, currentFieldInfo.DisplayName);
												continue;
											}
										}
										else if (currentFieldInfo.DataType.CompareTo("MultiChoice") == 0) {
											// "A;B" becomes "A;#B" and then ";#A;#B;#", while a
											// single choice "A" stays "A"; an empty value is left
											// out.
											fieldValue = HttpUtility.HtmlEncode(currentFieldInfo.Value.ToString().Replace(";",";#"));
											if (fieldValue.Length == 0) {
												continue;	// skip over multiChoice when blank.
											}
											if (fieldValue.IndexOf(";#") > -1) {	//must have more than one
												fieldValue = ";#" + fieldValue + ";#";
											}
										}
										// must exclude boolean field from the following "else"								
										else if (currentFieldInfo.DataType.CompareTo("Boolean") == 0 ) {
											// Any non-empty value other than "0" counts as true,
											// so "1" and "Yes" give "-1", while "" and "0" give
											// "0".
											if (currentFieldInfo.Value.ToString().Length > 0 && currentFieldInfo.Value.ToString() != "0" ) {
												fieldValue = "-1";
											} 
											else {
												fieldValue = "0";
											}
										}
										else {
											fieldValue = currentFieldInfo.Value.ToString();

											// A virtual attachment marks NotesBody as "1", which
											// is what QueryDocLibrary filters on when it resolves
											// document links.
											if (m_bVirtualAttachment && currentFieldInfo.ColumnName == ECK_DOCLIB_NOTES_BODY)
												fieldValue = "1";

											// Control characters below 32 become spaces, except
											// tab, line feed and carriage return, and the text is
											// then HTML-encoded.
											for (int j=0; j<32; j++) {
												if (j!=9 && j!=10 && j!=13) {
													//we excempt 9-TAB, 10-new line, 13 carraige return
													fieldValue = fieldValue.Replace((char) j, ' ');
												}
											}
											fieldValue = HttpUtility.HtmlEncode(fieldValue);
										}
									}
								}
								// Only the DateTime type is tagged "datetime" and everything else
								// "text"; GetDocumentRequestString turns these into TW and SW
								// properties.
								if (currentFieldInfo.DataType.CompareTo( "DateTime" ) == 0 ) {
									fieldXml = fieldXml.Replace("<<fieldtype>>","datetime");
								}
								else {
									fieldXml = fieldXml.Replace("<<fieldtype>>","text");
								}

								fieldXml = fieldXml.Replace("<<value>>", fieldValue);
								// The element is appended to what the caller passed in, so earlier
								// content of xmlString is kept.
								xmlString = xmlString + fieldXml;
							}
					}
				}
			}
			catch( System.Exception e ) {
				// On an exception, the elements built so far stay in xmlString and the method
				// returns -1.
				SetErrorMessage ("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				returnValue =  -1;
			}
			return returnValue;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="xmlString"></param>
		/// <returns></returns>
		private Int64 GetFieldListDeleteString(ref string xmlString)
		{
			Int64 returnValue = 0;
			string strURL ="";
			try {
				// The current row must have ID and FileRef values, or the lookup throws into the
				// catch.
				string docID = m_ListFieldCollection.GetItemByInternalName( ECK_DOCLIB_ID ).Value.ToString();
				xmlString = DELETE_STR_TEMPLATE.Replace("<<ID>>", docID);
				// The file URL is made from the site, m_FolderPath and the FileRef leaf, so
				// "3;#.../Docs/a.doc" with m_FolderPath "Docs" gives "<site>/Docs/a.doc".
				string fileRef = m_ListFieldCollection.GetItemByInternalName( "FileRef" ).Value.ToString();
				fileRef = fileRef.Substring(fileRef.LastIndexOf("/") + 1);
				//mimic a url
				strURL =  m_Site + "/" + m_FolderPath + "/" + fileRef;
				xmlString = xmlString.Replace("<<URL>>", strURL);
			}
			catch( System.Exception e ) {
				SetErrorMessage ("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				returnValue =  -1;
			}
			return returnValue;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public Int64 Insert()	{
			// For a non-wiki library this only prepares folders and m_FolderPath, and Upload sends
			// the file afterwards.
			return WSSDocLibraryOperation(INSERT);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public Int64 Update() {
			return WSSDocLibraryOperation(UPDATE);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public Int64 Delete(){
			return WSSDocLibraryOperation(DELETE);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public Int64 Query(){
			return WSSDocLibraryOperation(QUERY);
		}

		public Int64 OpenRecordSet(){
			// Must follow Query, since Initialize reads the rows node that Query stored.
			Initialize();		//reset
			return 0;
		}
		public IEnumerator RecordSetIP {
			// The record set is its own enumerator.
			get { return this;}
		}
		public Int64 CloseRecordSet(){
			Close();
			return 0;
		}
		public ListFieldCollection ListFieldCollectionMember {
			get {return m_ListFieldCollection;}
			}

		public XmlNode NodeListItems {
			get {
				// Always returns null, whatever the last query stored.
				return null;
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public XmlNode GetAllUserCollectionFromWeb(){
			XmlNode retValue = null;	//default null
			// Fetches every user of the web through the UserGroup service; a failure returns null
			// and records the message.
			kauaiUserGroup.UserGroup WSUserGroupServ = new kauaiUserGroup.UserGroup();
			WSUserGroupServ.Credentials = m_UserCredential;
			WSUserGroupServ.Url = m_Site + USER_SERVICE;

			try {
				retValue = WSUserGroupServ.GetAllUserCollectionFromWeb();
			}
			catch( System.Web.Services.Protocols.SoapException e ) {
				SetErrorMessage("Error Message: " + e.Message + "\nDetail: " + e.Detail.InnerText);
				System.Console.WriteLine (m_ErrorMessage);
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
			}
			return retValue;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="strUserName"></param>
		/// <returns></returns>
		public string GetUserID(string strUserName){
			string retValue = "";
			string loginName="";
			kauaiUserGroup.UserGroup WSUserGroupServ = new kauaiUserGroup.UserGroup();
			WSUserGroupServ.Credentials = m_UserCredential;
			WSUserGroupServ.Url = m_Site + USER_SERVICE;

			try {
				XmlNode returnNode = WSUserGroupServ.GetAllUserCollectionFromWeb();
				XmlNode userCollection = returnNode.FirstChild;    // now at <User>
				foreach (XmlNode userCollNode in  userCollection) {
					loginName=userCollNode.Attributes["LoginName"].Value.ToUpper();
					loginName= loginName.Substring(loginName.IndexOf("\\")+1).ToUpper();
					// The numeric user ID is what SharePoint expects in a User field, and the
					// empty default means "not found".
					if (userCollNode.Attributes[ECK_DOCLIB_NAME].Value.ToUpper().CompareTo(strUserName.ToUpper()) == 0 || 
						loginName.CompareTo(strUserName.ToUpper()) ==0) {
							retValue = userCollNode.Attributes[ECK_DOCLIB_ID].Value;
							break;
						}
					}
			}
			catch( System.Web.Services.Protocols.SoapException e ) {
				SetErrorMessage("Error Message: " + e.Message + "\nDetail: " + e.Detail.InnerText);
				System.Console.WriteLine (m_ErrorMessage);
				retValue = "";	//default
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				retValue = "";	//default
			}
			return retValue;
		}

		public string GetUserNameFromCollection(string strUserID){
			string retValue = "";
			try {
				// The collection is loaded once and then reused for the life of the object, so
				// users added later are not seen.
				if (m_NodeUserCollection == null) {
					m_NodeUserCollection  = GetAllUserCollectionFromWeb();
				}
				if (m_NodeUserCollection != null) {
				XmlNode userCollection = m_NodeUserCollection.FirstChild;    // now at <User>
					foreach (XmlNode userCollNode in  userCollection) {
						// The first user whose ID matches gives the display name, and "" means no
						// match.
						if (userCollNode.Attributes[ECK_DOCLIB_ID].Value.CompareTo(strUserID) == 0) {
							retValue = userCollNode.Attributes[ECK_DOCLIB_NAME].Value;
							break;
						}
					}
				}
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				retValue = "";	//default
			}
			return retValue;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="strUserID"></param>
		/// <returns></returns>
		public string GetUserName(string strUserID){
			string retValue = "";
			// Unlike GetUserNameFromCollection, this fetches the user collection anew on every
			// call.
			kauaiUserGroup.UserGroup WSUserGroupServ = new kauaiUserGroup.UserGroup();
			WSUserGroupServ.Credentials = m_UserCredential;
			WSUserGroupServ.Url = m_Site + USER_SERVICE;

			try {
				XmlNode returnNode = WSUserGroupServ.GetAllUserCollectionFromWeb();
				XmlNode userCollection = returnNode.FirstChild;    // now at <User>
				foreach (XmlNode userCollNode in  userCollection) {
					if (userCollNode.Attributes[ECK_DOCLIB_ID].Value.CompareTo(strUserID) == 0) {
						retValue = userCollNode.Attributes[ECK_DOCLIB_NAME].Value;
							break;
					}
				}
			}
			catch( System.Web.Services.Protocols.SoapException e ) {
				SetErrorMessage("Error Message: " + e.Message + "\nDetail: " + e.Detail.InnerText);
				System.Console.WriteLine (m_ErrorMessage);
				retValue = "";	//default
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				retValue = "";	//default
			}
			return retValue;
		}

		/* Document library look ups use the virtual ID
		 * and Linkfilename look up, so that it will also be portable.
		 * */
		/// <summary>
		/// 
		/// </summary>
		/// <param name="strLookupFld"></param>
		/// <param name="strLookupVal"></param>
		/// <returns></returns>
		public string GetLookupIndex(string strLookupFld, string strLookupVal){
			XmlDocument xmlDoc = new XmlDocument();
			XmlElement ViewFields = xmlDoc.CreateElement("ViewFields");
			XmlNode Query = xmlDoc.CreateElement(QUERY);
			XmlNode QueryOptions = xmlDoc.CreateElement("QueryOptions");
			string rowLimit="10000";
			try {
				// Uses the first child of the GetList reply as the Fields element, without the V3
				// scan done in the constructor.
				XmlNode ReturnList = m_ListService.GetList(m_CurrentListID);    // now at <List>
				XmlNode FieldsList = ReturnList.FirstChild;   // now at <Fields>
				foreach (XmlNode currField in FieldsList) {
					// The lookup column is found by display name, and its ShowField and List
					// attributes give the target column and the target list ID.
					if ((currField.Attributes["DisplayName"] != null? currField.Attributes["DisplayName"].Value: "") == strLookupFld) {
						string fieldToDisplay = currField.Attributes["ShowField"].Value.ToString();
						string clistID = currField.Attributes["List"].Value.ToString();
						ViewFields.InnerXml = REF_FIELD_TEMPLATE.Replace("<<fieldname>>", fieldToDisplay);
						string tmpQuery = LOOKUP_QRY_TEMPLATE.Replace("<<fieldname>>", fieldToDisplay); //all fields are text type
						tmpQuery = tmpQuery.Replace("<<fieldtype>>", "Text");
						string strOut = strLookupVal;
						// The value is cleaned for the CAML query, while the comparison below uses
						// the original value.
						strOut = XMLInvalidCharReplace(strOut);	//remove &,",',<,>
						tmpQuery = tmpQuery.Replace("<<fieldvalue>>", strOut);
						Query.InnerXml = tmpQuery;
						// An empty subfolder string still adds a Folder option of the form
						// "parent\".
						if (m_wssObject.subFolder != null) {
							QueryOptions.InnerXml = FOLDER_TEMPLATE.Replace("<<subFoldername>>",m_wssObject.parentFolder+ "\\" +  m_wssObject.subFolder);
						}
						else {
							QueryOptions.InnerXml = "";
						}

						XmlNode returnNode = ecKGetListItems(clistID, "", Query, ViewFields, rowLimit, QueryOptions, "");

						foreach (XmlNode currNode in returnNode) {	// rows node
							if (currNode.NodeType != XmlNodeType.Whitespace) {
								foreach (XmlNode rowNode in currNode) {
									if (rowNode.Attributes != null) {
										// The match is exact and case-sensitive on the shown
										// column, and the first matching row's ID is returned.
										if (strLookupVal == rowNode.Attributes["ows_"+fieldToDisplay].Value) {
											return rowNode.Attributes["ows_ID"].Value;
										}
									}
								}
							}
						}
					}
				}
			}
			catch( System.Web.Services.Protocols.SoapException e ) {
				SetErrorMessage("Error Message: " + e.Message + " Detail: " + e.Detail.InnerText);
				System.Console.WriteLine (m_ErrorMessage);
			}
			catch( System.Exception e ) {
				SetErrorMessage ("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
			}
			return "";
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="strLookupFld"></param>
		/// <param name="strLookupIdx"></param>
		/// <returns></returns>
		public string GetLookupValue(string strLookupFld, string strLookupIdx){
			XmlDocument xmlDoc = new XmlDocument();
			XmlElement ViewFields = xmlDoc.CreateElement("ViewFields");
			XmlNode Query = xmlDoc.CreateElement(QUERY);
			XmlNode QueryOptions = xmlDoc.CreateElement("QueryOptions");
			string rowLimit="10000";
			try {
				// The reverse of GetLookupIndex: it finds the display text for a lookup ID in the
				// target list.
				XmlNode ReturnList = m_ListService.GetList(m_CurrentListID);    // now at <List>
				XmlNode FieldsList = ReturnList.FirstChild;   // now at <Fields>
				foreach (XmlNode currField in FieldsList) {
					if ((currField.Attributes["DisplayName"] != null? currField.Attributes["DisplayName"].Value: "") == strLookupFld) {
						string fieldToDisplay = currField.Attributes["ShowField"].Value.ToString();
						string clistID = currField.Attributes["List"].Value.ToString();
						ViewFields.InnerXml = REF_FIELD_TEMPLATE.Replace("<<fieldname>>", fieldToDisplay);
						if (m_wssObject.subFolder != null) {
							QueryOptions.InnerXml = FOLDER_TEMPLATE.Replace("<<subFoldername>>",m_wssObject.parentFolder+ "\\" +  m_wssObject.subFolder);
						}
						else {
							QueryOptions.InnerXml = "";
						}

						// The Query element is left empty, so the call fetches up to 10000 rows of
						// the target list and scans them for the ID.
						XmlNode returnNode = ecKGetListItems(clistID, "", Query, ViewFields, rowLimit, QueryOptions, "");

						foreach (XmlNode currNode in returnNode) {	// rows node
							if (currNode.NodeType != XmlNodeType.Whitespace) {
								foreach (XmlNode rowNode in currNode) {
									if (rowNode.Attributes != null) {
										if (strLookupIdx == rowNode.Attributes["ows_ID"].Value) {
											return rowNode.Attributes["ows_"+fieldToDisplay].Value;
										}
									}
								}
							}
						}
					}
				}
			}
			catch( System.Web.Services.Protocols.SoapException e ) {
				SetErrorMessage("Error Message: " + e.Message + " Detail: " + e.Detail.InnerText);
				System.Console.WriteLine (m_ErrorMessage);
			}
			catch( System.Exception e ) {
				SetErrorMessage ("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
			}
			return "";
		}		

		/// <summary>
		/// 
		/// </summary>
		/// <param name="colName">Name of the RTF OR Text field which contains wiki page html.</param>
		/// <param name="htmlFile"></param>
		/// <param name="htmlBuffer">This variable contains wiki page HTML.</param>
		/// <returns></returns>
		public Int64 UpdateWikiContent(string colName, string htmlFile, string htmlBuffer) {
			Int64 returnValue = 0;
			// Empty content and the Attachments column change nothing and return 0.
			if (htmlBuffer.Length <= 0)	return returnValue;	// if nothing exists return 
			if (colName.CompareTo("Attachments") == 0)	return returnValue;
			string toWriteContent;
			string htmlValue;
			
			try {
				string parentAttachmentName = "";
				string suffix = "";

				// The file-name pattern supplies the prefix and suffix for attachment links, the
				// same way as in Upload.
				ISPListField tmpField = m_ListFieldCollection.GetItemByInternalName(ECK_DOCLIB_COMPUTED);
				Object tmpValue = (tmpField == null? tmpField: tmpField.Value);
				string defFileName = (tmpValue == null? "": tmpValue.ToString());


				if (defFileName.Length > 0) {
					int placeholderPos = defFileName.IndexOf("<<file>>");
					if (placeholderPos != -1) {
						parentAttachmentName = defFileName.Substring(0, placeholderPos);
						suffix = defFileName.Substring(placeholderPos + "<<file>>".Length);
						// there might be more than one space, trim the function will remove all
						parentAttachmentName = parentAttachmentName.TrimStart(' ');
						// replace illegal chars
						for (int i = 0; i < arInvalidChars.Length; i++) {
							parentAttachmentName = parentAttachmentName.Replace(arInvalidChars[i], REPLACEMENT_CHAR);
							suffix = suffix.Replace(arInvalidChars[i], REPLACEMENT_CHAR);
						}
					}
				}
				int StartPos = 0;
				int StrLength = htmlBuffer.Length;
				bool bReplace = true;

				// Attachment tags are always turned into HTML links here, whatever the file type.
				while(StartPos < StrLength)
				{
					bReplace = this.ReplaceEckAttachTag(ref htmlBuffer, "HTML", parentAttachmentName, suffix, ref StartPos);
					if(bReplace == false)
						break;
					StrLength = htmlBuffer.Length;
				}

				StartPos = 0;
				StrLength = htmlBuffer.Length;
				string fileType;

				// Doc-link tags use htmlFile's extension, so "page.html" gives HTML links, while
				// any other extension leaves those tags unchanged.
				string encodedFileName = HttpUtility.HtmlEncode(htmlFile);
				int position = encodedFileName.LastIndexOf(".");
				fileType = encodedFileName.Substring(position + 1);
				while(StartPos < StrLength)
				{
					bReplace = this.ReplaceEckDocLinkTag(ref htmlBuffer, fileType, ref StartPos);
					if(bReplace == false)
						break;
					StrLength = htmlBuffer.Length;
				}
			}
			catch( System.Exception e ) {
				// A failure while replacing tags sets -1, but the content is still written below.
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				returnValue = -1;
			}

			try {
				XmlDocument batchDoc = new XmlDocument();
				XmlElement batchNode = batchDoc.CreateElement("Batch");
				batchNode.SetAttribute("OnError", "Continue");
				batchNode.SetAttribute("ListVersion", "1");
				//Process the mapped fields to the list.
				string colInternalName = this.m_ListFieldCollection.GetItem(colName).InternalName;
				toWriteContent = XML_ATTR_TEMPLATE.Replace("<<fieldname>>",colInternalName);
			
				try {
					toWriteContent = toWriteContent.Replace("<<Attr>>", "RichText = \"TRUE\"");
					// Text that does not start with '<' is treated as plain text: CRLF becomes
					// <BR> and a tab becomes four non-breaking spaces.
					if (htmlBuffer.Substring(0,1).CompareTo("<") != 0) {
						htmlBuffer = htmlBuffer.Replace("\r\n", "<BR>");
						htmlBuffer = htmlBuffer.Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;");
					}
					// The HTML is encoded so that it travels as text inside the Field element.
					htmlValue = HttpUtility.HtmlEncode(htmlBuffer);
				}
				catch (Exception conversionExc) {
					// If the conversion throws, a warning text is written without the RichText
					// attribute and the method returns 1.
					toWriteContent = toWriteContent.Replace("<<Attr>>", "");
					htmlValue = "Warning: " + conversionExc.Message;
					SetErrorMessage(conversionExc.Message);
					System.Console.WriteLine ("{0}", m_ErrorMessage);
					returnValue = 1;
				}
				toWriteContent = toWriteContent.Replace("<<value>>", htmlValue);
				string docIDValue = XML_ATTR_TEMPLATE.Replace("<<fieldname>>",ECK_DOCLIB_ID);
				docIDValue = docIDValue.Replace("<<Attr>>", "");
				docIDValue = docIDValue.Replace("<<value>>", this.m_CurrentItemID);

				// The ID comes first so that the Update command can find the wiki page.
				string fieldList = docIDValue + toWriteContent;
				fieldList = this.XML_OP_TEMPLATE.Replace("<<fieldlist>>", fieldList);
				fieldList = fieldList.Replace(OP_CODE, UPDATE);
				batchNode.InnerXml = fieldList;
				//save built-in readonly fields before updating list item, when check in, doc editor and doc modified will be incremented
				DataRow readOnlyFields  = null;
				// Editor and Modified are saved before the update changes them, and only when SQL
				// access is allowed; otherwise the row is null.
				readOnlyFields = this.GetReadOnlyFields();
				
				XmlNode updateReply = m_ListService.UpdateListItems(m_CurrentListID, batchNode);
			
				XmlNode batchp = updateReply.FirstChild;    // now at result node
				XmlNode resultp = batchp.FirstChild;
				// Any result code other than the all-zero one throws the next sibling's text.
				if (resultp.InnerXml.CompareTo("0x00000000")!=0) {
					XmlNode errorNodep	= resultp.NextSibling;
					throw new Exception(errorNodep.InnerXml);
				}

				// Puts back the saved Editor and Modified values, through the same SQL-access
				// check that decided whether they were saved.
				UpdateSystemAtributes(readOnlyFields);
			}
			catch( System.Web.Services.Protocols.SoapException e ) {
				SetErrorMessage("Error Message: " + e.Message + "\nDetail: " + e.Detail.InnerText);
				System.Console.WriteLine (m_ErrorMessage);
				returnValue = -1;
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				returnValue = -1;
			}
			return returnValue;		
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sourceFileName"></param>
		/// <param name="sourceString"></param>
		/// <param name="destSiteName"></param>
		/// <param name="destFolderName"></param>
		/// <param name="destFileName"></param>
		/// <param name="authorName"></param>
		/// <param name="editorName"></param>
		/// <param name="dtCreated"></param>
		/// <param name="dtModified"></param>
		/// <param name="xmlParameter"></param>
		/// <returns></returns>
		public Int64 UploadDocumentToDocLib(string sourceFileName, 
			string sourceString,  
			string destSiteName, 
			string destFolderName, 
			string destFileName, 
			string authorName, 
			string editorName, 
			DateTime dtCreated,
			DateTime dtModified,
			string xmlParameter, 
			bool bDraftFlag) {
			// Returns 0 on success and -1 on failure with the message set; sourceFileName, when it
			// names an existing file, is deleted before returning.
			Int64 returnValue = 0;

			string strXMLResult = "";
			bool bVersioning = false;
			double maxExistingVersion = 0.0;
			try {
				// Two clients are set up: the upload service for the file and the V3 plugin for
				// item permissions.
				kauaiDocUpload.WSSDocService WSUpServ = new kauaiDocUpload.WSSDocService();
				string servURL = m_Site + "/default.aspx";
				ecKWSSPlugin.eckWSSPlugin V3DocUploadSrvc = new ecKWSSPlugin.eckWSSPlugin();
				WSUpServ.Credentials = m_UserCredential;
				V3DocUploadSrvc.Credentials = m_UserCredential;
				// A timeout of -1 lets large uploads run without a time limit.
				WSUpServ.Timeout = -1;	// don't time out
				V3DocUploadSrvc.Timeout = -1;	// don't time out

				// On V2 only the upload client gets a URL, and the plugin client is used only on
				// V3.
				if (m_SiteVersion == SPSiteVersion.V2) {
					WSUpServ.Url = m_Site + ECK_V2DOC_SERVICE;
				}
				else {
					WSUpServ.Url = m_Site + ECK_V3DOC_SERVICE;
					V3DocUploadSrvc.Url = m_Site + ECK_V3DOC_SERVICE;
				}
				// create a version DLL object
				kauaiVersions.Versions WSVersionsServ = new kauaiVersions.Versions();

				WSVersionsServ.Credentials = m_UserCredential;
				WSVersionsServ.Url = m_Site + VER_SERVICE;

				// GetSPValidFileName makes the name acceptable to SharePoint, and trailing spaces
				// are then trimmed.
				destFileName = GetSPValidFileName(destFileName).Trim();

				#region Resolving numeric ID to login name for author and editor fields
				// Login names are replaced with display names, which the upload sets as author and
				// editor; the else-if lets one user entry resolve only one of the two.
				if (authorName != string.Empty || editorName != string.Empty) {
					if (this.m_NodeUserCollection == null) {
						this.m_NodeUserCollection = this.GetAllUserCollectionFromWeb();
					}
					if (this.m_NodeUserCollection != null) {
						XmlNode userCollection = this.m_NodeUserCollection.FirstChild;    // now at <User>

						foreach (XmlNode userCollNode in userCollection) {
							string loginName = string.Empty;
							loginName=userCollNode.Attributes["LoginName"].Value.ToUpper();
							loginName= loginName.Substring(loginName.IndexOf("\\")+1).ToUpper();
							if (userCollNode.Attributes[ECK_DOCLIB_NAME].Value.ToUpper().CompareTo(authorName.ToUpper()) == 0 || 
								loginName.CompareTo(authorName.ToUpper()) == 0) {
								authorName = userCollNode.Attributes[ECK_DOCLIB_NAME].Value;
							}
							else if (userCollNode.Attributes[ECK_DOCLIB_NAME].Value.ToUpper().CompareTo(editorName.ToUpper()) == 0 ||
								loginName.CompareTo(editorName.ToUpper()) == 0) {
								editorName = userCollNode.Attributes[ECK_DOCLIB_NAME].Value;
							}
						}
					}
				}
				#endregion

				// Without the upload service (m_bUseOM false), V2 sites upload only through
				// PutDocument, and V3 sites send no file at all.
				if (m_bUseOM) {
					#region versioning and deleting uncheckin out document
					// Reads the existing versions of the target file, so that versions added by
					// the upload can be found afterwards.
					try {
						XmlNode versionsNode = WSVersionsServ.GetVersions(destFolderName + "/" + destFileName);
						//V3 does't include "versions" XMLnode in return xml.
						foreach (XmlNode currNode in versionsNode) {
							// A disabled versioning element ends the scan, so bVersioning stays
							// false and no versions are deleted afterwards.
							if (currNode.Name.CompareTo("versioning") == 0) {
								if (currNode.Attributes["enabled"].Value != "1") {
									break;
								}
								else {
									bVersioning = true;
								}
							}
							if (currNode.Name.CompareTo("result") == 0) {
								// "@" marks the current entry and is removed before parsing, so
								// "1.0" and "@2.0" give a maximum of 2.0.
								string tmpStringVersion = currNode.Attributes["version"].Value.Replace("@","");
								double vDouble = Convert.ToDouble(tmpStringVersion);
								if (vDouble > maxExistingVersion) {
									maxExistingVersion = vDouble;
								}

							}
						}
					}
					catch( System.Web.Services.Protocols.SoapException e ) {	// this is likely new document, no version history needed.
						string excText = e.Detail.InnerText;
						// A SOAP error containing this code is treated as a new file, with
						// versioning on and a maximum of 0; other errors leave versioning off.
						if (excText.Contains("0x80070002")) {
							// if file not found, it's possible that it's a new file 
							bVersioning = true;
							maxExistingVersion = 0.0;
						}
					}
					catch {}
					#endregion
					//document upload routine--OM
					int accFlag = (IsSQLAccessAllowed()? 1: 0);
					// The System fields travel in the same list as the metadata, and
					// GetCheckInCommentsXml clears the comments once they have been used.
					xmlParameter += "<Field Name='SQLServerAccess' Type='System'>" + accFlag + "</Field>";
					xmlParameter += this.GetCheckInCommentsXml();

					// Credentials are escaped so that characters such as '&' and '<' keep the
					// field list well-formed.
					xmlParameter +="<Field Name='Username' Type='System'>" + System.Security.SecurityElement.Escape(m_UserCredential.UserName) + "</Field>";
					xmlParameter +="<Field Name='Password' Type='System'>" + System.Security.SecurityElement.Escape(m_UserCredential.Password) + "</Field>";
					xmlParameter +="<Field Name='Domain' Type='System'>" + System.Security.SecurityElement.Escape(m_UserCredential.Domain) + "</Field>";
					// DraftFlag tells the service whether to save a draft or a published version.
					if (bDraftFlag) {	// when publishing, remove the version suffix
						xmlParameter += "<Field Name='DraftFlag' Type='System'>TRUE</Field>";
					}
					else {
						xmlParameter += "<Field Name='DraftFlag' Type='System'>FALSE</Field>";
					}
					// A non-empty result string is treated as an error message further down.
					strXMLResult = WSUpServ.WSSUpload(
						sourceFileName, 
						sourceString, 
						destSiteName, 
						destFolderName,
						destFileName,
						authorName,
						editorName,
						dtCreated,
						dtModified,
						xmlParameter );
				}

				// On V2 the file is also sent through the server-extension POST, with the folder
				// path in forward slashes.
				if (m_SiteVersion == SPSiteVersion.V2) {
					// try the client-side upload using put documents
					returnValue = PutDocument(
						sourceFileName,
						sourceString,
						destSiteName, 
						destFolderName.Replace("\\","/"),
						destFileName,
						authorName,
						editorName,
						dtCreated,
						dtModified,
						xmlParameter);
				}				
				#region versioning
				// Non-draft versions numbered above the earlier maximum are deleted, so if 1.0 and
				// 2.0 existed before and 3.0 now appears, 3.0 is deleted.
				if (bVersioning == true && strXMLResult == "") {
					XmlNode versionsNode = WSVersionsServ.GetVersions(destFolderName + "/" + destFileName);
					foreach (XmlNode currNode in versionsNode) {
						if (currNode.Name.CompareTo("result") == 0) {
							string docVersion = currNode.Attributes["version"].Value;
							if (!docVersion.StartsWith("@")) {	// remove any draft tag
								double vDouble = Convert.ToDouble(docVersion);
								if (vDouble > maxExistingVersion) {
									// delete new version created by the put since 
									// this is not a new file to begin with.
									WSVersionsServ.DeleteVersion(destFolderName + "/" + destFileName, docVersion);
								}
							}
						}
					}
				}
				#endregion

				string sitePath = m_Site.Substring(m_Site.IndexOf("//") + 2); // strip off "http://"
				// strip out the host and port part
				sitePath = (sitePath.IndexOf("/") >= 0? sitePath.Substring(sitePath.IndexOf("/") +1) + "/": ""); // if this is a virtual dir
				// m_CurrentFileName is the key that QueryCurrentDocID and QueryTSItem use to find
				// the uploaded item by FileRef.
				m_CurrentFileName = sitePath + destFolderName + "/" + destFileName;
				// The new item's ID is needed for the permission call below and for later ID-based
				// calls.
				m_CurrentItemID = QueryCurrentDocID();

				if (this.m_SiteVersion == SPSiteVersion.V3) {
					string webFullUrl = m_Site + "/default.aspx";
					V3DocUploadSrvc.Credentials = m_UserCredential;
					V3DocUploadSrvc.Url = m_Site + ECK_V3DOC_SERVICE;

					//call plugin service for setting item level permisisons
					if (this.m_CurrentItemID != "" && this.m_bUseOM && this.m_bItemLevelPermission) {
						// Permissions are set only when the ID was found, the upload service is
						// used and GetFieldListString gathered a permission value; the plugin's
						// reply replaces strXMLResult.
						strXMLResult = V3DocUploadSrvc.SetListItemPermissions(webFullUrl, this.m_wssObject.listName, Convert.ToInt32(this.m_CurrentItemID, 10), this.m_strArrRoleDef, this.m_strArrUserlist, this.m_nItemSecurityMethod);
					}
					if (strXMLResult.Length>0) {
						System.Console.WriteLine(strXMLResult);
					}

				}
				// Service error text takes priority; otherwise a -1 from PutDocument is rethrown
				// so the catch below adds the file name to the message.
				if (strXMLResult.Length > 0) {	//found exception
					SetErrorMessage(strXMLResult);
					returnValue = -1;
				}
				else if (returnValue == -1) {
					throw new Exception(m_ErrorMessage);
				}
			}
			catch( System.Web.Services.Protocols.SoapException e ) {
				SetErrorMessage("Error Message: " + e.Message + "\nDetail: " + e.Detail.InnerText);
				System.Console.WriteLine (m_ErrorMessage);
				returnValue = -1;
			}
			catch( System.Exception e ) {
				// The ending is that message URL-encoded, and it gets the plugin-not-installed
				// message instead.
				if (e.Message.IndexOf("File%20Not%20Found%2E") != -1) {
					SetErrorMessage("Error: ecKnowledge plug-In for SharePoint not installed.");
				}
				else {
					SetErrorMessage("Error Message: " + e.Message + " on " + sourceFileName);
				}
				System.Console.WriteLine (m_ErrorMessage);
				returnValue = -1;
			}
			// The source file is deleted after every attempt, whether it succeeded or not, so
			// callers must pass a copy they can lose.
			try {
				if (File.Exists(sourceFileName)) {
					File.Delete(sourceFileName);
				}
			}
			catch (System.Exception e) {
				System.Console.WriteLine (e.Message);
			}

			return returnValue;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private string QueryCurrentDocID() {
			// Returns the ID of the item whose FileRef equals m_CurrentFileName, or "" when there
			// is none or the query fails.
			string docID = "";
			try {
				XmlDocument xmlDoc = new XmlDocument();
				XmlElement Query = xmlDoc.CreateElement(QUERY);
				XmlElement ViewFields = xmlDoc.CreateElement("ViewFields");
				XmlElement QueryOptions = xmlDoc.CreateElement("QueryOptions");

				string viewName="";
				string aviewFields="";
				string rowLimit="";

				// The path is escaped so that characters such as '&' and '<' keep the CAML query
				// valid.
				Query.InnerXml = "<Where><Eq><FieldRef Name=\"FileRef\" /><Value Type=\"String\">" + System.Security.SecurityElement.Escape(m_CurrentFileName) + "</Value></Eq></Where>";
				ViewFields.InnerXml = "";

				// the folder the document went to, category folders included
				QueryOptions.InnerXml = FOLDER_TEMPLATE.Replace("<<subFoldername>>", m_CurrentFileName.Substring(0, m_CurrentFileName.LastIndexOf('/')).Replace("/", "\\"));

				// The folder option uses the file's folder in backslash form, so
				// "sites/team/Docs/Sub/a.doc" gives "sites\team\Docs\Sub".
				XmlNode outputNode = ecKGetListItems(m_CurrentListID, viewName, Query, ViewFields, aviewFields, QueryOptions, rowLimit);

				// The first row of the first non-whitespace rows container gives the ID.
				foreach (XmlNode currNode in outputNode) {
					if (currNode.NodeType != XmlNodeType.Whitespace) {
						foreach (XmlNode rowNode in currNode) {	// row node
							if (rowNode.NodeType != XmlNodeType.Whitespace) {
								docID = rowNode.Attributes["ows_ID"].Value;
								break;
							}
						}
						break;
					}
				}
			}
			catch {		// continue
			}
			return docID;
		}
		/// <summary>
		/// Creates the folders for the mapped category levels below the library folder
		/// </summary>
		/// <returns></returns>
		private string CreateCategoryFolders(){	
			// When m_FolderPath is already set, it is returned without creating any folders.
			if (m_FolderPath != null && m_FolderPath.Length > 0) {	//do nothing if non-initialized folder
				return m_FolderPath;
			}
			string retValue = "";
			string resultString = "<Result/>";
			string errorString = "<Error ID=\"13\"";
			int nIndex = 1;
			int i = 1;
			// The base is the library folder plus the subfolder, if there is one.
			m_FolderPath = m_wssObject.parentFolder;
			if (m_wssObject.subFolder != null && m_wssObject.subFolder.Length > 0 ) {
				m_FolderPath = m_FolderPath + "/" + m_wssObject.subFolder;
			}
			// move the unmapped or empty levels to the end
			while (i <= m_MaxCategoryLevels) {
				// Unmapped or empty levels are moved to the end, so [filler, "<UNMAPPED>", "B"]
				// becomes [filler, "B", "<UNMAPPED>"] and nIndex stops at 2.
				if (m_arrCategory[nIndex].ToString().CompareTo(ECK_NOT_MAPPED) == 0 || m_arrCategory[nIndex].ToString().Length ==0 ) {
					m_arrCategory.RemoveAt(nIndex);
					m_arrCategory.Add(ECK_NOT_MAPPED);
				}
				else {
					nIndex++;
				}
				i++;
			}

			// nIndex is one past the last real level, so the loop below creates only real levels.
			if (nIndex > 1) {
				kauaiDws.Dws DwsWebSvc = new kauaiDws.Dws();
				DwsWebSvc.Url = m_Site + DWS_SERVICE;
				DwsWebSvc.Credentials = m_UserCredential;

				int multiLevelMax = nIndex;
				for (nIndex = 1; nIndex < multiLevelMax; nIndex++) {
					string subPath = m_arrCategory[nIndex].ToString();
					while (subPath.Length > 0) {
						string folder;
						// A level may hold several segments separated by '\', and each one becomes
						// a nested folder.
						int index = subPath.IndexOf("\\");
						if (index > 0) {
							folder = subPath.Substring(0, index);
							subPath = subPath.Substring(index + 1);
						}
						else {
							folder = subPath;
							subPath = "";
						}


						m_FolderPath = m_FolderPath + "/" + folder;
						// Each folder is created under the path so far, and m_FolderPath moves
						// down with it.
						retValue = DwsWebSvc.CreateFolder(m_FolderPath);
						// "<Result/>" and the error-13 reply are both accepted; any other reply
						// throws to the caller.
						if (retValue.CompareTo(resultString) != 0 &&
							retValue.StartsWith(errorString) == false) {
							throw new Exception(retValue);
						}
					}
				}
			}
			return m_FolderPath;
		}

		public void Download(string wssFileName, string ToFileName) {
			try {
				string leafName = "";
				// The current row decides the file: after the last '#' of FileLeafRef for content
				// types, or after the first '#' of FileRef otherwise.
				if (m_wssObject.isContentType) {
					leafName = m_ListFieldCollection.GetItemByInternalName( "FileLeafRef" ).Value.ToString();
					leafName = leafName.Substring(leafName.LastIndexOf("#") + 1);
				}
				else {
					// For example, "3;#sites/team/Docs/a.doc" gives "sites/team/Docs/a.doc", a
					// server-relative path.
					leafName = m_ListFieldCollection.GetItemByInternalName( "FileRef" ).Value.ToString();
					leafName = leafName.Substring(leafName.IndexOf("#") + 1);
				}

				// Cuts m_Site down to scheme, host and port, because the path above is relative to
				// the server and not to the site.
				string serverUrl = m_Site;
				int pathStart = serverUrl.IndexOf("//");
				if (pathStart > 0) {
					pathStart = serverUrl.IndexOf("/",pathStart + 2);
					if (pathStart > 0) {
						serverUrl = serverUrl.Substring(0, pathStart);
					}
				}


				WebClient downloadMng = new WebClient();
				downloadMng.Credentials = m_UserCredential;
				// Failures are recorded in the error message and not thrown.
				downloadMng.DownloadFile(serverUrl + "/" + leafName, ToFileName);
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
			}
		}

		public void DownloadFromURL(string sFileURL, string ToFileName) {
			try {
				// Downloads the given URL as it is, with the connection's credentials.
				WebClient downloadMng = new WebClient();
				downloadMng.Credentials = m_UserCredential;
				downloadMng.DownloadFile(sFileURL, ToFileName);
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
			}

		}

		/// <summary>
		/// assumes that the current document object has been fetched from the server.
		/// </summary>
		/// <param name="sFileName"></param>
		/// <returns></returns>
		public IVersionHistoryCollection GetDocVersions( String sFileName ) {
            
			// Needs a fetched current row. Returns null when versioning is off or on failure, and
			// otherwise returns the versions with the file name taken from sFileName.
			string leafName = "";
			string absolutepath ="";
			string webDAVName = "";
			string docLibName = "";

			try {
				kauaiVersions.Versions WSVersionsServ = new kauaiVersions.Versions();

				WSVersionsServ.Credentials = m_UserCredential;
				WSVersionsServ.Url = m_Site + VER_SERVICE;

				// The row's FileLeafRef or FileRef gives the folder that holds the file.
				if (m_wssObject.isContentType) {
					leafName = m_ListFieldCollection.GetItemByInternalName( "FileLeafRef" ).Value.ToString();
					leafName = leafName.Substring(leafName.LastIndexOf("#") + 1);
				}
				else {
					leafName = m_ListFieldCollection.GetItemByInternalName( "FileRef" ).Value.ToString();
					leafName = leafName.Substring(leafName.IndexOf("#") + 1);
				}

				docLibName = m_wssObject.parentFolder;
				// The file part is dropped and the path starts at the library name, so
				// "sites/team/Docs/Sub/a.doc" with parentFolder "Docs" gives "Docs/Sub".
				int delDocPathPos = leafName.LastIndexOf("/");
				bool bContainFolder = true;
				// A leaf without '/' has no folder, and the library path with the optional
				// subfolder is used instead.
				if (delDocPathPos != -1) {	// remove the file part of the leaf
					leafName = leafName.Remove(delDocPathPos,leafName.Length- delDocPathPos);
					// remove everything in front of the document library
					delDocPathPos = leafName.IndexOf(docLibName);
					if (delDocPathPos != -1) {
						leafName = leafName.Substring(delDocPathPos);
					}
				}
				else {
					bContainFolder = false;
				}
				sFileName = GetSPValidFileName(sFileName).Trim();
				if (bContainFolder) {
					webDAVName = leafName;
					absolutepath = webDAVName + "/" + sFileName;
				}
				else {
					docLibName = m_wssObject.parentFolder;
					if (m_wssObject.subFolder != null && m_wssObject.subFolder.Length > 0 ) {
						absolutepath = docLibName + "/" + m_wssObject.subFolder + "/" + sFileName;
					}
					else {
						absolutepath = docLibName + "/" + sFileName;
					}
				}

				// The Versions service takes a site-relative file path.
				XmlNode returnNode = WSVersionsServ.GetVersions(absolutepath);
				WSVersionsServ.Dispose();
			
				XmlNodeList listOfVBlocks = returnNode.ChildNodes;  // list of versions
			
				if (listOfVBlocks != null) {
					// The second child is taken to be the versioning element; enabled="0" returns
					// null.
					if (listOfVBlocks[0].NextSibling.Attributes["enabled"].Value.CompareTo("0") == 0) {
						return null;
					}
				}

				VersionHistoryCollection vCollection = new VersionHistoryCollection ();	// version Collection

				bool bIsLatest = false;
				for (int i=0; i< listOfVBlocks.Count; i++) {
					if (listOfVBlocks[i].Name.CompareTo("result") == 0) {	// block per version
						XmlNode currNode = listOfVBlocks[i];
						string sCreatedBy = currNode.Attributes["createdBy"].Value;
						string sComments = currNode.Attributes["comments"].Value;
						string sCreated = currNode.Attributes["created"].Value;
						// The creation time is rewritten in "u" form without the trailing 'Z'.
						sCreated = DateTime.Parse(sCreated).ToString("u").Replace("Z",""); // universal time
						string sUrl = currNode.Attributes["url"].Value; // to be used to read from cache
						string tmpVersion = currNode.Attributes["version"].Value;
						string orgVersion = tmpVersion;
						string doubleStr = String.Empty;
						int POrDPart = 0;
						bIsLatest = false;
						// A version counts as latest when its part after '.' is above 0, so "1.0"
						// is not latest while "1.2" and "@3.1" are.
						if (orgVersion.IndexOf('@') != -1) {
							orgVersion = orgVersion.Substring(orgVersion.IndexOf('@')+1);
						}
						if (orgVersion.IndexOf(".") != -1) {
							doubleStr = orgVersion.Substring(orgVersion.IndexOf(".")+1);
							POrDPart = Convert.ToInt32(doubleStr);	// convert string to integer
							if (POrDPart > 0) {	// if it's greater than 0 this is a version (vs. the draft where the portion
								//                     after the . is 0
								bIsLatest = true;
							}
						}

						SPVersion sVer;
						// Entries whose version carried '@' are inserted at position 0 and the
						// others at position 1, with the '@' removed from the version text.
						if (tmpVersion.IndexOf('@') != -1) {
							tmpVersion = tmpVersion.Substring(tmpVersion.IndexOf('@')+1);
							sVer = new SPVersion (
								sFileName, tmpVersion, sComments, sCreatedBy, sCreated, sUrl, bIsLatest);
							vCollection.InsertVersion(0, sVer);
						}
						else {
							sVer = new SPVersion (
								sFileName, tmpVersion, sComments, sCreatedBy, sCreated, sUrl, bIsLatest);
							vCollection.InsertVersion(1, sVer);
						}
					}
				}
				return vCollection;
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error on loading versions for a particular doc" + Environment.NewLine + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				return null;
			}
		}

		public void SetResponse(int	nResponse) {
			// The int is cast straight to HierarchyLevel and kept for later use.
			m_responseLevel = (HierarchyLevel)nResponse;
		}

		public object QueryTSItem() {
			// Re-reads one item after a write and fills the field collection from it, looking it
			// up by ID for V3 wikis and by the last uploaded file otherwise.
			XmlNode exportRSNode = null;
			
			XmlDocument xmlDoc = new XmlDocument();
			XmlElement Query = xmlDoc.CreateElement(QUERY);
			XmlElement ViewFields = xmlDoc.CreateElement("ViewFields");
			XmlElement QueryOptions = xmlDoc.CreateElement("QueryOptions");

			string viewName="";
			string rowLimit="";
			XmlNode dataNode = null;
			if (IsSPV3WikiPage()) {
				// Wiki pages are found by m_CurrentItemID, which Insert or FetchNextItem set.
				string tmpString = "<Where><Eq> <FieldRef Name=\"ID\"/> <Value Type=\"Counter\"><<currentID>></Value> </Eq></Where>";
				tmpString = tmpString.Replace("<<currentID>>", this.m_CurrentItemID);
				ListFieldCollection availFieldCollection = this.ListFieldCollectionMember;
				availFieldCollection.ClearValues();
				Query.InnerXml = tmpString;
				ViewFields.InnerXml = "";
				QueryOptions.InnerXml = "";
				viewName = "";
				rowLimit = "100000";
				// The first non-whitespace child of the reply is the rows container.
				XmlNode returnNode = ecKGetListItems(this.m_CurrentListID, viewName, Query, ViewFields, rowLimit, QueryOptions, "");

				foreach (XmlNode currNode in returnNode) {
					if (currNode.NodeType != XmlNodeType.Whitespace) {
						dataNode = currNode;
						if (dataNode != null) {	// found what we want
							break;
						}
					}
				}
				if (dataNode == null) {	// could not find [ID] in spcified list, return
					return null;
				}
				int i = -1;

				exportRSNode = null;

				try {
					// The first non-whitespace row is taken, and a container with only whitespace
					// returns null.
					int returnNodeLength =  dataNode.ChildNodes.Count;
					i+=1;
					if ( i < returnNodeLength) {
						if (dataNode.HasChildNodes) {
							while (i < returnNodeLength) {
								exportRSNode = dataNode.ChildNodes[i];
								if (exportRSNode.NodeType != XmlNodeType.Whitespace) {
									break;
								}
								i+=1;
							}
							if (exportRSNode.NodeType==XmlNodeType.Whitespace && i >= returnNodeLength) {
								return null;
							}
						}
						else {
							return null;
						}
					
						if (exportRSNode != null && exportRSNode.Attributes != null) {
							for (int j = 0; j < exportRSNode.Attributes.Count; j++) {
								// Attribute names lose their "ows_" prefix and are mapped back to
								// display names, and columns not in the collection are skipped.
								string xmlColumn = exportRSNode.Attributes[j].Name.Replace("ows_", "");
								string reversedColumn = availFieldCollection.GetDisplayName(xmlColumn);
								if (reversedColumn == "") {
									continue;
								}
								ISPListField listField = availFieldCollection.GetItem(reversedColumn);
								// Lookups are decoded from "<id>;#text" back to display text;
								// calculated and Number values keep the text after ";#".
								if (listField.DataType == "Lookup") {
									int nSemiColon = exportRSNode.Attributes[j].Value.IndexOf(";");
									string lookupValue = this.GetLookupValue(reversedColumn, exportRSNode.Attributes[j].Value.Substring(0,nSemiColon));
									availFieldCollection.SetItem(reversedColumn, lookupValue);
								}
								else if (listField.IsCalculated || listField.DataType == "Number") {
									string retValue = "";
									int nPoundSemiColon = exportRSNode.Attributes[j].Value.IndexOf ( ";#" );
									if (nPoundSemiColon > 0) {
										retValue = exportRSNode.Attributes[j].Value.Substring(nPoundSemiColon+2);
									}
									availFieldCollection.SetItem(reversedColumn, retValue);
								}
								else {
									availFieldCollection.SetItem(reversedColumn, exportRSNode.Attributes[j].Value);
								}

								if (reversedColumn.CompareTo(ECK_DOCLIB_ID) == 0) {
									string tmpCurrentID=exportRSNode.Attributes[j].Value;
								}
							}
						}
					}
				}
				catch( System.Web.Services.Protocols.SoapException e ) {
					SetErrorMessage("Error Message: " + e.Message + "\nDetail: " + e.Detail.InnerText);
					System.Console.WriteLine (m_ErrorMessage);
					return null;
				}
				catch( System.Exception e ) {
					SetErrorMessage("Error Message: " + e.Message);
					System.Console.WriteLine (m_ErrorMessage);
					return null;
				}	// end try

				return exportRSNode;
			} else { // SPS version 2
			// Without a file from the last upload there is nothing to look up.
			if (m_CurrentFileName == "") {
				return null;
			}

			string currDoc = "<Where><Eq> <FieldRef Name=\"FileRef\"/> <Value Type=\"Lookup\"><<currentFile>></Value> </Eq></Where>";
			// The path is escaped for the CAML query.
			currDoc = currDoc.Replace("<<currentFile>>", System.Security.SecurityElement.Escape(this.m_CurrentFileName));

			Query.InnerXml = currDoc;
			ViewFields.InnerXml = "";
			
			// the folder the document went to, category folders included
			QueryOptions.InnerXml = FOLDER_TEMPLATE.Replace("<<subFoldername>>", m_CurrentFileName.Substring(0, m_CurrentFileName.LastIndexOf('/')).Replace("/", "\\"));
			viewName = "";
			rowLimit = "100000";
			// The folder option is the uploaded file's own folder, so category subfolders are
			// included.
			XmlNode listItemsNode = ecKGetListItems(m_CurrentListID, viewName, Query, ViewFields, rowLimit, QueryOptions, "");

			foreach (XmlNode currNode in listItemsNode) {
				if (currNode.NodeType != XmlNodeType.Whitespace) {
					dataNode = currNode;
					if (dataNode != null) {	// found what we want
						break;
					}
				}
			}
			if (dataNode == null) {	// could not find the file in question, return
				return null;
			}
			int i = -1;
			exportRSNode = null;
		
			try {
				// This path overwrites m_Max with the reply's child count.
				m_Max = dataNode.ChildNodes.Count;
				i+=1;
				if ( i < m_Max) {
					if (dataNode.HasChildNodes) {
						while (i < m_Max) {
							exportRSNode = dataNode.ChildNodes[i];
							if (exportRSNode.NodeType != XmlNodeType.Whitespace) {
								break;
							}
							i+=1;
						}
						if (exportRSNode.NodeType==XmlNodeType.Whitespace && i >= m_Max) {
							return null;
						}
					}
					else {
						return null;
					}
					ListFieldCollection listFC = this.ListFieldCollectionMember;
					listFC.ClearValues();
					
					if (exportRSNode != null && exportRSNode.Attributes != null) {
						for (int j = 0; j < exportRSNode.Attributes.Count; j++) {
							// Created and Modified are skipped, so the upload's own timestamps are
							// not copied back.
							string xmlColumn = exportRSNode.Attributes[j].Name.Replace("ows_", "");
							string reversedColumn = listFC.GetDisplayName(xmlColumn);
							if (reversedColumn == "" || xmlColumn == "Created" || xmlColumn == "Modified") {
								continue;	// skip this, it doesn't have a display name
							}
							ISPListField listField = listFC.GetItem(reversedColumn);
							// User values are decoded from "<id>;#name" through the cached user
							// collection.
							if (listField.DataType == "User") {
								int nSemiColon = exportRSNode.Attributes[j].Value.IndexOf(";");
								string userName = this.GetUserNameFromCollection(exportRSNode.Attributes[j].Value.Substring(0,nSemiColon));
								listFC.SetItem(reversedColumn, userName);
							}
							else if (reversedColumn == "Created" || reversedColumn == "Modified") {
								// get rid of the '#' and what is in front of it
								int nPoundString = exportRSNode.Attributes[j].Value.IndexOf ( "#" );

								// Date values keep the text after the first '#'.
								string dateTimeString = exportRSNode.Attributes[j].Value.Substring(nPoundString + 1);
								listFC.SetItem(reversedColumn, dateTimeString);
							}
							else if (listField.DataType == "Lookup" && !listField.FromBaseType && !listField.ReadOnly) {
								int nSemiColon = exportRSNode.Attributes[j].Value.IndexOf(";");
								string fValue = this.GetLookupValue(reversedColumn, exportRSNode.Attributes[j].Value.Substring(0,nSemiColon));
								listFC.SetItem(reversedColumn, fValue);
							}
							else {
								listFC.SetItem(reversedColumn, exportRSNode.Attributes[j].Value);
							}

							if (xmlColumn.CompareTo(ECK_DOCLIB_ID) == 0) {
								string tmpCurrentID=exportRSNode.Attributes[j].Value;
							}
						}
					}
				}
			}
			catch( System.Web.Services.Protocols.SoapException e ) {
				SetErrorMessage("Error Message: " + e.Message + "\nDetail: " + e.Detail.InnerText);
				System.Console.WriteLine (m_ErrorMessage);
				return null;
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				return null;
			}
			// Clearing the file name means a second call returns null until the next upload.
			m_CurrentFileName="";
			return exportRSNode;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		private string GetServerExtensionsVersion(string sURL)
		{
			//Default the Timeout
			if (-1 == TimeOut)
				TimeOut = Convert.ToInt32(ConfigurationSettings.AppSettings.Get("TimeOut"));  //User's defined Values

			// The version is cached in a static field, so the first answer is reused by every
			// instance; TimeOut was read from app settings just before, and a missing setting
			// gives 0.
			if (serverExtensionsVersion != null)
				return serverExtensionsVersion;

			// format is static and set before the request is sent; PutDocument calls this method
			// before it formats any dates, so the culture is in place.
			format = new System.Globalization.CultureInfo("en-US",true);
			
			// Create a request based on the URL
			System.Net.HttpWebRequest WReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(sURL + sFPExtensionPath);
			
			// Set up the POST requeqt
			string metaData = "method=server version:6.0.2.5614&service_name=/" ;
			// A form-encoded POST to the author endpoint whose reply states the server extension
			// version.
			byte[] metaDataBytes = System.Text.Encoding.ASCII.GetBytes(metaData);
			WReq.Credentials = m_UserCredential;
				
			// Transmit the file
			WReq.Method = "POST";
			WReq.ContentType = "application/x-www-form-urlencoded";
			WReq.ContentLength = metaDataBytes.Length;
			WReq.Headers.Add("X-Vermeer-Content-Type","application/x-www-form-urlencoded");
			
			Stream stRequest = null;
			
			try {
				// The request stream is closed in finally whether the call succeeds or not.
				stRequest = WReq.GetRequestStream();
				stRequest.Write(metaDataBytes, 0, metaDataBytes.Length); 

				System.Net.HttpWebResponse WResp = (System.Net.HttpWebResponse) WReq.GetResponse();
				System.IO.Stream stResp = WResp.GetResponseStream();
				using (StreamReader streamResp = new StreamReader(stResp)) {
					// A reply without the expected labels throws here, and that exception is not
					// one of the two caught below.
					serverExtensionsVersion = ExtractServerExtensionsVersion(streamResp.ReadToEnd());
					if (serverExtensionsVersion == null) {
						throw new Exception("Could not retrieve the server extension version");
					}
				}
			} catch (WebException WExc) {
				// On a web or I/O failure the method returns null, so PutDocument sends "put
				// documents:" with no version after it.
				SetErrorMessage("Error: Could not retrieve the server extension version.\nDetail: " + WExc.Message);
				Console.WriteLine(m_ErrorMessage);
				return null;	
			} catch (IOException IOExc) {
				SetErrorMessage("Error: Could not retrieve the server extension version.\nDetail: " + IOExc.Message);
				Console.WriteLine(m_ErrorMessage);
				return null;	
			} finally {
				if (stRequest != null) {
					stRequest.Close();
				}
			}
			return serverExtensionsVersion;
		}

		/// <summary>
		/// 
		/// </summary>
		private string ExtractServerExtensionsVersion(string response) {
			// Joins four labelled numbers with dots: a reply holding "major ver=A<", "minor
			// ver=B<", "phase ver=C<" and "ver incr=D<" gives "A.B.C.D".
			StringBuilder sb = new StringBuilder();
						
			// Each search starts from the previous label, so the labels must appear in this order.
			int indexStart = response.IndexOf("major ver");
			if (-1 == indexStart)
				return null;
			// The +1 skips the single character between the label and its number, and the number
			// runs up to the next '<'.
			int subStart = indexStart + "major ver".Length+1;
			int subEnd = response.IndexOf("<", indexStart);
			sb.Append(response.Substring(subStart, subEnd - subStart).Trim());
			sb.Append(".");

			indexStart = response.IndexOf("minor ver", indexStart);
			if (-1 == indexStart)
				return null;
			subStart = indexStart + "minor ver".Length+1;
			subEnd = response.IndexOf("<", indexStart);
			sb.Append(response.Substring(subStart, subEnd - subStart).Trim());
			sb.Append(".");
			
			indexStart = response.IndexOf("phase ver", indexStart);
			if (-1 == indexStart)
				return null;
			subStart = indexStart + "phase ver".Length+1;
			subEnd = response.IndexOf("<", indexStart);
			sb.Append(response.Substring(subStart, subEnd - subStart).Trim());
			sb.Append(".");
			
			indexStart = response.IndexOf("ver incr", indexStart);
			if (-1 == indexStart)
				return null;
			subStart = indexStart + "ver incr".Length+1;
			subEnd = response.IndexOf("<", indexStart);
			sb.Append(response.Substring(subStart, subEnd - subStart).Trim());

			// Any missing label returns null.
			return sb.ToString();
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		private string EncodeStringForFPRequest(string str) { // Html character set and "[","]",";","=","\" need to be encoded
			// Every character is URL-encoded one at a time, so a space becomes "+".
			string strReturned = string.Empty;
			// These five characters get a backslash in front before encoding, so "a;b" becomes
			// "a%5c%3bb".
			char[] charReplacement = {'\\', ';', '=', ']', '['};
			for (int i = 0; i < str.Length; i++) {
				if (-1 != str[i].ToString().IndexOfAny(charReplacement)) {
					strReturned += HttpUtility.UrlEncode("\\" + str[i].ToString());
				}								
				else {
					strReturned += HttpUtility.UrlEncode(str[i].ToString());
				}
			}
			return strReturned;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private string GetDocumentRequestString(string mimeBoundary, string sourceFileName, string sourceString, string destSiteName, string destFolderName, string destFileName, string authorName, string editorName, DateTime dtCreated, DateTime dtModified, string xmlParameter) {
			// SW and TW are the string and time property types in the meta_info list, and the time
			// format uses the en-US culture from format.
			string meta_text_str = "SW";
			string meta_date_str = "TW";
			string meta_format_str = "dd MMM yyyy HH':'mm':'ss '0000'";
			
			// Builds the document part of the multipart body: a boundary, a form header, the
			// document name and its properties, then the boundary and header for the file bytes.
			StringBuilder sb = new StringBuilder();
			// Write the boundary token
			sb.Append("\r\n" + mimeBoundary + "\r\n");
			// Add the headers
			sb.Append("Content-Type: application/x-www-form-urlencoded\r\n\r\n");

			// add the document parameter, the following are fields to describe the file its meta data
			sb.Append("document=[document_name=");
			// The document name is the folder and file name, each encoded and joined with '/'.
			sb.Append(EncodeStringForFPRequest(destFolderName) + "/" + EncodeStringForFPRequest(destFileName) + ";");
			// add meta info to the xml string using the uploaded values/attributes
			sb.Append("meta_info=[");
			// Each property is written as "name;TYPE|value" and separated from the next by ';'.
			sb.Append("vti_modifiedby;" + meta_text_str + "|");
			sb.Append(EncodeStringForFPRequest(editorName));
			string formattedModified = dtModified.ToString(meta_format_str, format);
			sb.Append(";");
			sb.Append("vti_timelastmodified;" + meta_date_str + "|");
			sb.Append(formattedModified);
			string utf8AuthorName = EncodeStringForFPRequest(authorName);
			sb.Append(";");
			sb.Append("vti_author;" + meta_text_str + "|");
			sb.Append(utf8AuthorName);
			string formattedCreated = dtCreated.ToString(meta_format_str, format);			
			sb.Append(";");
			sb.Append("vti_timecreated;" + meta_date_str + "|");
			sb.Append(formattedCreated);

			// concat the other fields
			string propertyName = "";
			string propertyValue = "";
			string field_type = "";

			// The field list is a fragment, so it is wrapped in a dummy "nd" element to parse;
			// every child must have Name and Type attributes.
			XmlDocument xmlParam = new XmlDocument();
			XmlNode lNode = xmlParam.CreateNode(XmlNodeType.Element, "nd", "");
			lNode.InnerXml = xmlParameter;
			foreach (XmlNode childNode in lNode) {

				propertyName = HttpUtility.HtmlDecode(childNode.Attributes[ECK_DOCLIB_NAME].Value.ToString());
				field_type = childNode.Attributes["Type"].Value.ToString();
				propertyValue = childNode.InnerXml;

				// "datetime" becomes TW, "number" IW, "boolean" BW and everything else SW;
				// GetFieldListString only writes datetime and text.
				switch (field_type) {
					case "number":
						field_type = "IW";
						break;
					case "datetime":
						field_type = "TW";
						break;
					case "boolean":
						field_type = "BW";
						break;
					default:
						field_type = "SW";
						break;
				}
				// Date values are converted to UTC in the same format; if conversion fails, the
				// value is parsed once more without being assigned.
				if (field_type == "TW" && propertyValue != "") {
					DateTime dtTemp = DateTime.Now; // converted date
					try {
						dtTemp =  Convert.ToDateTime(propertyValue).ToUniversalTime();
						propertyValue = dtTemp.ToString(meta_format_str, format);
					}
					catch {
						dtTemp =  Convert.ToDateTime(propertyValue);
					}
				}
				else if (field_type == "SW") {
					// String values were HTML-encoded by GetFieldListString and are decoded here
					// before URL encoding.
					propertyValue = HttpUtility.HtmlDecode(propertyValue);
				}
				sb.Append(";");
				// A Title value is also written into the source file's OLE summary properties
				// through DSOFile, and any DSOFile failure is ignored.
				if (propertyName.CompareTo("Title")==0) {
					DSOFile.OleDocumentPropertiesClass tmpOleClass = new OleDocumentPropertiesClass();
					try {
						tmpOleClass.Open(sourceFileName, false, DSOFile.dsoFileOpenOptions.dsoOptionOpenReadOnlyIfNoWriteAccess);
						((DSOFile.SummaryProperties) tmpOleClass.SummaryProperties).Title = propertyValue;
					} 
					catch {	// swollow up all exceptions from DSO Open
					}
					try {
						tmpOleClass.Close(true);
					}
					catch {	// we don't want to stop here, just move on...
					}
					finally {
						// The COM object is released whether Open or Close failed.
						Marshal.ReleaseComObject(tmpOleClass);
					}
					sb.Append("vti_title;");
				}
				else {
					// Any other property is sent under its encoded name.
					sb.Append(EncodeStringForFPRequest(propertyName) + ";");
				}
				sb.Append(field_type + "|");
				sb.Append(EncodeStringForFPRequest(propertyValue));
			}

			// "]]" closes meta_info and then the document list.
			sb.Append("]]\n");

			// Write the boundary token
			sb.Append("\r\n" + mimeBoundary + "\r\n");
			// Add the headers for the file that follows
			sb.Append("Content-Type: application/octet-stream\r\n\r\n");
			return sb.ToString();
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sourceFileName"></param>
		/// <param name="sourceString"></param>
		/// <param name="destSiteName"></param>
		/// <param name="destFolderName"></param>
		/// <param name="destFileName"></param>
		/// <param name="authorName"></param>
		/// <param name="editorName"></param>
		/// <param name="dtCreated"></param>
		/// <param name="dtModified"></param>
		/// <param name="xmlParameter"></param>
		/// <returns></returns>
		public Int64 PutDocument(string sourceFileName, 
			string sourceString,  
			string destSiteName, 
			string destFolderName, 
			string destFileName, 
			string authorName, 
			string editorName, 
			DateTime dtCreated,
			DateTime dtModified,
			string xmlParameter) {

			// Sends one multipart POST to the author endpoint: a method part, a document part,
			// then the raw file bytes. Returns 0 on success and -1 with the message set otherwise.
			string strURL = null;
			Int64 returnValue = 0;
			strURL = m_Site + sFPExtensionPath;
			
			System.Net.HttpWebRequest WReqFP = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(strURL);
			// TimeOut is 0 when the app setting is missing, and the request then keeps its default
			// timeout.
			if (TimeOut > 0)
				WReqFP.Timeout = TimeOut;
			
			// Form the boundary token
			string mimeInterToken = "--MIMEboundary-"+ System.DateTime.UtcNow.ToString( "u" ); 
			
			// The boundary token is "--MIMEboundary-" plus the current UTC time in "u" form.
			WReqFP.Credentials = m_UserCredential;
				
			// Transmit the file
			WReqFP.Method = "POST";
			WReqFP.KeepAlive = true;
			WReqFP.Accept = "auth/sicily";
			WReqFP.Headers.Add("MIME-Version", "1.0");
			// The header's boundary leaves out the leading "--" that each delimiter in the body
			// carries.
			WReqFP.ContentType = "multipart/mixed; boundary=\""+ mimeInterToken.Substring(2) + "\"";
			WReqFP.Headers.Add("X-Vermeer-Content-Type","multipart/mixed; boundary=\""+ mimeInterToken.Substring(2) + "\"");
			
			// The whole body is built in memory first, so that ContentLength can be set before
			// sending.
			MemoryStream memStream = new MemoryStream();
						
			// Write the meta-information request as the first part of the request stream
			StringBuilder sb = new StringBuilder();
			
			// Write the boundary token as the first chars in the request stream 
			sb.Append(mimeInterToken + "\r\n");
			// The first part carries the method call, with the version from
			// GetServerExtensionsVersion.
			sb.Append("Content-Type: application/x-www-form-urlencoded\r\n\r\n");
			
			// This call also sets the static format culture that GetDocumentRequestString uses.
			sb.Append("method=put documents:" + GetServerExtensionsVersion(m_Site));  //Http specific
			sb.Append("&service_name=webServerRelativeUrl");

			// overwrite makes PutDocument work with both virtual directories and port numbers.
			sb.Append("&put_option=overwrite,migrationsemantics&listFiles=true&listLinkInfo=true");
			// The method part ends with a newline, and the document part then opens with its own
			// boundary.
			sb.Append("\n");			
			byte[] metaDataBytes = System.Text.Encoding.ASCII.GetBytes(sb.ToString());
			memStream.Write(metaDataBytes, 0, metaDataBytes.Length);

			// requestLength tracks every byte written to the memory stream, so it must equal the
			// stream's final length.
			long requestLength = metaDataBytes.Length;

			// Get the meta data for this document and write it to the mem-stream
			string strData;
			FileStream FS;
			try	{
				// The document part ends with the octet-stream header, so the file bytes follow
				// directly.
				strData = GetDocumentRequestString(mimeInterToken, sourceFileName, sourceString, destSiteName, destFolderName, destFileName, 
					authorName, editorName, dtCreated, dtModified, xmlParameter);
			
				metaDataBytes = System.Text.Encoding.ASCII.GetBytes(strData); 
				memStream.Write(metaDataBytes, 0, metaDataBytes.Length);
				requestLength += metaDataBytes.Length; 
	
				// Open the file to be uploaded
				FS = new FileStream(sourceFileName,FileMode.Open, FileAccess.Read);
				// Read the file into a byte array
				BinaryReader binReader = new BinaryReader(FS);
				// The whole file is read into memory, and the int cast limits it to 2 GB.
				int nFileSize = (int) FS.Length;
			
				byte[] binData = new byte[nFileSize];
				binReader.Read(binData,0,nFileSize);
				FS.Close();
				binReader.Close();			
			
				// Write the file to be uploaded
				memStream.Write(binData,0,nFileSize);
				requestLength += binData.Length; 
			
				// Write the boundary token to the stream
				metaDataBytes = System.Text.Encoding.ASCII.GetBytes("\n");
				memStream.Write(metaDataBytes, 0, metaDataBytes.Length);
				requestLength += metaDataBytes.Length; 
			} catch (IOException IOExc ){
				// An I/O failure while reading sets -1 and records the message.
				SetErrorMessage("Error: The enumeration of the versions failed. Detail: " + IOExc.Message);
				Console.WriteLine (m_ErrorMessage);
				returnValue = -1;
			}
			
			// Write the end boundary token to the stream
			strData = "\n\r\n" + mimeInterToken + "--";
			// The closing delimiter is the token followed by "--".
			metaDataBytes = System.Text.Encoding.ASCII.GetBytes(strData);
			memStream.Write(metaDataBytes, 0, metaDataBytes.Length);
			requestLength += metaDataBytes.Length;
			
			// The length is the sum of every piece written, so anything added to the body must
			// also be added here.
			WReqFP.ContentLength = requestLength; 

			// Write the memory-stream to the network stream
			Stream stRequest = null;
			try {
				// The memory stream is rewound and copied to the network in 32 KB chunks.
				int BUFFER_SIZE = 32768;
				stRequest = WReqFP.GetRequestStream();
				Byte[] aByBuffer = new Byte [BUFFER_SIZE];
				int iCount = 0;
				memStream.Seek(0, SeekOrigin.Begin);
				while ( 0 < (iCount = memStream.Read(aByBuffer,0,BUFFER_SIZE))) {
					stRequest.Write(aByBuffer,0,iCount);
				}
				memStream.Close();
				stRequest.Close();
				memStream = null;
				stRequest = null;

				//define the XML response
				System.Net.HttpWebResponse WResp = (System.Net.HttpWebResponse) WReqFP.GetResponse();
				// The reply must mention "method", "docs" and "message" to count as a success.
				System.IO.Stream stResp = WResp.GetResponseStream();
				using (StreamReader streamResp = new StreamReader(stResp)) {
					string response = streamResp.ReadToEnd();
					if (!ValidatePutDocumentsCall(response)) {
						SetErrorMessage("Error: Could not upload the document " + destFileName + ". Response from server: " + response);
						returnValue = -1;
					}
				}
			} catch (WebException WExc) {
				// Timeouts get their own message; either way the method returns -1.
				if (WExc.Status == WebExceptionStatus.Timeout) {
					SetErrorMessage("Error: HTTP request timed out when uploading document" + destFileName);
				}
				else {
					SetErrorMessage("Error: WebException occurred in PutDocuments. \nDetail: " + WExc.Message);
				}
				returnValue = -1;
			} catch (IOException IOExc) {
				SetErrorMessage("Error: Exception occurred in PutDocuments. \nDetail:" + IOExc.Message);
				returnValue = -1;
			} finally {
				// Closes the streams once more for the paths that skipped the normal close.
				if (memStream != null) {
					memStream.Close();
				}
				if (stRequest != null) {
					stRequest.Close();
				}
				memStream = null;
				stRequest = null;
			}
			return returnValue;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="response"></param>
		/// <returns></returns>
		private bool	ValidatePutDocumentsCall(string response) {
			// Very naive implementation
			if (-1 != response.IndexOf("method") &&  
				-1 != response.IndexOf("docs") &&
				-1 != response.IndexOf("message")) {
				// The reply only needs to contain all three words; their order and context are not
				// checked.
				return true;
			}
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="strText"></param>
		/// <param name="strFileType"></param>
		/// <param name="fileprefix"></param>
		/// <param name="filesuffix"></param>
		/// <param name="StartPos"></param>
		/// <returns></returns>
		bool ReplaceEckAttachTag(ref string strText, string strFileType, string fileprefix, string filesuffix, ref int StartPos)
		{
			// Replaces the first attachment tag at or after StartPos with a link and sets StartPos
			// to where its end tag was; it returns false when no complete tag is left.
			strFileType = strFileType.ToUpper();

			bool bRetValue = true;
			int	nEndPos = 0;
			string strOldText = "";
			string strFileName = "";
			string strExt = "";
			string tmpString = "";
			string strFolderName = m_FolderPath;
			bool hasInlineGraphics = false;

			// StartPos becomes -1 when there is no further start tag, and nEndPos then stays 0, so
			// the check below fails.
			StartPos = strText.IndexOf(TAG_START_ECKATTACH_LINK, StartPos);	
			if(StartPos > -1)
				nEndPos = strText.IndexOf(TAG_END_ECKATTACH_LINK, StartPos);

			if(nEndPos > -1 && StartPos > -1)
			{
				// The text between the tags is the attachment's file name, made acceptable to
				// SharePoint.
				strFileName = strText.Substring(StartPos + TAG_START_ECKATTACH_LINK.Length, nEndPos - (StartPos + TAG_START_ECKATTACH_LINK.Length));
				strFileName = GetSPValidFileName(strFileName);
				// The extension is split off so that the prefix and suffix can go around the base
				// name.
				int dotPosn = strFileName.LastIndexOf(".");
				if (dotPosn != -1) {
					strExt = strFileName.Substring(dotPosn);
					strFileName = strFileName.Substring(0, dotPosn);
					// check for hasInlineGraphics, file is .jpg, .gif or .bmp
					if ((strExt.ToUpper() == ".JPG"
						|| strExt.ToUpper() == ".GIF"
						|| strExt.ToUpper() == ".BMP")) {
						// .jpg, .gif and .bmp files are shown as inline images in HTML instead of
						// anchors.
						hasInlineGraphics = true;
					}
				}

				// Dots in the prefix become '_', so a prefix "v1.2-" turns into "v1_2-".
				fileprefix = fileprefix.Replace(".", "_");	// replace all '.' with '_'
				// The whole tag, start to end, is the text that gets replaced.
				strOldText = strText.Substring(StartPos, nEndPos + TAG_END_ECKATTACH_LINK.Length - StartPos);

				// RTF gets "\par " followed by the bare URL; an absolute link is
				// "<site>/<folder>/<prefix><name><suffix><ext>".
				if (strFileType == "RTF")	
				{
					tmpString += "\\par ";
					// Link type 1 uses the full site URL, 2 the site path, and any other value
					// only the file name.
					if (m_nLinkType == LINK_TYPE_ABSOLUTE)
						tmpString = tmpString + m_Site + "/" + strFolderName + "/" + fileprefix + strFileName + filesuffix + strExt;
					else if (m_nLinkType == LINK_TYPE_RELATIVE)
						tmpString = tmpString + m_strSiteName + "/" + strFolderName + "/" + fileprefix + strFileName + filesuffix + strExt;
					else
						tmpString = tmpString + fileprefix + strFileName + filesuffix + strExt;
				}
				
				// For HTML, a tag holding "pic.gif" becomes "<br><IMG SRC
				// ="<site>/Docs/KB-pic.gif"></br>" when the link is absolute, the folder is "Docs"
				// and the prefix "KB-".
				if(strFileType == "HTML")
				{	
					tmpString = tmpString + "<br>";
					if (hasInlineGraphics) {
						tmpString = tmpString + "<IMG SRC =\"";
						if (m_nLinkType == LINK_TYPE_ABSOLUTE)
							tmpString = tmpString + m_Site + "/" + strFolderName + "/" + fileprefix + strFileName + filesuffix + strExt;
						else if (m_nLinkType == LINK_TYPE_RELATIVE)
							tmpString = tmpString + m_strSiteName + "/" + strFolderName + "/" + fileprefix + strFileName + filesuffix + strExt;
						else
							tmpString = tmpString + fileprefix + strFileName + filesuffix + strExt;
						tmpString = tmpString + "\">";
					}
					else {
						tmpString = tmpString + "<A href =\"";
						if (m_nLinkType == LINK_TYPE_ABSOLUTE)
							tmpString = tmpString + m_Site + "/" + strFolderName + "/" + fileprefix + strFileName + filesuffix + strExt;
						else if (m_nLinkType == LINK_TYPE_RELATIVE)
							tmpString = tmpString + m_strSiteName + "/" + strFolderName + "/" + fileprefix + strFileName + filesuffix + strExt;
						else
							tmpString = tmpString + fileprefix + strFileName + filesuffix + strExt;
						// The anchor text is the original name and extension, without prefix or
						// suffix.
						tmpString = tmpString + "\">" + strFileName + strExt;
						tmpString = tmpString + "</A>";
					}
					tmpString = tmpString + "</br>";			
				}	

				// Replace changes every identical copy of this tag at once, and other file types
				// replace it with empty text.
				strText = strText.Replace(strOldText, tmpString);

				// The next search starts where this end tag was in the old text, so text added
				// before that point only shifts where searching resumes.
				StartPos = nEndPos;
			}
			else
				bRetValue = false;

			return bRetValue;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="strText"></param>
		/// <param name="strFileType"></param>
		/// <param name="StartPos"></param>
		/// <returns></returns>
		bool ReplaceEckDocLinkTag(ref string strText, string strFileType, ref int StartPos)
		{
			// Replaces one document-link tag with links to the library rows whose UNID matches and
			// whose NotesBody is "1"; it returns false when no complete tag is left.
			bool bRetValue = true;
			strFileType = strFileType.ToUpper();
			int	nEndPos = 0;
			string strFolderName = m_FolderPath;
			string strUNID = "";
			string strLinkValue = "";
			string tmpString = "";
			string strAllDocLink = "";
			string strTargetValue = "";
			bool bHasLinkValue = false;

			// The tag pair is found the same way as in ReplaceEckAttachTag.
			StartPos = strText.IndexOf(TAG_START_ECKDOC_LINK, StartPos);
			if(StartPos > -1)
				nEndPos = strText.IndexOf(TAG_END_ECKDOC_LINK, StartPos);

			if(nEndPos > -1 && StartPos > -1)
			{
				// The tag's content can be "UNID::text"; for example "U1::See spec" gives UNID
				// "U1" and link text "See spec".
				strAllDocLink = strText.Substring(StartPos, nEndPos + TAG_END_ECKDOC_LINK.Length - StartPos);
				//get rid off the head and tail
				strTargetValue = strAllDocLink.Replace(TAG_START_ECKDOC_LINK, "");
				strTargetValue = strTargetValue.Replace(TAG_END_ECKDOC_LINK, "");
				//double point is used to seperate unid and link value
				strLinkValue = strTargetValue;
				// The UNID is what comes before the separator, found by subtracting the link
				// text's length.
				int nPosition = strLinkValue.IndexOf(ECK_DOC_LINK_VALUE_SEPARATOR);
				if (nPosition > -1) {
					strLinkValue = strLinkValue.Substring(nPosition+ECK_DOC_LINK_VALUE_SEPARATOR.Length);
					strUNID = strTargetValue.Substring(0,strTargetValue.Length- (strLinkValue.Length+ECK_DOC_LINK_VALUE_SEPARATOR.Length));
					bHasLinkValue = true;
				}
				if (strLinkValue=="") {
					strUNID = strText.Substring(StartPos + TAG_START_ECKDOC_LINK.Length, nEndPos - (StartPos + TAG_START_ECKDOC_LINK.Length));
				}
				int nRows = 0;
				string strFilename = "";
				tmpString = "";
				// QueryDocLibrary returns the first matching row, with any further matches
				// appended as its children.
				System.Xml.XmlNode Doc = this.QueryDocLibrary(strUNID);
				if (Doc != null) { // queryDocLibrary succeed
					// ows_LinkFilename is the file name used in the link path and as the default
					// link text.
					strFilename = Doc.Attributes["ows_LinkFilename"].Value;
					//For "As Icon"
					if (strFileType == "RTF")
					{
						tmpString += "\\par ";
						// In RTF, a link text replaces the file name in the URL path; in HTML it
						// only replaces the visible text.
						if (bHasLinkValue) {
							if (m_nLinkType == LINK_TYPE_ABSOLUTE)
								tmpString = tmpString + m_Site + "/" + strFolderName + "/" + strLinkValue + " ";
							else if (m_nLinkType == LINK_TYPE_RELATIVE)
								tmpString = tmpString + m_strSiteName + "/" + strFolderName + "/" + strLinkValue + " ";
							else
								tmpString = tmpString + strLinkValue + " ";
						}
						else {
							if (m_nLinkType == LINK_TYPE_ABSOLUTE)
								tmpString = tmpString + m_Site + "/" + strFolderName + "/" + strFilename + " ";
							else if (m_nLinkType == LINK_TYPE_RELATIVE)
								tmpString = tmpString + m_strSiteName + "/" + strFolderName + "/" + strFilename + " ";
							else
								tmpString = tmpString + strFilename + " ";		
						}
					}
					if(strFileType == "HTML")
					{	
						tmpString += "<br>";				
						tmpString += "<A href =\"";
						if (m_nLinkType == LINK_TYPE_ABSOLUTE)
							tmpString = tmpString + m_Site + "/" + strFolderName + "/" + strFilename;
						else if (m_nLinkType == LINK_TYPE_RELATIVE)
							tmpString = tmpString + m_strSiteName + "/" + strFolderName + "/" + strFilename;
						else
							tmpString += strFilename;
						if (bHasLinkValue)
							tmpString = tmpString + "\">" + strLinkValue;
						else
							tmpString = tmpString + "\">" + strFilename;
						tmpString += "</A>";					
						tmpString = tmpString + "</br>";
					}
					//For More than one ICON
					nRows = Doc.ChildNodes.Count;
					// Each child appended by QueryDocLibrary adds one more link in the same
					// format.
					System.Xml.XmlNode subNode = null;
					for (int i = 0; i < nRows; i++) {
						subNode = Doc.ChildNodes[i];
						strFilename = subNode.Attributes["ows_LinkFilename"].Value;
						if (strFileType == "RTF")
						{
							tmpString += "\\par ";
							if (bHasLinkValue) {
								if (m_nLinkType == LINK_TYPE_ABSOLUTE)
									tmpString = tmpString + m_Site + "/" + strFolderName + "/" + strLinkValue + " ";
								else if (m_nLinkType == LINK_TYPE_RELATIVE)
									tmpString = tmpString + m_strSiteName + "/" + strFolderName + "/" + strLinkValue + " ";
								else
									tmpString = tmpString + strLinkValue + " ";
							}
							else {
								if (m_nLinkType == LINK_TYPE_ABSOLUTE)
									tmpString = tmpString + m_Site + "/" + strFolderName + "/" + strFilename + " ";
								else if (m_nLinkType == LINK_TYPE_RELATIVE)
									tmpString = tmpString + m_strSiteName + "/" + strFolderName + "/" + strFilename + " ";
								else
									tmpString = tmpString + strFilename + " ";		
							}
						}
						if(strFileType == "HTML")
						{	
							tmpString += "<br>";
							tmpString += "<A href =\"";
							if (m_nLinkType == LINK_TYPE_ABSOLUTE)
								tmpString = tmpString + m_Site + "/" + strFolderName + "/" + strFilename;
							else if (m_nLinkType == LINK_TYPE_RELATIVE)
								tmpString = tmpString + m_strSiteName + "/" + strFolderName + "/" + strFilename;
							else
								tmpString += strFilename;
							if (bHasLinkValue)
								tmpString = tmpString + "\">" + strLinkValue;
							else
								tmpString = tmpString + "\">" + strFilename;
							tmpString += "</A>";				
							tmpString = tmpString + "</br>";
						}
					}//For
				}//if (Doc != null)
				// The tag is replaced only when some link was built, so a missing match or another
				// file type leaves the tag unchanged.
				if (tmpString != "") {
					strText = strText.Replace(strAllDocLink, tmpString);
				}
				// The next search starts where this end tag was.
				StartPos = nEndPos;
			}//if(nEndPos > -1 && StartPos > -1)
			else {
				bRetValue = false;
			}
			return bRetValue;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="strUNID"></param>
		/// <returns></returns>
		System.Xml.XmlNode	QueryDocLibrary(string strUNID)
		{
			// Returns a deep copy of the first row whose UNID matches and whose NotesBody is "1",
			// with later matches appended to it as children, or null.
			System.Xml.XmlNode Doc = null;
			string listID = m_CurrentListID;
			// The UNID is escaped so that characters such as '&' and '<' keep the CAML query
			// valid.
			string batchCmd = "<Where><Eq><FieldRef Name=\"UNID\" /><Value Type=\"Text\">" + System.Security.SecurityElement.Escape(strUNID) + 
				"</Value></Eq></Where>";
			string strViewFields = "";

			System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
			System.Xml.XmlElement Query = xmlDoc.CreateElement(QUERY);
			System.Xml.XmlElement ViewFields = xmlDoc.CreateElement("ViewFields");
			System.Xml.XmlElement QueryOptions = xmlDoc.CreateElement("QueryOptions");

			Query.InnerXml = batchCmd;	
			ViewFields.InnerXml = strViewFields;
			
			// As in the lookup helpers, an empty subfolder string still adds a Folder option.
			if (m_wssObject.subFolder != null) {
				QueryOptions.InnerXml = FOLDER_TEMPLATE.Replace("<<subFoldername>>",m_wssObject.parentFolder+ "\\" +  m_wssObject.subFolder);
									
			}
			else {
				QueryOptions.InnerXml = "";
			}
									  
			System.Xml.XmlNode returnNode = null;
			System.Xml.XmlNode rowsNode = null;
			string rowLimit = "10000";
			string notesBodyVal = "0";
			try {
				// A null view name and a row limit of 10000 are used.
				returnNode = ecKGetListItems(listID, null, Query, ViewFields, rowLimit, QueryOptions, "");
				foreach (System.Xml.XmlNode currNode in returnNode) {	// row node
					if (currNode.NodeType != XmlNodeType.Whitespace) {
						rowsNode = currNode;	//use first node
						break;
					}
				}
				if (rowsNode != null) {
					System.Xml.XmlNode subNode = null;
					int nRows = rowsNode.ChildNodes.Count;		
					bool IsFirst = true;
					string rowUNID = "";
					for (int i = 0; i < nRows; i++) {
						subNode = rowsNode.ChildNodes[i];
						if (subNode != null) {
							if (subNode.Attributes == null || (subNode.NodeType == XmlNodeType.Whitespace)) {
								continue;
							}
							// Every row must carry ows_UNID and ows_NotesBody, or the exception
							// makes the method return null.
							rowUNID = subNode.Attributes["ows_UNID"].Value.ToString();
							notesBodyVal = subNode.Attributes["ows_NotesBody"].Value.ToString();

							// include link only if NotesBody field is "1"
							if (rowUNID == strUNID && notesBodyVal =="1") {
								// The first match is copied together with its children, and later
								// matches are attached to that copy.
								if (IsFirst) {
									Doc = subNode.CloneNode(true);
									IsFirst = false;
								} else {
									Doc.AppendChild(subNode.CloneNode(true));
								}
							}
						}
					}
				}
			}
			catch (System.Exception e) {
				SetErrorMessage("Error: Exception occurred in QueryDocLibrary. \nDetail:" + e.Message);
				System.Console.WriteLine (m_ErrorMessage);
				return null;
			}
			return Doc;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="uAdvAttachOption"></param>
		public void SetAdvAttachOption(ushort uAdvAttachOption)
		{
			// The option word stays as given so that GetAdvAttachOption can return it unchanged.
			m_uAdvAttachOption = uAdvAttachOption;
			// The link type is bits 14 and 15, so 0x4040 gives 1 (absolute) and 0x8080 gives 2
			// (relative).
			m_nLinkType = uAdvAttachOption  & 0xFF00;
			m_nLinkType  >>= 14;
			// The upload type is bits 5 to 7, so 0x4040 gives 2 (HTML) and 0x8080 gives 4 (MHT);
			// bit 4 is ignored.
			m_nUploadType = uAdvAttachOption  & 0xF0;
			m_nUploadType >>= 5;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public ushort GetAdvAttachOption()
		{
			return m_uAdvAttachOption;
		}

		/// <summary>
		/// Call web-services API for getting list items depending on the connection info.
		/// The web service object will be instantiated either as a 2.0 or 3.0 object
		/// according to the site version used
		/// </summary>
		/// <param name="listName"></param>
		/// <param name="viewName"></param>
		/// <param name="query"></param>
		/// <param name="viewFields"></param>
		/// <param name="rowLimit"></param>
		/// <param name="queryOptions"></param>
		/// <returns></returns>
		public System.Xml.XmlNode ecKGetListItems(string listName, string viewName, System.Xml.XmlNode query, System.Xml.XmlNode viewFields, string rowLimit, System.Xml.XmlNode queryOptions, string webID) {
			
			// V2 needs the older Lists proxy, which gets the same URL and credentials, and its
			// GetListItems takes no webID.
			if (m_SiteVersion == SPSiteVersion.V2) {
				WSSConnector.kauai.Lists ListService = new WSSConnector.kauai.Lists();
				ListService.Url = m_ListService.Url;
				ListService.Credentials = m_UserCredential;
				return ListService.GetListItems(listName, viewName, query, viewFields, rowLimit, queryOptions);
			} else {
				// The webID parameter is not passed on; the V3 call always gets an empty string.
				return m_ListService.GetListItems(listName, viewName, query, viewFields, rowLimit, queryOptions, "");
			}
		}
		/// <summary>
		/// Check whether the current object is a wiki page library on a V3 site
		/// </summary>
		/// <returns></returns>
		private bool IsSPV3WikiPage() {
			// Wiki handling applies only to V3 sites.
			bool isV3Site = (m_SiteVersion == SPSiteVersion.V3);
			bool isWikiPageLibrary = (m_wssObject.wssType == WSSBaseType.WikiPageLibrary);
			if (!(isV3Site && isWikiPageLibrary)) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Check against Registry that SQLServerAccess is set. If so, allow all db access
		/// </summary>
		/// <returns></returns>
		private bool IsSQLAccessAllowed() {
			// The registry value must be the integer 1; a missing key or value means false.
			RegistryKey tmpRegistryKey = null;
			int allowAccess = 0;
			tmpRegistryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ZALMEZO Technology, Inc.\\ecKnowledge\\Server\\WSSOptions");
			if (tmpRegistryKey != null) {
				allowAccess = (int) tmpRegistryKey.GetValue("SQLServerAccess", 0);
			}
			if (allowAccess != 1) {
				return false;
			}
			else {
				return true;
			}
		}

		
		/// <summary>
		/// The comments are sent once, with the next upload only.
		/// </summary>
		public void SetCheckInComments(string comments) {
			m_CheckInComments = comments;

		}

		private string GetCheckInCommentsXml() {
			string fieldList = "";
			// The comments become a System field named "_CheckInComments"; the text is inserted
			// without XML encoding.
			fieldList = FIELD_TEMPLATE.Replace("<<fieldname>>", "_CheckInComments");
			fieldList = fieldList.Replace("<<fieldtype>>", "System");
			fieldList = fieldList.Replace("<<value>>", m_CheckInComments);
			// Clearing them here means the next upload sends empty comments unless new ones are
			// set.
			m_CheckInComments = "";	// only do this once
			return fieldList;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="selectFields"></param>
		/// <returns></returns>
		private string[] GetCurrentItemFields(string[] selectFields){
			string currentItemQryStr ="";
			string currentItemSelectStr = "";
			// m_CurrentItemID must be set, and the query selects that single item by ID.
			currentItemQryStr = "<Where><Eq><FieldRef Name=\"ID\" /><Value Type=\"Counter\">" + m_CurrentItemID.ToString() + "</Value></Eq></Where>";
			int i;
			for (i=0; i< selectFields.Length; i++) {
				currentItemSelectStr = currentItemSelectStr + "<FieldRef Name=\"" + selectFields[i] + "\" />";
			}
			// Returns values in the same order as selectFields, and a column missing from the row
			// stays null.
			string[] currentItemValues = WSSLookUP(selectFields, currentItemSelectStr, currentItemQryStr);
			for (i=0; i < selectFields.Length; i++) {
				string reversedColumn = m_ListFieldCollection.GetDisplayName(selectFields[i]);
				if (reversedColumn == "") {
					continue;
				}
				ISPListField listField = m_ListFieldCollection.GetItem(reversedColumn);
				// Values are decoded as in FetchNextItem: lookups become display text, users keep
				// the text after '#', calculated values the text after ";#", and multi-choice
				// values lose their separators.
				if (listField.DataType == "Lookup" && !listField.FromBaseType && !listField.ReadOnly) {
					int nSemiColon = currentItemValues[i].IndexOf(";");
					string tmpFValue = this.GetLookupValue(reversedColumn, currentItemValues[i].Substring(0,nSemiColon));
					currentItemValues[i] = tmpFValue;
				}
				else {
					if (listField.DataType == "User") {
						string tmpFValue = currentItemValues[i];
						int nPoundSign = currentItemValues[i].IndexOf("#");
						if (nPoundSign > 0)
							tmpFValue = currentItemValues[i].Substring(nPoundSign +1);
						currentItemValues[i] = tmpFValue;
					}
					else if (listField.DataType == "Calculated" || listField.IsCalculated) {
						string retValue = currentItemValues[i];
						int nPoundSemiColon = currentItemValues[i].IndexOf ( ";#" );
						if (nPoundSemiColon > 0) {
							retValue = currentItemValues[i].Substring(nPoundSemiColon+2);
						}
						currentItemValues[i] = retValue;
					}
					else if (listField.DataType=="MultiChoice") {
						string retValue = currentItemValues[i];
						int nSemiColon = retValue.IndexOf(";#");
						if (nSemiColon > -1) {
							retValue = retValue.Replace(";#",";");
							retValue = retValue.Substring(1,retValue.Length -2);
						}
						currentItemValues[i] = retValue;
					}
						
				}
			}
			return currentItemValues;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="selectColumns"></param>
		/// <param name="selectClause"></param>
		/// <param name="whereClause"></param>
		/// <returns></returns>
		private string[] WSSLookUP(string[] selectColumns, string selectClause, string whereClause) {
			// Returns one value per requested column, in request order, taken from the first row
			// of the reply.
			int selLen = selectColumns.Length;

			string[] retValue = new string[selLen];

			try {
				XmlDocument xmlDoc = new XmlDocument();
				XmlElement Query = xmlDoc.CreateElement(QUERY);
				XmlElement ViewFields = xmlDoc.CreateElement("ViewFields");
				XmlElement QueryOptions = xmlDoc.CreateElement("QueryOptions");
				Query.InnerXml = whereClause;	
				ViewFields.InnerXml = selectClause;
				
				QueryOptions.InnerXml = "";

				string rowLimit="100000";
				// Query options are passed as null and the view name is null.
				XmlNode returnNode = ecKGetListItems(m_CurrentListID, null, Query, ViewFields, rowLimit, null, "");   // in case th query doesn't return any rows, catch the exception and return.

				foreach (XmlNode currNode in returnNode) {
					if (currNode.NodeType != XmlNodeType.Whitespace) {
						XmlNode rowNode = currNode;
						if (rowNode != null) {
							int rowChildLen = rowNode.ChildNodes.Count;
							int j = 0;
							XmlNode subNode;
							// Whitespace children are skipped to reach the first row, and a
							// container with only whitespace returns null.
							do {
								subNode = rowNode.ChildNodes[j];
								if (subNode.NodeType != XmlNodeType.Whitespace) {
									break;
								}
								j+=1;
							} while (j < rowChildLen);
							if (subNode.NodeType==XmlNodeType.Whitespace && j >= rowChildLen) {
								return null;
							}
							
							if (subNode.Attributes == null) {
								break;
							}
							// Attribute names lose "ows_" and are matched to the requested columns
							// exactly.
							for (int i = 0; i < subNode.Attributes.Count; i++) {
								string xmlColumn = subNode.Attributes[i].Name.Replace("ows_", "");
								//there should be only one field at a  time				
								for (int k = 0; k < selLen; k++) {
									string selCol = selectColumns[k];
									if (xmlColumn.CompareTo(selCol)==0) {
										retValue[k] = subNode.Attributes[i].Value.ToString();
										break;
									}
								}
							}
							// Only the first row is read.
							break;		// should return after the first item
						}
					}
				}
			}
			catch( System.Exception e ) {
				SetErrorMessage("Error Message: " + e.Message);
			}
			return retValue;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="readOnlyFlds"></param>
		private void UpdateSystemAtributes(DataRow readOnlyFlds) {
			// Runs only when SQL access is allowed, the same condition under which
			// GetReadOnlyFields saved the row, so readOnlyFlds is never null here.
			if (IsSQLAccessAllowed()) {
				try {
					// V3 goes through the plugin and V2 through the upload service; both receive
					// the saved Modified time and Editor value for this item.
					if (m_SiteVersion == SPSiteVersion.V3) {
						ecKWSSPlugin.eckWSSPlugin V3DocUploadSrvc = new ecKWSSPlugin.eckWSSPlugin();
						V3DocUploadSrvc.Credentials = m_UserCredential;
						V3DocUploadSrvc.Url = m_Site + ECK_V3DOC_SERVICE;
						V3DocUploadSrvc.GetSiteAndListNames(m_Site, m_wssObject.listName);
					// Modified must parse as a date, and any failure is rethrown with the prefixed
					// message.
					V3DocUploadSrvc.UpdateSystemAttributes(m_Site, m_CurrentListID, m_CurrentItemID, 
						DateTime.Parse(readOnlyFlds["Modified"].ToString()), readOnlyFlds[ECK_DOCLIB_EDITOR].ToString());
					} else {
						kauaiDocUpload.WSSDocService WSUpServ = new kauaiDocUpload.WSSDocService();
					WSUpServ.Credentials = m_UserCredential;
						WSUpServ.Url = m_Site + ECK_V2DOC_SERVICE;
					//update the system-set fields
					WSUpServ.UpdateSystemAttributes(m_Site, m_CurrentListID, m_CurrentItemID, 
						DateTime.Parse(readOnlyFlds["Modified"].ToString()), readOnlyFlds[ECK_DOCLIB_EDITOR].ToString());
					}
				} catch (Exception e) {
					SetErrorMessage("Error Message: [Update read-only fields] " + e.Message);
					throw new Exception (m_ErrorMessage);
				}
			}
		}
		
		private DataRow GetReadOnlyFields() {
			//Get Read-Only fields values
			string[] fields = new string[]{"Modified", ECK_DOCLIB_EDITOR};
			// Modified and Editor are read from the server before an update changes them.
			string[] readOnlyValues = null;
			DataTable tableReadOnlyValues = new DataTable();
			tableReadOnlyValues.Columns.Add("Modified");
			tableReadOnlyValues.Columns.Add(ECK_DOCLIB_EDITOR);
			DataRow readOnlyRow = null;
			//Query first, in case Join Checkout
			if (IsSQLAccessAllowed()) {
				// Without SQL access, nothing is read and null is returned.
				readOnlyValues = GetCurrentItemFields(fields);
				readOnlyRow = tableReadOnlyValues.NewRow();
				readOnlyRow["Modified"] = readOnlyValues[0];
				readOnlyRow[ECK_DOCLIB_EDITOR] = readOnlyValues[1];
			}
			return readOnlyRow;
		}

		
		public void SetRecursiveFlag(bool bRecursive) {
			// Takes effect on the next Query.
			m_bRecursiveFetch = bRecursive;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="strFolderPath"></param>
		/// <returns></returns>
		public bool CreateFolder(string strFolderPath) {
			// Returns false if any segment failed; m_FolderPath ends at the last segment tried,
			// even one that failed.
			bool bRetValue=true;
			string folderPath = "";
			string strCreateResult = "";
			string strReturnNode = "<Result/>";
			string strReturnError = "<Error ID=\"13\"";
			
			// Null or empty paths create nothing and return true.
			if (strFolderPath != null && strFolderPath.Length > 0) {	//create folders only if string is non null
				kauaiDws.Dws DwsWebSvc = new kauaiDws.Dws();
				DwsWebSvc.Url = m_Site + DWS_SERVICE;
				DwsWebSvc.Credentials = m_UserCredential;

				string webPath ="";
				// Folders are created below the library folder and its subfolder, if there is one.
				if (m_wssObject.subFolder == "" || m_wssObject.subFolder == null )
					webPath = m_wssObject.parentFolder;
				else
					webPath = m_wssObject.parentFolder + "/" + m_wssObject.subFolder;
				// Invalid characters become '_' and backslashes become '/', so "\A\Sales" and
				// "A/Sales" both create "/A" and then "/A/Sales".
				strFolderPath = ReplaceInvalidChars(strFolderPath);
				strFolderPath = strFolderPath.Replace("\\","/");
				string[] folders = strFolderPath.Split('/');
				// A leading slash gives an empty first segment, which is skipped.
				for (int i = 0; i < folders.Length; i++) {
					if (i == 0) {
						if (folders[i] != "") {
							folderPath = "/" + folders[i];
						}
					}
					else {
						folderPath = folderPath + "/" + folders[i];
					}
					try {
						if (folderPath != "") {
							// Each prefix of the path is created in turn, so parents exist before
							// their children.
							strCreateResult = DwsWebSvc.CreateFolder(webPath + folderPath);
							// m_FolderPath is updated before the reply is checked, so a failed
							// segment still becomes the upload target.
							m_FolderPath = webPath + folderPath;
							if ((strCreateResult.CompareTo(strReturnNode) != 0) &&
								(strCreateResult.StartsWith(strReturnError) == false)) {
								throw new Exception(strCreateResult);
							}
						}
					}
					catch (Exception) {
						bRetValue = false;
					}
				}
			}
			return bRetValue;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="folderPath"></param>
		/// <returns></returns>
		private string ReplaceInvalidChars(string folderPath) {
			// Slashes are not in this set, so callers that need one folder level replace them on
			// their own.
			string replaceChars = "~\"#%&*:<>?{|}";
			for (int i = 0; i<replaceChars.Length; i ++) {
				folderPath = folderPath.Replace(replaceChars[i], REPLACEMENT_CHAR);
			}
			return folderPath;
		}

		private void GetSubFolderLevelValues() {

			// Levels are reset first, so unmapped levels keep the marker and mapped ones take this
			// item's values.
			for (int i = 1; i < m_arrCategory.Count; i++) {
				m_arrCategory[i] = ECK_NOT_MAPPED;	//reset value so when run, if previous item has value and current doesn't, won't 
				//save anything.
			}
			try {
				int itemCount = m_ListFieldCollection.GetItemCount();
				for (int i = 0; i < itemCount; i++) {
					ISPListField currentFieldInfo = m_ListFieldCollection.GetItem(i);
					// Same level parsing and cleaning as in GetFieldListString: "Subfolder Level
					// 2" with "A/B" stores "A_B" in slot 2.
					if (currentFieldInfo.IsMapped && currentFieldInfo != null && currentFieldInfo.ColumnName.StartsWith(ECK_DOCLIB_SUB_FOLDER) && currentFieldInfo.IsMapped) {
						int index = Convert.ToInt32(currentFieldInfo.ColumnName.Substring(currentFieldInfo.ColumnName.LastIndexOf(" ")+1));
						string folderName = "";
						if (currentFieldInfo.Value != null) {
							folderName = currentFieldInfo.Value.ToString().Trim();
						}
						else {
							folderName = "";
						}
						if(folderName.Length > 0) {
							folderName = ReplaceInvalidChars(folderName);
							// remove the path separator
							folderName = folderName.Replace('/', REPLACEMENT_CHAR);
							folderName = folderName.Replace('\\', REPLACEMENT_CHAR);  
						}
						m_arrCategory[index] = folderName;
					}
				}
			}
			catch( Exception ) {
				return;
			}
		}

		/// <summary>
		/// The static fields below are shared by all instances, whatever site they connect to.
		/// </summary>
		static private IFormatProvider format=null;	// EN-US is the standard
		
		/// <summary>
		/// Set by the first successful GetServerExtensionsVersion and never refetched by the code
		/// here.
		/// </summary>
		static private string serverExtensionsVersion = null;
		
		/// <summary>
		/// -1 means not yet read, and GetServerExtensionsVersion loads it once from app settings.
		/// </summary>
		static private int	TimeOut = -1;
		/// <summary>
		/// Appended to the site URL for both the version request and the document upload.
		/// </summary>
		static private string	sFPExtensionPath = "/_vti_bin/_vti_aut/author.dll";
		/// <summary>
		/// 
		/// </summary>
		private const string OP_CODE = "<<opcode>>";
        /// <summary>
        /// Operation types for web-services
        /// </summary>
		private const string INSERT = "New";
		/// <summary>
		/// These are the Cmd values of the batch Method element; an insert is sent as "New".
		/// </summary>
		private const string UPDATE = "Update";
		private const string DELETE = "Delete";
		private const string QUERY = "Query";
		/// <summary>
		/// Service paths appended to m_Site; the two document services are picked by site version.
		/// </summary>
		private const string ECK_V2DOC_SERVICE = "/_vti_bin/WSSDocUpload.asmx";
		private const string ECK_V3DOC_SERVICE = "/_vti_bin/ecKWSSPlugin.asmx";
		private const string USER_SERVICE = "/_vti_bin/UserGroup.asmx";
		private const string DWS_SERVICE ="/_vti_bin/Dws.asmx";
		private const string VER_SERVICE ="/_vti_bin/Versions.asmx";

		/// <summary>
		/// The constructor assigns these templates the same text again.
		/// </summary>
		private string FIELD_TEMPLATE = "<Field Name='<<fieldname>>' Type='<<fieldtype>>'><<value>></Field>";
		private string XML_OP_TEMPLATE = "<Method ID='1' Cmd='<<opcode>>'><<fieldlist>></Method>";
		private string XML_ATTR_TEMPLATE = "<Field <<Attr>> Name='<<fieldname>>'><<value>></Field>";
		private string FOLDER_TEMPLATE = "<Folder><<subFoldername>></Folder>";
		private string DELETE_STR_TEMPLATE = "<Field Name='ID' Type='text'><<ID>></Field><Field Name='FileRef' Type='text'><<URL>></Field>";
		/// <summary>
		/// 
		/// </summary>
		private string m_strFolderPath;
		/// <summary>
		/// Set by Upload and read by GetFieldListString to write NotesBody as "1".
		/// </summary>
		private bool m_bVirtualAttachment;
		private ushort m_uAdvAttachOption;	// supporting option for Knowledge object
		private const string FIELD_CONTRIBUTORS = "Contributors";
		private const string FIELD_READERS = "Readers";
		private RegistryKey hkeyWSSOptions;

		private int m_ConvertDocLinkPlaceholdersToURLs;
		/// <summary>
		/// Read from the registry with a default of 2; it sets how many "Subfolder Level n" fields
		/// exist.
		/// </summary>
		private int m_MaxCategoryLevels;	// how many levels of categories are allowed
		// Generic const

		private const string ECK_DOCLIB_AUTHOR = "Author";
		private const string ECK_DOCLIB_EDITOR = "Editor";
		private const string ECK_DOCLIB_CREATE_DT = "Created_x0020_Date";
		private const string ECK_DOCLIB_MODIFIED_DT = "Last_x0020_Modified";
		private const string ECK_DOCLIB_ATTACHMENT = "Attachment";
		private const string ECK_DOCLIB_ID ="ID";
		private const string ECK_DOCLIB_NOTES_BODY = "NotesBody";
		private const string ECK_DOCLIB_COMPUTED = "File Name";
		private const string ECK_DOCLIB_SUB_FOLDER = "Subfolder Level ";
		private const string ECK_DOCLIB_NAME="Name";
		/// <summary>
		/// ReplaceInvalidChars turns '&lt;' and '&gt;' into '_', so a cleaned folder value can
		/// never equal this marker.
		/// </summary>
		private const string ECK_NOT_MAPPED = "<UNMAPPED>"; // valid folder name per spec to compare to
		private ecKWSSPlugin.eckWSSPlugin m_ecKWSSPluginSrvc = null; // V3 plugin service
		/// <summary>
		/// Used when a mapped category level is blank.
		/// </summary>
		private const string ECK_NO_CATEGORY = "(Not Categorized)";	// assigned a folder name to files which category is not selected.


		/// <summary>
		/// The end tags use a backslash before the tag name.
		/// </summary>
		private const string TAG_START_ECKDOC_LINK	= "[ecKDocLink]";
		private const string TAG_END_ECKDOC_LINK		= @"[\ecKDocLink]";
		private const string TAG_START_ECKATTACH_LINK	= "[ecKAttachLink]";
		private const string TAG_END_ECKATTACH_LINK	= @"[\ecKAttachLink]";
		
		/// <summary>
		/// Values decoded from bits 14 and 15 of the option word by SetAdvAttachOption.
		/// </summary>
		private const long LINK_TYPE_ABSOLUTE = 0x0001;
		private const long LINK_TYPE_RELATIVE = 0x0002;
		private const long LINK_TYPE_FILENAME = 0x0003;

		/// <summary>
		/// Values decoded from bits 5 to 7 of the option word; MHT skips the placeholder rewriting
		/// in Upload.
		/// </summary>
		private const long UPLOAD_TYPE_NONE = 0x0000;
		private const long UPLOAD_TYPE_MSRTF = 0x0001;
		private const long UPLOAD_TYPE_HTML = 0x0002;
		private const long UPLOAD_TYPE_XHTML = 0x0003;
		private const long UPLOAD_TYPE_MHT = 0x0004;
		/// <summary>
		/// Separates the UNID from the link text inside a document-link tag.
		/// </summary>
		private const string ECK_DOC_LINK_VALUE_SEPARATOR = "::";	// value delimiter

		/// <summary>
		/// Display name given to FileDirRef; it carries the library-relative folder, both when
		/// fetched and when inserted.
		/// </summary>
		private const string FIELD_FOLDERPATH = "FOLDERPATH";
		private const char SLASH = '/';
		private const char BACKSLASH = '\\';
		/// <summary>
		/// Stands in for every character that SharePoint names cannot contain.
		/// </summary>
		private const char REPLACEMENT_CHAR = '_';
		private const string EMPTY_FOLDER_DEFAULT_CAPTION = ("(Not Categorized)"); // per spec

		/// <summary>
		/// Rows container stored by Query and walked by FetchNextItem.
		/// </summary>
		private System.Xml.XmlNode m_NodeListItems;
		private string m_XMLQuery;
		private string m_XMLViewFields;
		private string m_CurrentListID;
		/// <summary>
		/// Set by fetches, uploads, wiki inserts and DigestReturnXML; ID-based calls such as
		/// versions, permissions and wiki updates read it.
		/// </summary>
		private string m_CurrentItemID;
		private Lists m_ListService;
		private string m_Site;
		private SPSiteVersion m_SiteVersion;
		private string m_strSiteName;
		private string m_ErrorMessage;
		private NetworkCredential m_UserCredential;
		private string[] m_Attachments;
		private string[] m_strVersions;
		/// <summary>
		/// -1 before the first fetch.
		/// </summary>
		private int m_CurrentIndex;
		/// <summary>
		/// Set after each upload and cleared once QueryTSItem uses it.
		/// </summary>
		private string m_CurrentFileName;
		/// <summary>
		/// Raw child count of the rows node, whitespace included.
		/// </summary>
		private int m_Max;
		private ListFieldCollection m_ListFieldCollection;
		private WSSObject m_wssObject;
		private HierarchyLevel m_responseLevel;

		/// <summary>
		/// Number of permission-level fields added by the constructor on V3, and the size of the
		/// two arrays below.
		/// </summary>
		private int m_nLogicalFieldCount; // used for permission level roles. 

		/// <summary>
		/// Set by GetFieldListString when any mapped permission field has a value.
		/// </summary>
		private bool m_bItemLevelPermission; //if whatever fields are mapped with Item level permission or not.
		private string m_CheckInComments;
		private bool m_bRecursiveFetch;
		private bool m_bLookUpFetch; // if true this is a call to Querylookup, etc.
		/// <summary>
		/// Set by the constructor when the upload service answered Discover.
		/// </summary>
		private bool m_bUseOM;	// true, use SP OM, false uses SOAP and c# code to emulate. Will use OM
		/// <summary>
		/// Slot 0 is a filler; slots 1 to m_MaxCategoryLevels hold one folder name each, or the
		/// unmapped marker.
		/// </summary>
		ArrayList m_arrCategory; 
		/// <summary>
		/// Target folder of the next upload, set by each operation and moved deeper by
		/// CreateFolder.
		/// </summary>
		private string m_FolderPath;
		private RegistryKey VirtualAttachmentSuffixRegKey;
		/// <summary>
		/// Suffix added to virtual attachment names, read from the registry with a "_master"
		/// default.
		/// </summary>
		private string m_strSuffix;
		private long m_nLinkType;
		private long m_nUploadType;
		private RegistryKey ItemSecurityMethodRegKey;
		private int m_nItemSecurityMethod;
		private string m_strContributors;
		private string m_strReaders;
		/// <summary>
		/// Filled in step with m_strArrRoleDef: the slot for each role holds the user list mapped
		/// to it.
		/// </summary>
		string[] m_strArrUserlist;	// list of list separated by ; for each item level permission role
		string[] m_strArrRoleDef;
		private bool m_bDoclibURL;
		private string m_strDoclibURL;
		/// <summary>
		/// Cached user collection, loaded once on first use and reused by user-name resolution and
		/// uploads.
		/// </summary>
		private System.Xml.XmlNode m_NodeUserCollection;
	}
}
