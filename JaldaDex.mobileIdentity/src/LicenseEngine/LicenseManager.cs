using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using JaldaDex.mobileIdentity.form;

namespace JaldaDex.mobileIdentity.LicenseEngine
{
	/// <summary>
	/// A License Key Manager.  This class manages and evaluates License Keys according to 
	/// the MobileIdentity license management system.
	/// </summary>
	internal class LicenseManager
	{
	// Used to verify License Key data file.
	// This next block is specific to each individual application,
    // but is secure release to release.
		#region License Key Verfication code

		const string THEPEER = "BgIAAACkAABSU0ExAAQAAAEAAQCpSQLGYkz4P2UmgPc++XrWlvjA4DzcRsh0OKmiONvDrCzY0qgeCM4/G4kVWGT+oU5RAQ2yGDEdtB628btk0LrLGLEjDQpN7KE/ty1OioOADB2Cevgzr2ZL7f4KJagJ/wPHO6z7hqOHM2Lv0BDCvJnhMRsXhlT3eR3hRoSuIVl83A==";

		bool	ValidKey;

		/// <summary>
		/// The constructor does the whole check. IsValid stays false unless the key file exists and
		/// its signature matches.
		/// </summary>
		public			LicenseManager()
		{
			ValidKey = false;

			string	path = mobileIdentityConfigManager.ApplicationPath;
			path = Path.Combine(path, @"Authorization.key");

			if (!File.Exists(path))
			{
				ValidKey = false;
				return;
			}

			// LicenseData keeps the outer XML with its tags, so the signature covers that markup
			// text exactly as it is read.
			FileStream fs = File.OpenRead(Path.Combine(mobileIdentityConfigManager.ApplicationPath, @"Authorization.key"));
			XmlTextReader Reader = new XmlTextReader(fs);
			Reader.WhitespaceHandling = WhitespaceHandling.None;

			string	LicenseData = "";
			string	LicenseVerify = "";

			while (Reader.Read())
			{
				switch(Reader.NodeType)
				{
					case XmlNodeType.Element:
					{
						switch(Reader.Name)
						{
							case "LicenseData" :
							{
								// ReadOuterXml moves the reader past the element. The second
								// switch then checks the node it stops on, so a LicenseVerify
								// element right after LicenseData is still caught.
								LicenseData = Reader.ReadOuterXml();
							}break;
						}
						switch(Reader.Name)
						{
							case "LicenseVerify" :
							{
								// Step into the element to reach its text node, which holds the
								// base64 signature.
								Reader.Read();
								LicenseVerify = Reader.Value; 
							}break;
						}
					}break;
				}
			}
			fs.Close();


			// The signature is base64 text, and the signed bytes are the UTF-8 form of the
			// LicenseData markup.
			byte[] SignedData = Convert.FromBase64String(LicenseVerify);
			UTF8Encoding Encoder = new UTF8Encoding();

			byte[] BlobKey = Convert.FromBase64CharArray(THEPEER.ToCharArray(), 0, THEPEER.Length);

			// Verify the data.
			if (VerifySignedHash(Encoder.GetBytes(LicenseData), SignedData, BlobKey)==true)
			{
				ValidKey = true;
			}
			else
			{
				ValidKey = false;
			}

		}

		private bool VerifySignedHash(byte[] DataToVerify, byte[] SignedData, byte[] Key)
		{
			// Create a new instance of RSACryptoServiceProvider using the 
			// key from the CSP blob.
			RSACryptoServiceProvider	RSAalg = new RSACryptoServiceProvider();
			// The key is a CSP blob. VerifyData must use the same hash (SHA1) the signer used, or
			// every key fails.
			RSAalg.ImportCspBlob(Key);

			// Verify the data using the signature.  Pass a new instance of SHA1CryptoServiceProvider
			// to specify the use of SHA1 for hashing.
			return(RSAalg.VerifyData(DataToVerify, new SHA1CryptoServiceProvider(), SignedData));
		}
		#endregion

		public	bool IsValid
		{
			get { return ValidKey; }
		}
	}
}
