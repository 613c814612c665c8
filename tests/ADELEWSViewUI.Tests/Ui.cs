// Test helper: one WinForms thread for every test, with a timer that answers the modal dialogs a job opens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ADELEWSViewUI.Tests
{
    public static class Ui
    {
        private static readonly Control Marshal;
        private static readonly List<Func<Form, bool>> Answers = new List<Func<Form, bool>>();

        /// <summary>Texts of the message boxes the code showed, in order.</summary>
        public static readonly List<string> Messages = new List<string>();

        /// <summary>
        /// The thread and control are made once per test process. Marshal is set only after ready
        /// fires, so Run never invokes on a control without a handle.
        /// </summary>
        static Ui()
        {
            var ready = new ManualResetEvent(false);
            Control marshal = null;
            var thread = new Thread(() =>
            {
                marshal = new Control();
                // CreateControl makes the handle on this thread, so that Invoke from a test thread
                // runs here.
                marshal.CreateControl();
                // This WinForms timer also ticks inside the nested loop of a modal dialog. That
                // lets it answer a dialog while the code that opened it is blocked in ShowDialog.
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) => AnswerDialogs();
                timer.Start();
                ready.Set();
                // Application.Run with no form keeps the loop going for the rest of the process.
                // IsBackground keeps this thread from stopping the process from ending.
                Application.Run();
            }) { IsBackground = true };
            // WinForms controls and dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            Marshal = marshal;
        }

        /// <summary>Runs the action on the WinForms thread and waits for it.</summary>
        public static void Run(Action action)
        {
            Exception error = null;
            // The exception is caught here so it cannot end the message loop. It is rethrown on
            // the caller's thread as the inner exception.
            Marshal.Invoke((MethodInvoker)(() =>
            {
                try { action(); }
                catch (Exception ex) { error = ex; }
            }));
            if (error != null)
                throw new TargetInvocationException(error);
        }

        /// <summary>
        /// Same as Run, but returns the function's result. Default of T is returned only if the
        /// call throws, and then it is never reached.
        /// </summary>
        public static T Run<T>(Func<T> func)
        {
            T result = default(T);
            Run(() => { result = func(); });
            return result;
        }

        /// <summary>The next modal dialog for which the handler returns true is answered by it.</summary>
        public static void Answer(Func<Form, bool> handler)
        {
            // Tests add handlers from their own thread while the timer reads them on the UI
            // thread.
            lock (Answers)
                Answers.Add(handler);
        }

        /// <summary>Message boxes are answered with the given button.</summary>
        public static void AnswerMessages(DialogResult result)
        {
            Answer(f => IsMessageBox(f) && Close(f, result));
        }

        public static void ClearAnswers()
        {
            lock (Answers)
                Answers.Clear();
            Messages.Clear();
        }

        public static bool IsMessageBox(Form form)
        {
            // A message box is recognised by its type name only.
            return form.GetType().Name == "MessageBoxForm";
        }

        public static bool Close(Form form, DialogResult result)
        {
            // Setting DialogResult on a modal form closes it once control goes back to its loop.
            form.DialogResult = result;
            return true;
        }

        private static bool _answering;
        private static readonly HashSet<Form> Seen = new HashSet<Form>();

        private static void AnswerDialogs()
        {
            // A handler that pumps messages can re-enter here through the timer. Nested ticks
            // return at once.
            if (_answering)
                return;
            _answering = true;
            try
            {
                // The list is a snapshot, because answering a dialog closes it and changes
                // OpenForms.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    // Seen records each box's text only once, even though the box is seen on every
                    // tick while it stays open.
                    if (IsMessageBox(form) && Seen.Add(form))
                        Messages.Add(MessageText(form));
                    Func<Form, bool> handler;
                    lock (Answers)
                        handler = Answers.FirstOrDefault(h => h(form));
                    if (handler != null)
                        lock (Answers)
                            Answers.Remove(handler);
                    else if (IsMessageBox(form))
                        form.DialogResult = DialogResult.OK;
                }
            }
            finally
            {
                _answering = false;
            }
        }

        public static string MessageText(Form form)
        {
            // The text is read from the private field msgbox_text. When that field does not exist,
            // the form's caption is used instead.
            var field = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return field == null ? form.Text : (string)field.GetValue(form);
        }

        /// <summary>The control of that name and type inside the form or control, searched depth first.</summary>
        public static T Find<T>(Control parent, string name = null) where T : Control
        {
            // The search is depth first, parent before children. It returns null when nothing
            // matches.
            foreach (Control c in parent.Controls)
            {
                if (c is T t && (name == null || c.Name == name))
                    return t;
                var inner = Find<T>(c, name);
                if (inner != null)
                    return inner;
            }
            return null;
        }
    }
}
