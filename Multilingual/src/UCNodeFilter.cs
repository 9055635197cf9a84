/*
 * Lays out the tree-filter bar in code, reusing UCFilter's combo factory and item arrays, and
 * exposes its inputs as public fields for the hosting form.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Multilingual
{
    /// <summary>
    /// The filter bar over FormFilter's key tree: a node-name filter (as UCFilter's name filter) that unticks the
    /// matching nodes, and Expand / Collapse.
    /// </summary>
    public class UCNodeFilter : UserControl
    {
        public ComboBox cmbNameType, cmbNameFunc;
        public TextBox txtName;
        public CheckBox chkNameIg;
        public ToolStripButton btnUnChecked, btnExpand, btnCollapse;
        private ToolStrip toolStrip1;

        public UCNodeFilter()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            cmbNameType = UCFilter.Combo("cmbNameType", 4, 4, UCFilter.TypeItems);
            cmbNameFunc = UCFilter.Combo("cmbNameFunc", 99, 4, UCFilter.FuncItems);
            cmbNameType.Enabled = cmbNameFunc.Enabled = true;
            chkNameIg = new CheckBox { Name = "chkNameIg", Text = "区分大小写", AutoSize = true, Location = new Point(4, 33) };
            txtName = new TextBox { Name = "txtName", Location = new Point(99, 31), Size = new Size(148, 23), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            btnUnChecked = new ToolStripButton("筛选并反勾") { Name = "btnUnChecked" };
            btnExpand = new ToolStripButton("展开") { Name = "btnExpand" };
            btnCollapse = new ToolStripButton("折叠") { Name = "btnCollapse" };
            toolStrip1 = new ToolStrip { Name = "toolStrip1", Dock = DockStyle.Bottom, GripStyle = ToolStripGripStyle.Hidden };
            toolStrip1.Items.AddRange(new ToolStripItem[] { btnUnChecked, new ToolStripSeparator(), btnExpand, btnCollapse });

            SuspendLayout();
            Controls.AddRange(new Control[] { cmbNameType, cmbNameFunc, chkNameIg, txtName, toolStrip1 });
            Name = "UCNodeFilter";
            Size = new Size(251, 83);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
