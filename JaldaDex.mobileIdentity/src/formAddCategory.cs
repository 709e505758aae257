/*
 * Collects a new category name in a small form, and callers read State and CategoryName once it
 * closes. Done closes the form only for a non-empty trimmed name, setting State to Done; otherwise
 * it shows the hidden error label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JaldaDex.mobileIdentity
{
    /// <summary>
    /// Asks for the name of a new category. State says whether it ended with Done or Cancel.
    /// </summary>
    public class formAddCategory : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemDone;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxCategory;
        private System.Windows.Forms.Label labelError;

        /// <summary>
        /// Starts as Cancel, so closing the form any way other than Done reports Cancel.
        /// </summary>
        public AddCategoryState State = AddCategoryState.Cancel;

        public formAddCategory()
        {
            InitializeComponent();
        }

        public string CategoryName
        {
            // Trimmed, so input of only spaces counts as empty.
            get { return this.textBoxCategory.Text.Trim(); }
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemDone = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxCategory = new System.Windows.Forms.TextBox();
            this.labelError = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemDone);
            this.mainMenu1.MenuItems.Add(this.menuItemCancel);
            // 
            // menuItemDone
            // 
            this.menuItemDone.Text = "Done";
            this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 12);
            this.label1.Size = new System.Drawing.Size(231, 20);
            this.label1.Text = "Category:";
            // 
            // textBoxCategory
            // 
            this.textBoxCategory.Location = new System.Drawing.Point(3, 32);
            this.textBoxCategory.Name = "textBoxCategory";
            this.textBoxCategory.Size = new System.Drawing.Size(231, 21);
            // 
            // labelError
            // 
            this.labelError.ForeColor = System.Drawing.Color.Red;
            this.labelError.Location = new System.Drawing.Point(3, 59);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(231, 40);
            this.labelError.Text = "Please enter a name.";
            this.labelError.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelError.Visible = false;
            // 
            // formAddCategory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 110);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.textBoxCategory);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.Name = "formAddCategory";
            this.Text = "Add Category";
            this.ResumeLayout(false);
        }
        #endregion

        private void menuItemDone_Click(object sender, System.EventArgs e)
        {
            // For example, "  " trims to length 0, so the form stays open and shows the error.
            if (this.CategoryName.Length == 0)
            {
                this.labelError.Visible = true;
                return;
            }
            this.State = AddCategoryState.Done;
            this.Close();
        }

        private void menuItemCancel_Click(object sender, System.EventArgs e)
        {
            this.State = AddCategoryState.Cancel;
            this.Close();
        }
    }
}
