/*
 * Tests two utility classes. The first copies /bin/sleep under a random name and runs it for one
 * second, expecting a ProcessMonitor watching that name to report a start and then a termination,
 * each within ten seconds. The second checks that a Logger creates a missing directory, that a new
 * Logger on an existing path leaves no file until it writes, and that each write appends one line
 * starting with today's short date and ending with ": " and the message.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using AppLauncherHubModule.Utility;
using Xunit;

namespace AppLauncherReferenceDesign.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void ProcessMonitorReportsAProcessStartingAndEnding()
        {
            // A copy of sleep under a name that no other process has.
            var name = "pm" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var path = Path.Combine(Path.GetTempPath(), name);
            File.Copy("/bin/sleep", path);
            // Handlers may run on another thread; the BlockingCollection lets the test wait for
            // each event in the order it arrives.
            var events = new BlockingCollection<string>();
            // The monitor gets the name with ".exe" while the process runs under the bare name, so
            // the test depends on the monitor matching it without the extension.
            var monitor = new ProcessMonitor(name + ".exe");
            monitor.Started += (s, e) => events.Add("started");
            monitor.Terminated += (s, e) => events.Add("terminated");
            string Next()
            {
                string item;
                // On timeout TryTake gives false and leaves item null, so a missing event fails
                // the assertion after ten seconds instead of hanging.
                events.TryTake(out item, TimeSpan.FromSeconds(10));
                return item;
            }
            try
            {
                // sleep exits after one second, so both the start and the end should fall within
                // the two ten-second waits.
                Process.Start(path, "1");
                Assert.Equal("started", Next());
                Assert.Equal("terminated", Next());
            }
            finally
            {
                // The finally block stops the monitor and deletes the copy even when an assertion
                // fails.
                monitor.Dispose();
                File.Delete(path);
            }
        }

        [Fact]
        public async Task LoggerCreatesItsDirectoryStartsAFreshFileAndAppendsOneDatedLinePerMessage()
        {
            // A new GUID directory does not exist yet, so the first write must create it.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "test.log");
            // The first logger creates the missing directory; the second starts over.
            await new Logger(path).WriteToLogAsync("older run");

            var logger = new Logger(path);
            // The file that the first logger wrote is gone once the second Logger is constructed.
            Assert.False(File.Exists(path));
            await logger.WriteToLogAsync("first");
            await logger.WriteToLogAsync("second");

            var lines = File.ReadAllLines(path);
            // Exactly two lines shows that "older run" was removed and that each write adds one
            // line.
            Assert.Equal(2, lines.Length);
            var date = DateTime.Now.ToShortDateString();
            Assert.StartsWith(date, lines[0]);
            Assert.EndsWith(": first", lines[0]);
            Assert.StartsWith(date, lines[1]);
            Assert.EndsWith(": second", lines[1]);
        }
    }
}
