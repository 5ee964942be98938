using System;

using ObvaTo.Data;
using ObvaTo.Services;


namespace ObvaTo.Drivers
{
    /// <summary>
    /// Вспомогательные функции для работы с адаптерами
    /// </summary>
    public static class AdapterHelper
    {
        /// <summary>
        /// This is the separator between the fields of an adapter file name.
        /// </summary>
        private readonly static char[] Plus = new char[] { '+' };

        /// <summary>
        /// Получить данные файла журнала событий
        /// </summary>
        /// <param name="filePath">Полный путь к файлу</param>
        /// <returns>Данные файла журнала событий</returns>
        public static AdapterFile GetAdapterFile(string filePath)
        {
            // Extensions are tested in a fixed order, and the first match wins; an unknown
            // extension returns null.
            if (AdapterFile.IsAsdExtention(filePath))
            {
                return new AsdvFile();
            }
            else if (AdapterFile.IsAstExtention(filePath))
            {
                return new AstFile();
            }
            else if (AdapterFile.IsAsdpExtention(filePath))
            {
                return new AsdpFile();
            }
            return null;
        }

        /// <summary>
        /// Получить идентификатор ячейки из имени файла
        /// </summary>
        /// <param name="filePath">Полный путь к файлу</param>
        /// <returns>Идентификатор ячейки Equip</returns>
        public static int GetEquipIdFromNameFile(string filePath)
        {
            // The whole path is split, so a '+' in a directory name also creates segments.
            string[] splits = filePath.Split(Plus, StringSplitOptions.RemoveEmptyEntries);
            if (splits != null && splits.Length > 0)
            {
                int id;
                foreach (string s1 in splits)
                {
                    // Only segments that begin with a capital "E" and have at least one more
                    // character are considered.
                    if (s1.Length < 2 || !s1.StartsWith("E"))
                    {
                        continue;
                    }

                    // A segment such as "E12.asd" fails int.TryParse and is skipped, so the id is
                    // found only when the segment is purely numeric after "E".
                    if (int.TryParse(s1.Substring(1), out id))
                    {
                        // Id 0 is skipped, and 0 is returned to mean that no id was found.
                        if (id == 0)
                        {
                            continue;
                        }
                        return id;
                    }
                }
            }

            return 0;
        }
    }
}
