/*
 * Holds the launcher banner image and the commands the main window binds to, each of which opens a
 * URL in Chrome. MainController.GetContext builds it with either the downloaded banner and link or
 * the bundled fallback. When AppData.isPooqzone is true, the three menu commands wrap their target
 * in the member sign-in URL built from AppData, and every click is logged with the credential
 * masked.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using pritania.Utils;
using Log = pritania.Utils.Log;

namespace pritania.ViewModel
{
    public class MainViewModel : BaseViewModel
    {
        public BitmapImage LauncherBannerImage { get; private set; }

        /// <summary>
        /// Menu commands capture whether a credential existed when the view model was built; a
        /// credential obtained later does not change them.
        /// </summary>
        public MainViewModel(Window window, BitmapImage launcherBannerImage, string launcherBannerLink = "")
        {
            this.LauncherBannerImage = launcherBannerImage;
            // The banner and logo commands never ask for redirection, so they always open their
            // URL as given.
            LaunchBannerCommand = new RelayCommand(() => OpenURLWithChrome(launcherBannerLink, "홍보배너"));
            AbountLinkCommand = new RelayCommand(() =>
                OpenURLWithChrome("https://www.venue-launcher.example/Index.aspx?ServiceJoin=N", "웨이브 로고"));

            // "none" is the value RequestCredential stores when no credential was returned.
            bool hasCredential = Utils.AppData.Credential != "none";
            Menu1Command = new RelayCommand(() => OpenURLWithChrome("https://www.streaming-service.example/vod/index.html", "VOD", hasCredential));
            Menu2Command = new RelayCommand(() => OpenURLWithChrome("https://www.streaming-service.example/live", "LIVE", hasCredential));
            Menu3Command = new RelayCommand(() => OpenURLWithChrome("https://www.streaming-service.example/global", "해외", hasCredential));
        }

        public ICommand LaunchBannerCommand { get; set; }

        public ICommand AbountLinkCommand { get; set; }

        public ICommand Menu1Command { get; set; }

        public ICommand Menu2Command { get; set; }

        public ICommand Menu3Command { get; set; }

        /// <summary>
        /// Menu4Command and Menu5Command are not assigned in this constructor.
        /// </summary>
        public ICommand Menu4Command { get; set; }

        public ICommand Menu5Command { get; set; }

        private void OpenURLWithChrome(string URL, string clickedName, bool useRedirection = false)
        {
            try
            {
                // Outside an authorised venue the URL opens directly, with no logging or
                // redirection.
                if (!Utils.AppData.isPooqzone)
                {
                    Process.Start("chrome.exe", "\"" + URL.Replace("\"", "%22") + "\"");
                    return;
                }

                // Redirection happens only in an authorised venue and only for commands created
                // with hasCredential true.
                if (useRedirection)
                {
                    // Same sign-in wrapper as the carousel, carrying uno, credential and venue
                    // flags; the target URL is appended without encoding.
                    URL = "https://member.streaming-service.example/zone/autocheck?uno=" + AppData.Uno + "&credential=" +
                          AppData.Credential + "&targetUrl=" + URL + "&isPlayycomic=" + AppData.IsPlayycomic +
                          "&agencyname=" + AppData.AgencyName + "&pooqzonetype=" + Constants.PooqzoneType + "&isPlayymovie=" + AppData.IsPlayymovie;
                }
                
                Log.WriteDALDATECLog(clickedName + " 클릭", false);
                // The mask replaces only the exact text "credential=" followed by the stored
                // credential, so uno and the venue flags still appear in full in the log. A URL
                // that was not wrapped contains no credential and is logged unchanged.
                Log.WriteDALDATECLog("OPEN:" + URL.Replace("credential=" + AppData.Credential, "credential=****"), false);
                
                Process.Start("chrome.exe", "\"" + URL.Replace("\"", "%22") + "\"");
            }
            catch (Win32Exception ex)
            {
                Log.WriteDALDATECLog("크롬이 설치되어있지 않거나 오류가 발생하였습니다.", false);
                MessageBoxEx.Util.MessageBoxEx.Show("크롬 브라우저를 이용해 주시길 바랍니다.", "안내", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                Log.WriteDALDATECLog("크롬브라우저 오류: " + ex.ToString(), false);
                Process.Start("https://www.google.com.au/chrome/");
            }
        }
    }
}
