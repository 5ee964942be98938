/*
 * Saves one connection profile with an SQL login, checks the raw file for the password, and reads
 * it back through a fresh Config. It then overwrites the file with a profile that holds its
 * password as a plain attribute and loads that. The file is deleted at the end.
 */
using System.IO;
using System.Linq;
using ObvaTo.Update;
using Xunit;

namespace ObvaTo.Tests.Update
{
    /// <summary>
    /// The saved connection profiles, kept in an XML file beside the program.
    /// </summary>
    public class ConfigTests
    {
        [Fact]
        public void ASqlLoginPasswordIsNotSavedAsPlainTextAndAnOlderFileStillLoads()
        {
            var config = new Config();
            try
            {
                config.Connections.Add(new ConnectionInfo { Name = "Main", ServerName = "srv", DBName = "ObvaTo", SQLAuth = true, UserName = "sa", Password = "secret-1" });
                config.Save();
                Assert.DoesNotContain("secret-1", File.ReadAllText(config.FileName));

                var loaded = new Config();
                loaded.Load();
                // A second Config reads the same file, so the password comes back through Load
                // alone.
                Assert.Equal("secret-1", loaded.Connections.Single().Password);

                // A profile saved with the password as plain text.
                File.WriteAllText(config.FileName, "<config><Connections><Connection Name=\"Old\" ServerName=\"srv\" DBName=\"ObvaTo\" SQLAuth=\"True\" UserName=\"sa\" Password=\"plain-2\" /></Connections><LastConnection>Old</LastConnection></config>");
                loaded.Load();
                // Single() passes only if Load replaces the list instead of adding to it, because
                // this instance already holds the first profile.
                Assert.Equal("plain-2", loaded.Connections.Single().Password);
            }
            finally
            {
                // The file sits at a fixed place, so it is removed even when an assertion fails.
                File.Delete(config.FileName);
            }
        }
    }
}
