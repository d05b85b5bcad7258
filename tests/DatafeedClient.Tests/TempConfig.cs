using System;
using System.IO;

namespace DatafeedClient.Tests
{
    /// <summary>
    /// A temporary folder that stands as ApplicationData (XDG_CONFIG_HOME under Mono) while the
    /// test runs, with the company folder where getIniFile looks for WDCI.INI.
    /// </summary>
    sealed class TempConfig : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "dfc-" + Guid.NewGuid().ToString("N"));
        public readonly string IniPath;
        readonly string savedConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public TempConfig()
        {
            IniPath = Path.Combine(Dir, Program.DfConstants.COMPANYNAME, Program.DfConstants.ININAME);
            Directory.CreateDirectory(Path.GetDirectoryName(IniPath));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Dir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", savedConfigHome);
            Directory.Delete(Dir, true);
        }
    }
}
