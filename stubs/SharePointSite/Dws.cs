// Stand-in for a SharePoint (WSS 3.0) site: the Dws service's CreateFolder, answered from the in-memory Site.
using System;
using System.Linq;
using System.Xml;

namespace SharePointSite
{
    public partial class SiteServer
    {
        /// <summary>Creates one folder (site-relative URL) whose parent exists; answers &lt;Result/&gt; or an &lt;Error&gt;.</summary>
        [Op("Dws", "CreateFolder")]
        string DwsCreateFolder(XmlElement op)
        {
            string url = Arg(op, "url").Replace('\\', '/').Trim('/');
            int slash = url.LastIndexOf('/');
            SPList l = Site.Lists.Find(x => url.StartsWith(x.RootUrl + "/", StringComparison.OrdinalIgnoreCase));
            string parent = slash < 0 ? null : url.Substring(0, slash);
            if (l == null || (!string.Equals(parent, l.RootUrl, StringComparison.OrdinalIgnoreCase) && !l.Items.Any(i => i.IsFolder && i.Get("FileRef") == parent)))
                return Esc("<Error ID=\"10\">FolderNotFound</Error>");
            try { CreateFolder(l, parent, url.Substring(slash + 1)); }
            catch (ItemError) { return Esc("<Error ID=\"13\">AlreadyExists</Error>"); }
            return Esc("<Result/>");
        }
    }
}
