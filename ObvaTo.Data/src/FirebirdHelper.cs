/*
 * Holds fixed connection settings for a local Firebird database and, on Windows, checks the
 * registry to see whether a Firebird server is installed. The database path is chosen once, when
 * the type is first initialized, from the platform check. Detection throws
 * PlatformNotSupportedException on any other platform.
 */
using Microsoft.Win32;
using System;
using System.Linq;

namespace ObvaTo.Data
{
    public class FirebirdHelper
    {
        public const string User = "SYSDBA";
        public const string UserPassword = "<firebird-password>";
        /// <summary>
        /// Set once at type initialization: on Windows the file sits under the common application
        /// data folder, and elsewhere it is a fixed absolute path.
        /// </summary>
        public static readonly string Database = VspGlobal.IsWindows() 
            ? VspUtils.CombinePath(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Galleza", "ObvaTo Db Firebird", "ObvaTo.fdb") 
            : "/firebird/data/ObvaTo.fbd";

        public static bool FindInstalledInstance()
        {
            if (OperatingSystem.IsWindows() == true)
            {

                // Both registry views are searched so that 64-bit and 32-bit installs are both
                // found. The first marker found returns true, and false comes only after both
                // views lack both markers.
                foreach (RegistryView rv in new RegistryView[] { RegistryView.Registry64, RegistryView.Registry32 })
                {
                    using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, rv))
                    {
                        using (RegistryKey rkUninstall = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
                        {
                            if (rkUninstall != null)
                            {
                                // Get display names for all applications
                                string[] subkeyNames = rkUninstall.GetSubKeyNames();
                                // Matches any uninstall entry whose key name begins with the
                                // server prefix, so install entries with different suffixes all
                                // count.
                                if (subkeyNames.Any(it => it.StartsWith("FBDBServer")) == true)
                                {
                                    return true;
                                }
                            }
                        }

                        using (RegistryKey rkFirebird = hklm.OpenSubKey(@"SOFTWARE\Firebird Project"))
                        {
                            if (rkFirebird != null)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                throw new PlatformNotSupportedException();
            }

            return false;
        }

    }
}
