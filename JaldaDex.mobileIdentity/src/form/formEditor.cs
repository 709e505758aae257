/*
 * Edits one mobileIdentityEntry in a scrolling, top-down panel. The constructor copies the entry's
 * title, description and fields into text boxes, and builds one check box for each category of the
 * open document, ticked when the entry carries it. Each field row is tracked in Records so Done
 * can read the name and value pairs back; Done then rebuilds the entry's fields and tags from the
 * controls. Add Category changes the document's tag list at once, and that change stays when
 * Cancel is chosen. The form holds ApplicationGlobals.EditorForm from construction until it
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JaldaDex.mobileIdentity.library;

namespace JaldaDex.mobileIdentity.form
{
    /// <summary>
    /// Edits one entry: its title, description, fields and categories. Done writes the changes
    /// into the entry object itself; Cancel leaves it as it was. The caller saves the file.
    /// </summary>
    public class formEditor : System.Windows.Forms.Form
    {
        #region Private Members

            private System.Windows.Forms.MainMenu mainMenu1;
            private System.Windows.Forms.MenuItem menuItemDone;
            private System.Windows.Forms.MenuItem menuItem2;
            private System.Windows.Forms.MenuItem menuItemAddField;
            private System.Windows.Forms.MenuItem menuItemAddCategory;
            private System.Windows.Forms.MenuItem menuItem1;
            private System.Windows.Forms.MenuItem menuItemCancel;
            private System.Windows.Forms.FlowLayoutPanel panelEntry;
            private System.Windows.Forms.Label labelTitle;
            private System.Windows.Forms.TextBox textBoxTitle;
            private System.Windows.Forms.Label labelDescription;
            private System.Windows.Forms.TextBox textBoxDescription;
            private System.Windows.Forms.Label labelFields;
            private System.Windows.Forms.FlowLayoutPanel panelFields;
            private System.Windows.Forms.Label labelCategories;
            private System.Windows.Forms.FlowLayoutPanel panelCategories;
            /// <summary>
            /// Holds one TextBoxRecord for each field row, in the order the rows were added. Done
            /// walks this list, not panelFields, to read names and values.
            /// </summary>
            private List<TextBoxRecord> Records = new List<TextBoxRecord>();
            /// <summary>
            /// The entry being edited. Done writes into this same object, so the caller sees the
            /// changes without any return value.
            /// </summary>
            private mobileIdentityEntry Entry;

        #endregion

        #region Constructor
        public formEditor(mobileIdentityEntry entry)
        {
            // While this is set, ApplicationGlobals.LockFile does not lock the file.
            ApplicationGlobals.EditorForm = this;
            this.Entry = entry;
            InitializeComponent();

            this.textBoxTitle.Text = entry.Title;
            this.textBoxDescription.Text = entry.Description;
            // A null field array shows no rows. Done will then store an empty array, not null.
            if (entry.mobileIdentityFields != null)
            {
                foreach (mobileIdentityField field in entry.mobileIdentityFields)
                {
                    AddRecord(field.Name, field.Value);
                }
            }
            // Categories come from the whole document, not from the entry, so every known category
            // is offered. A tag the entry holds that the document does not list gets no check box,
            // so Done leaves it out of the rebuilt tags.
            if (ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityTags != null)
            {
                foreach (string s in ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityTags)
                {
                    // Array.IndexOf matches exact text. With document tags Work and Home and entry
                    // tags Work, only the Work box starts ticked.
                    AddCategory(s, entry.mobileIdentityTags != null && Array.IndexOf(entry.mobileIdentityTags, s) >= 0);
                }
            }
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemDone = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemAddField = new System.Windows.Forms.MenuItem();
            this.menuItemAddCategory = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.panelEntry = new System.Windows.Forms.FlowLayoutPanel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.labelFields = new System.Windows.Forms.Label();
            this.panelFields = new System.Windows.Forms.FlowLayoutPanel();
            this.labelCategories = new System.Windows.Forms.Label();
            this.panelCategories = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();

            // mainMenu1
            this.mainMenu1.MenuItems.Add( this.menuItemDone );
            this.mainMenu1.MenuItems.Add( this.menuItem2 );
            menuItemDone.Text = "Done";
            menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
            menuItem2.Text = "Menu";
            menuItem2.MenuItems.Add( this.menuItemAddField );
            menuItem2.MenuItems.Add( this.menuItemAddCategory );
            menuItem2.MenuItems.Add( this.menuItem1 );
            menuItem2.MenuItems.Add( this.menuItemCancel );
            menuItemAddField.Text = "Add Field";
            menuItemAddField.Click += new System.EventHandler(this.menuItemAddField_Click);
            menuItemAddCategory.Text = "Add Category...";
            menuItemAddCategory.Click += new System.EventHandler(this.menuItemAddCategory_Click);
            menuItem1.Text = "-";
            menuItemCancel.Text = "Cancel";
            menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            // panelEntry
            panelEntry.AutoScroll = true;
            panelEntry.Dock = System.Windows.Forms.DockStyle.Fill;
            panelEntry.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            panelEntry.WrapContents = false;
            panelEntry.Controls.Add( this.labelTitle );
            panelEntry.Controls.Add( this.textBoxTitle );
            panelEntry.Controls.Add( this.labelDescription );
            panelEntry.Controls.Add( this.textBoxDescription );
            panelEntry.Controls.Add( this.labelFields );
            panelEntry.Controls.Add( this.panelFields );
            panelEntry.Controls.Add( this.labelCategories );
            panelEntry.Controls.Add( this.panelCategories );
            labelTitle.Size = new System.Drawing.Size(210, 16);
            labelTitle.Text = "Title:";
            textBoxTitle.Size = new System.Drawing.Size(210, 21);
            labelDescription.Size = new System.Drawing.Size(210, 16);
            labelDescription.Text = "Description:";
            textBoxDescription.Multiline = true;
            textBoxDescription.Size = new System.Drawing.Size(210, 42);
            labelFields.Size = new System.Drawing.Size(210, 16);
            labelFields.Text = "Fields (name, value):";
            panelFields.AutoSize = true;
            panelFields.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            panelFields.WrapContents = false;
            labelCategories.Size = new System.Drawing.Size(210, 16);
            labelCategories.Text = "Categories:";
            panelCategories.AutoSize = true;
            panelCategories.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            panelCategories.WrapContents = false;
            // formEditor
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add( this.panelEntry );
            this.Menu = this.mainMenu1;
            this.Name = "formEditor";
            this.Text = "mobileIdentity Editor";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.formEditor_Closing);
            this.ResumeLayout(false);
        }
        #endregion

        #region Private Methods
            /// <summary>
            /// Builds one row inside a 210 by 24 panel. The name box is 80 wide, and the value box
            /// sits at x 85 and is 125 wide, so 80 + 5 + 125 = 210 fills the row. The row goes into
            /// panelFields for display and the record into Records for reading back.
            /// </summary>
            private void AddRecord(string Name, string Value)
            {
                TextBoxRecord Record = new TextBoxRecord();
                Record.TextBoxTitle = new System.Windows.Forms.TextBox();
                Record.TextBoxTitle.Size = new System.Drawing.Size(80, 21);
                Record.TextBoxTitle.Text = Name;
                Record.TextBoxValue = new System.Windows.Forms.TextBox();
                Record.TextBoxValue.Location = new System.Drawing.Point(85, 0);
                Record.TextBoxValue.Size = new System.Drawing.Size(125, 21);
                Record.TextBoxValue.Text = Value;

                System.Windows.Forms.Panel Row = new System.Windows.Forms.Panel();
                Row.Size = new System.Drawing.Size(210, 24);
                Row.Controls.Add(Record.TextBoxTitle);
                Row.Controls.Add(Record.TextBoxValue);
                this.panelFields.Controls.Add(Row);
                this.Records.Add(Record);
            }

            /// <summary>
            /// Category boxes are not kept in a list. Add Category and Done find them by walking
            /// panelCategories.Controls and comparing each box's Text.
            /// </summary>
            private void AddCategory(string Name, bool Checked)
            {
                System.Windows.Forms.CheckBox box = new System.Windows.Forms.CheckBox();
                box.Text = Name;
                box.Checked = Checked;
                this.panelCategories.Controls.Add(box);
            }
        #endregion

        #region private Methods event handlers
        private void menuItemAddField_Click(object sender, System.EventArgs e)
        {
            AddRecord("", "");
        }

        /// <summary>
        /// Shows formAddCategory modally and goes on only when its State is Done.
        /// </summary>
        private void menuItemAddCategory_Click(object sender, System.EventArgs e)
        {
            formAddCategory frmAddCategory = new formAddCategory();
            frmAddCategory.ShowDialog();
            if (frmAddCategory.State != AddCategoryState.Done)
                return;

            string Name = frmAddCategory.CategoryName;
            mobileIdentityDocument Document = ApplicationGlobals.mobileIdentityFileTracker.Document;
            // Copies the document's tags into a list, treating null as empty. A name already
            // present is therefore neither added to the document again nor given a second check
            // box.
            List<string> Tags = new List<string>(Document.mobileIdentityTags ?? new string[0]);
            if (!Tags.Contains(Name))
            {
                // The document gets the new category, so the browser's Filter lists it once saved.
                Tags.Add(Name);
                Document.mobileIdentityTags = Tags.ToArray();
                AddCategory(Name, false);
            }
            // Whether the category is new or existing, its box ends up ticked for this entry.
            // Matching is by exact text.
            foreach (System.Windows.Forms.CheckBox box in this.panelCategories.Controls)
            {
                if (box.Text == Name)
                    box.Checked = true;
            }
        }

        /// <summary>
        /// Overwrites the entry in place. Fields and tags become new arrays built from the current
        /// controls and replace the old arrays entirely.
        /// </summary>
        private void menuItemDone_Click(object sender, System.EventArgs e)
        {
            this.Entry.Title = this.textBoxTitle.Text;
            this.Entry.Description = this.textBoxDescription.Text;

            // Rows keep their on-screen order. Names are not trimmed, so a name of one space
            // counts as present and that field is kept.
            List<mobileIdentityField> Fields = new List<mobileIdentityField>();
            foreach (TextBoxRecord Record in this.Records)
            {
                // A field without a name is dropped.
                if (Record.TextBoxTitle.Text.Length != 0)
                {
                    mobileIdentityField field = new mobileIdentityField();
                    field.Name = Record.TextBoxTitle.Text;
                    field.Value = Record.TextBoxValue.Text;
                    Fields.Add(field);
                }
            }
            this.Entry.mobileIdentityFields = Fields.ToArray();

            // The tags follow check-box order: the document's order, with categories added in this
            // session at the end.
            List<string> Tags = new List<string>();
            foreach (System.Windows.Forms.CheckBox box in this.panelCategories.Controls)
            {
                if (box.Checked)
                    Tags.Add(box.Text);
            }
            this.Entry.mobileIdentityTags = Tags.ToArray();
            this.Close();
        }

        private void menuItemCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Closing runs for Done, Cancel and any other close, so EditorForm is always cleared when
        /// the form goes.
        /// </summary>
        private void formEditor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ApplicationGlobals.EditorForm = null;
        }
        #endregion
    }
}
