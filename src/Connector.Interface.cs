/*
 * Declares the contracts callers use to reach SharePoint. A factory yields an ISharePointService,
 * which opens a session and lists site objects by index. SetWSSObject, CreateList and AlterList
 * return an IEnumerator over one list's items. That enumerator exposes the list's fields as an
 * IListFieldCollection of ISPListField entries, and document versions as an
 * IVersionHistoryCollection of ISPVersion entries.
 */
using System;
using System.Xml;

namespace WSSConnector
{

    public interface ISharePointFactory {
        ISharePointService CreateSharePointService();
    };

    /// <summary>
    /// Most operations report status as a number. Main in WSSConnectorCSClient treats a negative
    /// OpenSession result as failure.
    /// </summary>
    public interface ISharePointService {
      short SetWebReference(string strSite);
      /// <summary>
      /// The count bounds the index passed to GetWSSObjectName and GetWSSObjectType. Valid indexes
      /// run from 0 to the count minus one, as ListCollection.FillListCollection uses them.
      /// </summary>
      long GetWSSObjectCount();
      string GetWSSObjectName(int itemIndex);
      long GetWSSObjectType(int itemIndex);
      IEnumerator SetWSSObject(string strListID);
      IEnumerator CreateList(string listName, string xmlNewFields, string listType);
      IEnumerator AlterList(string listName, string xmlNewFields);
      string GetErrorMessage();
      short OpenSession(string userID, string password);
      short CloseSession();
      short Ping(string webURL);
      int GetListType(string listName);
    };

    /// <summary>
    /// This IEnumerator is declared in WSSConnector and is distinct from
    /// System.Collections.IEnumerator. Code that imports both namespaces names the system interface
    /// in full.
    /// </summary>
    public interface IEnumerator {
       bool HasMoreItems();
       object FetchNextItem();
       int GetItemCount();
       int GetCurrentItemIndex();
       /// <summary>
       /// The current list's fields; IListFieldCollection has its own HasMoreItems and
       /// FetchNextItem pair for walking them.
       /// </summary>
       IListFieldCollection ListFieldCollectionIP { get; }
       /* Functions below are used for SPD */
       long Insert();
       long Update();
       long Delete();
       long Query();
       /* Functions below are used for EAI */
       long OpenRecordSet();
       IEnumerator RecordSetIP { get; }
       long CloseRecordSet();
       void SetXMLQuery(string strPredicate);
       void SetXMLViewFields(string strViewFields);
      long Upload(string FromFileName,
 		      string asFileName,
		      bool bVirtualAttach,
		      string strVersionSuffix,
			  bool  bDraftFlag);
      void Download(string wssFileURL, string ToFileName);
      void DownloadFromIndex(int nFileIndex, string ToFileName);
	  void DownloadFromURL(string sFileURL, string ToFileName);
      IVersionHistoryCollection GetDocVersions(string wssFileURL);
	  bool HasAttachments();
      int GetAttachmentCount();
	  string GetAttachmentName(int nIndex);
      long UpdateRTF(string colName, string htmlFile, string htmlStream);
      long UploadDocumentToDocLib(string sourceFileName,
			  string sourceString,
			  string destSiteName,
			  string destFolderName,
			  string destFileName,
			  string authorName,
			  string editorName,
			  DateTime dtCreated,
			  DateTime dtModified,
			  string xmlString,
			  bool bDraftFlag);
      string GetErrorMessage();
	  long GetWSSObjectType();
    long GetRTF(string colName, string xhtmlWSSFile);
    object QueryTSItem();
    void SetAdvAttachOption(ushort uAdvAttachOption);
    void SetResponse( int nResponseLevel );
    XmlNode ecKGetListItems(string listName, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions, string webID); 
    void SetCheckInComments(string comments);
    IVersionHistoryCollection GetContentVersions(string colName);

    void SetRecursiveFlag(bool bRecursive);

    void SetDoclibURL(string strDoclibURL);

    string GetDoclibURL();
   };

   public interface IListFieldCollection {
      void SetItem(SPListField ob);
      void SetItem(string Key, object ob);
      ISPListField GetItem(string Key);
      /// <summary>
      /// Looks a field up by the key it was stored under, whereas ListFieldCollection.GetItem
      /// matches the display name. AdoNetCommon.convertTS2WSSFields asks for the keys 1, 2 and so
      /// on, as strings.
      /// </summary>
      ISPListField GetItemByInternalName(string Key);
      bool HasMoreItems();
      object FetchNextItem();
      int GetItemCount();
      int GetCurrentItemIndex();
   };

   public interface ISPListField {
	  string InternalName {  get; }
	  string ColumnName { get; }
	  string DisplayName { get; }
	  string DataType { get; }
	  bool FromBaseType { get; }
	  bool PrimaryKey { get; }
	  bool ReadOnly { get; }
	  bool RichText { get; }
	  /// <summary>
	  /// ValueSet can be written apart from Value. In SPListField, assigning Value sets it to true,
	  /// and ListFieldCollection.ClearValues resets both.
	  /// </summary>
	  bool ValueSet { get; set; }
	  object Value { get; set; }
	  bool ReplicaKey { get; set; }
	  bool IsCalculated { get; set; }
	  bool IsMapped { get; set; }
	  FieldClassification Classification { get; set; }
   };

   public interface IVersionHistoryCollection {
      int GetVersionCount();
      ISPVersion GetItemByIndex(int nIndex);
      void AddVersion( SPVersion ob );
      void InsertVersion( int nPos, SPVersion ob );
   };

   public interface ISPVersion
   {
      string FileName { get; }
      string VersionNumber { get; }
      string Author { get; }
      string CheckInTime { get; }
      string Comment { get; }
      string Content { get; }
      string FileURL { get; }
      bool DraftFlag  { get; }
      bool ContentFlag { get; }
   }

}
