namespace WSSConnector
{
	/// <summary>
	/// Summary description for SharePointFactory.
	/// </summary>
	public class SharePointFactory: ISharePointFactory
	{
		public SharePointFactory()
		{
		}

		/// <summary>
		/// Each call returns a new service instance; nothing is shared between callers.
		/// </summary>
		public ISharePointService CreateSharePointService()
		{
			return new SharePointService();		
		}

	}
}
