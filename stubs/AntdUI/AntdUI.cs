// Stand-in for the AntdUI WinForms control library (no registry serves it), with only the types and members
// that MultiLanguage4AntdUI and BeldaNix.ExtensionMgr use. Each control derives from the nearest
// System.Windows.Forms control and shows its Text (and its items' texts), so a window made of them is readable.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using SWF = System.Windows.Forms;

namespace AntdUI
{
    /// <summary>The common base of the drawn controls: paints its Text, then the lines of Extra.</summary>
    public class IControl : SWF.Control
    {
        public IControl() { SetStyle(SWF.ControlStyles.ResizeRedraw | SWF.ControlStyles.OptimizedDoubleBuffer | SWF.ControlStyles.SupportsTransparentBackColor, true); }

        protected virtual string[] Extra => new string[0];

        protected override void OnPaint(SWF.PaintEventArgs e)
        {
            base.OnPaint(e);
            var lines = new[] { Text }.Concat(Extra).Where(t => !string.IsNullOrEmpty(t));
            SWF.TextRenderer.DrawText(e.Graphics, string.Join("\n", lines), Font, new Rectangle(4, 4, Width - 8, Height - 8), ForeColor, SWF.TextFormatFlags.WordBreak);
        }

        protected override void OnTextChanged(System.EventArgs e) { base.OnTextChanged(e); Invalidate(); }
    }

    public class Window : SWF.Form { }

    public class Alert : IControl { }
    public class Avatar : IControl { }
    public class Badge : IControl { }
    public class Battery : IControl { }
    public class Calendar : IControl { }
    public class Carousel : IControl { }
    public class Collapse : IControl { }
    public class ColorPicker : IControl { }
    public class Divider : IControl { }
    public class FlowPanel : IControl { }
    public class GridPanel : IControl { }
    public class IconState : IControl { }
    public class Image3D : IControl { }
    public class Pagination : IControl { }
    public class Rate : IControl { }
    public class Slider : IControl { }
    public class Spin : IControl
    {
        public class Config
        {
            public string Text { get; set; }
        }
    }
    public class StackPanel : IControl { }
    public class Steps : IControl { }
    public class Switch : IControl { }
    public class Table : IControl { }
    public class Tag : IControl { }
    public class Timeline : IControl { }
    public class Tooltip : IControl { }
    public class Tree : IControl { }

    public enum TType { None, Success, Info, Warn, Error }

    public enum TAutoSize { None, Auto, Width, Height }

    public enum TShapeProgress { Round, Circle }

    public class BoolEventArgs : EventArgs
    {
        public BoolEventArgs(bool value) { Value = value; }
        public bool Value { get; }
    }

    public delegate void BoolEventHandler(object sender, BoolEventArgs e);

    /// <summary>Global settings.</summary>
    public static class Config
    {
        /// <summary>
        /// In this stub IsDark is only stored, whereas setting it in AntdUI switches the controls
        /// to the dark theme.
        /// </summary>
        public static bool IsDark { get; set; }
    }

    public class Button : SWF.Button
    {
        TAutoSize autoSizeMode;
        /// <summary>A mode other than None turns the WinForms AutoSize on.</summary>
        public new TAutoSize AutoSizeMode { get => autoSizeMode; set { autoSizeMode = value; AutoSize = value != TAutoSize.None; } }
        /// <summary>
        /// BorderWidth, Ghost and Radius are only stored here and the plain WinForms button draws
        /// none of them, whereas AntdUI's Button paints its border, ghost style and rounded corners
        /// from them.
        /// </summary>
        public float BorderWidth { get; set; }
        public bool Ghost { get; set; }
        public int Radius { get; set; }
    }

    public class Dropdown : Button { }

    public class Label : SWF.Label
    {
        TAutoSize autoSizeMode;
        public TAutoSize AutoSizeMode { get => autoSizeMode; set { autoSizeMode = value; AutoSize = value != TAutoSize.None; } }
    }

    public class Panel : SWF.Panel
    {
        /// <summary>
        /// Radius and Shadow are only stored here, whereas AntdUI's Panel paints rounded corners
        /// and a shadow from them.
        /// </summary>
        public int Radius { get; set; }
        public int Shadow { get; set; }
        public Color Back { get => BackColor; set => BackColor = value; }

        /// <summary>Shows a busy text over the panel while action runs on a worker thread, then calls end.</summary>
        public void Spin(Action<Spin.Config> action, Action end)
        {
            var config = new Spin.Config { Text = Text };
            System.Threading.Tasks.Task.Run(() => action(config)).ContinueWith(t => { if (end != null) BeginInvoke(end); });
        }
    }

    public class Checkbox : SWF.CheckBox { }

    /// <summary>A radio button whose CheckedChanged hands on the new value.</summary>
    public class Radio : SWF.RadioButton
    {
        TAutoSize autoSizeMode;
        public new TAutoSize AutoSizeMode { get => autoSizeMode; set { autoSizeMode = value; AutoSize = value != TAutoSize.None; } }
        public new event BoolEventHandler CheckedChanged;

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            CheckedChanged?.Invoke(this, new BoolEventArgs(Checked));
        }
    }

    /// <summary>A progress bar: Value from 0 to 1, painted as a filled bar with the percentage.</summary>
    public class Progress : IControl
    {
        private float value;
        public int Radius { get; set; }
        public TShapeProgress Shape { get; set; }
        public float ValueRatio { get; set; }
        public float Value { get => value; set { this.value = Math.Max(0, Math.Min(1, value)); Invalidate(); } }
        protected override string[] Extra => new[] { (Value * 100).ToString("f0") + "%" };

        protected override void OnPaint(SWF.PaintEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.LightGreen, 0, 0, Width * Value, Height);
            base.OnPaint(e);
        }
    }

    /// <summary>A message box: Modal.open answers DialogResult.OK for OK (when OnOk agrees) and DialogResult.No for
    /// Cancel or closing.</summary>
    public static class Modal
    {
        public class Config
        {
            public Config(SWF.Form form, string title, string content, TType icon)
            {
                Form = form;
                Title = title;
                Content = content;
                Icon = icon;
            }

            public SWF.Form Form { get; }
            public string Title { get; }
            public string Content { get; }
            public TType Icon { get; }
            public string OkText { get; set; } = "OK";
            /// <summary>Null hides the Cancel button.</summary>
            public string CancelText { get; set; } = "Cancel";
            public Func<Config, bool> OnOk { get; set; }
        }

        public static SWF.DialogResult open(Config config)
        {
            using (var dialog = new SWF.Form { Text = config.Title, Name = "AntdUIModal", ClientSize = new Size(380, 150), StartPosition = SWF.FormStartPosition.CenterParent,
                FormBorderStyle = SWF.FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false })
            {
                var text = new SWF.Label { Name = "content", Text = (config.Icon == TType.None ? "" : config.Icon + ": ") + config.Content, Dock = SWF.DockStyle.Fill, Padding = new SWF.Padding(12) };
                var buttons = new SWF.FlowLayoutPanel { Dock = SWF.DockStyle.Bottom, Height = 40, FlowDirection = SWF.FlowDirection.RightToLeft };
                var ok = new SWF.Button { Name = "ok", Text = config.OkText };
                ok.Click += (s, e) => { if (config.OnOk == null || config.OnOk(config)) dialog.DialogResult = SWF.DialogResult.OK; };
                buttons.Controls.Add(ok);
                if (config.CancelText != null)
                {
                    var cancel = new SWF.Button { Name = "cancel", Text = config.CancelText, DialogResult = SWF.DialogResult.No };
                    buttons.Controls.Add(cancel);
                }
                dialog.Controls.Add(text);
                dialog.Controls.Add(buttons);
                var result = config.Form != null && !config.Form.IsDisposed ? dialog.ShowDialog(config.Form) : dialog.ShowDialog();
                return result == SWF.DialogResult.OK ? SWF.DialogResult.OK : SWF.DialogResult.No;
            }
        }
    }

    /// <summary>A text box with a placeholder, shown as its tool tip.</summary>
    public class Input : SWF.TextBox
    {
        public int Radius { get; set; }

        readonly SWF.ToolTip tip = new SWF.ToolTip();
        string placeholderText;

        public string PlaceholderText
        {
            get => placeholderText;
            set { placeholderText = value; tip.SetToolTip(this, value); }
        }
    }

    public class InputNumber : Input { }
    public class Select : Input
    {
        public List<object> Items { get; } = new List<object>();

        /// <summary>Shows the item at the index.</summary>
        public int SelectedIndex
        {
            get => Items.IndexOf(Text);
            set => Text = value >= 0 && value < Items.Count ? Items[value]?.ToString() : "";
        }
    }
    public class SelectMultiple : Input { }
    public class DatePicker : Input { }
    public class DatePickerRange : Input { }
    public class TimePicker : Input { }

    public class MenuItem
    {
        public MenuItem() { }
        public MenuItem(string text) { Text = text; }
        public string Text { get; set; }
    }

    public class Menu : IControl
    {
        public Collection<MenuItem> Items { get; } = new Collection<MenuItem>();
        protected override string[] Extra => Items.Select(i => i.Text).ToArray();
    }

    public class SegmentedItem
    {
        public string Text { get; set; }
    }

    public class Segmented : IControl
    {
        public Collection<SegmentedItem> Items { get; } = new Collection<SegmentedItem>();
        protected override string[] Extra => new[] { string.Join(" | ", Items.Select(i => i.Text)) };
    }

    public class TabPage : SWF.ScrollableControl { }

    /// <summary>Tab pages stacked under a strip that shows their titles; the first page is shown.</summary>
    public class Tabs : IControl
    {
        public Tabs()
        {
            Pages = new TabCollection(this);
        }

        public TabCollection Pages { get; }

        protected override string[] Extra => new[] { string.Join("   ", Pages.Select(p => p.Text)) };

        public class TabCollection : Collection<TabPage>
        {
            readonly Tabs owner;
            internal TabCollection(Tabs owner) { this.owner = owner; }

            protected override void InsertItem(int index, TabPage page)
            {
                base.InsertItem(index, page);
                page.SetBounds(0, 24, owner.Width, owner.Height - 24);
                page.Anchor = SWF.AnchorStyles.Top | SWF.AnchorStyles.Bottom | SWF.AnchorStyles.Left | SWF.AnchorStyles.Right;
                page.Visible = Count == 1;
                page.TextChanged += (s, e) => owner.Invalidate();
                owner.Controls.Add(page);
            }
        }
    }

    /// <summary>A title bar: its Text, then SubText.</summary>
    public class PageHeader : IControl
    {
        public int CloseSize { get; set; }
        public bool ShowButton { get; set; }
        public string SubText { get; set; }
        public bool MaximizeBox { get; set; } = true;
        public bool MinimizeBox { get; set; } = true;
        public bool ShowIcon { get; set; } = true;
        protected override string[] Extra => new[] { SubText };
    }
}

namespace AntdUI.Chat
{
    public class ChatList : IControl { }
    public class MsgList : IControl { }
}

namespace AntdUI.In
{
    public class FlowLayoutPanel : SWF.FlowLayoutPanel { }
}
