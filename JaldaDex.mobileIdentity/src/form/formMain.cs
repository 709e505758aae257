/*
 * Start form that chooses the identity file, takes its password and opens it. The file choice
 * lives in the shared ApplicationGlobals.mobileIdentityFileTracker, where null means no file has
 * been chosen or created yet. The constructor restores the last file, Select and New replace the
 * tracker, and Open hands the typed password to the tracker, reads the file with PerformAction and
 * then shows formBrowser modally. LastFileName is updated only after a successful read, and the
 * configuration is saved after every Open attempt. Errors appear in labelError, which hides again
 * when the password is edited or a file is picked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;


using JaldaDex.mobileIdentity.library;

namespace JaldaDex.mobileIdentity.form
{
	/// <summary>
	/// Start form. It picks or creates an identity file, takes the password and opens the browser
	/// modally.
	/// </summary>
	public class formMain : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemNew;
        private System.Windows.Forms.MenuItem menuItemOpen;
        private System.Windows.Forms.Label label01;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Its text becomes the tracker's PassKey on Open and is cleared once the file has been
        /// read.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxPassword;
        /// <summary>
        /// Shows only the file name part, never the folder, of whichever file the tracker holds.
        /// </summary>
        private System.Windows.Forms.Label labelFileName;
        private System.Windows.Forms.Label labelError;
        private System.Windows.Forms.MenuItem menuItemOpenFile;
        private System.Windows.Forms.MenuItem menuItemOptions;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.MenuItem menuItem3;



        #region Form files related code
        public formMain()
		{

			InitializeComponent();


            // Licensing also blocks the Select dialog and limits new entries in formBrowser.
            if (!ApplicationGlobals.IsLicensed)  
            {
                this.Text += " Demo";
            }

            // Reuses the last file only if it still exists. Nothing is read yet; the tracker just
            // holds the file name in Open state until a password is given. If the file is missing,
            // the tracker keeps whatever value it already had.
            if (mobileIdentityConfigManager.Configuration.LastFileName != null)
            {
                if (File.Exists (mobileIdentityConfigManager.Configuration.LastFileName)) 
                {
                    labelFileName.Text = Path.GetFileName (mobileIdentityConfigManager.Configuration.LastFileName);
                    // Both file dialogs repeat these three steps: a new tracker with an
                    // XmlProvider, state Open, then the file name.
                    ApplicationGlobals.mobileIdentityFileTracker = new FileTracker(new XmlProvider());
                    ApplicationGlobals.mobileIdentityFileTracker.IoState = FileIoState.Open;
                    ApplicationGlobals.mobileIdentityFileTracker.FileName = mobileIdentityConfigManager.Configuration.LastFileName;
                }
            }
		}

		/// <summary>
		/// Designer components are released only on an explicit Dispose (disposing true), not from
		/// a finalizer.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Builds two top-level menus: Identity (New, Select, Options, About, a separator, Exit)
        /// and Open, which runs OpenIdentity with the typed password. The red error label fills the
        /// space under the file name and starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formMain));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemNew = new System.Windows.Forms.MenuItem();
            this.menuItemOpen = new System.Windows.Forms.MenuItem();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemOpenFile = new System.Windows.Forms.MenuItem();
            this.label01 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelFileName = new System.Windows.Forms.Label();
            this.labelError = new System.Windows.Forms.Label();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem2 );
            this.mainMenu1.MenuItems.Add(this.menuItemOpenFile );
            // 
            // menuItem2
            // 
            this.menuItem2.MenuItems.Add(this.menuItemNew );
            this.menuItem2.MenuItems.Add(this.menuItemOpen );
            this.menuItem2.MenuItems.Add(this.menuItemOptions );
            this.menuItem2.MenuItems.Add(this.menuItem1 );
            this.menuItem2.MenuItems.Add(this.menuItem3);
            this.menuItem2.MenuItems.Add(this.menuItemExit );

            this.menuItem2.Text = "Identity";
            // 
            // menuItemNew
            // 
            this.menuItemNew.Text = "New...";
            this.menuItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
            // 
            // menuItemOpen
            // 
            this.menuItemOpen.Text = "Select...";
            this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.Text = "Options";
            this.menuItemOptions.Click += new System.EventHandler(this.menuItemOptions_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "About";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItemOpenFile
            // 
            this.menuItemOpenFile.Text = "Open";
            this.menuItemOpenFile.Click += new System.EventHandler(this.menuItemOpenFile_Click);
            // 
            // label01
            // 
            this.label01.Location = new System.Drawing.Point(3, 59);
            this.label01.Name = "label01";
            this.label01.Size = new System.Drawing.Size(65, 20);
            this.label01.Text = "File Name:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 20);
            this.label1.Text = "Password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPassword.Location = new System.Drawing.Point(3, 35);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(231, 21);
            this.textBoxPassword.TabIndex = 0;
            this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
            // 
            // labelFileName
            // 
            this.labelFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelFileName.ForeColor = System.Drawing.Color.MediumBlue;
            this.labelFileName.Location = new System.Drawing.Point(3, 79);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(234, 20);
            this.labelFileName.Text = "-----------------";
            // 
            // labelError
            // 
            this.labelError.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelError.ForeColor = System.Drawing.Color.Red;
            this.labelError.Location = new System.Drawing.Point(3, 99);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(231, 169);
            this.labelError.Text = "Error";
            this.labelError.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelError.Visible = false;
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Exit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "-";
            
            // formMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.labelFileName);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label01);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "formMain";
            this.Text = "mobileIdentiy";
            
            this.ResumeLayout(false);

        }
        #endregion

        #endregion




        /// <summary>
        /// The new file takes effect only if the dialog returns OK. Otherwise the previous tracker,
        /// and its file, stay in place.
        /// </summary>
        private void menuItemOpen_Click(object sender, System.EventArgs e)
        {
            // Demo copies cannot choose a different file.
            if (!ApplicationGlobals.IsLicensed)
            {

                MessageBox.Show("Please purchase to enable all features.");
                return;
            }

            // Windows CE uses the OpenNETCF dialog. Other platforms use the Windows Forms dialog.
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE) 
            {
                UseOpenFileDialog();
            }
            else
            {
                UseOpenNETCF();
            }
            // Any earlier error is hidden, whether or not a file was chosen.
            this.labelError.Visible = false;

            // The same three calls follow each modal dialog in these forms, so this form is back
            // on top with focus when the dialog closes.
            this.BringToFront();
            this.Show();
            this.Focus();
        }


        #region Methods for Dialogs
            private void UseOpenNETCF()
            {
                // PPC uses the third-party OpenFileDialog from OpenNETCF
                OpenNETCF.Windows.Forms.OpenFileDialog dlg = new OpenNETCF.Windows.Forms.OpenFileDialog();
                // Reset returns the dialog's properties to their defaults before the filter is
                // set. No InitialDirectory is given here, so the dialog starts in its own default
                // folder.
                dlg.Reset();
                // A filter string is description|pattern, so only files ending in .mobileIdentity
                // are listed. FilterIndex is 1-based, so 1 selects that single entry.
                dlg.Filter = "mobileIdentity files|*.mobileIdentity";
                dlg.FilterIndex = 1;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    labelFileName.Text = Path.GetFileName (dlg.FileName);
                    // Each selection replaces the tracker, dropping any previously loaded document
                    // and pass key.
                    ApplicationGlobals.mobileIdentityFileTracker = new FileTracker(new XmlProvider());
                    ApplicationGlobals.mobileIdentityFileTracker.IoState = FileIoState.Open;
                    ApplicationGlobals.mobileIdentityFileTracker.FileName = dlg.FileName;
                }
            }

            private void UseOpenFileDialog()
            {
                // Desktop Windows, etc use the System.Windows.Forms OpenFileDialog
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                // This is the only dialog that uses the Options folder, so a change in Options
                // shows up on the next Select on this platform.
                dlg.InitialDirectory = DefaultFolder();

                dlg.Filter = "mobileIdentity files|*.mobileIdentity";
                dlg.FilterIndex = 1;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    labelFileName.Text = Path.GetFileName (dlg.FileName);

                    ApplicationGlobals.mobileIdentityFileTracker = new FileTracker(new XmlProvider());
                    ApplicationGlobals.mobileIdentityFileTracker.IoState = FileIoState.Open;
                    ApplicationGlobals.mobileIdentityFileTracker.FileName = dlg.FileName;
                }
                // The dialog is disposed whether or not the user pressed OK.
                dlg.Dispose();
            }

            /// <summary>
            /// The folder that the Options setting names; mobileIdentityNew creates files there too.
            /// </summary>
            internal static string DefaultFolder()
            {
                // For any other setting the result is null, and a dialog keeps its default folder.
                switch (mobileIdentityConfigManager.Configuration.DefaultFolder)
                {
                    // Personal is the user's documents folder.
                    case DefaultFolderType.Default :
                        return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    case DefaultFolderType.Application :
                        return mobileIdentityConfigManager.ApplicationPath;
                    case DefaultFolderType.Custom :
                        return mobileIdentityConfigManager.Configuration.DefaultFolderPath;
                }
                return null;
            }
        #endregion
         

        private void menuItemNew_Click(object sender, System.EventArgs e)
        {

            // The dialog may replace the tracker. The label below reads the tracker only after the
            // dialog has closed.
            mobileIdentityNew frmNew = new mobileIdentityNew();
            frmNew.ShowDialog();

            // Shows whichever file the tracker holds after the dialog closes; after a Cancel on a
            // first start there is none.
            if (ApplicationGlobals.mobileIdentityFileTracker != null)
                labelFileName.Text = Path.GetFileName(ApplicationGlobals.mobileIdentityFileTracker.FileName);
            this.BringToFront();
            this.Show();
            this.Focus();
        }

        private void textBoxPassword_TextChanged(object sender, System.EventArgs e)
        {
            // A stale error is hidden as soon as the user starts retyping the password.
            this.labelError.Visible = false;
        }

        private void menuItemOptions_Click(object sender, System.EventArgs e)
        {
            // Options can change DefaultFolder, which DefaultFolder() reads on the next Select and
            // mobileIdentityNew reads on the next New.
            formOptions frmOptions = new formOptions();
            frmOptions.ShowDialog();
            this.BringToFront();
            this.Show();
            this.Focus();

        }

        private void OpenIdentity()
        {
            // Open was pressed before any file was selected or created.
            if (ApplicationGlobals.mobileIdentityFileTracker == null) 
            {
                this.labelError.Text = "Please create or select a file to open.";
                this.labelError.Visible = true;
                return;
            }
            
            // The pass key must be set before PerformAction, which reads the file while the state
            // is Open.
            ApplicationGlobals.mobileIdentityFileTracker.PassKey = this.textBoxPassword.Text;

            // Kept so that a failed open puts the tracker back in its previous state.
            FileIoState oldState = 	ApplicationGlobals.mobileIdentityFileTracker.IoState;

            try 
            {
                this.labelError.Visible = false;
                // If this throws, the browser is never built and LastFileName keeps its old value.
                ApplicationGlobals.mobileIdentityFileTracker.PerformAction();
                // Created only after a successful read, because its constructor fills the list and
                // the tag menu from the loaded document.
                formBrowser frmBrowser = new formBrowser();
                // The file name is recorded only after a successful read. menuItemOpenFile_Click
                // persists it.
                mobileIdentityConfigManager.Configuration.LastFileName = ApplicationGlobals.mobileIdentityFileTracker.FileName;

                // On Windows CE the form is not hidden, because the modal browser covers it.
                if (System.Environment.OSVersion.Platform != PlatformID.WinCE) 
                {
                    this.Hide();
                }
                // The password box is cleared before the browser opens, so the box is empty on
                // return.
                this.textBoxPassword.Text = "";
                ApplicationGlobals.initTimer();
                // The call blocks until the browser closes. The browser's Closing handler puts the
                // tracker back in Open state and clears ApplicationGlobals.BrowserForm, so a
                // second Open reads the file again with the newly typed password.
                frmBrowser.ShowDialog();
                // A form shown with ShowDialog is not disposed when it closes, so it is disposed
                // here.
                frmBrowser.Dispose();

                if (System.Environment.OSVersion.Platform != PlatformID.WinCE) 
                {
                    // This brings back the form that was hidden before the browser opened.
                    this.Show();
                }
            }
            catch (Exception)
            {
                // Any exception in the try block ends up here, including one thrown while building
                // or showing the browser.
                ApplicationGlobals.mobileIdentityFileTracker.IoState = oldState;
                // One fixed message covers every failure, because the exception itself is
                // discarded.
                this.labelError.Text = "Error opening the file";

                this.labelError.Visible = true;
            }
        }

        private void menuItemOpenFile_Click(object sender, System.EventArgs e)
        {
            // This shows the browser and returns only after the browser has closed or the open has
            // failed.
            this.OpenIdentity();
            // Runs whether or not the open succeeded. After a failure, the configuration is saved
            // unchanged.
            mobileIdentityConfigManager.Save();
            this.BringToFront();
            this.Show();
            this.Focus();
        }

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            formAbout frmAbout = new formAbout();
            frmAbout.ShowDialog();

            this.BringToFront();
            this.Show();
            this.Focus();
        }

        private void menuItemExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

    }
}
