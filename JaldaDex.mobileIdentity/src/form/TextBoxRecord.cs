/*
 * Pairs a title text box with a value text box as two public fields.
 */
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;

namespace JaldaDex.mobileIdentity.form
{
	public class TextBoxRecord
	{
		public System.Windows.Forms.TextBox	TextBoxTitle;
		public System.Windows.Forms.TextBox	TextBoxValue;
	}
}
