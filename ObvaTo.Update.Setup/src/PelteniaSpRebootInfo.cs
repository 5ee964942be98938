/*
 * Saves and restores setup settings across a reboot in an XML file named RebootInfo.xml, kept in a
 * "vp-sp-update" folder under the user's temp directory. The static constructor fixes that folder
 * once for the whole type. Save writes the current property values to the file. Load reads them
 * back into an instance and reports success as a bool. RemoveFile deletes the file, and can be
 * called without creating an instance.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Xml;
using System.Xml.Linq;
using ObvaTo;


namespace ObvaTo.Update.Setup {
    public class PelteniaSpRebootInfo {
        /// <summary>
        /// Shared by every instance and set once by the static constructor. Save, Load and
        /// RemoveFile all build the same file path from it.
        /// </summary>
        private static string rebootInfoDirectory;
        /// <summary>
        /// Set to 1.0 by the constructor and written only as the root's Version attribute. Load
        /// never reads it back, so it does not reject files with another version.
        /// </summary>
        private Version version;
        private SetupComponent components;
        private string provider;
        private RebootReasonEnum rebootReason;
        private string installPath;
        private string startLinkPath;
        private bool createStartPathLinks;
        private bool createDesktopLinks;

        public SetupComponent Components {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return components;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                components = value;
            }
        }

        public string Provider {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return provider;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                provider = value;
            }
        }

        public RebootReasonEnum RebootReason {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return rebootReason;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                rebootReason = value;
            }
        }

        public string InstallPath {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return installPath;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                installPath = value;
            }
        }

        public string StartLinkPath {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return startLinkPath;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                startLinkPath = value;
            }
        }

        public bool CreateStartPathLinks {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return createStartPathLinks;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                createStartPathLinks = value;
            }
        }

        public bool CreateDesktopLinks {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return createDesktopLinks;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                createDesktopLinks = value;
            }
        }

        /// <summary>
        /// Runs before the type's first use. If GetRebootInfoDirectory throws, the type fails to
        /// initialize and every later use of the class throws TypeInitializationException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static PelteniaSpRebootInfo() {
            rebootInfoDirectory = GetRebootInfoDirectory();
        }

        /// <summary>
        /// Creates the folder first, because XElement.Save cannot write into a missing directory.
        /// IO or access errors are not caught here and reach the caller, unlike in Load.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save() {
            if (!Directory.Exists(rebootInfoDirectory))
                Directory.CreateDirectory(rebootInfoDirectory);
            // Root element is RebootInfo with one child per property. Load looks these names up,
            // so a renamed element is silently skipped on the next load.
            XElement xelement = new XElement((XName)"RebootInfo");
            xelement.Add((object)new XAttribute((XName)"Version", (object)this.version.ToString()));
            // Enum ToString writes the member name or names, which is the form Enum.Parse in Load
            // accepts.
            xelement.Add((object)new XElement((XName)"Components", (object)this.Components.ToString()));
            xelement.Add((object)new XElement((XName)"Provider", (object)this.Provider));
            xelement.Add((object)new XElement((XName)"RebootReason", (object)this.RebootReason.ToString()));
            xelement.Add((object)new XElement((XName)"InstallPath", (object)this.InstallPath));
            xelement.Add((object)new XElement((XName)"StartLinkPath", (object)this.StartLinkPath));
            xelement.Add((object)new XElement((XName)"CreateStartPathLinks", (object)this.CreateStartPathLinks.ToString()));
            xelement.Add((object)new XElement((XName)"CreateDesktopLinks", (object)this.CreateDesktopLinks.ToString()));
            // Overwrites any existing file.
            xelement.Save(rebootInfoDirectory + "\\RebootInfo.xml");
        }

        /// <summary>
        /// Returns false when the file is missing, the root is wrong, or anything throws. Elements
        /// that are present overwrite the matching properties in document order. A parse failure
        /// midway leaves the earlier properties already changed, so a false result can still mean a
        /// partly updated instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Load() {
            try {
                if (!File.Exists(rebootInfoDirectory + "\\RebootInfo.xml"))
                    return false;
                XmlReaderSettings settings = new XmlReaderSettings();
                // With DTD processing prohibited and no resolver, a file containing a DTD makes
                // reading throw, and the catch turns that into false.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                XElement xelement;
                using (XmlReader reader = XmlReader.Create(rebootInfoDirectory + "\\RebootInfo.xml", settings))
                    xelement = XElement.Load(reader);
                if (xelement.Name != (XName)"RebootInfo")
                    return false;
                // Each element is optional. A missing one leaves that property at its current
                // value rather than resetting it.
                XElement xelement1 = xelement.Element((XName)"Components");
                if (xelement1 != null) {
                    // Enum.Parse throws on an unknown name or an empty value. Example: a file
                    // holding a name that no longer exists in SetupComponent ends in false.
                    this.Components = (SetupComponent)Enum.Parse(typeof(SetupComponent), xelement1.Value);
                }
                XElement xelement2 = xelement.Element((XName)"Provider");
                if (xelement2 != null)
                    this.Provider = xelement2.Value;
                XElement xelement3 = xelement.Element((XName)"RebootReason");
                if (xelement3 != null)
                    this.RebootReason = (RebootReasonEnum)Enum.Parse(typeof(RebootReasonEnum), xelement3.Value);
                XElement xelement4 = xelement.Element((XName)"InstallPath");
                if (xelement4 != null)
                    this.InstallPath = xelement4.Value;
                XElement xelement5 = xelement.Element((XName)"StartLinkPath");
                if (xelement5 != null)
                    this.StartLinkPath = xelement5.Value;
                XElement xelement6 = xelement.Element((XName)"CreateStartPathLinks");
                if (xelement6 != null)
                    this.CreateStartPathLinks = bool.Parse(xelement6.Value);
                XElement xelement7 = xelement.Element((XName)"CreateDesktopLinks");
                if (xelement7 != null)
                    this.CreateDesktopLinks = bool.Parse(xelement7.Value);
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Does nothing when the file is already gone. An error from File.Delete itself still
        /// propagates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveFile() {
            if (!File.Exists(rebootInfoDirectory + "\\RebootInfo.xml"))
                return;
            File.Delete(rebootInfoDirectory + "\\RebootInfo.xml");
        }

        /// <summary>
        /// Concatenates without a separator and relies on Path.GetTempPath ending in one. Example:
        /// "C:\Temp\" gives "C:\Temp\vp-sp-update", and the file becomes
        /// "C:\Temp\vp-sp-update\RebootInfo.xml". It throws if the temp path is blank or does not
        /// exist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetRebootInfoDirectory()
        {
            string tempPath = Path.GetTempPath();
            if (StringHelper.IsNullOrWhiteSpace(tempPath) || !Directory.Exists(tempPath))
                throw new Exception("Не возможно получить путь временного каталога.");
            return tempPath + "vp-sp-update";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PelteniaSpRebootInfo() {
            version = new Version(1, 0);
        }
    }

}
