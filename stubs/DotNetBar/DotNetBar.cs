// Stand-in for DevComponents DotNetBar (a commercial WinForms library no registry serves), with only the types and
// members BeldaNix.ExtensionMgr uses. CheckBoxX keeps the library's order of events: a click raises a cancellable
// CheckedChanging while Checked still holds the old value, then toggles and raises CheckedChanged.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eCornerType { Square, Rounded }

    public enum eToastPosition { MiddleCenter }

    public class ElementStyle
    {
        public eCornerType CornerType { get; set; }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class CheckBoxXChangeEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public delegate void CheckBoxXChangeEventHandler(object sender, CheckBoxXChangeEventArgs e);

    public class CheckBoxX : CheckBox
    {
        public CheckBoxX() { AutoCheck = false; }

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public bool FocusCuesEnabled { get; set; } = true;
        public Color TextColor { get => ForeColor; set => ForeColor = value; }

        public event CheckBoxXChangeEventHandler CheckedChanging;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            var args = new CheckBoxXChangeEventArgs();
            CheckedChanging?.Invoke(this, args);
            if (!args.Cancel) Checked = !Checked;
        }
    }

    public class ComboBoxEx : ComboBox { }
}

namespace DevComponents.DotNetBar.SuperGrid
{
    public class SuperGridControl : Control { }
}
