/*
 * Builds query URLs for a streaming API, sends blocking GET and POST calls with HttpClient, and
 * turns the JSON replies into result objects. Api holds the base path, the query pairs in Params
 * and the JSON body pairs in Body, and GetURI joins them into one full URL. PooqzoneApi fills
 * Params, and Body for login, then sends the request, logs the URL and returns the parsed result.
 * It returns null when the status is not 200. Pairs are added with Dictionary.Add, so each
 * PooqzoneApi instance can make only one of these calls; a second call throws on the duplicate
 * keys.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using pritania.Utils;

namespace pritania.API
{
    public class Api
    {
        /// <summary>
        /// Static and shared by every instance; GetURI and POST read it at call time.
        /// </summary>
        public static String BaseURL = "https://apis.streaming.example";

        public Api(String basePath)
        {
            Key = "YOUR_API_KEY";
            BasePath = basePath;
            // The key goes in as the first query pair, so every URL from GetURI carries apikey.
            Params = new Dictionary<string, string>
            {
                { "apikey", Key },
            };
            // Stays empty until a subclass adds pairs; POST sends it as one flat JSON object of
            // strings.
            Body = new Dictionary<string, string>();
        }

        String Key { get; set; }
        String BasePath { get; set; }
        protected Dictionary<String, String> Params { get; set; }
        protected Dictionary<String, String> Body { get; set; }

        // 단순 랜딩 페이지이므로 최신 웹앱 라이브러리 등에 대한 고려는 하지 않음.
        protected HttpResponseMessage GET(String URL)
        {
            Console.WriteLine("Calling(GET): " + URL);
            // Blocks on the task. GetAsync buffers the body by default, so the caller can still
            // read Content after the client is disposed.
            using (HttpClient httpClient = new HttpClient())
            {
                var result = httpClient.GetAsync(URL);
                result.Wait();

                return result.Result;
            }
        }

        protected HttpResponseMessage POST(String subPath)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.BaseAddress = new Uri(BaseURL+"/"+ BasePath);
                HttpRequestMessage Target = new HttpRequestMessage(HttpMethod.Post, GetURI(subPath));
                Target.Content = new StringContent(JsonConvert.SerializeObject(Body),Encoding.UTF8,"application/json");
                // Logs the request line and headers, not the JSON body.
                Console.WriteLine(Target.ToString());
                var result = httpClient.SendAsync(Target);
                result.Wait();

                return result.Result;
            }
        }

        protected String GetURI(String subPath)
        {
            // Pairs are joined as given, without encoding, so values must already be URL-safe. For
            // example, basePath "pooqzone", subPath "/login" and only the key give BaseURL +
            // "/pooqzone/login?apikey=" + key.
            var paramString = Params.Count > 0 ? "?" + String.Join("&",
                Params.Select(x => x.Key + "=" + x.Value).ToArray()) : "";

            return BaseURL + "/" + BasePath + subPath + paramString;
        }
    }

    public class PooqzoneApi : Api
    {
        public PooqzoneApi() : base("pooqzone")
        {

        }
        public PooqzoneCheckResult CheckPooqzone()
        {
            // 쿼리 파라메터 붙여넣어 주는 과정
            Params.Add("credential", "none");
            Params.Add("device", "pc");
            Params.Add("partner", "pooq");
            Params.Add("pooqzone", "none");
            Params.Add("region", "kor");
            Params.Add("drm", "wm");
            Params.Add("targetage", "auto");
            var request = GET(GetURI(""));

            Log.WriteDALDATECLog("1차 인증 대상 URL:" + GetURI(""), false);
            String result = request.Content.ReadAsStringAsync().Result;

            if (request.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return PooqzoneCheckResult.FromJson(result);
            } else
            {
                Log.WriteDALDATECLog("1차 인증 실패. statusCode: " + request.StatusCode.ToString(), false);
            }
            return null;
        }

        public PooqzoneLoginResult GetCredential(String pooqzoneId)
        {
            // 쿼리 파라메터 붙여넣어 주는 과정
            Params.Add("credential", "none");
            Params.Add("device", "pc");
            Params.Add("partner", "pooq");
            Params.Add("pooqzone", pooqzoneId);
            Params.Add("region", "kor");
            Params.Add("drm", "wm");
            Params.Add("targetage", "auto");

            // JSON 바디 요청하는 과정
            Body.Add("pooqzoneid", pooqzoneId);
            Body.Add("pincode", "");

            var request = POST("/login");

            Log.WriteDALDATECLog("2차 인증 대상 URL:" + GetURI("/login"), false);
            String result = request.Content.ReadAsStringAsync().Result;

            if (request.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return PooqzoneLoginResult.FromJson(result);
            }
            else
            {
                Log.WriteDALDATECLog("2차 인증 실패. statusCode: " + request.StatusCode.ToString(), false);
            }
            return null;
        }

    }
}
