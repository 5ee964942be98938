/*
 * Helpers for ASDV files: one builds a new, unused file path in the ASDV folder under the
 * configured base path, and the other writes a whole stream to a given path. The name comes from
 * the current local time plus a random suffix, and saving reports failure as false instead of
 * throwing.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
	public static class AsdvHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetNewAsdvFileName(VspPathInfo pathInfo)
		{
			var t = DateTime.Now;
			string path = VspGlobal.GetPath(pathInfo) + "\\ASDV\\";
			// The stamp uses invariant culture and dashes in place of colons, which Windows
			// forbids in file names.
			var filename = new StringBuilder(t.ToString("dd.MM.yy HH-mm-ss.fff", CultureInfo.InvariantCulture));

			filename.Append(".asdv");
			var random = new Random();
			int i;
			// Random.Next(0, 255) gives 0 to 254; the empty loop draws new suffixes until no file
			// named "<stamp>.asdv_<n>.asdv" exists, and i keeps the last value drawn.
			while (File.Exists(path + filename + "_" + (i = random.Next(0, 255)) + ".asdv"))
			{
			}

			filename.Append("_" + i + ".asdv");
			return path + filename;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool SaveToFile(string filePath, Stream stream)
		{
			try
			{
				var normalisedFullPath = VspUtils.GetNormalisedFullPath(Path.GetDirectoryName(filePath), false);
				if (!Directory.Exists(normalisedFullPath))
				{
					Directory.CreateDirectory(normalisedFullPath);
				}
				// FileMode.CreateNew throws if the file already exists; the catch below turns that
				// into false.
				using (var fileStream = File.Open(filePath, FileMode.CreateNew))
				{
					// Rewinding makes the copy include the whole stream, even if the caller has
					// already read or written past its start.
					stream.Position = 0;
					stream.CopyTo(fileStream, (int)stream.Length);
					// Flush(true) also pushes the OS buffers to disk before the method reports
					// success.
					fileStream.Flush(true);
					fileStream.Close();
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
