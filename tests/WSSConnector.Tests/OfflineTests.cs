// Tests of the jobs that need no site: the SPMisc helpers, AdoNetCommon, the object and field
// collections and the record look-ups.
using System;
using System.Xml;
using Xunit;

namespace WSSConnector.Tests
{
    /// <summary>
    /// No fixture is used and nothing connects. Each test builds its inputs in memory.
    /// </summary>
    public class OfflineTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for every test, so each test gets its own
        /// SPMisc.
        /// </summary>
        private readonly SPMisc misc = new SPMisc();

        /// <summary>
        /// Builds a field with the same internal and display name and the given data type,
        /// base-type flag and classification, which are what convertTS2WSSFields looks at.
        /// </summary>
        private static SPListField Field(string name, string dataType, bool fromBaseType, FieldClassification cls)
        {
            SPListField f = new SPListField(name, name, dataType, fromBaseType, false, false, false);
            f.Classification = cls;
            return f;
        }

        [Fact]
        public void GetSPValidFileName_CleansOnlyTheFilePart()
        {
            // The path (with its colon and dot) stays; invalid characters become '_', only the
            // last dot stays, trailing spaces go.
            Assert.Equal(@"C:\a.b\x_y_v1_z.txt", misc.GetSPValidFileName(@"C:\a.b\x#y.v1:z.txt  "));
        }

        [Fact]
        public void XMLInvalidCharReplace_EscapesEachCharOnce()
        {
            // Each character is escaped once: '&' is not escaped again after the others, so '<'
            // becomes "&lt;" and not "&amp;lt;".
            Assert.Equal("&lt;a &amp; &apos;b&apos;&gt;&quot;", misc.XMLInvalidCharReplace("<a & 'b'>\""));
        }

        [Fact]
        public void GetIDValue_Rules()
        {
            // The value inside Value is trimmed, so " 5 " gives "5". A FieldRef other than ID
            // gives "".
            Assert.Equal("5", misc.GetIDValue("<Where><Eq><FieldRef Name=\"ID\" /><Value Type=\"Counter\"> 5 </Value></Eq></Where>"));
            Assert.Equal("", misc.GetIDValue("<Where><Eq><FieldRef Name=\"Title\" /><Value Type=\"Text\">5</Value></Eq></Where>"));
            // A Value tag not right after the FieldRef is not taken.
            Assert.Equal("", misc.GetIDValue("<Where><Eq><FieldRef Name=\"ID\" /><Other></Other><Value Type=\"Counter\">5</Value></Eq></Where>"));
        }

        [Fact]
        public void IsNaturalNumber_Rules()
        {
            // Leading zeros are accepted ("007"), but zero itself ("0", "000") is not. Empty text,
            // signs, decimals and leading spaces are also rejected.
            Assert.True(misc.IsNaturalNumber("007"));
            foreach (string s in new[] { "", "0", "000", "+1", "-1", "1.5", " 1" })
                Assert.False(misc.IsNaturalNumber(s), s);
        }

        [Fact]
        public void ConvertTS2WSSFields_KeepsOnlyMatchingKnownFields()
        {
            ListFieldCollection fields = new ListFieldCollection();
            fields.SetItem("1", Field("Title", "Text", false, FieldClassification.BasicType));
            fields.SetItem("2", Field("Skipped", "Text", false, FieldClassification.DontCareType));
            fields.SetItem("3", Field("Base", "Text", true, FieldClassification.BasicType));
            fields.SetItem("4", Field("Odd", "NoSuchType", false, FieldClassification.BasicType));
            fields.SetItem("5", Field("Body", "Note", false, FieldClassification.RichTextType));

            // Only Title and Body remain. Skipped is DontCareType, Base comes from the base type
            // and Odd has an unknown data type. Text is written as Type 2 and Note as Type 3.
            Assert.Equal("<Field Name=\"Title\" Type=\"2\" /><Field Name=\"Body\" Type=\"3\" />",
                AdoNetCommon.convertTS2WSSFields(fields, false));
        }

        [Fact]
        public void ConvertToLocalTime_Rules()
        {
            // Text that does not parse as a date comes back unchanged.
            Assert.Equal("not a date", AdoNetCommon.convertToLocalTime("not a date", true));

            // The expected value converts noon UTC with the offset for that same date, so daylight
            // saving on the test machine is matched.
            DateTime local = TimeZoneInfo.ConvertTimeFromUtc(new DateTime(2024, 1, 1, 12, 0, 0, DateTimeKind.Utc), TimeZoneInfo.Local);
            TimeSpan off = TimeZoneInfo.Local.GetUtcOffset(local);
            string expected = local.ToString("yyyyMMdd HH:mm:ss");
            Assert.Equal(expected, AdoNetCommon.convertToLocalTime("2024-01-01T12:00:00Z", false));
            // The custom TimeSpan "hh" format drops the sign, so " -" or " +" is chosen separately
            // before the offset.
            Assert.Equal(expected + (off < TimeSpan.Zero ? " -" : " +") + off.ToString(@"hh\:mm"),
                AdoNetCommon.convertToLocalTime("2024-01-01T12:00:00Z", true));
        }

        [Fact]
        public void IsAttachmentsEnabled_OnlyTrue()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<List EnableAttachments=\"True\" />");
            // Only the exact text "True" counts; lower-case "true" and a missing attribute both
            // give false.
            Assert.True(AdoNetCommon.IsAttachmentsEnabled(doc));
            doc.LoadXml("<List EnableAttachments=\"true\" />");
            Assert.False(AdoNetCommon.IsAttachmentsEnabled(doc));
            doc.LoadXml("<List />");
            Assert.False(AdoNetCommon.IsAttachmentsEnabled(doc));
        }

        [Fact]
        public void RemoveObj_ByNameOrGuid_FirstMatchOnly()
        {
            WSSObjectCollection objs = new WSSObjectCollection(3);
            objs.Add(new WSSObject { name = "A", guid = "g1" });
            objs.Add(new WSSObject { name = "B", guid = "g2" });
            objs.Add(new WSSObject { name = "A", guid = "g3" });

            // "A" removes only the first A (g1), "g2" removes B by its guid and "none" changes
            // nothing, which leaves g3.
            objs.RemoveObj("A");
            objs.RemoveObj("g2");
            objs.RemoveObj("none");

            Assert.Single(objs);
            Assert.Equal("g3", ((WSSObject)objs[0]).guid);
        }

        [Fact]
        public void ListFieldCollection_Rules()
        {
            ListFieldCollection fields = new ListFieldCollection();
            SPListField title = new SPListField("Title0", "Title", "Text", false, false, false, false);
            title.IsMapped = true;
            fields.SetItem(title);
            fields.SetItem(new SPListField("Body0", "Body", "Note", false, false, false, false));

            // A value is set on the field with that display name.
            fields.SetItem("Title", "hello");
            Assert.Equal("hello", fields.GetItemByInternalName("Title0").Value);

            // ClearValues empties Value and ValueSet but keeps IsMapped.
            fields.ClearValues();
            Assert.Null(title.Value);
            Assert.False(title.ValueSet);
            Assert.True(title.IsMapped);

            // A field set again under its key replaces the old one in place.
            fields.SetItem(new SPListField("Title0", "Heading", "Text", false, false, false, false));
            Assert.Equal(2, fields.GetItemCount());
            Assert.Equal("Heading", fields.GetItem(0).DisplayName);
            // The replaced field's old display name no longer finds anything.
            Assert.Null(fields.GetItem("Title"));
        }

        [Fact]
        public void ListRecord_And_ListRecordTable_LookUps()
        {
            // ListRecord is keyed by internal name: a later field replaces an earlier one, and the
            // look-up is case-sensitive.
            ListRecord rec = new ListRecord();
            rec.SetItem(new SPListField("ID", "ID", "Counter", false, false, false, false));
            SPListField second = new SPListField("ID", "ID2", "Counter", false, false, false, false);
            rec.SetItem(second);
            Assert.Equal(1, rec.Count);
            Assert.Same(second, rec.GetItem("ID"));
            Assert.Null(rec.GetItem("id"));

            // ListRecordTable keeps both fields with the same key and returns the first.
            ListRecordTable table = new ListRecordTable();
            SPListField first = new SPListField("ID", "ID", "Counter", false, false, false, false);
            table.SetItem(first);
            table.SetItem(second);
            Assert.Equal(2, table.Count);
            Assert.Same(first, table.GetItem("ID"));
            Assert.Null(table.GetItem("id"));
        }

        [Fact]
        public void AdoNetListRecord_LookUps()
        {
            // ADONET.ListRecord also replaces by name, so the later value "b" wins. A missing name
            // gives null.
            ADONET.ListRecord rec = new ADONET.ListRecord();
            rec.SetItem(new ADONET.ListField("Title", "Title", "Title", "Text", false, "a"));
            rec.SetItem(new ADONET.ListField("Title", "Title", "Title", "Text", false, "b"));
            Assert.Equal(1, rec.Count);
            Assert.Equal("b", rec.GetItem("Title").Value);
            Assert.Null(rec.GetItem("Missing"));
        }
    }
}
