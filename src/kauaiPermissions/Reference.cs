using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace WSSConnector.kauaiPermissions {

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [WebServiceBinding(Name = "PermissionsSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/directory/")]
    public partial class Permissions : SoapHttpClientProtocol {
        public Permissions() {
        }

        [SOAPExt(Name = "GetPermissionCollection", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/GetPermissionCollection", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetPermissionCollection(string objectName, string objectType) {
            object[] results = this.Invoke("GetPermissionCollection", new object[] { objectName, objectType });
            return ((XmlNode)(results[0]));
        }

        [SOAPExt(Name = "AddPermission", Priority = 1)]
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/directory/AddPermission", RequestNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", ResponseNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void AddPermission(string objectName, string objectType, string permissionIdentifier, string permissionType, int permissionMask) {
            this.Invoke("AddPermission", new object[] { objectName, objectType, permissionIdentifier, permissionType, permissionMask });
        }
    }
}
