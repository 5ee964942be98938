/*
 * One install rule: its platforms, source and destination directories, and file mask, plus the
 * components, path stores, optional shortcut and UseNotExist flag that SetupPathHelper reads when
 * matching files.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;

namespace ObvaTo.Update {
    public class SetupPathInfo {
        #region Properties
        public PlatformTypeEnum[] PlatformTypes { get; private set; }
        public string SourceDirectoryName { get; private set; }
        public string DestDirectoryName { get; private set; }
        public string FileName { get; private set; }
        public SetupComponent ParentComponents { get; set; }
        public HashSet<VspPathStoreEnum> PathStores { get; private set; }
        public SetupPathShortcut Shortcut { get; set; }
        public Boolean UseNotExist { get; set; }

        /// <summary>
        /// An empty file name makes the rule cover a directory only; GetAvailableComponents ignores
        /// such rules, and GetFileListFromPath registers only their directories.
        /// </summary>
        public SetupPathTypeEnum Type {
            get { return this.FileName != String.Empty ? SetupPathTypeEnum.File : SetupPathTypeEnum.Directory; }
        }
        #endregion

        /// <summary>
        /// A null platforms array throws. The three path strings are stored normalized, so
        /// comparisons made during matching see one consistent form.
        /// </summary>
        public SetupPathInfo(PlatformTypeEnum[] platformTypes, string sourceDirectoryName, string destDirectoryName, string fileName) {
            this.PlatformTypes = platformTypes ?? throw new ArgumentNullException("platformTypes");
            this.SourceDirectoryName = VspUtils.NormalizePath(sourceDirectoryName, false);
            this.DestDirectoryName = VspUtils.NormalizePath(destDirectoryName, false);
            this.FileName = VspUtils.NormalizePath(fileName, false);
            this.PathStores = new HashSet<VspPathStoreEnum>();
        }

        public override String ToString() {
            return VspUtils.CombinePath(this.SourceDirectoryName, this.FileName);
        }
    }
}
