/*
 * File access for map data: writing a byte array to a named file inside a directory, reading it
 * back with an optional hash check, and fetching the bytes of a DbFile record. SaveData and
 * LoadData report failure through their return value (false or null) instead of throwing. Both
 * build the path with VspUtils.CombinePath, so the same FilePath and Name address the same file.
 */
using DevExpress.Xpo;
using System.IO;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Вспомогательный класс для работы с файлами для карт
    /// </summary>
    public static class MapFileHelper
    {
        /// <summary>
        /// Сохранение данных в файл
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="Name"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static bool SaveData(string FilePath, string Name, byte[] Data)
        {
            try
            {
                // CreateDirectory also creates any missing parent directories.
                if (!Directory.Exists(FilePath))
                {
                    Directory.CreateDirectory(FilePath);
                }
                if(File.Exists(VspUtils.CombinePath(FilePath, Name)))
                {
                    FileAttributes attributes = File.GetAttributes(VspUtils.CombinePath(FilePath, Name));
                    // WriteAllBytes would throw on a read-only file, so the flag is cleared first.
                    // The XOR runs only when the bit is set, so it always removes ReadOnly and
                    // keeps other attributes such as Hidden.
                    if((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        attributes ^= FileAttributes.ReadOnly;
                        File.SetAttributes(VspUtils.CombinePath(FilePath, Name), attributes);
                    }
                }
                // Replaces any existing content. A null Data or any IO error ends in the catch and
                // yields false.
                File.WriteAllBytes(VspUtils.CombinePath(FilePath, Name), Data);
                return true;
            }
            catch
            { }
            return false;
        }

        /// <summary>
        /// Загрузка данных из файла
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="Name"></param>
        /// <param name="HashMD5"></param>
        /// <returns></returns>
        public static byte[] LoadData(string FilePath, string Name, string HashMD5 = null)
        {
            if (File.Exists(VspUtils.CombinePath(FilePath, Name)))
            {
                try
                {
                    byte[] res = File.ReadAllBytes(VspUtils.CombinePath(FilePath, Name));
                    // The file is accepted only if CryptHelper.GetHashFromBytes returns exactly
                    // this string. String != is ordinal and case-sensitive, so the expected hash
                    // must be formatted the same way.
                    if(HashMD5 != null)
                    {
                        string resHash = CryptHelper.GetHashFromBytes(res);
                        if (HashMD5 != resHash)
                        {
                            return null;
                        }
                    }
                    return res;
                }
                catch
                { }
            }
            return null;
        }

        /// <summary>
        /// Загрузка данных из DbFile
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        public static byte[] LoadDataFromBase(int ID, UnitOfWork session)
        {
            // Nothing is caught here. If no DbFile has this ID, FirstOrDefault yields null, and
            // reading Data throws NullReferenceException.
            return session.Query<DbFile>().Where(c => c.Id == ID).FirstOrDefault().Data;
        }
    }
}
