using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>WinForms tests share Mono's one UI driver, so they run one at a time.</summary>
    [CollectionDefinition("winforms", DisableParallelization = true)]
    public class WinFormsCollection { }

    static class Ui
    {
        /// <summary>Runs the action on its own STA thread and fails after 60 s instead of hanging.</summary>
        public static void Run(Action action)
        {
            Exception error = null;
            var thread = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            if (!thread.Join(60000)) throw new TimeoutException("UI thread did not finish");
            if (error != null) throw new Exception("UI thread failed", error);
        }

        /// <summary>Shows the form, runs check once it is shown, then closes it.</summary>
        public static void ShowAndClose(Form form, Action check)
        {
            Run(() =>
            {
                Exception error = null;
                form.Shown += (s, e) => form.BeginInvoke((Action)(() =>
                {
                    try { check(); } catch (Exception ex) { error = ex; }
                    form.Close();
                }));
                Application.Run(form);
                if (error != null) throw error;
            });
        }

        /// <summary>A timer on the calling thread that closes every open dialog that is not a T, noting its type: the messages
        /// shown while a T's own click runs, when the AnswerDialogs timer that made the click is still in its tick.</summary>
        public static System.Windows.Forms.Timer CloseDialogsBesides<T>(List<string> closed) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !(f is T)).ToList().ForEach(f => { closed.Add(f.GetType().Name); f.Close(); });
            timer.Start();
            return timer;
        }

        /// <summary>A timer on the calling thread that closes every other open dialog with the given result.</summary>
        public static System.Windows.Forms.Timer AnswerDialogs(DialogResult result, Action<Form> onDialog = null)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    onDialog?.Invoke(dialog);
                    dialog.DialogResult = result;
                }
            };
            timer.Start();
            return timer;
        }
    }
}
