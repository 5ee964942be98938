using System;
using System.Runtime.InteropServices;

namespace ObvaTo.Win
{
    /// <summary>
    /// Вызовы оболочки Windows, которые делает установка. Где user32/shell32 нет (Mono вне Windows), вызов ничего не делает.
    /// </summary>
    public static class ObvaToWin32
    {
        private const int SC_CLOSE = 0xF060;
        private const int MF_BYCOMMAND = 0x0000;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int SHCNE_ASSOCCHANGED = 0x08000000;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern bool RemoveMenu(IntPtr hMenu, int uPosition, int uFlags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName);

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int Left, Top, Right, Bottom; }

        /// <summary>Убирает пункт "Закрыть" из системного меню окна.</summary>
        public static void HideCloseButton(IntPtr handle)
        {
            if (!OperatingSystem.IsWindows()) return;
            var menu = GetSystemMenu(handle, false);
            if (menu != IntPtr.Zero) RemoveMenu(menu, SC_CLOSE, MF_BYCOMMAND);
        }

        /// <summary>Путь особой папки оболочки.</summary>
        public static string GetSpecialFolderLocation(CSIDL csidl)
        {
            return Environment.GetFolderPath((Environment.SpecialFolder)(int)csidl);
        }

        /// <summary>Сообщает оболочке, что ярлыки и сопоставления файлов изменились.</summary>
        public static void SHChangeNotify()
        {
            if (!OperatingSystem.IsWindows()) return;
            SHChangeNotify(SHCNE_ASSOCCHANGED, 0, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>Проводит "мышью" по области уведомлений, чтобы исчезли значки завершенных процессов.</summary>
        public static void RefreshTrayArea()
        {
            if (!OperatingSystem.IsWindows()) return;
            var tray = FindWindowEx(IntPtr.Zero, IntPtr.Zero, "Shell_TrayWnd", null);
            tray = FindWindowEx(tray, IntPtr.Zero, "TrayNotifyWnd", null);
            tray = FindWindowEx(tray, IntPtr.Zero, "SysPager", null);
            tray = FindWindowEx(tray, IntPtr.Zero, "ToolbarWindow32", null);
            if (tray == IntPtr.Zero || !GetClientRect(tray, out RECT rect)) return;
            for (int x = 0; x < rect.Right; x += 5)
                for (int y = 0; y < rect.Bottom; y += 5)
                    SendMessage(tray, WM_MOUSEMOVE, IntPtr.Zero, (IntPtr)((y << 16) + x));
        }
    }
}
