/*
 * Answers client requests about files from two sources: entries of the update package zip in the
 * local Update folder, and files of the local Setup folder. GetFilePaths lists paths with sizes
 * and optional CRCs, GetFilePathDownload returns one chunk of a file per call, and
 * GetUpdateFilePaths lists the setup files for the requested components together with a command to
 * run. Download streams stay open in the service's FilePathStreams list, so a client reading a
 * file in order gets each next chunk from the stream left by the previous call. Paths from the
 * client are checked against the Setup folder with IsInsideFolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using DevExpress.XtraReports.UI;
using Grpc.Core;
using Ionic.Crc;
using Ionic.Zip;
using ObvaTo.Data;
using ObvaTo.Update;

namespace ObvaTo.Services.AppService
{
    /// <summary>
    /// Обработка запросов от клиентских приложений.
    /// </summary>
    class FilePathHelper
    {
        static internal VspContentResponse GetFilePaths(AsClientContent clientContent)
        {
            var requestContent = clientContent.ContentRequest as AsFilePathRequestContent;

            if (requestContent.Source == AsFilePathSourceEnum.Service)
            {
                var setupFileName = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Update, VspPathStoreEnum.Local), "SetupPackage.zip");
                if (!File.Exists(setupFileName))
                    return new VspContentResponse(ErrorEnum.NotFound);

                var relativePath = !StringHelper.IsNullOrWhiteSpace(requestContent.RelativePath) ? requestContent.RelativePath : "";
                var filter = !StringHelper.IsNullOrWhiteSpace(requestContent.Filter) ? requestContent.Filter : "*.*";
                string fileSelector;
                string directoryPathInArchive;
                if (requestContent.SearchOption == SearchOption.AllDirectories)
                {
                    fileSelector = $"name='{(!StringHelper.IsNullOrWhiteSpace(relativePath) ? relativePath + "/" + filter : filter)}'";
                    directoryPathInArchive = null;
                }
                else
                {
                    if (!StringHelper.IsNullOrWhiteSpace(relativePath))
                    {
                        fileSelector = $"name='{filter}'";
                        directoryPathInArchive = relativePath;
                    }
                    else
                    {
                        fileSelector = $"name='{filter}' and name != '*/*'";
                        directoryPathInArchive = null;
                    }
                }

                var readOption = new ReadOptions();
                readOption.Encoding = Encoding.UTF8;

                var response = new AsFilePathResponseContent();
                response.RootPath = relativePath;

                using (var zip = ZipFile.Read(setupFileName, readOption))
                {
                    foreach (var entry in zip.SelectEntries(fileSelector, directoryPathInArchive))
                    {
                        if (entry.IsDirectory) continue;

                        var pathInfo = new AsFilePathInfo();

                        pathInfo.Path = VspUtils.NormalizePath(entry.FileName);
                        // Paths are reported relative to RootPath: with "bin", "bin/x.dll" loses 4
                        // characters and becomes "x.dll".
                        if (!StringHelper.IsNullOrWhiteSpace(relativePath))
                            pathInfo.Path = pathInfo.Path.Remove(0, relativePath.Length + 1);
                        pathInfo.Size = entry.UncompressedSize;
                        // This is the CRC stored in the zip entry, so no entry has to be
                        // decompressed.
                        if (requestContent.CalcCrc)
                            pathInfo.Crc = entry.Crc;
                        response.Paths.Add(pathInfo);
                    }
                }

                response.Error = ErrorEnum.Ok;
                return response;
            }
            else
            {
                var rootPath = !StringHelper.IsNullOrWhiteSpace(requestContent.RelativePath) ? VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Setup, VspPathStoreEnum.Local), requestContent.RelativePath) : VspGlobal.GetPath(VspPathEnum.Setup, VspPathStoreEnum.Local);
                // A relative path that resolves outside the Setup folder, such as "..\..", is
                // answered as NotFound, the same as a missing folder.
                if (!StringHelper.IsNullOrWhiteSpace(requestContent.RelativePath)
                    && !IsInsideFolder(VspGlobal.GetPath(VspPathEnum.Setup, VspPathStoreEnum.Local), rootPath))
                    return new VspContentResponse(ErrorEnum.NotFound);
                if (!Directory.Exists(rootPath))
                    return new VspContentResponse(ErrorEnum.NotFound);

                // The search always goes through all subfolders of rootPath.
                var foundedFileNames = DirectoryHelper.GetFilesSafe(rootPath, requestContent.Filter, SearchOption.AllDirectories);

                var response = new AsFilePathResponseContent();
                response.RootPath = rootPath;
                foreach (var foundedFileName in foundedFileNames)
                {
                    var fileInfo = new FileInfo(foundedFileName);

                    var pathInfo = new AsFilePathInfo();
                    // The path is made relative to rootPath: "C:\Setup\bin\a\x.dll" under
                    // "C:\Setup\bin" becomes "a\x.dll".
                    pathInfo.Path = foundedFileName.Remove(0, rootPath.Length + 1);
                    pathInfo.Size = fileInfo.Length;
                    if (requestContent.CalcCrc)
                    {
                        // The CRC is computed by reading the whole file. If the file cannot be
                        // read, the error is swallowed and the file is still listed with Crc left
                        // unset.
                        try
                        {
                            using (var stream = new FileStream(foundedFileName, FileMode.Open, FileAccess.Read))
                            {
                                var crc32 = new CRC32();
                                pathInfo.Crc = crc32.GetCrc32(stream);
                            }
                        }
                        catch { }
                    }
                    response.Paths.Add(pathInfo);
                }

                response.Error = ErrorEnum.Ok;
                return response;
            }
        }

        static private bool IsInsideFolder(string baseFolder, string path)
        {
            try
            {
                // Both paths are made full, so ".." segments are resolved before comparing; an
                // empty base stands for the current folder.
                var baseFull = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
                var full = Path.GetFullPath(path);
                // The trailing separator keeps a sibling such as "Setup2" from passing as inside
                // "Setup", and the base folder itself also counts as inside. The comparison
                // ignores case, and any failure to resolve a path gives false.
                var prefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
                return full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(full, baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        static private byte[] ReadFromExistStream(AsClientContent clientContent)
        {
            using (var l = clientContent.Service.FilePathStreams.Read())
            {
                foreach (var item in l.Object)
                {
                    // Each cached stream is taken with a write lock and zero wait, so a stream
                    // busy with another request is skipped rather than waited for.
                    using (var itemLocker = LockTicket.Create(item.Locker, LockTypeEnum.Write, TimeSpan.Zero))
                    {
                        if (itemLocker != null)
                        {
                            var r = clientContent.ContentRequest as AsFilePathDownloadRequest;
                            // A cached stream is reused only when the source and path match (the
                            // path ignoring case) and its position equals the requested offset.
                            // That is the case when the client asks for the chunk right after the
                            // one read last.
                            if (item.Source == r.Source
                                && StringHelper.EqualCompareIC(item.FilePath, r.FilePath)
                                && item.Stream.Position == r.Offset)
                            {
                                var readData = VspCommonHelper.ReadAt(item.Stream, r.Offset, (int)r.Count);
                                item.LastTickCount = VspCommonHelper.GetTickCount();
                                return readData;
                            }
                        }
                    }
                }
            }
            // Null tells the caller to open a new stream.
            return null;
        }

        static internal VspContentResponse GetFilePathDownload(AsClientContent clientContent)
        {
            var requestContent = clientContent.ContentRequest as AsFilePathDownloadRequest;
            AsFilePathDownloadResponse response;

            if (requestContent.Source == AsFilePathSourceEnum.Service)
            {
                var setupFileName = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Update, VspPathStoreEnum.Local), "SetupPackage.zip");
                if (!File.Exists(setupFileName))
                    return new VspContentResponse(ErrorEnum.NotFound);

                response = new AsFilePathDownloadResponse();

                response.Data = ReadFromExistStream(clientContent);

                if (response.Data == null)
                {
                    var readOption = new ReadOptions();
                    readOption.Encoding = Encoding.UTF8;

                    var zip = ZipFile.Read(setupFileName, readOption);
                    var zipEntry = zip[requestContent.FilePath];
                    if (zipEntry == null)
                    {
                        zip.Dispose();
                        return new VspContentResponse(ErrorEnum.NotFound);
                    }

                    // An offset past the uncompressed size is rejected. The zip is disposed on
                    // each early return, because nothing else holds it yet.
                    if (requestContent.Offset > zipEntry.UncompressedSize)
                    {
                        zip.Dispose();
                        return new VspContentResponse(ErrorEnum.BadClientRequest);
                    }

                    var stream = zipEntry.OpenReader();

                    // The FilePathStream takes the open zip along with the entry stream, so the
                    // archive stays open while the stream is cached.
                    FilePathStream itemFilePath = new FilePathStream(requestContent.Source, requestContent.FilePath, stream, zip);

                    // The entry reader decompresses as it reads, so it is moved to the offset by
                    // reading and discarding 10 KB blocks. For offset 25000, two blocks bring it
                    // to 20480 and a last read of 4520 bytes reaches the offset.
                    if (requestContent.Offset > 0)
                    {
                        var buffer = new byte[10 * 1024];
                        while (requestContent.Offset - itemFilePath.Stream.Position > buffer.Length)
                            itemFilePath.Stream.Read(buffer, 0, buffer.Length);
                        itemFilePath.Stream.Read(buffer, 0, (int)(requestContent.Offset - itemFilePath.Stream.Position));
                    }

                    response.Data = VspCommonHelper.ReadAt(itemFilePath.Stream, requestContent.Offset, (int)requestContent.Count);

                    itemFilePath.LastTickCount = VspCommonHelper.GetTickCount();
                    // The new stream is cached only after the first chunk is read, so its position
                    // already sits at the end of that chunk for the next request.
                    using (var l = clientContent.Service.FilePathStreams.Write())
                        l.Object.Add(itemFilePath);
                }

                response.Error = ErrorEnum.Ok;
            }
            else
            {
                var localFileName = requestContent.FilePath;
                // For the Setup folder source, FilePath is used as the file path itself and must
                // lie inside the Setup folder.
                if (!IsInsideFolder(VspGlobal.GetPath(VspPathEnum.Setup, VspPathStoreEnum.Local), localFileName))
                    return new VspContentResponse(ErrorEnum.NotFound);
                if (!File.Exists(localFileName))
                    return new VspContentResponse(ErrorEnum.NotFound);

                response = new AsFilePathDownloadResponse();

                response.Data = ReadFromExistStream(clientContent);

                if (response.Data == null)
                {
                    FileStream stream = null;
                    try
                    {
                        // FileShare.Read lets other readers open the same file at the same time.
                        stream = new FileStream(localFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

                        FilePathStream itemFilePath = new FilePathStream(requestContent.Source, requestContent.FilePath, stream);

                        response.Data = VspCommonHelper.ReadAt(itemFilePath.Stream, requestContent.Offset, (int)requestContent.Count);

                        itemFilePath.LastTickCount = VspCommonHelper.GetTickCount();
                        using (var l = clientContent.Service.FilePathStreams.Write())
                            l.Object.Add(itemFilePath);
                    }
                    catch
                    {
                        // If opening or the first read fails, the stream is disposed and the error
                        // is passed on, so no unused handle stays open.
                        if (stream != null)
                            stream.Dispose();
                        throw;
                    }
                }
                response.Error = ErrorEnum.Ok;
            }
            return response;
        }

        static internal VspContentResponse GetUpdateFilePaths(AsClientContent clientContent)
        {
            var requestContent = clientContent.ContentRequest as AsFilePathUpdateRequestContent;

            var setupFileName = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Update, VspPathStoreEnum.Local), "SetupPackage.zip");
            if (!File.Exists(setupFileName))
                return new VspContentResponse(ErrorEnum.NotFound);

            if (requestContent.Components == SetupComponent.None)
                return new VspContentResponse(ErrorEnum.BadClientRequest);

            // Once package and components are present, the setup files of all platforms for those
            // components are listed, and the command and arguments are returned with them.
            var setupFileInfos = SetupPathHelper.GetSetupFilesFromUpdatePackage(SetupPathHelper.Platforms_All, requestContent.Components);

            var response = new AsFilePathUpdateResponseContent();
            response.Error = ErrorEnum.Ok;
            response.Command = "Setup.exe";
            response.Arguments = "/update /RemoveSelf";
            foreach (var setupFile in setupFileInfos)
            {
                var pathInfo = new AsFilePathInfo();
                pathInfo.Path = setupFile.SourceFileName;
                pathInfo.Size = setupFile.Lenght;
                if (requestContent.CalcCrc)
                    pathInfo.Crc = setupFile.Crc;
                response.Paths.Add(pathInfo);
            }
            response.Error = ErrorEnum.Ok;
            return response;
        }
    }
}
