using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace WhiteHatBoxPack
{
    /// <summary>
    /// The update prompt: a modal window showing the update notes, answered with Yes (update and restart) or No.
    /// </summary>
    public class FormAlert : Form
    {
        // Read before any control is made: making one installs a WinForms context on the calling (worker) thread.
        private readonly SynchronizationContext callerContext = SynchronizationContext.Current;
        private readonly TextBox txtNotes = new TextBox { Name = "txtNotes", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        private readonly Button btnYes = new Button { Name = "btnYes", Text = "Yes", DialogResult = DialogResult.Yes, Width = 90 };
        private readonly Button btnNo = new Button { Name = "btnNo", Text = "No", DialogResult = DialogResult.No, Width = 90 };

        public FormAlert()
        {
            Text = "发现新版本，是否更新?";
            ClientSize = new Size(420, 260);
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { btnNo, btnYes });
            Controls.Add(txtNotes);
            Controls.Add(buttons);
            AcceptButton = btnYes;
            CancelButton = btnNo;
        }

        /// <summary>Shows the notes and waits for the answer: DialogResult.Yes to update.</summary>
        public DialogResult NEWShowDialog(string text)
        {
            txtNotes.Text = text;
            try
            {
                return ShowDialog();
            }
            finally
            {
                // The worker thread goes back to its pool without this window's message loop behind it.
                SynchronizationContext.SetSynchronizationContext(callerContext);
            }
        }
    }
}
