using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace WSSConnector.kauaiVersions {

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [WebServiceBinding(Name = "VersionsSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public partial class Versions : SoapHttpClientProtocol {
        public Versions() {
        }

        [SOAPExt(Name = "GetVersions", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/GetVersions", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetVersions(string fileName) {
            object[] results = this.Invoke("GetVersions", new object[] { fileName });
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "DeleteVersion", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/DeleteVersion", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode DeleteVersion(string fileName, string fileVersion) {
            object[] results = this.Invoke("DeleteVersion", new object[] { fileName, fileVersion });
            return ((XmlNode)(results[0]));
        }
    }
}
