/*
 * Runs DatafeedClient.exe under mono against a FeedServer.exe started for each test, then checks
 * exit codes, the output file and the log. The constructor writes feed.txt and in.txt into the
 * TempConfig folder, starts the server and reads its port; Dispose kills the server and deletes
 * the folder. Each child process gets that folder as working directory and XDG_CONFIG_HOME, so the
 * client reads the settings the tests write with Program.IniFile.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace DatafeedClient.Tests
{
    /// <summary>
    /// Runs the real DatafeedClient.exe under mono against the FeedServer stand-in.
    /// </summary>
    public class RunTests : IDisposable
    {
        /// <summary>
        /// AAPL matches four records, more than the server's three-line page, so the client must
        /// send C once for the fourth; the INTC line among them must be skipped.
        /// </summary>
        static readonly string[] Feed =
        {
            "AAPL 2026-12-08 close 195.12", "AAPL 2026-12-09 close 194.48", "INTC 2026-12-11 close 31.77",
            "AAPL 2026-12-10 close 196.40", "AAPL 2026-12-11 close 196.02",
        };
        /// <summary>
        /// in.txt asks for AAPL, a blank line, ZZZZ and INTC; the server answers ZZZZ with "????",
        /// and neither that nor the blank line adds an output line.
        /// </summary>
        static readonly string[] Expected =
        {
            "AAPL 2026-12-08 close 195.12", "AAPL 2026-12-09 close 194.48", "AAPL 2026-12-10 close 196.40",
            "AAPL 2026-12-11 close 196.02", "INTC 2026-12-11 close 31.77",
        };

        readonly TempConfig config = new TempConfig();
        readonly Process server;
        readonly int port;

        public RunTests()
        {
            File.WriteAllLines(Path.Combine(config.Dir, "feed.txt"), Feed);
            File.WriteAllText(Path.Combine(config.Dir, "in.txt"), "AAPL\n\nZZZZ\nINTC\n");
            // Port 0 lets the system pick a free port; the server accepts the joined login
            // DEMOSECRET in any case.
            server = Mono("FeedServer.exe", "0", "DEMO", "SECRET", "feed.txt");
            // The first line ends with ":<port>", so the text after the last colon is the port.
            port = int.Parse(server.StandardOutput.ReadLine().Split(':').Last());
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
            config.Dispose();
        }

        Process Mono(string program, params string[] args)
        {
            // Each argument is quoted, so an empty value such as "inputfile=" still arrives as its
            // own argument.
            ProcessStartInfo info = new ProcessStartInfo("mono",
                string.Join(" ", new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program) }.Concat(args)
                    .Select(a => "\"" + a + "\"")));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = program == "FeedServer.exe";
            info.WorkingDirectory = config.Dir;
            // MONO_IOMAP=all lets the client's backslash paths, such as logs\run.log, reach the
            // files as the tests name them.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = config.Dir;
            return Process.Start(info);
        }

        // Arguments given later win, as Main reads them in order.
        int Run(params string[] args)
        {
            // A test overrides one by naming it again: Run("password=WRONG") passes
            // password=SECRET, then password=WRONG.
            string[] given = { "server=127.0.0.1", "port=" + port, "username=DEMO", "password=SECRET",
                "inputfile=in.txt", "outputfile=out.txt", "display=none", "logfile=run.log" };
            return Ended(Mono("DatafeedClient.exe", given.Concat(args).ToArray()));
        }

        static int Ended(Process client)
        {
            // A hung client fails the test after 60 seconds instead of blocking it.
            Assert.True(client.WaitForExit(60000), "the run did not end");
            return client.ExitCode;
        }

        string Text(params string[] path)
        {
            return File.ReadAllText(Path.Combine(new[] { config.Dir }.Concat(path).ToArray()));
        }

        [Fact]
        public void RunFromArgumentsWritesEveryReply()
        {
            // The test never creates logs, so the run itself must produce logs/run.log.
            Assert.Equal(0, Run("logfile=logs\\run.log"));
            Assert.Equal(Expected, File.ReadAllLines(Path.Combine(config.Dir, "out.txt")));
            Assert.Contains("Completed Successfully.", Text("logs", "run.log"));
        }

        [Fact]
        public void RunFromSavedSettings()
        {
            // With every other setting given, input.txt and output.txt still default to home_dir.
            string company = Path.Combine(config.Dir, Program.DfConstants.COMPANYNAME);
            File.Copy(Path.Combine(config.Dir, "in.txt"), Path.Combine(company, "input.txt"));
            // Empty values override in.txt and out.txt; with no home_dir saved yet, the files are
            // input.txt and output.txt in the company folder.
            Assert.Equal(0, Run("inputfile=", "outputfile="));
            Assert.Equal(Expected, File.ReadAllLines(Path.Combine(company, "output.txt")));

            string home = Path.Combine(config.Dir, "home");
            Directory.CreateDirectory(home);
            File.Copy(Path.Combine(config.Dir, "in.txt"), Path.Combine(home, "in.txt"));
            Program.IniFile ini = Program.IniFile.getIniFile(Program.DfConstants.ININAME);
            // The server compares the joined login without case, so demo and secret still match
            // DEMO and SECRET.
            ini.IniWriteValue("config", "username", Rpuser.encrypt("demo"));
            ini.IniWriteValue("config", "password", Rpuser.encrypt("secret"));
            ini.IniWriteValue("config", "server", "127.0.0.1");
            ini.IniWriteValue("config", "port", port.ToString());
            ini.IniWriteValue("config", "display", "none");
            ini.IniWriteValue("config", "home_dir", home);
            ini.IniWriteValue("files", "inputfile", "in.txt");
            ini.IniWriteValue("files", "outputfile", "out.txt");
            ini.IniWriteValue("files", "logfile", "on");

            // With no arguments every setting comes from the saved file, and logfile=on writes
            // DCI.LOG into home_dir.
            Assert.Equal(0, Ended(Mono("DatafeedClient.exe")));
            Assert.Equal(Expected, File.ReadAllLines(Path.Combine(home, "out.txt")));
            Assert.Contains("Completed Successfully.", Text("home", "DCI.LOG"));
        }

        // The socket takes the family of the server's address; a pending receive ends quietly
        // when the connection is closed.
        [Fact]
        public void ConnectsToAnIPv6Server()
        {
            TcpListener v6 = new TcpListener(IPAddress.IPv6Loopback, 0);
            v6.Start();
            ScriptingTelnet st = new ScriptingTelnet("::1", ((IPEndPoint)v6.LocalEndpoint).Port, 5,
                new StreamWriter(new MemoryStream()));
            // The listener never accepts; the connection completes in its backlog, which is enough
            // for Connect.
            Assert.True(st.Connect());
            st.Disconnect();
            v6.Stop();
        }

        [Fact]
        public void FailedRunsExitOneAndLogWhy()
        {
            Assert.Equal(1, Run("password=WRONG", "logfile=login.log"));
            Assert.Contains("Invalid Login", Text("login.log"));

            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            // Stopping the listener leaves a port nothing listens on, so the client's connect is
            // refused.
            closed.Stop();
            Assert.Equal(1, Run("port=" + closedPort, "logfile=connect.log"));
            Assert.Contains("Could not connect!", Text("connect.log"));

            Assert.Equal(1, Run("inputfile=missing.txt", "logfile=input.log"));
            Assert.Contains("Can not open missing.txt", Text("input.log"));

            // This test saves no credentials, so clearing both arguments leaves none.
            Assert.Equal(1, Run("username=", "password=", "logfile=credentials.log"));
            Assert.Contains("No username/password combination found.", Text("credentials.log"));
        }
    }
}
