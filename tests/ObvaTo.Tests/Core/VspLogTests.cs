/*
 * Checks that VspLog writes only the messages at or above the configured minimum level, to a daily
 * file named by date and source. The file is read only after the log has been disposed. The
 * temporary log folder is removed in finally.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Extensions.Logging;
using ObvaTo;
using Xunit;

namespace ObvaTo.Tests.Core
{
    public class VspLogTests
    {
        [Fact]
        public void WritesMessagesAtAndAboveTheConfiguredLevelOnly()
        {
            var dir = Path.Combine(Path.GetTempPath(), "obvato-log-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var log = new VspLog(new VspLogConfiguration { MinLogLevel = LogLevel.Warning }, dir, "Service", null))
                {
                    log.Write(VspLogMessageType.Information, "info-line");
                    log.Write(VspLogMessageType.Warning, "warning-line");
                    log.Write(VspLogMessageType.Error, "error-line", new InvalidOperationException("boom"), true);
                }

                // The file name is the local date in yyyy.MM.dd form, a space, and then the source
                // name with .log.
                var file = Path.Combine(dir, DateTime.Now.ToString("yyyy.MM.dd", CultureInfo.InvariantCulture) + " Service.log");
                var text = File.ReadAllText(file);
                Assert.Contains("[WARN]  warning-line", text);
                Assert.Contains("[ERROR] error-line", text);
                // The exception's message is written along with the error line.
                Assert.Contains("boom", text);
                Assert.DoesNotContain("info-line", text);
            }
            finally
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
