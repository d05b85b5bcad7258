/*
 * Runs one batch session against a datafeed server: it settles connection and file settings, then
 * sends each line of an input file as a command and hands a writer on the output file to
 * ScriptingTelnet. Main takes key=value arguments first, fills whatever is still empty from the
 * INI file found by IniFile.getIniFile, then falls back to built-in defaults for server and port.
 * Log lines are queued until DfLogger has its file name and display, then flushed, and dfProcess
 * does the network work. The process exits with code 0 on success and 1 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using DatafeedClient;
using System.Net;

namespace DatafeedClient
{
    class Program
    {
        public static class DfConstants
        {
            public const String DATAFEED = "DATAFEED";
            public const String DEFAULTSERVER = "feedserver.brightwell.example";
            public const int DEFAULTPORT = 6998;
            public const int DEFAULTPORT_INTERNAL = 6997;
            public const int DEFAULTTESTPORT = 6998;
            public const int DEFAULTTESTPORT_INTERNAL = 6997;
            public const string COMPANYNAME = "Brightwell Markets";
            public const string ININAME = "WDCI.INI";
        }

        /// <summary>
        /// Reads and writes one INI file through the Windows profile functions; the constructor is
        /// private, so every instance comes from getIniFile with its path already resolved.
        /// </summary>
        public class IniFile
        {
            public string path;

            [DllImport("kernel32")]
            private static extern long WritePrivateProfileString(string section,
              string key, string val, string filePath);

            [DllImport("kernel32")]
            private static extern int GetPrivateProfileString(string section,
                     string key, string def, StringBuilder retVal,
                     int size, string filePath);

            private IniFile(string INIPath)
            {
                path = INIPath;
            }

            public string getIniPath()
            {
                return path;
            }

            /// <summary>
            /// A path that looks absolute is used as given; otherwise a copy in the company folder
            /// under application data wins, then one in the working directory. When neither exists
            /// the application data path is still returned, so reads fall back to their defaults.
            /// For WDCI.INI present only in the working directory, the working-directory path is
            /// chosen.
            /// </summary>
            public static IniFile getIniFile(string INIPath)
            {
                string currentLocation = Directory.GetCurrentDirectory() + '\\' + INIPath;
                string desktopLocation = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + DfConstants.COMPANYNAME + "\\" + INIPath;

                // Drive paths such as C:\, UNC paths starting with two backslashes and paths
                // starting with a slash count as absolute.
                if ( INIPath.Contains(":\\") || INIPath.StartsWith("\\\\") || INIPath.StartsWith("/")) {
                    return new IniFile(INIPath);
                }

                if (File.Exists(desktopLocation))
                {
                    return new IniFile(desktopLocation);
                }

                if (File.Exists(currentLocation))
                {
                    return new IniFile(currentLocation);
                }

                return new IniFile(desktopLocation);
            }

            public void IniWriteValue(string Section, string Key, string Value)
            {
                WritePrivateProfileString(Section, Key, Value, this.path);
            }

            public string IniReadValue(string Section, string Key, string Default)
            {
                // The buffer holds 1024 characters, the size passed, so longer values are cut.
                StringBuilder RetVal = new StringBuilder(1024);
                GetPrivateProfileString(Section, Key, "", RetVal, 1024, this.path);
                // An empty stored value and a missing key look the same here, and both yield
                // Default.
                return RetVal.Length > 0 ? RetVal.ToString() : Default;
            }
        }

        /// <summary>
        /// Returns false when either file cannot be opened, the connection fails or login returns
        /// -1, and true once every command line has been sent, whatever the server replied.
        /// </summary>
        static bool dfProcess( string user, string pass, string dfServer, int dfPort, string inputFileName, string outputFileName )
        {
            StreamReader inputFile = null;
            int inputFileLineCount = 0;

            try
            {
                inputFile = new StreamReader(inputFileName);
            }
            catch ( IOException oops )
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // a missing input file is logged and reported as failure.
                DfLogger.LogMessage("Can not open " + inputFileName + ": " + oops.Message);
                return false;
            }

            // This first pass only counts lines, blank ones included, to size the progress bar.
            while (inputFile.ReadLine() != null)
            {
                inputFileLineCount++;
            }

            // The reader has already buffered to the end, so its buffer must be dropped before
            // rewinding; otherwise the second pass would see end of stream at once.
            inputFile.DiscardBufferedData();
            inputFile.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
            inputFile.BaseStream.Position = 0;

            DfLogger.setLineCount(inputFileLineCount);

            StreamWriter outputFile = null;
            try
            {
                outputFile = new StreamWriter(outputFileName);
            }
            catch (IOException oops)
            {
                DfLogger.LogMessage("Can not open " + outputFileName + ": " + oops.Message);
                inputFile.Close();
                return false;
            }
            // Each write is flushed immediately, so the file shows output as it arrives.
            outputFile.AutoFlush = true;

            DfLogger.LogMessage("Reading from: " + inputFileName);
            DfLogger.LogMessage("   (contains " + inputFileLineCount + " lines)");
            DfLogger.LogMessage("Writing to: " + outputFileName);

            // The output writer goes to ScriptingTelnet; every later exit path closes it through
            // closeOutputFile rather than directly.
            ScriptingTelnet st = new ScriptingTelnet(dfServer, dfPort, 300, outputFile);
            bool b = st.Connect();

            if (b)
            {
                int dfLoginResult = st.dfLogin(user, pass);
                // Only -1 counts as a failed login; any other result goes on to send commands.
                if (dfLoginResult == -1)
                {
                    DfLogger.LogMessage("Could not login!");
                    inputFile.Close();
                    st.Disconnect();
                    st.closeOutputFile();
                    return false;
                }
            }
            else
            {
                DfLogger.LogMessage("Could not connect!");
                inputFile.Close();
                st.closeOutputFile();
                return false;
            }

            string commandOut;
            string result;
            int i = 0;
            // Second pass. Lines that are blank after trimming, or are x in either case, are
            // skipped, and i counts only the commands sent; for the lines A, blank, x, B, the
            // command B is logged as Line #2.
            while ((commandOut = inputFile.ReadLine()) != null)
            {
                commandOut = commandOut.Trim().Trim('\t');
                if ( !commandOut.Equals("") && !commandOut.ToLower().Equals("x") )
                {
                    i++;
                    DfLogger.LogMessage("Line #" + i + ": '" + commandOut + "'");

                    int server_response = st.SendAndWait(commandOut);
                    // SendAndWait is repeated with C for as long as it returns 1; any other value
                    // ends this command.
                    while ( server_response == 1 )
                    {
                        server_response = st.SendAndWait("C");
                    }

                    result = i + " Records Processed...";
                    // One step per sent command against a maximum that counts all lines, so
                    // skipped lines leave the bar short of full.
                    DfLogger.pBarHeartbeat();
                    DfLogger.LogMessage(result);
                }
            }

            // X is sent once at the end, even when the file held no commands.
            st.SendAndWait("X");
            st.closeOutputFile();
            inputFile.Close();
            return true;
        }


        /// <summary>
        /// Shown modally on the calling thread, so Main returns only after the form closes.
        /// </summary>
        public static void showSetupForm()
        {
            SetupForm sF = new SetupForm();
            sF.ShowDialog();
        }


        [STAThread]
        static void Main(string[] args)
        {
            // A first argument of setup, in any case, opens the setup form and skips the datafeed
            // run.
            if (args.Length > 0 && args[0].ToLower().Equals("setup")) {
                showSetupForm();
                return;
            }
            // Messages are queued because the log file and display are not set until all settings
            // are known; the queue is written out just before dfProcess runs.
            Queue<String> Logmsgs = new Queue<String>();
            Logmsgs.Enqueue("START");

            string subDirectory = "";
            string home_dir = "";
            string inputFileName = "";
            string outputFileName = "";
            string dfUser = "";
            string dfPassword = "";
            string dfLogfile = "";
            string dfDisplay = "";
            string dfServer = "";
            int iPort = 0;

            if (args.Length > 0)
            {
                // Each argument is handled in order, so a repeated key keeps its last value;
                // password=a=b gives the value a=b.
                foreach (String s in args)
                {
                    // Arguments take the form key=value. The value is all the text after the first
                    // '=', and keys are matched case-insensitively.
                    string[] words = s.Split(new char[] { '=' }, 2);
                    string token = words[0].ToLower();
                    string valu = "";
                    if (words.Length > 1)
                    {
                        valu = words[1];
                    }
                    if (token.Equals("server")) {
                        dfServer = valu;
                        Logmsgs.Enqueue("Server: " + dfServer + " (cmdline)");
                    }
                    else if (token.Equals("port")) {
                        try
                        {
                            // A port that does not parse leaves iPort at 0, so the INI file or the
                            // default supplies it, and nothing is logged.
                            iPort = int.Parse(valu);
                            Logmsgs.Enqueue("Port: " + iPort + " (cmdline)");
                        }
                        catch (Exception)
                        { iPort = 0; }
                    }
                    else if (token.Equals("inputfile"))
                    {
                        inputFileName = valu;
                        Logmsgs.Enqueue("Input: " + inputFileName + " (cmdline)");
                    }
                    else if (token.Equals("outputfile"))
                    {
                        outputFileName = valu;
                        Logmsgs.Enqueue("Output: " + outputFileName + " (cmdline)");
                    }
                    else if (token.Equals("display"))
                    {
                        dfDisplay = valu;
                        Logmsgs.Enqueue("Display: " + dfDisplay + " (cmdline)");
                    }
                    else if (token.Equals("username"))
                    {
                        dfUser = valu;
                        Logmsgs.Enqueue("Username: " + dfUser + " (cmdline)");
                    }
                    else if (token.Equals("password"))
                    {
                        dfPassword = valu;
                        // The password value itself is never queued for the log.
                        Logmsgs.Enqueue("Password from cmdline");
                    }
                    else if (token.Equals("logfile"))
                    {
                        dfLogfile = valu;
                        Logmsgs.Enqueue("Logfile: " + dfLogfile + " (cmdline)");
                    }
                    else
                    {
                        Logmsgs.Enqueue("Ignoring unexpected argument: " + s);
                    }
                }
            }

            #region WDCIINI
                /*
                 * WDCIINI - This section looks for a wdci.ini and sets
                 * parameters from there
                 */

                IniFile wdciIni = null;

                // The INI file is consulted only when at least one of the eight settings is still
                // empty; if all come from the command line, wdciIni stays null and home_dir stays
                // empty.
                if (dfUser.Length == 0 || dfPassword.Length == 0 || dfLogfile.Length == 0 || iPort == 0 || dfServer.Length == 0 || dfDisplay.Length == 0
                    || inputFileName.Length == 0 || outputFileName.Length == 0)
                {
                    wdciIni = IniFile.getIniFile(DfConstants.ININAME);
                }

                if (wdciIni != null)
                {
                    if (dfDisplay.Length == 0)
                    {
                        dfDisplay = wdciIni.IniReadValue("config", "display", "");
                        Logmsgs.Enqueue("Display: " + dfDisplay + " (" + wdciIni.getIniPath() + ")");
                    }
                    // home_dir defaults to the company folder under application data; all trailing
                    // backslashes are removed so the joins below add exactly one.
                    home_dir = wdciIni.IniReadValue("config", "home_dir", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + DfConstants.COMPANYNAME);
                    if (home_dir.EndsWith("\\"))
                    {
                        home_dir = home_dir.TrimEnd( '\\' );
                    }
                    

                    if (inputFileName.Length == 0)
                    {
                        // get input filename if specified
                        string iniInputFile = wdciIni.IniReadValue("files", "inputfile", "");
                        if (iniInputFile.Length == 0) {
                            // no ini directive. use default
                            inputFileName = home_dir + "\\" + "input.txt";
                            Logmsgs.Enqueue("Input: " + inputFileName + " (default)");
                        } else {
                            // Relative names join onto home_dir: with home_dir D:\feed and
                            // inputfile in.txt the result is D:\feed\in.txt.
                            if (iniInputFile.Contains(":\\") || iniInputFile.StartsWith("\\\\")) {
                                // absolute directory configured
                                inputFileName = iniInputFile;
                            } else {
                                // INI directive entered. However, it is not absolute so append to HOME
                                inputFileName = home_dir + "\\" + iniInputFile;
                            }
                            Logmsgs.Enqueue("Input: " + inputFileName + " (" + wdciIni.getIniPath() + ")");
                        }
                    }

                    if (outputFileName.Length == 0)
                    {
                        // get output filename if specified
                        string iniOutputFile = wdciIni.IniReadValue("files", "outputfile", "");
                        if (iniOutputFile.Length == 0) {
                            // no ini directive. use default
                            outputFileName = home_dir + "\\" + "output.txt";
                            Logmsgs.Enqueue("Output: " + outputFileName + " (default)");
                        } else {
                            if (iniOutputFile.Contains(":\\") || iniOutputFile.StartsWith("\\\\")) {
                                // absolute directory configured
                                outputFileName = iniOutputFile;
                            } else {
                                outputFileName = home_dir + "\\" + iniOutputFile;
                            }
                            Logmsgs.Enqueue("Output: " + outputFileName + " (" + wdciIni.getIniPath() + ")");
                        }
                    }
                    if (dfUser.Length == 0)
                    {
                        // The stored username goes through Rpuser.decrypt and is then upper-cased;
                        // an empty result leaves dfUser empty and unlogged.
                        dfUser = Rpuser.decrypt(wdciIni.IniReadValue("config", "username", "")).ToUpper();
                        if (dfUser.Length > 0)
                        {
                            Logmsgs.Enqueue("User: " + dfUser + " (" + wdciIni.getIniPath() + ")");
                        }
                    }

                    if (dfPassword.Length == 0)
                    {
                        // The password gets the same treatment, upper-casing included, and only
                        // its source is logged.
                        dfPassword = Rpuser.decrypt(wdciIni.IniReadValue("config", "password", "")).ToUpper();
                        if (dfPassword.Length > 0)
                        {
                            Logmsgs.Enqueue("Password from " + wdciIni.getIniPath());
                        }
                    }
                    if (dfLogfile.Length == 0)
                    {
                        dfLogfile = wdciIni.IniReadValue("files", "logfile", "");
                        // if I was passed in the INI file, use it
                        if (dfLogfile.Length > 0)
                        {
                            Logmsgs.Enqueue("Logfile: " + dfLogfile + " (" + wdciIni.getIniPath() + ")");
                        }
                    }

                    if (dfServer.Length == 0)
                    {
                        // Server names from the INI file are lower-cased; a command-line server is
                        // kept as typed.
                        dfServer = wdciIni.IniReadValue("config", "server", "").ToLower();
                        if (dfServer.Length > 0)
                        {
                            Logmsgs.Enqueue("Server: " + dfServer + " (" + wdciIni.getIniPath() + ")");
                        }
                    }
                    if (iPort == 0)
                    {
                        // A non-numeric INI port leaves iPort 0, so the default port is used.
                        int.TryParse(wdciIni.IniReadValue("config", "port", "0"), out iPort);
                        if ( iPort != 0 )
                        {
                            Logmsgs.Enqueue("Port: " + iPort + " (" + wdciIni.getIniPath() + ")");
                        }
                    }
                }
                #endregion

            #region DFCONFIG

                /*
                 *  Use Defaults if Server and Port are empty
                 * 
                 */
            
            if (dfServer.Length == 0)
            {
                dfServer = DfConstants.DEFAULTSERVER;
                Logmsgs.Enqueue("Server: " + dfServer + " (default)");
            }

            if (iPort == 0)
            {
                 Byte[] ip;
                try
                {
                    ip = Dns.GetHostEntry(dfServer).AddressList[0].GetAddressBytes();
                }
                catch (Exception) { ip = new Byte[4]; }

                if (ip[0] == 10 || (ip[0] == 192 && ip[1] == 168) || ((ip[0]==172) && (ip[1] >= 16) && (ip[1] <= 31)))
                {
                    Logmsgs.Enqueue("Internal Network user detected");
                    iPort = DfConstants.DEFAULTPORT_INTERNAL;

                }
                else
                {
                    iPort = DfConstants.DEFAULTPORT;
                }
                Logmsgs.Enqueue("Port: " + iPort + " (default)");
            }

            // Without both, the message is logged with the others and the run fails below.
            if (dfUser.Length == 0 || dfPassword.Length == 0)
            {
                Logmsgs.Enqueue("No username/password combination found. Please check configuration.");
            }


            if (dfLogfile.Trim().Length > 0)
            {
                // default or on is turned into a path under home_dir here, so setLogFilename gets
                // a full path; when the INI file was skipped, home_dir is empty and the path
                // becomes \DCI.LOG.
                if (dfLogfile.ToLower().Trim().Equals("default") || dfLogfile.ToLower().Trim().Equals("on"))
                {
                    dfLogfile = home_dir + "\\" + "DCI.LOG";
                }
            }
            DfLogger.setLogFilename(dfLogfile);
            // The match is case-sensitive: verbose opens the output form, empty or default opens
            // the progress window, and any other value, Verbose included, opens no window, leaving
            // only the log file.
            switch (dfDisplay)
            {
                case "verbose":
                    DfLogger.showOutputForm();
                    break;
                case "":
                case "default":
                    DfLogger.showProgressWindow();
                    break;
                default:
                    break;
            }
            // Flushed only now, after the log file and display are set, so the first lines land in
            // both.
            while (Logmsgs.Count != 0)
            {
                DfLogger.LogMessage(Logmsgs.Dequeue());
            }
            // Short-circuit evaluation keeps dfProcess from running without both credentials; that
            // case takes the failure path.
            if (dfUser.Length > 0 && dfPassword.Length > 0 && dfProcess(dfUser, dfPassword, dfServer, iPort, inputFileName, outputFileName))
            {
                DfLogger.LogMessage("Completed Successfully.");
                DfLogger.LogMessage(" ");
                // Exit ends the process, window thread included, without closing the window first.
                Environment.Exit(0);
            }
            else
            {
                string logMessage = "Did not complete successfully.";
                string logfile = DfLogger.getLogFilename();
                if ( logfile.Length > 0 ) {
                    // The path is named only when a log file is actually configured.
                    logMessage = logMessage + " Contents of this window are available in " + DfLogger.getLogFilename();
                }
                DfLogger.LogMessage(logMessage);

                // The two-second pause leaves the failure message on screen before the window
                // closes.
                Thread.Sleep(2000);
                DfLogger.closeWindow();
                Environment.Exit(1);
            }
            #endregion
        }
    }
}
