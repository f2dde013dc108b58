// Stand-in for a SharePoint (WSS 3.0) site: the Lists service's list administration (AddList, UpdateList,
// DeleteList) and the Dws service's CreateFolder, answered from and applied to the in-memory Site.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SharePointSite
{
    public partial class SiteServer
    {
        /// <summary>Field type names by the server's numeric field-type code.</summary>
        static readonly string[] FieldTypeNames = { "Invalid", "Integer", "Text", "Note", "DateTime", "Counter", "Choice", "Lookup",
            "Boolean", "Number", "Currency", "URL", "Computed", "Threading", "Guid", "MultiChoice", "GridChoice", "Calculated", "File",
            "Attachments", "User", "Recurrence", "CrossProjectLink", "ModStat", "Error", "Other" };

        [Op("Lists", "AddList")]
        string AddList(XmlElement op)
        {
            string title = Arg(op, "listName");
            int template;
            if (string.IsNullOrEmpty(title) || !int.TryParse(Arg(op, "templateID"), out template))
                throw new SoapFault("Invalid list name or template.", "The list name or the template id is missing or invalid.");
            if (Site.Lists.Exists(l => string.Equals(l.Title, title, StringComparison.OrdinalIgnoreCase)))
                throw new SoapFault("A list with this title already exists.", "A list, survey, discussion board, or document library with the specified title already exists in this Web site.  Please choose another title.");
            return ListElement(Site.AddList(title, template), true);
        }

        /// <summary>Adds the new fields (bare or in Method elements), all or none, and bumps the list's version.</summary>
        [Op("Lists", "UpdateList")]
        string UpdateList(XmlElement op)
        {
            SPList l = Site.List(Arg(op, "listName"));
            string version = Arg(op, "listVersion");
            if (!string.IsNullOrEmpty(version) && version != l.Version.ToString())
                throw new SoapFault("Save Conflict.", "The list has been modified since version " + version + "; it is now at version " + l.Version + ".");
            // Only newFields, and Title from listProperties, take effect here; updateFields and
            // deleteFields are ignored. The Lists service also changes and removes fields through
            // those two parameters.
            XmlElement sent = Node(op, "newFields");
            List<XmlElement> added = new List<XmlElement>();
            foreach (XmlElement f in sent == null ? new XmlElement[0] : sent.ParentNode.SelectNodes(".//*[local-name()='Field']").OfType<XmlElement>())
            {
                string name = f.GetAttribute("Name"), type = f.GetAttribute("Type");
                int code;
                if (int.TryParse(type, out code) && code > 0 && code < FieldTypeNames.Length) type = FieldTypeNames[code];
                if (name.Length == 0 || l.Field(name) != null || added.Exists(a => a.GetAttribute("Name") == name))
                    throw new SoapFault("A duplicate field name \"" + name + "\" was found.", "The field name \"" + name + "\" is missing or already in use in the list " + l.Title + ".");
                if (Array.IndexOf(FieldTypeNames, type, 1) < 0)
                    throw new SoapFault("Invalid field type.", "The field " + name + " has the unknown type \"" + f.GetAttribute("Type") + "\".");
                XmlElement field = l.Doc.CreateElement("Field");
                foreach (XmlAttribute a in f.Attributes) field.SetAttribute(a.LocalName, a.Value);
                field.SetAttribute("Type", type);
                if (field.GetAttribute("DisplayName").Length == 0) field.SetAttribute("DisplayName", name);
                added.Add(field);
            }
            XmlElement properties = Node(op, "listProperties");
            if (properties != null && properties.HasAttribute("Title")) l.Title = properties.GetAttribute("Title");
            // New fields go before the closing base fields, where the seeded lists have theirs.
            int at = l.Fields.FindIndex(f => f.GetAttribute("Name") == "Created" || f.GetAttribute("Name") == "Modified");
            l.Fields.InsertRange(at < 0 ? l.Fields.Count : at, added);
            l.Version++;
            return ListElement(l, true);
        }

        [Op("Lists", "DeleteList")]
        string DeleteList(XmlElement op)
        {
            SPList l = Site.List(Arg(op, "listName"));
            Site.Lists.Remove(l);
            foreach (string file in Site.Files.Keys.Where(k => k.StartsWith(l.RootUrl + "/", StringComparison.OrdinalIgnoreCase)).ToList())
                Site.Files.Remove(file);
            return null;
        }

        /// <summary>Creates a folder given by its site-relative path in a document library; its parent must exist.</summary>
        [Op("Dws", "CreateFolder")]
        string DwsCreateFolder(XmlElement op)
        {
            string url = (Arg(op, "url") ?? "").Replace('\\', '/').Trim('/');
            SPList l = Site.Lists.Find(x => x.IsLibrary && url.StartsWith(x.RootUrl + "/", StringComparison.OrdinalIgnoreCase));
            if (l == null)
                return Esc("<Error ID=\"10\">FolderNotFound</Error>");
            url = l.RootUrl + url.Substring(l.RootUrl.Length);
            string parent = url.Substring(0, url.LastIndexOf('/'));
            if (parent != l.RootUrl && !l.Items.Exists(i => i.IsFolder && i.Get("FileRef") == parent))
                return Esc("<Error ID=\"10\">FolderNotFound</Error>");
            try
            {
                CreateFolder(l, parent, url.Substring(parent.Length + 1));
                return Esc("<Result/>");
            }
            catch (ItemError)
            {
                return Esc("<Error ID=\"13\">AlreadyExists</Error>");
            }
        }
    }
}
