/*
 * Keeps an ordered list of known SQL Server instance names with their logins, plus a list of
 * database names, and picks which configured instance is installed on the local Windows machine.
 * Installed instance names are read from the registry's InstalledInstances value in the 64-bit and
 * 32-bit views and merged into one list. FindInstalledInstance then matches that list against the
 * configured entries, scanning from the end. The static User, UserPassword and Database properties
 * read the last list entry, not the instance that was found.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public static class MsSqlHelper
    {
        /// <summary>
        /// Order matters: later entries have higher priority, both for FindInstalledInstance and
        /// for the Last-based properties below.
        /// </summary>
        public static List<MsSqlInstanceInfo> MsSqlInstances { get; private set; }

        public static List<string> DbNames { get; private set; }

        /// <summary>
        /// Last() throws InvalidOperationException if the list is empty; the public getter returns
        /// the list itself, so outside code can change it.
        /// </summary>
        public static string User { get => MsSqlInstances.Last().UserName; }

        public static string UserPassword { get => MsSqlInstances.Last().UserPassword; }

        public static string Database { get => DbNames.Last(); }

        /// <summary>
        /// Fills both lists before first use. The instance added last has the highest priority.
        /// </summary>
        static MsSqlHelper()
        {
            MsSqlInstances = new List<MsSqlInstanceInfo>();
            MsSqlInstances.Add(new MsSqlInstanceInfo("SP_FREE_REPORT", "sa", "<mssql-report-password>"));
            MsSqlInstances.Add(new MsSqlInstanceInfo("Galleza", "sa", "<mssql-password>"));


            DbNames = new List<string>();
            DbNames.Add("ObvaTo");
        }

        /// <summary>
        /// Поиск имен локальных экземпляров MSSQL сервера
        /// </summary>
        /// <returns></returns>
        public static List<string> GetLocalSqlServerInstanceNames()
        {
            List<string> localInstanceNames = new List<string>();
            if (OperatingSystem.IsWindows() == true)
            {
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey rk = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server"))
                {
                    if (rk != null)
                    {
                        // Get display names for all applications
                        object ov = rk.GetValue("InstalledInstances", null);
                        if (ov != null)
                        {
                            // InstalledInstances is a multi-string value, which the registry API
                            // returns as string[]; a value of any other type would make this cast
                            // throw.
                            string[] instances = (string[])ov;
                            localInstanceNames = new List<string>(instances);
                        }
                    }
                }

                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey rk = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server"))
                {
                    if (rk != null)
                    {
                        // Get display names for all applications
                        var ov = rk.GetValue("InstalledInstances", null);
                        if (ov != null)
                        {
                            string[] instances = (string[])ov;
                            // Adds only names not already taken from the 64-bit view. The check is
                            // case-sensitive, so two names that differ only in case are both kept.
                            foreach (string item in instances.Where(item => localInstanceNames.Contains(item) == false))
                            {
                                localInstanceNames.Add(item);
                            }
                        }
                    }
                }
            }
            else
            {
                throw new PlatformNotSupportedException();
            }

            return localInstanceNames;
        }

        /// <summary>
        /// Returns the highest-priority configured instance that is installed locally, or null if
        /// none is. For example, if both are installed, "Galleza" wins over "SP_FREE_REPORT".
        /// </summary>
        public static MsSqlInstanceInfo FindInstalledInstance()
        {
            // On platforms other than Windows, the lookup throws PlatformNotSupportedException,
            // and this method passes it on.
            List<string> instaceNames = GetLocalSqlServerInstanceNames();
            MsSqlInstanceInfo result = null;
            // Walks from the last entry down, so the first match is the highest-priority one; the
            // break keeps a lower entry from replacing it. Names are compared ignoring case under
            // the current culture.
            for (int i = MsSqlInstances.Count - 1; i >= 0; i--)
            {
                if (instaceNames.Any(it => String.Equals(it, MsSqlInstances[i].InstanceName,  StringComparison.CurrentCultureIgnoreCase) == true))
                {
                    result = MsSqlInstances[i];

                    break;
                }
            }

            return result;
        }

    }

    public class MsSqlInstanceInfo
    {
        public string InstanceName { get; private set; }
        public string UserName { get; private set; }
        public string UserPassword { get; private set; }

        public MsSqlInstanceInfo(string instanceName, string userName, string userPassword)
        {
            InstanceName = instanceName;
            UserName = userName;
            UserPassword = userPassword;
        }
    }
}
