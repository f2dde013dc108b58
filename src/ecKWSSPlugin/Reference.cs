using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Data;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WSSConnector.ecKWSSPlugin {

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [WebServiceBinding(Name = "eckWSSPluginSoap", Namespace = "http://tempuri.org/")]
    public partial class eckWSSPlugin : SoapHttpClientProtocol {
        public eckWSSPlugin() {
            this.Url = global::WSSConnector.Properties.Settings.Default.WSSConnector_ecKWSSPlugin_eckWSSPlugin;
        }

        [SOAPExt(Name = "GetRoleDefinitions", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/GetRoleDefinitions", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetRoleDefinitions(string webUrl) {
            object[] results = this.Invoke("GetRoleDefinitions", new object[] { webUrl });
            return ((string[])(results[0]));
        }

        [SOAPExt(Name = "GetSiteAndListNames", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/GetSiteAndListNames", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void GetSiteAndListNames(string siteUrl, string listName) {
            this.Invoke("GetSiteAndListNames", new object[] { siteUrl, listName });
        }

        [SOAPExt(Name = "GetRoleDefinitionUsers", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/GetRoleDefinitionUsers", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetRoleDefinitionUsers(string webUrl, string listName, int itemId, string roleDefName) {
            object[] results = this.Invoke("GetRoleDefinitionUsers", new object[] { webUrl, listName, itemId, roleDefName });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "SetListItemPermissions", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/SetListItemPermissions", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string SetListItemPermissions(string webUrl, string listName, int itemId, string[] roleDefs, string[] userLists, int securityMethod) {
            object[] results = this.Invoke("SetListItemPermissions", new object[] { webUrl, listName, itemId, roleDefs, userLists, securityMethod });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "UpdateFolderListItems", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/UpdateFolderListItems", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string UpdateFolderListItems(string webUrl, string subFolder, eckFieldsInfo[] fields, string opCode) {
            object[] results = this.Invoke("UpdateFolderListItems", new object[] { webUrl, subFolder, fields, opCode });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "InsertMainTopic", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/InsertMainTopic", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string InsertMainTopic(eckFieldsInfo[] fields) {
            object[] results = this.Invoke("InsertMainTopic", new object[] { fields });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "InsertResponse", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/InsertResponse", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string InsertResponse(eckFieldsInfo[] fields) {
            object[] results = this.Invoke("InsertResponse", new object[] { fields });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "InsertResponseToResponse", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/InsertResponseToResponse", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string InsertResponseToResponse(eckFieldsInfo[] fields) {
            object[] results = this.Invoke("InsertResponseToResponse", new object[] { fields });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "UpDateMainTopic", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/UpDateMainTopic", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string UpDateMainTopic(eckFieldsInfo[] fields) {
            object[] results = this.Invoke("UpDateMainTopic", new object[] { fields });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "UpDateResponse", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/UpDateResponse", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string UpDateResponse(eckFieldsInfo[] fields) {
            object[] results = this.Invoke("UpDateResponse", new object[] { fields });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "UpDateResponseToResponse", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/UpDateResponseToResponse", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string UpDateResponseToResponse(eckFieldsInfo[] fields) {
            object[] results = this.Invoke("UpDateResponseToResponse", new object[] { fields });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "DeleteMainTopic", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/DeleteMainTopic", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string DeleteMainTopic(string id) {
            object[] results = this.Invoke("DeleteMainTopic", new object[] { id });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "DeleteResponse", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/DeleteResponse", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string DeleteResponse(string id) {
            object[] results = this.Invoke("DeleteResponse", new object[] { id });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "DeleteResponseToResponse", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/DeleteResponseToResponse", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string DeleteResponseToResponse(string id) {
            object[] results = this.Invoke("DeleteResponseToResponse", new object[] { id });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "QueryMainTopic", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/QueryMainTopic", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet QueryMainTopic(string whereClause) {
            object[] results = this.Invoke("QueryMainTopic", new object[] { whereClause });
            return ((DataSet)(results[0]));
        }

        [SOAPExt(Name = "QueryResponse", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/QueryResponse", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet QueryResponse(string whereClause) {
            object[] results = this.Invoke("QueryResponse", new object[] { whereClause });
            return ((DataSet)(results[0]));
        }

        [SOAPExt(Name = "QueryResponseByOption", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/QueryResponseByOption", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet QueryResponseByOption(string whereClause, int option) {
            object[] results = this.Invoke("QueryResponseByOption", new object[] { whereClause, option });
            return ((DataSet)(results[0]));
        }

        [SOAPExt(Name = "QueryResponseToResponse", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/QueryResponseToResponse", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DataSet QueryResponseToResponse(string whereClause) {
            object[] results = this.Invoke("QueryResponseToResponse", new object[] { whereClause });
            return ((DataSet)(results[0]));
        }

        [SOAPExt(Name = "InsertWikiPage", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/InsertWikiPage", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string InsertWikiPage(string pageName) {
            object[] results = this.Invoke("InsertWikiPage", new object[] { pageName });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "GetVersions", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/GetVersions", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetVersions(string siteUrl, string listName, int itemId, string columnName) {
            object[] results = this.Invoke("GetVersions", new object[] { siteUrl, listName, itemId, columnName });
            return ((string[])(results[0]));
        }

        [SOAPExt(Name = "UpdateSystemAttributes", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/UpdateSystemAttributes", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string UpdateSystemAttributes(string siteUrl, string listId, string itemId, DateTime modified, string editorName) {
            object[] results = this.Invoke("UpdateSystemAttributes", new object[] { siteUrl, listId, itemId, modified, editorName });
            return ((string)(results[0]));
        }
    }

    [GeneratedCode("System.Xml", "2.0.50727.42")]
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class eckFieldsInfo {
        public string FieldName;
        public string FieldValue;
        public string FieldType;
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void CreateSiteCollectionCompletedEventHandler(object sender, CreateSiteCollectionCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void CreateSiteCompletedEventHandler(object sender, CreateSiteCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void DeleteMainTopicCompletedEventHandler(object sender, DeleteMainTopicCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void DeleteResponseCompletedEventHandler(object sender, DeleteResponseCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void DeleteResponseToResponseCompletedEventHandler(object sender, DeleteResponseToResponseCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void DeleteWikiPageCompletedEventHandler(object sender, DeleteWikiPageCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetAllSiteCollectionsCompletedEventHandler(object sender, GetAllSiteCollectionsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetMainTopicsCompletedEventHandler(object sender, GetMainTopicsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetResponsesCompletedEventHandler(object sender, GetResponsesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetRoleDefinitionUsersCompletedEventHandler(object sender, GetRoleDefinitionUsersCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetRoleDefinitionsCompletedEventHandler(object sender, GetRoleDefinitionsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetSiteAndListNamesCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetVersionsCompletedEventHandler(object sender, GetVersionsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void InsertMainTopicCompletedEventHandler(object sender, InsertMainTopicCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void InsertResponseCompletedEventHandler(object sender, InsertResponseCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void InsertResponseToResponseCompletedEventHandler(object sender, InsertResponseToResponseCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void InsertWikiPageCompletedEventHandler(object sender, InsertWikiPageCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void ListItemInsertCompletedEventHandler(object sender, ListItemInsertCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void PingWSSPluginCompletedEventHandler(object sender, PingWSSPluginCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void QueryMainTopicCompletedEventHandler(object sender, QueryMainTopicCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void QueryMainTopicResponsesCompletedEventHandler(object sender, QueryMainTopicResponsesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void QueryNextLevelResponsesCompletedEventHandler(object sender, QueryNextLevelResponsesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void QueryResponseByOptionCompletedEventHandler(object sender, QueryResponseByOptionCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void QueryResponseCompletedEventHandler(object sender, QueryResponseCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void QueryResponseToResponseCompletedEventHandler(object sender, QueryResponseToResponseCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void QueryWikiPageCompletedEventHandler(object sender, QueryWikiPageCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void SetListItemPermissionsCompletedEventHandler(object sender, SetListItemPermissionsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpDateMainTopicCompletedEventHandler(object sender, UpDateMainTopicCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpDateResponseCompletedEventHandler(object sender, UpDateResponseCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpDateResponseToResponseCompletedEventHandler(object sender, UpDateResponseToResponseCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateFolderListItemsCompletedEventHandler(object sender, UpdateFolderListItemsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateSystemAttributesCompletedEventHandler(object sender, UpdateSystemAttributesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateWikiPageCompletedEventHandler(object sender, UpdateWikiPageCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void WSSUploadCompletedEventHandler(object sender, WSSUploadCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class CreateSiteCollectionCompletedEventArgs : AsyncCompletedEventArgs {
        internal CreateSiteCollectionCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class CreateSiteCompletedEventArgs : AsyncCompletedEventArgs {
        internal CreateSiteCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class DeleteMainTopicCompletedEventArgs : AsyncCompletedEventArgs {
        internal DeleteMainTopicCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class DeleteResponseCompletedEventArgs : AsyncCompletedEventArgs {
        internal DeleteResponseCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class DeleteResponseToResponseCompletedEventArgs : AsyncCompletedEventArgs {
        internal DeleteResponseToResponseCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class DeleteWikiPageCompletedEventArgs : AsyncCompletedEventArgs {
        internal DeleteWikiPageCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetAllSiteCollectionsCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetAllSiteCollectionsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetMainTopicsCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetMainTopicsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetResponsesCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetResponsesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetRoleDefinitionUsersCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetRoleDefinitionUsersCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetRoleDefinitionsCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetRoleDefinitionsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetVersionsCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetVersionsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class InsertMainTopicCompletedEventArgs : AsyncCompletedEventArgs {
        internal InsertMainTopicCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class InsertResponseCompletedEventArgs : AsyncCompletedEventArgs {
        internal InsertResponseCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class InsertResponseToResponseCompletedEventArgs : AsyncCompletedEventArgs {
        internal InsertResponseToResponseCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class InsertWikiPageCompletedEventArgs : AsyncCompletedEventArgs {
        internal InsertWikiPageCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class ListItemInsertCompletedEventArgs : AsyncCompletedEventArgs {
        internal ListItemInsertCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class PingWSSPluginCompletedEventArgs : AsyncCompletedEventArgs {
        internal PingWSSPluginCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class QueryMainTopicCompletedEventArgs : AsyncCompletedEventArgs {
        internal QueryMainTopicCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class QueryMainTopicResponsesCompletedEventArgs : AsyncCompletedEventArgs {
        internal QueryMainTopicResponsesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class QueryNextLevelResponsesCompletedEventArgs : AsyncCompletedEventArgs {
        internal QueryNextLevelResponsesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class QueryResponseByOptionCompletedEventArgs : AsyncCompletedEventArgs {
        internal QueryResponseByOptionCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class QueryResponseCompletedEventArgs : AsyncCompletedEventArgs {
        internal QueryResponseCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class QueryResponseToResponseCompletedEventArgs : AsyncCompletedEventArgs {
        internal QueryResponseToResponseCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class QueryWikiPageCompletedEventArgs : AsyncCompletedEventArgs {
        internal QueryWikiPageCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class SetListItemPermissionsCompletedEventArgs : AsyncCompletedEventArgs {
        internal SetListItemPermissionsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpDateMainTopicCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpDateMainTopicCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpDateResponseCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpDateResponseCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpDateResponseToResponseCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpDateResponseToResponseCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpdateFolderListItemsCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpdateFolderListItemsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpdateSystemAttributesCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpdateSystemAttributesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpdateWikiPageCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpdateWikiPageCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class WSSUploadCompletedEventArgs : AsyncCompletedEventArgs {
        internal WSSUploadCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
}
