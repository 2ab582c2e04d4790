/*
 * Runs the built demo under mono as a child process with TERM set to dumb, and checks that it
 * plays for its full length. A background task reads standard output while the test waits up to
 * 200 s for the demo to exit. The reader sets one flag when it sees the windowed-mode message and
 * another when it sees the credits word. After the exit, the test awaits the reader and then
 * checks run time, exit code and both flags.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xunit;

namespace Tidbit.Tests
{
    public class DemoTests
    {
        // Starts the built demo as the README's start command does and lets it play its whole timeline.
        [Fact]
        public async Task DemoPlaysItsTimelineToTheEnd()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var start = new ProcessStartInfo("mono", "TidbitTest.exe")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["TERM"] = "dumb";

            bool windowed = false, credits = false;
            using (var demo = Process.Start(start))
            {
                // The output runs to many megabytes, so it is searched as it streams by.
                var reading = Task.Run(() =>
                {
                    // Output is read in 64 KiB chunks and never kept whole.
                    var buffer = new char[1 << 16];
                    string tail = "";
                    int read;
                    while ((read = demo.StandardOutput.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        var text = tail + new string(buffer, 0, read);
                        windowed |= text.Contains("Fullscreen not supported. Running in windowed mode.");
                        credits |= text.Contains("QUIB");
                        // The last 64 characters carry into the next read, so a marker split
                        // across two chunks is still found. Both markers are shorter than 64.
                        tail = text.Substring(Math.Max(0, text.Length - 64));
                    }
                });
                var clock = Stopwatch.StartNew();
                // The timeout is in milliseconds, so 200000 is 200 s. The child is killed on
                // timeout so it does not outlive the test.
                if (!demo.WaitForExit(200000))
                {
                    demo.Kill();
                    Assert.Fail("the demo did not finish within 200 s");
                }
                // Awaiting the reader after the exit makes sure both flags have seen all output
                // before they are checked.
                await reading;
                // 139 s is the minimum run time accepted as reaching the end of the timeline, so
                // an earlier clean exit still fails.
                Assert.True(clock.Elapsed > TimeSpan.FromSeconds(139), "the demo stopped before its timeline ended");
                Assert.Equal(0, demo.ExitCode);
            }
            Assert.True(windowed, "no windowed-mode line");
            Assert.True(credits, "the credits word QUIB was never drawn");
        }
    }
}
