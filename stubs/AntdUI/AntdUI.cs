// Stand-in for the AntdUI WinForms control library (no registry serves it), with only the types and members
// that 003_MultiLanguage4AntdUI and 010_BeldaNixExtensionMgr use. Each control derives from the nearest
// System.Windows.Forms control and shows its Text (and its items' texts), so a window made of them is readable.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using SWF = System.Windows.Forms;

namespace AntdUI
{
    /// <summary>The common base of the drawn controls: paints its Text, then the lines of Extra.</summary>
    public class IControl : SWF.Control
    {
        public IControl() { SetStyle(SWF.ControlStyles.ResizeRedraw | SWF.ControlStyles.OptimizedDoubleBuffer, true); }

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
    public class Progress : IControl { }
    public class Rate : IControl { }
    public class Slider : IControl { }
    public class Spin : IControl { }
    public class StackPanel : IControl { }
    public class Steps : IControl { }
    public class Switch : IControl { }
    public class Table : IControl { }
    public class Tag : IControl { }
    public class Timeline : IControl { }
    public class Tooltip : IControl { }
    public class Tree : IControl { }

    public class Button : SWF.Button { }
    public class Dropdown : Button { }
    public class Label : SWF.Label { }
    public class Panel : SWF.Panel { }
    public class Checkbox : SWF.CheckBox { }
    public class Radio : SWF.RadioButton { }

    /// <summary>A text box with a placeholder, shown as its tool tip.</summary>
    public class Input : SWF.TextBox
    {
        readonly SWF.ToolTip tip = new SWF.ToolTip();
        string placeholderText;

        public string PlaceholderText
        {
            get => placeholderText;
            set { placeholderText = value; tip.SetToolTip(this, value); }
        }
    }

    public class InputNumber : Input { }
    public class Select : Input { }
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
