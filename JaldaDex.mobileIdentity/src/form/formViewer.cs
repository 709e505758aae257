/*
 * Shows one entry as read-only text, which ShowEntry builds from the title, description, fields
 * and categories. Edit opens formEditor modally on the same entry object, then marks the shared
 * file tracker NotSaved and rebuilds the text so the edits appear at once. The form holds
 * ApplicationGlobals.ViewerForm while it is open, and it exposes its Close method through the
 * CloseForm delegate.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JaldaDex.mobileIdentity.library;

namespace JaldaDex.mobileIdentity.form
{
    /// <summary>
    /// Shows one entry read-only. Edit opens the editor on the same entry and marks the file
    /// NotSaved, so that the browser saves it when the viewer closes.
    /// </summary>
    public class formViewer : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemEdit;
        private System.Windows.Forms.MenuItem menuItemClose;
        private System.Windows.Forms.TextBox textBoxEntry;
        private mobileIdentityEntry Entry;

        /// <summary>
        /// Holds this form's Close method as a formBrowser.DelegateCloseForm, so other code can
        /// close the viewer through the delegate.
        /// </summary>
        public formBrowser.DelegateCloseForm CloseForm;

        public formViewer(mobileIdentityEntry entry)
        {
            this.CloseForm = new formBrowser.DelegateCloseForm(this.Close);
            // Registered so the idle lock can close this form. The Closing handler sets it back to
            // null.
            ApplicationGlobals.ViewerForm = this;
            this.Entry = entry;
            InitializeComponent();
            ShowEntry();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemEdit = new System.Windows.Forms.MenuItem();
            this.menuItemClose = new System.Windows.Forms.MenuItem();
            this.textBoxEntry = new System.Windows.Forms.TextBox();
            this.SuspendLayout();

            // mainMenu1
            this.mainMenu1.MenuItems.Add( this.menuItemEdit );
            this.mainMenu1.MenuItems.Add( this.menuItemClose );
            menuItemEdit.Text = "Edit";
            menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
            menuItemClose.Text = "Close";
            menuItemClose.Click += new System.EventHandler(this.menuItemClose_Click);
            // textBoxEntry
            textBoxEntry.Dock = System.Windows.Forms.DockStyle.Fill;
            textBoxEntry.Multiline = true;
            textBoxEntry.ReadOnly = true;
            textBoxEntry.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // formViewer
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add( this.textBoxEntry );
            this.Menu = this.mainMenu1;
            this.Name = "formViewer";
            this.Text = "mobileIdentity Viewer";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.formViewer_Closing);
            this.ResumeLayout(false);
        }
        #endregion

        private void ShowEntry()
        {
            // The text runs: a title line, a description line, a blank line, then one "Name:
            // Value" line for each field. For a field Pin with value 1234 and tags Work and Home,
            // the text ends with "Pin: 1234", a blank line and "Categories: Work, Home".
            string Content = this.Entry.Title + "\r\n" + this.Entry.Description + "\r\n\r\n";
            if (this.Entry.mobileIdentityFields != null)
            {
                foreach (mobileIdentityField field in this.Entry.mobileIdentityFields)
                {
                    Content += field.Name + ": " + field.Value + "\r\n";
                }
            }
            // An empty tag array still prints the Categories heading. Only null leaves it out.
            if (this.Entry.mobileIdentityTags != null)
            {
                Content += "\r\nCategories: " + String.Join(", ", this.Entry.mobileIdentityTags);
            }
            this.textBoxEntry.Text = Content;
        }

        private void menuItemEdit_Click(object sender, System.EventArgs e)
        {
            // The editor changes this same entry object, so ShowEntry afterwards reads the edited
            // values. The file is marked NotSaved whether the editor ended with Done or with
            // Cancel.
            formEditor frmEditor = new formEditor(this.Entry);
            frmEditor.ShowDialog();
            // formBrowser.ViewItem saves the file when it sees this state after the viewer closes.
            ApplicationGlobals.mobileIdentityFileTracker.IoState = FileIoState.NotSaved;
            ShowEntry();
        }

        private void menuItemClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void formViewer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ApplicationGlobals.ViewerForm = null;
        }
    }
}
