/*
 * Runs the two web programs as child processes and checks them over HTTP. DemoWebServer listens on
 * port 8080 and gets its temperature through TSC2046_TEMPERATURE. DemoWebClient is checked against
 * SearchServer on port 8081, which it reaches as its HTTP proxy.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class WebTests
    {
        private const string Status = "http://127.0.0.1:8080/status";

        private static HttpClient Http()
        {
            return new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
        }

        [Fact]
        public async Task DemoWebServerServesTheTemperatureAndSurvivesAFailingSensor()
        {
            using (Child.Server("DemoWebServer", 8080, environment => environment["TSC2046_TEMPERATURE"] = "23.5"))
            using (HttpClient http = Http())
            {
                HttpResponseMessage page = await http.GetAsync(Status);
                Assert.Equal(HttpStatusCode.OK, page.StatusCode);
                Assert.Equal("text/html", page.Content.Headers.ContentType.MediaType);
                // 23.5 is shown with two decimals, as 23.50, and è and º are written as HTML
                // character references.
                Assert.Contains("Qui la temperatura &#232; di 23.50&#186;C", await page.Content.ReadAsStringAsync());
                // GetStringAsync throws on an unsuccessful status, so this shows that any other
                // path gets a success status with an empty body.
                Assert.Empty(await http.GetStringAsync("http://127.0.0.1:8080/other"));
            }
            // Without the variable the stub sensor throws. The page is then empty but still 200,
            // and the server keeps answering a second request.
            using (Child.Server("DemoWebServer", 8080, environment => environment.Remove("TSC2046_TEMPERATURE")))
            using (HttpClient http = Http())
            {
                Assert.Empty(await http.GetStringAsync(Status));
                Assert.Equal(HttpStatusCode.OK, (await http.GetAsync(Status)).StatusCode);
            }
        }

        [Fact]
        public void DemoWebClientPrintsTheFeedOfTheMatchingPosts()
        {
            string posts = Path.GetTempFileName();
            File.WriteAllLines(posts, new[] { "Hello from NETMF", "nothing to see here", "netmf on the Tahoe-II" });
            // The readiness check waits on 8081, which is also passed as the server's port
            // argument, followed by the posts file.
            using (Child.Server("SearchServer", 8081, null, "8081", posts))
            using (var client = new Child("DemoWebClient", environment => environment["http_proxy"] = "http://127.0.0.1:8081"))
            {
                string feed = client.Output();
                Assert.Contains("<title>Hello from NETMF</title>", feed);
                Assert.Contains("<title>netmf on the Tahoe-II</title>", feed);
                // Only the first and third lines may come back as entry titles.
                Assert.DoesNotContain("nothing to see here", feed);
            }
            // The temporary posts file is removed after both children have been killed.
            File.Delete(posts);
        }
    }
}
