// Stand-in for a SharePoint (WSS 3.0) site: the plug-in service's discussion-board operations (main topics,
// responses, responses to responses) on the list that GetSiteAndListNames chose.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;

namespace SharePointSite
{
    public partial class SiteServer
    {
        /// <summary>Values the thread model sets itself; sent ones are ignored.</summary>
        static readonly string[] ThreadKeys = { "ID", "ContentTypeId", "ContentType", "FileRef", "FileDirRef", "FileLeafRef", "FSObjType", "ThreadIndex" };

        /// <summary>2 main topic, 4 response, 8 response to a response (or deeper), from the length of the
        /// item's ThreadIndex: 22 bytes for a topic and 5 more for each reply level; 0 outside any thread.</summary>
        static int Level(Item i)
        {
            string index = i.Get("ThreadIndex");
            if (index == null) return 0;
            int depth = index.Length / 10 - 4;
            return depth == 0 ? 2 : depth == 1 ? 4 : 8;
        }

        /// <summary>The eckFieldsInfo[] argument as field name → value.</summary>
        static Dictionary<string, string> FieldsArg(XmlElement op)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (XmlElement f in op.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "fields").SelectMany(e => e.ChildNodes.OfType<XmlElement>()))
                values[f["FieldName"].InnerText] = f["FieldValue"] == null ? "" : f["FieldValue"].InnerText;
            return values;
        }

        /// <summary>The item of the plug-in's list with the id sent, checked to be at the level asked for.</summary>
        Item ThreadItem(string id, params int[] levels)
        {
            if (Site.PluginList == null) throw new SoapFault("No list selected.", "GetSiteAndListNames was not called.");
            int n;
            Item item = int.TryParse(id, out n) ? Site.PluginList.Find(n) : null;
            if (item == null || !levels.Contains(Level(item)))
                throw new SoapFault("Item " + id + " is not a " + (levels[0] == 2 ? "main topic" : levels[0] == 4 ? "response" : "response to a response") + " of " + Site.PluginList.Title + ".");
            return item;
        }

        /// <summary>A new topic (a folder at the list root) or a reply in its parent's topic folder.</summary>
        string InsertThreadItem(XmlElement op, int level)
        {
            Dictionary<string, string> values = FieldsArg(op);
            SPList l = Site.PluginList;
            Item parent = level == 2 ? null : ThreadItem(values.ContainsKey("ID") ? values["ID"] : null, level == 4 ? new[] { 2 } : new[] { 4, 8 });
            Item item = NewItem(l, parent == null ? l.RootUrl : parent.IsFolder ? parent["FileRef"] : parent["FileDirRef"], null);
            string tail = l.ContentTypeId.Substring(l.ContentTypeId.Length - 34);
            if (parent == null)
            {
                item["FSObjType"] = "1";
                item["ThreadIndex"] = "0x" + DateTime.UtcNow.Ticks.ToString("X12").Substring(0, 12) + Guid.NewGuid().ToString("N").ToUpperInvariant();
            }
            else
            {
                item["ContentType"] = "Message";
                item["ContentTypeId"] = "0x0107" + tail;
                item["ThreadIndex"] = parent["ThreadIndex"] + (DateTime.UtcNow.Ticks & 0xFFFFFFFFFFL).ToString("X10");
            }
            SetValues(l, item, values.Where(v => !ThreadKeys.Contains(v.Key)).ToDictionary(v => v.Key, v => v.Value));
            return item["ID"];
        }

        string UpdateThreadItem(XmlElement op, int level)
        {
            Dictionary<string, string> values = FieldsArg(op);
            Item item = ThreadItem(values.ContainsKey("ID") ? values["ID"] : null, level);
            SetValues(Site.PluginList, item, values.Where(v => !ThreadKeys.Contains(v.Key)).ToDictionary(v => v.Key, v => v.Value));
            if (!values.ContainsKey("Modified")) item["Modified"] = item["Last_x0020_Modified"] = Site.Now();
            if (!values.ContainsKey("Editor")) item["Editor"] = Site.CurrentUser.Lookup;
            return item["ID"];
        }

        /// <summary>Deletes a topic with its folder, or a reply with the replies to it.</summary>
        string DeleteThreadItem(XmlElement op, int level)
        {
            Item item = ThreadItem(Arg(op, "id"), level);
            string index = item["ThreadIndex"];
            foreach (Item reply in Site.PluginList.Items.Where(i => i != item && (i.Get("ThreadIndex") ?? "").StartsWith(index)).ToList())
                DeleteItem(Site.PluginList, reply);
            DeleteItem(Site.PluginList, item);
            return item["ID"];
        }

        /// <summary>A DataSet of the items at the levels asked for that match the CAML Where sent ("" = all):
        /// one string column per field of the list, as its schema followed by its DiffGram.</summary>
        string QueryThread(XmlElement op, params int[] levels)
        {
            SPList l = Site.PluginList;
            if (l == null) throw new SoapFault("No list selected.", "GetSiteAndListNames was not called.");
            string clause = Arg(op, "whereClause");
            XmlElement where = null;
            if (!string.IsNullOrEmpty(clause))
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(clause);
                where = doc.DocumentElement;
            }
            DataSet ds = new DataSet("NewDataSet");
            DataTable table = ds.Tables.Add("Table");
            foreach (XmlElement f in l.Fields) table.Columns.Add(f.GetAttribute("Name"), typeof(string));
            foreach (Item i in l.Items.Where(i => levels.Contains(Level(i)) && (where == null || Matches(l, where, i))))
                table.Rows.Add(l.Fields.Select(f => f.GetAttribute("Name"))
                    .Select(n => i.Get(n) == null ? "" : IdPrefixed.Contains(n) ? i.Id + ";#" + i.Get(n) : i.Get(n)).ToArray<object>());
            ds.AcceptChanges();
            // Written inside an element of the result's namespace, so that the rows get their xmlns="".
            StringWriter sw = new StringWriter();
            using (XmlWriter w = XmlWriter.Create(sw, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                w.WriteStartElement("Result", PluginNs);
                ds.WriteXmlSchema(w);
                ds.WriteXml(w, XmlWriteMode.DiffGram);
                w.WriteEndElement();
            }
            string xml = sw.ToString();
            return xml.Substring(xml.IndexOf('>') + 1, xml.LastIndexOf("</") - xml.IndexOf('>') - 1);
        }

        [Op("eckWSSPlugin", "InsertMainTopic")] string InsertMainTopic(XmlElement op) { return InsertThreadItem(op, 2); }
        [Op("eckWSSPlugin", "InsertResponse")] string InsertResponse(XmlElement op) { return InsertThreadItem(op, 4); }
        [Op("eckWSSPlugin", "InsertResponseToResponse")] string InsertResponseToResponse(XmlElement op) { return InsertThreadItem(op, 8); }
        [Op("eckWSSPlugin", "UpDateMainTopic")] string UpDateMainTopic(XmlElement op) { return UpdateThreadItem(op, 2); }
        [Op("eckWSSPlugin", "UpDateResponse")] string UpDateResponse(XmlElement op) { return UpdateThreadItem(op, 4); }
        [Op("eckWSSPlugin", "UpDateResponseToResponse")] string UpDateResponseToResponse(XmlElement op) { return UpdateThreadItem(op, 8); }
        [Op("eckWSSPlugin", "DeleteMainTopic")] string DeleteMainTopic(XmlElement op) { return DeleteThreadItem(op, 2); }
        [Op("eckWSSPlugin", "DeleteResponse")] string DeleteResponse(XmlElement op) { return DeleteThreadItem(op, 4); }
        [Op("eckWSSPlugin", "DeleteResponseToResponse")] string DeleteResponseToResponse(XmlElement op) { return DeleteThreadItem(op, 8); }
        [Op("eckWSSPlugin", "QueryMainTopic")] string QueryMainTopic(XmlElement op) { return QueryThread(op, 2); }
        [Op("eckWSSPlugin", "QueryResponse")] string QueryResponse(XmlElement op) { return QueryThread(op, 4); }
        [Op("eckWSSPlugin", "QueryResponseToResponse")] string QueryResponseToResponse(XmlElement op) { return QueryThread(op, 8); }

        /// <summary>Option 1 asks for the replies of every level; any other option for the responses only.</summary>
        [Op("eckWSSPlugin", "QueryResponseByOption")]
        string QueryResponseByOption(XmlElement op)
        {
            return Arg(op, "option") == "1" ? QueryThread(op, 4, 8) : QueryThread(op, 4);
        }
    }
}
