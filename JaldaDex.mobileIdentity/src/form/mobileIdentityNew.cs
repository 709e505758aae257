/*
 * Creates a new identity file. It checks that a file name is given and that the two passwords
 * match, then builds a FileTracker over an XmlProvider and runs its Create action with the path
 * and password. On success the tracker is switched to the Open state and placed in
 * ApplicationGlobals.mobileIdentityFileTracker before the form closes. Any failure is shown in the
 * red error label, and the form stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using JaldaDex.mobileIdentity.library;

namespace JaldaDex.mobileIdentity.form
{
	/// <summary>
	/// Creates a new encrypted identity file with its password, in the folder of the Options
	/// setting, and hands it to the main window through ApplicationGlobals.
	/// </summary>
	public class mobileIdentityNew : System.Windows.Forms.Form
	{
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemCreate;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxFileName;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxPasswordAgain;
        private System.Windows.Forms.Label labelError;

        public mobileIdentityNew()
		{
			InitializeComponent();
		}

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemCreate = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxPasswordAgain = new System.Windows.Forms.TextBox();
            this.labelError = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemCreate);
            this.mainMenu1.MenuItems.Add(this.menuItemCancel);
            // 
            // menuItemCreate
            // 
            this.menuItemCreate.Text = "Create";
            this.menuItemCreate.Click += new System.EventHandler(this.menuItemCreate_Click);
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 12);
            this.label1.Size = new System.Drawing.Size(100, 20);
            this.label1.Text = "File Name:";
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.Location = new System.Drawing.Point(3, 32);
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.Size = new System.Drawing.Size(231, 21);
            this.textBoxFileName.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 59);
            this.label2.Size = new System.Drawing.Size(100, 20);
            this.label2.Text = "Password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(3, 79);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(231, 21);
            this.textBoxPassword.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 106);
            this.label3.Size = new System.Drawing.Size(130, 20);
            this.label3.Text = "Password again:";
            // 
            // textBoxPasswordAgain
            // 
            this.textBoxPasswordAgain.Location = new System.Drawing.Point(3, 126);
            this.textBoxPasswordAgain.Name = "textBoxPasswordAgain";
            this.textBoxPasswordAgain.PasswordChar = '*';
            this.textBoxPasswordAgain.Size = new System.Drawing.Size(231, 21);
            this.textBoxPasswordAgain.TabIndex = 2;
            // 
            // labelError
            // 
            this.labelError.ForeColor = System.Drawing.Color.Red;
            this.labelError.Location = new System.Drawing.Point(3, 153);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(231, 110);
            this.labelError.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelError.Visible = false;
            // 
            // mobileIdentityNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.textBoxPasswordAgain);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxFileName);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.Name = "mobileIdentityNew";
            this.Text = "New mobileIdentity";
            this.ResumeLayout(false);
        }
        #endregion

        private void ShowError(string Message)
        {
            this.labelError.Text = Message;
            this.labelError.Visible = true;
        }

        private void menuItemCreate_Click(object sender, System.EventArgs e)
        {
            // The name is trimmed here and again when the path is built. A name of only spaces is
            // refused, and " Home " becomes Home.mobileIdentity.
            if (this.textBoxFileName.Text.Trim().Length == 0)
            {
                ShowError("Please enter a file name.");
                return;
            }
            // Two empty boxes match, so a file can be created with an empty password.
            if (this.textBoxPassword.Text != this.textBoxPasswordAgain.Text)
            {
                ShowError("The passwords do not match.");
                return;
            }

            FileTracker tracker = new FileTracker(new XmlProvider());
            // If formMain.DefaultFolder returns \Data and the name is Home, the path is
            // \Data\Home.mobileIdentity. The extension is always appended, so typing
            // Home.mobileIdentity gives Home.mobileIdentity.mobileIdentity.
            tracker.FileName = Path.Combine(formMain.DefaultFolder(), this.textBoxFileName.Text.Trim() + ".mobileIdentity");
            tracker.PassKey = this.textBoxPassword.Text;
            tracker.IoState = FileIoState.Create;
            try
            {
                // FileTracker refuses a file that already exists.
                tracker.PerformAction();
            }
            catch (Exception ex)
            {
                // Any exception from the create step is shown by its message, and
                // ApplicationGlobals keeps whatever tracker it held before.
                ShowError(ex.Message);
                return;
            }

            // The main window's Open reads the file again with the password typed there.
            tracker.IoState = FileIoState.Open;
            // The new tracker replaces the shared one only after Create has succeeded.
            ApplicationGlobals.mobileIdentityFileTracker = tracker;
            this.Close();
        }

        private void menuItemCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
	}
}
