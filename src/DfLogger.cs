/*
 * Sends status messages to an optional window and to a timestamped log file, using static state
 * shared by all callers. Callers set the file with setLogFilename and pick a display with
 * showOutputForm or showProgressWindow, each of which starts a window on its own thread.
 * LogMessage then feeds the verbose window when that mode is active and appends to the file, while
 * setLineCount and pBarHeartbeat size and step the progress bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.IO;

namespace DatafeedClient
{
    class DfLogger
    {
        public enum DisplayType { None, Verbose, Default };

        /// <summary>
        /// Set after the first attempt to reach the log directory, so a failure to create it raises
        /// the message box only once per run.
        /// </summary>
        static Boolean started = false;
        static OutputForm       oF = new OutputForm();
        static ProgressBar      pB = new ProgressBar();
        static DisplayType      displayMode = DisplayType.None;
        /// <summary>
        /// Window thread; both show methods start one only while this is null, so the first call
        /// decides the window for the whole run.
        /// </summary>
        static Thread           t = null;

        static string           defaultLoggerDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Brightwell Markets";
        static string           defaultLoggerFilename = "DCI.LOG";
        static string           loggerDirectory = "";
        static string           loggerFilename = "";

        public static void showOutputForm() {
            if (t == null) {
                displayMode = DisplayType.Verbose;
                t = new Thread(oF.showMe);
                t.Start();
            }
        }

        public static void setLineCount( Int64 lineCount ) {
            pB.setMax(lineCount);
        }

        public static void showProgressWindow()
        {
            displayMode = DisplayType.Default;
            if (t == null) {
                t = new Thread(pB.showMe);
                t.Start();
            }
        }

        public static void closeWindow()
        {
            if (t != null) {
                // Abort ends the modal window's thread. This does nothing if no window was ever
                // started. Later messages go to the log file alone.
                displayMode = DisplayType.None;
                t.Abort();
            }
        }

        public static void setLogFilename( string logFileName ) {

            // Matched case-insensitively after trimming; either keyword selects DCI.LOG in the
            // company folder under application data.
            if ( logFileName.ToLower().Trim().Equals("default") || logFileName.ToLower().Trim().Equals("on"))
            {
                loggerFilename = defaultLoggerFilename;
                loggerDirectory = defaultLoggerDirectory;
                return;
            }

            // Splits on backslashes, pops the last piece as the file name, then rebuilds the rest
            // in order; for C:\logs\run.log the stack pops run.log, ToArray yields logs then C:,
            // and the reversal joins C:\logs. A bare name leaves the directory unchanged.
            Stack<String> pieces = new Stack<String>(logFileName.Split('\\'));
            loggerFilename = pieces.Pop();
            if (pieces.Count != 0) {
                String[] directory = pieces.ToArray();
                Array.Reverse(directory);
                loggerDirectory = String.Join("\\", directory);
            }
        }

        public static string getLogFilename() {
            if (loggerDirectory.Length > 0 && loggerFilename.Length > 0)
            {
                return (loggerDirectory + '\\' + loggerFilename);
            }

            return "";
        }
        public static void pBarHeartbeat()
        {
            if (displayMode == DisplayType.Default)
            {
                pB.updateBar();
            }
        }

        public static void LogMessage(string message)
        {

            if (displayMode.Equals(DisplayType.Verbose))
            {
                oF.UpdateListBox(message);
            }

            // With only a bare file name set, the working directory at the first message becomes
            // the log directory.
            if (loggerDirectory.Length == 0) {
                loggerDirectory = Directory.GetCurrentDirectory();
            }

            // An empty file name, as before setLogFilename or after it is given an empty string,
            // means messages reach the window only.
            if (loggerDirectory.Length > 0 && loggerFilename.Length > 0) {

                if (!Directory.Exists(loggerDirectory))
                {
                    try
                    {
                        Directory.CreateDirectory(loggerDirectory);
                    }
                    catch (Exception e)
                    {
                        if (!started)
                        {
                            MessageBox.Show("Can not create " + loggerDirectory
                                + "\nException: " + e.Message + "\n\nPlease contact " + "Brightwell Markets" + " and report this as a bug.\nMeanwhile, logs will not be created.\n",
                                    "DCI Log Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                        }
                        started = true;
                        return;
                    }
                }
                started = true;
                // AppendText creates the file if needed; the writer is opened for each message and
                // closed in the finally block, so the file is not held between calls.
                StreamWriter w = File.AppendText(loggerDirectory + "\\" + loggerFilename);
                try
                {
                    string s = string.Format("{0:G}: {1}", System.DateTime.Now, message);
                    w.WriteLine(s);
                }
                finally
                {
                    w.Close();
                }
            }
        }
    }
}
