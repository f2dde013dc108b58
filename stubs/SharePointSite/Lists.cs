// Stand-in for a SharePoint (WSS 3.0) site: the Lists service's reading and item operations, and the
// connection calls of the Webs, UserGroup and plug-in services, answered from the in-memory Site.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace SharePointSite
{
    public partial class SiteServer
    {
        const string RowsetNs = "xmlns:s=\"uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882\" xmlns:dt=\"uuid:C2F41010-65B3-11d1-A29F-00AA00C14882\" xmlns:rs=\"urn:schemas-microsoft-com:rowset\" xmlns:z=\"#RowsetSchema\"";
        /// <summary>Fields whose row values carry the item id in front, "id;#value".</summary>
        static readonly string[] IdPrefixed = { "FileRef", "FileDirRef", "FileLeafRef", "FSObjType", "Created_x0020_Date", "Last_x0020_Modified", "_CheckinComment" };

        [Op("Lists", "GetListCollection")]
        string GetListCollection(XmlElement op)
        {
            StringBuilder sb = new StringBuilder("<Lists xmlns=\"" + SoapNs + "\">");
            foreach (SPList l in Site.Lists)
                sb.Append(ListElement(l, false));
            return sb.Append("</Lists>").ToString();
        }

        [Op("Lists", "GetList")]
        string GetList(XmlElement op)
        {
            return ListElement(Site.List(Arg(op, "listName")), true);
        }

        string ListElement(SPList l, bool withFields)
        {
            string xml = "<List DocTemplateUrl=\"\" DefaultViewUrl=\"" + Esc(l.DefaultViewUrl) + "\" ID=\"" + l.Id + "\" Title=\"" + Esc(l.Title)
                + "\" Description=\"\" Name=\"" + l.Id + "\" BaseType=\"" + l.BaseType + "\" FeatureId=\"" + l.FeatureId + "\" ServerTemplate=\"" + l.ServerTemplate
                + "\" Version=\"" + l.Version + "\" RootFolder=\"/" + Esc(l.RootUrl) + "\" EnableAttachments=\"" + (l.IsLibrary ? "False" : "True")
                + "\" ItemCount=\"" + l.Items.Count + "\"";
            return withFields ? xml + " xmlns=\"" + SoapNs + "\">" + FieldsElement(l) + "</List>" : xml + " />";
        }

        static string FieldsElement(SPList l)
        {
            StringBuilder sb = new StringBuilder("<Fields>");
            foreach (XmlElement f in l.Fields) sb.Append(f.OuterXml);
            return sb.Append("</Fields>").ToString();
        }

        [Op("Lists", "GetListContentTypes")]
        string GetListContentTypes(XmlElement op)
        {
            SPList l = Site.List(Arg(op, "listName"));
            return "<ContentTypes xmlns=\"" + SoapNs + "\"><ContentType Name=\"" + Esc(l.ContentTypeName) + "\" ID=\"" + l.ContentTypeId + "\" Description=\"\" /></ContentTypes>";
        }

        [Op("Lists", "GetListContentType")]
        string GetListContentType(XmlElement op)
        {
            SPList l = Site.List(Arg(op, "listName"));
            if (Arg(op, "contentTypeId") != l.ContentTypeId)
                throw new SoapFault("Content type not found.", "The content type " + Arg(op, "contentTypeId") + " is not in the list " + l.Title + ".");
            return "<ContentType ID=\"" + l.ContentTypeId + "\" Name=\"" + Esc(l.ContentTypeName) + "\" xmlns=\"" + SoapNs + "\">" + FieldsElement(l) + "</ContentType>";
        }

        [Op("Webs", "GetContentTypes")]
        string GetContentTypes(XmlElement op)
        {
            StringBuilder sb = new StringBuilder("<ContentTypes xmlns=\"" + SoapNs + "\">");
            foreach (string[] t in Site.Templates.Values)
                sb.Append("<ContentType Name=\"" + t[2] + "\" ID=\"" + t[3] + "\" />");
            return sb.Append("</ContentTypes>").ToString();
        }

        [Op("UserGroup", "GetAllUserCollectionFromWeb")]
        string GetAllUserCollectionFromWeb(XmlElement op)
        {
            StringBuilder sb = new StringBuilder("<GetAllUserCollectionFromWeb xmlns=\"" + DirectoryNs + "\"><Users>");
            foreach (User u in Site.Users)
                sb.Append("<User ID=\"" + u.Id + "\" Name=\"" + Esc(u.Name) + "\" LoginName=\"" + Esc(u.LoginName) + "\" Email=\"" + Esc(u.Email) + "\" Notes=\"\" IsSiteAdmin=\"" + (u.Id == 1 ? "True" : "False") + "\" IsDomainGroup=\"False\" />");
            return sb.Append("</Users></GetAllUserCollectionFromWeb>").ToString();
        }

        [Op("eckWSSPlugin", "GetRoleDefinitions")]
        string GetRoleDefinitions(XmlElement op)
        {
            return string.Concat(Site.Roles.Select(r => "<string>" + Esc(r.Name) + "</string>"));
        }

        /// <summary>Sets the list that the plug-in's following list calls work on.</summary>
        [Op("eckWSSPlugin", "GetSiteAndListNames")]
        string GetSiteAndListNames(XmlElement op)
        {
            Site.PluginList = Site.List(Arg(op, "listName"));
            return null;
        }

        [Op("Lists", "GetListItems")]
        string GetListItems(XmlElement op)
        {
            SPList l = Site.List(Arg(op, "listName"));
            XmlElement query = Node(op, "query"), viewFields = Node(op, "viewFields"), options = Node(op, "queryOptions");
            XmlElement where = query == null ? null : query["Where"];
            XmlElement orderBy = query == null ? null : query["OrderBy"];
            string folder = l.RootUrl;
            bool recursive = false;
            if (options != null)
            {
                XmlElement f = options["Folder"];
                if (f != null && f.InnerText.Trim().Length > 0) folder = FolderPath(l, f.InnerText);
                XmlElement scope = options["ViewAttributes"];
                // Any scope that starts with "Recursive" leaves folders out here, "RecursiveAll"
                // included. In SharePoint, "RecursiveAll" returns the folders along with the
                // files.
                recursive = scope != null && scope.GetAttribute("Scope").StartsWith("Recursive");
            }
            IEnumerable<Item> rows = l.Items.Where(i => recursive
                ? (i.Get("FileDirRef") == folder || i.Get("FileDirRef").StartsWith(folder + "/")) && !i.IsFolder
                : i.Get("FileDirRef") == folder);
            rows = rows.Where(i => where == null || Matches(l, where, i));
            if (orderBy != null)
                foreach (XmlElement by in orderBy.ChildNodes.OfType<XmlElement>().Reverse())
                {
                    string name = by.GetAttribute("Name");
                    // Values are sorted as text here, whatever the field's type, so "10" comes
                    // before "9". SharePoint orders number and date fields by value.
                    rows = by.GetAttribute("Ascending") == "FALSE" ? rows.OrderByDescending(i => i.Get(name)) : rows.OrderBy(i => i.Get(name));
                }
            int limit;
            // With no positive rowLimit, every matching row is returned here. SharePoint falls
            // back to the row limit of the list's default view.
            if (int.TryParse(Arg(op, "rowLimit"), out limit) && limit > 0) rows = rows.Take(limit);
            List<string> names = viewFields == null ? null : viewFields.ChildNodes.OfType<XmlElement>().Select(e => e.GetAttribute("Name")).ToList();
            // Without view fields, each stored value of the item is sent here. SharePoint returns
            // the fields of the list's default view instead.
            if (names != null && names.Count == 0) names = null;
            List<Item> result = rows.ToList();
            StringBuilder sb = new StringBuilder("<listitems " + RowsetNs + " xmlns=\"" + SoapNs + "\"><rs:data ItemCount=\"" + result.Count + "\">");
            foreach (Item i in result) sb.Append(Row(i, names));
            return sb.Append("</rs:data></listitems>").ToString();
        }

        /// <summary>The server-relative path of a folder named in a query's Folder option.</summary>
        static string FolderPath(SPList l, string folder)
        {
            string f = folder.Replace('\\', '/').Trim('/');
            string leaf = l.RootUrl.Substring(l.RootUrl.LastIndexOf('/') + 1);
            if (f == l.RootUrl || f.StartsWith(l.RootUrl + "/")) return f;
            if (f == leaf || f.StartsWith(leaf + "/")) return l.RootUrl + f.Substring(leaf.Length);
            return l.RootUrl + "/" + f;
        }

        /// <summary>A z:row with the item's values; with view fields, those and the ones every row carries.</summary>
        static string Row(Item i, List<string> names)
        {
            StringBuilder sb = new StringBuilder("<z:row");
            foreach (KeyValuePair<string, string> v in i)
            {
                if (names != null && !names.Contains(v.Key) && !new[] { "ID", "ContentTypeId", "ContentType", "FileRef", "FileDirRef", "FSObjType" }.Contains(v.Key))
                    continue;
                string value = IdPrefixed.Contains(v.Key) ? i.Id + ";#" + v.Value : v.Value;
                sb.Append(" ows_" + v.Key + "=\"" + Esc(value) + "\"");
            }
            return sb.Append(" />").ToString();
        }

        /// <summary>Evaluates a CAML Where (or one of its conditions) against an item.</summary>
        bool Matches(SPList l, XmlElement cond, Item item)
        {
            List<XmlElement> children = cond.ChildNodes.OfType<XmlElement>().ToList();
            switch (cond.LocalName)
            {
                case "Where": return children.Count == 0 || Matches(l, children[0], item);
                case "And": return children.All(x => Matches(l, x, item));
                case "Or": return children.Any(x => Matches(l, x, item));
            }
            XmlElement fieldRef = cond["FieldRef"], valueNode = cond["Value"];
            string actual = item.Get(fieldRef.GetAttribute("Name"));
            if (cond.LocalName == "IsNull") return string.IsNullOrEmpty(actual);
            if (cond.LocalName == "IsNotNull") return !string.IsNullOrEmpty(actual);
            if (actual == null) return cond.LocalName == "Neq";
            if (actual.Contains(";#") && char.IsDigit(actual[0]))
                actual = fieldRef.GetAttribute("LookupId") == "TRUE" ? actual.Substring(0, actual.IndexOf(";#")) : actual.Substring(actual.IndexOf(";#") + 2);
            actual = actual.TrimStart('/');
            string expected = valueNode.InnerText.Trim().TrimStart('/');
            int c = Compare(actual, expected, valueNode.GetAttribute("Type"));
            switch (cond.LocalName)
            {
                case "Eq": return c == 0;
                case "Neq": return c != 0;
                case "Gt": return c > 0;
                case "Geq": return c >= 0;
                case "Lt": return c < 0;
                case "Leq": return c <= 0;
                case "Contains": return actual.IndexOf(expected, StringComparison.OrdinalIgnoreCase) >= 0;
                case "BeginsWith": return actual.StartsWith(expected, StringComparison.OrdinalIgnoreCase);
            }
            throw new SoapFault("Unsupported query element <" + cond.LocalName + ">.");
        }

        static int Compare(string actual, string expected, string type)
        {
            double a, e;
            DateTime da, de;
            if ((type == "Counter" || type == "Integer" || type == "Number" || type == "Currency")
                && double.TryParse(actual, NumberStyles.Float, CultureInfo.InvariantCulture, out a)
                && double.TryParse(expected, NumberStyles.Float, CultureInfo.InvariantCulture, out e))
                return a.CompareTo(e);
            // Dates are compared with their time of day here. SharePoint ignores the time unless
            // the Value carries IncludeTimeValue="TRUE".
            if (type == "DateTime" && DateTime.TryParse(actual, CultureInfo.InvariantCulture, DateTimeStyles.None, out da)
                && DateTime.TryParse(expected, CultureInfo.InvariantCulture, DateTimeStyles.None, out de))
                return da.CompareTo(de);
            return string.Compare(actual, expected, StringComparison.OrdinalIgnoreCase);
        }

        [Op("Lists", "UpdateListItems")]
        string UpdateListItems(XmlElement op)
        {
            SPList l = Site.List(Arg(op, "listName"));
            XmlElement batch = Node(op, "updates");
            string root = batch.HasAttribute("RootFolder") ? FolderPath(l, batch.GetAttribute("RootFolder")) : l.RootUrl;
            StringBuilder sb = new StringBuilder("<Results xmlns=\"" + SoapNs + "\">");
            foreach (XmlElement method in batch.ChildNodes.OfType<XmlElement>().Where(m => m.LocalName == "Method"))
            {
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (XmlElement f in method.ChildNodes.OfType<XmlElement>())
                    values[f.GetAttribute("Name")] = f.InnerText;
                string cmd = method.GetAttribute("Cmd");
                sb.Append("<Result ID=\"" + method.GetAttribute("ID") + "," + cmd + "\">");
                try
                {
                    Item item = ApplyMethod(l, root, cmd, values);
                    sb.Append("<ErrorCode>0x00000000</ErrorCode><ID />");
                    if (item != null) sb.Append(Row(item, null).Replace("<z:row", "<z:row " + RowsetNs));
                }
                catch (ItemError e)
                {
                    sb.Append("<ErrorCode>" + e.Code + "</ErrorCode><ErrorText>" + Esc(e.Message) + "</ErrorText>");
                }
                sb.Append("</Result>");
            }
            return sb.Append("</Results>").ToString();
        }

        /// <summary>An error of one batch method, answered in its Result rather than as a fault.</summary>
        class ItemError : Exception
        {
            public string Code;
            public ItemError(string code, string message) : base(message) { Code = code; }
        }

        /// <summary>Applies one New, Update or Delete; gives the item made or changed (null for Delete).</summary>
        Item ApplyMethod(SPList l, string root, string cmd, Dictionary<string, string> values)
        {
            if (cmd == "New" && values.ContainsKey("FSObjType") && values["FSObjType"] == "1")
                return CreateFolder(l, root, values["BaseName"]);
            if (cmd == "New")
            {
                Item item = NewItem(l, root, null);
                SetValues(l, item, values);
                return item;
            }
            int id;
            Item target = values.ContainsKey("ID") && int.TryParse(values["ID"], out id) ? l.Find(id) : null;
            if (target == null)
                throw new ItemError("0x81020016", "Item does not exist. It may have been deleted by another user.");
            if (cmd == "Delete")
            {
                DeleteItem(l, target);
                return null;
            }
            // A "Moderate" command falls into this error here, although the Lists service accepts
            // it alongside New, Update and Delete.
            if (cmd != "Update")
                throw new ItemError("0x80070057", "Invalid command " + cmd + ".");
            SetValues(l, target, values);
            if (!values.ContainsKey("Modified")) target["Modified"] = target["Last_x0020_Modified"] = Site.Now();
            if (!values.ContainsKey("Editor")) target["Editor"] = Site.CurrentUser.Lookup;
            return target;
        }

        /// <summary>A new item (or, with a leaf name, a folder or document) in a folder of the list.</summary>
        Item NewItem(SPList l, string folder, string leaf)
        {
            Item item = new Item();
            item["ID"] = (l.NextId++).ToString();
            item["ContentTypeId"] = l.ContentTypeId;
            item["ContentType"] = l.ContentTypeName;
            item["FSObjType"] = "0";
            item["FileLeafRef"] = leaf ?? item["ID"] + "_.000";
            item["FileDirRef"] = folder;
            item["FileRef"] = folder + "/" + item["FileLeafRef"];
            item["Created"] = item["Modified"] = item["Created_x0020_Date"] = item["Last_x0020_Modified"] = Site.Now();
            item["Author"] = item["Editor"] = Site.CurrentUser.Lookup;
            l.Items.Add(item);
            return item;
        }

        /// <summary>Creates a folder, and any missing folder above it, under a folder of the list.</summary>
        Item CreateFolder(SPList l, string root, string path)
        {
            Item folder = null;
            string dir = root;
            string[] names = path.Replace('\\', '/').Trim('/').Split('/');
            for (int n = 0; n < names.Length; n++)
            {
                Item existing = l.Items.Find(i => i.IsFolder && i.Get("FileRef") == dir + "/" + names[n]);
                if (existing != null && n == names.Length - 1)
                    throw new ItemError("0x8107090d", "A file or folder with the name " + dir + "/" + names[n] + " already exists.");
                folder = existing ?? NewItem(l, dir, names[n]);
                folder["FSObjType"] = "1";
                folder["ContentType"] = "Folder";
                folder["ContentTypeId"] = "0x0120" + l.ContentTypeId.Substring(l.ContentTypeId.Length - 32);
                folder["Title"] = names[n];
                dir = folder["FileRef"];
            }
            return folder;
        }

        /// <summary>Stores values sent for an item, resolving user and look-up ids to "id;#text".</summary>
        void SetValues(SPList l, Item item, Dictionary<string, string> values)
        {
            foreach (KeyValuePair<string, string> v in values)
            {
                if (v.Key == "ID") continue;
                XmlElement field = l.Field(v.Key);
                string type = field == null ? "" : field.GetAttribute("Type");
                string value = v.Value;
                if (type == "User" && value.Length > 0)
                {
                    User u = Site.FindUser(value);
                    if (u == null) throw new ItemError("0x81020054", "The user does not exist or is not unique.");
                    value = u.Lookup;
                }
                else if (type == "Lookup" && field.HasAttribute("List") && value.Length > 0 && !value.Contains(";#"))
                {
                    SPList target = Site.List(field.GetAttribute("List"));
                    int id;
                    Item t = int.TryParse(value, out id) ? target.Find(id) : null;
                    if (t == null) throw new ItemError("0x81020016", "The look-up item " + value + " does not exist.");
                    value = id + ";#" + t.Get(field.GetAttribute("ShowField"));
                }
                item[v.Key] = value;
                if (v.Key == "WikiField") KeepWikiValue(item, value);
                if (v.Key == "Created") item["Created_x0020_Date"] = value;
                if (v.Key == "Modified") item["Last_x0020_Modified"] = value;
            }
        }

        /// <summary>Removes an item with its files, attachments and, for a folder, everything in it.</summary>
        void DeleteItem(SPList l, Item target)
        {
            string path = target["FileRef"];
            // Items are removed outright here. SharePoint moves deleted items to the recycle bin
            // when the bin is enabled.
            l.Items.RemoveAll(i => i == target || i.Get("FileDirRef") == path || i.Get("FileDirRef").StartsWith(path + "/"));
            string attachments = l.RootUrl + "/Attachments/" + target.Id + "/";
            foreach (string file in Site.Files.Keys.ToList())
                if (string.Equals(file, path, StringComparison.OrdinalIgnoreCase) || file.StartsWith(attachments, StringComparison.OrdinalIgnoreCase))
                    Site.Files.Remove(file);
        }
    }
}
