/*
 * A console sample that builds a version 3 SharePoint service through SPFactory, opens a session,
 * reads the type of each site object and opens an enumerator on the Announcements list.
 * PrettyPrint and RecPrettyPrint write an XmlNode tree to the console with indentation.
 */
using WSSConnector;
using System.Xml;
using System;
using System.Text;

class WSSConnectorCSClient {
public static void Main(string[] args) {

    ISharePointFactory factoryService = SPFactory.CreateSPFactory(SPSiteVersion.V3);
    ISharePointService service = factoryService.CreateSharePointService();
    Console.WriteLine("Created SharePoint Service\n");

    service.SetWebReference("WSSv3WebReferences+127.0.0.1");
    // Empty credentials are passed. A negative return ends the run before any list is opened.
    if (service.OpenSession("", "") < 0)
    {
        Console.WriteLine("Failed to open the Ping to the Web Service, use SQLQueryEngine to enable.");
        return;
    }

    long lCount = service.GetWSSObjectCount();
    // Indexes run from 0 to count minus one; each type is read into lType, which the next pass
    // overwrites.
    for (int ii = 0; ii < lCount; ++ii)
    {
        long lType = service.GetWSSObjectType(ii);
    }
    IEnumerator ienum = service.SetWSSObject("Announcements");

    var hasItems = ienum.HasMoreItems();

}

// Displays XMLDeclaration, ProcessingInstruction, XmlElement,
// XmlAttribute and XmlText nodes.  
public static void PrettyPrint(XmlNode xmlnode) {
    // Any exception from the walk is reported by its message only, and the finally block always
    // ends the output with a blank line.
    try { 
        RecPrettyPrint(xmlnode, 0);
    } catch (Exception e) { 
        Console.WriteLine("Exception has occurred. " + e.Message);
    } finally { 
        Console.WriteLine();
    }
}
/// <summary>
/// Each level adds one space to the prefix, and children are visited at level + 2, so each child is
/// indented two spaces more than its parent. Example: &lt;a x='1'&gt;hi&lt;/a&gt; at level 0 prints
/// Element: &lt;a x='1'&gt;, then two spaces and hi, then End Element &lt;/a&gt;.
/// </summary>
public static void RecPrettyPrint(XmlNode xmlnode, int level) {
    string lvl = "";
    for (int i = 0; i < level; i++)
        lvl += " ";

    XmlAttributeCollection attrcoll;
    
    // Node types without a case here, such as comments or CDATA, print nothing, but their children
    // are still walked below.
    switch (xmlnode.NodeType) {

        // XmlLinkedNode
        case XmlNodeType.XmlDeclaration:
            XmlDeclaration xmldecl;
            xmldecl = (XmlDeclaration) xmlnode;
            Console.Write(lvl + "<?" + xmldecl.Name);
            Console.WriteLine(" version=" + "'" + xmldecl.Version + "'"
                                          + " encoding=" + "'" + 
                                          xmldecl.Encoding + "'?>");
            break;
        
        // XmlLinkedNode
        case XmlNodeType.ProcessingInstruction:
            XmlProcessingInstruction xmlpi;
            xmlpi = (XmlProcessingInstruction) xmlnode;
            Console.WriteLine(lvl + "PI: " + xmlpi.Name
                              + " " + xmlpi.Value);
            break;

        // XmlLinkedNode
        case XmlNodeType.Element:
            Console.Write(lvl + "Element: <" + xmlnode.Name);
            attrcoll = xmlnode.Attributes;
            // Attributes print inline on the element line. They are not in ChildNodes, so the
            // Attribute case is reached only when an attribute node itself is passed in.
            foreach (XmlAttribute attr in attrcoll)
                Console.Write(" " + attr.Name + "=" + "'" + attr.Value + "'" );
            Console.WriteLine(">");
            break;

        // XmlLinkedNode
        case XmlNodeType.Attribute:
            Console.WriteLine(lvl + "  ATT: " + xmlnode.Name 
                              + "='" + xmlnode.Value + "'");
            break;

        case XmlNodeType.Text:
            Console.WriteLine(lvl + xmlnode.Value);
            break;
    }

    if (xmlnode.HasChildNodes)
        foreach (XmlNode xn in xmlnode.ChildNodes)
            RecPrettyPrint(xn, level + 2);

    if (xmlnode.NodeType == XmlNodeType.Element)
    {
        Console.WriteLine(lvl + "End Element </" + xmlnode.Name + ">");
    }
}
}
