/*
 * Keeps installer settings across a reboot in a small XML file inside a subfolder of the system
 * temp folder. Save writes the current property values and Load fills an instance back from that
 * file. The static RemoveFile deletes the file. All three use the same folder path, which the
 * static constructor works out once. Enums are written by name, except the platform, which is
 * written as its integer value.
 */
using System;

using System.IO;

using ObvaTo;

using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Guardant;
using ObvaTo.Data;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml.Linq;

namespace ObvaTo.Update.Setup
{
    public class ObvaToRebootInfo
    {
        /// <summary>
        /// Load compares the file's root element to this name and rejects any file whose root
        /// differs.
        /// </summary>
        private const string rootName = "PelteniaSpRebootInfo";
        private const string fileName = "PelteniaSpRebootInfo.txt";
        private static string tempPath;

        /// <summary>
        /// If GetTempPath throws here, the language turns it into a TypeInitializationException, so
        /// the first use of the class fails, including the static RemoveFile.
        /// </summary>
        static ObvaToRebootInfo()
        {
            tempPath = GetTempPath();
        }

        public SetupComponent Components { get; set; }
        public string InstallServerDb { get; set; }

        public RebootReasonEnum RebootReason { get; set; }
        public string InstallPath { get; set; }
        public string StartLinkPath { get; set; }
        public bool CreateStartPathLinks { get; set; }
        public bool CreateDesktopLinks { get; set; }
        public PlatformTypeEnum PrefferedPlatform { get; set; }

        /// <summary>
        /// Save writes this into the root's Version attribute as "1.0".
        /// </summary>
        private Version Version = new Version(1, 0);


        /// <summary>
        /// Creates the folder if needed and replaces any earlier file, because XElement.Save
        /// overwrites the target.
        /// </summary>
        public void Save()
        {
            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }

            XElement xEl = new XElement(rootName);
            xEl.Add(new XAttribute("Version", Version.ToString()));
            xEl.Add(new XElement("Components", Components.ToString()));
            xEl.Add(new XElement("InstallServerDb", InstallServerDb));

            xEl.Add(new XElement("RebootReason", RebootReason.ToString()));
            xEl.Add(new XElement("InstallPath", InstallPath));
            xEl.Add(new XElement("StartLinkPath", StartLinkPath));
            xEl.Add(new XElement("CreateStartPathLinks", CreateStartPathLinks.ToString()));
            xEl.Add(new XElement("CreateDesktopLinks", CreateDesktopLinks.ToString()));
            // Written as a number, so a platform value of 2 is saved as "2" and read back through
            // Int32.Parse.
            xEl.Add(new XElement("PrefferedPlatform", ((int)PrefferedPlatform).ToString()));

            xEl.Save(tempPath + fileName);
        }


        /// <summary>
        /// Returns false when the file is absent, has another root or fails to parse, and true
        /// otherwise.
        /// </summary>
        public bool Load()
        {
            try
            {
                if (!File.Exists(tempPath + fileName))
                {
                    return false;
                }

                XElement xEl = XElement.Load(tempPath + fileName);

                if (xEl.Name != rootName)
                {
                    return false;
                }

                XElement xE = null;

                // An element missing from the file leaves that property at its current value
                // instead of resetting it.
                if ((xE = xEl.Element("Components")) != null)
                {
                    // Enum.Parse reads back the name text that Components.ToString() wrote in
                    // Save.
                    Components = (SetupComponent)Enum.Parse(typeof(SetupComponent), xE.Value);
                }

                if ((xE = xEl.Element("InstallServerDb")) != null)
                {
                    InstallServerDb = xE.Value;
                }

                if ((xE = xEl.Element("RebootReason")) != null)
                {
                    RebootReason = (RebootReasonEnum)Enum.Parse(typeof(RebootReasonEnum), xE.Value);
                }

                if ((xE = xEl.Element("InstallPath")) != null)
                {
                    InstallPath = xE.Value;
                }

                if ((xE = xEl.Element("StartLinkPath")) != null)
                {
                    StartLinkPath = xE.Value;
                }

                if ((xE = xEl.Element("CreateStartPathLinks")) != null)
                {
                    CreateStartPathLinks = Boolean.Parse(xE.Value);
                }

                if ((xE = xEl.Element("CreateDesktopLinks")) != null)
                {
                    CreateDesktopLinks = Boolean.Parse(xE.Value);
                }

                if ((xE = xEl.Element("PrefferedPlatform")) != null)
                {
                    PrefferedPlatform = (PlatformTypeEnum)Int32.Parse(xE.Value);
                }

                return true;
            }
            catch
            {
                // Any exception ends the load here, but properties assigned before the failing
                // element keep their new values.
                return false;
            }
        }

        /// <summary>
        /// Static, so it can remove the saved state without loading it first; it does nothing if
        /// the file is absent.
        /// </summary>
        public static void RemoveFile()
        {
            if (File.Exists(tempPath + fileName))
            {
                File.Delete(tempPath + fileName);
            }
        }

        private static string GetTempPath()
        {
            string result = Path.GetTempPath();

            // Fails the type's initialisation when the system reports no usable temp folder.
            if (StringHelper.IsNullOrWhiteSpace(result) || !Directory.Exists(result))
            {
                throw new Exception("Не удалось определить временный каталог.");
            }

            // Saved state goes in a ObvaTo4 subfolder of the system temp folder, not in the temp
            // folder itself.
            return VspUtils.NormalizePath(VspUtils.CombinePath(result, "ObvaTo4"), true);
        }
    }


}
