/*
 * Holds the install rule table and applies it to a disk folder or an update archive. The static
 * constructor builds the rules once through the private DefinePath overloads; each rule names a
 * directory, a file mask, platforms, components and path stores. GetFileListFromPath filters the
 * rules by component, store and platform, asks a SetupPathStore which directories and files exist,
 * and merges the matches into a SetupFileList without duplicates. GetAvailableComponents checks
 * the same rules against a disk folder. GetSetupFilesFromUpdatePackage combines a fixed list of
 * installer files in SetupPackage.zip with the rule matches under its Program Files folder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections.ObjectModel;
using Ionic.Zip;
using System.Linq;

namespace ObvaTo.Update {
    public static class SetupPathHelper {
        /// <summary>
        /// Backing list of rules. Paths is a read-only wrapper over this same list, so rules
        /// appended after the wrapper is made still show through it.
        /// </summary>
        private static List<SetupPathInfo> paths;

        public static ReadOnlyCollection<SetupPathInfo> Paths { get; private set; }
        /// <summary>
        /// Platform sets passed as platformTypes. Platforms_All is the default for the DefinePath
        /// overloads that take no platform.
        /// </summary>
        public static PlatformTypeEnum[] Platforms_x86 { get; }
        public static PlatformTypeEnum[] Platforms_x64 { get; }
        public static PlatformTypeEnum[] Platforms_All { get; }

        /// <summary>
        /// Таблица правил: пути относительно папки установки ("Program Files" дистрибутива). Программы и
        /// библиотеки лежат в Bin, сборки под платформу - в Bin/x86 и Bin/x64, данные для обновления БД - в Data,
        /// системные схемы подключения - в Schemes, системные отчетные формы - в Reports (оттуда их читают
        /// SchemeHelper.Sync и ReportHelper.Sync).
        /// </summary>
        static SetupPathHelper() {
            Platforms_x86 = new PlatformTypeEnum[] { PlatformTypeEnum.x86 };
            Platforms_x64 = new PlatformTypeEnum[] { PlatformTypeEnum.x64 };
            Platforms_All = new PlatformTypeEnum[] { PlatformTypeEnum.x86, PlatformTypeEnum.x64 };
            // The list must exist before the first DefinePath call appends to it. Platforms_All
            // must already be set because the shorter overloads read it.
            paths = new List<SetupPathInfo>();
            Paths = paths.AsReadOnly();

            // These mask rules belong to All components, so any requested component selects them.
            // In GetAvailableComponents, a Bin with no match clears every bit.
            DefinePath("Bin", "*.dll", SetupComponent.All, VspPathStoreEnum.PathSetup);
            DefinePath("Bin", "*.json", SetupComponent.All, VspPathStoreEnum.PathSetup);
            // The native libraries of the packages (gRPC) are .dll files on Windows and .so files on Linux.
            if (VspGlobal.IsLinux()) DefinePath("Bin", "*.so", SetupComponent.All, VspPathStoreEnum.PathSetup);
            // GetFileListFromPath skips these platform subfolder rules unless the requested
            // platforms include the matching platform, so an x64-only list carries no Bin/x86
            // files.
            DefinePath(PlatformTypeEnum.x86, "Bin/x86", "Bin/x86", "*.*", SetupComponent.All, VspPathStoreEnum.PathSetup);
            DefinePath(PlatformTypeEnum.x64, "Bin/x64", "Bin/x64", "*.*", SetupComponent.All, VspPathStoreEnum.PathSetup);
            // DefinePath returns the stored rule, so the shortcut is attached to it directly.
            // GetFileListFromPath puts a clone of it on each file the rule matches.
            DefinePath("Bin", "ObvaTo.Client.exe", SetupComponent.Client, VspPathStoreEnum.PathSetup).Shortcut = new SetupPathShortcut(CreateLinkEnum.StartMenu | CreateLinkEnum.Desktop, null, "Орбита. Клиент");
            DefinePath("Bin", "ObvaTo.ReportViewer.exe", SetupComponent.Client, VspPathStoreEnum.PathSetup).Shortcut = new SetupPathShortcut(CreateLinkEnum.StartMenu, null, "Телемер СП. Просмотровщик отчетов");
            // Each named executable ties one file to a single component. If the folder lacks that
            // file, GetAvailableComponents clears the component's bit.
            DefinePath("Bin", "ObvaTo.DataReader.exe", SetupComponent.DataReader, VspPathStoreEnum.PathSetup);
            DefinePath("Bin", "ObvaTo.Adapters.Setup.exe", SetupComponent.Adapters, VspPathStoreEnum.PathSetup).Shortcut = new SetupPathShortcut(CreateLinkEnum.StartMenu, null, "Взлет СП. Настройка АССВ, АСЕВ");
            DefinePath("Bin", "ObvaTo.Adapters.Modem.exe", SetupComponent.Adapters, VspPathStoreEnum.PathSetup);
            DefinePath("Bin", "ObvaTo.Services.Console.exe", SetupComponent.Server, VspPathStoreEnum.PathSetup);
            DefinePath("Bin", "ObvaTo.Services.AppService.exe", SetupComponent.Server, VspPathStoreEnum.PathSetup);
            DefinePath("Bin", "ObvaTo.Services.DataService.exe", SetupComponent.Server, VspPathStoreEnum.PathSetup);
            DefinePath("Bin", "ObvaTo.Services.TransportService.exe", SetupComponent.Server, VspPathStoreEnum.PathSetup);
            DefinePath("Bin", "ObvaTo.Services.ExtensionService.exe", SetupComponent.ExtensionService, VspPathStoreEnum.PathSetup);
            DefinePath("Bin", "ObvaTo.Services.OpcService.exe", SetupComponent.OpcService, VspPathStoreEnum.PathSetup);
            DefinePath("Bin", "ObvaTo.Services.WebService.exe", SetupComponent.MainWeb, VspPathStoreEnum.PathSetup);
            // Whole folders of data, connection schemes and report forms belong to the Server
            // component only.
            DefinePath("Data", "*.*", SetupComponent.Server, VspPathStoreEnum.PathSetup);
            DefinePath("Schemes", "*.*", SetupComponent.Server, VspPathStoreEnum.PathSetup);
            DefinePath("Reports", "*.*", SetupComponent.Server, VspPathStoreEnum.PathSetup);
        }

        /// <summary>
        /// Source and destination directories are the same, all platforms apply, and UseNotExist is
        /// off.
        /// </summary>
        private static SetupPathInfo DefinePath(String sourceDirectoryName, String fileName, SetupComponent parentComponents, params VspPathStoreEnum[] pathStores) {
            return DefinePath(SetupPathHelper.Platforms_All, sourceDirectoryName, sourceDirectoryName, fileName, false, parentComponents, pathStores);
        }
        /// <summary>
        /// Single-platform form that lets the destination directory differ from the source
        /// directory.
        /// </summary>
        private static SetupPathInfo DefinePath(PlatformTypeEnum platformType, String sourceDirectoryName, String destDirectoryName, String fileName, SetupComponent parentComponents, params VspPathStoreEnum[] pathStores) {
            return DefinePath(new PlatformTypeEnum[] { platformType }, sourceDirectoryName, destDirectoryName, fileName, false, parentComponents, pathStores);
        }
        private static SetupPathInfo DefinePath(PlatformTypeEnum[] platformTypes, String sourceDirectoryName, String destDirectoryName, String fileName, SetupComponent parentComponents, params VspPathStoreEnum[] pathStores) {
            return DefinePath(platformTypes, sourceDirectoryName, destDirectoryName, fileName, false, parentComponents, pathStores);
        }
        /// <summary>
        /// Form that sets UseNotExist, which makes CollectDirectories keep missing directories
        /// instead of stopping at them.
        /// </summary>
        private static SetupPathInfo DefinePath(String sourceDirectoryName, String fileName, Boolean useNotExist, SetupComponent parentComponents, params VspPathStoreEnum[] pathStores) {
            return DefinePath(SetupPathHelper.Platforms_All, sourceDirectoryName, sourceDirectoryName, fileName, useNotExist, parentComponents, pathStores);
        }
        /// <summary>
        /// Builds and registers the rule. A null params array leaves PathStores empty, and
        /// GetFileListFromPath never selects such a rule, because a rule needs at least one store
        /// in common with the request.
        /// </summary>
        private static SetupPathInfo DefinePath(PlatformTypeEnum[] platformTypes, String sourceDirectoryName, String destDirectoryName, String fileName, Boolean useNotExist, SetupComponent parentComponents, params VspPathStoreEnum[] pathStores) {
            SetupPathInfo info = new SetupPathInfo(platformTypes, sourceDirectoryName, destDirectoryName, fileName);
            info.ParentComponents = parentComponents;
            info.UseNotExist = useNotExist;
            if (pathStores != null) {
                info.PathStores.AddRange(pathStores);
            }
            paths.Add(info);
            return info;
        }

        /// <summary>
        /// Normalizes the path and splits it on VspUtils.DirSeparator, dropping the empty segments
        /// that leading, trailing or doubled separators produce.
        /// </summary>
        public static List<String> GetDirectoryNames(String directoryName) {
            return VspUtils.NormalizePath(directoryName).Split(VspUtils.DirSeparator, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Starts with every component and clears the component bits of each file rule that finds
        /// no matching file under rootPath on disk. Platform is not considered, so the Bin/x86 and
        /// Bin/x64 rules are both checked. Example: if ObvaTo.DataReader.exe is absent from Bin,
        /// the result is All without DataReader.
        /// </summary>
        public static SetupComponent GetAvailableComponents(String rootPath) {
            SetupComponent ret = SetupComponent.All;
            // source is used only to list directories; the file checks below go straight to File
            // and DirectoryHelper on disk.
            SetupPathStore source = SetupPathStore.FromDisk(new SetupRootPathInfo(rootPath));
            String sourceDirNameFull = VspUtils.GetNormalisedFullPath(rootPath, false);

            foreach (SetupPathInfo path in SetupPathHelper.Paths.Where(c => c.Type == SetupPathTypeEnum.File)) {
                Boolean exists = false;
                // CollectDirectories returns each existing prefix of the rule's directory, for
                // Bin/x86 both Bin and Bin/x86, and stops at the first missing one. With no
                // directory at all, the loop falls back to rootPath itself.
                List<String> dirNames = source.CollectDirectories(rootPath, path.SourceDirectoryName, false, false);
                foreach (String dirName in dirNames.Count > 0 ? dirNames : new List<String>(1) { "" }) {
                    // A literal name must exist as a file in one of the directories. A mask needs
                    // at least one top-level match, so for Bin/x86 a file in Bin also satisfies
                    // it.
                    if (path.FileName.Contains("*") == false) {
                        if (File.Exists(VspUtils.CombinePath(sourceDirNameFull, dirName, path.FileName)) == false) {
                            continue;
                        }
                        exists = true;
                        break;
                    } else if (Directory.Exists(VspUtils.CombinePath(sourceDirNameFull, dirName)) && DirectoryHelper.GetFilesSafe(VspUtils.CombinePath(sourceDirNameFull, dirName), path.FileName, SearchOption.TopDirectoryOnly).Length > 0) {
                        exists = true;
                        break;
                    }
                }
                if (exists == false) {
                    ret &= ~path.ParentComponents;
                }
            }

            return ret;
        }
        /// <summary>
        /// Produces the files and directories that the rules select for the given components,
        /// stores and platforms; toDest picks each rule's destination directory instead of its
        /// source directory. Missing directories or files throw when throwOnNotExist is set and are
        /// skipped otherwise. File names in the result are relative to rootPathInfo.
        /// </summary>
        public static SetupFileList GetFileListFromPath(Boolean toDest, PlatformTypeEnum[] platformTypes, SetupPathStore setupPathStore, SetupRootPathInfo rootPathInfo, IEnumerable<SetupPathInfo> setupPaths, SetupComponent components, ICollection<VspPathStoreEnum> stores, Boolean throwOnNotExist) {
            SetupFileList ret = new SetupFileList();
            String rootPathNF = VspUtils.GetNormalisedFullPath(rootPathInfo.Path);

            // No components or no stores yields an empty list without touching the store.
            if (components != SetupComponent.None && stores.Count > 0) {
                String dirNameNormalize;
                SetupDirectoryInfo directory;
                String combinedPath;

                List<SetupFileInfo> fileInfos = new List<SetupFileInfo>();
                foreach (SetupPathInfo setupPath in setupPaths) {
                    // A rule is kept only when it shares at least one component bit, one store and
                    // one platform with the request.
                    if ((setupPath.ParentComponents & components) == 0) {
                        continue;
                    }
                    if (setupPath.PathStores.Any(c => stores.Contains(c)) == false) {
                        continue;
                    }
                    if (setupPath.PlatformTypes.Any(c => platformTypes.Contains(c)) == false) {
                        continue;
                    }

                    String path = toDest ? setupPath.DestDirectoryName : setupPath.SourceDirectoryName;
                    // pathFix is the rule's directory with wildcard segments removed. It filters
                    // out the parent prefixes that CollectDirectories also returns.
                    String pathFix = VspUtils.CombinePath(path.Split(VspUtils.DirSeparatorsAll, StringSplitOptions.RemoveEmptyEntries).Where(c => c.Contains("*") == false).ToArray());

                    List<String> dirNames = setupPathStore.CollectDirectories(rootPathInfo.Path, path, setupPath.UseNotExist, throwOnNotExist);
                    // Each collected directory, parents included, is registered once under its
                    // normalized name. It accumulates the components and stores of all rules that
                    // reach it, so Bin reached by two rules carries the union of their bits.
                    foreach (String dirName in dirNames) {
                        dirNameNormalize = VspUtils.NormalizePath(dirName, false);
                        if ((directory = ret.Directories.FirstOrDefault(c => c.Name == dirNameNormalize)) == null) {
                            directory = new SetupDirectoryInfo(rootPathInfo, dirNameNormalize);
                            ret.Directories.Add(directory);
                        }
                        directory.ParentComponents |= setupPath.ParentComponents;
                        directory.PathStores.AddRange(setupPath.PathStores);
                    }
                    if (setupPath.Type == SetupPathTypeEnum.File) {
                        // With no directories, the rule is looked up in the root itself under an
                        // empty directory name.
                        List<String> dirNames2 = dirNames.Count > 0 ? dirNames : new List<String>(1) { "" };
                        List<SetupFileInfo> fileInfos_file = new List<SetupFileInfo>();
                        foreach (String dirName in dirNames2) {
                            dirNameNormalize = VspUtils.NormalizePath(dirName, false);
                            combinedPath = VspUtils.CombinePath(rootPathNF, dirNameNormalize);
                            if (setupPath.FileName.Contains("*")) {
                                // For Bin/x86 the collected names are Bin and Bin/x86. Only
                                // Bin/x86 starts with pathFix, so the files in Bin are not taken
                                // again under this rule.
                                if (dirNameNormalize.StartsWith(pathFix)) {
                                    if (setupPathStore.ExistsDirectory(combinedPath)) {
                                        String[] fileNames = setupPathStore.GetFiles(combinedPath, setupPath.FileName, SearchOption.TopDirectoryOnly);
                                        if (fileNames.Length > 0) {
                                            foreach (String fileName in fileNames) {
                                                // The store returns full paths. Cutting off the root
                                                // length leaves a name relative to the root, and a
                                                // null destination makes the destination equal to
                                                // that name.
                                                fileInfos_file.Add(new SetupFileInfo(rootPathInfo, fileName.Substring(rootPathNF.Length), null));
                                            }
                                        }
                                    } else if (throwOnNotExist) {
                                        throw new DirectoryNotFoundException("Не удалось найти директорию: \"" + combinedPath + "\"");
                                    }
                                }
                            } else {
                                if (setupPathStore.ExistsFile(VspUtils.CombinePath(combinedPath, setupPath.FileName))) {
                                    // When listing sources for a rule whose source and destination
                                    // directories differ, ignoring case, the file keeps its source
                                    // path but takes the destination directory in its target name.
                                    if (toDest == false && setupPath.SourceDirectoryName.ToLower() != setupPath.DestDirectoryName.ToLower()) {
                                        fileInfos_file.Add(new SetupFileInfo(rootPathInfo, VspUtils.CombinePath(dirNameNormalize, setupPath.FileName), VspUtils.CombinePath(setupPath.DestDirectoryName, setupPath.FileName)));
                                    } else {
                                        fileInfos_file.Add(new SetupFileInfo(rootPathInfo, VspUtils.CombinePath(dirNameNormalize, setupPath.FileName), null));
                                    }
                                }
                            }
                        }
                        if (fileInfos_file.Count > 0) {
                            SetupFileInfo fileInfoNew;
                            foreach (SetupFileInfo fileInfo in fileInfos_file) {
                                // Files are unique by their source and destination pair. A later
                                // match adds its rule's components and stores to the first
                                // instance, and the shortcut from the last rule that has one is
                                // kept.
                                if ((fileInfoNew = fileInfos.FirstOrDefault(c => c.SourceFileName == fileInfo.SourceFileName && c.DestFileName == fileInfo.DestFileName)) == null) {
                                    fileInfos.Add(fileInfoNew = fileInfo);
                                }
                                fileInfoNew.ParentComponents |= setupPath.ParentComponents;
                                fileInfoNew.PathStores.AddRange(setupPath.PathStores);
                                if (setupPath.Shortcut != null) {
                                    // The shortcut is cloned so each file holds its own object
                                    // rather than the rule's.
                                    fileInfoNew.Shortcut = (SetupPathShortcut)setupPath.Shortcut.Clone();
                                }
                            }
                        } else {
                            // A rule that matched nothing is an error only when throwOnNotExist is
                            // set.
                            if (throwOnNotExist) {
                                throw new FileNotFoundException("Не удалось найти файл: \"" + setupPath.FileName + "\"");
                            }
                        }
                    }
                }
                // The index advances only when an item is kept, because RemoveAt shifts the next
                // item into position i.
                for (Int32 i = 0; i < fileInfos.Count; ) {
                    // Missing files throw or are dropped, and hidden files are dropped; the
                    // remaining files get their size from the store.
                    if (setupPathStore.ExistsFile(rootPathNF + fileInfos[i].SourceFileName) == false) {
                        if (throwOnNotExist) {
                            throw new FileNotFoundException("Не удалось найти файл: \"" + fileInfos[i].SourceFileName + "\"");
                        } else {
                            fileInfos.RemoveAt(i);
                        }
                    } else {
                        FileAttributes fileAttr = setupPathStore.GetFileAttr(rootPathNF + fileInfos[i].SourceFileName);
                        if (fileAttr.HasFlag(FileAttributes.Hidden)) {
                            fileInfos.RemoveAt(i);
                        } else {
                            fileInfos[i].Lenght = setupPathStore.GetFileSize(rootPathNF + fileInfos[i].SourceFileName);
                            i++;
                        }
                    }
                }
                ret.Files.AddRange(fileInfos);
            }
            return ret;
        }

        /// <summary>
        /// Lists the files of SetupPackage.zip in the local update folder, reading entry names as
        /// UTF-8. The archive is closed when the method returns, and each result carries the size
        /// and CRC read while it was open.
        /// </summary>
        public static List<SetupFileInfo> GetSetupFilesFromUpdatePackage(PlatformTypeEnum[] platformTypes, SetupComponent components) {
            List<SetupFileInfo> ret = new List<SetupFileInfo>();

            ReadOptions readOptions = new ReadOptions();
            readOptions.Encoding = Encoding.UTF8;
            using (ZipFile zip = ZipFile.Read(VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Update, VspPathStoreEnum.Local), "SetupPackage.zip"), readOptions)) {
                SetupFileInfo fileInfo;
                // Rooted at ZipRootPrefix, so the keys below resolve to entries at the archive
                // root.
                SetupPathStore setupPathStore = SetupPathStore.FromZipFile(new SetupRootPathInfo(SetupPathStore.ZipRootPrefix), zip);
                // Each listed name must be present in the archive, because the size and CRC are
                // read from the entry found under that name. All of these files are assigned to
                // the Data store.
                foreach (KeyValuePair<String, SetupComponent> keyValuePair in new Dictionary<String, SetupComponent> {
                    { "Setup.exe", SetupComponent.All },
                    { "Install/" + "aspnetcore-runtime-5.0.13-win-x64.exe", SetupComponent.Server },
                    { "Install/" + "aspnetcore-runtime-5.0.13-win-x86.exe", SetupComponent.Server },
                    { "Install/" + "VC_redist.x64.exe", SetupComponent.All },
                    { "Install/" + "VC_redist.x86.exe", SetupComponent.All },
                    { "Install/" + "Windows6.1-KB3063858-x64.msu", SetupComponent.All },
                    { "Install/" + "Windows6.1-KB3063858-x86.msu", SetupComponent.All },
                    { "Install/" + "windowsdesktop-runtime-5.0.13-win-x64.exe", SetupComponent.All },
                    { "Install/" + "windowsdesktop-runtime-5.0.13-win-x86.exe", SetupComponent.All },
                    { "Install/Driver ASSV-030 v2.0/Win7" + "/" + "dpinst_amd64.exe", SetupComponent.All },
                    { "Install/Driver ASSV-030 v2.0/Win7" + "/" + "dpinst_x86.exe", SetupComponent.All },
                    { "Install/Driver ASSV-030 v2.0/Win7" + "/" + "stmcdc.cat", SetupComponent.All },
                    { "Install/Driver ASSV-030 v2.0/Win7" + "/" + "stmcdc.inf", SetupComponent.All },
                    { "Install/Driver ASSV-030 v2.0/Win7" + "/" + "w7_install.bat", SetupComponent.All },
                    { "Install/Driver ASSV-030 v2.0/Win8" + "/" + "dpinst_amd64.exe", SetupComponent.All },
                    { "Install/Driver ASSV-030 v2.0/Win8" + "/" + "dpinst_x86.exe", SetupComponent.All },
                    { "Install/Driver ASSV-030 v2.0/Win8" + "/" + "stmcdc.cat", SetupComponent.All },
                    { "Install/Driver ASSV-030 v2.0/Win8" + "/" + "stmcdc.inf", SetupComponent.All },
                    { "Install/Driver ASSV-030 v2.0/Win8" + "/" + "w8_install.bat", SetupComponent.All },
                    { "Install/" + "Driver ASSV-030 v2.0" + "/" + "readme.txt", SetupComponent.All },
                    { "Install/" + "Driver ASSV-030 v2.0" + "/" + "version.txt", SetupComponent.All },
                }) {
                    fileInfo = new SetupFileInfo(setupPathStore.RootPath, keyValuePair.Key, null, VspPathStoreEnum.Data);
                    fileInfo.ParentComponents = keyValuePair.Value;
                    fileInfo.Lenght = setupPathStore.GetFileSize(VspUtils.CombinePath(setupPathStore.RootPath.Path, keyValuePair.Key));
                    fileInfo.Crc = setupPathStore.GetCrc32(VspUtils.CombinePath(setupPathStore.RootPath.Path, keyValuePair.Key));
                    ret.Add(fileInfo);
                }

                // A second store rooted at Program Files inside the archive lets the same rule
                // table used on disk select files from the package. Missing rule files are skipped
                // rather than thrown.
                SetupRootPathInfo setupRootPathInfo = new SetupRootPathInfo(VspUtils.CombinePath(SetupPathStore.ZipRootPrefix, "Program Files"));
                SetupPathStore setupPathStore2 = SetupPathStore.FromZipFile(setupRootPathInfo, zip);
                foreach (SetupFileInfo fromPathFileInfo in SetupPathHelper.GetFileListFromPath(false, platformTypes, setupPathStore2, setupRootPathInfo, SetupPathHelper.Paths, components, new VspPathStoreEnum[] { VspPathStoreEnum.Data, VspPathStoreEnum.PathSetup }, false).Files) {
                    // Prefixes Program Files so these names are relative to the archive root like
                    // the fixed list above. The CRC lookup then combines each name with the first
                    // store's root.
                    fromPathFileInfo.SourceFileName = VspUtils.CombinePath("Program Files", fromPathFileInfo.SourceFileName);
                    fromPathFileInfo.Crc = setupPathStore2.GetCrc32(VspUtils.CombinePath(setupPathStore.RootPath.Path, fromPathFileInfo.SourceFileName));
                    ret.Add(fromPathFileInfo);
                }
            }

            return ret;
        }
    }
}
