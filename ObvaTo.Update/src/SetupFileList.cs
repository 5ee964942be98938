/*
 * Holds the directories and files collected by GetFileListFromPath; both lists start empty.
 */
using System.Collections.Generic;

namespace ObvaTo.Update {
    public class SetupFileList {
        public List<SetupDirectoryInfo> Directories { get; private set; }
        public List<SetupFileInfo> Files { get; private set; }

        public SetupFileList() {
            this.Directories = new List<SetupDirectoryInfo>();
            this.Files = new List<SetupFileInfo>();
        }
    }
}
