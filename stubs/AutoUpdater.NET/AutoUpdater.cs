// Stand-in for AutoUpdater.NET, which the package registry here does not serve. It holds only the
// members that the updater calls: it reads the update feed, compares the feed's version with the
// running program's own and raises CheckForUpdateEvent on the thread that called Start.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        public delegate void CheckForUpdateEventHandler(UpdateInfoEventArgs args);

        public static event CheckForUpdateEventHandler CheckForUpdateEvent;

        /// <summary>
        /// Checks in the background; the event is raised when the check ends, so a handler added
        /// right after this call still receives it.
        /// </summary>
        public static void Start(string appCast)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, e) => e.Result = Check(appCast);
            worker.RunWorkerCompleted += (sender, e) => CheckForUpdateEvent?.Invoke((UpdateInfoEventArgs) e.Result);
            worker.RunWorkerAsync();
        }

        // The feed is <item><version>4.0.4.18</version><url>https://…/pritania.zip</url></item>.
        private static UpdateInfoEventArgs Check(string appCast)
        {
            var args = new UpdateInfoEventArgs();
            try
            {
                var item = XDocument.Load(appCast).Descendants("item").First();
                args.CurrentVersion = item.Element("version").Value.Trim();
                args.DownloadURL = item.Element("url").Value.Trim();
                args.IsUpdateAvailable = new Version(args.CurrentVersion) > Assembly.GetEntryAssembly().GetName().Version;
            }
            catch (Exception exception)
            {
                args.Error = exception;
            }
            return args;
        }
    }

    public class UpdateInfoEventArgs : EventArgs
    {
        public Exception Error { get; set; }

        public string CurrentVersion { get; set; }

        public bool IsUpdateAvailable { get; set; }

        public string DownloadURL { get; set; }
    }
}
