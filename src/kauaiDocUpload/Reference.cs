using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace WSSConnector.kauaiDocUpload {

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [WebServiceBinding(Name = "WSSDocServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class WSSDocService : SoapHttpClientProtocol {
        public WSSDocService() {
        }

        [SOAPExt(Name = "ListItemInsert", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/ListItemInsert", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string ListItemInsert(string siteUrl, string listName, string fieldsXml) {
            object[] results = this.Invoke("ListItemInsert", new object[] { siteUrl, listName, fieldsXml });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "UpdateSystemAttributes", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/UpdateSystemAttributes", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string UpdateSystemAttributes(string siteUrl, string listId, string itemId, DateTime modified, string editorName) {
            object[] results = this.Invoke("UpdateSystemAttributes", new object[] { siteUrl, listId, itemId, modified, editorName });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "WSSUpload", Priority = 1)]
        [SoapDocumentMethod("http://tempuri.org/WSSUpload", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string WSSUpload(string sourceFileName, string sourceString, string destSiteName, string destFolderName, string destFileName, string authorName, string editorName, DateTime dtCreated, DateTime dtModified, string xmlParameter) {
            object[] results = this.Invoke("WSSUpload", new object[] { sourceFileName, sourceString, destSiteName, destFolderName, destFileName, authorName, editorName, dtCreated, dtModified, xmlParameter });
            return ((string)(results[0]));
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void ListItemInsertCompletedEventHandler(object sender, ListItemInsertCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateSystemAttributesCompletedEventHandler(object sender, UpdateSystemAttributesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void WSSUploadCompletedEventHandler(object sender, WSSUploadCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class ListItemInsertCompletedEventArgs : AsyncCompletedEventArgs {
        internal ListItemInsertCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpdateSystemAttributesCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpdateSystemAttributesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class WSSUploadCompletedEventArgs : AsyncCompletedEventArgs {
        internal WSSUploadCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
}
