using System;
using System.IO;
using System.Text;
using Ionic.Crc;
using Ionic.Zip;

namespace ObvaTo.Data
{
	/// <summary>
	/// Результат проверки версии базы данных при открытии
	/// </summary>
	public class CheckDatabaseVersionResult
	{
		/// <summary>
		/// База данных является исходником для скриптов
		/// </summary>
		public bool IsSource { get; set; }

		/// <summary>
		/// Версия БД
		/// </summary>
		public Version DatabaseVersion { get; set; }

		/// <summary>
		/// Версия продукта
		/// </summary>
		public Version ProductVersion { get; set; }

		/// <summary>
		/// Статус версии БД
		/// </summary>
		public CheckBaseVersionEnum CheckBaseStatus{ get; set; }

		/// <summary>
		/// Строка с ошибкой
		/// </summary>
		public string ErrorText{ get; set; }

		/// <summary>
		/// Создать
		/// </summary>
		public CheckDatabaseVersionResult()
		{
			DatabaseVersion = null;
			CheckBaseStatus = CheckBaseVersionEnum.None;
			ErrorText = null;
		}
	}

	/// <summary>
	/// Вспомогательный класс, позволяющий получить crc32 и запаковать данные в zip
	/// </summary>
	public static class ZipHelper
	{
		#region Public methods

		/// <summary>Get crc32 for stream</summary>
		/// <param name="stream">input stream</param>
		/// <returns>CRC32</returns>
		public static Int32 GetCrc32(Stream stream)
		{
			// Rewinds to the start so the checksum always covers the whole stream, whatever was
			// read before; the stream must be seekable.
			stream.Position = 0;
			return new CRC32().GetCrc32(stream);
		}

		///<summary>
		///Упаковывает строку в zip
		///</summary>
		///<param name="str">строка, которую нужно упаковать</param>
		///<returns>Архив</returns>
		public static byte[] StringToZip(string str)
		{
			// Null maps to null and the empty string to an empty array rather than an archive, so
			// ZipToString turns both back into the same value.
			if (str == null) return null;

			if (str == string.Empty) return new byte[0];

			return BytesToZip(Encoding.UTF8.GetBytes(str));
		}

		///<summary>
		///Упаковывает массив байт в zip
		///</summary>
		///<param name="bytes">масив каторый нужно упаковать</param>
		///<returns>Архив</returns>
		public static byte[] BytesToZip(byte[] bytes)
		{
			if (bytes == null) return null;

			if (bytes.Length == 0) return new byte[0];

			// The second argument leaves memoryStream open after the zip stream closes, so ToArray
			// below can still read it.
			using (var memoryStream = new MemoryStream())
				using (var zipStream = new ZipOutputStream(memoryStream, true))
				{
					// Only one entry is written, and ZipToBytes reads just the first entry, so the
					// entry name is never looked up.
					zipStream.PutNextEntry("-");
					zipStream.Write(bytes, 0, bytes.Length);
					// Closing here, before ToArray, writes out the rest of the archive; reading
					// the buffer earlier would return an incomplete zip.
					zipStream.Close();
					return memoryStream.ToArray();
				}
		}

		///<summary>
		///Распаковывает строку из архива
		///</summary>
		///<param name="zip">архив</param>
		///<returns>Распакованная строка</returns>
		public static string ZipToString(byte[] zip)
		{
			if (zip == null) return null;

			// An empty array is the packed form of an empty string, not a damaged archive.
			if (zip.Length == 0) return string.Empty;

			return Encoding.UTF8.GetString(ZipToBytes(zip));
		}

		///<summary>
		///Распаковывает массив байт из архива
		///</summary>
		///<param name="zip">архив</param>
		///<returns>Распакованый массив байт</returns>
		public static byte[] ZipToBytes(byte[] zip)
		{
			if (zip == null) return null;

			if (zip.Length == 0) return new byte[0];

			using (var memoryStream = new MemoryStream(zip))
				using (var zipStream = new ZipInputStream(memoryStream, true))
				{
					// Moves to the first entry only; any further entries in the archive are
					// ignored.
					zipStream.GetNextEntry();

					using (var unpackStream = new MemoryStream())
					{
						zipStream.CopyTo(unpackStream);
						return unpackStream.ToArray();
					}
				}

		}

		#endregion
	}

}
