/*
 * Runs a small HTTP server on port 8080 that handles one request at a time in an endless loop. A
 * request for exactly /status gets an HTML page reporting the temperature read from Tsc2046; any
 * other path is closed without a body being written.
 */
using System;
using System.Net;
using System.IO;
using DeviceSolutions.SPOT.Hardware.TahoeII;

namespace DemoWebServer
{
    public class Program
    {
        public static void Main()
        {
            HttpListener listener = new HttpListener("http", 8080);
            listener.Start();
            while (true)
            {
                HttpListenerResponse response = null;
                // Declared outside the try so the catch block can still close a context that was
                // obtained before the failure.
                HttpListenerContext context = null;
                try
                {
                    context = listener.GetContext();
                    response = context.Response;
                    HttpListenerRequest request = context.Request;
                    // Exact string match, so a query string or different casing does not reach the
                    // status page.
                    if (request.RawUrl == "/status")
                    {
                        response.StatusCode = (int)HttpStatusCode.OK;
                        response.ContentType = "text/html";
                        // Disposing the writer at the end of the using block flushes the body
                        // before the context is closed.
                        using (var st = new StreamWriter(response.OutputStream))
                        {
                            string body = "<html><head><title>.NET MF Test Page</title></head><body><h1>Questo &#232; un server web realizzato con .NET Micro Framework</h1>";
                            body += "<h2>";
                            body += "Qui la temperatura &#232; di " + Tsc2046.ReadTemperature().ToString("F") + "&#186;C";
                            body += "</h2>";
                            body += "</body></html>";
                            st.Write(body);
                        }
                    }
                    context.Close();
                }
                catch (Exception)
                {
                    // Context is still null when GetContext itself threw, so there is nothing to
                    // close.
                    if (context != null)
                    {
                        context.Close();
                    }
                    continue;
                }
            }
        }
    }
}
