/*
 * Writes settings through Program.IniFile into a TempConfig folder and reads them back by
 * IniReadValue's rules. Parallel test runs are turned off for the whole assembly because
 * TempConfig changes the process-wide XDG_CONFIG_HOME.
 */
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DatafeedClient.Tests
{
    public class IniFileTests
    {
        [Fact]
        public void WdciIniValuesReadBackByTheirRules()
        {
            using (var config = new TempConfig())
            {
                // "/data/" plus 300 characters makes a 306-character value, which must read back
                // whole.
                string longDirectory = "/data/" + new string('d', 300);
                Program.IniFile ini = Program.IniFile.getIniFile(Program.DfConstants.ININAME);
                ini.IniWriteValue("config", "server", "feed.example");
                ini.IniWriteValue("files", "inputfile", "in.txt");
                ini.IniWriteValue("config", "port", "7001");
                // Writing server again replaces feed.example, as the read below shows.
                ini.IniWriteValue("config", "server", "127.0.0.1");
                ini.IniWriteValue("config", "display", "");
                ini.IniWriteValue("config", "home_dir", longDirectory);

                Assert.True(File.Exists(config.IniPath));
                Assert.Equal("127.0.0.1", ini.IniReadValue("config", "server", "default"));
                // Section and key names match without regard to case.
                Assert.Equal("7001", ini.IniReadValue("CONFIG", "Port", "0"));
                Assert.Equal("in.txt", ini.IniReadValue("files", "inputfile", ""));
                Assert.Equal(longDirectory, ini.IniReadValue("config", "home_dir", ""));
                // An empty stored value reads back as the given default, "none".
                Assert.Equal("none", ini.IniReadValue("config", "display", "none"));
                Assert.Equal("0", ini.IniReadValue("files", "port", "0"));
            }
        }
    }
}
