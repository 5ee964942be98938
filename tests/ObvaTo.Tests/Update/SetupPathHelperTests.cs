/*
 * Tests how the setup lists the files to install, once from a folder on disk and once from a zip
 * package. The constructor writes a small fake distribution under a unique temp folder, and each
 * file holds its own relative path as text, so its length is known. Dispose removes the whole temp
 * folder. Names reduces a list to its source paths with forward slashes in ordinal order, so
 * results compare the same whatever the platform or listing order.
 */
using System;
using System.IO;
using System.Linq;
using Ionic.Zip;
using ObvaTo;
using ObvaTo.Update;
using Xunit;

namespace ObvaTo.Tests.Update
{
    /// <summary>
    /// The setup's file lists: the setup program reads them from its "Program Files" folder, the
    /// application service from the update package (a zip).
    /// </summary>
    public class SetupPathHelperTests : IDisposable
    {
        /// <summary>
        /// The root sits one level below a unique temp folder, which Dispose deletes as a whole.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "obvato-setup-" + Guid.NewGuid().ToString("N"), "Program Files");

        /// <summary>
        /// Bin/x86 and Bin/x64 hold the per-platform setup programs; the other entries are shared
        /// binaries and data, scheme and report files.
        /// </summary>
        private static readonly string[] SetupFiles =
        {
            "Bin/ObvaTo.dll", "Bin/ObvaTo.Services.AppService.runtimeconfig.json", "Bin/libgrpc_csharp_ext.x64.so",
            "Bin/ObvaTo.Client.exe", "Bin/ObvaTo.ReportViewer.exe", "Bin/ObvaTo.Services.AppService.exe", "Bin/ObvaTo.Services.DataService.exe",
            "Bin/ObvaTo.Services.TransportService.exe", "Bin/ObvaTo.Services.Console.exe",
            "Bin/x86/ObvaTo.Update.Setup.exe", "Bin/x64/ObvaTo.Update.Setup.exe",
            "Data/Error.dbtd", "Schemes/SO.sch", "Reports/Base.vspr",
        };

        public SetupPathHelperTests()
        {
            foreach (var file in SetupFiles)
            {
                var path = Path.Combine(root, file);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // The content is the relative path itself, so a file's length equals the length of
                // its path.
                File.WriteAllText(path, file);
            }
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(root), true);
        }

        private static string[] Names(SetupFileList list) => list.Files.Select(it => VspUtils.NormalizePathUnix(it.SourceFileName)).OrderBy(it => it, StringComparer.Ordinal).ToArray();

        [Fact]
        public void TheFilesOfASetupFolderAreListedForTheChosenPlatform()
        {
            var pathSetup = new SetupRootPathInfo(root);
            SetupComponent available = SetupPathHelper.GetAvailableComponents(root);

            // With only x64 chosen and the setup and software paths as stores, every file except
            // the x86 setup program is expected in the list.
            SetupFileList list = SetupPathHelper.GetFileListFromPath(false, new[] { PlatformTypeEnum.x64 }, SetupPathStore.FromDisk(pathSetup), pathSetup, SetupPathHelper.Paths, available, new[] { VspPathStoreEnum.PathSetup, VspPathStoreEnum.PathSoftwarePath }, true);

            Assert.Equal(SetupFiles.Where(it => !it.StartsWith("Bin/x86/")).OrderBy(it => it, StringComparer.Ordinal).ToArray(), Names(list));
            // The client program belongs to the Client component alone and gets a desktop
            // shortcut.
            SetupFileInfo client = list.Files.Single(it => it.SourceFileName.EndsWith("ObvaTo.Client.exe"));
            Assert.Equal(SetupComponent.Client, client.ParentComponents);
            Assert.True(client.Shortcut.CreateLink.HasFlag(CreateLinkEnum.Desktop));
            // Lenght, spelled as the property is, must equal the size written to disk.
            Assert.Equal(File.ReadAllText(Path.Combine(root, "Data/Error.dbtd")).Length, list.Files.Single(it => it.SourceFileName.EndsWith("Error.dbtd")).Lenght);
        }

        [Fact]
        public void AComponentWhoseProgramIsMissingIsNotAvailable()
        {
            SetupComponent available = SetupPathHelper.GetAvailableComponents(root);

            // The client and server programs were written, so both components are available;
            // DataReader and OpcService have no program in the folder.
            Assert.True(available.HasFlag(SetupComponent.Client | SetupComponent.Server));
            Assert.False(available.HasFlag(SetupComponent.DataReader));
            Assert.False(available.HasFlag(SetupComponent.OpcService));
        }

        [Fact]
        public void TheFilesOfAnUpdatePackageAreListedForTheChosenComponents()
        {
            string package = Path.Combine(Path.GetDirectoryName(root), "SetupPackage.zip");
            using (var zip = new ZipFile(package))
            {
                foreach (var file in SetupFiles)
                {
                    // Each file goes into the zip under the folder of its path below Program
                    // Files, mirroring the layout on disk.
                    zip.AddFile(Path.Combine(root, file), Path.GetDirectoryName("Program Files/" + file));
                }
                zip.Save();
            }

            using (ZipFile zip = ZipFile.Read(package))
            {
                var rootInfo = new SetupRootPathInfo(VspUtils.CombinePath(SetupPathStore.ZipRootPrefix, "Program Files"));
                // With all platforms, only the Client component and the Data and setup stores, the
                // list is expected to drop the service programs and the data, scheme and report
                // files but to keep both setup programs.
                SetupFileList list = SetupPathHelper.GetFileListFromPath(false, SetupPathHelper.Platforms_All, SetupPathStore.FromZipFile(rootInfo, zip), rootInfo, SetupPathHelper.Paths, SetupComponent.Client, new[] { VspPathStoreEnum.Data, VspPathStoreEnum.PathSetup }, false);

                Assert.Equal(new[] { "Bin/ObvaTo.Client.exe", "Bin/ObvaTo.ReportViewer.exe", "Bin/ObvaTo.Services.AppService.runtimeconfig.json", "Bin/ObvaTo.dll", "Bin/libgrpc_csharp_ext.x64.so", "Bin/x64/ObvaTo.Update.Setup.exe", "Bin/x86/ObvaTo.Update.Setup.exe" }, Names(list));
                SetupFileInfo client = list.Files.Single(it => it.SourceFileName.EndsWith("ObvaTo.Client.exe"));
                // The size read from the zip entry must equal the length of the path written as
                // its content.
                Assert.Equal("Bin/ObvaTo.Client.exe".Length, client.Lenght);
            }
        }
    }
}
