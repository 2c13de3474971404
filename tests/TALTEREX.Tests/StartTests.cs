/*
 * Starts the main window and runs Program's two timer handlers by reflection, checking what they
 * leave behind: device names in the status strip and autosave files on disk. Tick calls a private
 * static handler with a null sender on the UI thread, then pumps for 200 ms so work it posts can
 * finish before the assertions. Message counts are taken before each action, so only messages
 * shown since then are checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TALTEREX.Tests
{
    /// <summary>The Full edition's start behind the licence, its status poll, automatic save and close.</summary>
    public class StartTests
    {
        /// <summary>Runs one of Program's timer handlers on the UI thread, as its timer tick does.</summary>
        static void Tick(string handler)
        {
            // A handler name that matches no private static method of Program leaves tick null,
            // and Invoke then throws.
            MethodInfo tick = typeof(Program).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Static);
            App.Run(() => tick.Invoke(null, new object[] { null, EventArgs.Empty }));
            App.Pump(200);
        }

        /// <summary>
        /// The five files the automatic save writes into App.Dir, the default settings among them.
        /// </summary>
        static readonly string[] AutosaveFiles =
        {
            Common.DefaultSettings, Common.AutoSave_AScanSettings, Common.AutoSave_GateSettings,
            Common.AutoSave_ColourSettings, Common.AutoSave_CScanSettings
        };

        [Fact]
        public void MainWindowOpensPollsSavesAndCloses()
        {
            // A main window left open by an earlier test is closed, so App.Main opens a fresh one
            // and this test sees a whole start.
            if (Program.ParentForm != null && !Program.ParentForm.IsDisposed)
                App.Run(() => Program.ParentForm.Close());
            int messages;
            // The message list is counted under its lock, as it is also read under that lock
            // further down.
            lock (App.Messages) messages = App.Messages.Count;
            var main = App.Main;
            Assert.True(App.Run(() => main.Visible));
            // Nine child windows are created at start; the C-scan and A-scan windows show, while
            // the video and diagnostic windows stay hidden.
            Assert.Equal(9, App.Run(() => main.MdiChildren.Length));
            Assert.True(App.Run(() => main.ChildForm_CScanForm.Visible && main.ChildForm_AScanForm.Visible));
            Assert.False(App.Run(() => main.ChildForm_VideoForm.Visible || main.ChildForm_DiagnosticForm.Visible));
            Assert.True(Common.ApplicationInitialised);

            Tick("BackgroundTimer_Tick");
            Tick("AutomaticSaveTimer_Tick");
            // Closing the main window disposes it and marks the application as exiting.
            App.Run(() => main.Close());
            App.Pump(200);

            Assert.True(main.IsDisposed);
            Assert.True(Common.ApplicationExiting);
            // The only message a start may show is the code's own note on a first start, when no
            // settings were saved before.
            lock (App.Messages)
                Assert.All(App.Messages.Skip(messages), m => Assert.StartsWith("Application settings not found", m));
        }

        [Fact]
        public void StatusPollShowsTheDevicesInTheStatusStrip()
        {
            var main = App.Main;
            App.Run(() => { foreach (ToolStripItem item in main.statusStrip.Items) item.Text = ""; });
            // The flag is set so the poll runs its device check; the tick clears it when done.
            Common.CheckingDeviceExistence = true;

            Tick("BackgroundTimer_Tick");

            Assert.False(Common.CheckingDeviceExistence);
            string[] texts = App.Run(() => main.statusStrip.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
            Assert.Contains(Common.Check_FoundSOLRITRA, texts);
            Assert.Contains(Common.Check_FoundControlBox, texts);
            Assert.Contains(Common.Check_FoundUSB, texts);
            Assert.Contains(Common.Check_FoundUT, texts);
        }

        [Fact]
        public void AutomaticSaveWritesTheAutosaveFiles()
        {
            var main = App.Main;
            // The files are deleted first, so any file found with content afterwards can only have
            // come from this tick.
            foreach (string file in AutosaveFiles) File.Delete(Path.Combine(App.Dir, file));

            Tick("AutomaticSaveTimer_Tick");

            foreach (string file in AutosaveFiles)
                Assert.True(new FileInfo(Path.Combine(App.Dir, file)).Length > 0, file);
            // What was saved loads again without complaint.
            int messages = App.Messages.Count;
            // Loading the saved files back must add no message at all, since any complaint about a
            // file would show up there.
            App.Run(() => new SaveDefaultSettings().LoadSettings());
            App.Pump(200);
            Assert.Equal(messages, App.Messages.Count);
        }
    }
}
