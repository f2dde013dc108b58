// Stand-in for a SharePoint (WSS 3.0) site: the attachment operations of the Lists service. An item's
// attachments are kept in Item.Attachments and, for GETs of their URLs, in Site.Files at
// "<list root>/Attachments/<item id>/<name>".
using System;
using System.Text;
using System.Xml;

namespace SharePointSite
{
    public partial class SiteServer
    {
        [Op("Lists", "GetAttachmentCollection")]
        string GetAttachmentCollection(XmlElement op)
        {
            SPList l;
            Item item = AttachmentItem(op, out l);
            StringBuilder sb = new StringBuilder("<Attachments xmlns=\"" + SoapNs + "\">");
            foreach (string name in item.Attachments.Keys)
                sb.Append("<Attachment>" + Esc(Url + "/" + AttachmentPath(l, item, name)) + "</Attachment>");
            return sb.Append("</Attachments>").ToString();
        }

        [Op("Lists", "AddAttachment")]
        string AddAttachment(XmlElement op)
        {
            SPList l;
            Item item = AttachmentItem(op, out l);
            string name = Arg(op, "fileName");
            if (string.IsNullOrEmpty(name) || item.Attachments.ContainsKey(name))
                throw new SoapFault("The specified name is already in use.", "The specified name is already in use. 0x81020067");
            byte[] bytes = Convert.FromBase64String(Arg(op, "attachment") ?? "");
            item.Attachments[name] = bytes;
            Site.Files[AttachmentPath(l, item, name)] = bytes;
            return Esc(Url + "/" + AttachmentPath(l, item, name));
        }

        [Op("Lists", "DeleteAttachment")]
        string DeleteAttachment(XmlElement op)
        {
            SPList l;
            Item item = AttachmentItem(op, out l);
            string url = Arg(op, "url") ?? "";
            string path = Uri.UnescapeDataString(url.StartsWith("http") ? new Uri(url).AbsolutePath : url).TrimStart('/');
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (!item.Attachments.ContainsKey(name) || !string.Equals(path, AttachmentPath(l, item, name), StringComparison.OrdinalIgnoreCase))
                throw new SoapFault("File Not Found.", "The system cannot find the file specified. 0x80070002");
            item.Attachments.Remove(name);
            Site.Files.Remove(path);
            return null;
        }

        Item AttachmentItem(XmlElement op, out SPList l)
        {
            l = Site.List(Arg(op, "listName"));
            int id;
            Item item = int.TryParse(Arg(op, "listItemID"), out id) ? l.Find(id) : null;
            if (item == null)
                throw new SoapFault("Item does not exist.", "Item does not exist. It may have been deleted by another user. 0x81020016");
            return item;
        }

        static string AttachmentPath(SPList l, Item item, string name)
        {
            return l.RootUrl + "/Attachments/" + item.Id + "/" + name;
        }
    }
}
