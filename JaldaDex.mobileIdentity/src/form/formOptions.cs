/*
 * Edits the shared mobileIdentityConfig held by mobileIdentityConfigManager. The constructor
 * copies the time-out switch, the time-out seconds, the default folder choice and the custom
 * folder path into the controls, filling the drop-down from the DefaultFolderType names. Save
 * parses the seconds, writes every value back into that same configuration object and asks the
 * manager to persist it. Cancel closes without writing anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JaldaDex.mobileIdentity.form
{
    /// <summary>
    /// Shows and edits the time-out and default folder settings, saved to mobileIdentity.config.
    /// </summary>
    public class formOptions : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemSave;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.CheckBox checkBoxTimeOutOn;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxTimeOutAfter;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBoxDefaultFolder;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxDefaultFolderPath;
        private System.Windows.Forms.Label labelError;

        public formOptions()
        {
            InitializeComponent();

            mobileIdentityConfig Configuration = mobileIdentityConfigManager.Configuration;
            this.checkBoxTimeOutOn.Checked = Configuration.TimeOutOn;
            this.textBoxTimeOutAfter.Text = Configuration.TimeOutAfter.ToString();
            // The list holds the enum's member names, and the current value is selected by its
            // ToString name. Each item's text therefore maps back to a member through Enum.Parse
            // on Save.
            this.comboBoxDefaultFolder.Items.AddRange(Enum.GetNames(typeof(DefaultFolderType)));
            this.comboBoxDefaultFolder.SelectedItem = Configuration.DefaultFolder.ToString();
            this.textBoxDefaultFolderPath.Text = Configuration.DefaultFolderPath;
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemSave = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.checkBoxTimeOutOn = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxTimeOutAfter = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxDefaultFolder = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxDefaultFolderPath = new System.Windows.Forms.TextBox();
            this.labelError = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemSave);
            this.mainMenu1.MenuItems.Add(this.menuItemCancel);
            // 
            // menuItemSave
            // 
            this.menuItemSave.Text = "Save";
            this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            // 
            // checkBoxTimeOutOn
            // 
            this.checkBoxTimeOutOn.Location = new System.Drawing.Point(3, 12);
            this.checkBoxTimeOutOn.Name = "checkBoxTimeOutOn";
            this.checkBoxTimeOutOn.Size = new System.Drawing.Size(231, 20);
            this.checkBoxTimeOutOn.Text = "Lock when idle";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 38);
            this.label1.Size = new System.Drawing.Size(231, 20);
            this.label1.Text = "Lock after (seconds):";
            // 
            // textBoxTimeOutAfter
            // 
            this.textBoxTimeOutAfter.Location = new System.Drawing.Point(3, 58);
            this.textBoxTimeOutAfter.Name = "textBoxTimeOutAfter";
            this.textBoxTimeOutAfter.Size = new System.Drawing.Size(231, 21);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 85);
            this.label2.Size = new System.Drawing.Size(231, 20);
            this.label2.Text = "Default folder:";
            // 
            // comboBoxDefaultFolder
            // 
            this.comboBoxDefaultFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultFolder.Location = new System.Drawing.Point(3, 105);
            this.comboBoxDefaultFolder.Name = "comboBoxDefaultFolder";
            this.comboBoxDefaultFolder.Size = new System.Drawing.Size(231, 21);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 132);
            this.label3.Size = new System.Drawing.Size(231, 20);
            this.label3.Text = "Custom folder:";
            // 
            // textBoxDefaultFolderPath
            // 
            this.textBoxDefaultFolderPath.Location = new System.Drawing.Point(3, 152);
            this.textBoxDefaultFolderPath.Name = "textBoxDefaultFolderPath";
            this.textBoxDefaultFolderPath.Size = new System.Drawing.Size(231, 21);
            // 
            // labelError
            // 
            this.labelError.ForeColor = System.Drawing.Color.Red;
            this.labelError.Location = new System.Drawing.Point(3, 179);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(231, 85);
            this.labelError.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelError.Visible = false;
            // 
            // formOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.textBoxDefaultFolderPath);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBoxDefaultFolder);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxTimeOutAfter);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkBoxTimeOutOn);
            this.Menu = this.mainMenu1;
            this.Name = "formOptions";
            this.Text = "Options";
            this.ResumeLayout(false);
        }
        #endregion

        private void menuItemSave_Click(object sender, System.EventArgs e)
        {
            int TimeOutAfter;
            // int.TryParse rejects blanks, fractions and values outside the int range, and then
            // shows the error without changing any setting. Zero and negative numbers do pass this
            // check.
            if (!int.TryParse(this.textBoxTimeOutAfter.Text, out TimeOutAfter))
            {
                this.labelError.Text = "The time-out must be a whole number of seconds.";
                this.labelError.Visible = true;
                return;
            }

            mobileIdentityConfig Configuration = mobileIdentityConfigManager.Configuration;
            Configuration.TimeOutOn = this.checkBoxTimeOutOn.Checked;
            Configuration.TimeOutAfter = TimeOutAfter;
            // SelectedItem is one of the enum names added in the constructor. The list uses
            // DropDownList style, so typed text cannot reach Enum.Parse.
            Configuration.DefaultFolder = (DefaultFolderType)Enum.Parse(typeof(DefaultFolderType), (string)this.comboBoxDefaultFolder.SelectedItem);
            Configuration.DefaultFolderPath = this.textBoxDefaultFolderPath.Text;
            // All values are assigned to the shared object before Save is called, so the manager
            // persists what this form has just set.
            mobileIdentityConfigManager.Save();
            this.Close();
        }

        private void menuItemCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
    }
}
