/*
 * Covers document libraries on Shared Documents, or on a list added for one test. The tests cover
 * queries with metadata, upload into category subfolders, and upload from a file or a string with
 * author, editor and dates. They also cover downloads, updates and deletes, version history, rich
 * text kept as a separate HTML document, virtual attachments whose doc links expand, and item
 * permissions. Put uploads string content with a Title field fragment as metadata. Fetch walks
 * every row until the current file name matches, leaving the record set on that document for the
 * calls that follow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace WSSConnector.Tests
{
    public class DocumentTests : IClassFixture<SiteFixture>
    {
        readonly SiteFixture site;

        public DocumentTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Opens the named library on a fresh connection, Shared Documents by default.
        /// </summary>
        IEnumerator Library(string name = "Shared Documents")
        {
            return site.Connect().SetWSSObject(name);
        }

        static string TempFile(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// An empty first argument sends the content string instead of a local file. The XML
        /// fragment sets Title. The call returns 0 on success and -1 on failure.
        /// </summary>
        long Put(IEnumerator lib, string name, string text, string title = "Doc")
        {
            return lib.UploadDocumentToDocLib("", text, site.Url, "Shared Documents", name, "", "", DateTime.UtcNow, DateTime.UtcNow,
                "<Field Name='Title' Type='text'>" + title + "</Field>", false);
        }

        /// <summary>
        /// Empty query and view fields select all documents, and GetAttachmentName(0) gives the
        /// current document's file name. Returns false when no row matches.
        /// </summary>
        static bool Fetch(IEnumerator lib, string name)
        {
            lib.SetXMLQuery("");
            lib.SetXMLViewFields("");
            Assert.Equal(0, lib.Query());
            lib.OpenRecordSet();
            // HasMoreItems is checked first, so FetchNextItem is never called past the last row.
            while (lib.HasMoreItems() && lib.FetchNextItem() != null)
                if (lib.GetAttachmentName(0) == name) return true;
            return false;
        }

        /// <summary>
        /// A missing value stays null rather than becoming an empty string.
        /// </summary>
        static string Value(IEnumerator lib, string column)
        {
            object v = lib.ListFieldCollectionIP.GetItem(column).Value;
            return v == null ? null : v.ToString();
        }

        string Get(IEnumerator lib, string url)
        {
            string to = Path.GetTempFileName();
            // DownloadFromURL takes an absolute URL, so the site URL is put in front of the
            // server-relative path.
            lib.DownloadFromURL(site.Url + url, to);
            return File.ReadAllText(to);
        }

        [Fact]
        public void QueriesDocumentsAndReadsTheirMetadata()
        {
            IEnumerator lib = Library();
            Assert.Equal(0, Put(lib, "q1.txt", "one", "First"));
            Assert.Equal(0, Put(lib, "q2.txt", "two", "Second"));
            // This Insert with Subfolder Level 1 mapped to 'qfolder' adds an entry whose name also
            // begins with q. The expected rows list only the two files.
            ISPListField category = lib.ListFieldCollectionIP.GetItem("Subfolder Level 1");
            category.Value = "qfolder";
            category.IsMapped = true;
            Assert.Equal(0, lib.Insert());
            category.IsMapped = false;
            // Mapping Created By makes the query return it for each row.
            lib.ListFieldCollectionIP.GetItem("Created By").IsMapped = true;
            lib.SetXMLQuery("<Where><BeginsWith><FieldRef Name=\"FileLeafRef\"/><Value Type=\"Text\">q</Value></BeginsWith></Where>");
            lib.SetXMLViewFields("");
            Assert.Equal(0, lib.Query());
            Assert.Equal(0, lib.OpenRecordSet());
            List<string> rows = new List<string>();
            while (lib.HasMoreItems() && lib.FetchNextItem() != null)
                rows.Add(lib.GetAttachmentName(0) + "|" + Value(lib, "Name") + "|" + Value(lib, "Title") + "|" + Value(lib, "FOLDERPATH") + "|" + Value(lib, "Created By"));
            Assert.Equal(new[] { "q1.txt|q1.txt|First||Administrator", "q2.txt|q2.txt|Second||Administrator" }, rows);
            // Modified comes back formatted as yyyy-MM-dd HH:mm:ss.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", Value(lib, "Modified"));
        }

        [Fact]
        public void UploadsANewDocumentIntoCategoryFolders()
        {
            IEnumerator lib = Library();
            IListFieldCollection fields = lib.ListFieldCollectionIP;
            fields.GetItem("Title").Value = "Report";
            fields.GetItem("Subfolder Level 1").Value = "Cat1";
            fields.GetItem("Subfolder Level 2").Value = "Cat2";
            // Mapping both levels places the upload under Cat1/Cat2.
            fields.GetItem("Subfolder Level 1").IsMapped = fields.GetItem("Subfolder Level 2").IsMapped = true;
            lib.SetCheckInComments("first draft");
            Assert.Equal(0, lib.Insert());
            // The stored name is report.doc, as the URL Path check shows: the '_v2' passed as the
            // fourth argument is removed from report_v2.doc.
            Assert.Equal(0, lib.Upload(TempFile("draft"), "report_v2.doc", false, "_v2", true));
            Assert.NotNull(lib.QueryTSItem());
            Assert.EndsWith("#Shared Documents/Cat1/Cat2/report.doc", Value(lib, "URL Path"));
            Assert.Equal("Report", Value(lib, "Title"));
            // The first upload with a check-in comment is version 0.1. URL Path and Check In
            // Comment carry a prefix ending in '#', so only their ends are compared.
            Assert.Equal("0.1", Value(lib, "Version"));
            Assert.EndsWith("#first draft", Value(lib, "Check In Comment"));
        }

        [Fact]
        public void UploadsFromAFileAndFromAStringWithAuthorEditorAndDates()
        {
            IEnumerator lib = Library();
            DateTime created = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc), modified = created.AddDays(1);
            string file = TempFile("from a file");
            // A path as the first argument uploads that file, which is then removed. The login
            // given as author is expected to come back as its display name, and the display name
            // given as editor passes through.
            Assert.Equal(0, lib.UploadDocumentToDocLib(file, "", site.Url, "Shared Documents", "c1.txt", "jdoe", "Bob Smith", created, modified, "", false));
            Assert.False(File.Exists(file));
            Assert.NotNull(lib.QueryTSItem());
            Assert.Equal("John Doe", Value(lib, "Created By"));
            Assert.Equal("Bob Smith", Value(lib, "Modified By"));
            // Dates are given in UTC and read back in local time.
            Assert.Equal(created.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"), Value(lib, "Created"));
            Assert.Equal(modified.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"), Value(lib, "Modified"));
            Assert.Equal(0, lib.UploadDocumentToDocLib("", "from a string", site.Url, "Shared Documents", "c2.txt", "bob", "administrator", created, modified, "", false));
            Assert.NotNull(lib.QueryTSItem());
            Assert.Equal("Bob Smith", Value(lib, "Created By"));
            Assert.Equal("Administrator", Value(lib, "Modified By"));
            Assert.Equal("from a string", Get(lib, "/Shared Documents/c2.txt"));
            // A folder that does not exist makes the upload fail with -1 and a 'does not exist'
            // message.
            Assert.Equal(-1, lib.UploadDocumentToDocLib("", "x", site.Url, "Shared Documents/NoFolder", "c3.txt", "", "", created, modified, "", false));
            Assert.Contains("does not exist", lib.GetErrorMessage());
        }

        [Fact]
        public void DownloadsTheCurrentIndexedAndNamedDocuments()
        {
            IEnumerator lib = Library();
            Assert.Equal(0, Put(lib, "d1.txt", "first body"));
            Assert.Equal(0, Put(lib, "d2.txt", "second body"));
            Assert.True(Fetch(lib, "d2.txt"));
            string a = Path.GetTempFileName(), b = Path.GetTempFileName();
            // An empty name and index 0 both give the current document, which is d2.txt after the
            // fetch.
            lib.Download("", a);
            lib.DownloadFromIndex(0, b);
            Assert.Equal("second body", File.ReadAllText(a));
            Assert.Equal("second body", File.ReadAllText(b));
            Assert.Equal("first body", Get(lib, "/Shared Documents/d1.txt"));
        }

        [Fact]
        public void UpdatesMetadataAndContentAndDeletes()
        {
            IEnumerator lib = Library();
            Assert.Equal(0, Put(lib, "u1.txt", "old", "Old"));
            Assert.Equal(0, Put(lib, "u2.txt", "other"));
            Assert.True(Fetch(lib, "u1.txt"));
            lib.ListFieldCollectionIP.GetItem("Title").Value = "New";
            Assert.Equal(0, lib.Update());
            Assert.True(Fetch(lib, "u1.txt"));
            Assert.Equal("New", Value(lib, "Title"));
            string file = TempFile("new content");
            // Setting Attachment to a path and updating, then uploading under the current name
            // u1.txt, replaces that document's content.
            lib.ListFieldCollectionIP.GetItem("Attachment").Value = file;
            Assert.Equal(0, lib.Update());
            Assert.Equal(0, lib.Upload(file, "u1.txt", false, "", false));
            Assert.Equal("new content", Get(lib, "/Shared Documents/u1.txt"));
            Assert.True(Fetch(lib, "u2.txt"));
            // Delete removes only the current document, u2.txt; u1.txt is still found afterwards.
            Assert.Equal(0, lib.Delete());
            Assert.False(Fetch(lib, "u2.txt"));
            Assert.True(Fetch(lib, "u1.txt"));
        }

        [Fact]
        public void ListsVersionsAndDownloadsAnOlderOne()
        {
            IEnumerator lib = Library();
            Assert.Equal(0, Put(lib, "v.txt", "version one"));
            // The check-in comment applies to the next upload. Uploading the same name again makes
            // version 2.0 over 1.0.
            lib.SetCheckInComments("second");
            Assert.Equal(0, Put(lib, "v.txt", "version two"));
            Assert.True(Fetch(lib, "v.txt"));
            IVersionHistoryCollection versions = lib.GetDocVersions("v.txt");
            Assert.Equal(2, versions.GetVersionCount());
            // Versions are listed newest first. The older one's FileURL still downloads its own
            // content.
            Assert.Equal("2.0", versions.GetItemByIndex(0).VersionNumber);
            Assert.Equal("second", versions.GetItemByIndex(0).Comment);
            Assert.Equal("1.0", versions.GetItemByIndex(1).VersionNumber);
            string to = Path.GetTempFileName();
            lib.DownloadFromURL(versions.GetItemByIndex(1).FileURL, to);
            Assert.Equal("version one", File.ReadAllText(to));
        }

        [Fact]
        public void StoresRichTextAsTheItemsHtmlDocumentAndWritesAValue()
        {
            IEnumerator lib = Library();
            Assert.Equal(0, Put(lib, "r.txt", "plain", "Rich"));
            Assert.True(Fetch(lib, "r.txt"));
            string id = Value(lib, "ID");
            // The HTML is stored as a separate document named after the item ID with the extension
            // of the given name, so item 7 with r.htm gives 7.htm. GetRTF still returns the Title
            // column.
            Assert.Equal(0, lib.UpdateRTF("Title", "r.htm", "<p>rich</p>"));
            Assert.Equal("<p>rich</p>", Get(lib, "/Shared Documents/" + id + ".htm"));
            string to = Path.GetTempFileName();
            Assert.Equal(0, lib.GetRTF("Title", to));
            Assert.Equal("Rich", File.ReadAllText(to));
        }

        [Fact]
        public void VirtualAttachmentLinksEveryDocumentOfTheUnid()
        {
            // Adds a library with UNID and NotesBody columns for the doc-link test.
            site.Server.Site.AddList("Linked Docs", 101, "Title|Title|Text|FromBaseType=TRUE", "UNID|UNID|Text", "NotesBody|NotesBody|Text");
            IEnumerator lib = Library("Linked Docs");
            // The UNID set by this Insert is carried into the uploads that follow.
            lib.ListFieldCollectionIP.GetItem("UNID").Value = "u1";
            Assert.Equal(0, lib.Insert());
            for (int i = 1; i <= 3; i++)
                Assert.Equal(0, lib.Upload(TempFile("doc " + i), "l" + i + ".txt", true, "", false));
            Assert.Equal(0, lib.Upload(TempFile("see [ecKDocLink]u1::Doc[\\ecKDocLink]"), "page.html", true, "", false));
            string page = Get(lib, "/Linked Docs/page_master.html");
            // The page's single doc-link tag for u1 expands into three anchors, matching the three
            // documents uploaded with that UNID.
            Assert.Equal(3, Regex.Matches(page, "<A href").Count);
            Assert.Contains("/Linked Docs/l3_master.txt\">Doc", page);
        }

        [Fact]
        public void UploadSendsTheItemPermissionsThatAFetchReadsBack()
        {
            IEnumerator lib = Library();
            // A mapped PERM__Read value is sent with the upload. A second record set with the same
            // column mapped reads it back from the fetched document.
            ISPListField perm = lib.ListFieldCollectionIP.GetItem("PERM__Read");
            perm.IsMapped = true;
            perm.Value = "SITE\\bob";
            Assert.Equal(0, lib.Insert());
            Assert.Equal(0, lib.Upload(TempFile("secret"), "perm.txt", false, "", false));

            IEnumerator reader = Library();
            reader.ListFieldCollectionIP.GetItem("PERM__Read").IsMapped = true;
            Assert.True(Fetch(reader, "perm.txt"));
            Assert.Equal("SITE\\bob", Value(reader, "PERM__Read"));
        }
    }
}
