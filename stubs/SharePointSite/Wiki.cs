// Stand-in for a SharePoint (WSS 3.0) site: wiki page libraries, the plug-in's InsertWikiPage and its
// GetVersions of a column's values, answered from the in-memory Site.
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SharePointSite
{
    public partial class Site
    {
        /// <summary>The values each item's WikiField was given, oldest first.</summary>
        public readonly Dictionary<Item, List<string>> WikiHistory = new Dictionary<Item, List<string>>();
    }

    public partial class SiteServer
    {
        /// <summary>Keeps a value given to an item's WikiField (called by SetValues).</summary>
        void KeepWikiValue(Item item, string value)
        {
            if (!Site.WikiHistory.ContainsKey(item)) Site.WikiHistory[item] = new List<string>();
            Site.WikiHistory[item].Add(value);
        }

        /// <summary>A new page in the list chosen by GetSiteAndListNames; answers its ID.</summary>
        [Op("eckWSSPlugin", "InsertWikiPage")]
        string InsertWikiPage(XmlElement op)
        {
            SPList l = Site.PluginList;
            if (l == null) throw new SoapFault("No list was chosen with GetSiteAndListNames.");
            string leaf = Arg(op, "pageName") + ".aspx";
            if (l.Items.Any(i => i.Get("FileLeafRef") == leaf))
                throw new SoapFault("A page named " + leaf + " already exists.");
            return NewItem(l, l.RootUrl, leaf)["ID"];
        }

        /// <summary>The values of an item's column (internal or display name), the newest first.</summary>
        [Op("eckWSSPlugin", "GetVersions")]
        string GetColumnVersions(XmlElement op)
        {
            SPList l = Site.List(Arg(op, "listName"));
            Item item = l.Find(int.Parse(Arg(op, "itemId")));
            if (item == null) throw new SoapFault("Item does not exist. It may have been deleted by another user.");
            string column = Arg(op, "columnName");
            XmlElement field = l.Field(column) ?? l.Fields.Find(f => f.GetAttribute("DisplayName") == column);
            string name = field == null ? column : field.GetAttribute("Name");
            List<string> values;
            if (!Site.WikiHistory.TryGetValue(item, out values) || name != "WikiField")
                values = item.ContainsKey(name) ? new List<string> { item[name] } : new List<string>();
            return string.Concat(values.AsEnumerable().Reverse().Select(v => "<string>" + Esc(v) + "</string>"));
        }
    }
}
