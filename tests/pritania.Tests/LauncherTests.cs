/*
 * Tests the controllers and JSON parsers against a one-shot local HTTP server. Serve points the
 * shared Api.BaseURL at a free loopback port, answers the single request the given action makes,
 * and returns that request's path, query and body for checking. The first three tests each serve a
 * success answer and then a failure answer. They check that AppData and results are filled from
 * the JSON and then reset on failure, and they read today's log file to see what was written.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using pritania.API;
using pritania.Controllers;
using pritania.Utils;
using Xunit;

namespace pritania.Tests
{
    // One class, so that the tests, which share Api.BaseURL and AppData, never run at once.
    public class LauncherTests
    {
        /// <summary>
        /// This one answer is both served over HTTP and parsed directly at 213; OrderNumber is the
        /// JSON string "7" yet parses to the integer 7.
        /// </summary>
        private const string VenueJson = "{\"pooqzoneid\":\"z1\",\"pooqzonetype\":\"pcbang\",\"agencyname\":\"Agency\"," +
            "\"isPlayycomic\":\"Y\",\"isplayymovie\":\"N\",\"count\":1," +
            "\"list\":[{\"OrderNumber\":\"7\",\"ImageUrl\":\"http://img.example/1.png\"}]}";

        /// <summary>
        /// The date part is fixed when the class loads, so every test reads that day's file.
        /// </summary>
        private static readonly string LogFile = @"C:\wavveon\DALDATECLog\" + DateTime.Now.ToString("yyyyMMdd") + "_daldatec.txt";

        /// <summary>
        /// xUnit builds a new instance for each test, so the folder is made before every test.
        /// </summary>
        public LauncherTests()
        {
            // Log writes here without creating the folder; on Linux the path is one file name.
            Directory.CreateDirectory(@"C:\wavveon\DALDATECLog");
        }

        // Answers the one request the action makes with the status and JSON given; returns the
        // request's path and query, and its body.
        private static Tuple<string, string> Serve(int status, string json, Action action)
        {
            // Binding to port 0 lets the system pick a free port; the socket is stopped so
            // HttpListener can take that port.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint) socket.LocalEndpoint).Port;
            socket.Stop();
            // Controllers build their URLs from this static value, so their requests reach the
            // listener below.
            Api.BaseURL = "http://127.0.0.1:" + port;
            using (var listener = new HttpListener())
            {
                // HttpListener prefixes must end with a slash.
                listener.Prefixes.Add(Api.BaseURL + "/");
                listener.Start();
                // GetContext blocks, so it runs on a pool thread while the action runs on this
                // one.
                var served = Task.Run(() =>
                {
                    // Only the first request is answered; the task ends after it.
                    var context = listener.GetContext();
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    var answer = Encoding.UTF8.GetBytes(json);
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                    // For the venue check this is "/pooqzone?apikey=…&credential=none…", the path
                    // plus query without host.
                    return Tuple.Create(context.Request.Url.PathAndQuery, body);
                });
                action();
                // Waits up to ten seconds; an action that never sends a request fails here instead
                // of hanging.
                Assert.True(served.Wait(10000), "no request came");
                return served.Result;
            }
        }

        [Fact]
        public void VenueCheckFillsAppDataFromTheAnswer()
        {
            var isPooqzone = false;
            var request = Serve(200, VenueJson, () => isPooqzone = new MainController().IsPooqzone());

            Assert.True(isPooqzone);
            // Shows the venue request carries credential=none and pooqzone=none.
            Assert.Equal("/pooqzone?apikey=YOUR_API_KEY&credential=none&device=pc&partner=pooq&pooqzone=none" +
                         "&region=kor&drm=wm&targetage=auto", request.Item1);
            Assert.Equal("z1", AppData.PooqzoneId);
            Assert.Equal("Agency", AppData.AgencyName);
            Assert.Equal("Y", AppData.IsPlayycomic);
            Assert.Equal("N", AppData.IsPlayymovie);
            Assert.Equal(7, PooqzoneCheckResult.FromJson(VenueJson).List[0].OrderNumber);
            Assert.Contains("1차 인증 완료", File.ReadAllText(LogFile));

            // The 500 answer must overwrite the values set above with empty strings, not leave
            // them.
            Serve(500, "{}", () => isPooqzone = new MainController().IsPooqzone());

            Assert.False(isPooqzone);
            Assert.Equal("", AppData.PooqzoneId);
            Assert.Equal("", AppData.AgencyName);
            Assert.Equal("", AppData.IsPlayycomic);
            Assert.Equal("", AppData.IsPlayymovie);
        }

        [Fact]
        public void CredentialComesFromTheLoginAnswer()
        {
            var ok = false;
            var request = Serve(200, "{\"credential\":\"c1\",\"uno\":\"u1\",\"age\":\"20\"}",
                () => ok = new MainController().RequestCredential("z1"));

            Assert.True(ok);
            Assert.StartsWith("/pooqzone/login?", request.Item1);
            // The login request posts the venue id with an empty pincode as its JSON body.
            Assert.Equal("{\"pooqzoneid\":\"z1\",\"pincode\":\"\"}", request.Item2);
            Assert.Equal("c1", AppData.Credential);
            Assert.Equal("u1", AppData.Uno);

            // A 403 answer puts Credential back to "none" and clears Uno.
            Serve(403, "{}", () => ok = new MainController().RequestCredential("z1"));

            Assert.False(ok);
            Assert.Equal("none", AppData.Credential);
            Assert.Equal("", AppData.Uno);
        }

        [Fact]
        public void BigBannersHoldEachCellsImagesAndLink()
        {
            // Doubled braces are literal braces for string.Format; {0} becomes the cell number.
            const string cell = "{{\"image\":{{\"landscape\":{{\"background\":\"img.example/bg{0}.jpg\",\"text\":\"img.example/tx{0}.png\"}}}}," +
                                "\"event_list\":[{{\"type\":\"on-navigation\",\"url\":\"www.example/{0}\"}}]}}";
            var json = "{\"band\":{\"celllist\":[" + string.Format(cell, 1) + "," + string.Format(cell, 2) + "]}}";
            BigBannerResult result = null;
            // Earlier tests may have logged "c1", so the checks at 264–265 must see only this
            // test's entries.
            File.Delete(LogFile);
            var request = Serve(200, json, () => result = new CarouselController().FetchBigBanners("c1", Constants.PooqzoneType));

            Assert.StartsWith("/es/uiservice/banner/multi/bigbanner?", request.Item1);
            Assert.Contains("&credential=c1&pooqzone=pcbang&", request.Item1);
            Assert.Equal(2, result.Band.CellList.Length);
            var second = result.Band.CellList[1];
            Assert.Equal("img.example/bg2.jpg", second.Image.Landscape.Background);
            Assert.Equal("img.example/tx2.png", second.Image.Landscape.Text);
            Assert.Equal("on-navigation", second.Events[0].Type);
            Assert.Equal("www.example/2", second.Events[0].URL);
            var log = File.ReadAllText(LogFile);
            // The log masks the credential as **** in the logged URL.
            Assert.Contains("&credential=****&", log);
            Assert.DoesNotContain("c1", log);

            // A 404 answer makes FetchBigBanners return null.
            Serve(404, "{}", () => result = new CarouselController().FetchBigBanners("c1", Constants.PooqzoneType));

            Assert.Null(result);
        }

        [Fact]
        public void PromotionBannerIsTheFirstEntry()
        {
            var json = "{\"result\":{\"count\":\"2\",\"list\":[" +
                       "{\"image\":\"https://img.example/promo1.png\",\"linkurl\":\"https://www.example/promo1\"}," +
                       "{\"image\":\"https://img.example/promo2.png\",\"linkurl\":\"https://www.example/promo2\"}]}}";

            // Parsed directly without a server; the count is a JSON string here.
            var first = LauncherBannerData.FromJson(json).Result.List[0];

            // Image parses to a Uri, while Linkurl stays a string.
            Assert.Equal(new Uri("https://img.example/promo1.png"), first.Image);
            Assert.Equal("https://www.example/promo1", first.Linkurl);
        }
    }
}
