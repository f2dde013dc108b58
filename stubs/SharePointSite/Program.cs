// Stand-in for a SharePoint (WSS 3.0) site and its server-side plug-in service: a console program
// that answers the site's SOAP web services from an in-memory store. Not a real site.
using System;
using System.Threading;

namespace SharePointSite
{
    public static class Program
    {
        /// <summary>Starts the stand-in on the prefix given (default http://127.0.0.1:80/) until killed.</summary>
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:80/";
            SiteServer server = new SiteServer(prefix);
            server.Start();
            Console.WriteLine("SharePoint site stand-in listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
