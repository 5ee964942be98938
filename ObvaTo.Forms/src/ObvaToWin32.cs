using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Windows calls the client's windows make (hiding the close button of a window that must not be
    /// closed, starting a process as another user).
    /// </summary>
    internal static class ObvaToWin32
    {
        private const int SC_CLOSE = 0xF060;
        private const int MF_BYCOMMAND = 0x0000;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern bool RemoveMenu(IntPtr hMenu, int uPosition, int uFlags);

        /// <summary>Removes "Close" from the window's system menu (this greys out its close button).
        /// Where user32 is missing (Mono outside Windows) the window keeps its button.</summary>
        public static void HideCloseButton(IntPtr handle)
        {
            try
            {
                var menu = GetSystemMenu(handle, false);
                if (menu != IntPtr.Zero)
                    RemoveMenu(menu, SC_CLOSE, MF_BYCOMMAND);
            }
            catch (DllNotFoundException) { }
            catch (EntryPointNotFoundException) { }
        }

        /// <summary>Starts a program as the given (domain) user.</summary>
        public static Process StartProcess(string fileName, string arguments, string domain, string user, string password)
        {
            var securePassword = new SecureString();
            foreach (var c in password ?? "")
                securePassword.AppendChar(c);
            var info = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                Domain = domain,
                UserName = user,
                Password = securePassword,
                LoadUserProfile = true
            };
            return Process.Start(info);
        }
    }
}
