using System;
using System.IO;
using System.Linq;

namespace ObvaTo
{
    /// <summary>
    /// Операции с папками, которые не бросают исключений.
    /// </summary>
    public static class DirectoryHelper
    {
        /// <summary>
        /// Файлы папки; пустой массив, если папки нет или она недоступна. Шаблон может быть списком через '|' ("*.xlsx|*.xls").
        /// </summary>
        public static string[] GetFilesSafe(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            try
            {
                return Directory.Exists(path) ? searchPattern.Split('|').SelectMany(pattern => Directory.GetFiles(path, pattern, searchOption)).Distinct().ToArray() : new string[0];
            }
            catch
            {
                return new string[0];
            }
        }

        public static string[] GetDirectoriesSafe(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            try
            {
                return Directory.Exists(path) ? Directory.GetDirectories(path, searchPattern, searchOption) : new string[0];
            }
            catch
            {
                return new string[0];
            }
        }

        /// <summary>
        /// true, если папка есть или создана.
        /// </summary>
        public static bool TryCreate(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// true, если папки нет или она удалена.
        /// </summary>
        public static bool TryDelete(string path, bool recursive)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, recursive);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Папка файла; null для неверного пути.
        /// </summary>
        public static string GetDirectoryNameSafe(string path)
        {
            try
            {
                return Path.GetDirectoryName(path);
            }
            catch
            {
                return null;
            }
        }
    }
}
