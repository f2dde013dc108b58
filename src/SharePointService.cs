using System;
using System.Net;
using System.Collections;
using System.Xml;

namespace WSSConnector
{
	public class SharePointService : ISharePointService
	{
		#region SharePoint specific declarations
		private const string LIST_SERVICE = "/_vti_bin/Lists.asmx";			// SharePoint Lists Web Service
		private const string DWS_SERVICE = "/_vti_bin/Dws.asmx";			// SharePoint Folders Web Service

		private const string ERR_NOCONTENTTYPES = "Server did not recognize the value of HTTP Header "
													+ "SOAPAction: http://schemas.microsoft.com/sharepoint/soap/GetContentTypes.";

		// Feature IDs for the different types of SharePoint "Lists". The Type of list
		// is used only for informational purposes so any type/class can use these values.
		public const string CUSTOMLIST = "00bfea71-de22-43b2-a848-c05709900100"; 
		public const string CALENDER = "00bfea71-ec85-4903-972d-ebe475780106"; 
		public const string TASKS = "00bfea71-a83e-497e-9ba0-7a5c597d0107"; 
		public const string LINKS = "00bfea71-2062-426c-90bf-714c59600103"; 
		public const string CONTACTS = "00bfea71-7e6d-4186-9ba8-c047ac750105"; 
		public const string ANNOUNCEMENTS = "00bfea71-d1ce-42de-9c63-a44004ce0104"; 
		public const string DISCUSSIONFORM = "00bfea71-6a49-43fa-b535-d15c05500108"; 
		public const string DOCUMENTLIBRARY = "00bfea71-e717-4e80-aa17-d0c71b360101"; 
		public const string FORMLIBRARY = "00bfea71-1e1d-4562-b56a-f05371bb0115"; 
		public const string PICTURELIBRARY = "00bfea71-52d4-45b3-b544-b1c71b620109";
		public const string SURVEYS = "00bfea71-eb8a-40b1-80c7-506be7590102"; 
		public const string ISSUESLIST = "00bfea71-5932-4f9c-ad71-1557e5751100"; 
		public const string WIKIPAGELIBRARY = "00bfea71-c796-4402-9f2f-0eb9a6e71b18";

		#endregion

		#region Fields
		private string m_Site;								// web site url
		private SPSiteVersion m_SiteVersion;					// site version could be V2(WSS2.0) / V3(WSS 3.0)

		private string m_ListServiceURL;						// SharePoint web service url
		private WSSObjectCollection m_WSSObjects;				// SharePoint lists metadata store
		private string m_CurrentListID;						// SharePoint current working list id
		private string m_ErrorMessage;						// error messages
		private NetworkCredential m_UserCredential;			// logon user credentials
		private V3Lists.Lists m_ListService;					// Lists web service
		#endregion

		#region Public Methods
		/// <summary>
		/// Set the error message to inform the module why it fails
		/// </summary>
		/// <param name="errorMessage"></param>
		public void SetErrorMessage(string errorMessage)
		{
			// The prefix has no separator, so the message follows the closing bracket directly.
			m_ErrorMessage = "[Connector, SharePointService]" + errorMessage;
		}
		#endregion

		#region Private Variables

		/// <summary>
		/// This delimiter joins list and content-type names, so list names that contain it are
		/// split wrongly by ParseListName.
		/// </summary>
		public string LIST_CONTENT_TYPE_DELIMITER = "#";

		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public SharePointService()
		{
			// no error yet, set to empty
			m_ErrorMessage = "";
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Return the count of WSSObjects.
		/// </summary>
		/// <returns>The count of WSSObjects</returns>
		public long GetWSSObjectCount()
		{
			// Calling this before the collection is built throws, because m_WSSObjects is still
			// null.
			return m_WSSObjects.Count;
		}
		/// <summary>
		/// Get the name of a WSSObject.
		/// </summary>
		/// <param name="itemIndex"></param>
		/// <returns>The name of the WSSObject</returns>
		public string GetWSSObjectName(int itemIndex)
		{
			return ((WSSObject)m_WSSObjects[itemIndex]).name;
		}
		/// <summary>
		/// Get the guid of a WSSObject.
		/// </summary>
		/// <param name="itemIndex"></param>
		/// <returns>The Guid of the WSSObject</returns>
		public string GetWSSObjectGUID(int itemIndex)
		{
			return ((WSSObject)m_WSSObjects[itemIndex]).guid;
		}
		/// <summary>
		/// Get the guid of a WSSObject.
		/// </summary>
		/// <param name="wssObjectName"></param>
		/// <returns>The Guid of the WSSObject</returns>
		public string GetWSSObjectGUID(string wssObjectName)
		{
			// The first entry whose name matches exactly, case-sensitive, wins. The result is null
			// when no entry matches.
			for (int i = this.m_WSSObjects.Count, j = 0; j < i; j++)
				if (((WSSObject)m_WSSObjects[j]).name == wssObjectName)
					return ((WSSObject)m_WSSObjects[j]).guid;
			return null;
		}
		/// <summary>
		/// Get WSSObject with the input name.
		/// </summary>
		/// <param name="wssObjectName"></param>
		/// <returns>The WSSObject</returns>
		public WSSObject GetWSSObject(string wssObjectName)
		{
			for (int i = this.m_WSSObjects.Count, j = 0; j < i; j++)
				if (((WSSObject)m_WSSObjects[j]).name == wssObjectName)
					return (WSSObject)m_WSSObjects[j];
			return null;
		}
		/// <summary>
		/// Get the WSSObject type.
		/// </summary>
		/// <param name="itemIndex"></param>
		/// <returns>The type of WSSObject</returns>
		public long GetWSSObjectType(int itemIndex)
		{
			return (int)((WSSObject)m_WSSObjects[itemIndex]).wssType;
		}
		/// <summary>
		/// Get WSSObjects collection.
		/// </summary>
		/// <returns>The WSSObjects collection</returns>
		public WSSObjectCollection GetWSSObjectCollection()
		{
			return m_WSSObjects;
		}
		/// <summary>
		/// Log on WSS and creates a session used by the following function calls.
		/// </summary>
		/// <param name="userID"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		public short OpenSession(string userID, string password)
		{
			short retVal = 0;
			try
			{
				string domain = "";
				if (userID.IndexOf("\\") != -1)
				{
					domain = userID.Substring(0, userID.IndexOf("\\"));
					userID = userID.Substring(userID.IndexOf("\\") + 1);
				}

				//If user id and password are specified in the parameter, use them. Otherwise, use default credential.
				if (userID.Length == 0 && password.Length == 0)
				{
					// This cast needs DefaultCredentials to be a NetworkCredential at runtime; if
					// it is not, the cast throws and the catch returns -1.
					m_UserCredential = (NetworkCredential)CredentialCache.DefaultCredentials;
				}
				else
				{
					m_UserCredential = new NetworkCredential(userID, password, domain);
				}
			}
			catch (Exception e)
			{
				this.SetErrorMessage("Error: " + e.Message);// error message
				Console.WriteLine(this.m_ErrorMessage);// output error message
				retVal = -1;
			}

			return retVal;
		}
		/// <summary>
		/// Close the session.
		/// </summary>
		/// <returns></returns>
		public short CloseSession()
		{
			short retVal = 0;

			return retVal;
		}
		/// <summary>
		/// Set the Web-service Reference for accessing the remote SharePoint service.
		/// The exact version of SharePoint Site is checked as well.
		/// </summary>
		/// <param name="aSite"></param>
		/// <returns></returns>
		public short SetWebReference(string aSite)
		{
			short retVal = 0;
			// "ReferenceSetName+host" names the site http://host; a plain URL is the site itself.
			if (aSite.IndexOf("+") != -1 && aSite.IndexOf("://") == -1)
				aSite = "http://" + aSite.Substring(aSite.IndexOf("+") + 1);
			m_Site = aSite;
			m_ListServiceURL = aSite + LIST_SERVICE;

			// V3 is assumed first and is only lowered to V2 when the GetContentTypes probe below
			// fails in the expected way.
			m_SiteVersion = SPSiteVersion.V3;

			try
			{

				m_ListService = new V3Lists.Lists();
				// OpenSession should run first. Otherwise m_UserCredential is still null when it
				// is copied into the service proxies.
				m_ListService.Credentials = this.m_UserCredential;
				m_ListService.Url = this.m_ListServiceURL;

				//Check WSS version. CheckSites WebService doesn't work for WSS 2.0
				try
				{
					//Check WSS version.
					V3Webs.Webs webs = new V3Webs.Webs();
					webs.Credentials = this.m_UserCredential;
					webs.Url = aSite + "/_vti_bin/Webs.asmx";

					webs.GetContentTypes();
				}
				catch (Exception ex)
				{
					// The site is treated as V2 only when the exception text matches
					// ERR_NOCONTENTTYPES exactly; any other failure is rethrown and caught below
					// as a general error.
					if (ex.Message.CompareTo(ERR_NOCONTENTTYPES) == 0)
					{
						this.m_SiteVersion = SPSiteVersion.V2;
					}
					else
					{
						throw new Exception(ex.Message, ex.InnerException);
					}
				}

				//Create WSSObjectCollection.
				retVal = this.BuildWSSObjectCollection();

			}

			catch (System.Web.Services.Protocols.SoapException ex)
			{
				this.SetErrorMessage("Error Message: " + ex.Message
					+ "\nDetail: " + ex.Detail.InnerText); // error message
				Console.WriteLine(this.m_ErrorMessage); // write out
				retVal = -1;
			}

			catch (Exception e)
			{
				this.SetErrorMessage("Error Message: " + e.Message); // error message
				Console.WriteLine(this.m_ErrorMessage); // write out
				retVal = -1;
			}

			return retVal;

		}

		/// <summary>
		/// Build a collection of WSSObjects.
		/// </summary>
		/// <returns>If succeed, returns 0; Otherwise, returns -1.</returns>
		public short BuildWSSObjectCollection()
		{
			short retVal = 0;

			try
			{
				XmlNode ndResults = this.m_ListService.GetListCollection();

				int cnt = 0;
				// The collection is emptied in place rather than replaced, so callers holding the
				// object from GetWSSObjectCollection see the refreshed contents.
				if (this.m_WSSObjects != null)
				{
					//Clear the old collection.
					this.m_WSSObjects.RemoveRange(0, this.m_WSSObjects.Count);
				}
				else
				{
					//Initialize.
					this.m_WSSObjects = new WSSObjectCollection(ndResults.ChildNodes.Count);
				}

				foreach (XmlNode ndList in ndResults)
				{
					if (ndList.NodeType == XmlNodeType.Whitespace)
						continue;
					WSSObject wssListObject = new WSSObject();

					wssListObject.name = ndList.Attributes["Title"].Value;
					wssListObject.listName = wssListObject.name;
					wssListObject.guid = ndList.Attributes["ID"].Value;

					// Get the WSS type based on the BaseType
					wssListObject.wssType = (WSSBaseType)Convert.ToInt32(ndList.Attributes["BaseType"].Value);

					wssListObject.parentFolder = this.GetURLName(ndList.Attributes["DefaultViewUrl"].Value, wssListObject.wssType);

					//Build ContentType WSSObject. SharePoint2.0's Web Service doesn't support ContentType.
					if (m_SiteVersion == SPSiteVersion.V3)
					{
						// Get the WSS type based on the FeatureID and BaseType
						int BaseType = Convert.ToInt32(ndList.Attributes["BaseType"].Value);
						String FeatureId = ndList.Attributes["FeatureId"].Value;

						// On V3 the FeatureId mapping replaces the BaseType cast above.
						// ServerTemplate is consulted only when the feature id is not one of the
						// listed constants.
						wssListObject.wssType = GetWssType(FeatureId, BaseType);

						// If GetWsstype returns Unknown, try and get it by the ServerTemplate value
						if (wssListObject.wssType == WSSBaseType.Unknown)
						{
							BaseType = Convert.ToInt32(ndList.Attributes["BaseType"].Value);
							string ServerTemplate = ndList.Attributes["ServerTemplate"].Value;

							wssListObject.wssType = GetType(ServerTemplate, BaseType);
						}


						XmlNode contentTypes = m_ListService.GetListContentTypes(wssListObject.name, "");

						foreach (XmlNode ndContentType in contentTypes)
						{
							WSSObject wssContentTypeObject = new WSSObject();

							wssContentTypeObject.contentTypeID = ndContentType.Attributes["ID"].Value;
							wssContentTypeObject.contentTypeName = ndContentType.Attributes["Name"].Value;

							// Content-type entries are named "List#ContentType", the same form
							// that ParseListName splits, so lookups by that composite name find
							// them.
							wssContentTypeObject.name = wssListObject.name + this.LIST_CONTENT_TYPE_DELIMITER + wssContentTypeObject.contentTypeName;
							wssContentTypeObject.wssType = wssListObject.wssType;
							wssContentTypeObject.listName = wssListObject.name;
							wssContentTypeObject.isContentType = true;

							// Only libraries and task lists pass their folder on to content-type
							// entries; the others keep a null parentFolder.
							if (wssListObject.wssType == WSSBaseType.DocumentLibrary || wssListObject.wssType == WSSBaseType.Tasks)
							{
								wssContentTypeObject.parentFolder = wssListObject.parentFolder;
							}

							wssContentTypeObject.guid = wssListObject.guid;

							// Each list's content-type entries are inserted before the list
							// itself. cnt keeps the server's order, with each list following its
							// content types.
							this.m_WSSObjects.Insert(cnt++, wssContentTypeObject);
						}
					}
					this.m_WSSObjects.Insert(cnt++, wssListObject);
				}
			}

			catch (System.Web.Services.Protocols.SoapException ex)
			{
				this.SetErrorMessage("Error Message: " + ex.Message
					+ "\nDetail: " + ex.Detail.InnerText); // error message
				Console.WriteLine(this.m_ErrorMessage); // write out
				retVal = -1;
			}

			catch (Exception e)
			{
				this.SetErrorMessage("Error Message: " + e.Message); // error message
				Console.WriteLine(this.m_ErrorMessage); // write out
				retVal = -1;
			}
			return retVal;
		}

		/// <summary>
		/// Get the base type of the list
		/// </summary>
		/// <param name="strServerTemplate"></param>
		/// <param name="baseType"></param>
		/// <returns></returns>
		public WSSBaseType GetType(string strServerTemplate, int baseType)
		{
			WSSBaseType wss_type = WSSBaseType.Unknown;

			switch (strServerTemplate)
			{
				case "100":							//100 is for custom list
					wss_type = WSSBaseType.CustomList;
					break;
				case "101":							//101 is for document library
					wss_type = WSSBaseType.DocumentLibrary;
					break;
				case "102":							//102 is for surveys
					wss_type = WSSBaseType.Surveys;
					break;
				case "103":
				case "104":
				case "105":
				case "106":
					wss_type = WSSBaseType.CustomList;
					break;
				case "107":							//107 is for tasks
					wss_type = WSSBaseType.Tasks;
					break;
				case "108":							//108 is for discussion board
					wss_type = WSSBaseType.DiscussionForum;
					break;
				case "109":						// 109 is for picture library
				case "110":
				case "111":
				case "113":
				case "114":
				case "115":
					wss_type = WSSBaseType.DocumentLibrary;
					break;
				case "119":
				case "120":
				case "200":
				case "201":
				case "202":
				case "204":
				case "207":
				case "210":
				case "211":
				case "212":
				case "300":
				case "1100":
					wss_type = WSSBaseType.CustomList;
					break;
				case "2002":
				case "2003":
					wss_type = WSSBaseType.DocumentLibrary;
					break;
			}

			return wss_type;
		}

		/// <summary>
		/// Get the base type of the list from its feature id
		/// </summary>
		/// <param name="featureID"></param>
		/// <param name="baseType"></param>
		/// <returns></returns>
		public WSSBaseType GetWssType(string featureID, int baseType)
		{
			// The starting value from baseType is always replaced: every unmatched feature id ends
			// up Unknown in the default branch.
			WSSBaseType wss_type = (WSSBaseType)baseType;

			switch (featureID)
			{
				case CUSTOMLIST:
				case CALENDER:
				case LINKS:
				case CONTACTS:
				case ANNOUNCEMENTS:
					wss_type = WSSBaseType.CustomList;
					break;
				case TASKS:
					wss_type = WSSBaseType.Tasks;
					break;
				case DOCUMENTLIBRARY:
				case FORMLIBRARY:
				case PICTURELIBRARY:
					wss_type = WSSBaseType.DocumentLibrary;
					break;
				case WIKIPAGELIBRARY:
					wss_type = WSSBaseType.WikiPageLibrary;
					break;
				case DISCUSSIONFORM:
					wss_type = WSSBaseType.DiscussionForum;
					break;
				case SURVEYS:
					wss_type = WSSBaseType.Surveys;
					break;
				case ISSUESLIST:
					wss_type = WSSBaseType.IssuesList;
					break;
				default:
					wss_type = WSSBaseType.Unknown;
					break;
			}

			return wss_type;
		}

		/// <summary>
		/// Return the folder corresponding to DefaultViewUrl
		/// </summary>
		/// <param name="DefaultViewUrl"></param>
		/// <param name="wssType"></param>
		/// <returns></returns>
		public string GetURLName(string DefaultViewUrl, WSSBaseType wssType)
		{
			string strURLName = "";
			int beginAt = 0, endAt = 0;

			// Other list types fall through the switch and also get an empty folder name.
			if (DefaultViewUrl.Length == 0)
				return strURLName;

			switch (wssType)
			{
				case WSSBaseType.CustomList:
				case WSSBaseType.Tasks:
					// The search for "Lists/" starts at index 1, and the list's folder name runs
					// up to the next "/". For "/site/Lists/Tasks/AllItems.aspx" this gives
					// "Tasks". A URL without "Lists/", or with nothing after it, makes Substring
					// throw.
					beginAt = DefaultViewUrl.IndexOf("Lists/", 1) + "Lists/".Length;
					endAt = DefaultViewUrl.IndexOf("/", beginAt + 1);
					strURLName = DefaultViewUrl.Substring(beginAt, endAt - beginAt);
					break;

				case WSSBaseType.DocumentLibrary:
					endAt = DefaultViewUrl.IndexOf("/Forms", 1);
					// The text from index 1 to "/Forms" is kept, and then only its last segment.
					// For "/site/Shared Documents/Forms/AllItems.aspx" this gives "Shared
					// Documents". With no "/Forms" the result stays empty.
					if (endAt != -1) strURLName = DefaultViewUrl.Substring(1, endAt - 1);
					beginAt = strURLName.LastIndexOf("/");
					if (beginAt > 0)
						strURLName = strURLName.Substring(beginAt + 1);
					break;
			}
			return strURLName;
		}
		/// <summary>
		/// Select the wss object with the input name.
		/// </summary>
		/// <param name="aListName"></param>
		/// <returns></returns>
		public IEnumerator SetWSSObject(string aListName)
		{
			try
			{
				if (this.m_WSSObjects == null)
				{
					return null;
				}
				WSSObject wssObject = GetWSSObject(aListName);

				if (wssObject == null)
				{
					// A List name with a complex SharePoint folder structure
					if (ProcessForFolders(ref aListName))
						return SetWSSObject(aListName);

					this.SetErrorMessage("Error: <" + aListName + "> not found");
					Console.WriteLine(this.m_ErrorMessage);
					return null;
				}

				this.m_CurrentListID = wssObject.guid;

				// Document and wiki libraries get a document reader; every other type gets a
				// record reader.
				switch (wssObject.wssType)
				{
					case WSSBaseType.DocumentLibrary:
					case WSSBaseType.WikiPageLibrary:

						SPDocLibrarySet spDocLibrary = new SPDocLibrarySet(this.m_Site, wssObject, this.m_ListService,
							this.m_UserCredential, this.m_SiteVersion);

						return spDocLibrary;

					default:

						SPRecordSet spRecordSet = new SPRecordSet(this.m_Site, wssObject, this.m_ListService, this.m_UserCredential, this.m_SiteVersion);

						return spRecordSet;
				}
			}

			catch (Exception e)
			{
				this.SetErrorMessage("Error Message: " + e.Message); // error message
				Console.WriteLine(this.m_ErrorMessage); // write out

				return null;
			}

		}

		/// <summary>
		/// This method provides a means to check if a List name that needs to be created is a full path that has
		/// SharePoint complex folder structures. If yes, it'll create the new list inside those folders and return
		/// the name of its new entry.
		/// If not, it'll just return the original name.
		/// </summary>
		/// <param name="aListName"></param>
		/// <returns></returns>
		public bool ProcessForFolders(ref string aListName)
		{
			int i = 0;
			WSSObject aWSSObject = GetWSSObject(aListName);

			if (aWSSObject == null) // Check if aListName is a Complex List. Search for existing folders
			{
				string strListContentType = "";
				bool isContentType = false;
				string listName = "";
				string strCompleteListName = "";

				// Remove the content type from the list name.

				this.ParseListName(aListName, ref strListContentType, ref listName);
				if (strListContentType.Length > 0)
					isContentType = true;

				aListName = listName;

				do
				{
					// The search starts at i + 1, so after a failed lookup of one prefix the next
					// pass looks for a delimiter further along. For "Docs/A/B", "Docs" is tried
					// first, then "Docs/A".
					int iA = aListName.IndexOf("\\", i + 1); // Check for "\" delimiter
					int iB = aListName.IndexOf("/", i + 1);// Check for "/" delimiter
					string tempName = aListName;

					if (iB > -1 || iA > -1)	// List name contains delimiter(s) i.e. List to be created is not a base list
					{
						// Math.Min picks the earlier delimiter only when both exist; if one is -1,
						// Min returns -1 and the next line falls back to the one that was found.
						i = Math.Min(iB, iA);	// get first delimiter
						if (i == -1)
							i = Math.Max(iB, iA);	// Only one of iA or iB would be -1. Get Only
						tempName = aListName.Substring(0, i);	// return Actual Name of the format "Server/X..
					}

					aWSSObject = GetWSSObject(tempName);
					strCompleteListName = tempName;

					// With no delimiter left, the whole name has been tried as a base list, so the
					// loop stops even if nothing matched.
					if (iB == -1 && iA == -1)
						break;

				} while (aWSSObject == null);

				// Discussion boards are never given sub folders here; a name under one returns
				// false, and so does a name with no known base list.
				if (aWSSObject != null && aWSSObject.wssType != WSSBaseType.DiscussionForum)
				{
					WSSObject newWSSObject = new WSSObject();

					newWSSObject.name = isContentType ? aListName + this.LIST_CONTENT_TYPE_DELIMITER + strListContentType : aListName;
					newWSSObject.parentFolder = aWSSObject.parentFolder;
					// i still holds the delimiter position where the base list matched, so
					// subFolder is everything after the base list name. For "Docs/A/B" with base
					// "Docs", subFolder is "A/B"; a name with no folder part has none.
					newWSSObject.subFolder = strCompleteListName == aListName ? "" : aListName.Substring(i + 1);
					newWSSObject.wssType = aWSSObject.wssType;
					newWSSObject.guid = aWSSObject.guid;

					if (isContentType == true)
					{
						newWSSObject.isContentType = true;
						newWSSObject.contentTypeName = strListContentType;
						WSSObject contentTypeWSSObject = GetWSSObject(strCompleteListName + this.LIST_CONTENT_TYPE_DELIMITER + strListContentType);

						if (contentTypeWSSObject != null)
						{
							newWSSObject.contentTypeID = contentTypeWSSObject.contentTypeID;
						}

						newWSSObject.listName = strCompleteListName;
					}
					else
					{
						newWSSObject.listName = strCompleteListName;
					}
					aListName = newWSSObject.name;

					// The new object is registered before any folder is created, so it stays in
					// the collection even if a later folder call returns false.
					this.m_WSSObjects.Add(newWSSObject);

					string strTempFolder = "";
					string fldCompleteName = newWSSObject.subFolder;
					string subFldName = "";
					String result = "<Result/>";
					String errorIDs = "<Error ID=\"13\"";
					String successCode = "0x00000000";
					String folderExistsCode = "0x8107090d";

					kauaiDws.Dws objDWS = new kauaiDws.Dws();
					objDWS.Url = this.m_Site + DWS_SERVICE;
					objDWS.Credentials = this.m_UserCredential;

					if (fldCompleteName.Length == 0)	// No folder part, so no folder to create
						return true;

					// Each pass peels one folder off the front of fldCompleteName and creates it
					// under the folders already made. subFldName collects the path, such as "/A"
					// and then "/A/B".
					do
					{
						// i is reset to 0, so the search starts at index 1 and a delimiter at
						// index 0 is not seen.
						i = 0;
						int iA = fldCompleteName.IndexOf("\\", i + 1); // Check for "\" delimiter
						int iB = fldCompleteName.IndexOf("/", i + 1);// Check for "/" delimiter

						if (iB > -1 || iA > -1)	// List name contains delimiter(s). Then extract folder from list name
						{
							i = Math.Min(iB, iA);	// get first delimiter
							if (i == -1)
								i = Math.Max(iB, iA);	// Only one of iA or iB would be -1. Get Only
							strTempFolder = fldCompleteName.Substring(0, i);

							fldCompleteName = fldCompleteName.Substring(i + 1);	// Remove folderName from SubFolder name
						}
						else
						{
							// No Delimiter string. Remainder is a Complete Folder name
							strTempFolder = fldCompleteName;
							fldCompleteName = "";
						}

						// An empty segment, as from "A//B" or a trailing delimiter, stops the loop
						// and leaves the rest of the path uncreated.
						if (strTempFolder.Length == 0)	// If folderName is empty get out
							break;
						// else add folder using the Dws Web service

						if (aWSSObject.wssType == WSSBaseType.DocumentLibrary)	//Use DWS service
						{
							// A reply that is not exactly "<Result/>" and does not start with
							// Error ID 13 counts as a failure. Any other error aborts the walk
							// with false.
							string strResult = objDWS.CreateFolder(newWSSObject.parentFolder + subFldName + "/" + strTempFolder);
							if (strResult.CompareTo(result) != 0 &&
								!strResult.StartsWith(errorIDs))
							{
								return false;
							}
						}
						else if (m_SiteVersion == SPSiteVersion.V3)	//Use Lists Web service
						{
							XmlDocument listItems = new XmlDocument();
							XmlElement elBatch = listItems.CreateElement("Batch");
							// subFldName starts with "/", so Substring(1) drops it to give a path
							// relative to the list, such as "A/B".
							string newFolderPath = subFldName.Length > 0 ? subFldName.Substring(1) + "/" + strTempFolder : strTempFolder;

							elBatch.SetAttribute("OnError", "Continue");
							elBatch.SetAttribute("PreCalc", "TRUE");
							elBatch.SetAttribute("ListVersion", "0");
							elBatch.SetAttribute("ViewName", "");
							// FSObjType 1 makes the new item a folder rather than a list item. The
							// folder path is escaped so a name with '<' or '&' cannot break the
							// batch XML.
							elBatch.InnerXml = "<Method ID=\"1\" Cmd=\"New\"><Field Name=\"ID\">New</Field><Field Name=\"FSObjType\">1</Field><Field Name=\"BaseName\">" + System.Security.SecurityElement.Escape(newFolderPath) + "</Field></Method>";

							XmlNode newlist = m_ListService.UpdateListItems(newWSSObject.parentFolder, elBatch);

							string resOut = newlist.InnerText;
							// Success is the exact code 0x00000000, and a code starting with
							// 0x8107090d also counts as success. Any other code returns false.
							if (resOut.CompareTo(successCode) != 0 && !resOut.StartsWith(folderExistsCode))
							{
								return false;
							}
						}
						else
						{
							// Non-library lists on a V2 site have no folder route here, so any
							// nested path under them fails.
							return false;
						}
						subFldName = subFldName + "/" + strTempFolder;

					} while (fldCompleteName.Length > 0);
				}
				else
					return false;
			}
			return true;
		}


		/// <summary>
		/// This method splits a List Name and ContentType with the delimiter "#" and
		/// returns the two values in strListNameWithFolder and strContentType
		/// </summary>
		/// <param name="strCompleteListPath"></param>
		/// <param name="strContentType"></param>
		/// <param name="strListNameWithFolder"></param>
		/// <returns></returns>
		public bool ParseListName(string strCompleteListPath, ref string strContentType,
			ref string strListNameWithFolder)
		{
			// The method always returns true, even without a "#". Callers learn of a content type
			// from strContentType, which keeps its incoming value when there is no delimiter.
			bool hasContentType = true;

			// Only the first "#" splits the name. For "Tasks#Item#X", the list is "Tasks" and the
			// content type is "Item#X".
			int i = strCompleteListPath.IndexOf(this.LIST_CONTENT_TYPE_DELIMITER); // Check for "#" delimiter

			if (i != -1)
			{
				strContentType = strCompleteListPath.Substring(i + 1);
				strListNameWithFolder = strCompleteListPath.Substring(0, i);
			}
			else
			{
				strListNameWithFolder = strCompleteListPath;
			}

			return hasContentType;
		}


		/// <summary>
		/// Create a new list in SharePoint.
		/// </summary>
		/// <param name="listName"></param>
		/// <param name="xmlNewFields"></param>
		/// <param name="listType"></param>
		/// <returns></returns>
		public IEnumerator CreateList(string listName, string xmlNewFields, string listType)
		{
			XmlNode ndResults = null;
			String listOrgName = listName;

			short retVal = 0;

			// If the name maps to an existing list, with or without new folders, it is opened
			// rather than created, and xmlNewFields is ignored.
			if (this.ProcessForFolders(ref listName))	// Create a sub folder using DWS
				return this.SetWSSObject(listName);		// CreateList within a Folder should not
														// invoke the Listservice.AddList
			listOrgName = listName;	// without its content type

			int templateType = 100;	// By default Template Type is Base List
			// Any listType other than the three names shown creates a custom list with template
			// 100.
			switch (listType)
			{
				case "Custom List":
					break;
				case "Discussion Board":
					templateType = 108;
					break;
				case "Document Library":
					templateType = 101;
					break;
				default:
					templateType = 100;
					break;
			}

			// Create Basic List
			try
			{
				if (m_SiteVersion == SPSiteVersion.V3)
				{
					int i = 0;
					int iA = listName.IndexOf("\\"); // Check for "\" delimiter
					int iB = listName.IndexOf("/");// Check for "/" delimiter

					if (iB > -1 || iA > -1)	// List name contains delimiter(s) - Folder needs to be created
					{
						i = Math.Min(iB, iA);	// get first delimiter
						if (i == -1)
							i = Math.Max(iB, iA);	// Only one of iA or iB would be -1. Get Only
						// Only the part before the first delimiter becomes the new list.
						// ProcessForFolders then builds the folder path inside it after the
						// collection is refreshed.
						listOrgName = listName.Substring(0, i);	// return Actual Name of the format "Server/X..
					}

					ndResults = this.m_ListService.AddList(listOrgName, listOrgName, templateType);
					retVal = this.BuildWSSObjectCollection();
					this.ProcessForFolders(ref listName);

					if (xmlNewFields.Length == 0)
						return this.SetWSSObject(listName);
				}
				else
				{
					ndResults = this.m_ListService.AddList(listName, listName, templateType);
					retVal = this.BuildWSSObjectCollection();

					if (xmlNewFields.Length == 0)
						return this.SetWSSObject(listName);
				}
			}
			catch (System.Web.Services.Protocols.SoapException ex)
			{
				this.SetErrorMessage("Error Message: " + ex.Message); // error message
				Console.WriteLine(this.m_ErrorMessage); // write out
				return null;
			}

			catch (Exception e)
			{
				this.SetErrorMessage("Error Message: " + e.Message); // error message
				Console.WriteLine(this.m_ErrorMessage); // write out
				return null;
			}

			// A failed refresh of the collection stops here, before the field update runs on a
			// list the collection may not know.
			if (retVal != 0)
				return null;

			// after got a list, start to update it's definition
			try
			{
				this.m_CurrentListID = this.GetWSSObjectGUID(listName);

				// UpdateList is given the version returned by AddList. On the folder path (V3 with
				// a delimiter), listName holds the full path, so the GUID lookup uses the entry
				// that ProcessForFolders added.
				XmlNode attr = ndResults.Attributes["Version"];

				XmlDocument xmlDoc = new XmlDocument();
				XmlNode xmlNodeMetaData = xmlDoc.CreateNode(XmlNodeType.Element, "List", "");
				XmlNode xmlNodeNewFields = xmlDoc.CreateNode(XmlNodeType.Element, "Fields", "");

				XmlAttribute xmlAttTitle = (XmlAttribute)xmlDoc.CreateNode(XmlNodeType.Attribute, "Title", "");
				XmlAttribute xmlAttDesc = (XmlAttribute)xmlDoc.CreateNode(XmlNodeType.Attribute, "Description", "");
				XmlAttribute xmlAttShowAttachments = (XmlAttribute)xmlDoc.CreateNode(XmlNodeType.Attribute, "Attachment", "");
				XmlAttribute xmlAttOrdered = (XmlAttribute)xmlDoc.CreateNode(XmlNodeType.Attribute, "Ordered", "");

				// Modify Custom List
				xmlAttTitle.Value = listOrgName;
				xmlAttDesc.Value = listOrgName;
				xmlAttShowAttachments.Value = "TRUE";
				xmlAttOrdered.Value = "TRUE";

				xmlNodeMetaData.Attributes.Append(xmlAttTitle);
				xmlNodeMetaData.Attributes.Append(xmlAttDesc);
				xmlNodeMetaData.Attributes.Append(xmlAttShowAttachments);
				xmlNodeMetaData.Attributes.Append(xmlAttOrdered);

				xmlNodeNewFields.InnerXml = xmlNewFields;

				// Only the new-fields node is sent; the update and delete field arguments are null.
				this.m_ListService.UpdateList(m_CurrentListID, xmlNodeMetaData, xmlNodeNewFields, null, null, attr.Value);

			}
			catch (System.Web.Services.Protocols.SoapException ex)
			{
				// If the field update fails, the newly added list is deleted and its entry
				// removed, so a half-defined list is not left behind. DeleteList runs inside the
				// catch, so an error there is not caught.
				this.m_ListService.DeleteList(this.m_CurrentListID);
				this.m_WSSObjects.RemoveObj(listName);

				this.SetErrorMessage("Error Message: " + ex.Message
					+ "\nDetail: " + ex.Detail.InnerText); // error message
				Console.WriteLine(this.m_ErrorMessage); // write out

				return null;
			}

			catch (Exception e)
			{
				this.m_ListService.DeleteList(this.m_CurrentListID);
				this.m_WSSObjects.RemoveObj(listName);

				this.SetErrorMessage("Error Message: " + e.Message); // error message
				Console.WriteLine(this.m_ErrorMessage); // write out

				return null;
			}

			return this.SetWSSObject(listName);
		}


		/// <summary>
		/// Alter an existing list in SharePoint.
		/// </summary>
		/// <param name="listName"></param>
		/// <param name="xmlNewFields"></param>
		/// <returns></returns>
		public IEnumerator AlterList(string listName, string xmlNewFields)
		{
			XmlNode ndResults = null;

			try
			{
				// An unknown name gives a null GUID, and GetList then fails and is reported
				// through the catch below.
				this.m_CurrentListID = GetWSSObjectGUID(listName);
				ndResults = this.m_ListService.GetList(this.m_CurrentListID);

				XmlNode attr = ndResults.Attributes["Version"];

				XmlDocument xmlDoc = new XmlDocument();
				XmlNode xmlNodeMetaData = xmlDoc.CreateNode(XmlNodeType.Element, "List", "");
				XmlNode xmlNodeNewFields = xmlDoc.CreateNode(XmlNodeType.Element, "Fields", "");

				XmlAttribute xmlAttTitle = (XmlAttribute)xmlDoc.CreateNode(XmlNodeType.Attribute, "Title", "");
				XmlAttribute xmlAttDesc = (XmlAttribute)xmlDoc.CreateNode(XmlNodeType.Attribute, "Description", "");
				XmlAttribute xmlAttShowAttachments = (XmlAttribute)xmlDoc.CreateNode(XmlNodeType.Attribute, "Attachment", "");
				XmlAttribute xmlAttOrdered = (XmlAttribute)xmlDoc.CreateNode(XmlNodeType.Attribute, "Ordered", "");

				xmlAttTitle.Value = GetWSSObject(listName).listName;	// the list's own title, not a content type or folder entry
				xmlAttDesc.Value = xmlAttTitle.Value;
				xmlAttShowAttachments.Value = "TRUE";
				xmlAttOrdered.Value = "TRUE";

				xmlNodeMetaData.Attributes.Append(xmlAttTitle);
				xmlNodeMetaData.Attributes.Append(xmlAttDesc);
				xmlNodeMetaData.Attributes.Append(xmlAttShowAttachments);
				xmlNodeMetaData.Attributes.Append(xmlAttOrdered);

				xmlNodeNewFields.InnerXml = xmlNewFields;

				this.m_ListService.UpdateList(m_CurrentListID, xmlNodeMetaData, xmlNodeNewFields, null, null, attr.Value);
			}
			catch (System.Web.Services.Protocols.SoapException ex)
			{
				this.SetErrorMessage("Error Message: " + ex.Message
					+ "\nDetail: " + ex.Detail.InnerText); // error message
				Console.WriteLine(this.m_ErrorMessage); // write out
				return null;
			}
			catch (Exception e)
			{
				this.SetErrorMessage("Error Message: " + e.Message); // error message
				Console.WriteLine(this.m_ErrorMessage); // write out
				return null;
			}

			return this.SetWSSObject(listName);
		}

		/// <summary>
		/// Get error message.
		/// </summary>
		/// <returns></returns>
		public string GetErrorMessage()
		{
			return this.m_ErrorMessage;
		}
		/// <summary>
		/// Ping a site to see if remote server is within accessible range.
		/// </summary>
		/// <param name="webURL"></param>
		/// <returns></returns>
		public short Ping(string webURL)
		{
			short retVal = 0;
			try
			{
				V3Webs.Webs webs = new V3Webs.Webs();
				webs.Credentials = this.m_UserCredential;
				webs.Url = webURL + "/_vti_bin/Webs.asmx";

				// Any SOAP or transport failure from Discover sets the error message and returns
				// -1; success returns 0.
				webs.Discover();
			}
			catch (System.Web.Services.Protocols.SoapException ex)
			{
				this.SetErrorMessage("Error Message: " + ex.Message
					+ "\nDetail: " + ex.Detail.InnerText);// error message
				Console.WriteLine(this.m_ErrorMessage);// write out
				retVal = -1;
			}
			catch (Exception e)
			{
				this.SetErrorMessage("Error Message: " + e.Message);// error message
				Console.WriteLine(this.m_ErrorMessage);// write out
				retVal = -1;
			}

			return retVal;
		}


		/// <summary>
		/// Return the Type of List
		/// </summary>
		/// <param name="listName"></param>
		/// <returns></returns>
		public int GetListType(string listName)
		{
			int listType = 0;

			string strContentTypeName = "";
			string strListNameWithFolder = "";
			this.ParseListName(listName, ref strContentTypeName, ref strListNameWithFolder);
			// Types are matched on listName, so a folder path or a "List#ContentType" name
			// resolves to its base list. The result is 0 when nothing matches.
			listName = ExtractListName(strListNameWithFolder);

			WSSObject wssObject = null;
			for (int j = 0; j < this.m_WSSObjects.Count; j++)
			{
				wssObject = (WSSObject)m_WSSObjects[j];
				if (wssObject != null && wssObject.listName == listName)
				{
					listType = (int)wssObject.wssType;
					break;
				}
			}

			return listType;
		}

		private string ExtractListName(string strListNameWithFolder)
		{
			string strListName = strListNameWithFolder;
			int i = 0;
			int iA = strListName.IndexOf("\\", 0); // Check for "\" delimiter
			int iB = strListName.IndexOf("/", 0);// Check for "/" delimiter
			if (iB > -1 || iA > -1)	// Folder names will contain delimiter(s)
			{
				i = Math.Min(iB, iA);	// get first delimiter
				if (i == -1)
					i = Math.Max(iB, iA);	// Only one of iA or iB would be -1. Get Only

				// Only the text before the first delimiter is kept. For "Docs/A/B" this gives
				// "Docs", and a name without a delimiter is returned unchanged.
				strListName = strListNameWithFolder.Substring(0, i);	// return ListName
			}
			return strListName;
		}

		#endregion

	}
}
