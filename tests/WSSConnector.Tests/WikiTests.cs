/*
 * Adds pages to "Wiki Pages" with only Name set, writes their content with UpdateRTF, and reads it
 * back with GetRTF or as a version history. NewPage opens a fresh record set for each page and
 * asserts Insert's result: 0 normally, -1 when a page of that name already exists.
 */
using System.IO;
using Xunit;

namespace WSSConnector.Tests
{
    public class WikiTests : IClassFixture<SiteFixture>
    {
        readonly SiteFixture site;

        public WikiTests(SiteFixture site)
        {
            this.site = site;
        }

        IEnumerator NewPage(string name, long expected = 0)
        {
            IEnumerator wiki = site.Connect().SetWSSObject("Wiki Pages");
            wiki.ListFieldCollectionIP.GetItem("Name").Value = name;
            Assert.Equal(expected, wiki.Insert());
            return wiki;
        }

        [Fact]
        public void InsertsAPageAndWritesAndReadsItsContent()
        {
            IEnumerator wiki = NewPage("Page1");
            // The content is stored as given, with its entity left undecoded.
            Assert.Equal(0, wiki.UpdateRTF("Wiki Content", "p.html", "<p>hello &amp; welcome</p>"));
            Assert.NotNull(wiki.QueryTSItem());
            string to = Path.GetTempFileName();
            Assert.Equal(0, wiki.GetRTF("Wiki Content", to));
            Assert.Equal("<p>hello &amp; welcome</p>", File.ReadAllText(to));
            // A second page with the same name fails with -1.
            NewPage("Page1", -1);
        }

        [Fact]
        public void ListsTheContentVersionsAfterTwoUpdates()
        {
            IEnumerator wiki = NewPage("Page2");
            Assert.Equal(0, wiki.UpdateRTF("Wiki Content", "p.html", "<p>first</p>"));
            Assert.Equal(0, wiki.UpdateRTF("Wiki Content", "p.html", "<p>second</p>"));
            ((SPDocLibrarySet)wiki).SetCurrentItemID(null);
            ((SPDocLibrarySet)wiki).SetCurrentItemID("");
            // Versions come newest first: index 0 holds the second update and index 1 the first.
            IVersionHistoryCollection versions = wiki.GetContentVersions("Wiki Content");
            Assert.Equal(2, versions.GetVersionCount());
            Assert.Equal("<p>second</p>", versions.GetItemByIndex(0).Content);
            Assert.Equal("<p>first</p>", versions.GetItemByIndex(1).Content);
            Assert.True(versions.GetItemByIndex(1).ContentFlag);
        }
    }
}
