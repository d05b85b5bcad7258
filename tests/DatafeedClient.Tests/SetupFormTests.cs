/*
 * Shows SetupForm with ShowDialog and does each test's work in its Shown handler, which runs
 * inside the dialog's message loop and ends it with a button click. The first test raises the path
 * boxes' Validating handlers and counts the message boxes they show; the second saves with OK and
 * reads the settings back through Program.IniFile, Rpuser and a new SetupForm.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DatafeedClient.Tests
{
    public class SetupFormTests
    {
        static T Find<T>(Form form, string name) where T : Control
        {
            // Searches child controls at every depth and takes the first match; with no match the
            // index throws.
            return (T)form.Controls.Find(name, true)[0];
        }

        // As when focus leaves the box: its Validating handler runs, and Cancel holds the focus.
        static bool Held(TextBox box, string text)
        {
            box.Text = text;
            CancelEventArgs e = new CancelEventArgs();
            // OnValidating is protected, so reflection calls it to raise Validating to the form's
            // handlers.
            typeof(Control).GetMethod("OnValidating", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(box, new object[] { e });
            return e.Cancel;
        }

        [Fact]
        public void FieldsAreCheckedAsFocusLeaves()
        {
            using (var config = new TempConfig())
            {
                SetupForm form = new SetupForm();
                // Start values are the opposite of the expected results, so a Shown handler that
                // never ran fails the asserts.
                int messages = 0, checkMessages = -1;
                bool inputHeld = true, homeHeld = false;
                Form[] open = null;
                // A Windows Forms timer ticks on the UI thread, so it runs inside a message box's
                // modal loop and can close it.
                Timer closer = new Timer { Interval = 100 };
                // Every message box the checks show is counted and closed.
                closer.Tick += (sender, e) =>
                {
                    // Forms open at Shown are left alone; ToList copies the rest first, since
                    // closing a form changes OpenForms.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Except(open).ToList())
                    {
                        messages++;
                        box.Close();
                    }
                };
                form.Shown += (sender, e) =>
                {
                    // Taken before the timer starts, so the setup form itself is never counted or
                    // closed.
                    open = Application.OpenForms.Cast<Form>().ToArray();
                    closer.Start();
                    form.usernameTextbox.Text = "DEMO";
                    inputHeld = Held(form.inputFilenameTextbox, @"\requests.txt");
                    form.inputFilenameTextbox.Text = "requests.txt";
                    homeHeld = Held(form.homedirTextbox, @"\feeds");
                    form.homedirTextbox.Text = "";
                    // A check's message box is modal, so Held returns only after the timer closes
                    // it; this count covers both checks.
                    checkMessages = messages;
                    Find<Button>(form, "myCancelButton").PerformClick();
                };
                form.ShowDialog();
                form.Dispose();
                closer.Dispose();

                // A path from the root of the drive is absolute; a directory without a drive is not.
                Assert.False(inputHeld);
                Assert.True(homeHeld);
                // Only the held home directory showed a box; the accepted input path showed none.
                Assert.Equal(1, checkMessages);
            }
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
                form.Dispose();

                Program.IniFile ini = Program.IniFile.getIniFile(Program.DfConstants.ININAME);
                // Backslashes become slashes to compare with TempConfig's path, so setup saves
                // where the run reads.
                Assert.Equal(config.IniPath, ini.getIniPath().Replace('\\', '/'));
                string username = ini.IniReadValue("config", "username", "");
                string password = ini.IniReadValue("config", "password", "");
                // Stored values hide the plain text and decode in lower case, so DEMO comes back
                // as demo.
                Assert.DoesNotContain("demo", username.ToLower());
                Assert.DoesNotContain("secret7", password.ToLower());
                Assert.Equal("demo", Rpuser.decrypt(username));
                Assert.Equal("secret7", Rpuser.decrypt(password));

                SetupForm again = new SetupForm();
                // Case is ignored for the username, and the password reads back in lower case, as
                // both were stored.
                Assert.Equal("DEMO", again.usernameTextbox.Text, ignoreCase: true);
                Assert.Equal("secret7", again.passwordTextbox.Text);
                Assert.True(Find<RadioButton>(again, "displaymodeVerbose").Checked);
                Assert.Equal("requests.txt", again.inputFilenameTextbox.Text);
                Assert.Equal("replies.txt", again.outputFilenameTextbox.Text);
                Assert.Equal("127.0.0.1", again.alternateServerTextbox.Text);
                Assert.Equal("7001", again.alternatePortTextbox.Text);
                Assert.Equal(home, again.homedirTextbox.Text);
                Assert.True(Find<CheckBox>(again, "checkBoxEnableLogging").Checked);
                // Turning logging on leaves the alternate log file box empty.
                Assert.Equal("", again.alternateLogFileTextbox.Text);
                again.Dispose();
            }
        }
    }
}
