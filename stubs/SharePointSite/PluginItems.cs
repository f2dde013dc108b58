// Stand-in for a SharePoint (WSS 3.0) site: the plug-in service's list item operations (insert, insert
// into a folder) and item permissions (role → user list assignments per item), on the in-memory Site.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SharePointSite
{
    public partial class Site
    {
        /// <summary>Item permissions by "listId/itemId", then role name → user login names ("a;b").</summary>
        public readonly Dictionary<string, Dictionary<string, string>> ItemRoles = new Dictionary<string, Dictionary<string, string>>();
    }

    public partial class SiteServer
    {
        /// <summary>Inserts an item at the list root from a fragment of &lt;Field Name='..' Type='..'&gt;v&lt;/Field&gt;.</summary>
        [Op("eckWSSPlugin", "ListItemInsert")]
        string ListItemInsert(XmlElement op)
        {
            SPList l = Site.List(Arg(op, "listName"));
            XmlElement fields = op.OwnerDocument.CreateElement("Item");
            fields.InnerXml = Arg(op, "fieldsXml") ?? "";
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (XmlElement f in fields.ChildNodes.OfType<XmlElement>())
                values[f.GetAttribute("Name")] = f.InnerText;
            return InsertItem(l, l.RootUrl, values);
        }

        /// <summary>Inserts an item into a folder given as "listUrlName/A/B"; the folder must exist.</summary>
        [Op("eckWSSPlugin", "UpdateFolderListItems")]
        string UpdateFolderListItems(XmlElement op)
        {
            string sub = (Arg(op, "subFolder") ?? "").Replace('\\', '/').Trim('/');
            SPList l = Site.FindList(sub.Split('/')[0]) ?? Site.PluginList;
            if (l == null) return "List does not exist.";
            if (Arg(op, "opCode") != "New") return "Invalid operation " + Arg(op, "opCode") + ".";
            string folder = FolderPath(l, sub);
            if (folder != l.RootUrl && !l.Items.Any(i => i.IsFolder && i.Get("FileRef") == folder))
                return "The folder " + folder + " does not exist.";
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (XmlElement f in Entries(op, "fields"))
                values[Arg(f, "FieldName")] = Arg(f, "FieldValue") ?? "";
            return InsertItem(l, folder, values);
        }

        /// <summary>The new item's id, or the error text the plug-in answers instead.</summary>
        string InsertItem(SPList l, string folder, Dictionary<string, string> values)
        {
            int next = l.NextId;
            try
            {
                Item item = NewItem(l, folder, null);
                SetValues(l, item, values);
                return item["ID"];
            }
            catch (ItemError e)
            {
                l.Items.RemoveAll(i => i.Id == next);
                return e.Message;
            }
        }

        /// <summary>The users (login names, ';'-separated) that a role is given on an item.</summary>
        [Op("eckWSSPlugin", "GetRoleDefinitionUsers")]
        string GetRoleDefinitionUsers(XmlElement op)
        {
            SPList l = Site.List(Arg(op, "listName"));
            Dictionary<string, string> roles;
            string users;
            if (Site.ItemRoles.TryGetValue(l.Id + "/" + Arg(op, "itemId"), out roles) && roles.TryGetValue(Arg(op, "roleDefName"), out users))
                return Esc(users);
            return "";
        }

        /// <summary>Gives an item its own role assignments from the paired roleDefs and userLists entries.</summary>
        [Op("eckWSSPlugin", "SetListItemPermissions")]
        string SetListItemPermissions(XmlElement op)
        {
            SPList l = Site.List(Arg(op, "listName"));
            int id;
            if (!int.TryParse(Arg(op, "itemId"), out id) || l.Find(id) == null)
                return "Item " + Arg(op, "itemId") + " does not exist.";
            if (Arg(op, "securityMethod") == "0") return "";
            List<XmlElement> roleDefs = Entries(op, "roleDefs"), userLists = Entries(op, "userLists");
            Dictionary<string, string> roles = new Dictionary<string, string>();
            for (int k = 0; k < roleDefs.Count && k < userLists.Count; k++)
            {
                if (roleDefs[k].HasAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance")) continue;
                string role = roleDefs[k].InnerText;
                if (!Site.Roles.Any(r => r.Name == role)) return "Role definition " + role + " does not exist.";
                List<string> logins = new List<string>();
                foreach (string name in userLists[k].InnerText.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0))
                {
                    User u = Site.FindUser(name);
                    if (u == null) return "User " + name + " does not exist.";
                    logins.Add(u.LoginName);
                }
                roles[role] = string.Join(";", logins);
            }
            Site.ItemRoles[l.Id + "/" + id] = roles;
            return "";
        }

        /// <summary>The entries of an array argument.</summary>
        static List<XmlElement> Entries(XmlElement op, string name)
        {
            XmlElement first = Node(op, name);
            return first == null ? new List<XmlElement>() : ((XmlElement)first.ParentNode).ChildNodes.OfType<XmlElement>().ToList();
        }
    }
}
