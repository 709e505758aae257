/*
 * Exercises the entry browser and the dialogs it opens against a real encrypted file. Ui.OpenFile
 * saves entries under the password "pw" and puts an opened tracker in ApplicationGlobals. Each
 * test then clicks menu items by field name and checks both the list view and what Ui.TitlesOnDisk
 * reads back from disk. Modal editors, viewers and message boxes block the click that opens them,
 * so each test queues its answer with Ui.OnDialog or Ui.AnswerMessageBox before that click. The
 * FormTest base starts every test as an unlicensed demo with the idle lock off, which is why
 * adding a sixth entry is refused.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JaldaDex.mobileIdentity.form;
using JaldaDex.mobileIdentity.library;
using Xunit;

namespace JaldaDex.mobileIdentity.Tests
{
    public class BrowserTests : FormTest
    {
        /// <summary>
        /// Shown modelessly, so the call returns and the test can keep driving the browser;
        /// ShowDialog would block here.
        /// </summary>
        private formBrowser Browser()
        {
            formBrowser browser = new formBrowser();
            browser.Show();
            return browser;
        }

        /// <summary>
        /// Reads the titles in display order from the private listViewItems field, so the asserts
        /// also check the browser's ordering, for example Atlas before Zoo.
        /// </summary>
        private static List<string> Listed(formBrowser browser)
        {
            List<string> titles = new List<string>();
            foreach (ListViewItem item in Ui.Get<ListView>(browser, "listViewItems").Items)
                titles.Add(item.Text);
            return titles;
        }

        /// <summary>
        /// Edit, View and Delete act on the selected item, and the tests select again before each
        /// such click.
        /// </summary>
        private static void Select(formBrowser browser, int index)
        {
            Ui.Get<ListView>(browser, "listViewItems").Items[index].Selected = true;
        }

        [Fact]
        public void FilterListsOnlyTheEntriesOfTheChosenCategory()
        {
            // Ui.OpenFile gives the document the tags Bank and Mail, so the filter menu is All
            // followed by those two; Notes has no tag and appears only under All.
            Ui.OpenFile(Ui.Entry("Card", "Bank"), Ui.Entry("Inbox", "Mail"), Ui.Entry("Notes"));
            formBrowser browser = Browser();
            Assert.Equal(new[] { "Card", "Inbox", "Notes" }, Listed(browser));
            MenuItem filter = Ui.Get<MenuItem>(browser, "menuItemFilter");
            Assert.Equal(new[] { "All", "Bank", "Mail" }, new[] { filter.MenuItems[0].Text, filter.MenuItems[1].Text, filter.MenuItems[2].Text });

            // Item 2 is Mail, and only Inbox carries it, so one title remains.
            filter.MenuItems[2].PerformClick();
            Assert.Equal(new[] { "Inbox" }, Listed(browser));

            // All brings back the three entries.
            filter.MenuItems[0].PerformClick();
            Assert.Equal(3, Listed(browser).Count);
            browser.Close();
        }

        [Fact]
        public void NewSavesTheEditedEntrySortedIntoTheFileOnDiskAndADemoStopsAtFive()
        {
            // Zoo is on disk first and the new Atlas is expected before it, so a saved entry is
            // sorted in by title rather than appended.
            FileTracker tracker = Ui.OpenFile(Ui.Entry("Zoo"));
            formBrowser browser = Browser();
            // Queued before the click, because menuItemNewEntry opens the editor modally and
            // returns only after Done closes it.
            Ui.OnDialog<formEditor>(editor =>
            {
                Ui.Type(editor, "textBoxTitle", "Atlas");
                Ui.Click(editor, "menuItemDone");
            });

            Ui.Click(browser, "menuItemNewEntry");

            // Both the file and the list must show the new entry, so the click saves to disk as
            // well as refreshing the browser.
            Assert.Equal(new[] { "Atlas", "Zoo" }, Ui.TitlesOnDisk(tracker.FileName, "pw"));
            Assert.Equal(new[] { "Atlas", "Zoo" }, Listed(browser));

            // Another program writes the file, here with no entry list, while the editor is open.
            Ui.OnDialog<formEditor>(editor =>
            {
                // Runs while the editor is open and gives the file a newer write time and a null
                // entry list; only Bus on disk afterwards means the browser worked from the
                // reloaded file, not its older copy holding Atlas and Zoo.
                Ui.ChangeOnDisk(tracker.FileName, document => document.mobileIdentityEntries = null);
                Ui.Type(editor, "textBoxTitle", "Bus");
                Ui.Click(editor, "menuItemDone");
            });
            Ui.Click(browser, "menuItemNewEntry");
            Assert.Equal(new[] { "Bus" }, Ui.TitlesOnDisk(tracker.FileName, "pw"));

            // After the reload the document holds Bus, so these four make five; the next New is
            // answered by a message box and the count stays at five.
            tracker.Document.mobileIdentityEntries.AddRange(new[] { Ui.Entry("B"), Ui.Entry("C"), Ui.Entry("D"), Ui.Entry("E") });
            // message() returns the box text only after the box has been answered, so it is read
            // after the click.
            Func<string> message = Ui.AnswerMessageBox("OK");
            Ui.Click(browser, "menuItemNewEntry");
            Assert.Equal("Please purchase the full version for unlimited entries.", message());
            Assert.Equal(5, tracker.Document.mobileIdentityEntries.Count);
            browser.Close();
        }

        [Fact]
        public void EditSavesTheEntryAndAFileChangedOnDiskIsReloadedFirst()
        {
            FileTracker tracker = Ui.OpenFile(Ui.Entry("Card"));
            formBrowser browser = Browser();
            Select(browser, 0);
            Ui.OnDialog<formEditor>(editor =>
            {
                Ui.Type(editor, "textBoxTitle", "Visa");
                Ui.Click(editor, "menuItemDone");
            });
            Ui.Click(browser, "menuItemEdit");
            Assert.Equal(new[] { "Visa" }, Ui.TitlesOnDisk(tracker.FileName, "pw"));

            // The change gets a newer write time, so the next Edit reloads and shows a message; no
            // editor answer is queued, so Edit is expected to stop after that message.
            Ui.ChangeOnDisk(tracker.FileName, document => document.mobileIdentityEntries[0].Title = "Theirs");
            Select(browser, 0);
            Func<string> message = Ui.AnswerMessageBox("OK");
            Ui.Click(browser, "menuItemEdit");

            Assert.StartsWith("The file has been modified by another program.", message());
            // The list now shows the other program's title, so the reload reached the browser.
            Assert.Equal(new[] { "Theirs" }, Listed(browser));
            browser.Close();
        }

        [Fact]
        public void ViewShowsTheEntryAndAnEditFromItIsSaved()
        {
            FileTracker tracker = Ui.OpenFile(Ui.Entry("Card", "Bank"));
            formBrowser browser = Browser();
            Select(browser, 0);
            string shown = null;
            // Seeded with a state the tracker should not end in, so the assert fails unless the
            // nested handler ran.
            FileIoState afterEdit = FileIoState.Close;
            // The viewer is modal and opens a modal editor itself, so its handler queues the
            // editor's answer before clicking Edit, records the tracker state and then closes the
            // viewer.
            Ui.OnDialog<formViewer>(viewer =>
            {
                shown = Ui.Get<TextBox>(viewer, "textBoxEntry").Text;
                Ui.OnDialog<formEditor>(editor =>
                {
                    Ui.Type(editor, "textBoxTitle", "Bank card");
                    Ui.Click(editor, "menuItemDone");
                });
                Ui.Click(viewer, "menuItemEdit");
                // Read while the viewer is still open: the edit is only marked NotSaved at this
                // point, and the new title is on disk once View has returned, as the later assert
                // shows.
                afterEdit = tracker.IoState;
                Ui.Click(viewer, "menuItemClose");
            });

            Ui.Click(browser, "menuItemView");

            // The viewer's text box holds the title, each field as name and value, and the tags
            // after Categories.
            Assert.Contains("Card", shown);
            Assert.Contains("PIN: 1234", shown);
            Assert.Contains("Categories: Bank", shown);
            Assert.Equal(FileIoState.NotSaved, afterEdit);
            // Closing the viewer clears its global reference.
            Assert.Null(ApplicationGlobals.ViewerForm);
            Assert.Equal(new[] { "Bank card" }, Ui.TitlesOnDisk(tracker.FileName, "pw"));
            browser.Close();
        }

        [Fact]
        public void DeleteRemovesTheEntryOnlyWhenAnsweredYes()
        {
            FileTracker tracker = Ui.OpenFile(Ui.Entry("Card"), Ui.Entry("Mail"));
            formBrowser browser = Browser();
            Select(browser, 0);
            // Answered No first: the prompt names the selected entry and both entries stay on
            // disk.
            Func<string> question = Ui.AnswerMessageBox("No");
            Ui.Click(browser, "menuItemDeleteEntry");
            Assert.Equal("Delete entry Card?", question());
            Assert.Equal(2, Ui.TitlesOnDisk(tracker.FileName, "pw").Count);

            Select(browser, 0);
            // Answered Yes this time; the box text is not needed again.
            Ui.AnswerMessageBox("Yes");
            Ui.Click(browser, "menuItemDeleteEntry");

            Assert.Equal(new[] { "Mail" }, Ui.TitlesOnDisk(tracker.FileName, "pw"));
            Assert.Equal(new[] { "Mail" }, Listed(browser));
            browser.Close();
        }

        [Fact]
        public void EditorWritesTitleFieldsAndANewCategoryAndCancelChangesNothing()
        {
            // The file has no entries but the document's tags are Bank and Mail; the editor is
            // shown modelessly and driven directly.
            FileTracker tracker = Ui.OpenFile();
            mobileIdentityEntry entry = Ui.Entry("Card", "Bank");
            // The editor works on this entry object, so the asserts read the results straight from
            // it.
            formEditor editor = new formEditor(entry);
            editor.Show();
            // While shown, the editor sits in ApplicationGlobals.EditorForm, and after Done that
            // reference is null again.
            Assert.Same(editor, ApplicationGlobals.EditorForm);
            Ui.Type(editor, "textBoxTitle", "Visa");
            // Two rows are added after PIN but only the filled one, index 1, ends up in the entry,
            // so a row left blank is dropped on Done.
            Ui.Click(editor, "menuItemAddField");
            Ui.Click(editor, "menuItemAddField");
            List<TextBoxRecord> records = Ui.Get<List<TextBoxRecord>>(editor, "Records");
            records[1].TextBoxTitle.Text = "CVC";
            records[1].TextBoxValue.Text = "999";
            bool emptyRefused = false;
            // Done with an empty name must keep the dialog open with labelError visible; the
            // dialog is then given Travel and accepted.
            Ui.OnDialog<formAddCategory>(dialog =>
            {
                Ui.Click(dialog, "menuItemDone");
                emptyRefused = !dialog.IsDisposed && Ui.Get<Label>(dialog, "labelError").Visible;
                Ui.Type(dialog, "textBoxCategory", "Travel");
                Ui.Click(dialog, "menuItemDone");
            });
            Ui.Click(editor, "menuItemAddCategory");
            // Done copies title, fields and the checked categories into entry, and Travel is also
            // added to the document's tags, giving Bank, Mail, Travel.
            Ui.Click(editor, "menuItemDone");

            Assert.True(emptyRefused);
            Assert.Equal("Visa", entry.Title);
            Assert.Equal(new[] { "PIN", "CVC" }, Array.ConvertAll(entry.mobileIdentityFields, f => f.Name));
            Assert.Equal("999", entry.mobileIdentityFields[1].Value);
            Assert.Equal(new[] { "Bank", "Travel" }, entry.mobileIdentityTags);
            Assert.Equal(new[] { "Bank", "Mail", "Travel" }, tracker.Document.mobileIdentityTags);
            Assert.Null(ApplicationGlobals.EditorForm);

            // A second editor on the same entry: the first category box is unticked and the title
            // changed, and Cancel must leave both as they were.
            editor = new formEditor(entry);
            editor.Show();
            Ui.Type(editor, "textBoxTitle", "Lost");
            ((CheckBox)Ui.Get<Panel>(editor, "panelCategories").Controls[0]).Checked = false;
            Ui.Click(editor, "menuItemCancel");
            Assert.Equal("Visa", entry.Title);
            Assert.Equal(new[] { "Bank", "Travel" }, entry.mobileIdentityTags);
        }

        [Fact]
        public void ChangePasswordRefusesDifferentPasswordsThenOnlyTheNewOneOpens()
        {
            FileTracker tracker = Ui.OpenFile(Ui.Entry("Card"));
            formChangePassword dialog = new formChangePassword();
            dialog.Show();
            Ui.Type(dialog, "textBoxPassword", "new");
            // new and New differ only in case, which already counts as a mismatch, and the file
            // still opens with pw.
            Ui.Type(dialog, "textBoxPasswordAgain", "New");
            Ui.Click(dialog, "menuItemDone");
            Assert.True(Ui.Get<Label>(dialog, "labelError").Visible);
            Assert.Equal(new[] { "Card" }, Ui.TitlesOnDisk(tracker.FileName, "pw"));

            // With a matching pair the file is saved under new, pw no longer opens it, and the
            // dialog disposes itself.
            Ui.Type(dialog, "textBoxPasswordAgain", "new");
            Ui.Click(dialog, "menuItemDone");

            Assert.Equal(new[] { "Card" }, Ui.TitlesOnDisk(tracker.FileName, "new"));
            Assert.ThrowsAny<Exception>(() => Ui.TitlesOnDisk(tracker.FileName, "pw"));
            Assert.True(dialog.IsDisposed);
        }

        [Fact]
        public void IdleLockWaitsForTheEditorThenClosesTheViewerSavesAndNeedsThePasswordAgain()
        {
            FileTracker tracker = Ui.OpenFile(Ui.Entry("Card"));
            mobileIdentityConfigManager.Configuration.TimeOutOn = true;
            // An idle limit of 0 and a check interval of 50 make the lock due at once; only the
            // open editor holds it off.
            mobileIdentityConfigManager.Configuration.TimeOutAfter = 0;
            mobileIdentityConfigManager.Configuration.TimeOutInterval = 50;
            formViewer viewer = new formViewer(tracker.Document.mobileIdentityEntries[0]);
            viewer.Show();
            tracker.Document.mobileIdentityEntries[0].Title = "Changed";
            // An unsaved change, so the lock has something to save.
            tracker.IoState = FileIoState.NotSaved;
            formEditor editor = new formEditor(tracker.Document.mobileIdentityEntries[0]);
            editor.Show();

            // Starts the idle timer; Pump runs the message loop for half a second so its ticks
            // fire while the editor is still shown.
            ApplicationGlobals.initTimer();
            Ui.Pump(() => false, 0.5);
            Assert.False(viewer.IsDisposed);
            Assert.Equal(FileIoState.NotSaved, tracker.IoState);

            editor.Close();
            // With the editor closed, the next tick locks: the viewer is disposed, the change
            // saved and the tracker put back to Open, which Pump waits up to ten seconds for.
            Ui.Pump(() => viewer.IsDisposed && tracker.IoState == FileIoState.Open, 10);

            Assert.True(viewer.IsDisposed);
            Assert.Null(ApplicationGlobals.ViewerForm);
            Assert.Equal(FileIoState.Open, tracker.IoState);
            Assert.Equal(new[] { "Changed" }, Ui.TitlesOnDisk(tracker.FileName, "pw"));
        }
    }
}
