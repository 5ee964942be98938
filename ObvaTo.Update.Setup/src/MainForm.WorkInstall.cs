/*
 * Carries out the install, update or uninstall chosen in the setup wizard, as one long method that
 * runs on a worker thread and reports back to the form through progressInfo, worker and
 * workerState. Four lists built at the start drive the later phases: files to copy, files to
 * delete, folders to create and folders to delete. The pathStores map gives, for each store key,
 * the root that every relative entry name is joined to. The method writes back into SetupInfo: the
 * resolved platform, the inferred or renamed Start menu group and, last of all, SetupIsDone. Every
 * file and folder operation follows one retry pattern: up to three quiet attempts in silent mode,
 * otherwise a retry dialog shown on the UI thread.
 */
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraWizard;
using Ionic.Zip;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Win;

namespace ObvaTo.Update.Setup
{
    public partial class MainForm : VspForm
    {
        
        /// <summary>
        /// Runs on the worker thread and handles install, update and uninstall. The step order
        /// matters. File lists are built first, then processes stop, user data moves, the database
        /// syncs, directories are created and files copied, services are re-registered, the web
        /// site is updated or removed, old files and folders are deleted, and finally shortcuts,
        /// the registry and the update package are handled. An unhandled exception goes to the
        /// final catch and opens the completion page. An early return leaves whatever page the
        /// failing step chose.
        /// </summary>
        private void WorkInstall(VspThreadWorkEventArgs e)
        {
            try
            {
                progressInfo.SetProgress(null, 0, VspProgressBarStyle.Marquee);
                // Both calls use the marquee style, so no percentage is shown during setup of the
                // lists. The first call passes a null caption and the second sets the
                // initialization caption. A byte-weighted percentage appears only later, in the
                // copy phase.
                progressInfo.SetProgress("Инициализация...", 0, VspProgressBarStyle.Marquee);

                // On install and update, pathSetup and pathSoftwarePath both point at
                // Program.RootPath, which is the source the files are read from, while pathStores
                // holds the destinations. On uninstall all three locals are the installed roots
                // and match the values in pathStores. pathDataPath is only assigned in the
                // uninstall branch and is read only there. Keep the two roles apart: copying reads
                // from item.RootPath and writes under pathStores.
                SetupRootPathInfo pathSetup, pathSoftwarePath, pathDataPath;
                SetupFileList setupFileList;
                // Stays null on uninstall. The update-package step at the end checks for null, so
                // no package is ever built during a removal, even if the Server flag is still set
                // in SetupInfo.Components.
                SetupFileList setupFileListDisk = null;

                // Every later destination is built as pathStores[store].Path joined with an
                // entry's relative name. An entry naming a store key missing from this map would
                // throw KeyNotFoundException inside a retry loop. Both branches below fill the
                // same three keys (setup, software and data), so a key must be added in both
                // branches if a new store is ever used.
                Dictionary<VspPathStoreEnum, SetupRootPathInfo> pathStores = new Dictionary<VspPathStoreEnum, SetupRootPathInfo>();
                // Fetched once and reused for every folder and file placed in the software store:
                // during the user-data move, in the folder-creation phase and in the copy phase.
                // Folders and files in the other stores are created with default inherited
                // permissions instead.
                DirectorySecurity accessRules = VspUtilsWin.GetUserAppDataSecurity();

                // Auto resolves to the bitness of this process, so a 64-bit process gives x64. The
                // resolved value is later written to the uninstall entry and passed to the IIS
                // pool.
                if (SetupInfo.PrefferedPlatform == PlatformTypeEnum.Auto)
                {
                    SetupInfo.PrefferedPlatform = Environment.Is64BitProcess ? PlatformTypeEnum.x64 : PlatformTypeEnum.x86;
                }
                // A one-element array. Only the list used for installing and the removal lists are
                // limited to the preferred platform. The package list above uses every platform
                // instead.
                PlatformTypeEnum[] setupPlatformList = new PlatformTypeEnum[] { SetupInfo.PrefferedPlatform };

                // Пути размещения файлов
                if (SetupInfo.WorkType != SetupWorkType.Uninstall)
                {
                    // Пути размещения файлов
                    pathSetup = pathSoftwarePath = new SetupRootPathInfo(Program.RootPath);
                    // Destinations on install and update: the setup store is the folder the user
                    // chose in SetupInfo.InstallPath. The software and data stores come from
                    // VspGlobal.GetRootPath and are not taken from the wizard.
                    pathStores[VspPathStoreEnum.PathSetup] = new SetupRootPathInfo(SetupInfo.InstallPath);
                    pathStores[VspPathStoreEnum.PathSoftwarePath] = new SetupRootPathInfo(VspGlobal.GetRootPath(VspPathStoreEnum.PathSoftwarePath));
                    pathStores[VspPathStoreEnum.PathDataPath] = new SetupRootPathInfo(VspGlobal.GetRootPath(VspPathStoreEnum.PathDataPath));
                    // This list covers all platforms because it only feeds the update package,
                    // which has to carry both x86 and x64 files. The list used for the install
                    // itself covers only the preferred platform.
                    setupFileListDisk = SetupPathHelper.GetFileListFromPath(false, SetupPathHelper.Platforms_All, SetupPathStore.FromDisk(pathSetup), pathSetup, SetupPathHelper.Paths, SetupInfo.AvailableComponents, new VspPathStoreEnum[] { VspPathStoreEnum.PathSetup, VspPathStoreEnum.PathSoftwarePath }, true);
                    // Получение списка для файлов, для установки программы
                    setupFileList = SetupPathHelper.GetFileListFromPath(false, setupPlatformList, SetupPathStore.FromDisk(pathSetup), pathSetup, SetupPathHelper.Paths, SetupInfo.AvailableComponents, new VspPathStoreEnum[] { VspPathStoreEnum.PathSetup, VspPathStoreEnum.PathSoftwarePath }, true);
                }
                else
                {
                    // On uninstall the three stores point at the installed locations, and the
                    // removal lists are read from what is actually on disk there.
                    pathStores[VspPathStoreEnum.PathSetup] = pathSetup = new SetupRootPathInfo(SetupInfo.InstallPath);
                    // On uninstall, pathSetup and pathSoftwarePath are reassigned to installed
                    // locations. The removal lists below therefore read from these locations, not
                    // from the program's own folder.
                    pathStores[VspPathStoreEnum.PathSoftwarePath] = pathSoftwarePath = new SetupRootPathInfo(VspGlobal.GetRootPath(VspPathStoreEnum.PathSoftwarePath));
                    pathStores[VspPathStoreEnum.PathDataPath] = pathDataPath = new SetupRootPathInfo(VspGlobal.GetRootPath(VspPathStoreEnum.PathDataPath));
                    // Получение списка для файлов, для удаления программы
                    setupFileList = SetupPathHelper.GetFileListFromPath(true, setupPlatformList, SetupPathStore.FromDisk(pathSetup), pathSetup, SetupPathHelper.Paths, SetupComponent.All, new VspPathStoreEnum[] { VspPathStoreEnum.PathSetup }, false);

                    // Entries from the software and data stores are merged into the setup list.
                    // Duplicates with the same root path and name are skipped, so each entry is
                    // removed once.
                    foreach (SetupFileList setupFileListDest in (new SetupFileList[]
                    {
                            SetupPathHelper.GetFileListFromPath(true, setupPlatformList, SetupPathStore.FromDisk(pathSoftwarePath), pathSoftwarePath, SetupPathHelper.Paths, SetupComponent.All, new VspPathStoreEnum[] { VspPathStoreEnum.PathSoftwarePath }, false),
                            SetupPathHelper.GetFileListFromPath(true, setupPlatformList, SetupPathStore.FromDisk(pathDataPath), pathDataPath, SetupPathHelper.Paths, SetupComponent.All, new VspPathStoreEnum[] { VspPathStoreEnum.PathDataPath }, false)
                    }))
                    {
                        // Merge order is setup entries first, then software-store entries, then
                        // data-store entries. The removal phases later walk the lists in this
                        // order. Each lookup scans the whole target list, so merging costs grow
                        // with the product of the list sizes.
                        foreach (var item in setupFileListDest.Directories)
                        {
                            if (setupFileList.Directories.FirstOrDefault(c => c.RootPath == item.RootPath && c.Name == item.Name) == null)
                                setupFileList.Directories.Add(item);
                        }
                        foreach (var item in setupFileListDest.Files)
                        {
                            if (setupFileList.Files.FirstOrDefault(c => c.RootPath == item.RootPath && c.DestFileName == item.DestFileName) == null)
                                setupFileList.Files.Add(item);
                        }
                    }
                }

                // updateFiles and createPathGroup are filled only on install or update. On
                // uninstall they stay empty, which makes every later "is this file shipped?" check
                // false. Everything found is then eligible for removal.
                List<SetupFileInfo> updateFiles = new List<SetupFileInfo>();
                List<SetupFileInfo> removeFiles = new List<SetupFileInfo>();
                List<SetupDirectoryInfo> createPathGroup = new List<SetupDirectoryInfo>();
                List<SetupDirectoryInfo> removePathGroup = new List<SetupDirectoryInfo>();

                if (SetupInfo.WorkType != SetupWorkType.Uninstall)
                {
                    foreach (var item in setupFileList.Directories)
                    {
                        // An entry whose components share no flag with the selection goes to
                        // removal, so deselecting a component on update deletes its files and
                        // folders.
                        if ((item.ParentComponents & SetupInfo.Components) != SetupComponent.None)
                            createPathGroup.Add(item);
                        else
                            removePathGroup.Add(item);
                    }
                    // Worked example of the flag test: with SetupInfo.Components set to Server and
                    // IIS, a file whose ParentComponents is only IIS gives a non-zero AND and is
                    // copied. A file whose ParentComponents is some other single flag gives None
                    // and is queued for deletion.
                    foreach (var item in setupFileList.Files)
                    {
                        if ((item.ParentComponents & SetupInfo.Components) != SetupComponent.None)
                            updateFiles.Add(item);
                        else
                            removeFiles.Add(item);
                    }
                }
                else
                {
                    // При удалении в список файлов добавляем деинсталлятор
                    if (File.Exists(VspUtils.CombinePath(pathSetup.Path, "Uninstall.exe")))
                        removeFiles.Insert(0, new SetupFileInfo(pathSetup, "Uninstall.exe", PathSetup: VspPathStoreEnum.PathSetup));
                    // The merged list was built with SetupComponent.All, so every file and folder
                    // it holds is removed regardless of which components are recorded. The
                    // uninstaller entry inserted just above stays first in the list.
                    removeFiles.AddRange(setupFileList.Files);
                    removePathGroup.AddRange(setupFileList.Directories);
                }
                // Deduplication depends on the equality of the entry types. Entries added to
                // removeFiles after this point are not deduplicated again.
                updateFiles = updateFiles.Distinct().ToList();
                removeFiles = removeFiles.Distinct().ToList();
                createPathGroup = createPathGroup.Distinct().ToList();
                removePathGroup = removePathGroup.Distinct().ToList();

                // The config watcher is stopped before files in the watched folders are removed or
                // moved.
                VspFormManager.StopClientConfigDesignWatcher();
                // Only the setup-store entry does any work. On install or update its Value is the
                // chosen install folder, that is the destination, not the source media. Every
                // fixed path queued below is relative to that folder.
                foreach (var item in pathStores)
                {
                    // Stale-file cleanup runs only for the setup store, and only when that folder
                    // exists.
                    if (item.Key == VspPathStoreEnum.PathSetup && Directory.Exists(item.Value.Path))
                    {
                        // Every top-level file in the installed IO config folder that the new
                        // package does not ship is queued for deletion. On uninstall, updateFiles
                        // is empty, so every top-level file there is queued. Subfolders are not
                        // scanned.
                        var ioConfigPath = VspGlobal.GetPath(VspPathEnum.IOConfigPath, item.Value.Path);
                        if (Directory.Exists(ioConfigPath))
                        {
                            foreach (var fileFullName in DirectoryHelper.GetFilesSafe(ioConfigPath, "*.*", SearchOption.TopDirectoryOnly))
                            {
                                // Strips the root and its separator to get a relative name. For
                                // example, root "C:\P" and "C:\P\Data\a.x" give "Data\a.x". That
                                // name must match DestFileName exactly, otherwise a shipped file
                                // is also queued for deletion.
                                string fileName = fileFullName.Remove(0, item.Value.Path.Length + 1);
                                // Plain string equality is used, so case and separator characters
                                // must match the package's DestFileName exactly for a file to
                                // count as shipped.
                                if (!updateFiles.Any(it => it.DestFileName == fileName))
                                    removeFiles.Add(new SetupFileInfo(item.Value, fileName, PathSetup: item.Key));
                            }
                        }
                        // The same rule applies to the installed data folder: top-level files not
                        // shipped by the package are queued for deletion, and nested folders are
                        // left alone.
                        var dataFilesPath = VspGlobal.GetPath(VspPathEnum.DataPath, item.Value.Path);
                        if (Directory.Exists(dataFilesPath))
                        {
                            foreach (var fileFullName in DirectoryHelper.GetFilesSafe(dataFilesPath, "*.*", SearchOption.TopDirectoryOnly))
                            {
                                string fileName = fileFullName.Remove(0, item.Value.Path.Length + 1);
                                if (!updateFiles.Any(it => it.DestFileName == fileName))
                                    removeFiles.Add(new SetupFileInfo(item.Value, fileName, PathSetup: item.Key));
                            }
                        }

                        // Leftover bundle chunks are queued for deletion only when the web
                        // component is installed. Chunks that are still shipped are kept.
                        if (SetupInfo.WorkType != SetupWorkType.Uninstall && SetupInfo.Components.HasFlag(SetupComponent.IIS))
                        {
                            // The chunk folder names use forward slashes and are joined onto the
                            // web folder. The relative name stored for each chunk file is still
                            // cut from the full path returned by the directory scan.
                            var iisPath = VspGlobal.GetPath(VspPathEnum.WebPath, item.Value.Path);
                            foreach (var chunkPath in new string[] {
                                "wwwroot/js/components/dist/chunks",
                                "wwwroot/js/sp/dist/chunks"
                            })
                            {
                                if (Directory.Exists(VspUtils.CombinePath(iisPath, chunkPath)))
                                {
                                    foreach (var fileFullName in DirectoryHelper.GetFilesSafe(VspUtils.CombinePath(iisPath, chunkPath), "*.*", SearchOption.TopDirectoryOnly))
                                    {
                                        // The relative name is cut from the install root, not from
                                        // the chunk folder. This lets it line up with the
                                        // DestFileName values of the package, which are relative
                                        // to that root.
                                        string fileName = fileFullName.Remove(0, item.Value.Path.Length + 1);
                                        if (!updateFiles.Any(it => it.DestFileName == fileName))
                                            removeFiles.Add(new SetupFileInfo(item.Value, fileName, PathSetup: item.Key));
                                    }
                                }
                            }
                        }

                        // Any I/O error while scanning for old library files is swallowed, and the
                        // fixed list below is added regardless.
                        try
                        {
                            // The whole install tree is listed at once with AllDirectories. If any
                            // subfolder cannot be read, this call throws before any library file
                            // is added, so in that case none of the pattern-matched files are
                            // queued. The fixed list below still runs.
                            List<string> allFiles = Directory.GetFiles(item.Value.Path, "*.*", SearchOption.AllDirectories).ToList();
                            List<string> findDevExpressFiles = new List<string>();

                            // The test is "> 0", so a match at position 0 is excluded. Full paths
                            // always begin with the root, so real files still match.
                            findDevExpressFiles.AddRange(allFiles.Where(c => c.IndexOf("DevExpress.", StringComparison.CurrentCultureIgnoreCase) > 0 && c.IndexOf(".v13.2.", StringComparison.CurrentCultureIgnoreCase) > 0).ToArray());
                            findDevExpressFiles.AddRange(allFiles.Where(c => c.IndexOf("DevExpress.", StringComparison.CurrentCultureIgnoreCase) > 0 && c.IndexOf(".v15.1.", StringComparison.CurrentCultureIgnoreCase) > 0).ToArray());
                            findDevExpressFiles.AddRange(allFiles.Where(c => c.IndexOf("DevExpress.", StringComparison.CurrentCultureIgnoreCase) > 0 && c.IndexOf(".v15.2.", StringComparison.CurrentCultureIgnoreCase) > 0).ToArray());
                            findDevExpressFiles.AddRange(allFiles.Where(c => c.IndexOf("DevExpress.", StringComparison.CurrentCultureIgnoreCase) > 0 && c.IndexOf(".v16.1.", StringComparison.CurrentCultureIgnoreCase) > 0).ToArray());
                            findDevExpressFiles.AddRange(allFiles.Where(c => c.IndexOf("DevExpress.", StringComparison.CurrentCultureIgnoreCase) > 0 && c.IndexOf(".v18.1.", StringComparison.CurrentCultureIgnoreCase) > 0).ToArray());
                            findDevExpressFiles.AddRange(allFiles.Where(c => c.IndexOf("DevExpress.", StringComparison.CurrentCultureIgnoreCase) > 0 && c.IndexOf(".v18.2.", StringComparison.CurrentCultureIgnoreCase) > 0).ToArray());
                            findDevExpressFiles.AddRange(allFiles.Where(c => c.IndexOf("DevExpress.", StringComparison.CurrentCultureIgnoreCase) > 0 && c.IndexOf(".v19.2.", StringComparison.CurrentCultureIgnoreCase) > 0).ToArray());
                            findDevExpressFiles.AddRange(allFiles.Where(c => c.IndexOf("DevExpress.", StringComparison.CurrentCultureIgnoreCase) > 0 && c.IndexOf(".v20.1.", StringComparison.CurrentCultureIgnoreCase) > 0).ToArray());
                            findDevExpressFiles.AddRange(allFiles.Where(c => c.IndexOf("DevExpress.", StringComparison.CurrentCultureIgnoreCase) > 0 && c.IndexOf(".v21.1.", StringComparison.CurrentCultureIgnoreCase) > 0).ToArray());

                            // Distinct on the full paths keeps a file that matches more than one
                            // marker from being queued twice. Each kept path becomes a relative
                            // name by dropping the root and one separator.
                            findDevExpressFiles = findDevExpressFiles.Distinct().ToList();
                            for (int i = 0; i < findDevExpressFiles.Count; i++)
                                removeFiles.Add(new SetupFileInfo(item.Value, findDevExpressFiles[i].Substring(item.Value.Path.Length + 1), PathSetup: item.Key));
                        }
                        catch { }

                        // A fixed list of obsolete files and folders of older versions, queued on
                        // every run; a name the package ships is taken off the queue below.
                        // Missing entries are skipped silently by the removal loop.
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Adapter/Dsetup.exe", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Adapter/ns.txt", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Adapter/MS_equip.txt", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Adapter/MS_intf.txt", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Adapter/MS_mdm.txt", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Adapter/MS_spd.txt", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Adapters.Asev.exe", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Adapters.Asev.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Adapters.Assv.exe", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Adapters.Assv.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Adapters.Assv.Old.chm", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Equips.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Update/SetupPackage.zip", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/AxInterop.ZuluOcx.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/GuardantDotNetApi.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Interop.ZB.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Interop.ZuluLib.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Interop.ZuluOcx.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Opc.Ua.CertificateGenerator.exe", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Opc.Ua.Client.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Opc.Ua.ComInterop.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/OpcComRcw.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/OpcNetApi.Com.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/OpcNetApi.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/OpcNetApi.Xml.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.OpcServiceProxy.Config.xml", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.OpcServiceProxy.exe", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.OpcServiceProxy.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Microsoft.Extensions.Configuration.Abstractions.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Microsoft.Extensions.Configuration.Binder.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Microsoft.Extensions.Configuration.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Microsoft.Extensions.DependencyInjection.Abstractions.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Microsoft.Extensions.DependencyInjection.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Microsoft.Extensions.Logging.Abstractions.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Microsoft.Extensions.Logging.Configuration.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Microsoft.Extensions.Logging.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Microsoft.Extensions.Options.ConfigurationExtensions.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Microsoft.Extensions.Options.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Microsoft.Win32.Registry.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.Buffers.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.Collections.Immutable.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.Diagnostics.DiagnosticSource.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.Memory.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.Numerics.Vectors.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.Reflection.TypeExtensions.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.Runtime.CompilerServices.Unsafe.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.Security.Principal.Windows.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.Text.Encodings.Web.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.Text.Json.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.Threading.Tasks.Extensions.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.ValueTuple.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Adapters.Asdv.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Adapters.Modem.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Adapters.Setup.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Client.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.DataReader.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.ReportViewer.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.AppService.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.AppService.exe.InstallLog", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.AppService.InstallState", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.Console.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.DataService.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.DataService.exe.InstallLog", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.DataService.InstallState", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.ExtensionService.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.ExtensionService.exe.InstallLog", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.ExtensionService.InstallState", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.OpcService.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.OpcService.exe.InstallLog", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.OpcService.InstallState", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.TransportService.exe.config", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.TransportService.exe.InstallLog", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Services.TransportService.InstallState", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Update.Setup.exe.config", PathSetup: item.Key));
                        // Queued folders are deleted recursively in the folder-removal phase,
                        // which runs after copying. Unlike removeFiles, removePathGroup is not
                        // filtered against updateFiles, so everything under these folders goes at
                        // that point.
                        removePathGroup.Add(new SetupDirectoryInfo(item.Value, "Web/Bin", PathSetup: item.Key));
                        removePathGroup.Add(new SetupDirectoryInfo(item.Value, "Web/Content", PathSetup: item.Key));
                        removePathGroup.Add(new SetupDirectoryInfo(item.Value, "Web/JS", PathSetup: item.Key));
                        removePathGroup.Add(new SetupDirectoryInfo(item.Value, "Web/Scripts", PathSetup: item.Key));
                        removePathGroup.Add(new SetupDirectoryInfo(item.Value, "Web/Views", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/Global.asax", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/System.Data.SqlClient.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/x64/sni.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/x86/sni.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/System.Data.SqlClient.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/x64/sni.dll", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/x86/sni.dll", PathSetup: item.Key));

                        // Removed recursively along with whatever it contains, by the same later
                        // phase that removes the other queued folders.
                        removePathGroup.Add(new SetupDirectoryInfo(item.Value, @"Bin/Equipment", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/ObvaTo.Drivers.Unsafe.dll", PathSetup: item.Key));
                        // This is the copy under the install folder. Like every fixed entry, it is
                        // dropped from the queue by the later filter if updateFiles ships a file
                        // of exactly this relative name.
                        removeFiles.Add(new SetupFileInfo(item.Value, "Bin/Ionic.Zip.dll", PathSetup: item.Key));
                        // The same driver files are queued under both the x86 and the x64 folder.
                        foreach (string platform in new string[] { "x86", "x64" })
                        {
                            // With platform set to "x86" the name is
                            // "Bin/x86/ObvaTo.Drivers.Unsafe.dll", and the second pass gives the
                            // x64 name. Each pass therefore adds one entry per listed driver.
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/ObvaTo.Drivers.Unsafe.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/ApzTs11.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Elf.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Esco_mtr_06.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Esco_t.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Eu20m.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Im2300.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ivk101.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ivk102.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ivk102p.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ivk103.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/IvkTer.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Gran_KST.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Km5.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Mercury230.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/ModBus.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/MP400.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Multical602.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Pch3Art.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Rbp.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ro.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ro2.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ro2m.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ro2vent.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Rsl.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Rslc.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Rt.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Set4tm3.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tem104.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ter.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv010.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv010m.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv020.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv024.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv024m.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv024m_plus.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv025.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv026.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv026m.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv027.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv030.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv034.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv042.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tsrv043.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Tv7.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ursv010m.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ursv010m143.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ursv110.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ursv020.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ursv1xx.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ursv311.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ursv322.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ursv5xx.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Ursv5xxC.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/VemEx.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/VemPM.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Vkg.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Vkt5.dll", PathSetup: item.Key));
                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/Vkt7.dll", PathSetup: item.Key));

                            removeFiles.Add(new SetupFileInfo(item.Value, $"Bin/{platform}/GallezaControl.dll", PathSetup: item.Key));
                        }

                        // A folder under Web/Bin and a set of loose font files under Web/Fonts are
                        // queued. The Web/Fonts folder itself is not queued, so only the listed
                        // files leave it.
                        removePathGroup.Add(new SetupDirectoryInfo(item.Value, @"Web/Bin/Fonts", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/Fonts/fa-solid-900.eot", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/Fonts/fa-solid-900.svg", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/Fonts/fa-solid-900.ttf", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/Fonts/fa-solid-900.woff", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/Fonts/fa-solid-900.woff2", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/Fonts/glyphicons-halflings-regular.eot", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/Fonts/glyphicons-halflings-regular.svg", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/Fonts/glyphicons-halflings-regular.ttf", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/Fonts/glyphicons-halflings-regular.woff", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/Fonts/glyphicons-halflings-regular.woff2", PathSetup: item.Key));
                        removeFiles.Add(new SetupFileInfo(item.Value, "Web/Fonts/web-service.sfd", PathSetup: item.Key));
                    }
                }
                // From here on a file is never both copied and deleted. The test compares
                // DestFileName only, ignoring store and root. An update entry therefore protects
                // every queued entry with the same relative name, in any store. Example: a fixed
                // entry "Bin/Ionic.Zip.dll" is dropped if the package ships "Bin/Ionic.Zip.dll".
                // The check is an exact string match.
                removeFiles.RemoveAll(c => updateFiles.Any(it => it.DestFileName == c.DestFileName));

                // Service handles are captured before processes stop. The executable is looked up
                // in the update list first and then in the removal list. A null entry means
                // neither list has it, and that service's registration step is skipped.
                ServiceController spService = ServiceControl.GetService("ObvaTo.Services.AppService");
                // The first entry whose name ends with the executable name wins, ignoring case
                // under the Russian culture. On uninstall updateFiles is empty, so the entry
                // always comes from removeFiles. The handle from GetService is captured now,
                // before processes stop, and is used later to decide whether an unregistration is
                // needed.
                SetupFileInfo fileSpService = updateFiles.FirstOrDefault(c => c.DestFileName.EndsWith("ObvaTo.Services.AppService.exe", true, VspGlobal.CultureRu)) ?? removeFiles.FirstOrDefault(c => c.DestFileName.EndsWith("ObvaTo.Services.AppService.exe", true, VspGlobal.CultureRu));

                ServiceController dsService = ServiceControl.GetService("ObvaTo.Services.DataService");
                SetupFileInfo fileDsService = updateFiles.FirstOrDefault(c => c.DestFileName.EndsWith("ObvaTo.Services.DataService.exe", true, VspGlobal.CultureRu)) ?? removeFiles.FirstOrDefault(c => c.DestFileName.EndsWith("ObvaTo.Services.DataService.exe", true, VspGlobal.CultureRu));

                ServiceController tsService = ServiceControl.GetService("ObvaTo.Services.TransportService");
                SetupFileInfo fileTsService = updateFiles.FirstOrDefault(c => c.DestFileName.EndsWith("ObvaTo.Services.TransportService.exe", true, VspGlobal.CultureRu)) ?? removeFiles.FirstOrDefault(c => c.DestFileName.EndsWith("ObvaTo.Services.TransportService.exe", true, VspGlobal.CultureRu));

                ServiceController osService = ServiceControl.GetService("ObvaTo.Services.OpcService");
                SetupFileInfo fileOsService = updateFiles.FirstOrDefault(c => c.DestFileName.EndsWith("ObvaTo.Services.OpcService.exe", true, VspGlobal.CultureRu)) ?? removeFiles.FirstOrDefault(c => c.DestFileName.EndsWith("ObvaTo.Services.OpcService.exe", true, VspGlobal.CultureRu));

                // For this service no executable entry is looked up. Its unregistration below uses
                // a fixed path under the install Bin folder instead.
                ServiceController spsService = ServiceControl.GetService("ObvaTo.Services.OpcServiceProxy");

                // The OPC proxy service is unregistered only when it is marked obsolete, is
                // registered, and its executable is still present. Clearing the handle stops any
                // later use of it.
                if (SetupInfo.ObsoleteComponents.HasFlag(SetupComponent.OpcServiceProxy) && spsService != null && File.Exists(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, "Bin", "ObvaTo.Services.OpcServiceProxy.exe")))
                {
                    progressInfo.SetProgress($"Снятие регистрации службы OPC COM Classic...", 0, VspProgressBarStyle.Marquee);
                    ServiceControl.ServiceUnreg(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, "Bin", "ObvaTo.Services.OpcServiceProxy.exe"));
                    spsService = null;
                }

                // Captured alongside the others so that the registration phase after copying knows
                // whether the extension service was registered before this run.
                ServiceController esService = ServiceControl.GetService("ObvaTo.Services.ExtensionService");
                SetupFileInfo fileEsService = updateFiles.FirstOrDefault(c => c.DestFileName.EndsWith("ObvaTo.Services.ExtensionService.exe", true, VspGlobal.CultureRu)) ?? removeFiles.FirstOrDefault(c => c.DestFileName.EndsWith("ObvaTo.Services.ExtensionService.exe", true, VspGlobal.CultureRu));

                // Running program processes under the setup path are stopped before any file is
                // moved, copied or deleted.
                Work.StopVspProcess(pathStores[VspPathStoreEnum.PathSetup].Path, progressInfo, e.CancellationToken);

                // Report migration runs only on an update from product 4.0 with database 1.0.
                if (SetupInfo.WorkType == SetupWorkType.Update && VspCommonHelper.VspCompareTo(SetupInfo.ProductVersion, new Version(4, 0)) == 0)
                {
                    if (SetupInfo.SqlConnected && VspCommonHelper.VspCompareTo(SetupInfo.DataBaseVersion, new Version(1, 0)) == 0)
                    {
                        // The old report folder is found from the install path saved in the
                        // registry settings, not from SetupInfo.InstallPath. The new folders
                        // checked below come from VspGlobal.GetPath for the setup store.
                        var xFreeReportPath = VspUtils.CombinePath(VspUtils.GetNormalisedFullPath(VspGlobal.RegistrySettings.InstallPath, true), "Reports", "Free");
                        if (Directory.Exists(xFreeReportPath))
                        {
                            // Runs only when neither of the new folders exists, so the migration
                            // happens at most once.
                            if (!Directory.Exists(VspGlobal.GetPath(VspPathEnum.IOConfigPath, VspPathStoreEnum.PathSetup))
                                && !Directory.Exists(VspGlobal.GetPath(VspPathEnum.ReportsPath, VspPathStoreEnum.PathSetup)))
                            {
                                // Report metadata lives in the database, so the migration only
                                // runs when a service component is selected. The provider is
                                // opened with SchemaAlreadyExists, so it does not create tables,
                                // and it is disposed at the end of this block.
                                if (SetupInfo.Components.HasAnyService())
                                {
                                    using IVspProvider reportsProvider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(SetupInfo.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true);
                                    // Selects the five report columns from the report table under
                                    // the alias N0. The operand order fixes the value indexes used
                                    // when reading rows.
                                    var select = new DevExpress.Xpo.DB.SelectStatement(VspDataHelper.XpoClasses.DbReport.Table, "N0");
                                    select.Operands.Add(new DevExpress.Xpo.DB.QueryOperand("ReportFileName", "N0"));
                                    select.Operands.Add(new DevExpress.Xpo.DB.QueryOperand("Name", "N0"));
                                    select.Operands.Add(new DevExpress.Xpo.DB.QueryOperand("System", "N0"));
                                    select.Operands.Add(new DevExpress.Xpo.DB.QueryOperand("Description", "N0"));
                                    select.Operands.Add(new DevExpress.Xpo.DB.QueryOperand("EquipTypeId", "N0"));

                                    // Keyed by report file name; if names repeat, the first row
                                    // wins. Value indexes follow the operand order: 0 file name, 1
                                    // name, 2 system flag, 3 description, 4 equipment type.
                                    Dictionary<string, DevExpress.Xpo.DB.SelectStatementResultRow> oldReports = reportsProvider.SelectData(select).ResultSet[0].Rows.GroupBy(it => (string)it.Values[0]).ToDictionary(it => it.Key, it => it.First());

                                    // Both folders are created before any file is read, even if no
                                    // report turns out to need migrating. Their existence is what
                                    // makes the outer check false on every later run.
                                    Directory.CreateDirectory(VspGlobal.GetPath(VspPathEnum.ReportsPath, VspPathStoreEnum.PathSetup));
                                    Directory.CreateDirectory(VspGlobal.GetPath(VspPathEnum.IOConfigPath, VspPathStoreEnum.PathSetup));

                                    DevExpress.Xpo.DB.SelectStatementResultRow oldReport = null;
                                    foreach (var reportFullName in DirectoryHelper.GetFilesSafe(xFreeReportPath, "*.vspr", SearchOption.TopDirectoryOnly))
                                    {
                                        // Only top-level *.vspr files are read. A file is matched
                                        // to a database row by its name with extension. A file
                                        // with no row, or a system report, is not carried over; it
                                        // is lost when the old folder is deleted below.
                                        FileInfo fileInfo = new FileInfo(reportFullName);
                                        try
                                        {
                                            using (ReportInfo reportInfo = ReportInfo.Load(FileStore.FromFile(reportFullName)))
                                            {
                                                if (oldReports.TryGetValue(fileInfo.Name, out oldReport))
                                                {
                                                    // Any failure while handling one file is swallowed
                                                    // by the per-file catch, for example a load error or
                                                    // a null in a column being cast. Only that report is
                                                    // skipped and the loop goes on.
                                                    var isSystem = (bool)oldReport.Values[2];
                                                    // System reports are skipped. Only user reports are
                                                    // rewritten, with their database metadata, into the
                                                    // new reports folder.
                                                    if (!isSystem)
                                                    {
                                                        reportInfo.Name = (string)oldReport.Values[1];
                                                        reportInfo.IsSystem = isSystem;
                                                        reportInfo.Description = (string)oldReport.Values[3];
                                                        // The equipment type column is nullable. It is cast
                                                        // through int? to the enum, and an item is added
                                                        // only when a value is present.
                                                        if (oldReport.Values[4] != null)
                                                            reportInfo.ReportItems.Add(new ReportItemInfo() { EquipTypeCode = (EquipTypeCodeEnum)(int?)oldReport.Values[4] });
                                                        // The rewritten report keeps its original file name
                                                        // and goes into the new reports folder. The source
                                                        // file stays until the whole old folder is deleted
                                                        // after the loop.
                                                        FileStore report = FileStore.FromFile(VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.ReportsPath, VspPathStoreEnum.PathSetup), fileInfo.Name));
                                                        reportInfo.Save(report);
                                                    }
                                                }
                                            }
                                        }
                                        catch { }
                                    }
                                }

                                // The old folder is removed even when no service component is
                                // selected and nothing was migrated.
                                DirectoryHelper.TryDelete(xFreeReportPath, true);
                            }
                        }
                    }
                }

                if (SetupInfo.WorkType != SetupWorkType.Uninstall)
                {
                    // Данный код должен исполнятся до удаления и создания файлов!!!
                    // Синхронизация данных произойдет позже
                    if (VspCommonHelper.VspCompareTo(SetupInfo.ProductVersion, new Version(4, 0, 18, 2)) <= 0)
                    {
                        progressInfo.SetProgress("Перенос пользовательских данных...", 0, VspProgressBarStyle.Marquee);
                        // Relative names of user configuration files are normalized once so that
                        // they can be joined to both the setup and the software roots. The same
                        // relative name is kept in the target, so a file moves from setup\X to
                        // software\X.
                        string[] forwardPathsList = new string[]
                        {
                            "Bin/VspClientConfiguration.cfg",
                            "Bin/VspExternalConfiguration.cfg",
                            "Bin/ObvaTo.Adapters.Asev.cfg",
                            "Bin/ObvaTo.Adapters.Assv.cfg",
                        }.Select(it => VspUtils.NormalizePath(it, false)).ToArray();

                        List<string> forwardFilesList = new List<string>();
                        // Only files that exist under the setup root are listed. Missing ones are
                        // skipped without any message.
                        foreach (var fileName in forwardPathsList)
                        {
                            if (File.Exists(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileName)))
                                forwardFilesList.Add(fileName);
                        }

                        string[] forwardDirsList = new string[]
                        {
                            "Bin/Adapter/Template",
                            "Export",
                            "Reports/User",
                            "Schemes/User",
                        }.Select(it => VspUtils.NormalizePath(it)).ToArray();

                        foreach (var dirName in forwardDirsList)
                        {
                            if (Directory.Exists(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, dirName)))
                            {
                                // Remove keeps the leading separator; CombinePath joins the root and
                                // such a name as it joins the fixed names, which have none.
                                forwardFilesList.AddRange(DirectoryHelper.GetFilesSafe(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, dirName), "*.*", SearchOption.AllDirectories).Select(c => c.Remove(0, pathStores[VspPathStoreEnum.PathSetup].Path.Length)));
                            }
                        }

                        if (forwardFilesList.Count > 0)
                        {
                            // The software root is created with the shared access rules only when
                            // there is something to move, so an update with no user data leaves it
                            // untouched here.
                            if (!Directory.Exists(pathStores[VspPathStoreEnum.PathSoftwarePath].Path))
                                VspUtilsWin.CreateDirectory(pathStores[VspPathStoreEnum.PathSoftwarePath].Path, accessRules);

                            foreach (var fileName in forwardFilesList)
                            {
                                // A file already in the target is never overwritten. In that case
                                // the source is left where it is.
                                if (File.Exists(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileName))
                                    && !File.Exists(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSoftwarePath].Path, fileName))
                                    )
                                {
                                    // The target's parent folder is created with the same access
                                    // rules if it is missing. The file is then moved and given
                                    // those rules as well. A move that fails throws and ends the
                                    // run in the final catch.
                                    string dir = Path.GetDirectoryName(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSoftwarePath].Path, fileName));
                                    if (!Directory.Exists(dir))
                                        VspUtilsWin.CreateDirectory(dir, accessRules);

                                    File.Move(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileName), VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSoftwarePath].Path, fileName));
                                    VspUtilsWin.SetFileSecurity(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSoftwarePath].Path, fileName), accessRules);
                                }
                            }
                        }

                        // Only the subfolders are deleted here. Top-level files that were not
                        // moved stay in place.
                        foreach (var dirName in forwardDirsList)
                        {
                            // Every subfolder below each user folder is deleted recursively after
                            // the move. A nested file that stayed behind because its target
                            // already existed is deleted along with its subfolder; only top-level
                            // files survive.
                            if (Directory.Exists(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, dirName)))
                            {
                                foreach (var fullDirName in DirectoryHelper.GetDirectoriesSafe(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, dirName), "*", SearchOption.TopDirectoryOnly))
                                    DirectoryHelper.TryDelete(fullDirName, true);
                            }
                        }

                        if (SetupInfo.Components.HasAnyService() && OperatingSystem.IsWindows())
                        {
                            try
                            {
                                // The new value is written only when an old one was found and
                                // deleted. The console autostart is therefore not added for users
                                // who never had it.
                                bool needCreate = false;
                                // The console autostart entry moves from the machine Run key
                                // (32-bit view) to the current user's Run key, and only if it
                                // existed.
                                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                                using (RegistryKey registryKey = hklm.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true))
                                    if (registryKey != null && registryKey.GetValue("ObvaTo.Services.Console") != null)
                                    {
                                        needCreate = true;
                                        registryKey.DeleteValue("ObvaTo.Services.Console");
                                    }

                                if (needCreate)
                                {
                                    // The new value is the quoted path of the console executable
                                    // in the work folder of the setup store, so paths with spaces
                                    // stay intact. Any registry error in either step is swallowed,
                                    // for example a key that cannot be opened for writing. The
                                    // rest of the run carries on.
                                    using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
                                    using (RegistryKey registryKey = hklm.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true))
                                        if (registryKey != null)
                                            registryKey.SetValue("ObvaTo.Services.Console", "\"" + VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.WorkPath, VspPathStoreEnum.PathSetup), "ObvaTo.Services.Console.exe") + "\"");
                                }
                            }
                            catch { }
                        }
                    }
                }

                // The database is synced before folders are created and files copied. If the sync
                // throws, the final catch ends the run with nothing copied yet.
                if (SetupInfo.SqlConnected
                    && SetupInfo.WorkType != SetupWorkType.Uninstall
                    && SetupInfo.Components.HasAnyService())
                {
                    // The database is synced when its version is unknown or differs from the
                    // target. Backup options apply only to an existing database, which is when the
                    // version is known.
                    if (SetupInfo.DataBaseVersion == null || VspCommonHelper.VspCompareTo(SetupInfo.DataBaseVersion, VspGlobal.DatabaseVersion) != 0)
                    {
                        // The sync object gets the worker and progressInfo so it can report into
                        // the same progress display. The report, equipment-property,
                        // backup-removal and update-method choices come from fields of this form.
                        SyncBase sb = new SyncBase();
                        sb.WorkType = SetupInfo.WorkType;
                        sb.Worker = worker;
                        sb.progressInfo = progressInfo;
                        sb.DataSource = SetupInfo.DataSource;
                        sb.ReplaceReports = ReplaceReports;
                        sb.ReplaceEquipProperty = ReplaceEquipProperty;
                        sb.RemoveBackup = RemoveBackup;
                        sb.UpdateMethod = UpdateMethod;
                        if (SetupInfo.DataBaseVersion != null)
                        {
                            sb.MakeBackup = chMakeBackup.Checked;
                            sb.BackupFileName = textEditBackupFileName.Text;
                        }
                        sb.SqlIsSource = SetupInfo.SqlIsSourse;
                        SyncTask st = new SyncTask();
                        // The project path is the data folder under Program.RootPath, that is the
                        // setup source, because the installed copy does not exist yet at this
                        // point.
                        st.ProjectPath = VspGlobal.GetPath(VspPathEnum.DataPath, Program.RootPath);
                        // A null old version reaches the sync unchanged when no existing database
                        // version is known. In that case no backup options are passed either.
                        st.DBVersionOld = SetupInfo.DataBaseVersion;
                        st.DBVersionNew = VspGlobal.DatabaseVersion;
                        sb.Sync(st);
                    }
                }

                // When the Start menu group is unknown, it is inferred from an existing shortcut.
                // For an .exe target the group is the shortcut's folder; for help files it is one
                // level up. For example, "...\Programs\Group\Help\x.lnk" gives "Group".
                if (StringHelper.IsNullOrWhiteSpace(SetupInfo.StartLinkPath))
                {
                    // Every shortcut in the common Programs folder is scanned recursively, not
                    // just one group. The first shortcut in enumeration order that points at a
                    // shipped executable or help file decides the group.
                    string[] linkFiles = DirectoryHelper.GetFilesSafe(ObvaToWin32.GetSpecialFolderLocation(CSIDL.CSIDL_COMMON_PROGRAMS), "*.lnk", SearchOption.AllDirectories);
                    List<SetupFileInfo> setupFiles = setupFileList.Files.Where(c => c.DestFileName.EndsWith(".exe", true, VspGlobal.CultureRu) || c.DestFileName.EndsWith(".chm", true, VspGlobal.CultureRu) || c.DestFileName.EndsWith(".pdf", true, VspGlobal.CultureRu)).ToList();
                    foreach (var linkFile in linkFiles.Where(File.Exists))
                    {
                        try
                        {
                            // Shortcuts that cannot be opened or read are skipped by the per-link
                            // catch, so one broken shortcut does not stop the search.
                            using (ShellLink link = new ShellLink(linkFile))
                            {
                                SetupFileInfo foundedItem = setupFiles.FirstOrDefault(c => link.Target.EndsWith(c.DestFileName, true, VspGlobal.CultureRu));
                                if (foundedItem != null)
                                {
                                    // A help file's shortcut is expected one folder deeper than an
                                    // executable's, so one level is added going up. The folder
                                    // name alone, not the full path, is stored in
                                    // SetupInfo.StartLinkPath.
                                    string lnkDir = foundedItem.DestFileName.EndsWith(".exe", true, VspGlobal.CultureRu) ? Path.GetDirectoryName(link.ShortCutFile) : Directory.GetParent(Path.GetDirectoryName(link.ShortCutFile)).FullName;
                                    lnkDir = new DirectoryInfo(lnkDir).Name;
                                    SetupInfo.StartLinkPath = new DirectoryInfo(lnkDir).Name;
                                    break;
                                }
                            }
                        }
                        catch { }
                    }
                }

                // The desktop is always added, so the count check below always passes.
                List<string> linkPaths = new List<string>();
                if (!StringHelper.IsNullOrWhiteSpace(SetupInfo.StartLinkPath))
                    linkPaths.Add(VspUtils.CombinePath(ObvaToWin32.GetSpecialFolderLocation(CSIDL.CSIDL_COMMON_PROGRAMS), SetupInfo.StartLinkPath));
                linkPaths.Add(ObvaToWin32.GetSpecialFolderLocation(CSIDL.CSIDL_COMMON_DESKTOPDIRECTORY));
                if (linkPaths.Count > 0)
                {
                    // Only executables, help files and PDFs can carry shortcuts. The filter is
                    // case-insensitive under the Russian culture.
                    List<SetupFileInfo> setupFiles = setupFileList.Files.Where(c => c.DestFileName.EndsWith(".exe", true, VspGlobal.CultureRu) || c.DestFileName.EndsWith(".chm", true, VspGlobal.CultureRu) || c.DestFileName.EndsWith(".pdf", true, VspGlobal.CultureRu)).ToList();
                    // Only folders that exist are scanned. The result combines shortcuts in the
                    // Start menu group, if one is set, with all shortcuts on the common desktop,
                    // searching subfolders too.
                    string[] linkFiles = linkPaths.Where(Directory.Exists).Select(linkPath => DirectoryHelper.GetFilesSafe(linkPath, "*.lnk", SearchOption.AllDirectories)).SelectMany(files => files.Where(File.Exists)).ToArray();
                    foreach (var linkFile in linkFiles)
                    {
                        try
                        {
                            using (ShellLink link = new ShellLink(linkFile))
                            {
                                // A shortcut matches the first file whose relative name its target
                                // ends with. Because only the suffix is compared, a shortcut to
                                // another copy of the program elsewhere on disk is matched as
                                // well.
                                SetupFileInfo foundedItem = setupFiles.FirstOrDefault(c => link.Target.EndsWith(c.DestFileName, true, VspGlobal.CultureRu));
                                // Existing shortcuts are recorded on the matching file entry, to
                                // be reused on install or deleted on removal.
                                if (foundedItem != null)
                                    foundedItem.LinkFiles.Add(link.ShortCutFile);
                            }
                        }
                        catch { }
                    }
                }

                // Progress is weighted by bytes. With files of 10, 30 and 60 bytes, progress reads
                // 40% after the second file. A zero total leaves the bar unchanged.
                long sumLength = updateFiles.Sum(c => c.Lenght), current = 0;

                // Folder creation is skipped entirely when no folder is listed. The shared
                // application data folder below is then not prepared either.
                if (createPathGroup.Count > 0)
                {
                    progressInfo.SetProgress("Создание директорий...", 0, VspProgressBarStyle.Marquee);

                    string destPath;
                    bool isNext = true;
                    int tryProcess = 0;
                    while (isNext)
                    {
                        // The shared application data folder is prepared before the others. If it
                        // cannot be created, the whole run stops.
                        destPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Galleza");
                        try
                        {
                            // A cancel returns at once and sets no page or message. The worker
                            // state is left as it was before this step.
                            if (e.Cancel)
                                return;

                            DirectoryInfo dir;
                            if (!Directory.Exists(destPath))
                                dir = Directory.CreateDirectory(destPath);
                            else
                                dir = new DirectoryInfo(destPath);
                            // Applied to the folder on every run, whether the folder was just
                            // created or already existed.
                            VspUtilsWin.TryAllowWriteRightsForAllUsers(dir, true);

                            isNext = false;
                        }
                        catch (Exception exc)
                        {
                            // Cancellation is rethrown. Other failures retry: in silent mode up to
                            // 3 attempts with 100 ms between them, otherwise until the user
                            // cancels the dialog.
                            if (VspCommonHelper.IsCancelException(exc))
                                throw;

                            // Retry count trace in silent mode: after the first failure tryProcess
                            // is 1 and a retry follows. After the second it is 2 and another retry
                            // follows. After the third it is 3, isNext becomes false, and the step
                            // gives up.
                            if (Program.SilentMode)
                            {
                                e.Thread.Sleep(100);
                                tryProcess++;
                                isNext = tryProcess < 3;
                            }
                            else
                                isNext = (DialogResult)base.Invoke(new QueryDialogResult((name) => XtraMessageBox.Show(this, $"Не удается создать директорию: \"{name}\"\r\nВозможно у Вас не достаточно прав для данной операции. Повторить попытку?", VspFormManager.AppCaptionName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error)), destPath) == System.Windows.Forms.DialogResult.Retry;

                            // In silent mode the failure is only logged, and the method returns
                            // without any completion items. Interactively, the error text and the
                            // completion page are set before returning.
                            if (!isNext)
                            {
                                if (Program.SilentMode)
                                {
                                    Program.Log.Write(VspLogMessageType.Error, $"Не удается создать директорию: {destPath}");
                                    return;
                                }

                                workerState.RichCompleteItems.Add(new RichTextItem() { Text = "Ошибка", Style = RichTextBoxHelperStyle.Bold, ForeColor = VspFormCommonHelper.ColorDanger });
                                workerState.RichCompleteItems.Add(new RichTextItem() { Text = $"Операция отменена пользователем.", Style = RichTextBoxHelperStyle.Text });
                                workerState.PageToOpen = wpComplete;
                                return;
                            }
                        }
                    }

                    // A folder entry can belong to several stores. It is created under each
                    // store's root in turn, and each creation has its own retry loop and counter.
                    foreach (var item in createPathGroup)
                    {
                        foreach (var store in item.PathStores)
                        {
                            // The entry name is relative. Example: entry "Bin/Logs" in the
                            // software store becomes that store's root joined with "Bin/Logs".
                            destPath = VspUtils.CombinePath(pathStores[store].Path, item.Name);

                            isNext = true;
                            tryProcess = 0;
                            while (isNext)
                            {
                                try
                                {
                                    if (e.Cancel)
                                        return;

                                    // Existing folders are left as they are; only missing ones are
                                    // created.
                                    if (!Directory.Exists(destPath))
                                    {
                                        // Для директорий, которые расположены в папке Программных данных выставляем удаленные права доступа для всех пользователей
                                        if (store == VspPathStoreEnum.PathSoftwarePath)
                                            VspUtilsWin.CreateDirectory(destPath, accessRules);
                                        else
                                            Directory.CreateDirectory(destPath);
                                    }
                                    isNext = false;
                                }
                                catch (Exception exc)
                                {
                                    if (VspCommonHelper.IsCancelException(exc))
                                        throw;

                                    if (Program.SilentMode)
                                    {
                                        e.Thread.Sleep(100);
                                        tryProcess++;
                                        isNext = tryProcess < 3;
                                    }
                                    else
                                        isNext = (DialogResult)base.Invoke(new QueryDialogResult((name) => XtraMessageBox.Show(this, $"Не удается создать директорию: \"{name}\"\r\nВозможно у Вас не достаточно прав для данной операции. Повторить попытку?", VspFormManager.AppCaptionName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error)), destPath) == System.Windows.Forms.DialogResult.Retry;

                                    if (!isNext)
                                    {
                                        if (Program.SilentMode)
                                        {
                                            Program.Log.Write(VspLogMessageType.Error, $"Не удается создать директорию: {destPath}");
                                            return;
                                        }

                                        workerState.RichCompleteItems.Add(new RichTextItem() { Text = "Ошибка", Style = RichTextBoxHelperStyle.Bold, ForeColor = VspFormCommonHelper.ColorDanger });
                                        workerState.RichCompleteItems.Add(new RichTextItem() { Text = $"Операция отменена пользователем.", Style = RichTextBoxHelperStyle.Text });
                                        workerState.PageToOpen = wpComplete;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                if (updateFiles.Count > 0)
                {
                    progressInfo.SetProgress(IsUpdateProgressTime(), "Копирование файлов...", 0, VspProgressBarStyle.Continuous);

                    foreach (var item in updateFiles)
                    {
                        // The sub-caption shows the relative destination name of the entry being
                        // copied, once per entry and not once per store.
                        progressInfo.SetProgressSubText(IsUpdateProgressTime(), item.DestFileName);

                        // The source path is built from the entry's own root. On install and
                        // update that root is the setup source, while each destination uses the
                        // matching root in pathStores.
                        string source = VspUtils.CombinePath(item.RootPath.Path, item.SourceFileName);
                        foreach (var store in item.PathStores)
                        {
                            string dest = VspUtils.CombinePath(pathStores[store].Path, item.DestFileName);
                            string destPath = Path.GetDirectoryName(dest);

                            bool isNext = true;
                            int tryProcess = 0;
                            while (isNext)
                            {
                                try
                                {
                                    if (e.Cancel)
                                        return;

                                    // The parent folder is created here as well, using the
                                    // software-store rules when the store is the software store. A
                                    // copy therefore works even if its folder was not in the
                                    // creation list.
                                    if (!Directory.Exists(destPath))
                                    {
                                        // Для директорий, которые расположены в папке Программных данных выставляем удаленные права доступа для всех пользователей
                                        if (store == VspPathStoreEnum.PathSoftwarePath)
                                            VspUtilsWin.CreateDirectory(destPath, accessRules);
                                        else
                                            Directory.CreateDirectory(destPath);
                                    }
                                    // The read-only flag is cleared before overwriting because
                                    // File.Copy cannot replace a read-only target. It is cleared
                                    // again after the copy because the copy takes on the source's
                                    // attributes.
                                    if (File.Exists(dest))
                                    {
                                        FileAttributes attr = File.GetAttributes(dest);
                                        if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                        {
                                            // XOR is used only after checking that the bit is set,
                                            // so it always clears it. Example: ReadOnly|Archive
                                            // becomes Archive.
                                            attr ^= FileAttributes.ReadOnly;
                                            File.SetAttributes(dest, attr);
                                        }
                                    }
                                    // Overwrite is allowed, so a file left over from a previous
                                    // install is simply replaced.
                                    File.Copy(source, dest, true);

                                    // Для файлов, которые расположены в папке Программных данных выставляем удаленные права доступа для всех пользователей
                                    if (store == VspPathStoreEnum.PathSoftwarePath)
                                        VspUtilsWin.SetFileSecurity(dest, accessRules);

                                    // Checked again after the copy so that no installed file ends
                                    // up read-only, whatever attributes the source had.
                                    FileAttributes at = File.GetAttributes(dest);
                                    if ((at & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                    {
                                        at = at ^ FileAttributes.ReadOnly;
                                        File.SetAttributes(dest, at);
                                    }
                                    isNext = false;
                                }
                                catch (ThreadAbortException)
                                {
                                    throw;
                                }
                                catch (ThreadInterruptedException)
                                {
                                    throw;
                                }
                                catch
                                {
                                    if (Program.SilentMode)
                                    {
                                        e.Thread.Sleep(100);
                                        tryProcess++;
                                        isNext = tryProcess < 3;
                                    }
                                    else
                                        isNext = (DialogResult)base.Invoke(new QueryDialogResult((filename) => XtraMessageBox.Show(this, $"Не удается скопировать файл: \"{filename}\"\r\nВозможно файл занят другим процессом или у Вас не достаточно прав для данной операции. Повторить попытку?", VspFormManager.AppCaptionName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error)), item.DestFileName) == System.Windows.Forms.DialogResult.Retry;

                                    // Here the silent and interactive cases end the same way: the
                                    // error text and the completion page are set. Unlike the
                                    // folder steps, nothing is written to the log in silent mode.
                                    if (!isNext)
                                    {
                                        workerState.RichCompleteItems.Add(new RichTextItem() { Text = "Ошибка", Style = RichTextBoxHelperStyle.Bold, ForeColor = VspFormCommonHelper.ColorDanger });
                                        workerState.RichCompleteItems.Add(new RichTextItem() { Text = $"Операция отменена пользователем.", Style = RichTextBoxHelperStyle.Text });
                                        workerState.PageToOpen = wpComplete;
                                        return;
                                    }
                                }
                            }
                        }
                        // Progress counts each entry once, however many stores it is copied to.
                        current += item.Lenght;

                        // current * 100 is computed in long before dividing, so large totals keep
                        // their precision. The result stays between 0 and 100 because current
                        // never exceeds sumLength.
                        if (sumLength > 0)
                            progressInfo.SetProgress(IsUpdateProgressTime(), null, (int)(current * 100 / sumLength), VspProgressBarStyle.Continuous);
                    }
                    // The worker's own progress is set to 100 once all entries are copied,
                    // separately from the caption progress bar.
                    worker.SetProgress(100);
                    progressInfo.SetProgressSubText("");
                }

                // The uninstaller is refreshed from the setup media. An Uninstall.exe beside the
                // running program, if present, then overwrites it.
                if (SetupInfo.WorkType != SetupWorkType.Uninstall && Program.SetupPath != null)
                {
                    // Копируем деинсталлятор в пользовательскую директорию
                    if (File.Exists(VspUtils.CombinePath(Program.SetupPath, "Setup.exe")))
                    {
                        // The setup executable from the media becomes the installed uninstaller,
                        // with its read-only flag cleared so later runs can overwrite or delete
                        // it.
                        File.Copy(VspUtils.CombinePath(Program.SetupPath, "Setup.exe"), VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, "Uninstall.exe"), true);
                        Work.FileResetReadOnlyAttribute(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, "Uninstall.exe"));
                    }
                    // This second copy overwrites the first when present. Its read-only flag is
                    // not cleared here.
                    if (File.Exists(VspUtils.CombinePath(Program.RootPath, "Uninstall.exe")))
                        File.Copy(VspUtils.CombinePath(Program.RootPath, "Uninstall.exe"), VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, "Uninstall.exe"), true);
                }

                // Removes download zone markers from the installed files.
                FileSystem.DeleteZoneStreams(pathStores[VspPathStoreEnum.PathSetup].Path);

                #region Services
                // Each service is unregistered and registered again from the new copy, so it
                // always points at current executables. This has to happen after copying. On
                // uninstall, or when the component is not selected, services are only
                // unregistered.
                if (fileDsService != null)
                {
                    // Unregistration runs against the executable in the install folder. Files are
                    // removed only later, so on uninstall that executable is still on disk at this
                    // point.
                    progressInfo.SetProgress("Обновление регистрации службы обработки данных...", 0, VspProgressBarStyle.Marquee);
                    // Для деаинсталяции сделаем свою регистрацию
                    if (dsService != null)
                    {
                        ServiceControl.ServiceUnreg(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileDsService.DestFileName));
                        dsService = null;
                    }
                    // The handle is null here in both possible cases, never registered or just
                    // unregistered. The test therefore depends only on the work type and the
                    // Server flag: the data service is registered again on every install or update
                    // that selects Server.
                    if (dsService == null && SetupInfo.WorkType != SetupWorkType.Uninstall && SetupInfo.Components.HasFlag(SetupComponent.Server))
                    {
                        ServiceControl.ServiceReg(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileDsService.DestFileName));
                        dsService = ServiceControl.GetService("ObvaTo.Services.DataService");
                    }
                }
                if (fileSpService != null)
                {
                    // The application service follows the same unregister-then-register pattern
                    // and is tied to the Server flag as well.
                    progressInfo.SetProgress("Обновление регистрации службы приложений...", 0, VspProgressBarStyle.Marquee);
                    // Для деаинсталяции сделаем свою регистрацию
                    if (spService != null)
                    {
                        ServiceControl.ServiceUnreg(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileSpService.DestFileName));
                        spService = null;
                    }
                    if (spService == null && SetupInfo.WorkType != SetupWorkType.Uninstall && SetupInfo.Components.HasFlag(SetupComponent.Server))
                    {
                        ServiceControl.ServiceReg(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileSpService.DestFileName));
                        spService = ServiceControl.GetService("ObvaTo.Services.AppService");
                    }
                }
                if (fileTsService != null)
                {
                    // The transport service is also tied to the Server flag. It is registered
                    // again from the newly copied executable.
                    progressInfo.SetProgress("Обновление регистрации транспортной службы...", 0, VspProgressBarStyle.Marquee);
                    // Для деаинсталяции сделаем свою регистрацию
                    if (tsService != null)
                    {
                        ServiceControl.ServiceUnreg(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileTsService.DestFileName));
                        tsService = null;
                    }
                    if (tsService == null && SetupInfo.WorkType != SetupWorkType.Uninstall && SetupInfo.Components.HasFlag(SetupComponent.Server))
                    {
                        ServiceControl.ServiceReg(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileTsService.DestFileName));
                        tsService = ServiceControl.GetService("ObvaTo.Services.TransportService");
                    }
                }
                if (fileOsService != null)
                {
                    progressInfo.SetProgress("Обновление регистрации службы OPC UA...", 0, VspProgressBarStyle.Marquee);
                    // Для деаинсталяции сделаем свою регистрацию
                    if (osService != null)
                    {
                        ServiceControl.ServiceUnreg(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileOsService.DestFileName));
                        osService = null;
                    }
                    // This service depends on the OpcService flag instead of the Server flag, so
                    // it can be dropped while the server services stay.
                    if (osService == null && SetupInfo.WorkType != SetupWorkType.Uninstall && SetupInfo.Components.HasFlag(SetupComponent.OpcService))
                    {
                        ServiceControl.ServiceReg(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileOsService.DestFileName));
                        osService = ServiceControl.GetService("ObvaTo.Services.OpcService");
                    }
                }
                if (fileEsService != null)
                {
                    progressInfo.SetProgress("Обновление регистрации службы расширений...", 0, VspProgressBarStyle.Marquee);
                    // Для деаинсталяции сделаем свою регистрацию
                    if (esService != null)
                    {
                        ServiceControl.ServiceUnreg(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileEsService.DestFileName));
                        esService = null;
                    }
                    // The extension service depends on its own component flag, using the same
                    // unregister-then-register pattern.
                    if (esService == null && SetupInfo.WorkType != SetupWorkType.Uninstall && SetupInfo.Components.HasFlag(SetupComponent.ExtensionService))
                    {
                        ServiceControl.ServiceReg(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, fileEsService.DestFileName));
                        esService = ServiceControl.GetService("ObvaTo.Services.ExtensionService");
                    }
                }
                #endregion

                if (SetupInfo.WorkType != SetupWorkType.Uninstall && SetupInfo.Components.HasFlag(SetupComponent.IIS))
                {
                    // Before Windows version 6.2, ASP.NET 4 is registered first.
                    if (Environment.OSVersion.Version < new Version(6, 2))
                    {
                        progressInfo.SetProgress("Настройка ASP.NET...", 0, VspProgressBarStyle.Marquee);
                        // Runs before the site is touched, and only on Windows versions below 6.2
                        // as reported by Environment.OSVersion.
                        IisInstallComponents.InstallASPNET40();
                    }

                    using IisBase iis = IisBase.GetNewIis(VspGlobal.GetPath(VspPathEnum.WebPath, pathStores[VspPathStoreEnum.PathSetup].Path));
                    // A site is updated only when GetNewIis finds one and it is installed. The
                    // pool gets the platform resolved at the start of the run.
                    if (iis != null && iis.IsInstall)
                    {
                        iis.UpdatePool(SetupInfo.PrefferedPlatform);
                        iis.UpdateWebPath();
                    }
                }
                else
                {
                    // Если выбрана одна из двух - удалить, но перед этим конечно проверить есть ли удаляемый компонент
                    using IisBase iis = IisBase.GetNewIis(VspGlobal.GetPath(VspPathEnum.WebPath, pathStores[VspPathStoreEnum.PathSetup].Path));
                    // This branch covers both uninstall and an install or update without the IIS
                    // component, so deselecting the web component removes an existing site.
                    if (iis != null && iis.IsInstall)
                        iis.Uninstall();
                }

                // Removal runs after services are unregistered and the site is removed, so their
                // files are no longer held open.
                if (removeFiles.Count > 0)
                {
                    // The removal list may contain entries for files that do not exist, such as
                    // the fixed names queued earlier. These are skipped quietly because each
                    // deletion first checks that the file exists.
                    progressInfo.SetProgress("Удаление файлов...", 0, VspProgressBarStyle.Marquee);
                    foreach (var item in removeFiles)
                    {
                        progressInfo.SetProgressSubText(item.DestFileName);
                        // Each entry is deleted from every store it lists, with separate retries
                        // for each store.
                        foreach (var store in item.PathStores)
                        {
                            string dest = VspUtils.CombinePath(pathStores[store].Path, item.DestFileName);
                            string destPath = Path.GetDirectoryName(dest);

                            bool isNext = true;
                            int tryProcess = 0;
                            while (isNext)
                            {
                                try
                                {
                                    if (e.Cancel)
                                        return;

                                    if (File.Exists(dest))
                                    {
                                        FileAttributes attr = File.GetAttributes(dest);
                                        // Read-only files are made writable first so the delete
                                        // does not fail. The XOR only runs when the bit is set, so
                                        // it always clears it.
                                        if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                        {
                                            attr = attr ^ FileAttributes.ReadOnly;
                                            File.SetAttributes(dest, attr);
                                        }

                                        File.Delete(dest);
                                    }
                                    isNext = false;
                                }
                                catch (ThreadAbortException)
                                {
                                    throw;
                                }
                                catch (ThreadInterruptedException)
                                {
                                    throw;
                                }
                                catch
                                {
                                    if (Program.SilentMode)
                                    {
                                        e.Thread.Sleep(100);
                                        tryProcess++;
                                        isNext = tryProcess < 3;
                                    }
                                    else
                                        isNext = (DialogResult)base.Invoke(new QueryDialogResult((filename) => XtraMessageBox.Show(this, $"Не удается удалить файл: \"{filename}\"\r\nВозможно файл занят другим процессом или у Вас не достаточно прав для данной операции. Повторить попытку?", VspFormManager.AppCaptionName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error)), item.DestFileName) == System.Windows.Forms.DialogResult.Retry;

                                    // As in the copy phase, a silent run that runs out of retries
                                    // ends with the error items and the completion page, and the
                                    // remaining entries are not processed.
                                    if (!isNext)
                                    {
                                        workerState.RichCompleteItems.Add(new RichTextItem() { Text = "Ошибка", Style = RichTextBoxHelperStyle.Bold, ForeColor = VspFormCommonHelper.ColorDanger });
                                        workerState.RichCompleteItems.Add(new RichTextItem() { Text = $"Операция отменена пользователем.", Style = RichTextBoxHelperStyle.Text });
                                        workerState.PageToOpen = wpComplete;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    progressInfo.SetProgressSubText("");
                }

                if (removePathGroup.Count > 0)
                {
                    progressInfo.SetProgress("Удаление директорий...", 0, VspProgressBarStyle.Marquee);
                    foreach (var item in removePathGroup)
                    {
                        foreach (var store in item.PathStores)
                        {
                            // Each folder is deleted recursively under each of its stores. A
                            // folder that does not exist counts as done.
                            string destPath = VspUtils.CombinePath(pathStores[store].Path, item.Name);
                            bool isNext = true;
                            int tryProcess = 0;

                            while (isNext)
                            {
                                try
                                {
                                    if (e.Cancel)
                                        return;

                                    if (Directory.Exists(destPath))
                                        Directory.Delete(destPath, true);
                                    isNext = false;
                                }
                                catch (ThreadAbortException)
                                {
                                    throw;
                                }
                                catch (ThreadInterruptedException)
                                {
                                    throw;
                                }
                                catch
                                {
                                    if (Program.SilentMode)
                                    {
                                        e.Thread.Sleep(100);
                                        tryProcess++;
                                        isNext = tryProcess < 3;
                                    }
                                    else
                                        isNext = (DialogResult)base.Invoke(new QueryDialogResult((filename) => XtraMessageBox.Show(this, $"Не удается удалить директорию: \"{filename}\"\r\nВозможно директория используется или у Вас не достаточно прав для данной операции. Повторить попытку?", VspFormManager.AppCaptionName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error)), destPath) == System.Windows.Forms.DialogResult.Retry;

                                    if (!isNext)
                                    {
                                        workerState.RichCompleteItems.Add(new RichTextItem() { Text = "Ошибка", Style = RichTextBoxHelperStyle.Bold, ForeColor = VspFormCommonHelper.ColorDanger });
                                        workerState.RichCompleteItems.Add(new RichTextItem() { Text = $"Операция отменена пользователем.", Style = RichTextBoxHelperStyle.Text });
                                        workerState.PageToOpen = wpComplete;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                // The whole setup folder is deleted. If the user gives up or retries run out, the
                // loop breaks and the run still finishes as successful.
                if (SetupInfo.WorkType == SetupWorkType.Uninstall && !StringHelper.IsNullOrWhiteSpace(pathStores[VspPathStoreEnum.PathSetup].Path) && Directory.Exists(pathStores[VspPathStoreEnum.PathSetup].Path))
                {
                    bool isNext = true;
                    int tryProcess = 0;

                    while (isNext)
                    {
                        try
                        {
                            if (e.Cancel)
                                return;

                            // The whole setup root is deleted recursively, including files that no
                            // list mentioned, such as user files still in the install folder.
                            Directory.Delete(VspUtils.NormalizePath(pathStores[VspPathStoreEnum.PathSetup].Path, true), true);
                            isNext = false;
                        }
                        catch (ThreadAbortException)
                        {
                            throw;
                        }
                        catch (ThreadInterruptedException)
                        {
                            throw;
                        }
                        catch
                        {
                            if (Program.SilentMode)
                            {
                                e.Thread.Sleep(100);
                                tryProcess++;
                                isNext = tryProcess < 3;
                            }
                            else
                                isNext = (DialogResult)base.Invoke(new QueryDialogResult((filename) => XtraMessageBox.Show(this, $"Не удается удалить папку: \"{pathStores[VspPathStoreEnum.PathSetup].Path}\"\r\nПовторить операцию?", VspFormManager.AppCaptionName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error)), "") == System.Windows.Forms.DialogResult.Retry;

                            if (!isNext)
                                break;
                        }
                    }
                }

                if (SetupInfo.WorkType != SetupWorkType.Uninstall)
                {
                    if (linkPaths.Count > 0)
                    {
                        // Only entries that carry shortcut settings and ask for at least one
                        // shortcut are handled. ToList takes a snapshot before any shortcut files
                        // change.
                        foreach (var item in updateFiles.Where(c => c.Shortcut != null && c.Shortcut.CreateLink != CreateLinkEnum.None).ToList())
                        {
                            // Pass 0 handles the Start menu and pass 1 the desktop. Each pass
                            // applies only when the shortcut flag and the user option are both
                            // set.
                            for (int i = 0; i < 2; i++)
                            {
                                string path;
                                string name;

                                if (i == 0 && item.Shortcut.CreateLink.HasFlag(CreateLinkEnum.StartMenu) && SetupInfo.CreateStartPathLinks && !StringHelper.IsNullOrWhiteSpace(SetupInfo.StartLinkPath))
                                {
                                    // The Start menu target is the group folder plus the entry's
                                    // own subfolder. The default link name is added later to form
                                    // the file name.
                                    path = VspUtils.CombinePath(ObvaToWin32.GetSpecialFolderLocation(CSIDL.CSIDL_COMMON_PROGRAMS), SetupInfo.StartLinkPath, item.Shortcut.CreateLinkPath);
                                    name = item.Shortcut.DefaultLinkName;
                                }
                                else if (i == 1 && item.Shortcut.CreateLink.HasFlag(CreateLinkEnum.Desktop) && SetupInfo.CreateDesktopLinks)
                                {
                                    path = ObvaToWin32.GetSpecialFolderLocation(CSIDL.CSIDL_COMMON_DESKTOPDIRECTORY);
                                    name = item.Shortcut.DefaultLinkName;
                                }
                                else
                                    continue;

                                // Existing shortcuts under the target folder are reused. If there
                                // are none, one is created with the default name.
                                List<string> linkFiles = item.LinkFiles.Where(c => c.StartsWith(path, true, VspGlobal.CultureRu)).ToList();
                                // Recorded shortcuts are chosen by a case-insensitive prefix of
                                // the target folder. Example: with the group folder as the prefix,
                                // a recorded link in one of its subfolders also counts and is
                                // reused.
                                if (linkFiles.Count == 0)
                                    linkFiles.Add(VspUtils.CombinePath(path, name + ".lnk"));

                                foreach (var linkFile in linkFiles)
                                {
                                    try
                                    {
                                        if (e.Cancel)
                                            return;

                                        // The shortcut's folder is created first, so a new group
                                        // or subfolder appears even when no shortcut existed
                                        // before.
                                        if (!Directory.Exists(Path.GetDirectoryName(linkFile)))
                                            Directory.CreateDirectory(Path.GetDirectoryName(linkFile));
                                        if (File.Exists(linkFile))
                                        {
                                            try
                                            {
                                                using (ShellLink link = new ShellLink())
                                                {
                                                    // A shortcut with another name is renamed to the
                                                    // default name. If a default-named one already
                                                    // exists, the old one is deleted and the default one
                                                    // is retargeted.
                                                    if (linkFile != VspUtils.CombinePath(path, name + ".lnk"))
                                                    {
                                                        if (!File.Exists(VspUtils.CombinePath(path, name + ".lnk")))
                                                            File.Move(linkFile, VspUtils.CombinePath(path, name + ".lnk"));
                                                        else
                                                            File.Delete(linkFile);

                                                        // The surviving default-named shortcut is opened and
                                                        // pointed at the installed file, with its working
                                                        // folder set to that file's folder.
                                                        link.Open(VspUtils.CombinePath(path, name + ".lnk"));
                                                        link.Target = VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, item.DestFileName);
                                                        link.WorkingDirectory = Path.GetDirectoryName(link.Target);
                                                        link.Save();
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            link.Open(linkFile);
                                                            link.Target = VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, item.DestFileName);
                                                            link.WorkingDirectory = Path.GetDirectoryName(link.Target);
                                                            link.Save();
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            if (VspCommonHelper.IsCancelException(exc))
                                                                throw;

                                                            // A shortcut that cannot be updated is deleted, and
                                                            // the block below then recreates it.
                                                            FileHelper.TryDelete(linkFile);
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception exc)
                                            {
                                                // Any other error while reworking an existing
                                                // shortcut is ignored. The shortcut is left as it
                                                // was unless it was deleted, in which case the next
                                                // block recreates it.
                                                if (VspCommonHelper.IsCancelException(exc))
                                                    throw;
                                            }
                                        }
                                        // Reached for a new default-named path, or for a shortcut
                                        // that was deleted above because it could not be updated.
                                        if (!File.Exists(linkFile))
                                        {
                                            try
                                            {
                                                using (ShellLink link = new ShellLink())
                                                {
                                                    link.ShortCutFile = linkFile;
                                                    link.Target = VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSetup].Path, item.DestFileName);
                                                    link.WorkingDirectory = Path.GetDirectoryName(link.Target);
                                                    link.Save();
                                                }
                                            }
                                            catch (Exception exc)
                                            {
                                                if (VspCommonHelper.IsCancelException(exc))
                                                    throw;
                                            }
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        if (VspCommonHelper.IsCancelException(exc))
                                            throw;
                                    }
                                }
                            }
                        }
                    }
                }

                // On update and uninstall, shortcuts of removed files are deleted, along with
                // those of the two adapter help files.
                if (SetupInfo.WorkType != SetupWorkType.Install)
                {
                    // Entries come from the removal list, so on update only shortcuts of files
                    // being dropped are deleted here. LinkFiles holds the paths recorded during
                    // the shortcut scan.
                    List<SetupFileInfo> setupFiles = removeFiles.Where(c => c.Shortcut != null && c.Shortcut.CreateLink != CreateLinkEnum.None).ToList();
                    SetupFileInfo adapterHelpFile = setupFileList.Files.FirstOrDefault(it => VspUtils.EqualsPath(it.DestFileName, "Bin/ObvaTo.Adapters.Asdv.chm"));
                    // The two adapter help files are added even when they are still installed, so
                    // their recorded shortcuts are deleted on every update. Contains prevents a
                    // second copy of the same entry.
                    if (adapterHelpFile != null && !setupFiles.Contains(adapterHelpFile))
                        setupFiles.Add(adapterHelpFile);
                    adapterHelpFile = setupFileList.Files.FirstOrDefault(it => VspUtils.EqualsPath(it.DestFileName, "Bin/ObvaTo.Adapters.Modem.chm"));
                    if (adapterHelpFile != null && !setupFiles.Contains(adapterHelpFile))
                        setupFiles.Add(adapterHelpFile);

                    // Each recorded shortcut path is deleted if present. Errors other than thread
                    // abort or interrupt are ignored so one locked shortcut does not stop the
                    // rest.
                    foreach (var item in setupFiles.SelectMany(it => it.LinkFiles))
                    {
                        try
                        {
                            if (e.Cancel)
                                return;

                            if (File.Exists(item))
                                File.Delete(item);
                        }
                        catch (ThreadAbortException)
                        {
                            throw;
                        }
                        catch (ThreadInterruptedException)
                        {
                            throw;
                        }
                        catch
                        {
                        }
                    }

                    if (linkPaths.Count > 0)
                    {
                        // Shortcuts to executables or documents that no longer exist are deleted.
                        string[] linkFiles = linkPaths.Where(Directory.Exists).Select(linkPath => DirectoryHelper.GetFilesSafe(linkPath, "*.lnk", SearchOption.AllDirectories)).SelectMany(files => files.Where(File.Exists)).ToArray();
                        // This runs after copying and deletion, so the target checks see the final
                        // state. It covers every shortcut in the group and on the common desktop,
                        // including ones this setup did not create.
                        foreach (var linkFile in linkFiles)
                        {
                            try
                            {
                                using (ShellLink link = new ShellLink(linkFile))
                                {
                                    if (link.Target.EndsWith(".exe", true, VspGlobal.CultureRu) || link.Target.EndsWith(".chm", true, VspGlobal.CultureRu) || link.Target.EndsWith(".pdf", true, VspGlobal.CultureRu))
                                    {
                                        if (!File.Exists(link.Target))
                                            FileHelper.TryDelete(linkFile);
                                    }
                                }
                            }
                            catch { }
                        }
                    }

                    // A Start menu group left by versions up to 4.0.6 is renamed, and the new name
                    // is kept for the rest of the run.
                    if (SetupInfo.StartLinkPath == "Акме СП Отчет ТСРВ"
                        && VspCommonHelper.VspCompareTo(SetupInfo.ProductVersion, new Version(4, 0, 6)) <= 0)
                    {
                        // The old fixed group folder is moved to the new fixed name. StartLinkPath
                        // is switched to the new name even when the old folder does not exist, and
                        // that value is later written to the registry.
                        string linkDir = VspUtils.CombinePath(ObvaToWin32.GetSpecialFolderLocation(CSIDL.CSIDL_COMMON_PROGRAMS), SetupInfo.StartLinkPath);
                        try
                        {
                            if (Directory.Exists(linkDir))
                                Directory.Move(linkDir, VspUtils.CombinePath(ObvaToWin32.GetSpecialFolderLocation(CSIDL.CSIDL_COMMON_PROGRAMS), "Акме СП 4"));
                            SetupInfo.StartLinkPath = "Акме СП 4";
                        }
                        catch { }
                    }

                    if (!StringHelper.IsNullOrWhiteSpace(SetupInfo.StartLinkPath))
                    {
                        try
                        {
                            // One fixed shortcut in the group's help subfolder is deleted. Any
                            // error is ignored.
                            string spHelpPath = VspUtils.CombinePath(ObvaToWin32.GetSpecialFolderLocation(CSIDL.CSIDL_COMMON_PROGRAMS), SetupInfo.StartLinkPath, "Справка", "Акме СП.lnk");
                            if (File.Exists(spHelpPath))
                                FileHelper.TryDelete(spHelpPath);
                        }
                        catch { }
                    }
                    if (!StringHelper.IsNullOrWhiteSpace(SetupInfo.StartLinkPath))
                    {
                        try
                        {
                            string spHelpLinkDirPath = VspUtils.CombinePath(ObvaToWin32.GetSpecialFolderLocation(CSIDL.CSIDL_COMMON_PROGRAMS), SetupInfo.StartLinkPath, "Справка");
                            // The help subfolder is removed only when it is empty.
                            if (Directory.Exists(spHelpLinkDirPath) && DirectoryHelper.GetFilesSafe(spHelpLinkDirPath, "*.*", SearchOption.TopDirectoryOnly).Length == 0)
                            {
                                // Deleted without recursion, and only after checking that the
                                // folder holds no files.
                                DirectoryHelper.TryDelete(spHelpLinkDirPath, false);
                            }
                        }
                        catch { }
                    }
                }

                // On uninstall the group is emptied file by file and then deleted recursively. Any
                // error leaves the rest of the group in place, without a message.
                if (SetupInfo.WorkType == SetupWorkType.Uninstall && !StringHelper.IsNullOrWhiteSpace(SetupInfo.StartLinkPath) && Directory.Exists(VspUtils.CombinePath(ObvaToWin32.GetSpecialFolderLocation(CSIDL.CSIDL_COMMON_PROGRAMS), SetupInfo.StartLinkPath)))
                {
                    try
                    {
                        foreach (var file in DirectoryHelper.GetFilesSafe(VspUtils.CombinePath(ObvaToWin32.GetSpecialFolderLocation(CSIDL.CSIDL_COMMON_PROGRAMS), SetupInfo.StartLinkPath), "*.*", SearchOption.AllDirectories))
                            FileHelper.TryDelete(file);
                        Directory.Delete(VspUtils.CombinePath(ObvaToWin32.GetSpecialFolderLocation(CSIDL.CSIDL_COMMON_PROGRAMS), SetupInfo.StartLinkPath), true);
                    }
                    catch { }
                }

                // The forms section is split into its own file once, for versions up to 4.0.32.2.
                // The check for the new file makes this run only once.
                if (SetupInfo.WorkType != SetupWorkType.Uninstall
                    && VspCommonHelper.VspCompareTo(SetupInfo.ProductVersion, new Version(4, 0, 32, 2)) <= 0
                    && !File.Exists(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSoftwarePath].Path, "Bin", "VspFormConfiguration.cfg"))
                    && File.Exists(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSoftwarePath].Path, "Bin", "VspClientConfiguration.cfg"))
                    )
                {
                    progressInfo.SetProgress("Обновление конфигурации...", 0, VspProgressBarStyle.Marquee);
                    //\Bin\VspClientConfiguration.cfg
                    try
                    {
                        // The source file must have the expected root element name. If it does
                        // not, nothing changes, and the missing new file lets the step try again
                        // on a later run.
                        XElement xClientConfig = XElement.Load(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSoftwarePath].Path, "Bin", "VspClientConfiguration.cfg"));
                        if (xClientConfig.Name == "VspClientConfiguration")
                        {
                            XElement xForm = xClientConfig.Element("Forms");
                            if (xForm != null)
                            {
                                XElement xFrmConfig = new XElement("VspFormConfiguration");
                                // The Forms element still belongs to the client configuration, so
                                // LINQ to XML adds a copy of it to the new root. The original is
                                // then removed explicitly. The new file is saved first, so a
                                // failure on the second save leaves the forms in both files.
                                xFrmConfig.Add(xForm);
                                xFrmConfig.Save(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSoftwarePath].Path, "Bin", "VspFormConfiguration.cfg"));
                                xClientConfig.Element("Forms").Remove();
                                xClientConfig.Save(VspUtils.CombinePath(pathStores[VspPathStoreEnum.PathSoftwarePath].Path, "Bin", "VspClientConfiguration.cfg"));
                            }
                        }
                    }
                    catch { }
                }

                // Создадим/удалим пункты в программы и компоненты
                if (OperatingSystem.IsWindows())
                {
                    try
                    {
                        // DeleteSubKeyTree throws when the uninstall key does not exist. The
                        // surrounding catch swallows that and any other registry error.
                        if (SetupInfo.WorkType == SetupWorkType.Uninstall)
                        {
                            // Удаляем всю программу
                            using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                            {
                                if (hklm != null)
                                    hklm.DeleteSubKeyTree(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\ObvaTo");
                            }
                        }
                        else
                        {
                            string currentLocation = pathStores[VspPathStoreEnum.PathSetup].Path;

                            using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                            using (RegistryKey registryKey = hklm.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\ObvaTo"))
                            {
                                // Standard uninstall-entry values: the name, the version, the
                                // install folder, and the uninstaller as both the command and the
                                // icon.
                                registryKey.SetValue("DisplayName", "Акме СП 4, версия " + Program.VersionNewProduct?.ToString(), RegistryValueKind.String);
                                registryKey.SetValue("DisplayVersion", Program.VersionNewProduct.ToString(), RegistryValueKind.String);
                                // The date is stored as eight digits, year then month then day,
                                // with no separators.
                                registryKey.SetValue("InstallDate", DateTime.Now.ToString("yyyyMMdd"), RegistryValueKind.String);
                                registryKey.SetValue("InstallLocation", currentLocation, RegistryValueKind.String);
                                registryKey.SetValue("Publisher", "АО «Акме»", RegistryValueKind.String);
                                registryKey.SetValue("UninstallString", VspUtils.CombinePath(currentLocation, "Uninstall.exe"), RegistryValueKind.String);
                                registryKey.SetValue("DisplayIcon", VspUtils.CombinePath(currentLocation, "Uninstall.exe"), RegistryValueKind.String);

                                //Дополнительные значения
                                registryKey.SetValue("Setup: Instance Id", SetupInfo.InstanceId.Value.ToString("D"), RegistryValueKind.String);
                                registryKey.SetValue("Setup: Preffered Platform", SetupInfo.PrefferedPlatform.ToString());
                                // Selected component flags are joined with semicolons in the order
                                // GetEnumUsedFlagValues returns them. Example: two flags give
                                // "A;B" with no trailing separator.
                                string setupSetComps = "";
                                foreach (SetupComponent item in SetupInfo.Components.GetEnumUsedFlagValues())
                                    setupSetComps += (!StringHelper.IsNullOrWhiteSpace(setupSetComps) ? ";" : "") + item.ToString();
                                registryKey.SetValue("Setup: Components", setupSetComps, RegistryValueKind.String);
                                registryKey.SetValue("Setup: Start Menu Group", SetupInfo.StartLinkPath, RegistryValueKind.String);
                                // The two options are passed as bool with the DWord kind, so they
                                // are stored as 1 or 0.
                                registryKey.SetValue("Setup: Desktop Links", SetupInfo.CreateDesktopLinks, RegistryValueKind.DWord);
                                registryKey.SetValue("Setup: Start Programs Links", SetupInfo.CreateStartPathLinks, RegistryValueKind.DWord);
                            }

                            // Устанавливаем связь ассоциации
                            if (SetupInfo.Components.HasAnyClient())
                            {
                                // The association needs three keys. The extension key points to a
                                // file-type name, which is the extension in upper case plus
                                // "File", for example "REP" gives "REPFile". That type key holds
                                // the icon and the open command. They are written only when a
                                // client component is selected.
                                string reportExt = VspGlobal.FileExtentions.ReportDocument;
                                // The report extension is associated with the report viewer, and
                                // the document is passed to it as %1.
                                using (RegistryKey rootKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(string.Format(".{0}", reportExt)))
                                {
                                    rootKey.SetValue("", string.Format("{0}File", reportExt.ToUpper()), RegistryValueKind.String);
                                }
                                using (RegistryKey rootKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(string.Format(@"{0}File\DefaultIcon", reportExt.ToUpper())))
                                {
                                    rootKey.SetValue("", VspUtils.CombinePath(currentLocation, "Bin", "ObvaTo.ReportViewer.exe"), RegistryValueKind.String);
                                }
                                using (RegistryKey rootKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(string.Format(@"{0}File\Shell\Open\Command", reportExt.ToUpper())))
                                {
                                    rootKey.SetValue("", VspUtils.CombinePath(currentLocation, "Bin", @"ObvaTo.ReportViewer.exe %1"), RegistryValueKind.String);
                                }
                            }

                            // Reloads settings so later steps see the values just written.
                            VspGlobal.RegistrySettings.Load();
                        }
                    }
                    catch { }
                }
                else if (SetupInfo.WorkType != SetupWorkType.Uninstall)
                {
                    // Off Windows the settings file beside the program stands for the registry: the install folder, version,
                    // instance and components are recorded there (as in the uninstall key above), so the later steps read the
                    // folder just installed and the next start of the wizard finds the installation (Work.GetSpSetupInfo); the
                    // installed programs read their copy beside themselves, in the install's Bin. The common data's Config
                    // folder (in the install off Windows), where the import keeps its connections, is made here.
                    VspGlobal.RegistrySettings.InstallPath = pathStores[VspPathStoreEnum.PathSetup].Path;
                    VspGlobal.RegistrySettings.ProductVersion = Program.VersionNewProduct;
                    VspGlobal.RegistrySettings.InstanceId = SetupInfo.InstanceId;
                    VspGlobal.RegistrySettings.InstallComponents = SetupInfo.Components;
                    VspGlobal.RegistrySettings.Save();
                    // The freshly saved settings file is copied into the installed Bin folder,
                    // overwriting any older copy there.
                    File.Copy(VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Bin, VspPathStoreEnum.RegistrySettings), "RegistrySettings.cfg"), VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Bin, pathStores[VspPathStoreEnum.PathSetup].Path), "RegistrySettings.cfg"), true);
                    Directory.CreateDirectory(VspGlobal.GetPath(VspPathEnum.Config, VspPathStoreEnum.Common));
                }

                if (SetupInfo.WorkType != SetupWorkType.Uninstall && SetupInfo.Components.HasAnyService() && SetupInfo.SqlConnected)
                {
                    // 2015-12-01 Конфигурация
                    VspServerConfiguration sconfig = VspGlobal.ServerConfiguration;
                    // For versions before 4.0.7, ports are moved only if all three still hold
                    // their old defaults. Client connections on 6000 follow.
                    if (SetupInfo.ProductVersion != null && VspCommonHelper.VspCompareTo(SetupInfo.ProductVersion, new Version(4, 0, 7)) < 0)
                    {
                        // All three ports must still hold the old values. If any one was changed
                        // by the user, none of them are moved.
                        if (sconfig.Network.ApplicationServicePort == 6000 &&
                            sconfig.Network.DataServicePort == 7000 &&
                            sconfig.Network.TransportServicePort == 8000)
                        {
                            sconfig.Network.ApplicationServicePort = 5511;
                            sconfig.Network.DataServicePort = 5512;
                            sconfig.Network.TransportServicePort = 5513;

                            // Client connections are changed only if the client configuration
                            // loads. Example: a connection on port 6000 becomes 5511, while one on
                            // any other port is left alone.
                            if (SetupInfo.Components.HasAnyClient() && VspGlobal.ClientConfiguration.Load())
                            {
                                foreach (var item in VspGlobal.ClientConfiguration.Connections.Values)
                                {
                                    if (item.Port == 6000)
                                        item.Port = 5511;
                                }
                                VspGlobal.ClientConfiguration.Save();
                            }
                        }
                    }

                    if (SetupInfo.Components.HasFlag(SetupComponent.Server))
                    {
                        progressInfo.SetProgress("Синхронизация данных...", 0, VspProgressBarStyle.Marquee);
                        // Report files are refreshed only for versions before the one in this
                        // check. A null product version skips this step.
                        if (SetupInfo.ProductVersion != null && VspCommonHelper.VspCompareTo(SetupInfo.ProductVersion, new Version(4, 0, 13)) < 0)
                        {
                            ReportHelper.UpdateReportFiles(false, true);
                        }
                        // The provider, data layer and unit of work are disposed in reverse order
                        // when the block ends. All report and property changes go through this
                        // single unit of work.
                        using (IVspProvider dbProvider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(SetupInfo.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true))
                        using (DevExpress.Xpo.IDataLayer dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, dbProvider))
                        using (DevExpress.Xpo.UnitOfWork uow = new DevExpress.Xpo.UnitOfWork(dataLayer))
                        {
                            DbSystemProperty productVersionProperty = uow.Query<DbSystemProperty>().FirstOrDefault(it => it.Name == "Product.Version");

                            // The stored version is null when the property is missing or cannot be
                            // parsed. A null version runs every conversion below.
                            Version.TryParse(productVersionProperty?.Value, out Version storedProductVersion);
                            // The false argument applies to versions below 4.0.8, as the hack note
                            // says. Newer versions pass true.
                            if (SetupInfo.ProductVersion != null && VspCommonHelper.VspCompareTo(SetupInfo.ProductVersion, new Version(4, 0, 8)) < 0)
                            {
                                // hack(Forced_sp4v4.8_2): В версии 1-15 в ini файлах маркер для шаблона был "Template" и при синхронизации из него удалялось значение "Marker"
                                // так же удалялись Parent'ы строк отчетных форм, которые содержали "%-name."
                                ReportHelper.Sync(uow, false);
                            }
                            else
                            {
                                // Синхронизируем отчетные формы
                                ReportHelper.Sync(uow, true);
                            }

                            // Синхронизация схем
                            SchemeHelper.Sync(uow, true);
                            // Синхронизация схем сигналов
                            SymbolSchemeDataHelper.Sync(uow, true);

                            // если последнее значение версии приложения меньше значения в реестре, то пройдем по всем sp-r формам и сконвертируем их
                            if (storedProductVersion == null || VspCommonHelper.VspCompareTo(storedProductVersion, new Version(4, 0, 28, 3)) < 0)
                            {
                                int currentProgressPercent = 0;
                                progressInfo.SetProgress($"Обновление пользовательских отчетных форм...", 0, VspProgressBarStyle.Continuous);

                                // Only user reports are loaded, and ToArray fixes the list before
                                // any report is saved. If there are none, the loop body and its
                                // percent division never run.
                                var allReports = uow.Query<DbReport>().Where(it => !it.IsSystem).ToArray();
                                for (int i = 0; i < allReports.Length; i++)
                                {
                                    var dbReport = allReports[i];
                                    progressInfo.SetProgressSubText($"Отчетная форма: \"{dbReport.Name}\"");
                                    var reportStore = FileStore.FromDatabase(dbReport);
                                    try
                                    {
                                        using (ReportInfo reportInfo = ReportInfo.Load(reportStore))
                                        {
                                            // в sp-r форма - шаблон отчета \template.repx
                                            DevExpress.XtraReports.UI.XtraReport xr = DevExpress.XtraReports.UI.XtraReport.FromStream(reportInfo.Template, true);

                                            bool isChanged = false;
                                            // Для версий < 4.0.16.4
                                            if (storedProductVersion == null || VspCommonHelper.VspCompareTo(storedProductVersion, new Version(4, 0, 16, 4)) < 0)
                                            {
                                                // Converters run in order and their effects add up.
                                                // Example: a stored version of 4.0.20 skips v1_3,
                                                // because 4.0.20 is not below 4.0.16.4. It then runs
                                                // v1_4 and v1_5, because 4.0.20 is below both 4.0.23
                                                // and 4.0.28.3.
                                                VspReportConverter converter = new VspReportConverter_v1_3(xr);
                                                isChanged |= converter.Convert();
                                            }
                                            // Для версий < 4.0.23
                                            if (storedProductVersion == null || VspCommonHelper.VspCompareTo(storedProductVersion, new Version(4, 0, 23, 0)) < 0)
                                            {
                                                VspReportConverter converter = new VspReportConverter_v1_4(xr);
                                                isChanged |= converter.Convert();
                                            }
                                            // Для версий < 4.0.28.3
                                            if (storedProductVersion == null || VspCommonHelper.VspCompareTo(storedProductVersion, new Version(4, 0, 28, 3)) < 0)
                                            {
                                                VspReportConverter converter = new VspReportConverter_v1_5(xr);
                                                isChanged |= converter.Convert();
                                            }
                                            // A report is written back only when some converter
                                            // changed it.
                                            if (isChanged)
                                            {
                                                // A fresh stream replaces the old template. The
                                                // converted layout is written into it and the report
                                                // is saved back to the same database row.
                                                reportInfo.Template = new MemoryStream();
                                                xr.SaveLayoutToXml(reportInfo.Template);
                                                reportInfo.Save(reportStore);
                                            }
                                        }
                                    }
                                    catch { }

                                    // Integer percent, so 3 of 4 reports gives 75.
                                    currentProgressPercent = (i + 1) * 100 / allReports.Length;
                                    if (progressInfo.Percent != currentProgressPercent)
                                        progressInfo.SetProgressPercent(currentProgressPercent);
                                }
                                progressInfo.SetProgressSubText("");
                                progressInfo.SetProgress($"Обновление пользовательских отчетных форм...", 0, VspProgressBarStyle.Marquee);
                            }
                            // обновляем значение версии
                            if (productVersionProperty == null)
                                productVersionProperty = new DbSystemProperty(uow) { Name = "Product.Version" };

                            // The stored version is updated after the conversions so they do not
                            // run again, and it is committed together with the report changes.
                            productVersionProperty.Value = VspCommonHelper.GetVersionText(VspGlobal.ProductVersion, 2);
                            // The new version value and all changes made through this unit of work
                            // are committed together at the end.
                            uow.CommitChanges();
                        }
                    }
                    // The server configuration gets the data source and is saved here, whether or
                    // not the ports were moved or the Server flag is set.
                    sconfig.SetDataSource(SetupInfo.DataSource);
                    sconfig.Save();
                }

                // Создаем установочный пакет программы
                if (SetupInfo.WorkType != SetupWorkType.Uninstall && SetupInfo.Components.HasFlag(SetupComponent.Server) && setupFileListDisk != null)
                {
                    progressInfo.SetProgress("Создание пакета обновления...", 0, VspProgressBarStyle.Marquee);
                    string curFilePath = null;
                    // The package is written into the update folder of the install root. The same
                    // relative name was queued for removal earlier, so an old package is normally
                    // deleted before this point.
                    string packageFile = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.UpdatePath, pathStores[VspPathStoreEnum.PathSetup].Path), "SetupPackage.zip");
                    string pSetupPath = VspUtils.NormalizePath(Program.SetupPath, true);
                    // Nothing else creates the update folder of the installation.
                    Directory.CreateDirectory(Path.GetDirectoryName(packageFile));

                    using (ZipFile zip = new ZipFile(packageFile, Encoding.UTF8))
                    {
                        // The handler receives the library's save events while Save runs at the
                        // end of this block.
                        zip.SaveProgress += zip_SaveProgress;
                        foreach (var item in setupFileListDisk.Files)
                        {
                            // Files are read from pathSetup, which on install and update is the
                            // setup source, so the archive holds copies of the media files and not
                            // of the installed ones.
                            string file = VspUtils.CombinePath(pathSetup.Path, item.SourceFileName);
                            // The folder inside the archive is the file's folder relative to the
                            // setup path, in Unix form.
                            curFilePath = VspUtils.NormalizePathUnix(Path.GetDirectoryName(file).Remove(0, pSetupPath.Length));
                            string virtualFile = VspUtils.NormalizePathUnix(VspUtils.CombinePath(curFilePath, Path.GetFileName(item.SourceFileName)));
                            // Entries already in the archive are skipped, because adding the same
                            // name twice would fail.
                            if (zip[virtualFile] == null)
                                zip.AddFile(file, curFilePath);
                        }

                        // добавляем файл установки
                        List<string> fileSetupPathNeedAdd = new List<string>()
                        {
                            pSetupPath + "Setup.exe",
                            VspUtils.CombinePath(pSetupPath, "Install/aspnetcore-runtime-5.0.13-win-x64.exe"),
                            VspUtils.CombinePath(pSetupPath, "Install/aspnetcore-runtime-5.0.13-win-x86.exe"),
                            VspUtils.CombinePath(pSetupPath, "Install/VC_redist.x64.exe"),
                            VspUtils.CombinePath(pSetupPath, "Install/VC_redist.x86.exe"),
                            VspUtils.CombinePath(pSetupPath, "Install/Windows6.1-KB3063858-x64.msu"),
                            VspUtils.CombinePath(pSetupPath, "Install/Windows6.1-KB3063858-x86.msu"),
                            VspUtils.CombinePath(pSetupPath, "Install/windowsdesktop-runtime-5.0.13-win-x64.exe"),
                            VspUtils.CombinePath(pSetupPath, "Install/windowsdesktop-runtime-5.0.13-win-x86.exe"),
                            VspUtils.CombinePath(pSetupPath, "Install/Driver ASSV-030 v2.0/Win7/dpinst_amd64.exe"),
                            VspUtils.CombinePath(pSetupPath, "Install/Driver ASSV-030 v2.0/Win7/dpinst_x86.exe"),
                            VspUtils.CombinePath(pSetupPath, "Install/Driver ASSV-030 v2.0/Win7/stmcdc.cat"),
                            VspUtils.CombinePath(pSetupPath, "Install/Driver ASSV-030 v2.0/Win7/stmcdc.inf"),
                            VspUtils.CombinePath(pSetupPath, "Install/Driver ASSV-030 v2.0/Win7/w7_install.bat"),
                            VspUtils.CombinePath(pSetupPath, "Install/Driver ASSV-030 v2.0/Win8/dpinst_amd64.exe"),
                            VspUtils.CombinePath(pSetupPath, "Install/Driver ASSV-030 v2.0/Win8/dpinst_x86.exe"),
                            VspUtils.CombinePath(pSetupPath, "Install/Driver ASSV-030 v2.0/Win8/stmcdc.cat"),
                            VspUtils.CombinePath(pSetupPath, "Install/Driver ASSV-030 v2.0/Win8/stmcdc.inf"),
                            VspUtils.CombinePath(pSetupPath, "Install/Driver ASSV-030 v2.0/Win8/w8_install.bat"),
                            VspUtils.CombinePath(pSetupPath, "Install/Driver ASSV-030 v2.0/readme.txt"),
                            VspUtils.CombinePath(pSetupPath, "Install/Driver ASSV-030 v2.0/version.txt"),
                        };
                        // Each fixed prerequisite is placed in the archive under its folder
                        // relative to the setup path, using the same skip-if-present rule as the
                        // file list.
                        foreach (var itemFilePath in fileSetupPathNeedAdd)
                        {
                            curFilePath = VspUtils.NormalizePathUnix(Path.GetDirectoryName(itemFilePath.Remove(0, pSetupPath.Length)));
                            string virtualFile = VspUtils.NormalizePathUnix(VspUtils.CombinePath(curFilePath, Path.GetFileName(itemFilePath)));
                            if (zip[virtualFile] == null)
                                zip.AddFile(itemFilePath, curFilePath);
                        }
                        // Save writes the archive and raises the progress events. A failure here
                        // ends in the final catch, after everything else has already been
                        // installed.
                        zip.Save();
                    }
                    progressInfo.SetProgressSubText("");
                }

                // Called once after files, shortcuts and file associations have all changed, so
                // the shell can pick up the changes.
                ObvaToWin32.SHChangeNotify();

                // The success text is added only on this path. Every early return and the final
                // catch leave these items out.
                workerState.RichCompleteItems.Add(new RichTextItem() { Text = "Успешно", Style = RichTextBoxHelperStyle.Bold, ForeColor = VspFormCommonHelper.ColorSuccess });
                workerState.RichCompleteItems.Add(new RichTextItem() { Text = $"Программа установки успешно завершила свою работу.", Style = RichTextBoxHelperStyle.Text });
                workerState.RichCompleteItems.Add(new RichTextItem() { Text = $"\r\nНажмите кнопку \"Готово\", чтобы выйти из программы.", Style = RichTextBoxHelperStyle.Text });

                // Set only after every step has finished.
                SetupInfo.SetupIsDone = true;

                // Service installs go to the page that suggests a restart.
                if (SetupInfo.WorkType != SetupWorkType.Uninstall && SetupInfo.Components.HasAnyService())
                {
                    // Указываем на последнюю страницу или подсказку с просьбой перезагрузить компьютер
                    workerState.PageToOpen = pageSystemNode;
                }
                else
                    workerState.PageToOpen = wpComplete;
            }
            catch (Exception exp)
            {
                // Any failure is logged and ends on the completion page. Work already done is not
                // rolled back.
                WriteErrorInfo(exp);
                // The error is written through WriteErrorInfo, and SetupIsDone stays false because
                // its assignment is never reached.
                workerState.PageToOpen = wpComplete;
            }
        }
    }
}
