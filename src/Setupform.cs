/*
 * Edits the client's saved settings in a top-most window. The constructor makes sure the per-user
 * configuration folder exists, builds the controls, and then fills them from WDCI.INI, passing the
 * stored username and password through Rpuser.decrypt. Each editable box has a Validating handler
 * that sets e.Cancel to keep focus in a box holding bad input. OKButton_Click writes every field
 * back, encrypting the credentials, and closes the form. Cancel and Help do not trigger
 * validation, and the Advanced group stays hidden until its button is pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DatafeedClient
{
    /// <summary>
    /// The public text boxes expose the edited values, while all loading and saving happens inside
    /// the form itself.
    /// </summary>
    public class SetupForm : Form
    {
        private IContainer components = null;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Button OKButton;
        private Button myCancelButton;
        private GroupBox alternateServerPortGroup;
        private Label label6;
        private Label label7;
        private Label userProfileDirectoryLabel;
        private Button advancedButton;
        public TextBox usernameTextbox;
        public TextBox passwordTextbox;
        public TextBox outputFilenameTextbox;
        public TextBox alternatePortTextbox;
        public TextBox alternateServerTextbox;
        private Label label8;
        public TextBox inputFilenameTextbox;
        public TextBox homedirTextbox;
        private Label label5;
        private Button helpButton;
        private Button browseButton;
        private Label label9;
        public TextBox alternateLogFileTextbox;
        private CheckBox checkBoxEnableLogging;
        private GroupBox displaymodeGroup;
        private RadioButton displaymodeNone;
        private RadioButton displaymodeVerbose;
        private RadioButton displaymodeDefault;

        /// <summary>
        /// Per-user folder under ApplicationData, named after Program.DfConstants.COMPANYNAME; the
        /// constructor creates it when it is missing.
        /// </summary>
        private static string defaultConfigDirectory = Environment.GetFolderPath(
            Environment.SpecialFolder.ApplicationData) + "\\" + Program.DfConstants.COMPANYNAME;
        /// <summary>
        /// Full path that OKButton_Click saves to.
        /// </summary>
        private static string defaultConfigFile = defaultConfigDirectory + "\\WDCI.INI";

        /// <summary>
        /// Source for the values loaded in the constructor and for the saved home_dir that
        /// homedirTextbox_Validating compares against; it is opened by bare file name, and
        /// getIniFile decides how that name resolves.
        /// </summary>
        Program.IniFile configIni = Program.IniFile.getIniFile("WDCI.INI");

        public SetupForm()
        {
            // A failed creation only shows a warning, and the form still opens and loads.
            if (!Directory.Exists(defaultConfigDirectory))
            {
                try
                {
                    Directory.CreateDirectory(defaultConfigDirectory);
                }
                catch (Exception ex1)
                {
                    MessageBox.Show("Can not create " + defaultConfigDirectory +
                        "\nException: " + ex1.Message
                        + "\n\nPlease contact Fernwood Systems and report this as a bug.\n"
                        + "Meanwhile, configuration can not be saved. Please use command line arguments,\n"
                        + "or manually create a file named WDCI.INI in the same directory\nas this executable.\n"
                    );
                }
            }
            // Must run before the fields are filled, because the text boxes are null until the
            // designer code creates them.
            InitializeComponent();

            usernameTextbox.Text = Rpuser.decrypt(configIni.IniReadValue("config", "username", ""));
            passwordTextbox.Text = Rpuser.decrypt(configIni.IniReadValue("config", "password", ""));
            homedirTextbox.Text = configIni.IniReadValue("config", "home_dir", "");
            inputFilenameTextbox.Text = configIni.IniReadValue("files", "inputfile", "input.txt");
            outputFilenameTextbox.Text = configIni.IniReadValue("files", "outputfile", "output.txt");
            alternatePortTextbox.Text = configIni.IniReadValue("config", "port", "");
            alternateServerTextbox.Text = configIni.IniReadValue("config", "server", "");
            alternateLogFileTextbox.Text = configIni.IniReadValue("files", "logfile", "");

            // A non-empty logfile entry means logging is on, so the box the designer left disabled
            // is enabled here. "default" or "on" in any case, for example "ON", means the default
            // log name; it is shown as a ticked box with an empty name, which OK writes back as
            // "default".
            if (alternateLogFileTextbox.Text.Length > 0)
            {
                checkBoxEnableLogging.Checked = true;
                alternateLogFileTextbox.Enabled = true;
                if ((alternateLogFileTextbox.Text.ToLower().Equals("default"))
                    || (alternateLogFileTextbox.Text.ToLower().Equals("on")))
                {
                    alternateLogFileTextbox.Clear();
                }
            }

            // The match is case-sensitive, so "Verbose" or any unknown value selects Default, just
            // as "default" does.
            switch (configIni.IniReadValue("config", "display", "default"))
            {
                case "verbose":
                    displaymodeVerbose.Checked = true;
                    break;
    
                case "none":
                    displaymodeNone.Checked = true;
                    break;
    
                case "default":
                    displaymodeDefault.Checked = true;
                    break;

                default:
                    displaymodeDefault.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// One-way: nothing in this form hides the group again.
        /// </summary>
        private void advancedButton_Click(object sender, EventArgs e)
        {
            advancedButton.Hide();
            alternateServerPortGroup.Show();
        }
        
        /// <summary>
        /// Saves through a fresh IniFile on defaultConfigFile, using the same sections and keys the
        /// constructor reads. Values are written as typed, blanks included.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            Program.IniFile configIni = Program.IniFile.getIniFile(defaultConfigFile);
            configIni.IniWriteValue("config", "username", Rpuser.encrypt(usernameTextbox.Text));
            configIni.IniWriteValue("config", "password", Rpuser.encrypt(passwordTextbox.Text));

            // The radio buttons share one group, so at most one is checked; Verbose is tested
            // first, then None, and anything else is saved as "default".
            if (displaymodeVerbose.Checked)
            {
                configIni.IniWriteValue("config", "display", "verbose");
            } else {
                if (displaymodeNone.Checked)  {
                    configIni.IniWriteValue("config", "display", "none");
                } else {
                    configIni.IniWriteValue("config", "display", "default");
                }
            }
            configIni.IniWriteValue("config", "port", alternatePortTextbox.Text);
            configIni.IniWriteValue("config", "server", alternateServerTextbox.Text);
            configIni.IniWriteValue("files", "inputfile", inputFilenameTextbox.Text);
            configIni.IniWriteValue("files", "outputfile", outputFilenameTextbox.Text);
            configIni.IniWriteValue("config", "home_dir", homedirTextbox.Text);
            // Reverses the constructor's mapping. Ticked with an empty name saves "default".
            // Unticked saves an empty string, since the checkbox handler has cleared the box.
            // Otherwise the typed name is saved.
            if (checkBoxEnableLogging.Checked && (alternateLogFileTextbox.Text.Length == 0))
            {
                configIni.IniWriteValue("files", "logfile", "default");
            }
            else
            {
                configIni.IniWriteValue("files", "logfile", alternateLogFileTextbox.Text);
            }

            this.Invoke(new MethodInvoker(() =>
            {
                Close();
            }));
        }

        /// <summary>
        /// The pattern needs at least one character, so an empty username is rejected.
        /// CharacterCasing.Upper means lowercase input is already upper-cased by the time this
        /// runs.
        /// </summary>
        private void usernameTextbox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!System.Text.RegularExpressions.Regex.IsMatch(usernameTextbox.Text, "^[a-zA-Z0-9]+$"))
            {
                e.Cancel = true;
                MessageBox.Show("Username can contain only letters and numbers.");
            }
        }

        /// <summary>
        /// An empty password passes; a space, tab or newline anywhere rejects it.
        /// </summary>
        private void passwordTextbox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(passwordTextbox.Text, @"\s"))
            {
                e.Cancel = true;
                MessageBox.Show("Password can not contain whitespace.");
            }
        }

        /// <summary>
        /// Returns true to accept a name. On rejection it shows a message prefixed with filetype
        /// and returns false, so callers only set e.Cancel.
        /// </summary>
        private bool validateFilename(string filename, string filetype)
        {
            // A path containing a backslash must be a UNC path, drive-absolute, or start with a
            // backslash. For example, "in.txt", "\in.txt" and "C:\data\in.txt" pass, while
            // "data\in.txt" is rejected.
            if ((!filename.StartsWith(@"\")) && (filename.Contains("\\")) 
                && (!filename.Substring(1, 1).Equals(":")))
            {
                MessageBox.Show(filetype + ": Please use absolute pathname or no pathname.");
                return false;
            }

            FileInfo m_fileInfo = null;
            try
            {
                // The FileInfo is built only so the framework's path parsing can throw on
                // malformed names, and it is then discarded. The file itself need not exist.
                m_fileInfo = new FileInfo(filename);
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(filetype + ": " + e.Message);
            }
            return false;

        }

        /// <summary>
        /// Rejected names keep focus here until corrected.
        /// </summary>
        private void inputFilenameTextbox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
             e.Cancel = !validateFilename(inputFilenameTextbox.Text, "Input file");
        }

        private void outputFilenameTextbox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
             e.Cancel = !validateFilename(outputFilenameTextbox.Text, "Output file");
        }

        /// <summary>
        /// The server name is accepted without any checks.
        /// </summary>
        private void alternateServerTextbox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Blank means no alternate port. int.Parse accepts any Int32, with surrounding whitespace,
        /// so "-5" or "99999" pass while "80a" fails.
        /// </summary>
        private void alternatePortTextbox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (alternatePortTextbox.Text.Trim().Length == 0)
            {
                e.Cancel = false;
                return;
            }
            try
            {
                // The parsed value is unused; only whether parsing succeeds matters.
                int helper = int.Parse(alternatePortTextbox.Text);
                e.Cancel = false;
                return;
            }
            catch
            {
                MessageBox.Show("Port number must be numeric!");
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// ret is the value finally given to e.Cancel: true rejects the entry and false accepts it.
        /// </summary>
        private void homedirTextbox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool ret = false;

            // The trimmed text is written back so the checks below, and the value later saved, use
            // it.
            homedirTextbox.Text = homedirTextbox.Text.Trim();
            // A blank directory is accepted.
            if (homedirTextbox.Text.Length == 0)
            {
                ret = false;
            }
            else
            {
                // The accepted forms are a UNC path starting with "\\", a drive letter followed
                // by ":\", as in "D:\feeds", or a path starting with "/".
                if (!homedirTextbox.Text.StartsWith("/") && !(homedirTextbox.Text.StartsWith(@"\\"))
                    && !(System.Text.RegularExpressions.Regex.IsMatch(homedirTextbox.Text.Substring(0, 1),
                        "[abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ]")
                        && (homedirTextbox.Text.Substring(1).StartsWith(@":\"))))
                {
                    // The text fails the path-form test, so the entry is rejected.
                    ret = true;
                    MessageBox.Show("Default Directory must either be blank or an absolute path.");
                }
                else
                {
                    // The path form passed, so validateFilename decides; its result is inverted
                    // because ret means reject.
                    ret = !validateFilename(homedirTextbox.Text, "Default Directory");
                }
            }

            // A blank or rejected entry is not offered for creation.
            if (!ret && homedirTextbox.Text.Length > 0 && !Directory.Exists(homedirTextbox.Text))
            {
                // Yes creates the directory, and a failure rejects the entry. No accepts the entry
                // even though the directory is still missing.
                DialogResult result = MessageBox.Show("Directory \"" + homedirTextbox.Text
                    + "\" does not exist.\nCreate?", "Create Directory?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result.Equals(DialogResult.Yes))
                {
                    try
                    {
                        Directory.CreateDirectory(homedirTextbox.Text);
                        ret = false;
                    } catch (Exception ex)
                    {
                        MessageBox.Show("Could not create directory " + homedirTextbox.Text);
                        ret = true;
                    }
                } else {
                    if (result.Equals(DialogResult.No))
                    {
                        ret = false;
                    }
                }
            }

            // Write probe: it removes any leftover "$~" file, creates one and closes it, and
            // treats any failure as missing write permission. It runs even when ret is already
            // true.
            if (Directory.Exists(homedirTextbox.Text)) 
            {
                try
                {
                    try
                    {
                        // Errors are ignored so that a stale or locked probe file does not stop
                        // the create attempt that follows.
                        File.Delete(homedirTextbox.Text + "\\$~");
                    }
                    catch (Exception ex2) { }
                    FileStream fs = File.Create(homedirTextbox.Text + "\\$~");
                    fs.Dispose();
                }
                catch (Exception ex5)
                {
                    MessageBox.Show("You do not seem to have Write Permissions to the directory\n"
                        + homedirTextbox.Text + "\nMessage: " + ex5.Message + "\nPlease choose another directory, or contact Fernwood Systems if this is a mistake.", 
                        "DCI Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    ret = true;
                }
                // Removes the probe; errors are ignored because the result has already been
                // decided.
                try
                {
                    File.Delete(homedirTextbox.Text + "\\$~");
                }
                catch (Exception ex2Del) { }
            }

            // This reminder appears only when the directory is accepted and differs from the saved
            // one. It informs the user without holding focus.
            if (!ret && !(homedirTextbox.Text.Equals(configIni.IniReadValue("config", "home_dir", "")))
                && (Directory.Exists(homedirTextbox.Text))
                && (validateFilename(inputFilenameTextbox.Text, "Input File"))
                && !File.Exists(homedirTextbox.Text + @"\" + inputFilenameTextbox.Text))
            {
                // For example, with D:\feeds and input.txt it checks for D:\feeds\input.txt. The
                // validateFilename call in the condition can show its own message about the input
                // name while this box is being left.
                MessageBox.Show("Please make sure to create/copy an input file before running.\n("
                    + "default name: " + homedirTextbox.Text + @"\" + inputFilenameTextbox.Text + ")");
                ret = false;
            }

            e.Cancel = ret;
        }

        /// <summary>
        /// Empty passes, which covers logging turned off, since unticking clears this box.
        /// </summary>
        private void alternateLogFileTextbox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if ((alternateLogFileTextbox.Text.Length > 0) && (!validateFilename(alternateLogFileTextbox.Text, "Log File")))
            {
                e.Cancel = true;
                return;
            }
            e.Cancel = false;
        }

        /// <summary>
        /// Nothing is written. CausesValidation is false on this button, so it works even while a
        /// field holds invalid text.
        /// </summary>
        private void myCancelButton_Click(object sender, EventArgs e)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                Close();
            }));
        }

        private static string helpText = "Username: Your DATAFEED username (automatically in caps)\n"
            + "Password: Your DATAFEED password (masked)\n"
            + "\n(Otherwise, the files will be found/saved in the \"user profile\" directory)\n"
            + "\nInput File Name: If path is unspecified, file will be found in default directory as described above.\n"
            + "Output File Name: If path is unspecified, file will be saved in default directory as described above.\n"
            + "\n"
            + "Display Mode: Please only choose NONE if you are calling the software from a program. This option gives\n"
            + "literally *no* visual feedback to the user while running.\n"
            + "\n"
            + "Advanced: If clicked, you can specify an alternate server name and/or port number to connect to. Usually not needed.\n"
            + "(Advanced) Default directory: Directory where input and output text files\n"
            + "can be found if path is not specified.\n"
            + "(Advanced) AltLogfile Name: Alternative default log file name.\n"
            + "If unspecified, and logging is enabled, logfile will be DCI.LOG in the Default Directory.\n"
            + "If directory is not specified, logfile will be created in Default Directory.\n";

        /// <summary>
        /// Shows the fixed helpText; the button skips validation, so help is reachable while a
        /// field is invalid.
        /// </summary>
        private void helpButton_Click(object sender, EventArgs e)
        {
            MessageBox.Show(helpText);
        }

        /// <summary>
        /// homedirTextbox is read-only, so this dialog is the only way to change the directory in
        /// the form. The button is disabled and a wait cursor shown around the dialog, which starts
        /// at the current directory if it exists. Focusing the box afterwards means its Validating
        /// check, including existence and the write probe, runs on the chosen folder when focus
        /// leaves. A cancelled dialog leaves the text as it was.
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e)
        {
            browseButton.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
            if ((homedirTextbox.Text.Length > 0) && Directory.Exists(homedirTextbox.Text))
            {
                folderBrowser.SelectedPath = homedirTextbox.Text;
            }
            DialogResult folderResult = folderBrowser.ShowDialog();
            if (folderResult == DialogResult.OK)
            {
                homedirTextbox.Text = folderBrowser.SelectedPath;
            }
            Cursor.Current = Cursors.Default;
            browseButton.Enabled = true; 
            homedirTextbox.SelectAll();
            homedirTextbox.Focus();
        }

        /// <summary>
        /// Unticking clears the name, so OK saves an empty logfile value and logging is off.
        /// </summary>
        private void checkBoxEnableLogging_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxEnableLogging.Checked) {
                alternateLogFileTextbox.Enabled = true;
            } else {
                alternateLogFileTextbox.Enabled = false;
                alternateLogFileTextbox.Clear();
            }
        }

        /// <summary>
        /// Disposes the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout with several behaviours set here: username input is upper-cased, the
        /// password is masked, the home directory box is read-only, the Advanced group is hidden,
        /// and the log name box is disabled. Cancel and Help skip validation. Enter and Esc map to
        /// OK and Cancel, Default is the initially checked display mode, and the window is
        /// top-most.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetupForm));
            this.usernameTextbox = new TextBox();
            this.label1 = new Label();
            this.passwordTextbox = new TextBox();
            this.label2 = new Label();
            this.outputFilenameTextbox = new TextBox();
            this.label3 = new Label();
            this.label4 = new Label();
            this.OKButton = new Button();
            this.myCancelButton = new Button();
            this.alternateServerPortGroup = new GroupBox();
            this.checkBoxEnableLogging = new CheckBox();
            this.alternateLogFileTextbox = new TextBox();
            this.label9 = new Label();
            this.browseButton = new Button();
            this.homedirTextbox = new TextBox();
            this.label7 = new Label();
            this.label6 = new Label();
            this.label5 = new Label();
            this.alternatePortTextbox = new TextBox();
            this.alternateServerTextbox = new TextBox();
            this.userProfileDirectoryLabel = new Label();
            this.advancedButton = new Button();
            this.label8 = new Label();
            this.inputFilenameTextbox = new TextBox();
            this.helpButton = new Button();
            this.displaymodeGroup = new GroupBox();
            this.displaymodeDefault = new RadioButton();
            this.displaymodeVerbose = new RadioButton();
            this.displaymodeNone = new RadioButton();
            this.alternateServerPortGroup.SuspendLayout();
            this.displaymodeGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // usernameTextbox
            // 
            this.usernameTextbox.CharacterCasing = CharacterCasing.Upper;
            this.usernameTextbox.Location = new Point(116, 78);
            this.usernameTextbox.Name = "usernameTextbox";
            this.usernameTextbox.Size = new Size(113, 20);
            this.usernameTextbox.TabIndex = 0;
            this.usernameTextbox.Validating += new CancelEventHandler(this.usernameTextbox_Validating);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(50, 81);
            this.label1.Name = "label1";
            this.label1.Size = new Size(55, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Username";
            // 
            // passwordTextbox
            // 
            this.passwordTextbox.Location = new Point(116, 104);
            this.passwordTextbox.Name = "passwordTextbox";
            this.passwordTextbox.Size = new Size(113, 20);
            this.passwordTextbox.TabIndex = 1;
            this.passwordTextbox.UseSystemPasswordChar = true;
            this.passwordTextbox.Validating += new CancelEventHandler(this.passwordTextbox_Validating);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(52, 111);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Password";
            // 
            // outputFilenameTextbox
            // 
            this.outputFilenameTextbox.Location = new Point(116, 182);
            this.outputFilenameTextbox.Name = "outputFilenameTextbox";
            this.outputFilenameTextbox.Size = new Size(232, 20);
            this.outputFilenameTextbox.TabIndex = 3;
            this.outputFilenameTextbox.Validating += new CancelEventHandler(this.outputFilenameTextbox_Validating);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(29, 159);
            this.label3.Name = "label3";
            this.label3.Size = new Size(81, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Input File Name";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(18, 185);
            this.label4.Name = "label4";
            this.label4.Size = new Size(89, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Output File Name";
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = DialogResult.OK;
            this.OKButton.Location = new Point(116, 408);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new Size(50, 24);
            this.OKButton.TabIndex = 98;
            this.OKButton.Text = "&OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            // 
            // myCancelButton
            // 
            this.myCancelButton.CausesValidation = false;
            this.myCancelButton.DialogResult = DialogResult.Cancel;
            this.myCancelButton.Location = new Point(179, 408);
            this.myCancelButton.Name = "myCancelButton";
            this.myCancelButton.Size = new Size(50, 24);
            this.myCancelButton.TabIndex = 99;
            this.myCancelButton.Text = "&Cancel";
            this.myCancelButton.UseVisualStyleBackColor = true;
            this.myCancelButton.Click += new EventHandler(this.myCancelButton_Click);
            // 
            // alternateServerPortGroup
            // 
            this.alternateServerPortGroup.Controls.Add(this.checkBoxEnableLogging);
            this.alternateServerPortGroup.Controls.Add(this.alternateLogFileTextbox);
            this.alternateServerPortGroup.Controls.Add(this.label9);
            this.alternateServerPortGroup.Controls.Add(this.browseButton);
            this.alternateServerPortGroup.Controls.Add(this.homedirTextbox);
            this.alternateServerPortGroup.Controls.Add(this.label7);
            this.alternateServerPortGroup.Controls.Add(this.label6);
            this.alternateServerPortGroup.Controls.Add(this.label5);
            this.alternateServerPortGroup.Controls.Add(this.alternatePortTextbox);
            this.alternateServerPortGroup.Controls.Add(this.alternateServerTextbox);
            this.alternateServerPortGroup.Location = new Point(24, 208);
            this.alternateServerPortGroup.Name = "alternateServerPortGroup";
            this.alternateServerPortGroup.Size = new Size(324, 194);
            this.alternateServerPortGroup.TabIndex = 5;
            this.alternateServerPortGroup.TabStop = false;
            this.alternateServerPortGroup.Text = "Advanced";
            this.alternateServerPortGroup.Visible = false;
            // 
            // checkBoxEnableLogging
            // 
            this.checkBoxEnableLogging.AutoSize = true;
            this.checkBoxEnableLogging.Location = new Point(6, 115);
            this.checkBoxEnableLogging.Name = "checkBoxEnableLogging";
            this.checkBoxEnableLogging.Size = new Size(100, 17);
            this.checkBoxEnableLogging.TabIndex = 25;
            this.checkBoxEnableLogging.Text = "Enable Logging";
            this.checkBoxEnableLogging.UseVisualStyleBackColor = true;
            this.checkBoxEnableLogging.CheckedChanged += new EventHandler(this.checkBoxEnableLogging_CheckedChanged);
            // 
            // alternateLogFileTextbox
            // 
            this.alternateLogFileTextbox.Enabled = false;
            this.alternateLogFileTextbox.Location = new Point(91, 151);
            this.alternateLogFileTextbox.Name = "alternateLogFileTextbox";
            this.alternateLogFileTextbox.Size = new Size(217, 20);
            this.alternateLogFileTextbox.TabIndex = 26;
            this.alternateLogFileTextbox.Validating += new CancelEventHandler(this.alternateLogFileTextbox_Validating);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(5, 154);
            this.label9.Name = "label9";
            this.label9.Size = new Size(84, 13);
            this.label9.TabIndex = 19;
            this.label9.Text = "Alt Logfile Name";
            // 
            // browseButton
            // 
            this.browseButton.Location = new Point(257, 74);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new Size(61, 23);
            this.browseButton.TabIndex = 24;
            this.browseButton.Text = "&Browse...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            // 
            // homedirTextbox
            // 
            this.homedirTextbox.Location = new Point(91, 77);
            this.homedirTextbox.Name = "homedirTextbox";
            this.homedirTextbox.ReadOnly = true;
            this.homedirTextbox.Size = new Size(165, 20);
            this.homedirTextbox.TabIndex = 23;
            this.homedirTextbox.Validating += new CancelEventHandler(this.homedirTextbox_Validating);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(14, 48);
            this.label7.Name = "label7";
            this.label7.Size = new Size(71, 13);
            this.label7.TabIndex = 17;
            this.label7.Text = "Alternate Port";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(6, 22);
            this.label6.Name = "label6";
            this.label6.Size = new Size(83, 13);
            this.label6.TabIndex = 16;
            this.label6.Text = "Alternate Server";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(1, 80);
            this.label5.Name = "label5";
            this.label5.Size = new Size(84, 13);
            this.label5.TabIndex = 18;
            this.label5.Text = "Default directory";
            // 
            // alternatePortTextbox
            // 
            this.alternatePortTextbox.Location = new Point(93, 45);
            this.alternatePortTextbox.Name = "alternatePortTextbox";
            this.alternatePortTextbox.Size = new Size(49, 20);
            this.alternatePortTextbox.TabIndex = 22;
            this.alternatePortTextbox.Validating += new CancelEventHandler(this.alternatePortTextbox_Validating);
            // 
            // alternateServerTextbox
            // 
            this.alternateServerTextbox.Location = new Point(93, 19);
            this.alternateServerTextbox.Name = "alternateServerTextbox";
            this.alternateServerTextbox.Size = new Size(217, 20);
            this.alternateServerTextbox.TabIndex = 21;
            this.alternateServerTextbox.Validating += new CancelEventHandler(this.alternateServerTextbox_Validating);
            // 
            // userProfileDirectoryLabel
            // 
            this.userProfileDirectoryLabel.AutoSize = true;
            this.userProfileDirectoryLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.userProfileDirectoryLabel.Location = new Point(38, 32);
            this.userProfileDirectoryLabel.Name = "userProfileDirectoryLabel";
            this.userProfileDirectoryLabel.Size = new Size(205, 13);
            this.userProfileDirectoryLabel.TabIndex = 14;
            this.userProfileDirectoryLabel.Text = "Application Data\\" + Program.DfConstants.COMPANYNAME + "\\";
            // 
            // advancedButton
            // 
            this.advancedButton.Location = new Point(120, 250);
            this.advancedButton.Name = "advancedButton";
            this.advancedButton.Size = new Size(126, 34);
            this.advancedButton.TabIndex = 20;
            this.advancedButton.Text = "Advanced...";
            this.advancedButton.UseVisualStyleBackColor = true;
            this.advancedButton.Click += new EventHandler(this.advancedButton_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(83, 9);
            this.label8.Name = "label8";
            this.label8.Size = new Size(209, 13);
            this.label8.TabIndex = 17;
            this.label8.Text = "Configuration file WDCI.INI will be saved in";
            // 
            // inputFilenameTextbox
            // 
            this.inputFilenameTextbox.Location = new Point(116, 156);
            this.inputFilenameTextbox.Name = "inputFilenameTextbox";
            this.inputFilenameTextbox.Size = new Size(232, 20);
            this.inputFilenameTextbox.TabIndex = 2;
            this.inputFilenameTextbox.Validating += new CancelEventHandler(this.inputFilenameTextbox_Validating);
            // 
            // helpButton
            // 
            this.helpButton.CausesValidation = false;
            this.helpButton.Location = new Point(236, 409);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new Size(59, 23);
            this.helpButton.TabIndex = 100;
            this.helpButton.Text = "&Help";
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new EventHandler(this.helpButton_Click);
            // 
            // displaymodeGroup
            // 
            this.displaymodeGroup.Controls.Add(this.displaymodeNone);
            this.displaymodeGroup.Controls.Add(this.displaymodeVerbose);
            this.displaymodeGroup.Controls.Add(this.displaymodeDefault);
            this.displaymodeGroup.Location = new Point(259, 40);
            this.displaymodeGroup.Name = "displaymodeGroup";
            this.displaymodeGroup.Size = new Size(128, 84);
            this.displaymodeGroup.TabIndex = 18;
            this.displaymodeGroup.TabStop = false;
            this.displaymodeGroup.Text = "Display Mode";
            // 
            // displaymodeDefault
            // 
            this.displaymodeDefault.AutoSize = true;
            this.displaymodeDefault.Checked = true;
            this.displaymodeDefault.Location = new Point(10, 18);
            this.displaymodeDefault.Name = "displaymodeDefault";
            this.displaymodeDefault.Size = new Size(59, 17);
            this.displaymodeDefault.TabIndex = 4;
            this.displaymodeDefault.TabStop = true;
            this.displaymodeDefault.Text = "Default";
            this.displaymodeDefault.UseVisualStyleBackColor = true;
            // 
            // displaymodeVerbose
            // 
            this.displaymodeVerbose.AutoSize = true;
            this.displaymodeVerbose.Location = new Point(10, 41);
            this.displaymodeVerbose.Name = "displaymodeVerbose";
            this.displaymodeVerbose.Size = new Size(64, 17);
            this.displaymodeVerbose.TabIndex = 5;
            this.displaymodeVerbose.Text = "Verbose";
            this.displaymodeVerbose.UseVisualStyleBackColor = true;
            // 
            // displaymodeNone
            // 
            this.displaymodeNone.AutoSize = true;
            this.displaymodeNone.Location = new Point(10, 64);
            this.displaymodeNone.Name = "displaymodeNone";
            this.displaymodeNone.Size = new Size(56, 17);
            this.displaymodeNone.TabIndex = 6;
            this.displaymodeNone.Text = "NONE";
            this.displaymodeNone.UseVisualStyleBackColor = true;
            // 
            // SetupForm
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.myCancelButton;
            this.ClientSize = new Size(402, 469);
            this.Controls.Add(this.displaymodeGroup);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.userProfileDirectoryLabel);
            this.Controls.Add(this.advancedButton);
            this.Controls.Add(this.alternateServerPortGroup);
            this.Controls.Add(this.myCancelButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.inputFilenameTextbox);
            this.Controls.Add(this.outputFilenameTextbox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.passwordTextbox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.usernameTextbox);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SetupForm";
            this.Text = "Setup";
            this.TopMost = true;
            this.alternateServerPortGroup.ResumeLayout(false);
            this.alternateServerPortGroup.PerformLayout();
            this.displaymodeGroup.ResumeLayout(false);
            this.displaymodeGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
