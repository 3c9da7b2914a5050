// Stand-in for the search server that DemoWebClient asks (search.twitter.com), which is gone.
// Usage: SearchServer PORT POSTS_FILE. GET /search.atom?q=TERM answers an Atom feed titled TERM with
// one entry for each line of POSTS_FILE that contains TERM, case ignored, in file order; the file
// is read on each request. Any other path, or no q, answers 404.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace SearchServer
{
    public static class Program
    {
        private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";

        public static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://+:" + args[0] + "/");
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string term = context.Request.QueryString["q"];
                if (context.Request.Url.AbsolutePath == "/search.atom" && term != null)
                {
                    XElement feed = new XElement(Atom + "feed",
                        new XElement(Atom + "title", term),
                        File.ReadLines(args[1])
                            .Where(line => line.Contains(term, StringComparison.OrdinalIgnoreCase))
                            .Select(line => new XElement(Atom + "entry", new XElement(Atom + "title", line))));
                    context.Response.StatusCode = (int)HttpStatusCode.OK;
                    context.Response.ContentType = "application/atom+xml";
                    using (var writer = new StreamWriter(context.Response.OutputStream))
                    {
                        new XDocument(feed).Save(writer);
                    }
                }
                else
                {
                    context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                }
                context.Response.Close();
            }
        }
    }
}
