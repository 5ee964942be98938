/*
 * Names a setup directory under a root path, together with a set of storage flags for it. Both
 * constructors throw ArgumentException for a blank name or a null root; the second one also seeds
 * PathStores with a single flag. ToString shows only the name.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Update
{
    public class SetupDirectoryInfo
    {
        public SetupRootPathInfo RootPath { get; private set; }
        /// <summary>
        /// The setter does not repeat the constructors' blank-name check.
        /// </summary>
        public string Name { get; set; }
        public SetupComponent ParentComponents { get; set; }
        /// <summary>
        /// Флаги для сохранения папки.
        /// </summary>
        public HashSet<VspPathStoreEnum> PathStores { get; private set; }

        public SetupDirectoryInfo(SetupRootPathInfo rootPath, string name)
        {
            if (StringHelper.IsNullOrWhiteSpace(name))
                throw new ArgumentException("name");

            PathStores = new HashSet<VspPathStoreEnum>();
            RootPath = rootPath ?? throw new ArgumentException("rootPath");
            Name = name;
        }
        public SetupDirectoryInfo(SetupRootPathInfo rootPath, string name, VspPathStoreEnum PathSetup)
        {
            if (StringHelper.IsNullOrWhiteSpace(name))
                throw new ArgumentException("name");

            PathStores = new HashSet<VspPathStoreEnum>(new VspPathStoreEnum[] { PathSetup });
            RootPath = rootPath ?? throw new ArgumentException("rootPath");
            Name = name;
        }
        public override string ToString()
        {
            return Name;
        }
    }
}
