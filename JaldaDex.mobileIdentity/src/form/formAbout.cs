/*
 * Shows an About window. The constructor sets the label to the program name and the executing
 * assembly's version, and adds a Demo line when ApplicationGlobals.IsLicensed is false. It then
 * hands the label to a TransparentLabel placed inside the picture box that fills the window. OK
 * closes the form.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace JaldaDex.mobileIdentity.form
{
    /// <summary>
    /// The program's name and version, drawn over a picture by a TransparentLabel.
    /// </summary>
    public class formAbout : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemOK;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label labelAbout;

        public formAbout()
        {
            InitializeComponent();

            // The version is read from the assembly's own metadata at run time, and each newline
            // in the text starts a new line in the label.
            this.labelAbout.Text = "mobileIdentity\nVersion " + Assembly.GetExecutingAssembly().GetName().Version;
            if (!ApplicationGlobals.IsLicensed)
            {
                this.labelAbout.Text += "\nDemo";
            }
            // The label only holds the text; the TransparentLabel draws it over the picture.
            this.pictureBox1.Controls.Add(new TransparentLabel(this.labelAbout));
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOK = new System.Windows.Forms.MenuItem();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelAbout = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOK);
            // 
            // menuItemOK
            // 
            this.menuItemOK.Text = "OK";
            this.menuItemOK.Click += new System.EventHandler(this.menuItemOK_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.SteelBlue;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Name = "pictureBox1";
            // 
            // labelAbout
            // 
            this.labelAbout.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.labelAbout.ForeColor = System.Drawing.Color.White;
            this.labelAbout.Location = new System.Drawing.Point(10, 20);
            this.labelAbout.Name = "labelAbout";
            this.labelAbout.Size = new System.Drawing.Size(220, 80);
            // 
            // formAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.pictureBox1);
            this.Menu = this.mainMenu1;
            this.Name = "formAbout";
            this.Text = "About";
            this.ResumeLayout(false);
        }
        #endregion

        private void menuItemOK_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
    }
}
