/*
 * Cleans file names and finds a free file path. It replaces characters that
 * Path.GetInvalidFileNameChars lists and rejects Windows reserved device names. The static
 * constructor fills the two shared tables before any member runs. GetCorrectFilePath cleans the
 * name through GetCorrectFileName. It then tries the plain name and numbered "~n" variants until
 * one neither exists on disk nor appears in the caller's blacklist.
 */
namespace ObvaTo;

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public static class FileHelper
{
    static FileHelper()
    {
        // Reserved names are compared against the whole lowercased name in IsValidFilename, so
        // only an exact match such as "CON" is rejected.
        reservedNames = new[]
        {
            "con", "prn", "aux", "nul",
            "com1", "com2", "com3", "com4", "com5", "com6", "com7", "com8", "com9",
            "lpt1", "lpt2", "lpt3", "lpt4", "lpt5", "lpt6", "lpt7", "lpt8", "lpt9",
            "clock$"
        };
        FileNameReplaceChars = Path.GetInvalidFileNameChars();
    }

    #region Свойства класса

    #endregion Свойства класса

    #region Методы класса

    #region Статические

    /// <summary>
    /// Returns null for an empty name, for a path that Path.GetFullPath rejects, or when no
    /// candidate fits. A null path means the bare file name is used with no directory.
    /// </summary>
    public static string? GetCorrectFilePath(string? path, string fileName, bool allowFileNameShrinking = true,
        HashSet<string>? blacklist = null)
    {
        if (StringHelper.IsNullOrEmpty(fileName))
        {
            return null;
        }

        if (path == null)
        {
            path = string.Empty;
        }
        else
        {
            try
            {
                path = Path.GetFullPath(path);
            }
            catch
            {
                return null;
            }

            path = VspUtils.NormalizePath(path, true)!;
        }

        // The directory may hold at most 247 characters, and the full path, tested below, at most
        // 259.
        if (path.Length > 247)
        {
            return null;
        }

        fileName = GetCorrectFileName(fileName)!;
        var extension = Path.GetExtension(fileName);
        fileName = Path.GetFileNameWithoutExtension(fileName);

        // On the first pass n is 0 and no suffix is added. Later passes add "~1", "~2" and so on.
        // For example, if "report.txt" exists, "report~1.txt" is tried next.
        for (var n = 0; n < int.MaxValue; n++)
        {
            var suffix = n == 0 ? string.Empty : "~" + n.ToString();

            string filePath;
            if (path.Length + fileName.Length + suffix.Length + extension.Length <= 259)
            {
                filePath = path + fileName + suffix + extension;
            }
            else
            {
                // A name too long without a suffix is never cut bare. The loop moves straight to n
                // = 1, so a shortened name always carries a "~n" suffix.
                if (n == 0)
                {
                    continue;
                }

                // The loop stops for good when shrinking is off, or when even an empty base name
                // plus suffix and extension would exceed 259.
                if (!allowFileNameShrinking || path.Length + suffix.Length + extension.Length > 259)
                {
                    break;
                }

                // The base name is cut to exactly fill 259 characters. For example, a
                // 200-character path, suffix "~1" and ".txt" leave 259 - 200 - 2 - 4 = 53
                // characters. As the suffix grows, the cut grows with it.
                filePath = path + fileName.Substring(0, 259 - path.Length - suffix.Length - extension.Length) +
                           suffix + extension;
            }

            // The blacklist is matched by exact string. This lets a caller reserve paths it has
            // handed out but not yet created.
            if (!File.Exists(filePath) && (blacklist == null || !blacklist.Contains(filePath)))
            {
                return filePath;
            }
        }

        return null;
    }

    public static string? GetCorrectFileName(string fileName)
    {
        if (fileName == null)
        {
            return null;
        }

        // Each invalid character becomes '_', so "a/b" turns into "a_b". The name is not checked
        // against reserved names here.
        return FileNameReplaceChars.Aggregate(fileName, (current, t) => current.Replace(t, '_'));
    }

    public static bool IsValidFilename(string fileName)
    {
        if (fileName == null)
        {
            return false;
        }

        // Both tests must pass: no invalid character anywhere, and the whole name is not a
        // reserved device name.
        return !fileName.ToCharArray().Any(fn => FileNameReplaceChars.Contains(fn)) &&
               !reservedNames.Any(resName => resName == fileName.ToLower());
    }

    /// <summary>
    /// Any exception from File.Delete is swallowed and reported as false.
    /// </summary>
    public static bool TryDelete(string fileName)
    {
        try
        {
            File.Delete(fileName);
            return true;
        }
        catch
        {
            return false;
        }
    }

    #endregion Статические

    #endregion Методы класса

    #region private

    private static char[] FileNameReplaceChars;
    private static string[] reservedNames;

    #endregion private
}
