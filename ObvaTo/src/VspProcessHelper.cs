/*
 * Starts external programs through ProcessStartInfo, either without waiting (Run) or waiting for
 * exit with an optional timeout (Execute); it also stops running copies of a program and opens a
 * mailto: message. The string overloads build their start info with GetProcessStartInfo and pass
 * it to the ProcessStartInfo overloads. Those overloads turn start failures that IsCancelException
 * does not flag into a false result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ObvaTo
{
    /// <summary>
    /// Запуск внешних программ.
    /// </summary>
    public static class VspProcessHelper
    {
        public static ProcessStartInfo GetProcessStartInfo(string fileName, string arguments)
        {
            // A null arguments string becomes empty. The working directory is the program's own
            // folder, or empty when none is found, and an empty one makes the process inherit the
            // caller's current directory.
            return new ProcessStartInfo(fileName, arguments ?? string.Empty)
            {
                UseShellExecute = false,
                WorkingDirectory = DirectoryHelper.GetDirectoryNameSafe(fileName) ?? string.Empty
            };
        }

        /// <summary>
        /// Запускает программу (или открывает документ при useShellExecute) и не ждет ее;
        /// false, если запустить не удалось.
        /// </summary>
        public static bool Run(string fileName, string arguments = null, bool useShellExecute = false)
        {
            var startInfo = GetProcessStartInfo(fileName, arguments);
            // Overrides the false that GetProcessStartInfo sets, so a document or URL can be
            // opened through the shell.
            startInfo.UseShellExecute = useShellExecute;
            return Run(startInfo);
        }

        public static bool Run(ProcessStartInfo startInfo)
        {
            try
            {
                // Process.Start may return null when no new process is started; the using accepts
                // null and the method still returns true. Disposing the Process object releases
                // only the handle, not the running program.
                using (Process.Start(startInfo))
                {
                    return true;
                }
            }
            catch (Exception ex) when (!ex.IsCancelException())
            {
                return false;
            }
        }

        /// <summary>
        /// Запускает программу и ждет ее завершения; exitCode - код выхода.
        /// </summary>
        public static bool Execute(string fileName, string arguments, out int? exitCode)
        {
            return Execute(GetProcessStartInfo(fileName, arguments), out exitCode);
        }

        public static bool Execute(ProcessStartInfo startInfo, out int? exitCode)
        {
            // Timeout.Infinite (-1) makes WaitForExit wait without limit, so exitCode is set
            // whenever the start succeeds.
            return Execute(startInfo, System.Threading.Timeout.Infinite, false, out exitCode);
        }

        /// <summary>
        /// Ждет завершения не дольше millisecondsTimeout; если программа не завершилась, exitCode
        /// остается null, а при killOnTimeout программа снимается.
        /// </summary>
        public static bool Execute(ProcessStartInfo startInfo, int millisecondsTimeout, bool killOnTimeout, out int? exitCode)
        {
            exitCode = null;
            try
            {
                using (var process = Process.Start(startInfo))
                {
                    if (process == null)
                    {
                        return false;
                    }

                    // On timeout exitCode stays null but the method still returns true, so a null
                    // exit code is what marks a timeout.
                    if (process.WaitForExit(millisecondsTimeout))
                    {
                        exitCode = process.ExitCode;
                    }
                    else if (killOnTimeout)
                    {
                        process.Kill();
                    }
                    return true;
                }
            }
            catch (Exception ex) when (!ex.IsCancelException())
            {
                return false;
            }
        }

        /// <summary>
        /// Снимает запущенные экземпляры программы с указанным путем.
        /// </summary>
        public static void StopProcess(string filePath)
        {
            // Processes are looked up by bare name, e.g. "C:\Tools\app.exe" gives "app"; the
            // full-path check below keeps only instances started from that exact file.
            foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(filePath)))
            {
                using (process)
                {
                    try
                    {
                        if (VspUtils.EqualsFullPath(process.MainModule?.FileName, filePath))
                        {
                            process.Kill();
                            // Waiting after Kill means the process has exited by the time
                            // StopProcess returns.
                            process.WaitForExit();
                        }
                    }
                    catch (Exception ex) when (!ex.IsCancelException())
                    {
                        // The process has already exited or belongs to another user.
                    }
                }
            }
        }

        /// <summary>
        /// Открывает новое письмо в почтовой программе (mailto:).
        /// </summary>
        public static bool CreateNewEmailMessage(string to, string subject, IEnumerable<string> bodyLines)
        {
            var body = string.Join("\r\n", bodyLines ?? Enumerable.Empty<string>());
            // Subject and body are percent-encoded, so the CRLF between body lines becomes %0D%0A
            // and subject "a b" becomes "a%20b"; the recipient is appended as given.
            var uri = "mailto:" + to + "?subject=" + Uri.EscapeDataString(subject ?? string.Empty) + "&body=" + Uri.EscapeDataString(body);
            // Shell execution hands the mailto: URI to the handler registered for that scheme.
            return Run(new ProcessStartInfo(uri) { UseShellExecute = true });
        }
    }
}
