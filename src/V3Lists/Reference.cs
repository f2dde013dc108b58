using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace WSSConnector.V3Lists {

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [WebServiceBinding(Name = "ListsSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public partial class Lists : SoapHttpClientProtocol {
        public Lists() {
            this.Url = global::WSSConnector.Properties.Settings.Default.WSSConnector_V3Lists_Lists;
        }

        [SOAPExt(Name = "GetListCollection", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetListCollection", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetListCollection() {
            object[] results = this.Invoke("GetListCollection", new object[0]);
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "GetListContentTypes", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetListContentTypes", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetListContentTypes(string listName, string contentTypeId) {
            object[] results = this.Invoke("GetListContentTypes", new object[] { listName, contentTypeId });
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "GetList", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetList", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetList(string listName) {
            object[] results = this.Invoke("GetList", new object[] { listName });
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "GetListContentType", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetListContentType", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetListContentType(string listName, string contentTypeId) {
            object[] results = this.Invoke("GetListContentType", new object[] { listName, contentTypeId });
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "GetListItems", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetListItems", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetListItems(string listName, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions, string webID) {
            object[] results = this.Invoke("GetListItems", new object[] { listName, viewName, query, viewFields, rowLimit, queryOptions, webID });
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "UpdateListItems", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/UpdateListItems", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode UpdateListItems(string listName, XmlNode updates) {
            object[] results = this.Invoke("UpdateListItems", new object[] { listName, updates });
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "GetAttachmentCollection", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetAttachmentCollection", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetAttachmentCollection(string listName, string listItemID) {
            object[] results = this.Invoke("GetAttachmentCollection", new object[] { listName, listItemID });
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "DeleteAttachment", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/DeleteAttachment", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteAttachment(string listName, string listItemID, string url) {
            this.Invoke("DeleteAttachment", new object[] { listName, listItemID, url });
        }

        [SOAPExt(Name = "AddAttachment", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/AddAttachment", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string AddAttachment(string listName, string listItemID, string fileName, byte[] attachment) {
            object[] results = this.Invoke("AddAttachment", new object[] { listName, listItemID, fileName, attachment });
            return ((string)(results[0]));
        }

        [SOAPExt(Name = "AddList", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/AddList", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode AddList(string listName, string description, int templateID) {
            object[] results = this.Invoke("AddList", new object[] { listName, description, templateID });
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "UpdateList", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/UpdateList", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode UpdateList(string listName, XmlNode listProperties, XmlNode newFields, XmlNode updateFields, XmlNode deleteFields, string listVersion) {
            object[] results = this.Invoke("UpdateList", new object[] { listName, listProperties, newFields, updateFields, deleteFields, listVersion });
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "DeleteList", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/DeleteList", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteList(string listName) {
            this.Invoke("DeleteList", new object[] { listName });
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void AddAttachmentCompletedEventHandler(object sender, AddAttachmentCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void AddDiscussionBoardItemCompletedEventHandler(object sender, AddDiscussionBoardItemCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void AddListCompletedEventHandler(object sender, AddListCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void AddListFromFeatureCompletedEventHandler(object sender, AddListFromFeatureCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void ApplyContentTypeToListCompletedEventHandler(object sender, ApplyContentTypeToListCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void CheckInFileCompletedEventHandler(object sender, CheckInFileCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void CheckOutFileCompletedEventHandler(object sender, CheckOutFileCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void CreateContentTypeCompletedEventHandler(object sender, CreateContentTypeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void DeleteAttachmentCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void DeleteContentTypeCompletedEventHandler(object sender, DeleteContentTypeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void DeleteContentTypeXmlDocumentCompletedEventHandler(object sender, DeleteContentTypeXmlDocumentCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void DeleteListCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetAttachmentCollectionCompletedEventHandler(object sender, GetAttachmentCollectionCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetListAndViewCompletedEventHandler(object sender, GetListAndViewCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetListCollectionCompletedEventHandler(object sender, GetListCollectionCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetListCompletedEventHandler(object sender, GetListCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetListContentTypeCompletedEventHandler(object sender, GetListContentTypeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetListContentTypesCompletedEventHandler(object sender, GetListContentTypesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetListItemChangesCompletedEventHandler(object sender, GetListItemChangesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetListItemChangesSinceTokenCompletedEventHandler(object sender, GetListItemChangesSinceTokenCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetListItemsCompletedEventHandler(object sender, GetListItemsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetVersionCollectionCompletedEventHandler(object sender, GetVersionCollectionCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UndoCheckOutCompletedEventHandler(object sender, UndoCheckOutCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateContentTypeCompletedEventHandler(object sender, UpdateContentTypeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateContentTypeXmlDocumentCompletedEventHandler(object sender, UpdateContentTypeXmlDocumentCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateContentTypesXmlDocumentCompletedEventHandler(object sender, UpdateContentTypesXmlDocumentCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateListCompletedEventHandler(object sender, UpdateListCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateListItemsCompletedEventHandler(object sender, UpdateListItemsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class AddAttachmentCompletedEventArgs : AsyncCompletedEventArgs {
        internal AddAttachmentCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class AddDiscussionBoardItemCompletedEventArgs : AsyncCompletedEventArgs {
        internal AddDiscussionBoardItemCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class AddListCompletedEventArgs : AsyncCompletedEventArgs {
        internal AddListCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class AddListFromFeatureCompletedEventArgs : AsyncCompletedEventArgs {
        internal AddListFromFeatureCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class ApplyContentTypeToListCompletedEventArgs : AsyncCompletedEventArgs {
        internal ApplyContentTypeToListCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class CheckInFileCompletedEventArgs : AsyncCompletedEventArgs {
        internal CheckInFileCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class CheckOutFileCompletedEventArgs : AsyncCompletedEventArgs {
        internal CheckOutFileCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class CreateContentTypeCompletedEventArgs : AsyncCompletedEventArgs {
        internal CreateContentTypeCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class DeleteContentTypeCompletedEventArgs : AsyncCompletedEventArgs {
        internal DeleteContentTypeCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class DeleteContentTypeXmlDocumentCompletedEventArgs : AsyncCompletedEventArgs {
        internal DeleteContentTypeXmlDocumentCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetAttachmentCollectionCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetAttachmentCollectionCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetListAndViewCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetListAndViewCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetListCollectionCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetListCollectionCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetListCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetListCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetListContentTypeCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetListContentTypeCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetListContentTypesCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetListContentTypesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetListItemChangesCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetListItemChangesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetListItemChangesSinceTokenCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetListItemChangesSinceTokenCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetListItemsCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetListItemsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetVersionCollectionCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetVersionCollectionCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UndoCheckOutCompletedEventArgs : AsyncCompletedEventArgs {
        internal UndoCheckOutCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpdateContentTypeCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpdateContentTypeCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpdateContentTypeXmlDocumentCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpdateContentTypeXmlDocumentCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpdateContentTypesXmlDocumentCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpdateContentTypesXmlDocumentCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpdateListCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpdateListCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpdateListItemsCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpdateListItemsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
}
