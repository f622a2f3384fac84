/*
 * Sends a fixed query to the big-banner endpoint of the ui service, adding only the caller's
 * credential and zone value. A response with an OK status is parsed into a BigBannerResult. Any
 * other status, and any exception, yields null, so callers only need a null check.
 */
using System;
using System.Net.Http;
using pritania.Utils;
using Log = pritania.Utils.Log;

namespace pritania.API
{
    class UIServiceApi : Api
    {
        public UIServiceApi() : base("es/uiservice")
        {
            
        }

        public BigBannerResult FetchBigBanners(string credential, string pooqzone)
        {
            // Parameters go into the inherited Params collection. Only credential and pooqzone
            // vary per call; every other value here is a constant.
            Params.Add("paidtype", "paid");
            Params.Add("uitype", "BN50");
            Params.Add("uiparent", "GN51-BN50");
            Params.Add("uirank", "1");
            Params.Add("broadcastid","134159");
            Params.Add("offset","0");
            Params.Add("limit","20");
            Params.Add("uicode","BN50");
            Params.Add("device","mobile");
            Params.Add("iswavveonlauncher","y");
            Params.Add("partner","elmenia");
            Params.Add("region","kor");
            Params.Add("targetage","20");
            Params.Add("credential", credential);
            Params.Add("pooqzone", pooqzone);
            Params.Add("drm","wm");
            
            try
            {
                var uri = GetURI("/banner/multi/bigbanner");
                // The credential value is masked before the request line is logged.
                Log.WriteDALDATECLog("서버 요청:" + uri.Replace("credential=" + credential, "credential=****"), false);
                var response = GET(uri);
                // The body is read synchronously through .Result, so the caller blocks until it
                // arrives.
                var responseString = response.Content.ReadAsStringAsync().Result;
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return BigBannerResult.FromJson(responseString);
                }
                else
                {
                    return null;
                }

            }
            catch (Exception)
            {
                Log.WriteDALDATECLog("빅배너를 불러오는 데 실패하였습니다.", false);
            }
            return null;
        }
    }
}
