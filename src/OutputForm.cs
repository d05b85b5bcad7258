/*
 * Shows a modal window whose list box collects text lines sent from any thread, and ends the whole
 * process with a log entry when the user closes it.
 */
using System;
using System.Windows.Forms;

namespace DatafeedClient
{
    public partial class OutputForm : Form 
    {
        delegate void UpdateListBoxCallback(string text);

        public OutputForm()
        {
            InitializeComponent();
        }

        public void showMe()
        {
            ShowDialog();
        }



        public void UpdateListBox(string text)
        {
            // A call from a non-UI thread is re-run on the UI thread through Invoke, which blocks
            // until that rerun adds the line.
            if (this.outputListBox.InvokeRequired)
            {
                UpdateListBoxCallback u = new UpdateListBoxCallback(UpdateListBox);
                this.Invoke(u, new object[] {text});
            }
            else
            {
                outputListBox.Items.Add(text);
                // Select the newly added line so the list scrolls to show it, wherever the user
                // clicked before.
                outputListBox.SelectedIndex = outputListBox.Items.Count - 1;
            }
        }

        private void OutputForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            DfLogger.LogMessage("Application closed by user!");
            // The process exits with code -1 even while ShowDialog is still blocking.
            Environment.Exit(-1);
        }
    }
}
