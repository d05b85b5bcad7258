using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DatafeedClient.Tests
{
    public class SetupFormTests
    {
        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void OkSavesWhereSetupAndTheRunRead()
        {
            using (var config = new TempConfig())
            {
                string home = Path.Combine(config.Dir, "home");
                Directory.CreateDirectory(home);
                File.WriteAllText(Path.Combine(home, "requests.txt"), "AAPL\n");
                SetupForm form = new SetupForm();
                form.Shown += (sender, e) =>
                {
                    form.usernameTextbox.Text = "DEMO";
                    form.passwordTextbox.Text = "Secret7";
                    Find<RadioButton>(form, "displaymodeVerbose").Checked = true;
                    form.inputFilenameTextbox.Text = "requests.txt";
                    form.outputFilenameTextbox.Text = "replies.txt";
                    Find<Button>(form, "advancedButton").PerformClick();
                    form.alternateServerTextbox.Text = "127.0.0.1";
                    form.alternatePortTextbox.Text = "7001";
                    form.homedirTextbox.Text = home;
                    Find<CheckBox>(form, "checkBoxEnableLogging").Checked = true;
                    Find<Button>(form, "OKButton").PerformClick();
                };
                form.ShowDialog();

                Program.IniFile ini = Program.IniFile.getIniFile(Program.DfConstants.ININAME);
                Assert.Equal(config.IniPath, ini.getIniPath().Replace('\\', '/'));
                string username = ini.IniReadValue("config", "username", "");
                string password = ini.IniReadValue("config", "password", "");
                Assert.DoesNotContain("demo", username.ToLower());
                Assert.DoesNotContain("secret7", password.ToLower());
                Assert.Equal("demo", Rpuser.decrypt(username));
                Assert.Equal("secret7", Rpuser.decrypt(password));

                SetupForm again = new SetupForm();
                Assert.Equal("DEMO", again.usernameTextbox.Text, ignoreCase: true);
                Assert.Equal("secret7", again.passwordTextbox.Text);
                Assert.True(Find<RadioButton>(again, "displaymodeVerbose").Checked);
                Assert.Equal("requests.txt", again.inputFilenameTextbox.Text);
                Assert.Equal("replies.txt", again.outputFilenameTextbox.Text);
                Assert.Equal("127.0.0.1", again.alternateServerTextbox.Text);
                Assert.Equal("7001", again.alternatePortTextbox.Text);
                Assert.Equal(home, again.homedirTextbox.Text);
                Assert.True(Find<CheckBox>(again, "checkBoxEnableLogging").Checked);
                Assert.Equal("", again.alternateLogFileTextbox.Text);
                again.Dispose();
            }
        }
    }
}
