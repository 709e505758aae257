/*
 * Asks for a new password twice. When both entries match, it stores the password as the PassKey of
 * the shared file tracker in ApplicationGlobals, marks the tracker NotSaved and calls
 * PerformAction on it. A mismatch only reveals the red error label and keeps the form open. Cancel
 * closes without touching the tracker.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JaldaDex.mobileIdentity.library;

namespace JaldaDex.mobileIdentity.form
{
    /// <summary>
    /// Writes the open file again under a new password, typed twice.
    /// </summary>
    public class formChangePassword : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemDone;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxPasswordAgain;
        private System.Windows.Forms.Label labelError;

        public formChangePassword()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemDone = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxPasswordAgain = new System.Windows.Forms.TextBox();
            this.labelError = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // mainMenu1
            this.mainMenu1.MenuItems.Add( this.menuItemDone );
            this.mainMenu1.MenuItems.Add( this.menuItemCancel );
            menuItemDone.Text = "Done";
            menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
            menuItemCancel.Text = "Cancel";
            menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            // label1
            label1.Location = new System.Drawing.Point(3, 12);
            label1.Size = new System.Drawing.Size(231, 20);
            label1.Text = "New password:";
            // textBoxPassword
            textBoxPassword.Location = new System.Drawing.Point(3, 32);
            textBoxPassword.Name = "textBoxPassword";
            textBoxPassword.PasswordChar = '*';
            textBoxPassword.Size = new System.Drawing.Size(231, 21);
            textBoxPassword.TabIndex = 0;
            // label2
            label2.Location = new System.Drawing.Point(3, 59);
            label2.Size = new System.Drawing.Size(231, 20);
            label2.Text = "New password again:";
            // textBoxPasswordAgain
            textBoxPasswordAgain.Location = new System.Drawing.Point(3, 79);
            textBoxPasswordAgain.Name = "textBoxPasswordAgain";
            textBoxPasswordAgain.PasswordChar = '*';
            textBoxPasswordAgain.Size = new System.Drawing.Size(231, 21);
            textBoxPasswordAgain.TabIndex = 1;
            // labelError
            labelError.ForeColor = System.Drawing.Color.Red;
            labelError.Location = new System.Drawing.Point(3, 106);
            labelError.Name = "labelError";
            labelError.Size = new System.Drawing.Size(231, 60);
            labelError.Text = "The passwords do not match.";
            labelError.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            labelError.Visible = false;
            // formChangePassword
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add( this.labelError );
            this.Controls.Add( this.textBoxPasswordAgain );
            this.Controls.Add( this.label2 );
            this.Controls.Add( this.textBoxPassword );
            this.Controls.Add( this.label1 );
            this.Menu = this.mainMenu1;
            this.Name = "formChangePassword";
            this.Text = "Change Password";
            this.ResumeLayout(false);
        }
        #endregion

        private void menuItemDone_Click(object sender, System.EventArgs e)
        {
            // The comparison is exact and case-sensitive. On a mismatch nothing is written to the
            // tracker.
            if (this.textBoxPassword.Text != this.textBoxPasswordAgain.Text)
            {
                this.labelError.Visible = true;
                return;
            }
            // The tracker gets the new key before its state is set and PerformAction runs, so that
            // action uses it. Two empty boxes also match, so an empty password is accepted.
            ApplicationGlobals.mobileIdentityFileTracker.PassKey = this.textBoxPassword.Text;
            ApplicationGlobals.mobileIdentityFileTracker.IoState = FileIoState.NotSaved;
            ApplicationGlobals.mobileIdentityFileTracker.PerformAction();
            this.Close();
        }

        private void menuItemCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
    }
}
