namespace WSSConnector {
	/// <summary>
	/// A list, a list's content type ("List#ContentType") or a folder inside a list ("List/A/B"),
	/// as SharePointService collects them and the record sets work on them.
	/// </summary>
	public class WSSObject {
		public string name;
		public string listName;
		public string guid;
		public WSSBaseType wssType;
		public string parentFolder;
		public string subFolder;
		public string internalName = "";
		public bool isContentType;
		public string contentTypeID;
		public string contentTypeName;
	}
}
