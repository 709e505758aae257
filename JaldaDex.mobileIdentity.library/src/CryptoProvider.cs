/*
 * Encrypts and decrypts strings with Rijndael, using keys made as MD5 hashes of UTF-16 text.
 * MD5hash gives a 16-byte key, so Rijndael runs as AES-128. encryptRijndael turns text into Base64
 * ciphertext and decryptRijndael reverses it. Both use the same fixed IV, so each only round-trips
 * with the other. FileTracker reuses MD5hash to build its file keys.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace JaldaDex.mobileIdentity.library
{
    public class CryptoProvider
    {

        /// <summary>
        /// Encrypts a fixed message under the MD5 hash of a fixed phrase and returns Base64. The
        /// result is the same on every call because the key and IV never change.
        /// </summary>
        public static string CryptoHelloWorld()
        {
            string myKey = "I will sell your society";
            string anotherString = "The data must be protected!!!";
            return encryptRijndael(anotherString, MD5hash(myKey));
        }

        public static byte[] MD5hash(string Source)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(UnicodeEncoding.Unicode.GetBytes(Source));
            return hash;
        }

        public static string encryptRijndael(string Source, byte[] Key)
        {
            RijndaelManaged myRijndael = new RijndaelManaged();
            // ASCIIEncoding.Unicode is the inherited Encoding.Unicode, so the text is encoded as
            // UTF-16. This matches the reader in decryptRijndael.
            byte[] arrObj = ASCIIEncoding.Unicode.GetBytes(Source);
            MemoryStream meMem = new MemoryStream();

            myRijndael.Key = Key;

            myRijndael.IV = new byte[] { 40, 11, 22, 133, 74, 105, 236, 97, 8, 81, 210, 11, 42, 23, 14, 00 };

            ICryptoTransform Encryptor = myRijndael.CreateEncryptor();
            CryptoStream cryptoStreamObj = new CryptoStream(meMem, Encryptor, CryptoStreamMode.Write);
            cryptoStreamObj.Write(arrObj, 0, arrObj.Length);
            // FlushFinalBlock pads and writes the last block; without it the ciphertext would be
            // cut short.
            cryptoStreamObj.FlushFinalBlock();
            byte[] arrEncrypted = meMem.ToArray();
            return Convert.ToBase64String(arrEncrypted);
        }

        public static string decryptRijndael(string Source, byte[] Key)
        {
            RijndaelManaged myRijndael = new RijndaelManaged();
            byte[] arrEncrypted = Convert.FromBase64String(Source);
            MemoryStream meMem = new MemoryStream(arrEncrypted, 0, arrEncrypted.Length);
            myRijndael.Key = Key;
            myRijndael.IV = new byte[] { 40, 11, 22, 133, 74, 105, 236, 97, 8, 81, 210, 11, 42, 23, 14, 00 };

            ICryptoTransform Decryptor = myRijndael.CreateDecryptor();
            CryptoStream cryptoStreamObj = new CryptoStream(meMem, Decryptor, CryptoStreamMode.Read);
            StreamReader sReader = new StreamReader(cryptoStreamObj, System.Text.UnicodeEncoding.Unicode);
            return sReader.ReadToEnd();
        }

    }
}
