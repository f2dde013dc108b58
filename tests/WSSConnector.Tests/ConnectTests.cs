/*
 * Checks connecting to the site: list enumeration with content-type entries and base types,
 * sessions, ping, the reader class chosen per list, and the list-name singleton. Another test runs
 * the connector's own executable as a console client against a second server started on port 80 of
 * this machine. Most tests open a service from the shared fixture; the session test builds one
 * from SharePointFactory.
 */
using System.Diagnostics;
using Xunit;

namespace WSSConnector.Tests
{
    public class ConnectTests : IClassFixture<SiteFixture>
    {
        readonly SiteFixture site;

        public ConnectTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void EnumeratesListsAndTheirContentTypes()
        {
            ISharePointService service = site.Connect();
            bool found = false;
            for (int i = 0; i < service.GetWSSObjectCount(); i++)
                if (service.GetWSSObjectName(i) == "Shared Documents")
                {
                    found = true;
                    Assert.Equal((long)WSSBaseType.DocumentLibrary, service.GetWSSObjectType(i));
                    // A list's content-type entry, named list#type, is enumerated just before the
                    // list itself.
                    Assert.Equal("Shared Documents#Document", service.GetWSSObjectName(i - 1));
                }
            Assert.True(found);
            // GetListType accepts a plain list name, a content-type suffix or a folder path, and
            // answers the base type of the list they belong to.
            Assert.Equal((int)WSSBaseType.Tasks, service.GetListType("Tasks"));
            Assert.Equal((int)WSSBaseType.DiscussionForum, service.GetListType("Team Discussion#Discussion"));
            Assert.Equal((int)WSSBaseType.DocumentLibrary, service.GetListType("Shared Documents/A"));
        }

        [Fact]
        public void OpensSessionsWithDefaultAndDomainCredentials()
        {
            ISharePointService service = new SharePointFactory().CreateSharePointService();
            Assert.Equal(0, service.OpenSession("", ""));
            Assert.Equal(0, service.OpenSession("SITE\\bob", "secret"));
            Assert.Equal(0, service.SetWebReference(site.Url));
            Assert.Equal(0, service.CloseSession());
        }

        [Fact]
        public void PingsTheSiteAndFailsWhereNothingListens()
        {
            ISharePointService service = site.Connect();
            Assert.Equal(0, service.Ping(site.Url));
            // Nothing is expected to answer on this port, so Ping returns -1 and leaves a
            // non-empty error message.
            Assert.Equal(-1, service.Ping("http://127.0.0.1:9"));
            Assert.NotEqual("", service.GetErrorMessage());
        }

        [Fact]
        public void SetWSSObjectGivesTheReaderOfEachListType()
        {
            ISharePointService service = site.Connect();
            IEnumerator list = service.SetWSSObject("Announcements");
            // A list opens as SPRecordSet and a document library as SPDocLibrarySet, each with its
            // columns already readable.
            Assert.IsType<SPRecordSet>(list);
            Assert.Equal("Body", list.ListFieldCollectionIP.GetItem("Body").InternalName);
            IEnumerator library = service.SetWSSObject("Shared Documents");
            Assert.IsType<SPDocLibrarySet>(library);
            Assert.NotNull(library.ListFieldCollectionIP.GetItem("Name"));
            // An unknown list gives null, and the error message names the list.
            Assert.Null(service.SetWSSObject("No Such List"));
            Assert.Contains("No Such List", service.GetErrorMessage());
        }

        [Fact]
        public void ConsoleClientReachesTheSiteOnThisMachine()
        {
            // The client is started with no arguments, so it has to find a site at this fixed
            // local address.
            SharePointSite.SiteServer local = new SharePointSite.SiteServer("http://127.0.0.1:80/");
            local.Start();
            try
            {
                // Output is read to the end before WaitForExit, so the child cannot block on a
                // full output pipe.
                ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(SharePointService).Assembly.Location + "\"");
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                using (Process client = Process.Start(start))
                {
                    string output = client.StandardOutput.ReadToEnd();
                    client.WaitForExit();
                    Assert.Equal(0, client.ExitCode);
                    Assert.StartsWith("Created SharePoint Service", output);
                    Assert.DoesNotContain("[Connector", output);
                }
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                local.Stop();
            }
        }

        [Fact]
        public void ListCollectionKnowsTheSiteLists()
        {
            // FillListCollection fills a process-wide singleton, which ListExists then checks by
            // name.
            ADONET.ListCollection.FillListCollection(site.Connect());
            Assert.True(ADONET.ListCollection.GetSingletonInstance().ListExists("Tasks"));
            Assert.False(ADONET.ListCollection.GetSingletonInstance().ListExists("No Such List"));
        }
    }
}
