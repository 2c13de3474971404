using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TALTEREX.Tests
{
    /// <summary>
    /// Runs the program's windows on one thread with a message loop, starting behind the licence
    /// check: it does what Program.Main does once the licence has passed. Message boxes that the
    /// code shows are closed at once and their texts kept in <see cref="Messages"/>.
    /// </summary>
    static class App
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly Control marshal;
        public static readonly List<string> Messages = new List<string>();
        /// <summary>Answers a message box by its text; when null, boxes are closed (Cancel).</summary>
        public static Func<string, DialogResult> Answer;
        public static readonly string Dir = Path.GetDirectoryName(typeof(MDIParent1).Assembly.Location);

        static App()
        {
            var ready = new ManualResetEvent(false);
            Control created = null;
            string dir = Dir;
            // Set up on the UI thread before the static constructor ends: code run there must not
            // touch App's statics until then, or it waits for this constructor, which waits for it.
            var ui = new Thread(() =>
            {
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
                Common.Path_of_Application_Executable = dir;
                Directory.SetCurrentDirectory(dir);
                Common.Path_of_Temp_Dir = Path.GetTempPath();
                Program.LogDebugLine = s => { };
                Program.LogDebugText = s => { };
                Program.ApplicationDoEvents = s => Application.DoEvents();
                Common.verify_command_object_lock = new object();
                created = new Control();
                created.CreateControl();
                var closer = new System.Windows.Forms.Timer { Interval = 100 };
                closer.Tick += (s, e) => CloseMessageBoxes();
                closer.Start();
                ready.Set();
                Application.Run();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            ready.WaitOne();
            marshal = created;
        }

        static void CloseMessageBoxes()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (f.GetType().Name != "MessageBoxForm") continue;
                var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                string message = text != null ? (string)text.GetValue(f) : f.Text;
                lock (Messages) Messages.Add(message);
                if (Answer != null) f.DialogResult = Answer(message);
                f.Close();
            }
        }

        public static int MessageCount()
        {
            lock (Messages) return Messages.Count;
        }

        /// <summary>The messages shown since the count was taken.</summary>
        public static string[] MessagesSince(int count)
        {
            lock (Messages) return Messages.Skip(count).ToArray();
        }

        /// <summary>
        /// Runs an action on the UI thread and answers the file dialog it opens with this name, as a
        /// user types it and presses Save/Open (null presses Cancel). Under Mono a FileDialog shows
        /// a form of its own. Returns whether a dialog was answered.
        /// </summary>
        public static bool WithFileDialog(string path, Action action)
        {
            bool answered = false;
            App.Run(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        FieldInfo owner = form.GetType().GetField("owner", Any);
                        var dialog = owner == null ? null : owner.GetValue(form) as FileDialog;
                        if (dialog == null || answered) continue;
                        answered = true;
                        if (path != null)
                            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(dialog)).Text = path;
                        ((Button)typeof(FileDialog).GetField(path != null ? "openSaveButton" : "cancelButton", Any).GetValue(dialog)).PerformClick();
                    }
                };
                timer.Start();
                try { action(); }
                finally { timer.Dispose(); }
            });
            App.Pump(100);
            return answered;
        }

        /// <summary>Runs an action on the UI thread and passes on what it throws.</summary>
        public static void Run(Action action)
        {
            Exception error = null;
            marshal.Invoke((MethodInvoker)(() => { try { action(); } catch (Exception e) { error = e; } }));
            if (error != null) throw new Exception("on the UI thread: " + error.Message, error);
        }

        public static T Run<T>(Func<T> f)
        {
            T result = default(T);
            Run(() => { result = f(); });
            return result;
        }

        /// <summary>Lets the message loop run, so timers tick and queued invokes are done.</summary>
        public static void Pump(int milliseconds)
        {
            Thread.Sleep(milliseconds);
            Run(() => Application.DoEvents());
        }

        /// <summary>
        /// The main window of the Full edition, as Program.Main opens it: set the mode, create the
        /// window, load the default settings, show it.
        /// </summary>
        public static MDIParent1 Main
        {
            get
            {
                if (Program.ParentForm == null || Program.ParentForm.IsDisposed)
                {
                    Run(() =>
                    {
                        // A window closed before left the flags of its close; a start begins without them.
                        Common.ApplicationExiting = false;
                        SoftwareMode.SOLRITRA_StartupMode = SOLRITRA_Mode.Full;
                        Program.ParentForm = new MDIParent1();
                        new SaveDefaultSettings().LoadSettings();
                        Program.ParentForm.Show();
                    });
                    Pump(200);
                }
                return Program.ParentForm;
            }
        }
    }
}
