/*
 * Abstract base for loading device data from a file or stream into the Equips list. Loading by
 * path opens the file with exclusive read access. It then calls the stream overload, which rewinds
 * the stream, reads CommonProperties from the session and hands everything to the abstract Load
 * that subclasses implement. isInitialized makes each instance single-use, so a second Load or
 * Create returns Busy. Dispose closes whichever stream the instance opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.Xpo;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using ObvaTo.Guardant;

namespace ObvaTo.Drivers
{
	/// <summary>
	/// Абстрактный класс для чтения данных приборов из файла
	/// </summary>
	public abstract class AdapterFile : IDisposable
	{
		protected bool isDisposed;
		protected bool isInitialized;
		protected Stream Stream;

		/// <summary>
		/// Filled by subclasses; CreateErrorEquip entries let a failed device still appear here
		/// with its error code.
		/// </summary>
		public List<AsdvEquip> Equips { get; private set; }

		public VspLog Log { get; set; }

		public AdapterFile()
		{
			Equips = new List<AsdvEquip>();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Repeated calls do nothing because isDisposed is set first; the stream is closed only on
		/// the disposing path.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				isDisposed = true;
				if (disposing)
				{
					if (Stream != null)
					{
						Stream.Dispose();
					}
				}
			}
		}

		public static bool IsAsdExtention(string filePath)
		{
			// Case-insensitive suffix test using the Russian culture; the next two checks work the
			// same way.
			return filePath.EndsWith(VspGlobal.FileExtentions.Asd, true, VspGlobal.CultureRu);
		}

		public static bool IsAstExtention(string filePath)
		{
			return filePath.EndsWith(VspGlobal.FileExtentions.Ast, true, VspGlobal.CultureRu);
		}

		public static bool IsAsdpExtention(string filePath)
		{
			return filePath.EndsWith(VspGlobal.FileExtentions.Asdp, true, VspGlobal.CultureRu);
		}

		public virtual ErrorEnum Load(Session session, VspLicense license, string filePath)
		{
			if (isInitialized)
			{
				return ErrorEnum.Busy;
			}

			try
			{
				// A missing file returns OpenFile without marking the instance initialized, so
				// Load may be retried.
				if (!File.Exists(filePath))
				{
					return ErrorEnum.OpenFile;
				}
				Stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None);
				return Load(session, license, Stream);
			}
			catch
			{
				return ErrorEnum.Open;
			}
		}

		public virtual ErrorEnum Load(Session session, VspLicense license, Stream stream)
		{
			if (isInitialized)
			{
				return ErrorEnum.Busy;
			}
			// Set before any reading, so a failed read still blocks later Load calls on this
			// instance.
			isInitialized = true;

			try
			{
				// Throws for non-seekable streams, which then surfaces as ErrorEnum.Read.
				stream.Position = 0;
				CommonProperties common = CommonProperties.FromDb(session);
				return Load(session, license, common, stream);
			}
			catch
			{
				return ErrorEnum.Read;
			}
		}
		
		public ErrorEnum Create(string filePath)
		{
			if (isInitialized)
			{
				return ErrorEnum.Busy;
			}

			try
			{
				Stream = new FileStream(filePath, FileMode.Create);
				// Only a successfully created file marks the instance as used.
				isInitialized = true;
				return ErrorEnum.Ok;
			}
			catch
			{
				return ErrorEnum.Create;
			}
		}
		
		protected AsdvEquip CreateErrorEquip(ErrorEnum error, string equipName)
		{
			EquipDef info = new EquipDef();
			info.Name = equipName;
			// Placeholder equip with a null first argument, carrying one archive table whose Error
			// field holds the failure.
			var equip = new AsdvEquip(null, info);
			ArchiveTable table = new ArchiveTable();
			table.Error = error;
			equip.ArchiveTables.Add(table);
			return equip;
		}

		public abstract ErrorEnum Load(Session session, VspLicense license, CommonProperties commonProperties, Stream stream); 
	}
}
