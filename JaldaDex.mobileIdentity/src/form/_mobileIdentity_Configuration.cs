/*
 * Loads and saves one settings object, held in a static field, as XML in a file named
 * mobileIdentity.config beside the executing assembly. The static constructor works out the file
 * path from the assembly's CodeBase, then either reads the existing file or falls back to
 * defaults. Save writes the current Configuration back over that file with the same XmlSerializer
 * type.
 */
using System;

using System.Reflection;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml;
using System.Xml.Serialization;

using JaldaDex.mobileIdentity;

namespace JaldaDex.mobileIdentity.form
{
    public class mobileIdentityConfigManager
    {
        public static mobileIdentityConfig Configuration;
        public static string FilePath;
        public static string ApplicationPath;

        static mobileIdentityConfigManager()
        {
            FilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase), "mobileIdentity.config");
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                // CodeBase is a URI, so the directory name keeps a "file:\" prefix (on Windows) or a
                // "file:" prefix (under Mono) that would make the path unusable; on Windows CE the
                // prefix is left in place.
                FilePath = FilePath.Replace(@"file:\", "").Replace("file:", "");
            }

            ApplicationPath = Path.GetDirectoryName(FilePath);

            // When the file is missing, defaults are used and no file is written until Save is
            // called.
            if (File.Exists(FilePath))
            {
                Open();
            }
            else
            {
                Configuration = new mobileIdentityConfig();
            }

        }

        public static void Open()
        {
            FileStream FSContainer = File.Open(FilePath, FileMode.Open, FileAccess.Read);
            XmlSerializer XMLSerialize = new XmlSerializer(typeof(mobileIdentityConfig));

            XmlReaderSettings ReaderSettings = new XmlReaderSettings();
            // Prohibiting DTDs and clearing the resolver keeps the reader from fetching external
            // resources; a file containing a DOCTYPE makes Deserialize throw.
            ReaderSettings.DtdProcessing = DtdProcessing.Prohibit;
            ReaderSettings.XmlResolver = null;
            XmlReader Reader = XmlReader.Create(FSContainer, ReaderSettings);

            // The finally closes both reader and stream even when deserialization fails;
            // Configuration then keeps its previous value, and a failure during the static
            // constructor surfaces as a TypeInitializationException.
            try
            {
                Configuration = (mobileIdentityConfig)XMLSerialize.Deserialize(Reader);
            }
            finally
            {
                Reader.Close();
                FSContainer.Close();
            }
        }

        public static void Save()
        {
            // File.Create truncates any existing file before the new XML is written.
            FileStream FSContainer = File.Create(FilePath);
            XmlSerializer XMLSerialize = new XmlSerializer(typeof(mobileIdentityConfig));
            XMLSerialize.Serialize(FSContainer, Configuration);
            FSContainer.Close();
        }

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "JaldaDex.mobileIdentity")]
    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false, Namespace = "JaldaDex.mobileIdentity")]
    public class mobileIdentityConfig
    {
        public string LastFileName;
        public int TimeOutInterval;
        public int TimeOutAfter;
        public bool TimeOutOn;
        public DefaultFolderType DefaultFolder;
        public string DefaultFolderPath;

        /// <summary>
        /// XmlSerializer also calls this constructor, so elements absent from a saved file keep
        /// these default values.
        /// </summary>
        public mobileIdentityConfig()
        {
            TimeOutInterval = 1000;
            TimeOutAfter = 60;
            TimeOutOn = true;
            DefaultFolder = DefaultFolderType.Default;
        }
    }
}
