using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace WSSConnector.kauaiUserGroup {

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [WebServiceBinding(Name = "UserGroupSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/directory/")]
    public partial class UserGroup : SoapHttpClientProtocol {
        public UserGroup() {
        }

        [SOAPExt(Name = "GetAllUserCollectionFromWeb", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/GetAllUserCollectionFromWeb", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetAllUserCollectionFromWeb() {
            object[] results = this.Invoke("GetAllUserCollectionFromWeb", new object[0]);
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "GetRoleCollectionFromWeb", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/GetRoleCollectionFromWeb", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetRoleCollectionFromWeb() {
            object[] results = this.Invoke("GetRoleCollectionFromWeb", new object[0]);
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "GetGroupCollectionFromSite", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/GetGroupCollectionFromSite", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetGroupCollectionFromSite() {
            object[] results = this.Invoke("GetGroupCollectionFromSite", new object[0]);
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "AddRole", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/AddRole", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void AddRole(string roleName, string description, int permissionMask) {
            this.Invoke("AddRole", new object[] { roleName, description, permissionMask });
        }

        [SOAPExt(Name = "AddUserToRole", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/AddUserToRole", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void AddUserToRole(string roleName, string userName, string userLoginName, string userEmail, string userNotes) {
            this.Invoke("AddUserToRole", new object[] { roleName, userName, userLoginName, userEmail, userNotes });
        }

        [SOAPExt(Name = "AddGroup", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/AddGroup", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void AddGroup(string groupName, string ownerIdentifier, string ownerType, string defaultUserLoginName, string description) {
            this.Invoke("AddGroup", new object[] { groupName, ownerIdentifier, ownerType, defaultUserLoginName, description });
        }

        [SOAPExt(Name = "AddGroupToRole", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/AddGroupToRole", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void AddGroupToRole(string roleName, string groupName) {
            this.Invoke("AddGroupToRole", new object[] { roleName, groupName });
        }

        [SOAPExt(Name = "AddUserToGroup", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/AddUserToGroup", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void AddUserToGroup(string groupName, string userName, string userLoginName, string userEmail, string userNotes) {
            this.Invoke("AddUserToGroup", new object[] { groupName, userName, userLoginName, userEmail, userNotes });
        }
    }
}
