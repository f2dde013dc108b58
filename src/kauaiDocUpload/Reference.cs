using System.CodeDom.Compiler;

namespace WSSConnector.kauaiDocUpload {

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void ListItemInsertCompletedEventHandler(object sender, ListItemInsertCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void UpdateSystemAttributesCompletedEventHandler(object sender, UpdateSystemAttributesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "2.0.50727.42")]
    public delegate void WSSUploadCompletedEventHandler(object sender, WSSUploadCompletedEventArgs e);
}
