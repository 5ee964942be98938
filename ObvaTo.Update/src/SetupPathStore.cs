/*
 * Answers file and directory queries over either the local disk or an open Ionic.Zip archive, so
 * the install rules are matched the same way in both places. Callers pass full paths; in archive
 * mode these lie under ZipRootPrefix, and GetZipPath turns them into entry names. With no archive,
 * each query defers to System.IO or DirectoryHelper. The caller opens and disposes the archive,
 * and several stores with different roots can share it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObvaTo.Update {
    public class SetupPathStore {
        /// <summary>
        /// Null in disk mode; the file queries below branch on it.
        /// </summary>
        private ZipFile zip;

        public SetupRootPathInfo RootPath { get; private set; }
        private SetupPathStore(SetupRootPathInfo rootPathInfo, ZipFile zipFile) {
            this.RootPath = rootPathInfo;
            this.zip = zipFile;
        }

        /// <summary>
        /// Virtual full path that stands for the archive root. Archive-mode paths are built under
        /// it, and GetZipPath strips it off.
        /// </summary>
        public static readonly String ZipRootPrefix = VspUtils.GetNormalisedFullPath("/zip");

        public static SetupPathStore FromDisk(SetupRootPathInfo rootPathInfo) {
            if (rootPathInfo == null) {
                throw new ArgumentNullException("rootPathInfo");
            }
            return new SetupPathStore(rootPathInfo, null);
        }
        public static SetupPathStore FromZipFile(SetupRootPathInfo rootPathInfo, ZipFile zipFile) {
            if (rootPathInfo == null) {
                throw new ArgumentNullException("rootPathInfo");
            }
            if (zipFile == null) {
                throw new ArgumentNullException("zipFile");
            }
            return new SetupPathStore(rootPathInfo, zipFile);
        }

        /// <summary>
        /// Walks the segments of directoryName and returns each cumulative prefix that exists,
        /// relative to rootPath, for example Bin and then Bin/x86. A missing segment is kept when
        /// useNotExist is set; otherwise the method throws when throwOnNotExist is set, or else
        /// ends the walk. A wildcard is expanded only in the last segment, where every matching
        /// directory below the current prefix is added.
        /// </summary>
        internal List<String> CollectDirectories(String rootPath, String directoryName, Boolean useNotExist, Boolean throwOnNotExist) {
            var dirs = directoryName.Split(VspUtils.DirSeparatorsAll, StringSplitOptions.RemoveEmptyEntries);
            List<String> ret = new List<String>();
            String tmp = String.Empty;

            String rootPathNF = VspUtils.GetNormalisedFullPath(rootPath);
            for (Int32 i = 0; i < dirs.Length; i++) {
                if (i == dirs.Length - 1 && dirs[i].Contains("*")) {
                    foreach (String dirName in this.GetDirectories(VspUtils.CombinePath(rootPathNF, tmp), dirs[i], SearchOption.AllDirectories)) {
                        ret.Add(dirName.Remove(0, rootPathNF.Length));
                    }
                } else {
                    tmp = VspUtils.CombinePath(tmp, dirs[i]);
                    if (this.ExistsDirectory(VspUtils.CombinePath(rootPathNF, tmp)) || useNotExist) {
                        ret.Add(tmp);
                    } else {
                        if (throwOnNotExist) {
                            throw new DirectoryNotFoundException(String.Format("Не удалось найти путь: \"{0}\"", rootPathNF + dirs[i]));
                        }
                        break;
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// Returns null for a path outside ZipRootPrefix and an empty string for the prefix itself.
        /// Otherwise it returns the remainder in Unix separator form, for use as an entry name.
        /// </summary>
        private String GetZipPath(String path) {
            if (path.StartsWith(ZipRootPrefix) == false) {
                return null;
            }
            String zipPath = path.Remove(0, ZipRootPrefix.Length);
            if (String.IsNullOrWhiteSpace(zipPath)) {
                return String.Empty;
            }
            return VspUtils.NormalizePathUnix(zipPath);
        }
        internal Boolean ExistsDirectory(String path) {
            if (this.zip != null) {
                String zipPath = this.GetZipPath(path);
                // A directory counts as present when any entry name starts with its path, so no
                // separate directory entry is needed. A null or empty zip path returns true
                // without looking.
                if (String.IsNullOrWhiteSpace(zipPath)) {
                    return true;
                }
                return this.zip.EntryFileNames.FirstOrDefault(c => c.StartsWith(zipPath)) != null;
            }
            return Directory.Exists(path);
        }
        /// <summary>
        /// In an archive, directory names come from the parent folder of each entry under path,
        /// compared case-insensitively with the Russian culture. The last segment is matched
        /// against pattern turned into a regular expression, with * matching any run and ? one
        /// character. The search option is not consulted, and each result is returned once,
        /// prefixed with ZipRootPrefix.
        /// </summary>
        internal String[] GetDirectories(String path, String pattern, SearchOption option) {
            if (this.zip != null) {
                String zipPath = this.GetZipPath(path);
                List<string> dirs = new List<string>();
                foreach (String dirName in this.zip.EntryFileNames) {
                    if (String.IsNullOrWhiteSpace(zipPath) || dirName.StartsWith(zipPath, true, VspGlobal.CultureRu)) {
                        String dirNameOnly = Path.GetDirectoryName(dirName);
                        if (String.IsNullOrWhiteSpace(dirNameOnly) || dirNameOnly.Length <= zipPath.Length) {
                            continue;
                        }
                        if (Regex.IsMatch(Path.GetFileName(dirNameOnly), "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase) == false) {
                            continue;
                        }
                        dirNameOnly = VspUtils.CombinePath(ZipRootPrefix, dirNameOnly);
                        if (dirs.Contains(dirNameOnly) == false) {
                            dirs.Add(dirNameOnly);
                        }
                    }
                }
                return dirs.ToArray();
            }
            return DirectoryHelper.GetDirectoriesSafe(path, pattern, option);
        }

        internal Boolean ExistsFile(String path) {
            if (this.zip != null) {
                String zipPath = this.GetZipPath(path);
                if (String.IsNullOrWhiteSpace(zipPath)) {
                    return false;
                }
                // Exact lookup of the entry by its name.
                return this.zip[zipPath] != null;
            }
            return File.Exists(path);
        }
        internal String[] GetFiles(String path, String pattern, SearchOption option) {
            if (this.zip != null) {
                String zipPath = this.GetZipPath(path);
                if (zipPath == null) {
                    return new String[] { };
                }
                String selector;
                String directoryPath;
                if (String.IsNullOrWhiteSpace(zipPath) == false) {
                    selector = $"name='{pattern}'";
                    directoryPath = zipPath;
                } else {
                    selector = $"name='{pattern}' and name != '*/*'";
                    directoryPath = null;
                }
                ICollection<ZipEntry> entries = this.zip.SelectEntries(selector, directoryPath);
                return entries.Count > 0 ? entries.Select(c => VspUtils.CombinePath(ZipRootPrefix, c.FileName)).ToArray() : new String[] { };
            }
            return DirectoryHelper.GetFilesSafe(path, pattern, option);
        }
        internal FileAttributes GetFileAttr(String path) {
            if (this.zip != null) {
                String zipPath = this.GetZipPath(path);
                ZipEntry entry = this.zip[zipPath];
                return entry.Attributes;
            }
            FileInfo info = new FileInfo(path);
            return info.Attributes;
        }
        internal Int64 GetFileSize(String path) {
            if (this.zip != null) {
                String zipPath = this.GetZipPath(path);
                ZipEntry entry = this.zip[zipPath];
                // Returns the uncompressed size, which matches the size of the file once
                // extracted.
                return entry.UncompressedSize;
            }
            FileInfo info = new FileInfo(path);
            return info.Length;
        }
        /// <summary>
        /// The CRC comes only from an archive entry; on disk the method returns 0.
        /// </summary>
        internal Int32 GetCrc32(String path) {
            if (this.zip != null) {
                String zipPath = this.GetZipPath(path);
                ZipEntry entry = this.zip[zipPath];
                return entry.Crc;
            }
            return 0;
        }
    }
}
