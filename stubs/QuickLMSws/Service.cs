// Stand-in for the QuickLMSws server, which can't be had here: an ASMX service that reads the course
// packages (folders holding an imsmanifest.xml) under the CourseRoot folder set in its Web.config.
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace QuickLMSws
{
    public class Folder
    {
        public string Title;
        public string Name;
        public object[] Items;
    }

    public class Resource
    {
        public string Title;
        public string Type;
        public string Reference;
    }

    [WebService(Namespace = "http://QuickLSMws.example")]
    public class Service : WebService
    {
        private static string CourseRoot
        {
            get { return Path.GetFullPath(Path.Combine(HttpRuntime.AppDomainAppPath, ConfigurationManager.AppSettings["CourseRoot"])); }
        }

        // One folder per course package: Name its folder, Title its organization's title.
        [WebMethod]
        public Folder[] GetServerRoot()
        {
            List<Folder> courses = new List<Folder>();
            foreach (string dir in Directory.GetDirectories(CourseRoot).OrderBy(d => d))
            {
                string manifest = Path.Combine(dir, "imsmanifest.xml");
                if (File.Exists(manifest))
                    courses.Add(new Folder { Name = Path.GetFileName(dir), Title = Child(First(XElement.Load(manifest), "organization"), "title") });
            }
            return courses.ToArray();
        }

        // The items of the package's organization, in document order and nested.
        [WebMethod]
        [XmlInclude(typeof(Folder)), XmlInclude(typeof(Resource))]
        public object[] GetFolder(string FolderName)
        {
            string dir = Path.Combine(CourseRoot, FolderName);
            XElement manifest = XElement.Load(Path.Combine(dir, "imsmanifest.xml"));
            return Items(dir, manifest, First(manifest, "organization"));
        }

        private static object[] Items(string dir, XElement manifest, XElement parent)
        {
            List<object> items = new List<object>();
            foreach (XElement item in parent.Elements().Where(e => e.Name.LocalName == "item"))
            {
                string idref = (string)item.Attribute("identifierref");
                if (idref == null)
                    items.Add(new Folder { Title = Child(item, "title"), Items = Items(dir, manifest, item) });
                else
                    items.Add(ReadResource(dir, Child(item, "title"), manifest.Descendants().First(e => e.Name.LocalName == "resource" && (string)e.Attribute("identifier") == idref)));
            }
            return items.ToArray();
        }

        // Reference by type: the web link's URL, the topic's text, the tool's provider URL (its id the
        // title), else the resource's file.
        private static Resource ReadResource(string dir, string title, XElement resource)
        {
            Resource r = new Resource { Title = title, Type = (string)resource.Attribute("type") };
            r.Reference = (string)resource.Attribute("href") ?? (string)First(resource, "file").Attribute("href");
            if (r.Type == "imswl_xmlv1p0")
                r.Reference = (string)First(XElement.Load(Path.Combine(dir, r.Reference)), "url").Attribute("href");
            else if (r.Type == "imsdt_xmlv1p0")
                r.Reference = First(XElement.Load(Path.Combine(dir, r.Reference)), "text").Value;
            else if (r.Type == "imstiptdd_xmlv1p0")
            {
                XElement tool = XElement.Load(Path.Combine(dir, r.Reference));
                r.Title = First(tool, "tool_id").Value;
                r.Reference = First(tool, "provider_url").Value;
            }
            return r;
        }

        private static XElement First(XElement e, string localName)
        {
            return e.Descendants().First(d => d.Name.LocalName == localName);
        }

        private static string Child(XElement e, string localName)
        {
            XElement c = e.Elements().FirstOrDefault(d => d.Name.LocalName == localName);
            return c == null ? null : c.Value;
        }
    }
}
