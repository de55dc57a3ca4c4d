/*
 * Keeps an in-memory list of XML fragments for each thread name. When an exception is reported, it
 * dumps every thread's list, plus the summaries of the tool's command list, into one XML file in
 * the temp folder. Collection happens only while StackMail is on: the first check looks for a
 * marker file in the install folder and, if the marker is absent, also sets up the message filters
 * that SilentReport relies on. The history lists are only ever added to, never cleared, so each
 * report contains everything collected since the process started, and each report overwrites the
 * previous file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;

namespace ElveLia
{
    /// <summary>
    /// Collects history entries per thread name; a report writes them out to the log file.
    /// </summary>
    public static class Log
    {
        private static string SelectedId { get; set; }

        private static string _logFileName;
        private static readonly Hashtable CallStackHash = new Hashtable();
        private static readonly Hashtable HistoryHash = new Hashtable();
        private static List<string> _stackFilterList;
        public static int ConnectionCount;

        private static List<string> ThreadHistory
        {
            get
            {
                // Unnamed threads all share the "Main" bucket, so entries from several unnamed
                // threads end up mixed in one list.
                String threadName = Thread.CurrentThread.Name ?? "Main";
                    
                List<string> history;
                // Locked, so two threads creating their first bucket at the same time do not race.
                lock (HistoryHash)
                {
                    if (HistoryHash.ContainsKey(threadName))
                        history = (List<string>)HistoryHash[threadName];
                    else
                    {
                        history = new List<string>();
                        HistoryHash[threadName] = history;
                    }
                }
                return history;
            }
            
        }

        public static int Debug
        {
            get { return CatToolServices.DebugMode; }
            set { CatToolServices.DebugMode = value; }
        }

        public static bool FileMode { get; set; }

        private static int _stackMail = -1;
        private static bool StackMail
        {
            get
            {
                // Resolved once: if a "SolveTorRnD.nostm" marker file exists in the install
                // folder, history collection is switched off for the process.
                if (_stackMail == -1)
                {
                    if (File.Exists(Utility.InstallationPath + "SolveTorRnD.nostm"))
                        _stackMail = 0;
                    else
                    {
                        _stackMail = 1;
                        // The filter list is created only on this branch, so it stays null when
                        // the marker exists; SilentReport returns before touching it in that case.
                        _stackFilterList = new List<string>{"Invalid password", "Not connected" };
                    }
                }
                return _stackMail == 1;
            }
        }

        private static IEnumerable<string> StackFilterList
        {
            get {
                return _stackFilterList;
            }
        }

        private static string LogFileName
        {
            // The name is cached on first use, so later changes to TempFolder do not move the log;
            // with "c:\temp" it becomes "c:\temp\SolveTorRnDLog.xml".
            get { return _logFileName ?? (_logFileName = ApplicationSettings.TempFolder + @"\SolveTorRnDLog.xml"); }
        }

        public static void HistoryLog(string tag, string msg)
        {
            // Tag and message are inserted unescaped, so the caller's text ends up in the report
            // exactly as given, markup included.
            HistoryLogInternal(@"<" + tag + @">" + msg + @"</" + tag + @">");
        }

        private static void ExceptionLog(Exception e)
        {
            // The exception message and stack trace are likewise inserted without escaping.
            HistoryLogInternal(@"<Exception> <Message>" + e.Message + @"</Message><Stack>" + e.StackTrace + @"</Stack></Exception>");
        }

        private static void HistoryLogInternal(string msg)
        {
            if (StackMail)
            {
                ThreadHistory.Add(msg);
            }
        }

        /// <summary>
        /// Records the exception in the history, unless its message is filtered, and writes the
        /// history of every thread with the command history to the log file.
        /// </summary>
        public static void SilentReport(Exception exc)
        {
            if (!StackMail)
                return;
            // A substring match on any filter, for example a message containing "Not connected",
            // skips both the history entry and the file write.
            foreach (var filter in StackFilterList)
                if (exc.Message.Contains(filter))
                    return;
            ExceptionLog(exc);

            var report = new StringBuilder("<SolveTorRnDLog>");
            // Writes every thread's bucket in Hashtable order, each inside a History element whose
            // thread attribute is escaped with ToXml.
            foreach (DictionaryEntry entry in HistoryHash)
            {
                report.Append("<History thread=\"" + ToXml((string)entry.Key) + "\">");
                foreach (var msg in (List<string>)entry.Value)
                    report.Append(msg);
                report.Append("</History>");
            }
            // The command summaries are escaped as a whole in GetScmHistory, so they appear as
            // text rather than markup.
            report.Append("<ScmHistory>" + GetScmHistory() + "</ScmHistory></SolveTorRnDLog>");
            File.WriteAllText(LogFileName, report.ToString());
        }

        private static string GetScmHistory()
        {
            var result = new StringBuilder();
            foreach (IDosCommand cmd in CatToolServices.Instance.CommandList)
            {
                result.Append(cmd.Summary);
            }
            // The ampersand is replaced first so that the entities added afterwards are not
            // escaped a second time.
            result = result.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
            return result.ToString();
        }

        private static string ToXml(string msg)
        {
            return msg.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        public static void MessageNReportLog(Exception exc)
        {
            Utility.ShowMessageBox(exc.Message);
            // The message box comes first, so the report is written only after the user closes it.
            SilentReport(exc);
        }
    }
}
