using System.Net;
using System.IO;

using Microsoft.SPOT;

namespace DemoWebClient
{
    /// <summary>
    /// Entry point of the demo.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Runs one request and returns; any network or HTTP failure thrown by GetResponse is not
        /// caught.
        /// </summary>
        public static void Main()
        {
            // Creates an HttpWebRequest for the specified URL.
            HttpWebRequest myHttpWebRequest = WebRequest.Create("http://search.twitter.com/search.atom?q=netmf") as HttpWebRequest;

            // Sends the HttpWebRequest, and waits for a response.
            HttpWebResponse myHttpWebResponse = myHttpWebRequest.GetResponse() as HttpWebResponse;

            // Disposing the reader closes the response stream, which is the only release of the
            // response here; the response object itself is never closed separately.
            using (StreamReader myStreamReader = new StreamReader(myHttpWebResponse.GetResponseStream()))
            {
                // Determines whether the HTTP status code of the response.
                if (myHttpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Displays Response data.
                    Debug.Print(myStreamReader.ReadToEnd());
                }
                else
                {
                    // Displays the status message from the HTTP response.
                    Debug.Print(myHttpWebResponse.StatusDescription);
                }
            }
        }
    }
}
