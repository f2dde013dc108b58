using System;
using SharePointSite;

namespace WSSConnector.Tests
{
    /// <summary>A site stand-in on a free loopback port for one test class.</summary>
    public class SiteFixture : IDisposable
    {
        public readonly SiteServer Server = SiteServer.StartOnFreePort();

        public string Url { get { return Server.Url; } }

        /// <summary>A service opened and pointed at the stand-in, as the console client joins them.</summary>
        public ISharePointService Connect(string user = "", string password = "")
        {
            ISharePointService service = new SharePointFactory().CreateSharePointService();
            if (service.OpenSession(user, password) != 0 || service.SetWebReference(Url) != 0)
                throw new InvalidOperationException(service.GetErrorMessage());
            return service;
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }
}
