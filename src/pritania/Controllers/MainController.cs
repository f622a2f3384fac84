/*
 * Runs the launcher's start-up checks and builds its main view model. IsPooqzone asks the server
 * whether this machine is in a zone and records the zone id, agency name, and comic and movie
 * flags in AppData. RequestCredential takes a zone id and stores the returned credential and Uno
 * in AppData, where the carousel later reads them to build banner links. GetContext downloads the
 * launcher banner JSON and turns its first entry into a MainViewModel, falling back to a packaged
 * image when nothing is downloaded.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Media.Imaging;
using pritania.API;
using pritania.ViewModel;
using pritania.Utils;
using Log = pritania.Utils.Log;

namespace pritania.Controllers
{
    public class MainController
    {
        public bool IsPooqzone()
        {
            var pooqzoneApi = new PooqzoneApi();

            try
            {
                // A null result means the machine is not in a zone; each AppData field below is
                // then set to an empty string rather than left unchanged.
                var result = pooqzoneApi.CheckPooqzone();
                var isPooqzone = result != null;
                
                Utils.AppData.PooqzoneId = result == null ? "" : result.Pooqzoneid;
                Utils.AppData.AgencyName = isPooqzone == true ? result.Agencyname : "";
                Utils.AppData.IsPlayycomic = isPooqzone == true ? result.IsPlayycomic : "";
                Utils.AppData.IsPlayymovie = isPooqzone == true ? result.IsPlayymovie : "";
                
                
                if (isPooqzone == true)
                {
                    Log.WriteDALDATECLog("서버 인증 pooqzonetype:" + result.Pooqzonetype, false);
                    Log.WriteDALDATECLog("서버 인증 Comic 여부:" + result.IsPlayycomic, false);
                    Log.WriteDALDATECLog("1차 인증 완료", false);
                }
                else
                {
                    Log.WriteDALDATECLog("푹존이 아닙니다.", false);
                }

                return isPooqzone;
            }
            catch (Exception ex)
            {
                // An exception from CheckPooqzone arrives here before any AppData field is
                // written, so those fields keep their earlier values and the method reports false.
                Log.WriteDALDATECLog("서버인증 오류." + ex.Message, false);
                Log.WriteDALDATECLog("-------------------------------------------------", false);
                return false;
            }
        }
        
        public bool RequestCredential(string pooqzoneId)
        {
            PooqzoneApi pooqzoneApi = new PooqzoneApi();

            try
            {
                var loginResult = pooqzoneApi.GetCredential(pooqzoneId);
                var result = loginResult != null;

                // The string "none" marks a missing credential, both when no result came back and
                // when its credential is null. The carousel compares against this exact value to
                // decide whether to wrap banner links in the redirection URL.
                AppData.Credential = loginResult?.Credential ?? "none";
                AppData.Uno = result == true ? loginResult.Uno : "";

                if (result == true)
                {
                    // Only whether a credential is present is logged, never its value.
                    Log.WriteDALDATECLog("credential:" + (string.IsNullOrEmpty(loginResult.Credential) ? "" : "****"), false);
                    Log.WriteDALDATECLog("UNO:" + loginResult.Uno, false);
                }
                else
                {
                    Log.WriteDALDATECLog("credential을 받아오지 못했습니다.", false);
                }

                return result;
            }
            catch (Exception ex)
            {
                Log.WriteDALDATECLog("에러 로그" + ex.Message, false);
                Log.WriteDALDATECLog("-------------------------------------------------", false);
                return false;
            }
        }

        public string FetchLauncherBanner()
        {

            // Returns null on any download failure, while an empty body comes back as an empty
            // string; GetContext treats both the same way.
            string json = "";
            using (var client = new WebClient())
            {
                try
                {
                    // DownloadString blocks until the whole file has been read.
                    json = client.DownloadString(
                        "https://static-json.streaming-service.example/service/launcher/accommodations/launcherbanner.json");
                    Log.WriteDALDATECLog(
                        "하단 배너 :  https://static-json.streaming-service.example/service/launcher/accommodations/launcherbanner.json",
                        false);
                    Log.WriteDALDATECLog("하단 배너 정보 : " + json, false);
                }
                catch (Exception exception)
                {
                    Log.WriteDALDATECLog("하단 배너 다운 실패 " + exception.Message, false);
                    return null;
                }
            }

            System.Console.WriteLine(json);
            return json;
        }

        public object GetContext(Window window)
        {
            
            var json = FetchLauncherBanner();
            // The stopwatch starts after the download, so the logged time covers only view-model
            // setup, not the network fetch.
            var mainWindowTime = System.Diagnostics.Stopwatch.StartNew();
            
            if (string.IsNullOrEmpty(json))
            {
                System.Console.WriteLine("EMPTY JSON");
                // Fallback path: a packaged banner image and a fixed account link.
                BitmapImage defaultImage = new BitmapImage(new Uri(@"pack://application:,,,/Images/Banner/banner2.png", UriKind.RelativeOrAbsolute));
                Log.WriteDALDATECLog("홍보배너를 받아오지 못했습니다.", false);
                mainWindowTime.Stop();
                Log.WriteDALDATECLog("소요시간:" + mainWindowTime.ElapsedMilliseconds + "(msec)", false);
                return new MainViewModel(window, defaultImage, "https://member.streaming-service.example/account");
            }

            // Only the first list entry is used. An empty list makes the index below throw, and
            // nothing here catches it, so the exception reaches the caller.
            LauncherBannerData launcherBannerData = LauncherBannerData.FromJson(json);
            
            var bannerImage = new BitmapImage(launcherBannerData.Result.List[0].Image);
            var launchBannerLink = launcherBannerData.Result.List[0].Linkurl;
            Log.WriteDALDATECLog("홍보배너 이미지 경로:" + launcherBannerData.Result.List[0].Image, false);
            Log.WriteDALDATECLog("홍보배너 목록갯수:" + launcherBannerData.Result.List.Length, false);
            Log.WriteDALDATECLog("홍보배너 다운로드가 완료되었습니다.", false);
            
            System.Console.WriteLine("JSON exisits. Link: " + launchBannerLink);

            mainWindowTime.Stop();
            Log.WriteDALDATECLog("소요시간:" + mainWindowTime.ElapsedMilliseconds + "(msec)", false);
            return new MainViewModel(window, bannerImage, launchBannerLink);
        }
    }
}
