/*
 * Calls WSSUtilities against the fixture's site by URL, with or without a user and password, and
 * checks the roles, groups, permission masks and list titles it gives back. A failing call returns
 * false, null or an empty string and leaves a message for GetErrorMessage. After a run of
 * successful calls the message is empty. The site is shared by every test in the class, so each
 * test uses its own role and group names.
 */
using System.Collections;
using Xunit;

namespace WSSConnector.Tests
{
    public class UtilityTests : IClassFixture<SiteFixture>
    {
        readonly SiteFixture site;
        readonly WSSUtilities utils = new WSSUtilities();

        public UtilityTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void AddRoleGivesItsMaskAndListsIt()
        {
            // The mask given to AddRole is read back unchanged as a string.
            Assert.True(utils.AddRole(site.Url, "Reviewers", "Can review.", 138612801, "SITE\\bob", "pw"));
            Assert.Equal("138612801", utils.GetPermissionMask(site.Url, "Reviewers", "SITE\\bob", "pw"));
            Assert.Contains("Reviewers", utils.GetGroupsFromSite(site.Url, "SITE\\bob", "pw"));
            Assert.Equal("", utils.GetErrorMessage());
        }

        [Fact]
        public void AddPermissionChangesTheMaskOfARoleOnTheWeb()
        {
            Assert.True(utils.AddRole(site.Url, "Auditors", "", 1));
            Assert.True(utils.AddPermission(site.Url, "", "Web", "Auditors", "role", 134287360));
            Assert.Equal("134287360", utils.GetPermissionMask(site.Url, "Auditors"));
            // Changing the Auditors mask leaves the Contribute mask as it was.
            Assert.Equal("1011030767", utils.GetPermissionMask(site.Url, "Contribute"));
            // An entry granted to a user has no role name and is passed over.
            Assert.True(utils.AddPermission(site.Url, "", "Web", "SITE\\bob", "user", 1));
            Assert.Equal("134287360", utils.GetPermissionMask(site.Url, "Auditors"));
            Assert.Equal("", utils.GetErrorMessage());
        }

        [Fact]
        public void AddsGroupsAndMembersAndListsTheGroups()
        {
            // The site starts with no cross-site groups. The two added below are listed in the
            // order they were added.
            Assert.Empty(utils.GetCrossSiteGroupsFromSite(site.Url));
            Assert.True(utils.AddGroup(site.Url, "Editors", "SITE\\jdoe", "user", "SITE\\jdoe", "Edit pages", "SITE\\bob", "pw"));
            Assert.True(utils.AddGroup(site.Url, "Sub Editors", "Editors", "group", "SITE\\bob", ""));
            Assert.True(utils.AddUserToGroup(site.Url, "Editors", "New Person", "SITE\\new", "new@site.test", ""));
            Assert.True(utils.AddGroupToRole(site.Url, "Contribute", "Editors", "SITE\\bob", "pw"));
            Assert.True(utils.AddUserToRole(site.Url, "Read", "Bob Smith", "SITE\\bob", "", ""));
            Assert.Equal(new[] { "Editors", "Sub Editors" }, utils.GetCrossSiteGroupsFromSite(site.Url, "SITE\\bob", "pw"));
            Assert.Equal("", utils.GetErrorMessage());
        }

        [Fact]
        public void GetListCollectionGivesTheListTitles()
        {
            ArrayList titles = null;
            Assert.True(utils.GetListCollection(site.Url, "SITE\\bob", "pw", ref titles));
            Assert.Contains("Announcements", titles.ToArray());
            Assert.Contains("Shared Documents", titles.ToArray());
            Assert.True(utils.GetListCollection(site.Url, ref titles));
            // Without credentials, the title count equals the number of lists on the server.
            Assert.Equal(site.Server.Site.Lists.Count, titles.Count);
        }

        [Fact]
        public void FailingCallsGiveFalseOrNothingAndAMessage()
        {
            Assert.False(utils.AddUserToRole(site.Url, "No Such Role", "Bob Smith", "SITE\\bob", "", ""));
            // The message names the missing role and begins with the class tag.
            Assert.Contains("No Such Role", utils.GetErrorMessage());
            Assert.StartsWith("[Connector, WSSUtilities]", utils.GetErrorMessage());
            Assert.False(utils.AddGroupToRole(site.Url, "Read", "No Such Group"));
            Assert.False(utils.AddRole(site.Url, "Read", "again", 1));
            Assert.False(utils.AddPermission(site.Url, "", "Web", "No Such Role", "role", 1));
            Assert.NotEqual("", utils.GetErrorMessage());
            // An unknown role gives "" from GetPermissionMask without leaving any message.
            Assert.Equal("", utils.GetPermissionMask(site.Url, "No Such Role"));
            Assert.Equal("", utils.GetErrorMessage());

            // The tests expect every call to this address to fail.
            string dead = "http://127.0.0.1:9";
            Assert.Null(utils.GetGroupsFromSite(dead));
            Assert.NotEqual("", utils.GetErrorMessage());
            ArrayList titles = new ArrayList { "kept" };
            // On failure the list passed by ref is left as it was.
            Assert.False(utils.GetListCollection(dead, ref titles));
            Assert.Equal(new ArrayList { "kept" }, titles);
            Assert.Equal("", utils.GetPermissionMask(dead, "Read"));
            Assert.NotEqual("", utils.GetErrorMessage());
        }
    }
}
