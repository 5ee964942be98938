/*
 * Describes one file to install: its path relative to a root, its target path, the components and
 * path stores it belongs to, an optional shortcut, and its size and CRC. GetFileListFromPath and
 * GetSetupFilesFromUpdatePackage create these objects, then fill in Lenght and Crc and merge in
 * components and stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Update {
    public class SetupFileInfo {
        private string sourceFileName;
        private string destFileName;

        public SetupRootPathInfo RootPath { get; private set; }
        /// <summary>
        /// Every assignment is normalized, including the ones made in the constructor. The source
        /// and destination pair compared when GetFileListFromPath merges duplicates is therefore in
        /// normalized form.
        /// </summary>
        public string SourceFileName {
            get { return sourceFileName; }
            set { sourceFileName = VspUtils.NormalizePath(value, false); }
        }
        public string DestFileName {
            get { return destFileName; }
            set { destFileName = VspUtils.NormalizePath(value, false); }
        }
        public SetupComponent ParentComponents { get; set; }
        public HashSet<VspPathStoreEnum> PathStores { get; private set; }
        public SetupPathShortcut Shortcut { get; set; }
        public long Lenght { get; set; }

        public List<string> LinkFiles { get; private set; }
        public int Crc { get; set; }

        /// <summary>
        /// GetFileListFromPath uses this form. It starts with an empty store set, which the caller
        /// then fills from the matching rules.
        /// </summary>
        internal SetupFileInfo(SetupRootPathInfo rootPath, string sourceFileName, string destFileName)
            : this(rootPath, sourceFileName, destFileName, new HashSet<VspPathStoreEnum>()) {
        }

        public SetupFileInfo(SetupRootPathInfo rootPath, string sourceFileName, string destFileName, VspPathStoreEnum pathStore)
            : this(rootPath, sourceFileName, destFileName, new VspPathStoreEnum[] { pathStore }) {
        }

        public SetupFileInfo(SetupRootPathInfo rootPath, string sourceFileName, VspPathStoreEnum PathSetup)
            : this(rootPath, sourceFileName, null, PathSetup) {
        }

        /// <summary>
        /// A blank sourceFileName, a null pathStores or a null rootPath throws ArgumentException. A
        /// blank destination falls back to the source name. A collection that is exactly a HashSet
        /// is kept as given, so the caller's set and PathStores are one object; any other
        /// collection goes into a new set.
        /// </summary>
        private SetupFileInfo(SetupRootPathInfo rootPath, string sourceFileName, string destFileName, ICollection<VspPathStoreEnum> pathStores) {
            if (String.IsNullOrWhiteSpace(sourceFileName)) {
                throw new ArgumentException("fileName");
            }
            if (pathStores == null) {
                throw new ArgumentException("pathStores");
            }
            this.RootPath = rootPath ?? throw new ArgumentException("rootPath");
            this.SourceFileName = sourceFileName;
            this.DestFileName = destFileName.IsNullOrWhiteSpace() == false ? destFileName : sourceFileName;
            this.PathStores = pathStores.GetType() == typeof(HashSet<VspPathStoreEnum>) ? (HashSet<VspPathStoreEnum>)pathStores : pathStores.ToHashSet();
            this.LinkFiles = new List<string>();
        }

        public override String ToString() {
            return this.DestFileName;
        }
    }
}
