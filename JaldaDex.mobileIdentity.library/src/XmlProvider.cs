/*
 * Stores a document as XML encrypted with Rijndael under the caller's key and a fixed IV. That IV
 * differs from CryptoProvider's, so files and CryptoProvider strings are not interchangeable. Save
 * serializes straight into the encrypting stream and Open reads straight from the decrypting one,
 * so no plain-text copy is written to disk.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

namespace JaldaDex.mobileIdentity.library
{
    public class XmlProvider : iProvider
    {

        public mobileIdentityDocument Open(string Path, byte[] Key)
        {
            mobileIdentityDocument rObject = null;
            FileStream fsObj = null;
            try
            {
                fsObj = File.Open(Path, FileMode.Open, FileAccess.Read);
                RijndaelManaged myRijndael = new RijndaelManaged();

                // The key length sets the cipher size: FileTracker passes 32 bytes for AES-256, or
                // 16 bytes for legacy files.
                myRijndael.Key = Key;
                myRijndael.IV = new byte[] { 27, 11, 22, 133, 74, 105, 236, 97, 8, 23, 210, 11, 42, 23, 65, 00 };
                ICryptoTransform Decryptor = myRijndael.CreateDecryptor();
                CryptoStream Decrypt = new CryptoStream(fsObj, Decryptor, CryptoStreamMode.Read);

                XmlSerializer mySerializer = new XmlSerializer(typeof(mobileIdentityDocument));
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // With DTDs prohibited and no resolver, the parser neither processes DTDs nor
                // fetches external resources.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                rObject = (mobileIdentityDocument)mySerializer.Deserialize(XmlReader.Create(Decrypt, readerSettings));

                Decrypt.Close();
                fsObj.Close();
            }
            catch (Exception ex)
            {
                // A wrong key shows up as a padding or XML error. The file handle is closed before
                // the error is rethrown.
                if (fsObj!=null)
                {
                    fsObj.Close();
                }
                throw ex;
            }
            return rObject;
        }

        public void Save(mobileIdentityDocument miDocument, string Path, byte[] Key)
        {

            FileStream fsObj = null;
            try
            {
                // File.Create replaces any existing content before encryption starts.
                fsObj = File.Create(Path);

                RijndaelManaged myRijndael = new RijndaelManaged();
                myRijndael.Key = Key;
                myRijndael.IV = new byte[] { 27, 11, 22, 133, 74, 105, 236, 97, 8, 23, 210, 11, 42, 23, 65, 00 };
                ICryptoTransform Encryptor = myRijndael.CreateEncryptor();
                CryptoStream Encrypt = new CryptoStream(fsObj, Encryptor, CryptoStreamMode.Write);

                XmlSerializer mySerializer = new XmlSerializer(typeof(mobileIdentityDocument));
                mySerializer.Serialize(Encrypt, miDocument);

                // FlushFinalBlock pads and writes the last block; closing without it would leave
                // the ciphertext incomplete.
                Encrypt.FlushFinalBlock();
                Encrypt.Close();
                fsObj.Close();
            }
            catch (Exception ex)
            {
                if (fsObj!=null)
                {
                    fsObj.Close();
                }
                throw ex;
            }
        }

    }
}
