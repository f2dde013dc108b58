using System.CodeDom.Compiler;
using System.ComponentModel;

namespace WSSConnector.ecKWSSPlugin {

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
}
