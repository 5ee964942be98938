/*
 * Downloads an update package into a temporary folder on a background VspThread, then starts its
 * installer elevated. OnLoadData takes the connect result from the form parameters, stores it in
 * the shared work object and starts the worker. worker_Work fills that object with the folder,
 * installer command, arguments or error, reporting stage text and percentages as it goes.
 * worker_Complete then reads the object to show the error or launch the installer, and closes the
 * form. Files already on disk with a matching size and CRC are skipped, and matching installed
 * copies under "Program Files" are copied locally instead of fetched in parts from the server.
 * Every target path must resolve inside its base folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Ionic.Crc;
using Newtonsoft.Json;
using ObvaTo.Data;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspFromClientUpdateDownloader : VspForm
    {
        private IContainer components;
        private ProgressBarControl progressBar;
        private LabelControl labelState;
        private VspThread worker;
        /// <summary>
        /// State shared by both sides: the background work writes paths, the command and
        /// ErrorMessage into it, and worker_Complete reads them afterwards.
        /// </summary>
        private VspFromClientUpdateWork work = new VspFromClientUpdateWork();

        public VspFromClientUpdateDownloader()
        {
            this.InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // First throws InvalidOperationException if Params.Objects holds no
            // VspClientConnectResult, so the worker never starts without one.
            work.ConnectResult = (VspClientConnectResult)Params.Objects.First(c => c is VspClientConnectResult);
            worker.Run(work);
        }

        private void VspFromClientUpdateDownloader_Load(object sender, EventArgs e)
        {
            // Runs on Load, once the window handle exists; the form closes itself only at the end
            // of worker_Complete.
            ObvaToWin32.HideCloseButton(this.Handle);
        }

        private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // On cancellation no message is shown and the form simply closes.
            if (!e.IsCanceled)
            {
                if (work.ErrorMessage != null)
                {
                    XtraMessageBox.Show(this, "Во время выполнения приложения произошла ошибка:\r\n" + work.ErrorMessage,
                        VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // RunCommand is relative to the package folder and was already checked in
                    // worker_Work to stay inside it.
                    string commandPath = VspUtils.CombinePath(work.TempPackagePath, work.RunCommand);

                    bool result = false;
                    try
                    {
                        // UseShellExecute with the "runas" verb asks Windows to start the
                        // installer elevated; if the UAC prompt is declined, Process.Start throws,
                        // the empty catch leaves result false and the error below is shown.
                        var psi = VspProcessHelper.GetProcessStartInfo(commandPath, work.RunArguments);
                        psi.UseShellExecute = true;
                        psi.Verb = "runas";
                        result = VspProcessHelper.Run(psi);
                    }
                    catch
                    {
                    }

                    if (!result)
                    {
                        XtraMessageBox.Show(this, $"Не удалось запустить установщик: \"{commandPath}\".",
                            VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            // Reached on every path: cancellation, error, and after a successful or failed launch.
            Close();
        }

        private void worker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
        {
            // SetProgress sends either a string (stage text) or a percentage, and each updates
            // only its own control.
            if (e.UserState is string) labelState.Text = (string)e.UserState;
            if (e.Percent != null) progressBar.Position = e.Percent.Value;
        }

        private void worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // Shadows the form's field with the object passed to worker.Run, which is the same
            // instance worker_Complete later reads.
            VspFromClientUpdateWork work = (VspFromClientUpdateWork)e.Argument;
            try
            {
                e.Thread.SetProgress("Сбор сведений...");

                // The folder name depends only on the product version, so a repeated run for the
                // same version reuses it and FileEquals can skip files that were already
                // downloaded.
                work.TempPackagePath = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.TempDownload), "ObvaTo Update " + VspCommonHelper.GetVersionText(work.ConnectResult.AuthorizationResult.ProductVersion, numComponents: 2));
                // Each failure sets ErrorMessage and returns early, and worker_Complete then shows
                // that message.
                if (!Directory.Exists(work.TempPackagePath) && !DirectoryHelper.TryCreate(work.TempPackagePath))
                {
                    work.ErrorMessage = "Не удалось создать временный каталог.";
                    return;
                }

                e.Thread.SetProgress($"Загрузка перечня файлов пакета обновления {work.ConnectResult.AuthorizationResult.ProductVersion.ToString()}...");

                // CRCs are requested because FileEquals and FindAndOpenLocalFile need them to
                // reuse existing files.
                var packageFilesRequest = new AsFilePathUpdateRequestContent()
                {
                    Components = VspGlobal.RegistrySettings.InstallComponents,
                    CalcCrc = true
                };

                VspContentResponse response = VspClient.Default.ProcessMessage<VspContentResponse>(false, packageFilesRequest, e.CancellationToken);

                if (response.Error != ErrorEnum.Ok)
                {
                    work.ErrorMessage = response.Error.GetDescription();
                    return;
                }

                AsFilePathUpdateResponseContent packageFilesResponse = (AsFilePathUpdateResponseContent)response;
                if (packageFilesResponse.Paths.Count == 0)
                {
                    work.ErrorMessage = "Не удалось получить перечень файлов.";
                    return;
                }

                work.RunCommand = packageFilesResponse.Command;
                work.RunArguments = packageFilesResponse.Arguments;

                // Rejects a command such as "..\setup.exe" that would resolve outside the
                // temporary folder.
                if (!IsPathInside(work.TempPackagePath, VspUtils.CombinePath(work.TempPackagePath, work.RunCommand)))
                {
                    work.ErrorMessage = "Недопустимый путь установщика в пакете обновления.";
                    return;
                }

                // Percent is computed against the whole package, e.g. 500,000 of 2,000,000 bytes
                // gives 25.
                long totalSize = packageFilesResponse.Paths.Sum(c => c.Size);
                long totalDownloaded = 0;
                // Holds the last reported percent, so SetProgress is called only when the
                // whole-number value changes.
                long oldPercent = 0;

                e.Thread.SetProgress($"Загрузка файлов пакета обновления {work.ConnectResult.AuthorizationResult.ProductVersion.ToString()}...");

                var downloadFile = new AsFilePathDownloadRequest()
                {
                    Source = AsFilePathSourceEnum.Update
                };

                // One part size is used both for server requests and for reads from a local copy.
                long downloadFilePartSize = VspGlobal.ClientConfiguration.Settings.DownloadFilePartSize.Value;

                foreach (AsFilePathInfo filePathInfo in packageFilesResponse.Paths)
                {
                    string destFilePath = VspUtils.CombinePath(work.TempPackagePath, filePathInfo.Path);
                    // Each listed file goes through the same check, so an entry like "..\..\x.dll"
                    // stops the whole download.
                    if (!IsPathInside(work.TempPackagePath, destFilePath))
                    {
                        work.ErrorMessage = "Недопустимый путь файла в пакете обновления.";
                        return;
                    }

                    string destDirPath = Path.GetDirectoryName(destFilePath);
                    // Package entries may sit in nested folders that have to exist before the file
                    // is created.
                    if (!Directory.Exists(destDirPath)) Directory.CreateDirectory(destDirPath);

                    // An existing file with the same size and CRC counts as downloaded and is not
                    // written again.
                    if (FileEquals(filePathInfo, destFilePath))
                    {
                        totalDownloaded += filePathInfo.Size;
                        long percent = totalDownloaded * 100 / totalSize;
                        if (oldPercent != percent)
                        {
                            oldPercent = percent;
                            e.Thread.SetProgress(Convert.ToInt32(oldPercent));
                        }
                        continue;
                    }

                    // FileMode.Create truncates any partial or mismatched file that is left from
                    // an earlier run.
                    using (FileStream destStream = new FileStream(destFilePath, FileMode.Create, FileAccess.Write))
                    {
                        FileStream localStream = null;
                        try
                        {
                            // Non-null only when an installed copy matches; that copy is then
                            // written instead of the server data.
                            localStream = FindAndOpenLocalFile(filePathInfo);

                            downloadFile.FilePath = filePathInfo.Path;
                            downloadFile.Count = downloadFilePartSize;

                            long offset = 0;
                            // Offset advances by the part size whatever the length of the returned
                            // data, e.g. a 2,500-byte file with 1,000-byte parts is requested at
                            // offsets 0, 1,000 and 2,000.
                            while (offset < filePathInfo.Size)
                            {
                                if (localStream != null)
                                {
                                    byte[] data = VspCommonHelper.ReadAt(localStream, localStream.Position, (int)downloadFilePartSize);
                                    destStream.Write(data, 0, data.Length);
                                    totalDownloaded += data.Length;
                                }
                                else
                                {
                                    // Only Offset changes between requests; FilePath and Count
                                    // were set once for this file.
                                    downloadFile.Offset = offset;
                                    response = VspClient.Default.ProcessMessage<VspContentResponse>(false, downloadFile, e.CancellationToken);

                                    if (response.Error != ErrorEnum.Ok)
                                    {
                                        work.ErrorMessage = response.Error.GetDescription();
                                        return;
                                    }

                                    AsFilePathDownloadResponse downloadFileResponse = (AsFilePathDownloadResponse)response;

                                    destStream.Write(downloadFileResponse.Data, 0, downloadFileResponse.Data.Length);
                                    totalDownloaded += downloadFileResponse.Data.Length;
                                }

                                long percent = totalDownloaded * 100 / totalSize;
                                if (oldPercent != percent)
                                {
                                    oldPercent = percent;
                                    e.Thread.SetProgress(Convert.ToInt32(oldPercent));
                                }

                                offset += downloadFilePartSize;
                            }
                        }
                        finally
                        {
                            if (localStream != null)
                            {
                                // Closed after each file, so at most one local copy is open at a
                                // time.
                                localStream.Dispose();
                                localStream = null;
                            }
                        }
                    }
                }

                // Set only after every file has been skipped, copied or downloaded.
                work.IsComplete = true;
            }
            catch (Exception ex)
            {
                // Any exception ends the work, and its message becomes ErrorMessage for
                // worker_Complete.
                work.ErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Returns a read stream at position 0 for an installed copy of a "Program Files" package
        /// entry whose size and CRC match, otherwise null; the caller owns and disposes it. The
        /// prefix and its separator are stripped and the rest resolved against the app root, e.g.
        /// "Program Files\bin\a.dll" becomes root\bin\a.dll.
        /// </summary>
        private FileStream FindAndOpenLocalFile(AsFilePathInfo filePathInfo)
        {
            // Without a CRC the installed copy can't be verified, and entries outside "Program
            // Files" have no installed counterpart.
            if (filePathInfo.Crc == null || !filePathInfo.Path.StartsWith(VspUtils.NormalizePath("Program Files", addEndSeparator: true), true, VspGlobal.CultureRu)) return null;

            string appRootPath = VspGlobal.GetPath(VspPathInfo.Create(VspPathStoreEnum.App, VspPathEnum.Root));
            string destFilePath = VspUtils.CombinePath(appRootPath, filePathInfo.Path.Remove(0, "Program Files".Length + 1));
            if (!IsPathInside(appRootPath, destFilePath)) return null;
            if (!File.Exists(destFilePath)) return null;

            bool isSuccess = false;
            FileStream localStream = null;
            try
            {
                FileInfo destFileInfo = new FileInfo(destFilePath);

                if (destFileInfo.Length == filePathInfo.Size)
                {
                    localStream = new FileStream(destFilePath, FileMode.Open, FileAccess.Read);

                    CRC32 destCrc = new CRC32();
                    // Computing the CRC reads the stream to the end, so it is rewound before being
                    // returned.
                    if (destCrc.GetCrc32(localStream) == filePathInfo.Crc.Value)
                    {
                        localStream.Position = 0;
                        isSuccess = true;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // On a size or CRC mismatch, or on any exception, the stream is closed and null is
                // returned.
                if (!isSuccess && localStream != null)
                {
                    localStream.Dispose();
                    localStream = null;
                }
            }

            return localStream;
        }

        /// <summary>
        /// Both paths are made absolute first, so ".." segments are resolved before comparing. The
        /// added separator keeps a sibling such as "C:\Temp\Pack2" from matching base
        /// "C:\Temp\Pack". The comparison ignores case, as Windows paths do.
        /// </summary>
        private static bool IsPathInside(string basePath, string path)
        {
            string fullBase = Path.GetFullPath(basePath);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString())) fullBase += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True only when the entry has a CRC and the existing file matches both its size and CRC;
        /// the cheap size test runs first, and any I/O error means the file is downloaded again.
        /// </summary>
        private bool FileEquals(AsFilePathInfo filePathInfo, string destFilePath)
        {
            if (filePathInfo.Crc == null) return false;

            if (!File.Exists(destFilePath)) return false;

            try
            {
                FileInfo destFileInfo = new FileInfo(destFilePath);

                if (destFileInfo.Length == filePathInfo.Size)
                {
                    using (FileStream destStream = new FileStream(destFilePath, FileMode.Open, FileAccess.Read))
                    {
                        CRC32 destCrc = new CRC32();
                        if (destCrc.GetCrc32(destStream) == filePathInfo.Crc.Value) return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// components owns the worker, which was created with it, so disposing it also disposes the
        /// worker.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the label and progress bar and wires the worker's Work, ProgressChanged and
        /// Complete events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
            this.labelState = new DevExpress.XtraEditors.LabelControl();
            this.worker = new ObvaTo.VspThread(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(15, 37);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(427, 23);
            this.progressBar.TabIndex = 1;
            // 
            // labelState
            // 
            this.labelState.Location = new System.Drawing.Point(15, 12);
            this.labelState.Name = "labelState";
            this.labelState.Size = new System.Drawing.Size(47, 13);
            this.labelState.TabIndex = 0;
            this.labelState.Text = "Запуск...";
            // 
            // worker
            // 
            this.worker.Priority = System.Threading.ThreadPriority.Normal;
            this.worker.ThreadName = null;
            this.worker.Work += new ObvaTo.VspThread.VspThreadWorkHandler(this.worker_Work);
            this.worker.Complete += new ObvaTo.VspThread.VspThreadCompleteHandler(this.worker_Complete);
            this.worker.ProgressChanged += new ObvaTo.VspThread.VspThreadProgressChangedHandler(this.worker_ProgressChanged);
            // 
            // VspFromClientUpdateDownloader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(454, 73);
            this.Controls.Add(this.labelState);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VspFromClientUpdateDownloader";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Обновление Альфа СП";
            this.Load += new System.EventHandler(this.VspFromClientUpdateDownloader_Load);
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
