using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>
    /// Program.Main up to the licence dialog, run as its own process; the close-status flag and the
    /// debug log that Main sets up.
    /// </summary>
    public class ProgramStartTests
    {
        static readonly string Log = Path.Combine(App.Dir, "LOG.txt");
        static readonly string BufferLoopLog = Path.Combine(App.Dir, "LOG_BufferLoop.txt");
        static readonly string LicenceDir = Path.Combine(App.Dir, "Licence");
        static readonly string CloseStatus = Path.Combine(App.Dir, Common.File_successfulClose);

        /// <summary>Starts the built program as a user does: mono TALTEREX.exe, on the test's display.</summary>
        static Process Start()
        {
            var info = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "\"" + Path.Combine(App.Dir, "TALTEREX.exe") + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = App.Dir
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(info);
        }

        static void Stop(Process process)
        {
            if (process == null) return;
            if (!process.HasExited) process.Kill();
            process.WaitForExit(5000);
        }

        /// <summary>The logs of a run before, and no licence folder or close status yet.</summary>
        static void PreviousRun()
        {
            File.WriteAllText(Log, "previous run");
            File.WriteAllText(BufferLoopLog, "previous run");
            if (Directory.Exists(LicenceDir)) Directory.Delete(LicenceDir, true);
            File.Delete(CloseStatus);
        }

        [Fact]
        public void StartStopsAtTheLicenceDialog()
        {
            PreviousRun();
            Process program = Start();
            try
            {
                // Main truncates the logs, then creates the licence folder just before it checks
                // the licence.
                Assert.True(ScanRunTests.WaitFor(() => Directory.Exists(LicenceDir), 30000), "the start did not reach the licence check");
                Assert.Equal(0, new FileInfo(Log).Length);
                Assert.Equal(0, new FileInfo(BufferLoopLog).Length);

                // The licence is refused, so the program waits in the licence dialog: the close
                // status, written just behind the check, never appears.
                Thread.Sleep(1500);
                Assert.False(program.HasExited);
                Assert.False(File.Exists(CloseStatus));
            }
            finally
            {
                Stop(program);
            }
        }

        [Fact]
        public void ASecondInstanceStopsAtTheSingleInstanceCheck()
        {
            PreviousRun();
            Process first = Start(), second = null;
            try
            {
                var watch = Stopwatch.StartNew();
                Assert.True(ScanRunTests.WaitFor(() => new FileInfo(Log).Length == 0, 30000), "the first instance did not start");
                long startTime = watch.ElapsedMilliseconds;
                Assert.True(ScanRunTests.WaitFor(() => Directory.Exists(LicenceDir), 30000));

                File.WriteAllText(Log, "first instance");
                second = Start();
                // Twice the time the first one took to truncate the log: the second one would have
                // done so by then had it passed the check. It stops before, at its message box.
                Thread.Sleep((int)Math.Max(3000, 2 * startTime));
                Assert.Equal("first instance", File.ReadAllText(Log));
                Assert.False(first.HasExited);
            }
            finally
            {
                Stop(second);
                Stop(first);
            }
        }

        static void CallProgram(string method, params object[] arguments)
        {
            typeof(Program).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);
        }

        [Fact]
        public void ACrashLeavesFailForTheNextStart()
        {
            string file = Common.DefaultDirectory_AutoSave + Common.File_successfulClose;
            Common.ProgramCloseType saved = Common.SuccessfulProgramClose;
            try
            {
                // A start marks the run Fail; a run that ends without the shutdown path leaves it.
                CallProgram("WriteCloseStatus", Common.ProgramCloseType.Fail);
                CallProgram("ReadCloseStatus");
                Assert.Equal(Common.ProgramCloseType.Fail, Common.SuccessfulProgramClose);
                Assert.Equal(1, new FileInfo(file).Length);

                // The shutdown path marks it Success.
                CallProgram("WriteCloseStatus", Common.ProgramCloseType.Success);
                CallProgram("ReadCloseStatus");
                Assert.Equal(Common.ProgramCloseType.Success, Common.SuccessfulProgramClose);

                // An unreadable (empty) or missing file counts as a clean close.
                File.WriteAllBytes(file, new byte[0]);
                Common.SuccessfulProgramClose = Common.ProgramCloseType.Fail;
                CallProgram("ReadCloseStatus");
                Assert.Equal(Common.ProgramCloseType.Success, Common.SuccessfulProgramClose);

                File.Delete(file);
                Common.SuccessfulProgramClose = Common.ProgramCloseType.Fail;
                CallProgram("ReadCloseStatus");
                Assert.Equal(Common.ProgramCloseType.Success, Common.SuccessfulProgramClose);
            }
            finally
            {
                File.Delete(file);
                Common.SuccessfulProgramClose = saved;
            }
        }

        [Fact]
        public void DebugTextIsInTheLogAtOnce()
        {
            // The delegates Main sets up, writing to the log it opens.
            Func<string, Program.StringDelegate> writer = name => (Program.StringDelegate)Delegate.CreateDelegate(
                typeof(Program.StringDelegate), typeof(Program).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static));
            Program.StringDelegate line = writer("writeDebugLine"), text = writer("writeDebugText");
            string file = Path.Combine(Path.GetTempPath(), "TALTEREX.Tests-LOG_BufferLoop.txt");
            TextWriter saved = Program.BufferLoopWriter;
            try
            {
                using (var stream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    Program.BufferLoopWriter = new StreamWriter(stream);
                    text("EXITING ABORT SCAN, ");
                    line("EXIT 1");

                    // Readable while the log is still open: a run that is killed keeps its log.
                    using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                        Assert.Equal("EXITING ABORT SCAN, EXIT 1" + Environment.NewLine, reader.ReadToEnd());
                }
            }
            finally
            {
                Program.BufferLoopWriter = saved;
                File.Delete(file);
            }
        }
    }
}
