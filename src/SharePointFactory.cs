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

	/// <summary>
	/// Hands out the service factory for a site version; both versions share one factory, which
	/// finds the site's version itself in SetWebReference.
	/// </summary>
	public class SPFactory
	{
		public static ISharePointFactory CreateSPFactory(SPSiteVersion version)
		{
			return new SharePointFactory();
		}
	}
}
