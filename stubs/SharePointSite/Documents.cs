// Stand-in for a SharePoint (WSS 3.0) site: documents in libraries and their versions, the plug-in's
// WSSUpload and UpdateSystemAttributes and the Versions service, answered from the in-memory Site.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace SharePointSite
{
    /// <summary>One version of a document: its label ("1.0", "1.1"), when, by whom and why it was made.</summary>
    public class DocVersion
    {
        public string Label, Created, CreatedBy, Comments;
        public int Size;
        /// <summary>The number of the version's folder under _vti_history (major * 512 + minor).</summary>
        public int Number { get { string[] p = Label.Split('.'); return int.Parse(p[0]) * 512 + int.Parse(p[1]); } }
    }

    public partial class Site
    {
        /// <summary>The versions of each document by server-relative path, oldest first; the last is the current one.</summary>
        public readonly Dictionary<string, List<DocVersion>> Versions = new Dictionary<string, List<DocVersion>>(StringComparer.OrdinalIgnoreCase);
    }

    public partial class SiteServer
    {
        /// <summary>Stores a document with its fields as a new version, or (no file name) changes the fields of the item given by ID.</summary>
        [Op("eckWSSPlugin", "WSSUpload")]
        string WSSUpload(XmlElement op)
        {
            string folder = Arg(op, "destFolderName").Replace('\\', '/').Trim('/'), leaf = Arg(op, "destFileName") ?? "";
            SPList l = Site.Lists.Find(x => x.IsLibrary && (string.Equals(folder, x.RootUrl, StringComparison.OrdinalIgnoreCase)
                || folder.StartsWith(x.RootUrl + "/", StringComparison.OrdinalIgnoreCase)));
            if (l == null) return "The folder " + folder + " is not in a document library.";
            Dictionary<string, string> values = new Dictionary<string, string>(), system = new Dictionary<string, string>();
            XmlDocument fields = new XmlDocument();
            fields.LoadXml("<Fields>" + Arg(op, "xmlParameter") + "</Fields>");
            foreach (XmlElement f in fields.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                string name = f.GetAttribute("Name");
                XmlElement field = l.Field(name) ?? l.Fields.Find(x => x.GetAttribute("DisplayName") == name) ?? l.Field(name.Replace(" ", "_x0020_"));
                if (f.GetAttribute("Type") == "System") system[name] = f.InnerText;
                else values[field == null ? name : field.GetAttribute("Name")] = f.InnerText;
            }
            try
            {
                Item item;
                if (leaf == "")
                {
                    int id;
                    item = values.ContainsKey("ID") && int.TryParse(values["ID"], out id) ? l.Find(id) : null;
                    if (item == null) return "Item does not exist. It may have been deleted by another user.";
                }
                else
                {
                    if (!string.Equals(folder, l.RootUrl, StringComparison.OrdinalIgnoreCase) && !l.Items.Any(i => i.IsFolder && i.Get("FileRef") == folder))
                        return "The folder " + folder + " does not exist.";
                    string source = Arg(op, "sourceFileName");
                    byte[] content = string.IsNullOrEmpty(source) ? Encoding.UTF8.GetBytes(Arg(op, "sourceString") ?? "") : File.ReadAllBytes(source);
                    string path = folder + "/" + leaf;
                    item = l.Items.Find(i => string.Equals(i.Get("FileRef"), path, StringComparison.OrdinalIgnoreCase));
                    if (item == null)
                    {
                        item = NewItem(l, folder, leaf);
                        item["LinkFilename"] = leaf;
                        Site.Versions[path] = new List<DocVersion>();
                    }
                    string comments;
                    system.TryGetValue("_CheckInComments", out comments);
                    AddVersion(item["FileRef"], content, system.ContainsKey("DraftFlag") && system["DraftFlag"] == "TRUE", comments ?? "");
                    item["_UIVersionString"] = Site.Versions[item["FileRef"]].Last().Label;
                    item["_CheckinComment"] = comments ?? "";
                }
                SetValues(l, item, values);
                SetSystemValues(item, Arg(op, "authorName"), Arg(op, "editorName"), Arg(op, "dtCreated"), Arg(op, "dtModified"));
            }
            catch (ItemError e) { return e.Message; }
            catch (IOException e) { return e.Message; }
            return "";
        }

        /// <summary>Sets author and editor (names, logins or "id;#name"; empty keeps them) and the dates sent in UTC.</summary>
        void SetSystemValues(Item item, string author, string editor, string created, string modified)
        {
            foreach (string[] u in new[] { new[] { "Author", author }, new[] { "Editor", editor } })
                if (!string.IsNullOrEmpty(u[1]))
                {
                    User user = Site.FindUser(u[1]);
                    if (user == null) throw new ItemError("0x81020054", "The user " + u[1] + " does not exist.");
                    item[u[0]] = user.Lookup;
                }
            if (!string.IsNullOrEmpty(created))
                item["Created"] = item["Created_x0020_Date"] = XmlConvert.ToDateTime(created, XmlDateTimeSerializationMode.Local).ToString("yyyy-MM-dd HH:mm:ss");
            if (!string.IsNullOrEmpty(modified))
                item["Modified"] = item["Last_x0020_Modified"] = XmlConvert.ToDateTime(modified, XmlDateTimeSerializationMode.Local).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>Makes the content the document's current version, keeping the previous one under _vti_history.</summary>
        void AddVersion(string path, byte[] content, bool draft, string comments)
        {
            List<DocVersion> versions = Site.Versions[path];
            DocVersion last = versions.LastOrDefault();
            int major = last == null ? 0 : int.Parse(last.Label.Split('.')[0]), minor = last == null ? 0 : int.Parse(last.Label.Split('.')[1]);
            if (last != null) Site.Files["_vti_history/" + last.Number + "/" + path] = Site.Files[path];
            versions.Add(new DocVersion
            {
                Label = draft ? major + "." + (minor + 1) : (major + 1) + ".0",
                Created = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                CreatedBy = Site.CurrentUser.LoginName,
                Comments = comments,
                Size = content.Length
            });
            Site.Files[path] = content;
        }

        [Op("eckWSSPlugin", "UpdateSystemAttributes")]
        string UpdateSystemAttributes(XmlElement op)
        {
            Item item = Site.List(Arg(op, "listId")).Find(int.Parse(Arg(op, "itemId")));
            if (item == null) return "Item does not exist. It may have been deleted by another user.";
            try { SetSystemValues(item, null, Arg(op, "editorName"), null, Arg(op, "modified")); }
            catch (ItemError e) { return e.Message; }
            return "";
        }

        /// <summary>The versions of a document (site-relative path), the current one first and marked with '@'.</summary>
        [Op("Versions", "GetVersions")]
        string GetVersions(XmlElement op)
        {
            string path = Arg(op, "fileName").Replace('\\', '/').Trim('/');
            List<DocVersion> versions;
            if (!Site.Versions.TryGetValue(path, out versions) || !Site.Files.ContainsKey(path))
                throw new SoapFault("Exception of type 'Microsoft.SharePoint.SoapServer.SoapServerException' was thrown.",
                    "The system cannot find the file specified. (Exception from HRESULT: 0x80070002)");
            SPList l = Site.Lists.Find(x => path.StartsWith(x.RootUrl + "/", StringComparison.OrdinalIgnoreCase));
            // Versioning is always reported as enabled here. SharePoint reports the list's own
            // versioning setting.
            StringBuilder sb = new StringBuilder("<results xmlns=\"" + SoapNs + "\"><list id=\"" + l.Id + "\" /><versioning enabled=\"1\" /><settings url=\""
                + Esc(Url + "/_layouts/LstSetng.aspx?List=" + l.Id) + "\" />");
            for (int n = versions.Count - 1; n >= 0; n--)
            {
                DocVersion v = versions[n];
                string url = Url + "/" + (n == versions.Count - 1 ? "" : "_vti_history/" + v.Number + "/") + path;
                sb.Append("<result version=\"" + (n == versions.Count - 1 ? "@" : "") + v.Label + "\" url=\"" + Esc(url) + "\" created=\"" + v.Created
                    + "\" createdBy=\"" + Esc(v.CreatedBy) + "\" size=\"" + v.Size + "\" comments=\"" + Esc(v.Comments) + "\" />");
            }
            return sb.Append("</results>").ToString();
        }

        /// <summary>Deletes an earlier version of a document; the current one cannot be deleted.</summary>
        [Op("Versions", "DeleteVersion")]
        string DeleteVersion(XmlElement op)
        {
            string path = Arg(op, "fileName").Replace('\\', '/').Trim('/'), label = Arg(op, "fileVersion").TrimStart('@');
            List<DocVersion> versions;
            DocVersion v = Site.Versions.TryGetValue(path, out versions) ? versions.Find(x => x.Label == label) : null;
            if (v == null || v == versions.Last())
                throw new SoapFault("Exception of type 'Microsoft.SharePoint.SoapServer.SoapServerException' was thrown.",
                    "The version " + label + " of " + path + " cannot be deleted.");
            versions.Remove(v);
            Site.Files.Remove("_vti_history/" + v.Number + "/" + path);
            return GetVersions(op);
        }
    }
}
