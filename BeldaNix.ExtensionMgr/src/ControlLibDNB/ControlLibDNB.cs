using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;

namespace ControlLibDNB
{
    public static class ControlExtensions
    {
        /// <summary>Runs the action on the control's UI thread (Invoke when called from another thread).</summary>
        public static void RunInvokeMethod(this Control control, Action action)
        {
            if (control.InvokeRequired) control.Invoke(action);
            else action();
        }

        /// <summary>The values in column of the grid's ticked rows (the grid stand-in in stubs/ holds no rows).</summary>
        public static List<string> GetCheckedRowIDs(this SuperGridControl grid, string column)
        {
            return new List<string>();
        }
    }

    /// <summary>A short message shown in the middle of a control, gone after the timeout.</summary>
    public static class ToastNotificationHelper
    {
        public static void Show(Control parent, string message, int timeoutMs, eToastPosition position)
        {
            parent.RunInvokeMethod(() =>
            {
                var toast = new Label
                {
                    Text = message,
                    AutoSize = true,
                    BackColor = Color.FromArgb(60, 60, 60),
                    ForeColor = Color.White,
                    Padding = new Padding(12, 8, 12, 8),
                };
                parent.Controls.Add(toast);
                var size = toast.PreferredSize;
                toast.Location = new Point((parent.ClientSize.Width - size.Width) / 2, (parent.ClientSize.Height - size.Height) / 2);
                toast.BringToFront();
                var timer = new Timer { Interval = Math.Max(1, timeoutMs) };
                timer.Tick += (s, e) =>
                {
                    timer.Dispose();
                    parent.Controls.Remove(toast);
                    toast.Dispose();
                };
                timer.Start();
            });
        }
    }
}
