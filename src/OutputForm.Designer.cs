using System.ComponentModel;
using System.Windows.Forms;

namespace DatafeedClient
{
    partial class OutputForm : Form 
    {
        
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.outputListBox = new ListBox();
            this.SuspendLayout();
            // 
            // outputListBox
            // 
            this.outputListBox.CausesValidation = false;
            this.outputListBox.FormattingEnabled = true;
            this.outputListBox.Location = new System.Drawing.Point(-1, -1);
            this.outputListBox.Name = "outputListBox";
            this.outputListBox.Size = new System.Drawing.Size(740, 446);
            this.outputListBox.TabIndex = 0;
            // 
            // OutputForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(737, 444);
            this.Controls.Add((Control)this.outputListBox);
            this.Name = "OutputForm";
            this.Text = "Interactive Data DATAFEED Communication Interface";
            this.FormClosing += new FormClosingEventHandler(OutputForm_FormClosing);
            this.ResumeLayout(false);

        }
        
        public ListBox outputListBox;

        #endregion

    }
}
