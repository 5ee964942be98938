/*
 * Runs a low-priority loop that, once an hour (every 4 s when VspGlobal.IsDebug), deletes old
 * files from the data folders for backups, errors, parsed and unknown files. It does nothing until
 * the owner has set SystemCommonProperties and SystemDataIsLoaded and the properties enable
 * automatic clearing. Start and Stop are serialized by Locker.
 */
using System;
using System.IO;
using System.Threading;
using ObvaTo.Data;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Удаляет файлы, оставленные разбором файлов (разобранные, ошибочные, неизвестные), старше срока хранения
    /// файлов из общих настроек системы (Common.AutoClearFiles, Common.FileAge).
    /// </summary>
    class ClearFilesControlServiceTask
    {
        VspThread Worker { get; set; }

        readonly VspLockerSlim Locker = new VspLockerSlim($"{nameof(ClearFilesControlServiceTask)}", LockRecursionPolicy.SupportsRecursion);

        internal CommonProperties SystemCommonProperties { get; set; }

        internal bool SystemDataIsLoaded { get; set; }

        static readonly VspPathEnum[] Folders = { VspPathEnum.DataBackup, VspPathEnum.DataError, VspPathEnum.ParsedFile, VspPathEnum.UnknownFile };

        internal ClearFilesControlServiceTask()
        {
            Worker = new VspThread();
            Worker.ThreadName = $"{nameof(ClearFilesControlServiceTask)}";
            Worker.Priority = ThreadPriority.BelowNormal;
            Worker.Work += new VspThread.VspThreadWorkHandler(Worker_Work);
        }

        internal void Start(CancellationToken cancellationToken)
        {
            using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
            {
                Worker.Run(null, cancellationToken);
            }
        }

        internal void Stop()
        {
            using (LockTicket.Create(this.Locker, LockTypeEnum.Write))
            {
                Worker.Abort();
            }
        }

        void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            int sleep = VspGlobal.IsDebug ? 4000 : 60 * 60 * 1000;
            while (!e.Cancel)
            {
                try
                {
                    // The properties are read once per pass, so a replacement set by the owner
                    // during a pass takes effect on the next one.
                    var properties = SystemCommonProperties;
                    if (SystemDataIsLoaded && properties != null && properties.AutoClearFiles)
                    {
                        // Files last written before this moment are deleted: with FileAge 30, that
                        // is anything not written in the last 30 days.
                        DateTime timeLimit = DateTime.Now.AddDays(-properties.FileAge);
                        foreach (var folder in Folders)
                        {
                            string folderPath = VspGlobal.GetPath(folder, VspPathStoreEnum.Data);
                            if (!Directory.Exists(folderPath))
                                continue;
                            // Only files directly in each folder are checked; subfolders are not
                            // searched, and a missing folder is skipped.
                            foreach (var filePath in Directory.GetFiles(folderPath))
                            {
                                if (File.GetLastWriteTime(filePath) < timeLimit)
                                    FileHelper.TryDelete(filePath);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Cancellation ends the loop; any other error is logged, and the loop sleeps
                    // and tries again.
                    if (VspCommonHelper.IsCancelException(ex, e))
                        throw;
                    Program.Log.Write(VspLogMessageType.Error, $"Ошибка в задаче \"{Worker.ThreadName}\".", ex, true);
                }
                finally
                {
                    // The sleep is in finally, so a failed pass still waits a full period before
                    // the next one.
                    if (!e.Cancel)
                        e.Thread.Sleep(sleep);
                }
            }
        }
    }
}
