/*
 * Appends timestamped lines to plain-text log files, opening and closing the file on every call so
 * each entry is written out when the method returns. Every caller shown uses WriteDALDATECLog with
 * its flag false, so entries go to the daily daldatec file.
 */
using System;
using System.IO;

namespace pritania.Utils
{
    class Log
    {
        /// <summary>
        /// Each call points this at its own new writer, which is closed before the call returns.
        /// </summary>
        public static StreamWriter logWriter { get; set; }
        
        public static StreamWriter daldatecLogWriter { get; set; }

        public static void WriteLog(string log)
        {

            var datetime = DateTime.Now;
            // Builds a yyyy-MM-dd HH:mm:ss timestamp by hand; PadLeft gives two digits, so month 3
            // becomes 03 and hour 9 becomes 09.
            string strTime = datetime.Year + "-" + datetime.Month.ToString().PadLeft(2, '0') + "-" +
                             datetime.Day.ToString().PadLeft(2, '0') + " " + datetime.Hour.ToString().PadLeft(2, '0') +
                             ":" + datetime.Minute.ToString().PadLeft(2, '0') + ":" +
                             datetime.Second.ToString().PadLeft(2, '0');
            // Opens, appends one line and closes per call, so every entry reopens the daily file,
            // for example C:\wavveon\logs\DALDATECLauncher_2024-01-05.txt.
            using (StreamWriter writer = new StreamWriter(
                @"C:\wavveon\logs\DALDATECLauncher_" + datetime.Year + "-" + datetime.Month.ToString().PadLeft(2, '0') +
                "-" + datetime.Day.ToString().PadLeft(2, '0') + ".txt", true))
            {
                if (!writer.Equals(Log.logWriter))
                {
                    Log.logWriter = writer;
                }
                // The leading \n puts a blank line before each entry.
                Log.logWriter.WriteLine("\n" + strTime + " " + log);
                writer.Close();
            }
        }
        
        public static void WriteDALDATECLog(string daldatecLog, bool isUpgraded = false)
        {
            // One file per day per kind, e.g. 20240105_daldatec.txt or 20240105_upgrade.txt; the
            // folder is not created here, so a missing folder makes the constructor throw to the
            // caller.
            var logFileName = isUpgraded ? "upgrade" : "daldatec";
            var datetime = DateTime.Now;
            string time = datetime.Year + "-" + datetime.Month.ToString().PadLeft(2, '0') + "-" +
                             datetime.Day.ToString().PadLeft(2, '0') + " " + datetime.Hour.ToString().PadLeft(2, '0') +
                             ":" + datetime.Minute.ToString().PadLeft(2, '0') + ":" +
                             datetime.Second.ToString().PadLeft(2, '0');
            // The file name joins the year, two-digit month and two-digit day with no separators,
            // unlike the dashed timestamp written inside each entry.
            using (StreamWriter writer = new StreamWriter(
                @"C:\wavveon\DALDATECLog\" + datetime.Year + datetime.Month.ToString().PadLeft(2, '0') + datetime.Day.ToString().PadLeft(2, '0') + "_" + logFileName + ".txt", true))
            {
                if (!writer.Equals(daldatecLogWriter))
                {
                    daldatecLogWriter = writer;
                }
                daldatecLogWriter.WriteLine(time + " " + daldatecLog);
                writer.Close();
            }
        }
    }
}
