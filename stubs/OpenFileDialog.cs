// Stand-in for OpenNETCF.Windows.Forms.OpenFileDialog, the Windows CE file dialog of the
// OpenNETCF library, which no registry here serves. It holds only the members that formMain
// calls and hands each on to System.Windows.Forms.OpenFileDialog.
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    public class OpenFileDialog
    {
        private System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();

        public void Reset()
        {
            dialog.Reset();
        }

        public string Filter
        {
            get { return dialog.Filter; }
            set { dialog.Filter = value; }
        }

        public int FilterIndex
        {
            get { return dialog.FilterIndex; }
            set { dialog.FilterIndex = value; }
        }

        public string FileName
        {
            get { return dialog.FileName; }
            set { dialog.FileName = value; }
        }

        public DialogResult ShowDialog()
        {
            return dialog.ShowDialog();
        }
    }
}
