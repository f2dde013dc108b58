using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WSSConnector.V3Webs {

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [WebServiceBinding(Name = "WebsSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public partial class Webs : SoapHttpClientProtocol {
        public Webs() {
            this.Url = global::WSSConnector.Properties.Settings.Default.WSSConnector_V3Webs_Webs;
        }

        [SOAPExt(Name = "GetContentTypes", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetContentTypes", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetContentTypes() {
            object[] results = this.Invoke("GetContentTypes", new object[0]);
            return ((XmlNode)(results[0]));
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void CreateContentTypeCompletedEventHandler(object sender, CreateContentTypeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void CustomizeCssCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Xml", "2.0.50727.42")]
    [Serializable]
    [XmlType(Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public enum CustomizedPageStatus {
        None,
        Uncustomized,
        Customized
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void DeleteContentTypeCompletedEventHandler(object sender, DeleteContentTypeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetActivatedFeaturesCompletedEventHandler(object sender, GetActivatedFeaturesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetAllSubWebCollectionCompletedEventHandler(object sender, GetAllSubWebCollectionCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetColumnsCompletedEventHandler(object sender, GetColumnsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetContentTypeCompletedEventHandler(object sender, GetContentTypeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetContentTypesCompletedEventHandler(object sender, GetContentTypesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetCustomizedPageStatusCompletedEventHandler(object sender, GetCustomizedPageStatusCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetListTemplatesCompletedEventHandler(object sender, GetListTemplatesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetWebCollectionCompletedEventHandler(object sender, GetWebCollectionCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetWebCompletedEventHandler(object sender, GetWebCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void RemoveContentTypeXmlDocumentCompletedEventHandler(object sender, RemoveContentTypeXmlDocumentCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void RevertAllFileContentStreamsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void RevertCssCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void RevertFileContentStreamCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateColumnsCompletedEventHandler(object sender, UpdateColumnsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateContentTypeCompletedEventHandler(object sender, UpdateContentTypeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateContentTypeXmlDocumentCompletedEventHandler(object sender, UpdateContentTypeXmlDocumentCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void WebUrlFromPageUrlCompletedEventHandler(object sender, WebUrlFromPageUrlCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class CreateContentTypeCompletedEventArgs : AsyncCompletedEventArgs {
        internal CreateContentTypeCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class DeleteContentTypeCompletedEventArgs : AsyncCompletedEventArgs {
        internal DeleteContentTypeCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetActivatedFeaturesCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetActivatedFeaturesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetAllSubWebCollectionCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetAllSubWebCollectionCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetColumnsCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetColumnsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetContentTypeCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetContentTypeCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetContentTypesCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetContentTypesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetCustomizedPageStatusCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetCustomizedPageStatusCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetListTemplatesCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetListTemplatesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetWebCollectionCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetWebCollectionCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetWebCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetWebCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class RemoveContentTypeXmlDocumentCompletedEventArgs : AsyncCompletedEventArgs {
        internal RemoveContentTypeXmlDocumentCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class UpdateColumnsCompletedEventArgs : AsyncCompletedEventArgs {
        internal UpdateColumnsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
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
    public partial class WebUrlFromPageUrlCompletedEventArgs : AsyncCompletedEventArgs {
        internal WebUrlFromPageUrlCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
}
