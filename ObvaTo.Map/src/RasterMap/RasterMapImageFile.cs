/*
 * Caches map image bytes as files in a Temp folder next to the application's parent directory and
 * reads them back. The static constructor fixes that folder once. SaveData creates the folder if
 * needed, clears a read-only flag on an existing file and overwrites it, reporting any failure as
 * false. LoadData returns null when the file is absent, unreadable or its hash differs from the
 * given one. LoadDataFromBase instead reads the bytes from a database record by id.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Map.RasterMap
{
    public static class RasterMapImageFile
    {
        /// <summary>
        /// Runs once before first use; for a startup path C:\App\bin the folder becomes
        /// C:\App\Temp.
        /// </summary>
        static RasterMapImageFile()
        {
            FilePath = "";

            // Определение каталога сохранения загружаемых изображений карты
            FilePath = VspUtils.CombinePath(Directory.GetParent(Application.StartupPath).FullName, @"Temp");
        }

        /// <summary>Сохранить данные изображения карты</summary>
        public static bool SaveData(string Name, byte[] Data)
        {
            try
            {
                if (!(Directory.Exists(FilePath)))
                {
                    Directory.CreateDirectory(FilePath);
                }
                if (File.Exists(VspUtils.CombinePath(FilePath, Name)))
                {
                    FileAttributes attributes = File.GetAttributes(VspUtils.CombinePath(FilePath, Name));

                    if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        // XOR clears the flag only because the check above proved it set, e.g.
                        // ReadOnly|Archive becomes Archive, so the overwrite below is not refused.
                        attributes = attributes ^ FileAttributes.ReadOnly;
                        File.SetAttributes(VspUtils.CombinePath(FilePath, Name), attributes);
                    }
                }
                File.WriteAllBytes((VspUtils.CombinePath(FilePath, Name)), (Data));
                return true;
            }
            catch
            { return false; }

        }

        /// <summary>Загрузить данные изображения карты. Если указан хеш, то ставится условие сравнения полученного хеша с указанным и , только в этом случае, выводиться результат при совпадении</summary>
        public static byte[] LoadData(string Name, string HashMD5 = null)
        {
            if (File.Exists(VspUtils.CombinePath(FilePath, Name)))
            {
                try
                {
                    byte[] data = File.ReadAllBytes(VspUtils.CombinePath(FilePath, Name));
                    // With no expected hash any readable file is returned; otherwise the
                    // comparison is exact and case-sensitive, so callers must pass the same text
                    // form CryptHelper produces.
                    if (HashMD5 != null)
                    {
                        string Hash = CryptHelper.GetHashFromBytes(data);
                        if (HashMD5 != Hash)
                            return null;
                    }
                    return data;

                }
                catch
                { return null; }
            }
            else
                return null;
        }

        public static byte[] LoadDataFromBase(int ID)
        {
            // Takes the first DbFile whose Id matches; the local cache folder is not consulted.
            DbFile TableItem = VspClient.Default.CreateUnitOfWork(true).Query<DbFile>().Where(c => c.Id == ID).FirstOrDefault();
            return TableItem.Data;
        }

        /// <summary>
        /// Every method joins Name onto this path, so Name is relative to the cache folder.
        /// </summary>
        private static string FilePath;
    }
}
