// Stand-in for a SharePoint (WSS 3.0) site: the HTTP side. POSTs to /_vti_bin/<Service>.asmx are SOAP
// calls, dispatched on the body element to the [Op] methods of this partial class; a GET of an .asmx
// answers a DISCO document naming the service's binding; a GET of any other path returns the bytes of
// the document, version or attachment stored there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace SharePointSite
{
    /// <summary>Marks a method that answers one SOAP operation of one service (.asmx name).</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class OpAttribute : Attribute
    {
        public string Service, Name;
        public OpAttribute(string service, string name) { Service = service.ToLowerInvariant(); Name = name; }
    }

    /// <summary>A SOAP fault: Message is the faultstring, Detail the text of the detail element.</summary>
    public class SoapFault : Exception
    {
        public string Detail;
        public SoapFault(string message, string detail) : base(message) { Detail = detail; }
        public SoapFault(string message) : this(message, message) { }
    }

    public partial class SiteServer
    {
        public const string SoapNs = "http://schemas.microsoft.com/sharepoint/soap/";
        public const string DirectoryNs = "http://schemas.microsoft.com/sharepoint/soap/directory/";
        public const string DwsNs = "http://schemas.microsoft.com/sharepoint/soap/dws/";
        public const string PluginNs = "http://tempuri.org/";

        /// <summary>Binding name and namespace of each service, as the client proxies declare them.</summary>
        static readonly Dictionary<string, string[][]> Bindings = new Dictionary<string, string[][]>
        {
            { "lists", new[] { new[] { "ListsSoap", SoapNs } } },
            { "webs", new[] { new[] { "WebsSoap", SoapNs } } },
            { "dws", new[] { new[] { "DwsSoap", DwsNs } } },
            { "versions", new[] { new[] { "VersionsSoap", SoapNs } } },
            { "usergroup", new[] { new[] { "UserGroupSoap", DirectoryNs } } },
            { "permissions", new[] { new[] { "PermissionsSoap", DirectoryNs } } },
            { "eckwssplugin", new[] { new[] { "eckWSSPluginSoap", PluginNs }, new[] { "WSSDocServiceSoap", PluginNs } } },
        };

        delegate string Handler(XmlElement op);
        readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>();
        readonly HttpListener listener = new HttpListener();
        Thread loop;

        /// <summary>The site's contents.</summary>
        public readonly Site Site = Site.CreateSeeded();
        /// <summary>The site URL without a trailing slash, e.g. http://127.0.0.1:8080.</summary>
        public readonly string Url;
        /// <summary>When false the plug-in service is absent, as on a site where it is not installed.</summary>
        public bool PluginInstalled = true;

        public SiteServer(string prefix)
        {
            if (!prefix.EndsWith("/")) prefix += "/";
            listener.Prefixes.Add(prefix);
            Url = prefix.TrimEnd('/');
            foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                foreach (OpAttribute op in m.GetCustomAttributes(typeof(OpAttribute), false))
                    handlers[op.Service + "/" + op.Name] = (Handler)Delegate.CreateDelegate(typeof(Handler), this, m);
        }

        /// <summary>A started server on a free loopback port.</summary>
        public static SiteServer StartOnFreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            SiteServer server = new SiteServer("http://127.0.0.1:" + port + "/");
            server.Start();
            return server;
        }

        public void Start()
        {
            listener.Start();
            loop = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    // Requests are answered one at a time under a lock on Site, so a slow call
                    // holds up every other client, unlike IIS, which serves ASMX requests
                    // concurrently.
                    try { lock (Site) Answer(context); }
                    catch (Exception e) { Console.WriteLine("stand-in: " + e); }
                    finally { try { context.Response.Close(); } catch (Exception) { } }
                }
            });
            loop.IsBackground = true;
            loop.Start();
        }

        public void Stop()
        {
            listener.Stop();
            listener.Close();
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            int bin = path.IndexOf("/_vti_bin/", StringComparison.OrdinalIgnoreCase);
            string service = bin >= 0 ? Path.GetFileNameWithoutExtension(path).ToLowerInvariant() : null;
            if (service == "wssdocupload") service = "eckwssplugin";
            if (service == "eckwssplugin" && !PluginInstalled) service = null;

            if (request.HttpMethod == "GET")
            {
                // Any GET of a known .asmx gets this DISCO document, with or without ?wsdl or
                // ?disco. An ASP.NET web service instead answers a plain GET with an HTML help
                // page, ?wsdl with a WSDL document, and only ?disco with DISCO.
                if (service != null && Bindings.ContainsKey(service))
                    Send(context.Response, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(Disco(request.Url.GetLeftPart(UriPartial.Path), service)));
                else
                {
                    byte[] content = bin >= 0 ? null : Site.GetFileBytes(path);
                    if (content == null) Send(context.Response, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                    else Send(context.Response, 200, "application/octet-stream", content);
                }
                return;
            }
            if (service == null || !Bindings.ContainsKey(service))
            {
                Send(context.Response, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                return;
            }

            XmlDocument envelope = new XmlDocument();
            envelope.Load(request.InputStream);
            XmlElement op = null;
            foreach (XmlNode n in envelope.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].ChildNodes)
                if (n is XmlElement) { op = (XmlElement)n; break; }

            string body;
            int status = 200;
            Handler handler;
            try
            {
                // The operation is chosen by the body element's local name, and the SOAPAction
                // header is read only for this message. ASP.NET ASMX routes by SOAPAction by
                // default and reports this fault with faultcode soap:Client, not the soap:Server
                // used below.
                if (!handlers.TryGetValue(service + "/" + op.LocalName, out handler))
                    throw new SoapFault("Server did not recognize the value of HTTP Header SOAPAction: " + request.Headers["SOAPAction"].Trim('"') + ".");
                string result = handler(op);
                body = "<" + op.LocalName + "Response xmlns=\"" + op.NamespaceURI + "\">"
                    + (result == null ? "" : "<" + op.LocalName + "Result>" + result + "</" + op.LocalName + "Result>")
                    + "</" + op.LocalName + "Response>";
            }
            catch (Exception e)
            {
                SoapFault fault = e as SoapFault ?? new SoapFault(e.Message);
                status = 500;
                // Every fault here carries its message as the faultstring. WSS 3.0 web services
                // instead give a faultstring naming SoapServerException and put the message only
                // in the detail's errorstring.
                body = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + Esc(fault.Message) + "</faultstring><detail><errorstring xmlns=\""
                    + SoapNs + "\">" + Esc(fault.Detail) + "</errorstring></detail></soap:Fault>";
            }
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>"
                + body + "</soap:Body></soap:Envelope>";
            Send(context.Response, status, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(xml));
        }

        static string Disco(string address, string service)
        {
            StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><discovery xmlns=\"http://schemas.xmlsoap.org/disco/\">");
            sb.Append("<contractRef ref=\"" + Esc(address) + "?wsdl\" docRef=\"" + Esc(address) + "\" xmlns=\"http://schemas.xmlsoap.org/disco/scl/\" />");
            foreach (string[] b in Bindings[service])
                sb.Append("<soap address=\"" + Esc(address) + "\" xmlns:q1=\"" + b[1] + "\" binding=\"q1:" + b[0] + "\" xmlns=\"http://schemas.xmlsoap.org/disco/soap/\" />");
            return sb.Append("</discovery>").ToString();
        }

        static void Send(HttpListenerResponse response, int status, string type, byte[] content)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
        }

        /// <summary>The text of the operation's parameter element, or null when it was not sent.</summary>
        protected static string Arg(XmlElement op, string name)
        {
            foreach (XmlNode n in op.ChildNodes)
                if (n is XmlElement && n.LocalName == name) return n.InnerText;
            return null;
        }

        /// <summary>The first element inside the parameter element (an XmlNode argument), or null.</summary>
        protected static XmlElement Node(XmlElement op, string name)
        {
            foreach (XmlNode n in op.ChildNodes)
                if (n is XmlElement && n.LocalName == name)
                    foreach (XmlNode c in n.ChildNodes)
                        if (c is XmlElement) return (XmlElement)c;
            return null;
        }

        public static string Esc(string s)
        {
            return s == null ? "" : SecurityElement.Escape(s);
        }
    }
}
