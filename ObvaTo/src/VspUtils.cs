using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace ObvaTo
{
    /// <summary>
    /// Работа с путями и прочие служебные функции.
    /// </summary>
    public static class VspUtils
    {
        /// <summary>
        /// Разделитель папок текущей платформы.
        /// </summary>
        public static readonly char DirSeparator = Path.DirectorySeparatorChar;

        /// <summary>
        /// Все разделители папок, которые встречаются в путях ('/' и '\').
        /// </summary>
        public static readonly char[] DirSeparatorsAll = { '/', '\\' };

        #region Пути

        /// <summary>
        /// Склеивает части пути через разделитель текущей платформы; разделители внутри частей
        /// ('/' и '\') приводятся к нему же. Пустые части пропускаются.
        /// </summary>
        public static string CombinePath(params string[] parts)
        {
            var sb = new StringBuilder();
            foreach (var part in parts)
            {
                if (StringHelper.IsNullOrEmpty(part))
                {
                    continue;
                }

                var text = ReplaceSeparators(part);
                if (sb.Length > 0)
                {
                    if (sb[sb.Length - 1] != DirSeparator)
                    {
                        sb.Append(DirSeparator);
                    }
                    text = text.TrimStart(DirSeparator);
                }
                sb.Append(text);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Приводит разделители к разделителю платформы и оставляет в конце ровно один
        /// разделитель (addEndSeparator) или ни одного. Корень ("/", "C:\") не укорачивается.
        /// </summary>
        public static string NormalizePath(this string path, bool addEndSeparator = true)
        {
            if (path == null)
            {
                return null;
            }

            var result = ReplaceSeparators(path);
            var root = Path.GetPathRoot(result) ?? string.Empty;
            while (result.Length > root.Length && result[result.Length - 1] == DirSeparator)
            {
                result = result.Substring(0, result.Length - 1);
            }

            if (addEndSeparator && (result.Length == 0 || result[result.Length - 1] != DirSeparator))
            {
                result += DirSeparator;
            }
            return result;
        }

        /// <summary>
        /// Путь с разделителями '/'.
        /// </summary>
        public static string NormalizePathUnix(string path)
        {
            return path?.Replace('\\', '/');
        }

        public static string GetNormalisedFullPath(string path, bool addEndSeparator = true)
        {
            return NormalizePath(Path.GetFullPath(ReplaceSeparators(path)), addEndSeparator);
        }

        /// <summary>
        /// Сравнение путей без учета вида разделителей и конечного разделителя; без учета
        /// регистра на Windows.
        /// </summary>
        public static bool EqualsPath(string path1, string path2)
        {
            if (path1 == null || path2 == null)
            {
                return path1 == path2;
            }

            return string.Equals(NormalizePath(path1, false), NormalizePath(path2, false), PathComparison);
        }

        /// <summary>
        /// Сравнение путей после приведения к полному виду.
        /// </summary>
        public static bool EqualsFullPath(string path1, string path2)
        {
            if (path1 == null || path2 == null)
            {
                return path1 == path2;
            }

            return string.Equals(GetNormalisedFullPath(path1, false), GetNormalisedFullPath(path2, false), PathComparison);
        }

        private static StringComparison PathComparison => VspGlobal.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

        private static string ReplaceSeparators(string path)
        {
            return path.Replace('\\', DirSeparator).Replace('/', DirSeparator);
        }

        #endregion Пути

        #region Разное

        /// <summary>
        /// Именованный мьютекс одного экземпляра программы; null, если он уже занят.
        /// Вне Windows именованный мьютекс (Mono) виден только своему процессу, поэтому экземпляр
        /// держит блокировку файла во временной папке до своего завершения.
        /// </summary>
        public static Mutex CreateSingleMutex(string name)
        {
            name = name.Replace('\\', '_').Replace('/', '_');
            if (!VspGlobal.IsWindows())
            {
                var lockFile = new FileStream(Path.Combine(Path.GetTempPath(), name + ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                try
                {
                    lockFile.Lock(0, 1);
                }
                catch (IOException)
                {
                    lockFile.Dispose();
                    return null;
                }
                lock (SingleLocks)
                {
                    SingleLocks.Add(lockFile);
                }
                return new Mutex(true);
            }
            var mutex = new Mutex(true, name, out bool createdNew);
            if (!createdNew)
            {
                mutex.Dispose();
                return null;
            }
            return mutex;
        }

        private static readonly List<FileStream> SingleLocks = new List<FileStream>();

        public static string GetMachineName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Описания (Description) всех значений перечисления в порядке объявления.
        /// </summary>
        public static IEnumerable<string> GetDescriptions(Type enumType)
        {
            return Enum.GetValues(enumType).Cast<Enum>().Select(it => VspCommonHelper.GetDescription(it));
        }

        /// <summary>
        /// Стек вызова без кадров самого VspUtils.
        /// </summary>
        public static string BuildStackTraceString()
        {
            return new StackTrace(1, true).ToString();
        }

        #endregion Разное
    }
}
