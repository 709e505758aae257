/*
 * Drives the main window and its new-file, options and about dialogs, and runs Program.Main itself
 * once. File and password handling go through ApplicationGlobals.mobileIdentityFileTracker, which
 * the tests set or clear before each click. Settings go through mobileIdentityConfigManager, whose
 * file FormTest deletes afterwards. Because FormTest starts each test unlicensed, several checks
 * are demo behaviour: the purchase prompt, the window title and the About text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using JaldaDex.mobileIdentity.form;
using JaldaDex.mobileIdentity.library;
using Xunit;

namespace JaldaDex.mobileIdentity.Tests
{
    public class MainWindowTests : FormTest
    {
        [Fact]
        public void StartRefusesATamperedKeyRunsAsDemoWithTheLastFileAndExits()
        {
            string key = Path.Combine(mobileIdentityConfigManager.ApplicationPath, "Authorization.key");
            // A licence file beside the application with an owner and a verify value the test made
            // up; Main must judge it invalid and set IsLicensed to false, overriding the true set
            // below.
            File.WriteAllText(key, "<License><LicenseData><Owner>Me</Owner></LicenseData><LicenseVerify>"
                + Convert.ToBase64String(new byte[128]) + "</LicenseVerify></License>");
            string last = Ui.NewFile();
            Ui.Tracker(last, "pw", FileIoState.Create).PerformAction();
            // The remembered file is opened at start: afterwards the tracker holds this name in
            // state Open.
            mobileIdentityConfigManager.Configuration.LastFileName = last;
            ApplicationGlobals.IsLicensed = true;
            string title = null;
            Timer timer = new Timer();
            // Main blocks in Application.Run, so this timer waits for the main window to become
            // visible, records its title and clicks Exit to end the loop.
            timer.Tick += delegate
            {
                if (ApplicationGlobals.MainForm == null || !ApplicationGlobals.MainForm.Visible) return;
                timer.Dispose();
                title = ApplicationGlobals.MainForm.Text;
                Ui.Click(ApplicationGlobals.MainForm, "menuItemExit");
            };
            timer.Start();

            try
            {
                // Main is private and static, so it is reached by reflection.
                typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
            finally
            {
                // Deleted in finally, so a failing start leaves no licence file for later tests.
                File.Delete(key);
            }

            Assert.False(ApplicationGlobals.IsLicensed);
            Assert.Equal("mobileIdentiy Demo", title);
            Assert.True(ApplicationGlobals.MainForm.IsDisposed);
            Assert.Equal(last, ApplicationGlobals.mobileIdentityFileTracker.FileName);
            Assert.Equal(FileIoState.Open, ApplicationGlobals.mobileIdentityFileTracker.IoState);
        }

        [Fact]
        public void SelectAsksADemoCopyToPurchase()
        {
            // No file is open, and in the demo menuItemOpen shows only the purchase message and
            // sets no tracker.
            ApplicationGlobals.mobileIdentityFileTracker = null;
            formMain main = new formMain();
            main.Show();
            Func<string> message = Ui.AnswerMessageBox("OK");

            Ui.Click(main, "menuItemOpen");

            Assert.Equal("Please purchase to enable all features.", message());
            Assert.Null(ApplicationGlobals.mobileIdentityFileTracker);
            main.Close();
        }

        [Fact]
        public void OpenShowsTheBrowserOnlyForTheRightPasswordAndRemembersTheFile()
        {
            formMain main = new formMain();
            main.Show();
            Label error = Ui.Get<Label>(main, "labelError");
            ApplicationGlobals.mobileIdentityFileTracker = null;
            // With no tracker, opening puts a prompt in labelError.
            Ui.Click(main, "menuItemOpenFile");
            Assert.Equal("Please create or select a file to open.", error.Text);

            string file = Ui.OpenFile(Ui.Entry("Card")).FileName;
            // The tracker starts with an empty password; the text in the password box decides
            // whether the file opens.
            ApplicationGlobals.mobileIdentityFileTracker = Ui.Tracker(file, "", FileIoState.Open);
            Ui.Type(main, "textBoxPassword", "wrong");
            Ui.Click(main, "menuItemOpenFile");
            Assert.True(error.Visible);
            Assert.Equal("Error opening the file", error.Text);

            int listed = -1;
            // Queued for the right password only: the browser must list the one entry, and it is
            // closed so the click can return.
            Ui.OnDialog<formBrowser>(browser =>
            {
                listed = Ui.Get<ListView>(browser, "listViewItems").Items.Count;
                browser.Close();
            });
            Ui.Type(main, "textBoxPassword", "pw");
            Ui.Click(main, "menuItemOpenFile");

            Assert.Equal(1, listed);
            Assert.False(error.Visible);
            // Reloaded from disk to show the file name was saved as LastFileName.
            mobileIdentityConfigManager.Open();
            Assert.Equal(file, mobileIdentityConfigManager.Configuration.LastFileName);
            main.Close();
        }

        [Fact]
        public void NewCancelsOrCreatesAFileInTheSettingsFolderAndRefusesDifferentPasswords()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // With a custom default folder, the new-file dialog turns the bare name me into
            // me.mobileIdentity in that folder.
            mobileIdentityConfigManager.Configuration.DefaultFolder = DefaultFolderType.Custom;
            mobileIdentityConfigManager.Configuration.DefaultFolderPath = folder;
            string file = Path.Combine(folder, "me.mobileIdentity");
            ApplicationGlobals.mobileIdentityFileTracker = null;
            formMain main = new formMain();
            main.Show();
            // Cancel leaves no tracker.
            Ui.OnDialog<mobileIdentityNew>(dialog => Ui.Click(dialog, "menuItemCancel"));
            Ui.Click(main, "menuItemNew");
            Assert.Null(ApplicationGlobals.mobileIdentityFileTracker);

            string refused = null;
            bool writtenAfterRefusal = true;
            Ui.OnDialog<mobileIdentityNew>(dialog =>
            {
                Ui.Type(dialog, "textBoxFileName", "me");
                Ui.Type(dialog, "textBoxPassword", "secret");
                // Secret differs only in case, and the pair is refused before anything is written.
                Ui.Type(dialog, "textBoxPasswordAgain", "Secret");
                Ui.Click(dialog, "menuItemCreate");
                refused = Ui.Get<Label>(dialog, "labelError").Text;
                writtenAfterRefusal = File.Exists(file);
                Ui.Type(dialog, "textBoxPasswordAgain", "secret");
                Ui.Click(dialog, "menuItemCreate");
            });

            Ui.Click(main, "menuItemNew");

            Assert.Equal("The passwords do not match.", refused);
            Assert.False(writtenAfterRefusal);
            // On success the label shows the name without its folder, the tracker is Open, and the
            // new file holds no entries under secret.
            Assert.Equal("me.mobileIdentity", Ui.Get<Label>(main, "labelFileName").Text);
            Assert.Equal(file, ApplicationGlobals.mobileIdentityFileTracker.FileName);
            Assert.Equal(FileIoState.Open, ApplicationGlobals.mobileIdentityFileTracker.IoState);
            Assert.Empty(Ui.TitlesOnDisk(file, "secret"));
            main.Close();
        }

        [Fact]
        public void OptionsSavesTheSettingsAndRefusesATimeOutThatIsNoNumber()
        {
            formOptions options = new formOptions();
            options.Show();
            // A time-out that is not a number shows labelError and writes no settings file.
            Ui.Type(options, "textBoxTimeOutAfter", "soon");
            Ui.Click(options, "menuItemSave");
            Assert.True(Ui.Get<Label>(options, "labelError").Visible);
            Assert.False(File.Exists(mobileIdentityConfigManager.FilePath));

            Ui.Get<CheckBox>(options, "checkBoxTimeOutOn").Checked = true;
            Ui.Type(options, "textBoxTimeOutAfter", "120");
            Ui.Get<ComboBox>(options, "comboBoxDefaultFolder").SelectedItem = "Application";
            Ui.Type(options, "textBoxDefaultFolderPath", "/srv/ids");
            Ui.Click(options, "menuItemSave");
            // Cleared and reopened, so the values come from the saved file and not from memory.
            mobileIdentityConfigManager.Configuration = null;
            mobileIdentityConfigManager.Open();

            mobileIdentityConfig read = mobileIdentityConfigManager.Configuration;
            Assert.True(read.TimeOutOn);
            Assert.Equal(120, read.TimeOutAfter);
            Assert.Equal(DefaultFolderType.Application, read.DefaultFolder);
            Assert.Equal("/srv/ids", read.DefaultFolderPath);
            Assert.True(options.IsDisposed);
        }

        [Fact]
        public void AboutSaysDemo()
        {
            formAbout about = new formAbout();
            // The test runs unlicensed, so the About text ends in Demo.
            Assert.EndsWith("Demo", Ui.Get<Label>(about, "labelAbout").Text);
            about.Dispose();
        }
    }
}
