/*
 * Holds installation-wide settings: install path, log level, instance id, installed components and
 * internal flags. On Windows these come from the product's uninstall key in the 64-bit
 * LocalMachine registry view, and on Linux from an XML file named RegistrySettings.cfg. Load
 * resets the members to defaults and then dispatches by platform, and Save dispatches the same
 * way. Both throw PlatformNotSupportedException on any other platform. Failures inside the
 * platform methods are caught and returned as false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo
{
    public class VspRegistrySettings
    {
        /// <summary>
        /// Applies the same defaults that Load resets to, so a new instance is usable before any
        /// Load.
        /// </summary>
        public VspRegistrySettings()
        {
            InitData();
        }

        /// <summary>
        /// Neither InitData nor the Windows load sets this, so it keeps its value until the Linux
        /// load reads it.
        /// </summary>
        public Version ProductVersion { get; set; }

        public string InstallPath {get; set;}

        public VspLogMessageTypeEnum LogLevel { get; set; }

        public Guid? InstanceId { get; set;}

        public SetupComponent InstallComponents { get; set;}

        public HashSet<string> InternalFlags { get; set; } = new HashSet<string>();

        private void InitData()
        {
            InstallPath = null;
            LogLevel = VspLogMessageTypeEnum.Error;
            InstanceId = null;
            InstallComponents = SetupComponent.None;
            InternalFlags.Clear();
        }

        public bool Load()
        {
            // Resetting first keeps values from an earlier load from surviving a failed one.
            // Members read before a failure stay set.
            InitData();
            if (VspGlobal.IsWindows()) return LoadWindows();
            if (VspGlobal.IsLinux()) return LoadLinux();
            throw new PlatformNotSupportedException();
        }

        private bool LoadWindows()
        {
            try
            {
                using (Microsoft.Win32.RegistryKey hive = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64))
                {
                    using (Microsoft.Win32.RegistryKey key = hive.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\ObvaTo"))
                    {
                        // A missing key means the product is not registered in this view, and Load
                        // returns false.
                        if (key == null) 
                        {
                            return false;
                        }

                        string s;
                        s = (string)key.GetValue("DisplayName");
                        if (String.IsNullOrWhiteSpace(s)) return false;
                        // The display name must begin with a fixed prefix, otherwise the key is
                        // rejected.
                        if (!s.StartsWith("Взлет СП 4")) return false;

                        InstallPath = (string)key.GetValue("InstallLocation");
                        if (String.IsNullOrWhiteSpace(InstallPath)) return false;
                            
                        // A missing value defaults to Error. An unparseable name throws, which the
                        // catch turns into false.
                        LogLevel = (VspLogMessageTypeEnum) Enum.Parse(typeof(VspLogMessageTypeEnum), (string)key.GetValue("Settings: LogLevel", VspLogMessageTypeEnum.Error.ToString()));
                        s = (string)key.GetValue("Setup: Components");
                        if (String.IsNullOrWhiteSpace(s)) return false;

                        // Components are semicolon-separated names. Entries for which TryParse
                        // returns null are skipped, and the rest are ORed into InstallComponents,
                        // so two valid names set both flags.
                        foreach (object comp in s.ToString().Split(';', StringSplitOptions.RemoveEmptyEntries).Select(n => VspCommonHelper.TryParse<SetupComponent>(n, false)).Where(comp => comp != null) ) 
                        {
                            this.InstallComponents |= (SetupComponent)comp;
                        }

                        s = (string)key.GetValue("Setup: Instance Id");
                        if (String.IsNullOrWhiteSpace(s)) return false;
                        Guid instanceId;
                        // Only the hyphenated "D" format is accepted. Any other form, for example
                        // braces, returns false.
                        if (Guid.TryParseExact(s.ToString(), "D", out instanceId))
                        {
                            InstanceId = instanceId;
                        }
                        else
                        {
                            return false;
                        }

                        s = (string)key.GetValue("Setup: Internal Flags");
                        // The flags are optional. Without the value, the empty set from InitData
                        // remains.
                        if (s != null)
                        {
                            this.InternalFlags = s.ToString()
                                                    .Split(';', StringSplitOptions.RemoveEmptyEntries)
                                                    .ToHashSet();
                        }

                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        private bool LoadLinux()
        {
            try
            {
                string filePath = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Bin, VspPathStoreEnum.RegistrySettings), "RegistrySettings.cfg");
                if (!File.Exists(filePath)) return false;

                XElement root = XElement.Load(filePath);
                if (root.Name != "RegistrySettings") return false;

                // Every element is required here. A missing one causes a NullReferenceException,
                // so the load returns false.
                ProductVersion = Version.Parse(root.Element("ProductVersion").Value);
                // Enum.Parse accepts the numeric text that SaveLinux writes for LogLevel, as well
                // as member names.
                LogLevel = (VspLogMessageTypeEnum) Enum.Parse(typeof(VspLogMessageTypeEnum), root.Element("LogLevel").Value);
                InstanceId = Guid.ParseExact(root.Element("InstanceId").Value, "D");

                InternalFlags = root.Element("InternalFlags").Value
                                        .ToString()
                                        .Split(';', StringSplitOptions.RemoveEmptyEntries)
                                        .ToHashSet();

                InstallPath = root.Element("InstallPath").Value;
                // Components are stored as the enum's integer value, matching the (int) cast in
                // SaveLinux.
                InstallComponents = (SetupComponent) int.Parse(root.Element("InstallComponents").Value);
                
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        private bool SaveLinux()
        {
            try 
            {
                // ProductVersion.ToString(4) throws when the version is null or has fewer than
                // four components, so the save returns false before anything is written.
                XElement root = new XElement("RegistrySettings",
                        new XElement("ProductVersion", ProductVersion.ToString(4)),
                        new XElement("LogLevel", (int)LogLevel),
                        new XElement("InstanceId", InstanceId?.ToString("D")),
                        new XElement("InternalFlags", String.Join(";", InternalFlags)),
                        new XElement("InstallPath", InstallPath),
                        new XElement("InstallComponents", (int)InstallComponents)
                    );

                string configFolder = VspGlobal.GetPath(VspPathEnum.Bin, VspPathStoreEnum.RegistrySettings);
                // Unlike the user configuration, the folder is created here when it does not exist
                // yet.
                if (!Directory.Exists(configFolder))
                {
                    Directory.CreateDirectory(configFolder);
                }

                string configFilePath = VspUtils.CombinePath(configFolder, "RegistrySettings.cfg");

                root.Save(configFilePath, SaveOptions.None);

                return true;
            }
            catch(Exception )
            {
                return false;
            }
        }

        public bool Save()
        {
            if (VspGlobal.IsWindows()) return SaveWindows();
            if (VspGlobal.IsLinux()) return SaveLinux();
            throw new PlatformNotSupportedException();
        }

        private bool SaveWindows()
        {
            try 
            {
                using (Microsoft.Win32.RegistryKey hive = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64))
                {
                    using (Microsoft.Win32.RegistryKey key = hive.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\ObvaTo", true))
                    {
                        // Only the log level is written on Windows. If the key is absent, nothing
                        // is written and the method still returns true. Opening the key for
                        // writing without enough rights throws, and the method returns false.
                        key?.SetValue("Settings: LogLevel", LogLevel.ToString());
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
