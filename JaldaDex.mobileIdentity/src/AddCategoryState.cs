/*
 * Declares a two-value result, Done or Cancel, with no other members.
 */
using System.Windows.Forms;

using JaldaDex.mobileIdentity.library;

namespace JaldaDex.mobileIdentity
{
	public enum AddCategoryState
	{
		Done,
		Cancel
	}
}
