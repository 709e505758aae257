using System;
using System.Windows.Forms;

using JaldaDex.mobileIdentity.form;
using JaldaDex.mobileIdentity.LicenseEngine;

namespace JaldaDex.mobileIdentity
{
	/// <summary>
	/// The start: the licence check decides the demo mode before the main window is made.
	/// </summary>
	public class Program
	{
		[STAThread]
		static void Main()
		{
			ApplicationGlobals.IsLicensed = new LicenseManager().IsValid;
			ApplicationGlobals.MainForm = new formMain();
			Application.Run(ApplicationGlobals.MainForm);
		}
	}
}
