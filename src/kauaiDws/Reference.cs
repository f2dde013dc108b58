using System.CodeDom.Compiler;

namespace WSSConnector.kauaiDws {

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
}
