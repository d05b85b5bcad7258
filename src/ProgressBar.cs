using System;
using System.Windows.Forms;
using DatafeedClient;

namespace DatafeedClient
{
    public partial class ProgressBar : Form
    {
        /// <summary>
        /// The delegates let setMax and updateBar post back to the form's UI thread when called
        /// from the worker thread.
        /// </summary>
        delegate void SetMaxCallBack(long pbMax);
        delegate void UpdatePBarCallback();

        public ProgressBar()
        {
            InitializeComponent();
        }

        public void showMe() {
            this.ShowDialog();
        }

        public void setMax( Int64 pbMax ) {
            if (this.datafeedProgress.InvokeRequired) {
                SetMaxCallBack d = new SetMaxCallBack(setMax);
                // Invoke blocks until the UI thread has run the update, so the caller continues
                // only after the bar has changed.
                this.Invoke(d, new object[] { pbMax });
            } else {
                this.datafeedProgress.Minimum = 0;
                // ProgressBar.Maximum is an int, so line counts above Int32.MaxValue are clamped.
                if (pbMax > Int32.MaxValue) {
                    this.datafeedProgress.Maximum = Int32.MaxValue;
                } else {
                    this.datafeedProgress.Maximum = (Int32)pbMax;
                }
            }
        }

        public void updateBar()
        {
            if (this.datafeedProgress.InvokeRequired)
            {
                UpdatePBarCallback d = new UpdatePBarCallback(updateBar);
                this.Invoke(d);
            }
            else
            {
                // At the maximum the bar wraps to zero before stepping, and Increment stops at
                // Maximum, so the step never throws, even with a Maximum of 0. This keeps the bar
                // moving when commands outnumber the counted lines.
                if ( this.datafeedProgress.Value == this.datafeedProgress.Maximum )
                {
                    this.datafeedProgress.Value = this.datafeedProgress.Minimum;
                }
                this.datafeedProgress.Increment(1);
            }
        }
    }
}
