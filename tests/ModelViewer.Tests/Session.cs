using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ModelViewer.Tests
{
    /// <summary>
    /// Joins MainForm and ModelViewer as Program does, runs the game loop and acts from a timer tick inside it;
    /// closing the form (as File > Exit does) ends the loop. Every session runs on one UI thread: Mono's Windows Forms
    /// ends message loops of the thread that started it only.
    /// </summary>
    static class Session
    {
        /// <summary>
        /// Sessions are queued and run one after another on the single UI thread, so a test never
        /// starts a form while another session's loop is running.
        /// </summary>
        private static readonly BlockingCollection<Action> sessions = new BlockingCollection<Action>();

        static Session()
        {
            // Background, so the idle thread never keeps the test process alive.
            Thread ui = new Thread(() => { foreach (Action session in sessions.GetConsumingEnumerable()) session(); }) { IsBackground = true };
            // Windows Forms expects its thread in a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
        }

        public static void Run(Action<MainForm, ModelViewer> act, string startFile = null)
        {
            // Written on the UI thread and read only after done is set. The action's exception is
            // kept over any thrown later while the loop ends.
            Exception failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                sessions.Add(() =>
                {
                    try
                    {
                        MainForm form = new MainForm();
                        form.Show();
                        ModelViewer viewer = startFile == null ? new ModelViewer(form) : new ModelViewer(form, startFile);
                        form.Viewer = viewer;
                        using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
                        {
                            timer.Tick += delegate
                            {
                                if (form.statusBar.Text.EndsWith("...")) return; //still loading the start file
                                timer.Stop();
                                // Closing the form in finally ends viewer.Run even when the action
                                // throws, so done is still set.
                                try { act(form, viewer); }
                                catch (Exception e) { failure = e; }
                                finally { form.Close(); }
                            };
                            timer.Start();
                            viewer.Run();
                        }
                    }
                    catch (Exception e) { failure = failure ?? e; }
                    finally { done.Set(); }
                });
                // After a timeout the session may still be running, and the next queued session
                // waits behind it.
                if (!done.Wait(TimeSpan.FromMinutes(1))) throw new TimeoutException("The session did not end.");
            }
            // Rethrown with its stack trace from the UI thread kept.
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>
        /// Runs an action that shows a modal message box, closes the box and returns its text.
        /// </summary>
        public static string ClosingMessageBox(Action showsMessageBox)
        {
            // Call this on the UI thread, from within a session. The timer ticks only inside the
            // message loop the modal box runs. If no modal form opens, text stays null.
            string text = null;
            using (var closer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                closer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms)
                        if (box.Modal) { text = box.Text; box.Close(); return; }
                };
                closer.Start();
                showsMessageBox();
            }
            return text;
        }
    }
}
