/*
 * Drives a discussion board through the record set, where SetResponse sets the thread level each
 * call works on. The tests use 2 for topics, 4 for responses and 8 for replies. Insert and Fetch
 * both set the level first, so every insert, query and fetch runs at the intended level. The tests
 * check that each level reads back its own ID, body, author and FOLDERPATH. They also check that
 * updates and deletes touch only the targeted item, and that a non-numeric ID is refused.
 */
using System.Data;
using Xunit;

namespace WSSConnector.Tests
{
    public class DiscussionTests : IClassFixture<SiteFixture>
    {
        /// <summary>
        /// CAML filter on the ID counter; string.Format puts the item ID in place of {0}.
        /// </summary>
        const string ById = "<Where><Eq><FieldRef Name=\"ID\" /><Value Type=\"Counter\">{0}</Value></Eq></Where>";
        readonly SiteFixture site;

        public DiscussionTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// When a parent is given, its ID is written to the ID field before the insert, which ties
        /// the new entry under it. QueryTSItem then reloads the item, so its body and new ID can be
        /// read back.
        /// </summary>
        static string Insert(IEnumerator rs, int level, string parent, string subject, string body)
        {
            IListFieldCollection f = rs.ListFieldCollectionIP;
            rs.SetResponse(level);
            if (parent != null) f.SetItem("ID", parent);
            f.SetItem("Subject", subject);
            f.SetItem("Body", body);
            Assert.Equal(0, rs.Insert());
            Assert.IsType<DataRow>(rs.QueryTSItem());
            Assert.Equal(body, f.GetItem("Body").Value);
            return (string)f.GetItem("ID").Value;
        }

        /// <summary>
        /// Returns the first matching row, or null when none matches. OpenRecordSet must come after
        /// Query and before FetchNextItem.
        /// </summary>
        static DataRow Fetch(IEnumerator rs, int level, string where)
        {
            rs.SetResponse(level);
            rs.SetXMLQuery(where);
            Assert.Equal(0, rs.Query());
            rs.OpenRecordSet();
            return (DataRow)rs.FetchNextItem();
        }

        [Fact]
        public void InsertsAndReadsEachLevelOfAThread()
        {
            IEnumerator rs = site.Connect().SetWSSObject("Team Discussion");
            IListFieldCollection f = rs.ListFieldCollectionIP;
            string topic = Insert(rs, 2, null, "Plan", "topic text");
            string response = Insert(rs, 4, topic, "Plan", "response text");
            string reply = Insert(rs, 8, response, "Plan", "reply text");

            string bySubject = "<Where><Eq><FieldRef Name=\"Title\" /><Value Type=\"Text\">Plan</Value></Eq></Where>";
            // Each triple holds a level, the ID expected at that level and the body expected
            // there.
            foreach (var level in new[] { new[] { "2", topic, "topic text" }, new[] { "4", response, "response text" }, new[] { "8", reply, "reply text" } })
            {
                DataRow row = Fetch(rs, int.Parse(level[0]), bySubject);
                Assert.Equal(level[1], row["ID"]);
                Assert.Equal(level[2], f.GetItem("Body").Value);
                Assert.Equal("Administrator", f.GetItem("Created By").Value);
                // A topic has an empty FOLDERPATH. Responses and replies sit in a folder named
                // after the topic ID plus '_.000', so topic 5 gives /5_.000.
                Assert.Equal(level[0] == "2" ? "" : "/" + topic + "_.000", f.GetItem("FOLDERPATH").Value);
                // Only one item per level matches the subject, so a second fetch returns null.
                Assert.Null(rs.FetchNextItem());
            }
        }
    
        [Fact]
        public void UpdatesAndDeletesATopicAndAResponse()
        {
            IEnumerator rs = site.Connect().SetWSSObject("Team Discussion");
            IListFieldCollection f = rs.ListFieldCollectionIP;
            string topic = Insert(rs, 2, null, "Draft", "old topic");
            string response = Insert(rs, 4, topic, "Draft", "old response");

            foreach (var item in new[] { new[] { "2", topic }, new[] { "4", response } })
            {
                int level = int.Parse(item[0]);
                Assert.NotNull(Fetch(rs, level, string.Format(ById, item[1])));
                f.SetItem("Body", "new " + item[1]);
                Assert.Equal(0, rs.Update());
                rs.QueryTSItem();
                Assert.Equal("new " + item[1], f.GetItem("Body").Value);
                Assert.Equal(item[1], f.GetItem("ID").Value);
            }
            // The response is deleted before the topic. Each is then checked gone by fetching its
            // ID at its own level.
            foreach (var item in new[] { new[] { "4", response }, new[] { "2", topic } })
            {
                int level = int.Parse(item[0]);
                rs.SetResponse(level);
                f.SetItem("ID", item[1]);
                Assert.Equal(0, rs.Delete());
                Assert.Null(Fetch(rs, level, string.Format(ById, item[1])));
            }
        }
    
        [Fact]
        public void FetchGivesTheTopicFolderOfAReplyWhereTheBoardUrlIsNotItsTitle()
        {
            // The board's title 'Q and A' differs from its URL, yet FOLDERPATH must still be built
            // from the topic ID.
            site.Server.Site.AddList("Q and A", 108, "Body|Body|Note|RichText=TRUE FromBaseType=TRUE");
            IEnumerator rs = site.Connect().SetWSSObject("Q and A");
            string topic = Insert(rs, 2, null, "Why", "topic");
            string response = Insert(rs, 4, topic, "Why", "response");
            Assert.NotNull(Fetch(rs, 4, string.Format(ById, response)));
            Assert.Equal("/" + topic + "_.000", rs.ListFieldCollectionIP.GetItem("FOLDERPATH").Value);
        }

        [Fact]
        public void QueryRefusesANonNumericId()
        {
            IEnumerator rs = site.Connect().SetWSSObject("Team Discussion");
            rs.SetResponse(2);
            // 'x1' cannot be a counter value, so Query returns -1 and names the ID column in its
            // error.
            rs.SetXMLQuery(string.Format(ById, "x1"));
            Assert.Equal(-1, rs.Query());
            Assert.Contains("\"ID\" column cannot be mapped", rs.GetErrorMessage());
        }
    }
}
