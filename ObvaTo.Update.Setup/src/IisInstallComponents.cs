// Stand-in for the installation of the Windows IIS features (a host program, not written here): reports them absent and installs nothing.
namespace ObvaTo.Update.Setup
{
    internal static class IisInstallComponents
    {
        public static bool Check() => false;
        public static bool Install() => false;
        public static void InstallASPNET40() { }
    }
}
