/*
 * Exercises attachments on the Announcements list through the record set. It covers uploads,
 * downloads by name and by index, uploads named by a template after a fetch, link tags expanded in
 * uploaded pages and in rich-text bodies, and Update removing the attachments. Insert and Fetch
 * each open a new connection and leave the record set on one item, which the test then acts on.
 * TempFile gives every file its own random directory, so files with the same name never collide.
 * The constructor clears PluginInstalled on the shared server, so each test in this class runs
 * with that flag off.
 */
using System;
using System.IO;
using Xunit;

namespace WSSConnector.Tests
{
    public class AttachmentTests : IClassFixture<SiteFixture>
    {
        readonly SiteFixture site;

        public AttachmentTests(SiteFixture site)
        {
            this.site = site;
            site.Server.PluginInstalled = false;
        }

        /// <summary>
        /// Inserts an item with the given Title, then QueryTSItem reloads it so that the new ID can
        /// be read from the field collection. The same record set is returned, so later uploads
        /// attach to that item.
        /// </summary>
        IEnumerator Insert(string title, out string id)
        {
            IEnumerator rs = site.Connect().SetWSSObject("Announcements");
            rs.ListFieldCollectionIP.SetItem("Title", title);
            Assert.Equal(0, rs.Insert());
            Assert.NotNull(rs.QueryTSItem());
            id = rs.ListFieldCollectionIP.GetItem("ID").Value.ToString();
            return rs;
        }

        IEnumerator Fetch(string title, string fileName)
        {
            IEnumerator rs = site.Connect().SetWSSObject("Announcements");
            rs.ListFieldCollectionIP.SetItem("File Name", fileName);
            rs.SetXMLQuery("<Where><Eq><FieldRef Name=\"Title\"/><Value Type=\"Text\">" + title + "</Value></Eq></Where>");
            Assert.Equal(0, rs.Query());
            Assert.NotNull(rs.FetchNextItem());
            return rs;
        }

        /// <summary>
        /// Each call makes a fresh random directory, so two files named b.txt can exist at once.
        /// Each keeps its given name, which the upload uses as the attachment name.
        /// </summary>
        static string TempFile(string name, string text)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name), text);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// Builds the opening anchor the connector writes for an attachment link. This includes the
        /// space before '=', which the assertions match exactly.
        /// </summary>
        string Link(string id, string name)
        {
            return "<A href =\"" + site.Url + "/Lists/Announcements/Attachments/" + id + "/" + name + "\">";
        }

        [Fact]
        public void UploadsAttachmentsAndDownloadsThemByNameAndIndex()
        {
            string id;
            IEnumerator rs = Insert("Files", out id);
            // Binary content, compared byte for byte after both downloads.
            byte[] bytes = { 0, 255, 13, 10, 128, 65 };
            string a = TempFile("a.bin", ""), b = TempFile("b.txt", "old");
            File.WriteAllBytes(a, bytes);
            Assert.Equal(0, rs.Upload(a, "", false, "", false));
            Assert.Equal(0, rs.Upload(b, "", false, "", false));
            // An upload with these arguments removes the local file once it has been sent.
            Assert.False(File.Exists(a));
            // Uploading a second b.txt replaces the first one instead of adding another
            // attachment. The count therefore stays at two, and b.txt downloads as 'new'.
            Assert.Equal(0, rs.Upload(TempFile("b.txt", "new"), "", false, "", false));
            Assert.True(rs.HasAttachments());
            Assert.Equal(2, rs.GetAttachmentCount());
            Assert.Equal("a.bin", rs.GetAttachmentName(0));
            Assert.Equal("b.txt", rs.GetAttachmentName(1));
            string byName = TempFile("x", ""), byIndex = TempFile("y", "");
            rs.Download("a.bin", byName);
            rs.DownloadFromIndex(0, byIndex);
            Assert.Equal(bytes, File.ReadAllBytes(byName));
            Assert.Equal(bytes, File.ReadAllBytes(byIndex));
            rs.Download("b.txt", byName);
            Assert.Equal("new", File.ReadAllText(byName));
        }

        [Fact]
        public void UploadAfterAFetchNamesFilesByTheTemplateAndExpandsTagsOfAVirtualAttachment()
        {
            string id, other;
            string[] others = new string[3];
            for (int i = 0; i < others.Length; i++)
            {
                Insert("Linked", out other);
                // Three other items share the UNID U-7, so a single doc-link tag for U-7 must
                // produce one anchor for each of them.
                site.Server.Site.List("Announcements").Find(int.Parse(other))["UNID"] = "U-7";
                others[i] = other;
            }
            Insert("Templated", out id);
            IEnumerator rs = Fetch("Templated", "pre<<file>>suf");
            Assert.Equal(0, rs.Upload(TempFile("a.txt", "A"), "", false, "", false));
            string page = TempFile("page.html", "<p>[ecKAttachLink]a.txt[\\ecKAttachLink][ecKDocLink]U-7::Doc[\\ecKDocLink]</p>");
            // The true third argument makes this a virtual attachment. Its tags are expanded and
            // '_master' is added before the extension. With the template in force, the asserted
            // name is presuf_master.html.
            Assert.Equal(0, rs.Upload(page, "", true, "", false));
            Assert.True(rs.HasAttachments());
            Assert.Equal("preasuf.txt", rs.GetAttachmentName(0));
            Assert.Equal("presuf_master.html", rs.GetAttachmentName(1));
            string got = TempFile("got", "");
            rs.Download("presuf_master.html", got);
            string html = File.ReadAllText(got);
            // The attachment-link tag for a.txt points at the renamed preasuf.txt in this item's
            // folder and keeps a.txt as the link text.
            Assert.Contains(Link(id, "preasuf.txt") + "a.txt</A>", html);
            foreach (string n in others)
                Assert.Contains("<A href =\"" + site.Url + "/Lists/Announcements/DispForm.aspx?ID=" + n + "\">Doc</A>", html);
        }

        [Fact]
        public void UpdateDeletesTheAttachmentsOfTheItem()
        {
            string id;
            IEnumerator rs = Insert("To update", out id);
            Assert.Equal(0, rs.Upload(TempFile("a.txt", "A"), "", false, "", false));
            Assert.True(rs.HasAttachments());
            IEnumerator update = site.Connect().SetWSSObject("Announcements");
            update.ListFieldCollectionIP.SetItem("ID", id);
            update.ListFieldCollectionIP.SetItem("Title", "Updated");
            // Updating the item through a separate connection is expected to remove the attachment
            // that rs uploaded.
            Assert.Equal(0, update.Update());
            Assert.False(rs.HasAttachments());
        }

        [Fact]
        public void UpdateRTFWritesHtmlAndPlainTextThatGetRTFReadsBack()
        {
            string id;
            IEnumerator rs = Insert("Rich", out id);
            string file = TempFile("body.html", "");
            // HTML comes back from GetRTF unchanged, entity included.
            Assert.Equal(0, rs.UpdateRTF("Body", null, "<div>new &amp; bold</div>"));
            rs.QueryTSItem();
            Assert.Equal(0, rs.GetRTF("Body", file));
            Assert.Equal("<div>new &amp; bold</div>", File.ReadAllText(file));
            // Plain text is turned into HTML on the way in: the line break becomes <BR> and the
            // tab becomes four &nbsp; entities.
            Assert.Equal(0, rs.UpdateRTF("Body", null, "one\r\ntwo\tthree"));
            rs.QueryTSItem();
            Assert.Equal(0, rs.GetRTF("Body", file));
            Assert.Equal("one<BR>two&nbsp;&nbsp;&nbsp;&nbsp;three", File.ReadAllText(file));
            // An unknown column gives -1 rather than an exception.
            Assert.Equal(-1, rs.GetRTF("No such column", file));
        }

        [Fact]
        public void UpdateRTFLinksAttachmentsPerLinkTypeAndDoclibURL()
        {
            string id;
            Insert("Links", out id);
            IEnumerator rs = Fetch("Links", "pre<<file>>suf");
            // Each call rewrites Body with the same tag and reads back the stored value. Each
            // assertion therefore sees the effect of the option set just before it.
            Func<string> body = () =>
            {
                Assert.Equal(0, rs.UpdateRTF("Body", null, "<p>[ecKAttachLink]a.txt[\\ecKAttachLink]</p>"));
                rs.QueryTSItem();
                return rs.ListFieldCollectionIP.GetItem("Body").Value.ToString();
            };
            Assert.Contains(Link(id, "preasuf.txt") + "a.txt</A>", body());
            // After this option the test expects a server-relative path. After 0x6000 it expects
            // the bare templated file name.
            rs.SetAdvAttachOption(0x4000);
            Assert.Contains("<A href =\"/Lists/Announcements/Attachments/" + id + "/preasuf.txt\">", body());
            rs.SetAdvAttachOption(0x6000);
            Assert.Contains("<A href =\"preasuf.txt\">", body());
            // The backslash in the given URL comes back as a slash, and the link becomes that URL
            // followed by the templated name.
            rs.SetDoclibURL("http://docs\\Shared Documents");
            Assert.Contains("<A href =\"http://docs/Shared Documents/preasuf.txt\">a.txt</A>", body());
        }
    }
}
