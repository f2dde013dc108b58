// Stand-in for a SharePoint (WSS 3.0) site: the in-memory store of lists, fields, items, folders, files,
// users and roles that the stand-in's services read and change. Starts with a few seeded lists and users.
using System;
using System.Collections.Generic;
using System.Xml;

namespace SharePointSite
{
    /// <summary>One list item, document or folder: its values by field internal name, as the site shows them.</summary>
    public class Item : Dictionary<string, string>
    {
        public Dictionary<string, byte[]> Attachments = new Dictionary<string, byte[]>();
        public int Id { get { return int.Parse(this["ID"]); } }
        public bool IsFolder { get { return Get("FSObjType") == "1"; } }
        public string Get(string name) { string v; return TryGetValue(name, out v) ? v : null; }
    }

    public class SPList
    {
        public string Id, Title, RootUrl, ServerTemplate, FeatureId, ContentTypeName, ContentTypeId;
        public int BaseType, Version = 1, NextId = 1;
        public readonly XmlDocument Doc = new XmlDocument();
        public readonly List<XmlElement> Fields = new List<XmlElement>();
        public readonly List<Item> Items = new List<Item>();

        public bool IsLibrary { get { return BaseType == 1; } }
        public string DefaultViewUrl { get { return "/" + RootUrl + (IsLibrary ? "/Forms/AllItems.aspx" : "/AllItems.aspx"); } }

        public XmlElement Field(string name)
        {
            return Fields.Find(f => f.GetAttribute("Name") == name);
        }

        public Item Find(int id)
        {
            return Items.Find(i => i.Id == id);
        }

        /// <summary>Adds a field given as "Name|DisplayName|Type|Attr=Value ...".</summary>
        public void AddField(string spec)
        {
            string[] parts = spec.Split('|');
            XmlElement f = Doc.CreateElement("Field");
            f.SetAttribute("Name", parts[0]);
            f.SetAttribute("DisplayName", parts[1]);
            f.SetAttribute("Type", parts[2]);
            if (parts.Length > 3)
                foreach (string a in parts[3].Split(' '))
                    f.SetAttribute(a.Substring(0, a.IndexOf('=')), a.Substring(a.IndexOf('=') + 1));
            Fields.Add(f);
        }
    }

    public class User
    {
        public int Id;
        public string Name, LoginName, Email;
        public string Lookup { get { return Id + ";#" + Name; } }
    }

    public class Role
    {
        public string Name, Description;
        public long Mask;
    }

    public partial class Site
    {
        public readonly List<Role> Roles = new List<Role>();
        /// <summary>The list that the plug-in's GetSiteAndListNames chose for its following calls.</summary>
        public SPList PluginList;
        public readonly List<SPList> Lists = new List<SPList>();
        public readonly List<User> Users = new List<User>();
        /// <summary>Bytes of documents, versions and attachments by server-relative path (no leading '/').</summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The user that every change is made as: the stand-in does not authenticate.</summary>
        public User CurrentUser { get { return Users[0]; } }

        static readonly string[] CommonHead = {
            "ID|ID|Counter|ReadOnly=TRUE PrimaryKey=TRUE FromBaseType=TRUE",
            "ContentTypeId|Content Type ID|ContentTypeId|Hidden=TRUE ReadOnly=TRUE FromBaseType=TRUE",
            "ContentType|Content Type|Text|Hidden=TRUE FromBaseType=TRUE" };
        static readonly string[] ItemTail = {
            "Modified|Modified|DateTime|ReadOnly=TRUE FromBaseType=TRUE",
            "Created|Created|DateTime|ReadOnly=TRUE FromBaseType=TRUE",
            "Author|Created By|User|ReadOnly=TRUE FromBaseType=TRUE",
            "Editor|Modified By|User|ReadOnly=TRUE FromBaseType=TRUE",
            "Attachments|Attachments|Attachments|FromBaseType=TRUE",
            "LinkTitle|Title|Computed|ReadOnly=TRUE FromBaseType=TRUE",
            "FileRef|URL Path|Lookup|ReadOnly=TRUE Hidden=TRUE FromBaseType=TRUE",
            "FileDirRef|Path|Lookup|ReadOnly=TRUE Hidden=TRUE FromBaseType=TRUE",
            "FSObjType|Item Type|Lookup|ReadOnly=TRUE Hidden=TRUE FromBaseType=TRUE" };
        static readonly string[] DocumentTail = {
            "Created|Created|DateTime|ReadOnly=TRUE FromBaseType=TRUE",
            "Modified|Modified|DateTime|ReadOnly=TRUE FromBaseType=TRUE",
            "Author|Created By|User|ReadOnly=TRUE FromBaseType=TRUE",
            "Editor|Modified By|User|ReadOnly=TRUE FromBaseType=TRUE",
            "FileRef|URL Path|Lookup|ReadOnly=TRUE FromBaseType=TRUE",
            "FileDirRef|Path|Lookup|ReadOnly=TRUE Hidden=TRUE FromBaseType=TRUE",
            "Created_x0020_Date|Created|Lookup|ReadOnly=TRUE FromBaseType=TRUE",
            "Last_x0020_Modified|Modified|Lookup|ReadOnly=TRUE FromBaseType=TRUE",
            "FSObjType|Item Type|Lookup|ReadOnly=TRUE Hidden=TRUE FromBaseType=TRUE",
            "FileLeafRef|Name|File|FromBaseType=TRUE",
            "_CheckinComment|Check In Comment|Lookup|ReadOnly=TRUE FromBaseType=TRUE",
            "_UIVersionString|Version|Text|ReadOnly=TRUE FromBaseType=TRUE",
            "LinkFilename|Name|Computed|ReadOnly=TRUE FromBaseType=TRUE" };

        /// <summary>The template of each list type: base type, feature id, content type and its id.</summary>
        public static readonly Dictionary<int, string[]> Templates = new Dictionary<int, string[]>
        {
            { 100, new[] { "0", "00bfea71-de22-43b2-a848-c05709900100", "Item", "0x0100" } },
            { 101, new[] { "1", "00bfea71-e717-4e80-aa17-d0c71b360101", "Document", "0x0101" } },
            { 104, new[] { "0", "00bfea71-d1ce-42de-9c63-a44004ce0104", "Announcement", "0x0104" } },
            { 107, new[] { "0", "00bfea71-a83e-497e-9ba0-7a5c597d0107", "Task", "0x0108" } },
            { 108, new[] { "3", "00bfea71-6a49-43fa-b535-d15c05500108", "Discussion", "0x012002" } },
            { 119, new[] { "1", "00bfea71-c796-4402-9f2f-0eb9a6e71b18", "Wiki Page", "0x010108" } },
        };

        /// <summary>Creates a list from a template with the common fields around the extra ones.</summary>
        public SPList AddList(string title, int template, params string[] fields)
        {
            // A template number missing from Templates still gives a list: it is built as a
            // generic list (100) but keeps its own number as ServerTemplate, whereas a real site
            // refuses to create a list from a template it does not have.
            string[] t = Templates.ContainsKey(template) ? Templates[template] : Templates[100];
            SPList list = new SPList();
            list.Id = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            list.Title = title;
            list.BaseType = int.Parse(t[0]);
            list.ServerTemplate = template.ToString();
            list.FeatureId = t[1];
            list.ContentTypeName = t[2];
            list.ContentTypeId = t[3] + "00" + Guid.NewGuid().ToString("N").ToUpperInvariant();
            list.RootUrl = (list.IsLibrary ? "" : "Lists/") + title.Replace(" ", "");
            if (list.IsLibrary) list.RootUrl = title;
            foreach (string f in CommonHead) list.AddField(f);
            if (!list.IsLibrary) list.AddField("Title|" + (template == 108 ? "Subject" : "Title") + "|Text|FromBaseType=TRUE");
            foreach (string f in fields) list.AddField(f);
            foreach (string f in list.IsLibrary ? DocumentTail : ItemTail) list.AddField(f);
            Lists.Add(list);
            return list;
        }

        public static Site CreateSeeded()
        {
            Site site = new Site();
            site.Users.Add(new User { Id = 1, Name = "Administrator", LoginName = "SITE\\administrator", Email = "administrator@site.test" });
            site.Users.Add(new User { Id = 2, Name = "John Doe", LoginName = "SITE\\jdoe", Email = "jdoe@site.test" });
            site.Users.Add(new User { Id = 3, Name = "Bob Smith", LoginName = "SITE\\bob", Email = "bob@site.test" });
            // Only three role definitions are seeded, while a new WSS 3.0 site also has Design and
            // Limited Access.
            site.Roles.Add(new Role { Name = "Full Control", Description = "Has full control.", Mask = long.MaxValue });
            site.Roles.Add(new Role { Name = "Contribute", Description = "Can view, add, update, and delete.", Mask = 1011030767 });
            site.Roles.Add(new Role { Name = "Read", Description = "Can view only.", Mask = 138612833 });
            SPList categories = site.AddList("Categories", 100);
            site.AddList("Announcements", 104,
                "Body|Body|Note|RichText=TRUE FromBaseType=TRUE",
                "Expires|Expires|DateTime|FromBaseType=TRUE",
                "Category|Category|Lookup|ShowField=Title List=" + categories.Id);
            site.AddList("Tasks", 107,
                "Priority|Priority|Choice|FromBaseType=TRUE",
                "Status|Status|Choice|FromBaseType=TRUE",
                "PercentComplete|% Complete|Number|FromBaseType=TRUE",
                "AssignedTo|Assigned To|User|FromBaseType=TRUE",
                "Body|Description|Note|RichText=TRUE FromBaseType=TRUE",
                "DueDate|Due Date|DateTime|FromBaseType=TRUE");
            site.AddList("Team Discussion", 108,
                "Body|Body|Note|RichText=TRUE FromBaseType=TRUE");
            site.AddList("Shared Documents", 101,
                "Title|Title|Text|FromBaseType=TRUE");
            site.AddList("Wiki Pages", 119,
                "WikiField|Wiki Content|Note|RichText=TRUE FromBaseType=TRUE");
            return site;
        }

        /// <summary>A list by its id (with or without braces, any case), its title or its URL name.</summary>
        public SPList FindList(string name)
        {
            if (name == null) return null;
            string key = name.Trim('{', '}', '/');
            return Lists.Find(l => string.Equals(l.Id.Trim('{', '}'), key, StringComparison.OrdinalIgnoreCase))
                ?? Lists.Find(l => l.Title == name)
                ?? Lists.Find(l => string.Equals(l.RootUrl, key, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(l.RootUrl.Substring(l.RootUrl.LastIndexOf('/') + 1), key, StringComparison.OrdinalIgnoreCase));
        }

        public SPList List(string name)
        {
            SPList list = FindList(name);
            if (list == null)
                throw new SoapFault("List does not exist.", "List does not exist. The page you selected contains a list that does not exist. 0x82000006");
            return list;
        }

        public User FindUser(string idOrName)
        {
            if (idOrName == null) return null;
            string key = idOrName.Contains(";#") ? idOrName.Substring(0, idOrName.IndexOf(";#")) : idOrName;
            return Users.Find(u => u.Id.ToString() == key)
                ?? Users.Find(u => string.Equals(u.Name, key, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(u.LoginName, key, StringComparison.OrdinalIgnoreCase));
        }

        public byte[] GetFileBytes(string path)
        {
            byte[] content;
            return Files.TryGetValue(path.TrimStart('/'), out content) ? content : null;
        }

        public static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
