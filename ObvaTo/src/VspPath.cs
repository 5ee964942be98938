using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace ObvaTo
{
    /// <summary>
    /// Файловые хелперы
    /// </summary>
    public static class VspPath
    {
        #region IsPath...

        /// <summary>
        /// Является ли указанный путь fully path (содержит всю информацию: Drive \dir\file)
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        ///     Путь равен null.
        /// </exception>
        public static bool IsPathFullyQualified(string path)
        {
            // A null path is rejected here rather than being treated as partially qualified, so
            // callers must check for null first.
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            return !IsPartiallyQualified(path);

        }

        /// <summary>
        /// Является ли указанный путь partially path (относительным пути)
        /// </summary>
        /// <exception cref="ArgumentNullException">
        ///     Путь равен null.
        /// </exception>
        public static bool IsPartiallyQualified(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // Any path of zero or one character, such as "C" or "\", cannot name a drive and a
            // separator, so it is partially qualified.
            if (path.Length < 2)
            {
                return true;
            }

            // A path with a leading separator is fully qualified only when the second character is
            // '?' or another separator, as in "\\server" or "\\?\".
            if (IsDirectorySeparator(path[0]))
            {
                // handles UNC names and directory paths that are not fully qualified
                // e.g. "\\?\C:\foo" is fully qualified, even though it starts with '\'
                // \\ - UNC, \ - current dir on current drive
                // path can be long path (starts with "\\?\"), path can start with current path sign
                return path[1] != '?' && !IsDirectorySeparator(path[1]);
            }
            else
            {
                // Without a leading separator, the path needs at least three characters in the
                // form letter, colon, separator; "C:foo" is therefore partially qualified.
                return path.Length < 3 || !(path[1] == Path.VolumeSeparatorChar && IsDirectorySeparator(path[2]) && IsValidDriveChar(path[0]));
            }
        }

        internal static bool IsDirectorySeparator(char c)
        {
            return (c == Path.DirectorySeparatorChar || c == Path.AltDirectorySeparatorChar);
        }

        internal static bool IsValidDriveChar(char value)
        {
            // Only ASCII letters are accepted, so accented or other non-Latin letters are never
            // treated as drive letters.
            return (((value >= 'A' && value <= 'Z') || (value >= 'a' && value <= 'z')));
        }

        #endregion

        [SuppressMessage("CodeBrick", "CodeBrickCop405:File paths should not be hardcoded", Justification = "<Pending>")]
        public static bool IsFilePathValid(string a_path)
        {
            if (StringHelper.IsNullOrWhiteSpace(a_path))
            {
                return false;
            }

            try
            {
                // The FileInfo constructor throws on malformed input, and any such exception makes
                // the path invalid; the object is created only for this check.
                new FileInfo(a_path);
            }
            catch
            {
                return false;
            }

            string root, fileName;
            try
            {
                root = Path.GetPathRoot(a_path);
                fileName = Path.GetFileName(a_path);
            }
            catch (ArgumentException)
            {
                // GetPathRoot and GetFileName can throw ArgumentException, and that also makes the
                // path invalid instead of reaching the caller.
                return false;
            }

            // A path ending in a separator, such as "C:\dir\", has an empty file name, so it is
            // rejected as a file path.
            if (StringHelper.IsNullOrWhiteSpace(fileName))
            {
                return false;
            }
            // The root and the file name are checked against different character sets, because
            // file names forbid more characters than paths do.
            if (root.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }
            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return false;
            }

            return true;
        }
    }
}
