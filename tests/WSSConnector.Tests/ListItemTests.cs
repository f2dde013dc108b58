/*
 * Tests the list-item path of the connector against the site server that SiteFixture shares across
 * this class. Each test opens a service with Connect, picks a list with SetWSSObject and drives
 * the record set it returns. The helpers wrap the call order the record set needs. Add sets field
 * values and then calls Insert. Insert also calls QueryTSItem to read the new row back. Fetch runs
 * SetXMLQuery, SetXMLViewFields, Query and OpenRecordSet, then calls FetchNextItem until it gives
 * null, then CloseRecordSet. Every test prefixes its titles with a fresh Tag and filters on it, so
 * rows other tests left in the same lists are not counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Xunit;

namespace WSSConnector.Tests
{
    /// <summary>
    /// Through IClassFixture, xUnit makes one SiteFixture for every test in this class and disposes
    /// it after the last one, so lists, items and columns added by one test are still there in the
    /// next.
    /// </summary>
    public class ListItemTests : IClassFixture<SiteFixture>
    {
        readonly SiteFixture site;

        public ListItemTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Gives the first 8 hex digits of a new GUID, which has no hyphens in the "N" format, for
        /// example "3f2a9c1b". This keeps the titles of different tests and runs apart.
        /// </summary>
        static string Tag() { return Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>
        /// Builds a CAML Where clause by plain concatenation without escaping, so callers pass only
        /// tags and plain text. For example, Where("Eq", "ID", "Counter", "7") gives
        /// &lt;Where&gt;&lt;Eq&gt;&lt;FieldRef Name="ID" /&gt;&lt;Value
        /// Type="Counter"&gt;7&lt;/Value&gt;&lt;/Eq&gt;&lt;/Where&gt;.
        /// </summary>
        static string Where(string op, string field, string type, string value)
        {
            return "<Where><" + op + "><FieldRef Name=\"" + field + "\" /><Value Type=\"" + type + "\">" + value + "</Value></" + op + "></Where>";
        }

        /// <summary>Sets the values (name, value, ...; a name starting with '*' is mapped first) and inserts.</summary>
        static void Add(IEnumerator rs, params string[] values)
        {
            // The values alternate name and value, so i moves in steps of 2. An odd count throws
            // IndexOutOfRangeException when values[i + 1] is read.
            for (int i = 0; i < values.Length; i += 2)
            {
                // The '*' prefix is trimmed before the lookup, so "*Assigned To" finds the field
                // named "Assigned To".
                ISPListField f = rs.ListFieldCollectionIP.GetItem(values[i].TrimStart('*'));
                // IsMapped is written for every named field, true or false, so a flag left on the
                // same field by an earlier call on this record set is overwritten.
                f.IsMapped = values[i].StartsWith("*");
                f.Value = values[i + 1];
            }
            // The tests expect Insert to return 0 on success. Failures elsewhere in these tests
            // give -1.
            Assert.Equal(0, rs.Insert());
        }

        /// <summary>Adds an item and gives its ID as QueryTSItem reads it back.</summary>
        static string Insert(IEnumerator rs, params string[] values)
        {
            Add(rs, values);
            // QueryTSItem loads the inserted item into ListFieldCollectionIP, which is why the ID
            // can be read from that collection next.
            Assert.NotNull(rs.QueryTSItem());
            // The cast requires the ID value to be a string; any other type throws
            // InvalidCastException.
            string id = (string)rs.ListFieldCollectionIP.GetItem("ID").Value;
            // The record set is closed before returning, as Fetch also does, and the same record
            // set is passed straight to the next helper call.
            rs.CloseRecordSet();
            return id;
        }

        /// <summary>Queries and fetches until null; gives the given columns of each row, '|'-joined.</summary>
        static List<string> Fetch(IEnumerator rs, string query, params string[] columns)
        {
            rs.SetXMLQuery(query);
            rs.SetXMLViewFields("");
            // Query must return 0 before OpenRecordSet. A failing query stops the test here rather
            // than at the first fetch.
            Assert.Equal(0, rs.Query());
            rs.OpenRecordSet();
            List<string> rows = new List<string>();
            // Each FetchNextItem loads the next row into ListFieldCollectionIP, so the columns are
            // read from that collection after the call. Convert.ToString turns a null value into
            // "", so a row with an empty second column joins as "x|".
            while (rs.FetchNextItem() != null)
                rows.Add(string.Join("|", columns.Select(c => Convert.ToString(rs.ListFieldCollectionIP.GetItem(c).Value))));
            rs.CloseRecordSet();
            return rows;
        }

        /// <summary>
        /// Three titles contain the tag but only two begin with it, so BeginsWith gives 2 rows in
        /// insertion order and Contains gives 3.
        /// </summary>
        [Fact]
        public void Query_FetchesTheRowsTheWhereSelects()
        {
            IEnumerator rs = site.Connect().SetWSSObject("Announcements");
            string t = Tag();
            Insert(rs, "Title", t + " one", "Body", "first");
            Insert(rs, "Title", t + " two", "Body", "second");
            Insert(rs, "Title", "other " + t);
            Assert.Equal(new[] { t + " one|first", t + " two|second" }, Fetch(rs, Where("BeginsWith", "Title", "Text", t), "Title", "Body"));
            rs.SetXMLQuery(Where("Contains", "Title", "Text", t));
            // GetItemCount is read right after OpenRecordSet without fetching any row, and the
            // record set is left open when the test ends.
            rs.Query();
            rs.OpenRecordSet();
            Assert.Equal(3, rs.GetItemCount());
        }

        /// <summary>
        /// Body holds '&lt;' and '&amp;' to show that the text comes back exactly as written. A
        /// second item with the same tag shows that Delete removes only the ID match.
        /// </summary>
        [Fact]
        public void InsertUpdateDelete_ChangeTheItem()
        {
            IEnumerator rs = site.Connect().SetWSSObject("Announcements");
            string t = Tag();
            string id = Insert(rs, "Title", t, "Body", "a < b & c");
            Insert(rs, "Title", t + " kept");
            string idWhere = Where("Eq", "ID", "Counter", id);
            Assert.Equal(new[] { t + "|a < b & c" }, Fetch(rs, idWhere, "Title", "Body"));

            // FetchNextItem positions the record set on the item, so Update writes the changed
            // Title to that item.
            rs.SetXMLQuery(idWhere);
            rs.Query();
            rs.OpenRecordSet();
            Assert.NotNull(rs.FetchNextItem());
            rs.ListFieldCollectionIP.SetItem("Title", t + " changed");
            Assert.Equal(0, rs.Update());
            Assert.Equal(new[] { t + " changed" }, Fetch(rs, idWhere, "Title"));

            // The Fetch calls refilled the field collection, so ID is set again to name the item
            // for Delete.
            rs.ListFieldCollectionIP.SetItem("ID", id);
            Assert.Equal(0, rs.Delete());
            Assert.Empty(Fetch(rs, idWhere, "Title"));
            // The tag still matches the second item, showing that Delete removed only the first.
            Assert.Single(Fetch(rs, Where("BeginsWith", "Title", "Text", t), "Title"));

            // Deleting the same ID a second time returns -1 and leaves a "does not exist" message.
            rs.ListFieldCollectionIP.SetItem("ID", id);
            Assert.Equal(-1, rs.Delete());
            Assert.Contains("does not exist", rs.GetErrorMessage());
        }

        /// <summary>
        /// The folder is made through a second service so rs keeps its own state. Its name, tag +
        /// "z", begins with the tag, yet Fetch still gives only the two items.
        /// </summary>
        [Fact]
        public void Fetch_SkipsFolderRowsAlsoWhenTheyComeLast()
        {
            IEnumerator rs = site.Connect().SetWSSObject("Categories");
            string t = Tag();
            Insert(rs, "Title", t + "a");
            Insert(rs, "Title", t + "b");
            Assert.True(((SPRecordSet)site.Connect().SetWSSObject("Categories")).CreateFolder(t + "z"));
            Assert.Equal(new[] { t + "a", t + "b" }, Fetch(rs, Where("BeginsWith", "Title", "Text", t), "Title"));
        }

        [Fact]
        public void Fetch_ReadsColumnsAfterFileDirRefAndThroughAContentType()
        {
            // The Color column is added on the server before SetWSSObject opens the list, so the
            // record set has a Color field.
            site.Server.Site.List("Categories").AddField("Color|Color|Text");
            IEnumerator rs = site.Connect().SetWSSObject("Categories");
            string t = Tag();
            Insert(rs, "Title", t + "1", "Color", "red");
            Insert(rs, "Title", t + "2", "Color", "blue");
            Assert.Equal(new[] { t + "1|red", t + "2|blue" }, Fetch(rs, Where("BeginsWith", "Title", "Text", t), "Title", "Color"));

            // "Categories#Item" opens the list through a content type. An item written without a
            // folder reads back with an empty FOLDERPATH, hence tag + "3|".
            IEnumerator ct = site.Connect().SetWSSObject("Categories#Item");
            Insert(ct, "Title", t + "3");
            Assert.Equal(new[] { t + "3|" }, Fetch(ct, Where("Eq", "Title", "Text", t + "3"), "Title", "FOLDERPATH"));

            site.Server.Site.AddList("Color Items", 100);
            IEnumerator named = site.Connect().SetWSSObject("Color Items");
            Insert(named, "Title", t + "4");
            // With FOLDERPATH "P" the item goes into folder P. It reads back as "/P" once
            // SetRecursiveFlag(true) is set on a fresh record set.
            Insert(named, "Title", t + "5", "FOLDERPATH", "P");
            named = site.Connect().SetWSSObject("Color Items");
            named.SetRecursiveFlag(true);
            Assert.Equal(new[] { t + "4|", t + "5|/P" }, Fetch(named, Where("BeginsWith", "Title", "Text", t), "Title", "FOLDERPATH"));
        }

        [Fact]
        public void QueryTSItem_KeepsPlainNumbersAndBaseLookups()
        {
            IEnumerator rs = site.Connect().SetWSSObject("Tasks");
            string t = Tag();
            Insert(rs, "Title", t, "% Complete", "0.5");
            // These fields are set and inserted without the helper, so the following QueryTSItem
            // reads back the second item: "% Complete" stays "0.25" and no error message is left.
            rs.ListFieldCollectionIP.SetItem("Title", t + " b");
            rs.ListFieldCollectionIP.SetItem("% Complete", "0.25");
            Assert.Equal(0, rs.Insert());
            rs.QueryTSItem();
            Assert.Equal("0.25", rs.ListFieldCollectionIP.GetItem("% Complete").Value);
            Assert.Equal("", rs.GetErrorMessage());
            // "URL Path" begins with the item ID, then ";#" and the list path.
            Assert.StartsWith(rs.ListFieldCollectionIP.GetItem("ID").Value + ";#Lists/Tasks/", (string)rs.ListFieldCollectionIP.GetItem("URL Path").Value);
            Assert.Equal(new[] { "0.5", "0.25" }, Fetch(rs, Where("BeginsWith", "Title", "Text", t), "% Complete"));
        }

        [Fact]
        public void Insert_WithoutThePlugin_GoesThroughUpdateListItems()
        {
            // PluginInstalled is turned off on the shared server, so this insert takes the path
            // without the plugin. The finally block turns it back on for the other tests in the
            // class.
            site.Server.PluginInstalled = false;
            try
            {
                IEnumerator rs = site.Connect().SetWSSObject("Categories");
                string t = Tag();
                string a = Insert(rs, "Title", t + "a"), b = Insert(rs, "Title", t + "b");
                // The IDs that Insert read through QueryTSItem match the IDs a later query gives.
                Assert.Equal(new[] { a + "|" + t + "a", b + "|" + t + "b" }, Fetch(rs, Where("BeginsWith", "Title", "Text", t), "ID", "Title"));
            }
            finally
            {
                site.Server.PluginInstalled = true;
            }
        }

        [Fact]
        public void LookupsAndUsers_AreConvertedBothWays()
        {
            string t = Tag();
            IEnumerator cats = site.Connect().SetWSSObject("Categories");
            string red = Insert(cats, "Title", "Red " + t), blue = Insert(cats, "Title", "Blue " + t);
            SPRecordSet rs = (SPRecordSet)site.Connect().SetWSSObject("Announcements");
            // GetLookupIndex turns a Category title into the item ID; GetLookupValue turns an ID
            // into the title. An unknown title gives "".
            Assert.Equal(blue, rs.GetLookupIndex("Category", "Blue " + t));
            Assert.Equal("Red " + t, rs.GetLookupValue("Category", red));
            Assert.Equal("", rs.GetLookupIndex("Category", "Green " + t));
            // GetUserID accepts a display name or a login, and the login matches in a different
            // letter case. An unknown name gives "".
            Assert.Equal("3", rs.GetUserID("Bob Smith"));
            Assert.Equal("2", rs.GetUserID("site\\JDOE"));
            Assert.Equal("", rs.GetUserID("Nobody"));
            Assert.Equal("John Doe", rs.GetUserName("2"));
            // Category is written as a title and fetched back as the same title.
            Insert(rs, "Title", t + "1", "Category", "Red " + t);
            Insert(rs, "Title", t + "2", "Category", "Blue " + t);
            Assert.Equal(new[] { "Red " + t, "Blue " + t }, Fetch(rs, Where("BeginsWith", "Title", "Text", t), "Category"));

            IEnumerator tasks = site.Connect().SetWSSObject("Tasks");
            // "*Assigned To" is mapped. One user is given by login and one by display name, and
            // both read back as display names.
            Insert(tasks, "Title", t + "1", "*Assigned To", "SITE\\bob");
            Insert(tasks, "Title", t + "2", "*Assigned To", "John Doe");
            Assert.Equal(new[] { "Bob Smith", "John Doe" }, Fetch(tasks, Where("BeginsWith", "Title", "Text", t), "Assigned To"));
        }

        [Fact]
        public void Folders_AreMadeOnInsertAndQueriedInside()
        {
            ISharePointService svc = site.Connect();
            IEnumerator rs = svc.SetWSSObject("Tasks");
            string t = Tag();
            Assert.NotNull(rs.ListFieldCollectionIP.GetItem("File Name"));
            Insert(rs, "Title", t + "0");
            // FOLDERPATH plus the mapped "Subfolder Level 1" puts the item in /tag/S.
            Insert(rs, "Title", t + "1", "FOLDERPATH", t, "*Subfolder Level 1", "S");
            // Add is used instead of Insert, so there is no QueryTSItem and no close, yet the
            // third item still lands in the same folder.
            Add(rs, "Title", t + "2", "FOLDERPATH", t, "*Subfolder Level 1", "S");
            rs = svc.SetWSSObject("Tasks");
            // A fresh record set without the recursive flag gives only the top-level item.
            Assert.Equal(new[] { t + "0" }, Fetch(rs, Where("BeginsWith", "Title", "Text", t), "Title"));
            rs.SetRecursiveFlag(true);
            Assert.Equal(new[] { t + "0|", t + "1|/" + t + "/S", t + "2|/" + t + "/S" }, Fetch(rs, Where("BeginsWith", "Title", "Text", t), "Title", "FOLDERPATH"));

            // Opening "Tasks/tag/S" scopes the record set to that folder. It gives the two items
            // placed there plus the one inserted through it.
            IEnumerator folder = svc.SetWSSObject("Tasks/" + t + "/S");
            Insert(folder, "Title", t + "3");
            Assert.Equal(new[] { t + "1", t + "2", t + "3" }, Fetch(folder, "", "Title"));
        }

        [Fact]
        public void ItemPermissions_AreWrittenOnInsertAndReadWhenMapped()
        {
            IEnumerator rs = site.Connect().SetWSSObject("Announcements");
            string t = Tag();
            // PERM__Contribute is mapped, and ';' separates several users. Names given as display
            // name or login both read back as logins, in the order given.
            Insert(rs, "Title", t + "1", "*PERM__Contribute", "Bob Smith");
            Insert(rs, "Title", t + "2", "*PERM__Contribute", "SITE\\jdoe;Bob Smith");
            Assert.Equal(new[] { "SITE\\bob", "SITE\\jdoe;SITE\\bob" }, Fetch(rs, Where("BeginsWith", "Title", "Text", t), "PERM__Contribute"));
        }

        /// <summary>
        /// The query orders Title descending and "1" is passed in, and the result holds one row,
        /// tag + "b". Each row is an element whose Title sits in the ows_Title attribute.
        /// </summary>
        [Fact]
        public void EcKGetListItems_PassesTheQueryThrough()
        {
            IEnumerator rs = site.Connect().SetWSSObject("Categories");
            string t = Tag();
            Insert(rs, "Title", t + "a");
            Insert(rs, "Title", t + "b");
            XmlDocument d = new XmlDocument();
            XmlElement q = d.CreateElement("Query"), v = d.CreateElement("ViewFields");
            q.InnerXml = Where("BeginsWith", "Title", "Text", t) + "<OrderBy><FieldRef Name=\"Title\" Ascending=\"FALSE\" /></OrderBy>";
            v.InnerXml = "<FieldRef Name=\"Title\" />";
            XmlNode r = rs.ecKGetListItems("Categories", "", q, v, "1", null, "");
            Assert.Equal(t + "b", ((XmlElement)r.FirstChild.FirstChild).GetAttribute("ows_Title"));
            Assert.Equal(1, r.FirstChild.ChildNodes.Count);
        }
    }
}
