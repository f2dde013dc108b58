/*
 * Tests list administration through the service: CreateList with a type name and a field
 * definition, folder paths written with slashes or backslashes, content-type suffixes, AlterList,
 * and removal of a new list whose fields fail. Fields turns name/type pairs into SPListField
 * entries keyed "1", "2" and so on. It converts them with AdoNetCommon.convertTS2WSSFields into
 * the definition that CreateList and AlterList take. Folders reads the site's folder items of a
 * list to check which folders were made.
 */
using SharePointSite;
using Xunit;

namespace WSSConnector.Tests
{
    public class ListAdminTests : IClassFixture<SiteFixture>
    {
        readonly SiteFixture site;

        public ListAdminTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Pairs are read two at a time, so ("Amount", "Number", "Signed", "DateTime") gives keys
        /// "1" and "2". Each field's name fills all three name arguments.
        /// </summary>
        static string Fields(params string[] nameAndType)
        {
            ListFieldCollection fields = new ListFieldCollection();
            for (int i = 0; i < nameAndType.Length; i += 2)
                fields.SetItem((i / 2 + 1).ToString(), new SPListField(nameAndType[i], nameAndType[i], nameAndType[i], nameAndType[i + 1],
                    false, false, false, false, false, false, false, false, FieldClassification.BasicType));
            return AdoNetCommon.convertTS2WSSFields(fields, false);
        }

        [Theory]
        [InlineData("Custom List", "Budgets", WSSBaseType.CustomList)]
        [InlineData("Discussion Board", "Forum", WSSBaseType.DiscussionForum)]
        [InlineData("Document Library", "Contracts", WSSBaseType.DocumentLibrary)]
        public void CreateListAddsTheListWithItsNewFields(string type, string name, WSSBaseType expected)
        {
            ISharePointService service = site.Connect();
            // CreateList returns the opened record set. The new list then shows the requested
            // column types and the base type matching the type name.
            Assert.NotNull(service.CreateList(name, Fields("Amount", "Number", "Signed", "DateTime"), type));

            IEnumerator list = service.SetWSSObject(name);
            Assert.Equal("Number", list.ListFieldCollectionIP.GetItem("Amount").DataType);
            Assert.Equal("DateTime", list.ListFieldCollectionIP.GetItem("Signed").DataType);
            Assert.Equal((int)expected, service.GetListType(name));
        }

        [Fact]
        public void CreateListOpensAListThatExists()
        {
            ISharePointService service = site.Connect();
            int count = site.Server.Site.Lists.Count;
            // An existing list is opened, not created: the list count is unchanged, Amount is not
            // added, and the reader class follows the existing list rather than the requested
            // type.
            IEnumerator list = service.CreateList("Announcements", Fields("Amount", "Number"), "Document Library");
            Assert.IsType<SPRecordSet>(list);
            Assert.Equal(count, site.Server.Site.Lists.Count);
            Assert.Null(list.ListFieldCollectionIP.GetItem("Amount"));
        }

        [Fact]
        public void CreateListAndSetWSSObjectBuildFolderPaths()
        {
            ISharePointService service = site.Connect();
            // Docs/A/B creates the library Docs with folders A and A/B, and the path is appended
            // as the last object entry.
            Assert.IsType<SPDocLibrarySet>(service.CreateList("Docs/A/B", "", "Document Library"));
            Assert.Equal("Docs/A/B", service.GetWSSObjectName((int)service.GetWSSObjectCount() - 1));
            // Backslash and slash both separate folders, so Notes\X/Y becomes the list Notes with
            // folders X and X/Y.
            IEnumerator notes = service.CreateList("Notes\\X/Y", Fields("Amount", "Number"), "Custom List");
            Assert.Equal("Number", notes.ListFieldCollectionIP.GetItem("Amount").DataType);
            // Opening a missing folder of an existing list creates it, as the Notes folder list
            // below shows.
            Assert.NotNull(service.SetWSSObject("Notes/X/Z"));

            // A new session walks the existing folders again: "already exists" counts as success.
            ISharePointService again = site.Connect();
            Assert.NotNull(again.SetWSSObject("Docs/A/B"));
            Assert.NotNull(again.SetWSSObject("Notes/X/Y"));
            Assert.Null(again.SetWSSObject("Team Discussion/A"));

            Assert.Equal(new[] { "Docs/A", "Docs/A/B" }, Folders("Docs"));
            // Folders of a custom list sit under Lists/<name>, while those of a library sit
            // directly under its name.
            Assert.Equal(new[] { "Lists/Notes/X", "Lists/Notes/X/Y", "Lists/Notes/X/Z" }, Folders("Notes"));
        }

        [Fact]
        public void ContentTypeSuffixesNameNoListOrFolder()
        {
            SharePointService service = (SharePointService)site.Connect();
            // The '#Item' suffix names a content type, so the list is created as Ledger, and the
            // field name R&D keeps its '&'.
            Assert.NotNull(service.CreateList("Ledger#Item", Fields("R&D", "Number"), "Custom List"));
            Assert.Equal("Number", service.SetWSSObject("Ledger").ListFieldCollectionIP.GetItem("R&D").DataType);

            // The same folder opened without and then with a content type gets an entry for each.
            Assert.NotNull(service.SetWSSObject("Tasks/CT"));
            Assert.NotNull(service.SetWSSObject("Tasks/CT#Task"));
            // The '#Task' entry carries the content type ID of the Tasks list.
            Assert.Equal(site.Server.Site.List("Tasks").ContentTypeId, service.GetWSSObject("Tasks/CT#Task").contentTypeID);
            // A content type that the list does not have is opened as asked, and no folder is made.
            Assert.Contains("Content type not found", service.SetWSSObject("Tasks#No Such Type").GetErrorMessage());
            // Both opens of Tasks/CT share one folder, and the failed content type adds none.
            Assert.Equal(new[] { "Lists/Tasks/CT" }, Folders("Tasks"));
        }

        string[] Folders(string list)
        {
            return site.Server.Site.List(list).Items.FindAll(i => i.IsFolder).ConvertAll(i => i["FileRef"]).ToArray();
        }

        [Fact]
        public void AlterListAddsFieldsOrFailsForAnUnknownList()
        {
            ISharePointService service = site.Connect();
            IEnumerator tasks = service.AlterList("Tasks", Fields("Cost", "Currency"));
            Assert.Equal("Currency", tasks.ListFieldCollectionIP.GetItem("Cost").DataType);
            Assert.Equal("Currency", service.SetWSSObject("Tasks").ListFieldCollectionIP.GetItem("Cost").DataType);

            // A content-type entry alters its list and keeps the list's title.
            Assert.NotNull(service.AlterList("Tasks#Task", Fields("Hours", "Number")));
            Assert.Equal("Tasks", site.Server.Site.List("Tasks").Title);

            Assert.Null(service.AlterList("Nowhere", Fields("Cost", "Currency")));
            Assert.Contains("List does not exist", service.GetErrorMessage());
        }

        [Fact]
        public void CreateListDeletesTheNewListWhenItsFieldsFail()
        {
            ISharePointService service = site.Connect();
            // Adding a field named Title fails and the error names it. The list created just
            // before is removed, so neither FindList nor SetWSSObject finds it.
            Assert.Null(service.CreateList("Broken", Fields("Title", "Text"), "Custom List"));
            Assert.Contains("Title", service.GetErrorMessage());
            Assert.Null(site.Server.Site.FindList("Broken"));
            Assert.Null(service.SetWSSObject("Broken"));
        }
    }
}
