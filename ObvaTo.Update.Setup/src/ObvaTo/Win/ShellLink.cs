// Stand-in for the Windows shell's IShellLink (a host program's COM object, not written here): a shortcut file that keeps its target and working folder.
using System;
using System.IO;
using System.Linq;

namespace ObvaTo.Win
{
    public class ShellLink : IDisposable
    {
        public string ShortCutFile { get; set; }
        public string Target { get; set; } = "";
        public string WorkingDirectory { get; set; } = "";

        public ShellLink() { }

        public ShellLink(string linkFile) { Open(linkFile); }

        public void Open(string linkFile)
        {
            ShortCutFile = linkFile;
            var lines = File.ReadAllLines(linkFile);
            Target = lines.FirstOrDefault(c => c.StartsWith("Target="))?.Substring(7) ?? "";
            WorkingDirectory = lines.FirstOrDefault(c => c.StartsWith("WorkingDirectory="))?.Substring(17) ?? "";
        }

        public void Save()
        {
            File.WriteAllLines(ShortCutFile, new[] { "Target=" + Target, "WorkingDirectory=" + WorkingDirectory });
        }

        public void Dispose() { }
    }
}
