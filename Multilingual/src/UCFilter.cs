/*
 * Builds the filter bar's controls in code at fixed positions and exposes them as public fields,
 * so the hosting form can wire their events and read the settings. There is one row each for name,
 * value and type. The text boxes stretch with the width, while the function combos and case boxes
 * stay anchored to the right.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Multilingual
{
    /// <summary>
    /// The filter bar of FormFilter: name, value and type filters (text or regex; contains, not contains, match,
    /// not match; a ticked 区分大小写 box compares case-sensitively) and the buttons that select or tick the rows.
    /// The inputs start disabled; FormFilter enables them with their filter box.
    /// </summary>
    public class UCFilter : UserControl
    {
        public CheckBox chkFilterName, chkFilterValue, chkFilterType, chkNameIg, chkValueIg;
        public ComboBox cmbNameType, cmbNameFunc, cmbValueType, cmbValueFunc, cmbType;
        public TextBox txtName, txtValue;
        public ToolStripButton btnSelected, btnAppendSelected, btnUnSelected, btnChecked, btnAppendChecked, btnUnChecked,
            btnCheckedSelectedRow, btnUnCheckedSelectedRow;
        private ToolStrip toolStrip1;

        public UCFilter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A drop-down list, so only the listed items can be chosen. It starts disabled, with
        /// nothing selected.
        /// </summary>
        internal static ComboBox Combo(string name, int x, int y, params object[] items)
        {
            var cmb = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Enabled = false, Location = new Point(x, y), Size = new Size(91, 25) };
            cmb.Items.AddRange(items);
            return cmb;
        }

        /// <summary>
        /// These arrays are shared as-is by both filter bars.
        /// </summary>
        internal static readonly object[] FuncItems = { "包含", "不包含", "匹配", "不匹配" };
        internal static readonly object[] TypeItems = { "普通文本", "正则表达式" };

        private void InitializeComponent()
        {
            chkFilterName = new CheckBox { Name = "chkFilterName", Text = "筛选名称", AutoSize = true, Location = new Point(8, 8) };
            chkFilterValue = new CheckBox { Name = "chkFilterValue", Text = "筛选值", AutoSize = true, Location = new Point(8, 37) };
            chkFilterType = new CheckBox { Name = "chkFilterType", Text = "筛选类型", AutoSize = true, Location = new Point(8, 66) };
            cmbNameType = Combo("cmbNameType", 94, 6, TypeItems);
            cmbValueType = Combo("cmbValueType", 94, 35, TypeItems);
            cmbType = Combo("cmbType", 94, 64, "font", "text");
            txtName = new TextBox { Name = "txtName", Enabled = false, Location = new Point(191, 7), Size = new Size(370, 23), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            txtValue = new TextBox { Name = "txtValue", Enabled = false, Location = new Point(191, 36), Size = new Size(370, 23), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            cmbNameFunc = Combo("cmbNameFunc", 567, 6, FuncItems);
            cmbValueFunc = Combo("cmbValueFunc", 567, 35, FuncItems);
            cmbNameFunc.Anchor = cmbValueFunc.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            chkNameIg = new CheckBox { Name = "chkNameIg", Text = "区分大小写", AutoSize = true, Enabled = false, Location = new Point(664, 8), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            chkValueIg = new CheckBox { Name = "chkValueIg", Text = "区分大小写", AutoSize = true, Enabled = false, Location = new Point(664, 37), Anchor = AnchorStyles.Top | AnchorStyles.Right };

            btnSelected = new ToolStripButton("筛选并选中") { Name = "btnSelected" };
            btnAppendSelected = new ToolStripButton("追加选中") { Name = "btnAppendSelected" };
            btnUnSelected = new ToolStripButton("筛选并反选") { Name = "btnUnSelected" };
            btnChecked = new ToolStripButton("筛选并勾选") { Name = "btnChecked" };
            btnAppendChecked = new ToolStripButton("追加勾选") { Name = "btnAppendChecked" };
            btnUnChecked = new ToolStripButton("筛选并反勾") { Name = "btnUnChecked" };
            btnCheckedSelectedRow = new ToolStripButton("勾选选中行") { Name = "btnCheckedSelectedRow" };
            btnUnCheckedSelectedRow = new ToolStripButton("反勾选中行") { Name = "btnUnCheckedSelectedRow" };
            toolStrip1 = new ToolStrip { Name = "toolStrip1", Dock = DockStyle.Bottom, GripStyle = ToolStripGripStyle.Hidden };
            toolStrip1.Items.AddRange(new ToolStripItem[] { btnSelected, btnAppendSelected, btnUnSelected, new ToolStripSeparator(),
                btnChecked, btnAppendChecked, btnUnChecked, new ToolStripSeparator(), btnCheckedSelectedRow, btnUnCheckedSelectedRow });

            SuspendLayout();
            Controls.AddRange(new Control[] { chkFilterName, chkFilterValue, chkFilterType, cmbNameType, cmbValueType, cmbType,
                txtName, txtValue, cmbNameFunc, cmbValueFunc, chkNameIg, chkValueIg, toolStrip1 });
            Name = "UCFilter";
            Size = new Size(754, 112);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
