using System;
using System.Net;
using System.Xml;
using System.Collections;

namespace WSSConnector
{
	/// <summary>
	/// Summary description for WSSUtilities.
	/// </summary>
	public class WSSUtilities
	{
		/// <summary>
		/// Holds the message from the most recent call; every service method clears it on entry, so
		/// it only ever describes the last call made on this instance.
		/// </summary>
		private string m_ErrorMsg;

		// utility function to set error message
		public void SetErrorMessage(string errorMessage)
		{
			// The prefix is joined with no separator, so the text reads "[Connector,
			// WSSUtilities]Access denied" rather than having a space after the bracket.
			m_ErrorMsg = "[Connector, WSSUtilities]" + errorMessage;
		}

		public WSSUtilities()
		{
			// default constructor
			m_ErrorMsg = "";
		}

		/// <summary>
		/// Returns an empty string after a successful call, otherwise the prefixed message of the
		/// exception that ended it.
		/// </summary>
		public string GetErrorMessage()
		{
			return m_ErrorMsg;
		}

		// creating credential member of web service
		private NetworkCredential GetNetworkCredential(string Login, string Pswd)
		{
			NetworkCredential nwCred = null;
			string domain = "";

			// create credential from login and password if supplied
			if( Login.CompareTo("") == 0 && Pswd.CompareTo("") == 0 )	
			{
				// Both login and password must be empty to use the thread's default identity; a
				// login with an empty password still builds an explicit credential.
				nwCred = (NetworkCredential) CredentialCache.DefaultCredentials;
			}
			else
			{
				int pos = Login.IndexOf("\\");
				if( pos > -1)
				{
					domain = Login.Substring(0, pos);
					Login = Login.Substring(pos + 1);
				}
				nwCred = new NetworkCredential(Login, Pswd, domain); 
			}

			return nwCred;
		}

		// utility: GET GROUP COLLECTION FOR GIVEN SITE
		// USES CURRENT EXECUTING THREAD IDENTITY FOR CREDENTIALS 
		public string[] GetGroupsFromSite(string SiteURL)
		{
			// Empty login and password select the default credentials in GetNetworkCredential.
			return GetGroupsFromSite(SiteURL, "", "");
		}

		// utility: GET GROUP COLLECTION FOR GIVEN SITE
		public string[] GetGroupsFromSite(string SiteURL, string Login, string Pswd)
		{
			string[] groupList = null;
			int i = 0;
		
			try
			{
				m_ErrorMsg = "";
				kauaiUserGroup.UserGroup ug = new kauaiUserGroup.UserGroup();
				ug.Url = SiteURL + "/_vti_bin/usergroup.asmx";
				ug.Credentials = GetNetworkCredential(Login, Pswd);

				// invoke the service
				XmlNode node = ug.GetRoleCollectionFromWeb();

				// collect the results
				// The array holds one entry for each element under each child of the root,
				// which is what the loop below writes.
				groupList = new string[node.SelectNodes("*/*").Count];
				foreach (XmlNode n in node)
				{
                    if (n.NodeType != XmlNodeType.Whitespace)
                    {
                        foreach (XmlNode subNode in n)
                        {
                            // Only element nodes carry an attribute collection; text and
                            // whitespace children return null here and are skipped.
                            if (subNode.Attributes != null)
                            {
                                // An element lacking a "Name" attribute throws here, which the
                                // general catch turns into an error message and a partial or null
                                // result.
                                groupList[i++] = subNode.Attributes["Name"].Value;
                            }
                        }
                    }
				}
			}
			catch(System.Web.Services.Protocols.SoapException soapEx)
			{
				SetErrorMessage( soapEx.Detail.InnerText);	
			}
			catch(Exception ex)
			{
				SetErrorMessage( ex.Message);	
			}

			// On failure this is null if the service call threw, or a partly filled array if
			// parsing threw, so callers must check the error message as well as the result.
			return groupList;
		}

		// utility: GET GROUP COLLECTION FOR GIVEN SITE
		// USES CURRENT EXECUTING THREAD IDENTITY FOR CREDENTIALS 
		public string[] GetCrossSiteGroupsFromSite(string SiteURL)
		{
			return GetCrossSiteGroupsFromSite(SiteURL, "", "");
		}

		// utility: GET GROUP COLLECTION FOR GIVEN SITE
		public string[] GetCrossSiteGroupsFromSite(string SiteURL, string Login, string Pswd)
		{
			string[] groupList = null;
			int i = 0;
		
			try
			{
				m_ErrorMsg = "";
				kauaiUserGroup.UserGroup ug = new kauaiUserGroup.UserGroup();
				ug.Url = SiteURL + "/_vti_bin/usergroup.asmx";
				ug.Credentials = GetNetworkCredential(Login, Pswd);

				// invoke the service
				XmlNode node = ug.GetGroupCollectionFromSite();

				// collect the results
				groupList = new string[node.SelectNodes("*/*").Count];
				foreach (XmlNode n in node)
				{
                    if (n.NodeType != XmlNodeType.Whitespace)
                    {
                        foreach (XmlNode subNode in n)
                        {
                            if (subNode.Attributes != null)
                            {
                                groupList[i++] = subNode.Attributes["Name"].Value;
                            }
                        }
                    }
				}
			}
			catch(System.Web.Services.Protocols.SoapException soapEx)
			{
				SetErrorMessage( soapEx.Detail.InnerText);	
			}
			catch(Exception ex)
			{
				SetErrorMessage( ex.Message);	
			}

			return groupList;
		}

		// utility: GET MASK FOR GIVEN ROLE ON SPECIFIED SITE
		// USES CURRENT EXECUTING THREAD IDENTITY FOR CREDENTIALS 
		public string GetPermissionMask(string SiteURL, string RoleName)
		{
			return GetPermissionMask(SiteURL, RoleName, "", "");
		}

		// utility: GET MASK FOR GIVEN ROLE ON SPECIFIED SITE
		public string GetPermissionMask(string SiteURL, string RoleName, string Login, string Pswd)
		{
			// Stays empty when no entry has a matching role name or the call fails; callers cannot
			// tell these apart without the error message.
			string mask = "";

			try
			{
				m_ErrorMsg = "";
				kauaiPermissions.Permissions perms = new kauaiPermissions.Permissions();
				perms.Url = SiteURL + "/_vti_bin/Permissions.asmx";
				perms.Credentials = GetNetworkCredential(Login, Pswd);

				// invoke the service
				XmlNode node = perms.GetPermissionCollection(SiteURL, "Web");

				// find the mask of the requested role
				foreach (XmlNode n in node)
				{
                    if (n.NodeType != XmlNodeType.Whitespace)
                    {
                        foreach (XmlNode subNode in n)
                        {
                            // The comparison is exact and case-sensitive; if several entries
                            // match, the last one wins.
                            if (subNode.Attributes != null && subNode.Attributes["RoleName"] != null && subNode.Attributes["RoleName"].Value == RoleName)
                            {
                                mask = subNode.Attributes["Mask"].Value;
                            }
                        }
                    }
				}
			}
			catch(System.Web.Services.Protocols.SoapException soapEx)
			{
				SetErrorMessage( soapEx.Detail.InnerText);	
			}
			catch(Exception ex)
			{
				SetErrorMessage( ex.Message);	
			}

			return mask;
		}

		// utility: ADD ROLE TO SHAREPOINT SITE WITH SPECIFIED MASK
		// USES CURRENT EXECUTING THREAD IDENTITY FOR CREDENTIALS 
		public bool AddRole(string SiteURL, string Name, string Description, int Mask)
		{
			return AddRole(SiteURL, Name, Description, Mask, "", "");
		}

		// utility: ADD ROLE TO SHAREPOINT SITE WITH SPECIFIED MASK
		public bool AddRole(string SiteURL, string Name, string Description, int Mask, string Login, string Pswd)
		{
			// Starts true and is cleared only in the catch blocks, so a call that returns without
			// throwing counts as success.
			bool bRC = true;
			try
			{
				m_ErrorMsg = "";
				kauaiUserGroup.UserGroup ug = new kauaiUserGroup.UserGroup();
				ug.Url = SiteURL + "/_vti_bin/usergroup.asmx";
				ug.Credentials = GetNetworkCredential(Login, Pswd);

				// invoke the service
				ug.AddRole(Name, Description, Mask);
			}
			catch(System.Web.Services.Protocols.SoapException soapEx)
			{
				SetErrorMessage( soapEx.Detail.InnerText);	
				bRC = false;
			}
			catch(Exception ex)
			{
				SetErrorMessage( ex.Message);	
				bRC = false;
			}

			return bRC;
		}

		// utility: ADD USER MEMBERSHIP IN SHARE POINT SITE ROLE 
		// USES CURRENT EXECUTING THREAD IDENTITY FOR CREDENTIALS 
		public bool AddUserToRole(string SiteURL, string Role, string UserName, string UserLogin, 
			string UserEmail, string UserNotes)
		{
			return AddUserToRole(SiteURL, Role, UserName, UserLogin, UserEmail, UserNotes, "", "");
		}

		// utility: ADD USER MEMBERSHIP IN SHARE POINT SITE ROLE 
		public bool AddUserToRole(string SiteURL, string Role, string UserName, string UserLogin, 
			string UserEmail, string UserNotes, string Login, string Pswd)
		{
			bool bRC = true;
			try
			{
				m_ErrorMsg = "";
				kauaiUserGroup.UserGroup ug = new kauaiUserGroup.UserGroup();
				ug.Url = SiteURL + "/_vti_bin/usergroup.asmx";
				ug.Credentials = GetNetworkCredential(Login, Pswd);

				// invoke the service
				ug.AddUserToRole(Role, UserName, UserLogin, UserEmail, UserNotes);
			}
			catch(System.Web.Services.Protocols.SoapException soapEx)
			{
				SetErrorMessage( soapEx.Detail.InnerText);	
				bRC = false;
			}
			catch(Exception ex)
			{
				SetErrorMessage( ex.Message);	
				bRC = false;
			}

			return bRC;
		}

		// utility: ADD SHARE POINT GROUP BASED ON ARGUMENTS 
		// USES CURRENT EXECUTING THREAD IDENTITY FOR CREDENTIALS 
		public bool AddGroup(string SiteURL, string GroupName, string OwnerAlias, string OwnerType, 
			string DefaultLogin, string Description)
		{
			return AddGroup(SiteURL, GroupName, OwnerAlias, OwnerType, DefaultLogin, Description, "", "");
		}

		// utility: ADD SHARE POINT GROUP BASED ON ARGUMENTS 
		public bool AddGroup(string SiteURL, string GroupName, string OwnerAlias, string OwnerType, 
			string DefaultLogin, string Description, string Login, string Pswd)
		{
			bool bRC = true;
			try
			{
				m_ErrorMsg = "";
				kauaiUserGroup.UserGroup ug = new kauaiUserGroup.UserGroup();
				ug.Url = SiteURL + "/_vti_bin/usergroup.asmx";
				ug.Credentials = GetNetworkCredential(Login, Pswd);

				ug.AddGroup(GroupName, OwnerAlias, OwnerType, DefaultLogin, Description);
			}
			catch(System.Web.Services.Protocols.SoapException soapEx)
			{
				SetErrorMessage( soapEx.Detail.InnerText);	
				bRC = false;
			}
			catch(Exception ex)
			{
				SetErrorMessage( ex.Message);	
				bRC = false;
			}

			return bRC;
		}
		
		// utility: ADD GROUP TO SITE LEVEL ROLE 
		// USES CURRENT EXECUTING THREAD IDENTITY FOR CREDENTIALS 
		public bool AddGroupToRole(string SiteURL, string RoleName, string GroupName)
		{
			return AddGroupToRole(SiteURL, RoleName, GroupName, "", "");
		}

		// utility: ADD GROUP TO SITE LEVEL ROLE 
		public bool AddGroupToRole(string SiteURL, string RoleName, string GroupName, string Login, string Pswd)
		{
			bool bRC = true;
			try
			{
				m_ErrorMsg = "";
				kauaiUserGroup.UserGroup ug = new kauaiUserGroup.UserGroup();
				ug.Url = SiteURL + "/_vti_bin/usergroup.asmx";
				ug.Credentials = GetNetworkCredential(Login, Pswd);

				ug.AddGroupToRole(RoleName, GroupName);
			}
			catch(System.Web.Services.Protocols.SoapException soapEx)
			{
				SetErrorMessage( soapEx.Detail.InnerText);	
				bRC = false;
			}
			catch(Exception ex)
			{
				SetErrorMessage( ex.Message);	
				bRC = false;
			}

			return bRC;
		}

		// utility: ADD USER TO SPECIFIED GROUP 
		// USES CURRENT EXECUTING THREAD IDENTITY FOR CREDENTIALS 
		public bool AddUserToGroup(string SiteURL, string GroupName, string UserName, string UserLogin, 
									string UserEmail, string UserNotes)
		{
			return AddUserToGroup(SiteURL, GroupName, UserName, UserLogin, UserEmail, UserNotes, "", "");
		}

		// utility: ADD USER TO SPECIFIED GROUP 
		public bool AddUserToGroup(string SiteURL, string GroupName, string UserName, string UserLogin, 
								   string UserEmail, string UserNotes, string Login, string Pswd)
		{
			bool bRC = true;
			try
			{
				m_ErrorMsg = "";
				kauaiUserGroup.UserGroup ug = new kauaiUserGroup.UserGroup();
				ug.Url = SiteURL + "/_vti_bin/usergroup.asmx";
				ug.Credentials = GetNetworkCredential(Login, Pswd);

				ug.AddUserToGroup(GroupName, UserName, UserLogin, UserEmail, UserNotes);
			}
			catch(System.Web.Services.Protocols.SoapException soapEx)
			{
				SetErrorMessage( soapEx.Detail.InnerText);	
				bRC = false;
			}
			catch(Exception ex)
			{
				SetErrorMessage( ex.Message);	
				bRC = false;
			}

			return bRC;
		}

		// utility: GET ARRAY OF LISTS FOR GIVEN SITE
		// USES CURRENT EXECUTING THREAD IDENTITY FOR CREDENTIALS 
		public bool GetListCollection(string SiteURL, ref ArrayList ListCollection)
		{
			return GetListCollection(SiteURL, "", "", ref ListCollection);
		}

		// utility: GET ARRAY OF LISTS FOR GIVEN SITE
		public bool GetListCollection(string SiteURL, string Login, string Pswd, ref ArrayList ListCollection)
		{
			bool bRC = true;
			// The caller's list is replaced only after every entry has been read, so a failure
			// leaves the reference passed in unchanged.
			ArrayList arrList = new ArrayList();

			try
			{
				m_ErrorMsg = "";
				kauai.Lists lc = new kauai.Lists();
				lc.Url = SiteURL + "/_vti_bin/Lists.asmx";
				lc.Credentials = GetNetworkCredential(Login, Pswd);

				// invoke the service
				XmlNode node = lc.GetListCollection();

				foreach (XmlNode n in node)
				{
					// Each element child is expected to carry a "Title" attribute; an element
					// without one throws and ends the whole read.
					if (n.NodeType != XmlNodeType.Whitespace)
						arrList.Add(n.Attributes["Title"].Value);
				}
				ListCollection = arrList;
			}
			catch(System.Web.Services.Protocols.SoapException soapEx)
			{
				// save off error message
				SetErrorMessage( soapEx.Detail.InnerText);	
				bRC = false;
			}
			catch(Exception ex)
			{
				// save off error message
				SetErrorMessage( ex.Message);	
				bRC = false;
			}

			// a true returns means the list collection retrieved 
			return bRC;
		}
		
		// utility: ADD PERMISSION TO SHAREPOINT OBJECT ON GIVEN SITE
		// USES CURRENT EXECUTING THREAD IDENTITY FOR CREDENTIALS 
		public bool AddPermission(string SiteURL, string SPObjName, string SPObjType, string EntryName, 
									string EntryType, int PermMask)
		{
			return AddPermission(SiteURL, SPObjName, SPObjType, EntryName, EntryType, PermMask, "", "");
		}

		// utility: ADD PERMISSION TO SHAREPOINT OBJECT ON GIVEN SITE
		public bool AddPermission(string SiteURL, string SPObjName, string SPObjType, string EntryName, 
									string EntryType, int PermMask, string Login, string Pswd)
		{
			bool bRC = true;

			try
			{
				m_ErrorMsg = "";
				kauaiPermissions.Permissions perms = new kauaiPermissions.Permissions();
				perms.Url = SiteURL + "/_vti_bin/Permissions.asmx";
				perms.Credentials = GetNetworkCredential(Login, Pswd);

				// The mask is passed through unchanged as an integer; its meaning is defined by
				// the service.
				perms.AddPermission(SPObjName, SPObjType, EntryName, EntryType, PermMask);
			}
			catch(System.Web.Services.Protocols.SoapException soapEx)
			{
				// save off error message
				SetErrorMessage( soapEx.Detail.InnerText);	
				bRC = false;
			}
			catch(Exception ex)
			{
				// save off error message
				SetErrorMessage( ex.Message);	
				bRC = false;
			}

			return bRC;
		}
	}
}
