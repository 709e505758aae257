/*
 * Declares three named values, Default, Application and Custom, with no other members.
 */
using System.Windows.Forms;

namespace JaldaDex.mobileIdentity.form
{
	public enum DefaultFolderType
	{
		Default,
		Application,
		Custom
	}
}
