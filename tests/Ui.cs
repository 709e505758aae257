using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using JaldaDex.mobileIdentity.form;
using JaldaDex.mobileIdentity.library;
using Xunit;

// The forms share ApplicationGlobals and one message loop: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JaldaDex.mobileIdentity.Tests
{
    /// <summary>
    /// Drives the program's forms as a person would: their boxes and menu items by field name, and
    /// modal dialogs once they are shown.
    /// </summary>
    static class Ui
    {
        public static T Get<T>(object form, string field)
        {
            return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static void Type(object form, string box, string text)
        {
            Get<TextBox>(form, box).Text = text;
        }

        public static void Click(object form, string menuItem)
        {
            Get<MenuItem>(form, menuItem).PerformClick();
        }

        /// <summary>Runs act on the newest modal dialog of type T as soon as it is shown.</summary>
        public static void OnDialog<T>(Action<T> act) where T : Form
        {
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                T dialog = null;
                foreach (Form form in Application.OpenForms)
                    if (form is T && form.Modal && form.Visible) dialog = (T)form;
                if (dialog == null) return;
                timer.Dispose();
                act(dialog);
            };
            timer.Start();
        }

        /// <summary>Answers the next message box with the named button and gives back its text.</summary>
        public static Func<string> AnswerMessageBox(string button)
        {
            string text = null;
            OnDialog<Form>(box =>
            {
                text = Get<string>(box, "msgbox_text");
                foreach (Control control in box.Controls)
                    if (control.Text == button) ((Button)control).PerformClick();
            });
            return () => text;
        }

        /// <summary>Runs the message loop until done() holds, for the given seconds at most.</summary>
        public static void Pump(Func<bool> done, double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public static string NewFile()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mobileIdentity");
        }

        public static FileTracker Tracker(string file, string password, FileIoState state)
        {
            FileTracker tracker = new FileTracker(new XmlProvider());
            tracker.FileName = file;
            tracker.PassKey = password;
            tracker.IoState = state;
            return tracker;
        }

        public static mobileIdentityEntry Entry(string title, params string[] tags)
        {
            mobileIdentityEntry entry = new mobileIdentityEntry();
            entry.Title = title;
            entry.Description = "";
            mobileIdentityField field = new mobileIdentityField();
            field.Name = "PIN";
            field.Value = "1234";
            entry.mobileIdentityFields = new[] { field };
            entry.mobileIdentityTags = tags;
            return entry;
        }

        /// <summary>
        /// A saved file with these entries, opened with "pw" as formMain opens it: the program's
        /// tracker in ApplicationGlobals.
        /// </summary>
        public static FileTracker OpenFile(params mobileIdentityEntry[] entries)
        {
            string file = NewFile();
            FileTracker tracker = Tracker(file, "pw", FileIoState.Create);
            tracker.PerformAction();
            tracker.Document.mobileIdentityTags = new[] { "Bank", "Mail" };
            tracker.Document.mobileIdentityEntries = new List<mobileIdentityEntry>(entries);
            tracker.IoState = FileIoState.NotSaved;
            tracker.PerformAction();
            ApplicationGlobals.mobileIdentityFileTracker = Tracker(file, "pw", FileIoState.Open);
            ApplicationGlobals.mobileIdentityFileTracker.PerformAction();
            return ApplicationGlobals.mobileIdentityFileTracker;
        }

        /// <summary>Another program changes the file on disk, saved with "pw" and a newer write time.</summary>
        public static void ChangeOnDisk(string file, Action<mobileIdentityDocument> change)
        {
            FileTracker other = Tracker(file, "pw", FileIoState.Open);
            other.PerformAction();
            change(other.Document);
            other.IoState = FileIoState.NotSaved;
            other.PerformAction();
            File.SetLastWriteTime(file, DateTime.Now.AddMinutes(1));
        }

        /// <summary>The titles in the file on disk, read with this password.</summary>
        public static List<string> TitlesOnDisk(string file, string password)
        {
            FileTracker tracker = Tracker(file, password, FileIoState.Open);
            tracker.PerformAction();
            List<string> titles = new List<string>();
            if (tracker.Document.mobileIdentityEntries != null)
                foreach (mobileIdentityEntry entry in tracker.Document.mobileIdentityEntries)
                    titles.Add(entry.Title);
            return titles;
        }
    }

    /// <summary>
    /// Each form test starts as a fresh demo copy with the idle lock off, and leaves no
    /// mobileIdentity.config behind.
    /// </summary>
    public abstract class FormTest : IDisposable
    {
        protected FormTest()
        {
            ApplicationGlobals.IsLicensed = false;
            mobileIdentityConfigManager.Configuration = new mobileIdentityConfig();
            mobileIdentityConfigManager.Configuration.TimeOutOn = false;
        }

        public void Dispose()
        {
            File.Delete(mobileIdentityConfigManager.FilePath);
        }
    }
}
