using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ObvaTo.Update.Setup
{
    /// <summary>
    /// Файлы дистрибутива: снятие пометки "загружено из Интернета" (поток Zone.Identifier файлов NTFS; вне Windows таких потоков нет).
    /// </summary>
    internal static class FileSystem
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DeleteFile(string name);

        public static void DeleteZoneStreams(string path)
        {
            if (!OperatingSystem.IsWindows() || !Directory.Exists(path)) return;
            foreach (var file in DirectoryHelper.GetFilesSafe(path, "*", SearchOption.AllDirectories))
                DeleteFile(file + ":Zone.Identifier");
        }
    }
}
