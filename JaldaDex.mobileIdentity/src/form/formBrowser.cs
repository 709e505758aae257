/*
 * Shows the tracked identity document's entries in a single-column list and lets the user view,
 * add, edit and delete them, filter them by tag, or change the password. Most actions first stamp
 * ApplicationGlobals.LastTouch, then open a modal dialog on the selected entry, whose object is
 * kept in the list item's Tag. Afterwards they rebuild the filter menu with InitControlData and
 * the list with PopulateList. The filter choice lives in CheckedFilterName and CheckedFilter,
 * which both rebuilds read so the choice survives a refresh. The form registers itself in
 * ApplicationGlobals.BrowserForm while open, and on closing clears that reference and sets the
 * tracker back to Open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JaldaDex.mobileIdentity.library;


namespace JaldaDex.mobileIdentity.form
{
    /// <summary>
    /// Lists the entries of the document held by ApplicationGlobals.mobileIdentityFileTracker,
    /// filtered by one tag at a time. Every change reloads the file with SynchronizeFile, then
    /// writes it back by setting NotSaved and calling PerformAction.
    /// </summary>
    public class formBrowser : System.Windows.Forms.Form
    {
        #region Delegates

            /// <summary>
            /// Parameterless signature matching Form.Close, so other code can invoke the CloseForm
            /// field to shut this form.
            /// </summary>
            public delegate void DelegateCloseForm();

        #endregion

        #region Private Members

            private System.ComponentModel.IContainer components;
            private System.Windows.Forms.MainMenu mainMenu1;
            private System.Windows.Forms.ListView listViewItems;
            private System.Windows.Forms.ColumnHeader columnItem;
            private System.Windows.Forms.MenuItem menuItemEdit;
            private System.Windows.Forms.MenuItem menuItemView;
            private System.Windows.Forms.MenuItem menuItem2;
            private System.Windows.Forms.MenuItem menuItemDeleteEntry;
            private System.Windows.Forms.MenuItem menuItemNewEntry;
            private System.Windows.Forms.MenuItem menuItem3;
            private System.Windows.Forms.MenuItem menuItemFilter;
            private System.Windows.Forms.MenuItem menuItemFilterAll;
            private System.Windows.Forms.MenuItem menuItemChangePassword;
            private System.Windows.Forms.MenuItem menuItem1;
            /// <summary>
            /// Text of the active filter item, where the All item's text means no filter.
            /// InitControlData recreates the tag items, and matching on this text is how the check
            /// mark is restored on the new item.
            /// </summary>
            private string CheckedFilterName;
            /// <summary>
            /// The menu item that is checked now, so menuItemFilterSelect_Click can uncheck it
            /// before checking the next one. InitDefault sets it before any filter click can
            /// happen.
            /// </summary>
            private System.Windows.Forms.MenuItem CheckedFilter;

        #endregion

        public DelegateCloseForm CloseForm;
            
        #region Internal Objects
            #region Dispose
        /// <summary>
        /// Releases the designer components only on an explicit dispose, not during finalization.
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
        #endregion
        #region Windows Form Designer generated code
        /// <summary>
        /// Builds a two-entry menu bar: View, which opens the selected entry, and Menu, which holds
        /// the Filter submenu, New, Edit, Delete and Change Password, split by separators. Filter
        /// starts with only All; InitControlData adds the tag items later.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formBrowser));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemView = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemFilter = new System.Windows.Forms.MenuItem();
            this.menuItemFilterAll = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemNewEntry = new System.Windows.Forms.MenuItem();
            this.menuItemEdit = new System.Windows.Forms.MenuItem();
            this.menuItemDeleteEntry = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemChangePassword = new System.Windows.Forms.MenuItem();
            this.listViewItems = new System.Windows.Forms.ListView();
            this.columnItem = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();

            // mainMenu1
            menuItemView.Text = "View";
            menuItemView.Click += new System.EventHandler(this.menuItemView_Click);
            menuItem2.Text = "Menu";
            menuItem2.MenuItems.Add( this.menuItemFilter );
            menuItem2.MenuItems.Add( this.menuItem1 );
            menuItem2.MenuItems.Add( this.menuItemNewEntry );
            menuItem2.MenuItems.Add( this.menuItemEdit );
            menuItem2.MenuItems.Add( this.menuItemDeleteEntry );
            menuItem2.MenuItems.Add( this.menuItem3 );
            menuItem2.MenuItems.Add( this.menuItemChangePassword );
            this.mainMenu1.MenuItems.Add( this.menuItemView );
            this.mainMenu1.MenuItems.Add( this.menuItem2 );
            menuItemFilter.Text = "Filter";
            menuItemFilter.MenuItems.Add( this.menuItemFilterAll );
            menuItemFilterAll.Text = "All";
            menuItemFilterAll.Click += new System.EventHandler(this.menuItemFilterSelect_Click);
            menuItem1.Text = "-";
            menuItemNewEntry.Text = "New";
            menuItemNewEntry.Click += new System.EventHandler(this.menuItemNewEntry_Click);
            menuItemEdit.Text = "Edit";
            menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
            menuItemDeleteEntry.Text = "Delete";
            menuItemDeleteEntry.Click += new System.EventHandler(this.menuItemDeleteEntry_Click);
            menuItem3.Text = "-";
            menuItemChangePassword.Text = "Change Password";
            menuItemChangePassword.Click += new System.EventHandler(this.menuItemChangePassword_Click);
            // listViewItems
            listViewItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            listViewItems.Columns.Add( this.columnItem );
            listViewItems.FullRowSelect = true;
            listViewItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            listViewItems.Location = new System.Drawing.Point(0, 0);
            listViewItems.Name = "listViewItems";
            listViewItems.Size = new System.Drawing.Size(237, 268);
            listViewItems.TabIndex = 2;
            listViewItems.View = System.Windows.Forms.View.Details;
            listViewItems.ItemActivate += new System.EventHandler(this.listViewItems_ItemActivate);
            listViewItems.SelectedIndexChanged += new System.EventHandler(this.listViewItems_SelectedIndexChanged);
            // columnItem
            columnItem.Text = "Item";
            columnItem.Width = 230;
            // formBrowser
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add( this.listViewItems );
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "formBrowser";
            this.Text = "mobileIdentity Browser";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.formBrowser_Paint);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.formBrowser_Closing);
            this.ResumeLayout(false);
        }
        #endregion
            #region Constructor
        public formBrowser()
        {
            this.CloseForm = new DelegateCloseForm(this.Close);
           
            // Registered before InitializeComponent; formBrowser_Closing clears it again.
            ApplicationGlobals.BrowserForm = this;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Order matters: InitDefault points CheckedFilter and CheckedFilterName at All before
            // InitControlData compares tag names against them. Passing the All text to
            // PopulateList then shows every entry.
            InitDefault();
            InitControlData();
            PopulateList(this.menuItemFilterAll.Text);
        }
        #endregion
        #region Private Methods
            private void InitControlData()
            {
                
                // Clearing drops the old tag items, and All is added back first so it stays on
                // top. Example: with tags "Work" and "Home" and CheckedFilterName "Home", the menu
                // reads All, Work, Home, with Home checked and stored in CheckedFilter.
                this.menuItemFilter.MenuItems.Clear();
                this.menuItemFilter.MenuItems.Add(this.menuItemFilterAll);
                
                if (ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityTags != null)
                {
                    foreach (string s in ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityTags)
                    {
                        System.Windows.Forms.MenuItem item = new System.Windows.Forms.MenuItem();
                        item.Text = s;
                        // Restores the check on the newly created item whose text matches the
                        // remembered filter. CheckedFilter is repointed to it so the next filter
                        // click unchecks the visible item.
                        if (item.Text == this.CheckedFilterName)
                        {
                            item.Checked = true;
                            this.CheckedFilter = item;
                        }

                        // Every tag item shares the All handler, which reads the chosen tag from
                        // the sender's Text.
                        item.Click += new System.EventHandler(this.menuItemFilterSelect_Click);
                        this.menuItemFilter.MenuItems.Add(item);
                    }
                }
            }

            private void InitDefault()
            {
                this.menuItemFilterAll.Checked = true;
                this.CheckedFilterName = this.menuItemFilterAll.Text;
                this.CheckedFilter = this.menuItemFilterAll;
            }

            /// <summary>
            /// Refills the list from the document's entries, in document order; a null entry list
            /// leaves it empty. Apart from All, an entry is listed when any of its tags equals the
            /// filter exactly, compared case-sensitively. Each list item shows the Title and stores
            /// the entry object in Tag, which the view, edit and delete handlers cast back.
            /// </summary>
            private void PopulateList( string CategoryFilter) 
            {
                // A tag whose text equals the All item's text is also read as no filter.
                if (CategoryFilter == this.menuItemFilterAll.Text)
                {
                    CategoryFilter = null;
                }

                this.listViewItems.Items.Clear();

                if (ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries!=null)
                {
                    System.Windows.Forms.ListViewItem item;
                    
                    if (CategoryFilter==null)
                        foreach (mobileIdentityEntry mobileEntry in ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries)
                        {
                            item = new System.Windows.Forms.ListViewItem( mobileEntry.Title);
                            item.Tag = mobileEntry;
                            listViewItems.Items.Add (item);
                        }
                    else
                        foreach (mobileIdentityEntry mobileEntry in ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries)
                        {
                            if (mobileEntry.mobileIdentityTags!= null)
                            {
                                foreach (string sTags in mobileEntry.mobileIdentityTags)
                                {
                                if (sTags == CategoryFilter)
                                {
                                item = new System.Windows.Forms.ListViewItem( mobileEntry.Title);
                                item.Tag = mobileEntry;
                                listViewItems.Items.Add (item);
                                // Stopping at the first matching tag lists an entry with duplicate
                                // tags only once.
                                break;
                                }
                                }
                            }
                        }
                }
            }
        #endregion
            #region private Methods event handlers
        private void menuItemNewItem_Click(object sender, System.EventArgs e)
        {
        }

        private void listViewItems_ItemActivate(object sender, System.EventArgs e)
        {
            ViewItem();
        }

        private void formBrowser_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Resizes the single column on every repaint to the list width minus 20; for the
            // designer width of 237 that gives 217.
            columnItem.Width = listViewItems.Width - 20;
        }

        private void menuItemEdit_Click(object sender, System.EventArgs e)
        {
            ApplicationGlobals.LastTouch = DateTime.Now;
            // With nothing selected, only LastTouch is refreshed.
            if (this.listViewItems.SelectedIndices.Count == 0)
                return;

            // A true result is handled as the file having changed elsewhere. The menus and list
            // are rebuilt from the reloaded document, the edit is dropped, and the user has to
            // select the entry again.
            if (ApplicationGlobals.mobileIdentityFileTracker.SynchronizeFile())
            {
                MessageBox.Show("The file has been modified by another program. The file needs to be reloaded again and please select your record to edit again.");
                this.InitControlData();
                this.PopulateList(this.CheckedFilterName);
                return;
            }
            // Passes the entry object taken from the selected item's Tag. The save below runs
            // whatever result the dialog returns.
            formEditor frmEditor = new formEditor((mobileIdentityEntry) this.listViewItems.Items[this.listViewItems.SelectedIndices[0]].Tag);
            frmEditor.ShowDialog();

            ApplicationGlobals.mobileIdentityFileTracker.IoState=FileIoState.NotSaved;
            ApplicationGlobals.mobileIdentityFileTracker.PerformAction();
            // Both the menu and the list are rebuilt, with the current filter reapplied by name,
            // because the edit may have changed titles or tags.
            this.InitControlData();
            this.PopulateList(this.CheckedFilterName);
            this.BringToFront();
            this.Show();
            this.Focus();
        }

        private void menuItemDelete_Click(object sender, System.EventArgs e)
        {
        }

        private void menuItemView_Click(object sender, System.EventArgs e)
        {
            ViewItem();
        }

        /// <summary>
        /// Shared by the View menu and item activation. Unlike edit and delete, it does not reload
        /// the file before opening the dialog. Afterwards it sorts, saves and refreshes only when
        /// the tracker reports NotSaved.
        /// </summary>
        private void ViewItem()
        {
            ApplicationGlobals.LastTouch = DateTime.Now;
            if (this.listViewItems.SelectedIndices.Count == 0)
                return;

            formViewer frmViewer = new formViewer((mobileIdentityEntry) this.listViewItems.Items[this.listViewItems.SelectedIndices[0]].Tag);
            frmViewer.ShowDialog();
            //Update only if file not closed from DB adaptive timeout.
            if (ApplicationGlobals.mobileIdentityFileTracker.IoState == FileIoState.NotSaved)
            {
                ApplicationGlobals.mobileIdentityFileTracker.IoState=FileIoState.NotSaved;
                ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries.Sort();
                ApplicationGlobals.mobileIdentityFileTracker.PerformAction();
                this.InitControlData();
                this.PopulateList(this.CheckedFilterName);
            }
            this.BringToFront();
            this.Show();
            this.Focus();
        }

        private void formBrowser_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ApplicationGlobals.mobileIdentityFileTracker.IoState = FileIoState.Open; //switch to read-only
            // Clears the global reference set in the constructor.
            ApplicationGlobals.BrowserForm = null;
        }

        /// <summary>
        /// Needs a selection and a non-empty entry list, then reloads the file before asking for
        /// confirmation. Only a Yes removes the entry object held in Tag, saves, and refills the
        /// list under the current filter.
        /// </summary>
        private void menuItemDeleteEntry_Click(object sender, System.EventArgs e)
        {
            ApplicationGlobals.LastTouch = DateTime.Now;
            if (this.listViewItems.SelectedIndices.Count == 0)
                return;
            
            if (ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries==null)
                return;

            if (ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries.Count ==0)
                return;

            if (ApplicationGlobals.mobileIdentityFileTracker.SynchronizeFile())
            {
                MessageBox.Show("The file has been modified by another program. The file needs to be reloaded again and please select your record to delete again.");
                this.InitControlData();
                this.PopulateList(this.CheckedFilterName);
                return;
            }

            
            // Button2 makes No the default answer, so simply confirming the dialog keeps the
            // entry.
            if (System.Windows.Forms.MessageBox.Show("Delete entry " + ((mobileIdentityEntry) this.listViewItems.Items[this.listViewItems.SelectedIndices[0]].Tag).Title + "?", 
                "Delete Entry", 
                System.Windows.Forms.MessageBoxButtons.YesNo, 
                System.Windows.Forms.MessageBoxIcon.Question, 
                System.Windows.Forms.MessageBoxDefaultButton.Button2) 
                == System.Windows.Forms.DialogResult.Yes)
            {
                    ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries.Remove(
                        (mobileIdentityEntry) this.listViewItems.Items[this.listViewItems.SelectedIndices[0]].Tag);

                    ApplicationGlobals.mobileIdentityFileTracker.IoState = FileIoState.NotSaved;
                    ApplicationGlobals.mobileIdentityFileTracker.PerformAction();
                    this.PopulateList(this.CheckedFilterName);
                
            }

            this.BringToFront();
            this.Show();
            this.Focus();
        }


        #endregion
        #endregion

        /// <summary>
        /// Without a license, adding stops once the document holds five or more entries; a null
        /// entry list skips the check. Example: with four entries a fifth can be added, while at
        /// five the message is shown and nothing is created.
        /// </summary>
        private void menuItemNewEntry_Click(object sender, System.EventArgs e)
        {
            ApplicationGlobals.LastTouch = DateTime.Now;
            if (!ApplicationGlobals.IsLicensed) 
            {
                if (ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries != null)
                {
                    if (ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries.Count >= 5)
                    {
                        MessageBox.Show("Please purchase the full version for unlimited entries.");
                        return;
                    }
                }
            }
            // The entry starts with the class's default title and an empty description before the
            // editor sees it.
            mobileIdentityEntry newMobileIdentityEntry = new mobileIdentityEntry();
            newMobileIdentityEntry.Title = mobileIdentityEntry.DEFAULT_TITLE;
            newMobileIdentityEntry.Description = "";
            
            // The result is ignored here.
            ApplicationGlobals.mobileIdentityFileTracker.SynchronizeFile();

            formEditor frmEditor = new formEditor(newMobileIdentityEntry);
            frmEditor.ShowDialog();

            
            // The file is reloaded again after the dialog, in case it changed while the editor was
            // open, so NotSaved is set only now. The new entry is always added, whatever the
            // editor's result.
            ApplicationGlobals.mobileIdentityFileTracker.SynchronizeFile();

            ApplicationGlobals.mobileIdentityFileTracker.IoState = FileIoState.NotSaved;

            if (ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries == null)
            {
                // A document with no entries yet gets a new list here, so the first entry can be
                // added.
                ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries = new List<mobileIdentityEntry>();
            }
            ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries.Add(newMobileIdentityEntry);
            // Sorting by the entries' own comparison keeps the document, and so the list shown in
            // document order, ordered.
            ApplicationGlobals.mobileIdentityFileTracker.Document.mobileIdentityEntries.Sort();
            ApplicationGlobals.mobileIdentityFileTracker.PerformAction();
            this.InitControlData();
            this.PopulateList(this.CheckedFilterName);
            this.BringToFront();
            this.Show();
            this.Focus();
        }

        /// <summary>
        /// Any selection change counts as activity for the LastTouch timestamp.
        /// </summary>
        private void listViewItems_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ApplicationGlobals.LastTouch = DateTime.Now;

        }

        /// <summary>
        /// Moves the check mark from the previous filter item to the clicked one, remembers its
        /// text for later rebuilds, and refills the list. Clicking All passes its own text, which
        /// PopulateList turns into no filter.
        /// </summary>
        private void menuItemFilterSelect_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.MenuItem menuItem = (System.Windows.Forms.MenuItem)sender;
            this.CheckedFilter.Checked = false;
            menuItem.Checked = true;
            this.CheckedFilter = menuItem;

            this.CheckedFilterName = menuItem.Text;

            this.PopulateList (menuItem.Text);

            ApplicationGlobals.LastTouch = DateTime.Now;
        }

        /// <summary>
        /// Shows the password dialog modally. Unlike the other actions, it neither updates
        /// LastTouch nor refreshes the list.
        /// </summary>
        private void menuItemChangePassword_Click(object sender, System.EventArgs e)
        {
            formChangePassword frmChangePassword = new formChangePassword();
            frmChangePassword.ShowDialog();

            this.BringToFront();
            this.Show();
            this.Focus();
        }



        
    }
}
