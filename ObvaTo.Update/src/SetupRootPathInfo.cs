/*
 * Holds an install root as a normalized full path; a null or blank path becomes an empty string.
 */
namespace ObvaTo.Update {
    public class SetupRootPathInfo {
        public string Path { get; private set; }

        public SetupRootPathInfo(string path) {
            this.Path = !path.IsNullOrWhiteSpace() ? VspUtils.GetNormalisedFullPath(path, false) : string.Empty;
        }

        public override string ToString() {
            return this.Path;
        }
    }
}
