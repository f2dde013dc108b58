using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace WSSConnector.kauaiDws {

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [WebServiceBinding(Name = "DwsSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/dws/")]
    public partial class Dws : SoapHttpClientProtocol {
        public Dws() {
        }

        [SOAPExt(Name = "CreateFolder", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/dws/CreateFolder", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/dws/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/dws/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string CreateFolder(string url) {
            object[] results = this.Invoke("CreateFolder", new object[] { url });
            return ((string)(results[0]));
        }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void CanCreateDwsUrlCompletedEventHandler(object sender, CanCreateDwsUrlCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void CreateDwsCompletedEventHandler(object sender, CreateDwsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void CreateFolderCompletedEventHandler(object sender, CreateFolderCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void DeleteDwsCompletedEventHandler(object sender, DeleteDwsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void DeleteFolderCompletedEventHandler(object sender, DeleteFolderCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void FindDwsDocCompletedEventHandler(object sender, FindDwsDocCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void GetDwsDataCompletedEventHandler(object sender, GetDwsDataCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class CanCreateDwsUrlCompletedEventArgs : AsyncCompletedEventArgs {
        internal CanCreateDwsUrlCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class CreateDwsCompletedEventArgs : AsyncCompletedEventArgs {
        internal CreateDwsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class CreateFolderCompletedEventArgs : AsyncCompletedEventArgs {
        internal CreateFolderCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class DeleteDwsCompletedEventArgs : AsyncCompletedEventArgs {
        internal DeleteDwsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class DeleteFolderCompletedEventArgs : AsyncCompletedEventArgs {
        internal DeleteFolderCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class FindDwsDocCompletedEventArgs : AsyncCompletedEventArgs {
        internal FindDwsDocCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public partial class GetDwsDataCompletedEventArgs : AsyncCompletedEventArgs {
        internal GetDwsDataCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
    }
}
