/*
 * Holds fixed PostgreSQL connection settings and, on Windows, uses the registry's uninstall
 * entries to detect a PostgreSQL install and to locate an executable shipped with PostgreSQL or
 * pgAdmin. GetAppInfos gathers every existing copy of the named file from matching entries in both
 * registry views, each with the product version read from the file. FindApplication sorts those
 * copies and returns the newest. Both lookups throw PlatformNotSupportedException on other
 * platforms.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace ObvaTo.Data
{
    public static class PostgreSqlHelper
    {
        public const string User = "postgres";
        public const string UserPassword = "<postgres-password>";
        public const string Database = "ObvaTo";

        /// <summary>
        /// Pairs an uninstall key-name prefix with a format pattern in which {0} is the install
        /// location and {1} is the requested file name.
        /// </summary>
        private class FindInfo
        {
            public string Start { get; set; }
            public string Pattern { get; set; }
        }

        /// <summary>
        /// One candidate file found on disk, together with its parsed product version, which is
        /// used for sorting.
        /// </summary>
        private class AppInfo
        {
            public string Path { get; set; }

            public Version Version { get; set; }
        }


        public static bool FindInstalledInstance()
        {
            if (OperatingSystem.IsWindows() == true)
            {

                // Checks the 64-bit view first, then the 32-bit view, and returns on the first
                // uninstall entry whose name begins with the prefix.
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
                                if (subkeyNames.Any(it => it.StartsWith("Postgre")) == true)
                                {
                                    return true;
                                }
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

        public static string FindApplication(string name)
        {
            // Sorts candidates by version, newest first, and returns that path, or null when none
            // were found. The sort is stable, so among equal versions the candidate found first
            // wins, which puts 64-bit view entries ahead of 32-bit ones.
            return GetAppInfos(name).OrderByDescending(it => it.Version).Select(it => it.Path).FirstOrDefault();
        }

        private static List<AppInfo> GetAppInfos(string name)
        {
            List<AppInfo> result = new List<AppInfo>();
            if (OperatingSystem.IsWindows() == true)
            {
                // PostgreSQL server entries keep their tools in a bin folder and pgAdmin entries
                // keep them in a runtime folder, so each prefix gets its own path pattern.
                List<FindInfo> findInfos = new List<FindInfo>()
                {
                    new FindInfo() { Start = "Postgre", Pattern = @"{0}\bin\{1}" },
                    new FindInfo() { Start = "pgAdmin", Pattern = @"{0}\runtime\{1}" }
                };

                foreach (RegistryView rv in new RegistryView[] { RegistryView.Registry64, RegistryView.Registry32 })
                {
                    using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, rv))
                    {
                        using (RegistryKey rkUninstall = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
                        {
                            foreach (string subkeyName in rkUninstall.GetSubKeyNames())
                            {
                                foreach (var findInfo in findInfos)
                                {
                                    if (subkeyName.StartsWith(findInfo.Start) == true)
                                    {
                                        using (RegistryKey rkApp = rkUninstall.OpenSubKey(subkeyName))
                                        {
                                            string value = (string)rkApp.GetValue("InstallLocation");
                                            // An entry without an InstallLocation gives no folder
                                            // to build a path from, so it is skipped.
                                            if (value == null)
                                            {
                                                continue;
                                            }

                                            // For example, an install location of C:\PG with the
                                            // name pg_dump.exe gives C:\PG\bin\pg_dump.exe under
                                            // the PostgreSQL pattern.
                                            string path = String.Format(findInfo.Pattern, value, name);
                                            // Only files that exist are kept, so an entry whose
                                            // folder lacks the requested tool adds no candidate.
                                            if (File.Exists(path) == false)
                                            {
                                                continue;
                                            }

                                            var fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(path);
                                            Version version;
                                            // Version.TryParse accepts only two to four
                                            // dot-separated numbers. A product version with extra
                                            // text fails to parse, and that file is left out of
                                            // the candidates.
                                            if (fileVersionInfo.ProductVersion != null && Version.TryParse(fileVersionInfo.ProductVersion, out version) == true)
                                            {
                                                result.Add(new AppInfo()
                                                {
                                                    Path = path,
                                                    Version = version,
                                                });
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            else
            {
                throw new PlatformNotSupportedException();
            }

            return result;
        }

    }
}
