using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Personification;
using Xunit;

// The forms share the launcher's statics and the registry, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs form code on a thread of its own, reaches the forms' controls and answers the dialogs
    /// they open.
    /// </summary>
    static class Ui
    {
        static readonly BlockingCollection<Action> actions = new BlockingCollection<Action>();

        /// <summary>
        /// All forms live on one thread: under Mono, what a BackgroundWorker reports back goes
        /// to the first thread that made a control.
        /// </summary>
        static Ui()
        {
            var thread = new Thread(() => { foreach (Action action in actions.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            actions.Add(() =>
            {
                // VBL10 sets the thread's UI culture to the pupil's language.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                try { action(); }
                catch (Exception ex) { error = ex; }
                finally { done.Set(); }
            });
            if (!done.Wait(60000)) throw new TimeoutException("the form did not finish");
            if (error != null) throw new Exception(error.Message, error);
        }

        /// <summary>
        /// Steps done in turn while a modal dialog runs. A step gives its action once its form is
        /// open; each step has its own timer, because a timer does not tick again while its action
        /// waits in a dialog that the next step answers.
        /// </summary>
        public static void Script(params Func<Action>[] steps)
        {
            int done = 0;
            for (int i = 0; i < steps.Length; i++)
            {
                int step = i;
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    Action action = done == step ? steps[step]() : null;
                    if (action == null) return;
                    timer.Stop();
                    done++;
                    action();
                };
                timer.Start();
            }
        }

        public static Func<Action> With<T>(Action<T> action) where T : Form
        {
            return () =>
            {
                T form = Application.OpenForms.Cast<Form>().OfType<T>().FirstOrDefault(f => f.Visible);
                return form == null ? (Action)null : () => action(form);
            };
        }

        /// <summary>Answers the open message box (Mono's MessageBoxForm).</summary>
        public static Func<Action> Answer(DialogResult result)
        {
            return () =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                return box == null ? (Action)null : () => box.DialogResult = result;
            };
        }

        public static T Get<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        public static void Click(object form, string button)
        {
            Get<Button>(form, button).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Raises a control's event, such as DropDown, as the user's action does.</summary>
        public static void Raise(Control control, string evnt)
        {
            control.GetType().GetMethod("On" + evnt, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        public static string[] Items(object form, string combo)
        {
            return Get<ComboBox>(form, combo).Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        /// <summary>
        /// A new data folder beside the programs, with users.xml and the given subfolders.
        /// </summary>
        public static string Data(string users, params string[] folders)
        {
            string dir = Path.Combine(Application.StartupPath, "data");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "users.xml"), users);
            foreach (string folder in folders)
                Directory.CreateDirectory(Path.Combine(dir, folder));
            return dir;
        }

        public static RegistryKey User()
        {
            return Registry.CurrentUser.CreateSubKey("Software\\SelviLix\\VBL10\\User");
        }

        /// <summary>The launcher as it opens, working locally.</summary>
        public static FormPersonification Launcher()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\SelviLix\\VBL10"))
                key.SetValue("LastValidIP", "(local)");
            using (RegistryKey key = User()) key.SetValue("Language", "uk");
            var form = new FormPersonification();
            form.Show();
            Application.DoEvents();
            return form;
        }
    }
}
