// Stand-in for the database servers' Windows installers that the full distribution carries (MS SQL Server Express, Firebird, PostgreSQL; host programs, not written here):
// no installer is run, the wizard is told to use an existing server.
using System.Collections.Generic;

namespace ObvaTo.Update.Setup
{
    internal class MsSqlInstanceInfo
    {
        public string InstanceName { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
    }

    internal static class DbServerInstaller
    {
        internal static bool AllowInstallServer(string name, out string errorMessage)
        {
            errorMessage = $"Установка сервера {name} этой программой установки недоступна. Установите сервер отдельно и выберите подключение к существующему серверу.";
            return false;
        }
    }

    internal static class MsSql
    {
        public static List<MsSqlInstanceInfo> DbConnections { get; } = new List<MsSqlInstanceInfo>();
        public static List<string> DbNames { get; } = new List<string>();
        public static bool AllowInstallServer(out string errorMessage) => DbServerInstaller.AllowInstallServer("Microsoft SQL Server", out errorMessage);
        public static bool InstallServer(MsSqlInstanceInfo instance) => false;
    }

    internal static class Firebird
    {
        public static bool AllowInstallServer(out string errorMessage) => DbServerInstaller.AllowInstallServer("Firebird", out errorMessage);
        public static bool InstallServer() => false;
    }

    internal static class PostgreSql
    {
        public static bool AllowInstallServer(out string errorMessage) => DbServerInstaller.AllowInstallServer("PostgreSQL", out errorMessage);
        public static bool InstallServer() => false;
    }
}
