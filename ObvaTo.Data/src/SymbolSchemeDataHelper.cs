/*
 * Provides gzip compression helpers for byte arrays and a synchronization of symbol-scheme files
 * on disk into the database. Sync gathers files from the system library folder, and also from the
 * user library unless onlySystemScheme is set. It loads each file as a SymbolSchemeInfo, writes
 * new or changed schemes into DbSymbolScheme rows, and deletes rows that have no matching file.
 * All changes go into the caller's UnitOfWork, which the caller must commit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
  public static class SymbolSchemeDataHelper
  {
    public static byte[] Compress(this byte[] data)
    {
      return Compress(data, 0, data.Length);
    }
    public static byte[] Compress(this byte[] data, int index, int count)
    {
      using (MemoryStream inStream = new MemoryStream())
      {
        // The GZipStream is disposed before ToArray so that it writes its final block and trailer
        // into the memory stream; reading earlier would return truncated data.
        using (GZipStream gzs = new GZipStream(inStream, CompressionMode.Compress))
        {
          gzs.Write(data, index, count);		
        }
        return inStream.ToArray();
      }
    }

    public static byte[] Decompress(this byte[] data)
    {
      return Decompress(data, 0, data.Length);
    }
    public static byte[] Decompress(this byte[] data, int index, int count)
    {
      using (MemoryStream outStream = new MemoryStream())
      {
        using (MemoryStream inStream = new MemoryStream(data, index, count))
        {
          byte[] block = new byte[100];

          using (GZipStream gzs = new GZipStream(inStream, CompressionMode.Decompress))
          {
            int l;
            // Reads in 100-byte blocks until Read returns 0 at the end of the gzip data.
            while( (l=gzs.Read(block, 0, block.Length))!=0){
              outStream.Write(block, 0, l);		
            }
          }
        }
        return outStream.ToArray();
      }
    }

    public static void Sync(DevExpress.Xpo.UnitOfWork session, bool onlySystemScheme)
    {
      List<VspPathInfo> paths = new List<VspPathInfo>();
			paths.Add(VspPathInfo.Create(VspPathStoreEnum.VspSchemeLib, VspPathEnum.VspSchemeLibSystemSchemes));
			if (onlySystemScheme == false)
			{
				paths.Add(VspPathInfo.Create(VspPathStoreEnum.VspUserSchemeLib, VspPathEnum.VspSchemeLibSchemes));
			}
			Sync(session, paths, true, onlySystemScheme);
    }

		private static void Sync(DevExpress.Xpo.UnitOfWork session, List<VspPathInfo> paths, bool removeExcessFromDb, bool onlySystem)
		{
			// A set is used so that a file reached through more than one listed path is loaded
			// only once.
			HashSet<string> filePathCatalogue = new HashSet<string>();
			foreach (VspPathInfo pathInfo in paths)
			{
				filePathCatalogue.AddRange(DirectoryHelper.GetFilesSafe(VspGlobal.GetPath(pathInfo), string.Format("*.{0}", VspGlobal.FileExtentions.SymbolScheme), SearchOption.AllDirectories));
			}

			// Keyed by the parsed Guid. A row whose Guid text is not in the D format throws, and
			// two rows with the same Guid make ToDictionary throw.
			Dictionary<Guid, DbSymbolScheme> databaseSchemes = session.Query<DbSymbolScheme>().ToArray().ToDictionary(it => Guid.ParseExact(it.Guid, "D"));

			Dictionary<Guid, SymbolSchemeInfo> fileSchemes = new Dictionary<Guid, SymbolSchemeInfo>();
			bool anyLoadFailed = false;

			foreach (string filePath in filePathCatalogue)
			{
				// Files that fail to load are skipped, and then no row is deleted as excess; with
				// a duplicate Guid the last file loaded wins.
				if (File.Exists(filePath) == true)
				{
					try
					{
						SymbolSchemeInfo schemeFileInfoSource = SymbolSchemeInfo.Load(FileStore.FromFile(filePath));
						if (schemeFileInfoSource != null)
							fileSchemes[schemeFileInfoSource.Guid] = schemeFileInfoSource;
					}
					catch
					{ anyLoadFailed = true; }
				}
			}

			foreach (KeyValuePair<Guid, SymbolSchemeInfo> sp in fileSchemes)
			{
				using (DevExpress.Xpo.NestedUnitOfWork nested = session.BeginNestedUnitOfWork())
				{

					DbSymbolScheme dbScheme;
					bool needSave;

					// Each matched row is removed from databaseSchemes, so whatever remains
					// afterwards is the set of rows with no file.
					if (databaseSchemes.TryGetValue(sp.Key, out dbScheme) == false)
					{
						dbScheme = new DbSymbolScheme(nested);
						needSave = true;
					}
					else
					{
						dbScheme = nested.GetNestedObject<DbSymbolScheme>(dbScheme);
						databaseSchemes.Remove(sp.Key);
						// An existing row is rewritten only when the file's CRC is known and
						// differs from the stored one.
						needSave = sp.Value.Crc.HasValue == true && sp.Value.Crc.Value != dbScheme.Crc;
					}
					if (needSave == true)
					{
						FileStore store = FileStore.FromDatabase(dbScheme);												
						// A failed save is swallowed and the nested unit is disposed uncommitted,
						// so that scheme's changes are discarded and the loop moves on to the next
						// scheme.
						try
						{
							sp.Value.Save(store);
							nested.CommitChanges();     	
						}
						catch
						{ }
					}
				}
			}

			if (removeExcessFromDb == true && anyLoadFailed == false)
			{
				DbSymbolScheme[] excess = null;
				// With onlySystem, unmatched user rows are kept, because user library files were
				// not scanned.
				if (onlySystem == true)
				{
					excess = databaseSchemes.Values.Where(it => it.IsSystem == true).ToArray();
				}
				else
				{
					excess = databaseSchemes.Values.ToArray();
				}

				if (excess.Length > 0)
				{
					foreach (DbSymbolScheme sp in excess)
						sp.Delete();
				}
			}
		}
	}
}
