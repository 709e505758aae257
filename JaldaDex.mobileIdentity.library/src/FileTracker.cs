/*
 * Tracks one encrypted document file and drives its loading and saving through an iProvider, based
 * on a state field. Callers set FileName, PassKey and IoState, then call PerformAction. Each read
 * or write records the file's write time, so SynchronizeFile can reload the document after the
 * file changes on disk. Open tries a 32-byte key first and then an older 16-byte key, while saves
 * always use the 32-byte key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace JaldaDex.mobileIdentity.library
{
    public enum FileIoState
    {
        Create,
        Open,
        NotSaved,
        Saved,
        Close,
        Refresh,
    };

    public class FileTracker
    {
        public FileIoState IoState;
        public mobileIdentityDocument Document;
        public string FileName;
        private byte[] KeyHash;
        private byte[] LegacyKeyHash;
        public iProvider IoProvider;
        public DateTime LastFileWriteTime;

        public FileTracker(iProvider IoProvider)
        {
            this.IoProvider = IoProvider;
            // Ensures both key hashes exist before any action runs.
            PassKey = "Default";
        }

        /// <summary>
        /// Builds the 32-byte key as MD5 of the text followed by MD5 of the reversed text. For
        /// example, "abc" gives MD5("abc") then MD5("cba"). Setting it also refreshes the 16-byte
        /// legacy key.
        /// </summary>
        public string PassKey
        {
            set
            {
                LegacyPassKey = value;

                List<byte> TempDataList = new List<byte>();

                TempDataList.AddRange(CryptoProvider.MD5hash(value));
                TempDataList.AddRange(CryptoProvider.MD5hash(ReverseString(value)));

                KeyHash = TempDataList.ToArray();
            }
        }

        private string ReverseString(string Input)
        {
            char[] charArray = Input.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        private string LegacyPassKey
        {
            set
            {
                LegacyKeyHash = CryptoProvider.MD5hash(value);
            }
        }

        public void PerformAction()
        {
            switch (IoState)
            {
                case FileIoState.Create:
                    if (File.Exists(FileName) == true)
                    {
                        throw new IOException("File already exists.");
                    }
                    Document = new mobileIdentityDocument();
                    IoProvider.Save(Document, FileName, KeyHash);
                    LastFileWriteTime = File.GetLastWriteTime(FileName);
                    IoState = FileIoState.Saved;
                    break;
                case FileIoState.Open:
                    // If the current key fails, the file is retried with the legacy key. If that
                    // also fails, the first error is rethrown.
                    try
                    {
                        Document = IoProvider.Open(FileName, KeyHash);
                    }
                    catch (Exception KeyHashException)
                    {
                        try
                        {
                            Document= IoProvider.Open(FileName, LegacyKeyHash);
                        }
                        catch (Exception)
                        {
                            throw KeyHashException;
                        }
                    }
                    LastFileWriteTime = File.GetLastWriteTime(FileName);
                    IoState = FileIoState.Saved;
                    break;
                // Saving always re-encrypts with the current key, so a file opened with the legacy
                // key is rewritten in the 32-byte form.
                case FileIoState.NotSaved:
                    IoProvider.Save(Document, FileName, KeyHash);
                    LastFileWriteTime = File.GetLastWriteTime(FileName);
                    IoState = FileIoState.Saved;
                    break;
                // Saved, Close and Refresh do no I/O here.
                default: break;
            }
        }

        public bool SynchronizeFile()
        {
            // A newer write time on disk means something else changed the file. Unsaved edits
            // block the reload; otherwise the document is reopened and true is returned.
            if (LastFileWriteTime < File.GetLastWriteTime(FileName))
            {
                if (IoState == FileIoState.NotSaved)
                {
                    throw new Exception("File synchronization fault.  The file on disk is different and the opened file is not saved");
                }
                IoState = FileIoState.Open;
                PerformAction();
                return true;
            }
            return false;
        }

    }
}
