/*
 * Checks the library layer without forms. CryptoProvider's Rijndael helpers must round-trip text
 * under a key made by MD5 from a passphrase. FileTracker moves through its IoState values by
 * PerformAction, creating, saving and opening encrypted files under a password. Each test gets a
 * fresh temp path from Ui.NewFile and reads results back through a second tracker, so what it
 * checks is what reached disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JaldaDex.mobileIdentity.library;
using Xunit;

namespace JaldaDex.mobileIdentity.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void CryptoProviderRoundTripsAndHelloWorldDecryptsWithItsKey()
        {
            // The key is the MD5 hash of the passphrase, and the same key must decrypt what it
            // encrypted.
            byte[] key = CryptoProvider.MD5hash("pass");
            string secret = CryptoProvider.encryptRijndael("Jane Doe 1970", key);

            Assert.NotEqual("Jane Doe 1970", secret);
            Assert.Equal("Jane Doe 1970", CryptoProvider.decryptRijndael(secret, key));
            // The fixed ciphertext from CryptoHelloWorld must decrypt under its passphrase's hash
            // to the expected sentence.
            Assert.Equal("The data must be protected!!!",
                CryptoProvider.decryptRijndael(CryptoProvider.CryptoHelloWorld(), CryptoProvider.MD5hash("I will sell your society")));
        }

        [Fact]
        public void TrackerCreatesSavesAndOpensOnlyWithItsPassword()
        {
            string file = Ui.NewFile();
            FileTracker writer = Ui.Tracker(file, "pw", FileIoState.Create);
            // Create writes an empty file; setting NotSaved makes the next PerformAction save,
            // which ends in Saved.
            writer.PerformAction();
            writer.Document.mobileIdentityTags = new[] { "Bank" };
            writer.Document.mobileIdentityEntries = new List<mobileIdentityEntry> { Ui.Entry("Card", "Bank") };
            writer.IoState = FileIoState.NotSaved;
            writer.PerformAction();
            Assert.Equal(FileIoState.Saved, writer.IoState);

            FileTracker reader = Ui.Tracker(file, "pw", FileIoState.Open);
            reader.PerformAction();
            mobileIdentityEntry entry = reader.Document.mobileIdentityEntries[0];
            Assert.Equal("Card", entry.Title);
            Assert.Equal("PIN", entry.mobileIdentityFields[0].Name);
            Assert.Equal("1234", entry.mobileIdentityFields[0].Value);
            Assert.Equal(new[] { "Bank" }, entry.mobileIdentityTags);
            Assert.Equal(new[] { "Bank" }, reader.Document.mobileIdentityTags);

            // A wrong password makes opening throw, and Create on a path that already exists
            // throws IOException instead of overwriting.
            Assert.ThrowsAny<Exception>(() => Ui.Tracker(file, "wrong", FileIoState.Open).PerformAction());
            Assert.Throws<IOException>(() => Ui.Tracker(file, "pw", FileIoState.Create).PerformAction());
        }

        [Fact]
        public void TrackerOpensAFileSavedUnderTheLegacyKey()
        {
            string file = Ui.NewFile();
            mobileIdentityDocument document = new mobileIdentityDocument();
            document.mobileIdentityEntries = new List<mobileIdentityEntry> { Ui.Entry("Old") };
            // Saved directly through XmlProvider, with the MD5 of pw as the key; opening with pw
            // must still succeed, so the tracker must accept this key as well.
            new XmlProvider().Save(document, file, CryptoProvider.MD5hash("pw"));

            FileTracker tracker = Ui.Tracker(file, "pw", FileIoState.Open);
            tracker.PerformAction();

            Assert.Equal("Old", tracker.Document.mobileIdentityEntries[0].Title);
        }

        [Fact]
        public void SynchronizeFileReloadsAChangedFileAndRefusesToLoseChanges()
        {
            string file = Ui.NewFile();
            Ui.Tracker(file, "pw", FileIoState.Create).PerformAction();
            FileTracker mine = Ui.Tracker(file, "pw", FileIoState.Open);
            mine.PerformAction();
            // The file is unchanged on disk, so SynchronizeFile returns false.
            Assert.False(mine.SynchronizeFile());

            FileTracker other = Ui.Tracker(file, "pw", FileIoState.Open);
            other.PerformAction();
            other.Document.mobileIdentityEntries = new List<mobileIdentityEntry> { Ui.Entry("Theirs") };
            other.IoState = FileIoState.NotSaved;
            other.PerformAction();
            // The write time is moved a minute ahead, so it is surely later than the one mine saw.
            File.SetLastWriteTime(file, DateTime.Now.AddMinutes(1));

            // A newer write time makes it reload and return true.
            Assert.True(mine.SynchronizeFile());
            Assert.Equal("Theirs", mine.Document.mobileIdentityEntries[0].Title);

            File.SetLastWriteTime(file, DateTime.Now.AddMinutes(2));
            mine.IoState = FileIoState.NotSaved;
            // With unsaved changes in memory, a newer file makes SynchronizeFile throw instead of
            // dropping them.
            Assert.ThrowsAny<Exception>(() => mine.SynchronizeFile());
        }
    }
}
