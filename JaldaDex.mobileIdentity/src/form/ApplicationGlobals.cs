/*
 * Holds application-wide static state: the license flag, the file tracker, references to the open
 * forms and an inactivity lock timer. initTimer stamps LastTouch and, if timeouts are configured,
 * starts a periodic thread-pool timer that calls LockFile. LockFile compares the current time with
 * LastTouch. Once the idle limit has passed, it closes the viewer and browser forms, saves any
 * unsaved changes and marks the file as Open. If the editor is open, it restarts the idle period
 * instead.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using JaldaDex.mobileIdentity.library;

namespace JaldaDex.mobileIdentity.form
{
	public class ApplicationGlobals
	{
		public static bool IsLicensed = false;

		public static FileTracker mobileIdentityFileTracker;
		public static System.Threading.Timer timeout;

		static public formMain     MainForm;
		static public formBrowser  BrowserForm;
		static public formViewer   ViewerForm;
		static public formEditor   EditorForm;

		public static System.DateTime LastTouch;

		public static void initTimer()
		{
			LastTouch = System.DateTime.Now;

			if (mobileIdentityConfigManager.Configuration.TimeOutOn)
			{
				TimerCallback cb = new TimerCallback(ApplicationGlobals.LockFile);
				timeout = new System.Threading.Timer(cb, null, 
					mobileIdentityConfigManager.Configuration.TimeOutInterval, 
					mobileIdentityConfigManager.Configuration.TimeOutInterval);
			}

		}

		private static void LockFile(System.Object State)
		{
			// TimeOutAfter is in seconds. For example, with a limit of 300 and LastTouch at
			// 10:00:00, a tick at 10:05:01 locks the file.
			if (System.DateTime.Now.Subtract(new TimeSpan(0,0,mobileIdentityConfigManager.Configuration.TimeOutAfter)) > LastTouch)
			{
				//Timed out...;
				if (EditorForm == null)
				{
					// Do not lock the file/app if the Editor window is open;
					timeout.Dispose();
				
					if (ViewerForm != null)
					{
						// The timer callback runs off the UI thread, so Invoke runs CloseForm on
						// the form's own thread.
						ViewerForm.Invoke(new MethodInvoker(ViewerForm.CloseForm));
						ViewerForm = null;
					}

					if (BrowserForm != null)
					{
						BrowserForm.Invoke(new MethodInvoker(BrowserForm.CloseForm));
						BrowserForm = null;
					}

					if (mobileIdentityFileTracker != null)
					{
						// Pending changes are saved, then the file must be read again with the next password.
						if (mobileIdentityFileTracker.IoState == FileIoState.NotSaved)
						{
							mobileIdentityFileTracker.PerformAction();
						}
						mobileIdentityFileTracker.IoState = FileIoState.Open;
					}
				}
				else
				{
					// Restarting the idle period here keeps the timer running while editing
					// continues.
					LastTouch = System.DateTime.Now;
				}

			}
		}
	}
}
