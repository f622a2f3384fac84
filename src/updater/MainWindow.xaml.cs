/*
 * Checks a remote appcast with AutoUpdater.NET and, when the server version beats the file version
 * of the local pritania.exe, downloads a zip, stops running pritania processes, extracts the
 * archive into the install folder and starts the program again. The constructor begins the check,
 * and the result arrives in AutoUpdaterOnCheckForUpdateEvent, which calls shouldUpdated,
 * downloadFile, killApp and unZipFile in that order. Each step appends a timestamped line through
 * WriteDALDATECLog, and the handler ends by killing processes whose names begin with "updater".
 */
using System;
using System.Windows;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using System.Net;
using AutoUpdaterDotNET;

namespace updater
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            CheckForUpdates();
            // The whole update flow runs inside this handler, which receives the appcast result.
            AutoUpdater.CheckForUpdateEvent += AutoUpdaterOnCheckForUpdateEvent;

        }

        private void CheckForUpdates()
        {
            try
            {
                WriteDALDATECLog("자동실행 상태 정상입니다.", true);
                string appCast = "https://launcher.example/update.xml";
                AutoUpdater.Start(appCast);
                WriteDALDATECLog("(정보)버전정보 확인 시작", true);
            }
            catch  (Exception)
            {
            }
        }

        private void AutoUpdaterOnCheckForUpdateEvent(UpdateInfoEventArgs args)
        {

            if (args.Error == null)
            {
                string path = @"C:\wavveon\pritania.exe";

                FileVersionInfo fileVersionInfo = File.Exists(path) ? FileVersionInfo.GetVersionInfo(path) : null;

                WriteDALDATECLog("(정보)파일경로 = "+path, true);
                WriteDALDATECLog("(정보)로컬 버전:"+fileVersionInfo?.FileVersion, true);
                WriteDALDATECLog("(정보)서버 버전:" + args.CurrentVersion.ToString(), true);

                if (shouldUpdated(fileVersionInfo?.FileVersion ?? "0", args.CurrentVersion.ToString()) == false)
                {
                    WriteDALDATECLog("(정보)최신버전입니다.", true);
                }
                else
                {
                    // An update needs both the local comparison and the library's own
                    // IsUpdateAvailable flag.
                    if (args.IsUpdateAvailable)
                    {
                        try
                        {
                            // Downloading happens while the program still runs; it is killed only
                            // before extraction, so its files can be replaced.
                            downloadFile(args);
                            killApp("pritania");
                            unZipFile("C:\\wavveon\\pritania.zip");
                            Process process = new Process();
                            process.StartInfo.FileName = "pritania";
                            process.StartInfo.WorkingDirectory = @"C:\wavveon";
                            process.Start();
                            WriteDALDATECLog("(정보)프로그램 실행합니다. file = " + process.StartInfo.WorkingDirectory + "\\"+ process.StartInfo.FileName+ ".exe", true) ;
                        }
                        catch (Exception ex)
                        {
                            // Failures in download, kill, extraction or start land here and are
                            // only logged.
                            WriteDALDATECLog(ex.ToString(), true);
                        }
                    }
                }
            }
            else
            {
                WriteDALDATECLog(args.Error.ToString(), true);
            }

            WriteDALDATECLog("(정보)버전정보 확인 완료", true);
            // This runs whatever the outcome, after the final log line.
            killApp("updater");
        }

        /// <summary>
        /// Compares dotted numeric parts left to right, and the first differing part decides. For
        /// "1.2.10" against "1.3.0", index 1 gives 3 &gt; 2, so true. Equal shared parts return
        /// false, so "1.2" against "1.2.1" is false. A non-numeric part makes Int32.Parse throw.
        /// </summary>
        private static bool shouldUpdated(string installedVersion, string currentVersion)
        {
            string[] installedArr = installedVersion.Split('.');
            string[] currentArr = currentVersion.Split('.');

            for (int i = 0; i < installedArr.Length && i < currentArr.Length; i++)
            {
                int installedV = Int32.Parse(installedArr[i]);
                int currentedV = Int32.Parse(currentArr[i]);
                if (currentedV != installedV)
                {
                    return currentedV > installedV;
                }
            }

            return false;
        }

        private static void downloadFile(UpdateInfoEventArgs args)
        {
            try
            {
                WebClient webClient = new WebClient();
                // The zip always goes to the same path and overwrites any earlier download.
                webClient.DownloadFile(args.DownloadURL, @"C:\wavveon\pritania.zip");
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void unZipFile(string zipName)
        {
            string Path;
            string baseDir = System.IO.Path.GetFullPath(@"C:\wavveon\");

            using (var archive = ZipFile.OpenRead(zipName))
            {
                foreach (var entry in archive.Entries)
                {
                    // Each entry is resolved to a full path, and any entry that lands outside the
                    // base folder, such as one starting with "..\", is skipped.
                    Path = System.IO.Path.GetFullPath(@"C:\wavveon\" + entry.FullName);

                    if (!Path.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
                    // An empty Name marks a directory entry. Its folder was created just above, so
                    // there is nothing to extract.
                    if (entry.Name.Length == 0)
                    {
                        continue;
                    }

                    // ExtractToFile without an overwrite flag throws if the target exists, so the
                    // old file is deleted first.
                    if (System.IO.File.Exists(Path))
                    {
                        System.IO.File.Delete(Path);
                    }

                    entry.ExtractToFile(Path);
                }
            }
        }

        private void killApp(string appName)
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                // The match is a case-sensitive prefix, so any process whose name starts with
                // appName is killed.
                if(process.ProcessName.StartsWith(appName) == true)
                {
                    process.Kill();
                }
            }
        }

        public static StreamWriter daldatecLogWriter { get; set; }

        /// <summary>
        /// Appends one line, formatted as "yyyy-MM-dd HH:mm:ss message", to a daily file named
        /// yyyyMMdd_ plus "upgrade" when isUpgraded is true, or "daldatec" otherwise.
        /// </summary>
        public static void WriteDALDATECLog(string daldatecLog,Boolean isUpgraded = false)
        {
            var writerName = "daldatec";
            if (isUpgraded)
            {
                writerName = "upgrade";
            }
            var date = DateTimeOffset.Now.DateTime;
            var touchTime = date.Year.ToString() + "-" + date.Month.ToString().PadLeft(2, '0') + "-" + date.Day.ToString().PadLeft(2, '0') + " " + date.Hour.ToString().PadLeft(2, '0') + ":" + date.Minute.ToString().PadLeft(2, '0') + ":" + date.Second.ToString().PadLeft(2, '0');
            using (StreamWriter sw = new System.IO.StreamWriter(@"C:\wavveon\DALDATECLog\"+date.Year.ToString() + date.Month.ToString().PadLeft(2, '0') + date.Day.ToString().PadLeft(2, '0') + "_"+  writerName+ ".txt", true))
            {
                // The static property is pointed at the writer just opened, and that writer is
                // closed after one line.
                if (!sw.Equals(daldatecLogWriter))
                {
                    daldatecLogWriter = sw;
                }
                daldatecLogWriter.WriteLine(touchTime + " " + daldatecLog);
                daldatecLogWriter.Close();
            }
        }
    }
}
