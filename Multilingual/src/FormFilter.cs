/*
 * Lets the user choose which language items to keep from a dictionary. ShowDialog fills a grid
 * with one hidden row per item and a tree built from the dot-separated keys. Ticking a tree node
 * shows the rows under it, and the filter panel then selects or ticks visible rows by name, value
 * and type. On confirm, items whose tick is cleared are removed from a sorted copy, and their
 * names are saved to LanguageFilter.txt. The next ShowDialog reads that file back, and a row
 * starts unticked when its key is listed there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Multilingual {
    public partial class FormFilter : Form {
        /// <summary>
        /// Holds the result returned by ShowDialog. Only btnOK_Click assigns it, so it stays null
        /// when the dialog is cancelled or closed any other way.
        /// </summary>
        Dictionary<string, LanguageItem> languages;
        /// <summary>
        /// Sorted copy of the input; btnOK_Click removes unticked items from it.
        /// </summary>
        Dictionary<string, LanguageItem> oldlanguages;
        public FormFilter() {
            InitializeComponent();
            new FormRemember(this, Application.StartupPath + @"\FormMultilingualFilter.remember.bin");
            // Every filter combo starts at its first item so that SelectedItem is set when the
            // filters read it.
            ucFilter1.cmbNameFunc.SelectedIndex = 0;
            ucFilter1.cmbNameType.SelectedIndex = 0;
            ucFilter1.cmbType.SelectedIndex = 0;
            ucFilter1.cmbValueFunc.SelectedIndex = 0;
            ucFilter1.cmbValueType.SelectedIndex = 0;

            ucFilter1.chkFilterName.CheckedChanged += chkFilter_CheckedChanged;
            ucFilter1.chkFilterType.CheckedChanged += chkFilter_CheckedChanged;
            ucFilter1.chkFilterValue.CheckedChanged += chkFilter_CheckedChanged;

            // All six filter buttons share one handler, and SetStatus tells them apart by the
            // sender.
            ucFilter1.btnChecked.Click += btnFilter_Click;
            ucFilter1.btnSelected.Click += btnFilter_Click;
            ucFilter1.btnUnChecked.Click += btnFilter_Click;
            ucFilter1.btnUnSelected.Click += btnFilter_Click;
            ucFilter1.btnAppendChecked.Click += btnFilter_Click;
            ucFilter1.btnAppendSelected.Click += btnFilter_Click;

            ucFilter1.btnCheckedSelectedRow.Click += BtnCheckedSelectedRow_Click;
            ucFilter1.btnUnCheckedSelectedRow.Click += BtnUnCheckedSelectedRow_Click;

            ucNodeFilter1.cmbNameFunc.SelectedIndex = 0;
            ucNodeFilter1.cmbNameType.SelectedIndex = 0;

            ucNodeFilter1.btnExpand.Click += BtnExpand_Click;
            ucNodeFilter1.btnCollapse.Click += BtnCollapse_Click;

            ucNodeFilter1.btnUnChecked.Click += NodeFilter_Click;

            // Tree ticks drive row visibility; handlers that change ticks in bulk detach this
            // first.
            treeView1.AfterCheck += treeView1_AfterCheck;
        }

        /// <summary>
        /// AfterCheck is detached so that unticking a matching node does not cascade to its
        /// descendants. Each row's visibility is then re-synced with its own node's tick.
        /// </summary>
        private void NodeFilter_Click(object sender, EventArgs e) {
            ToolStripButton btn = sender as ToolStripButton;
            treeView1.AfterCheck -= treeView1_AfterCheck;

            NodeFilter(treeView1.Nodes, btn, ucNodeFilter1.txtName.Text.Trim(), ucNodeFilter1.cmbNameType.SelectedItem.ToString(), ucNodeFilter1.cmbNameFunc.SelectedItem.ToString(), ucNodeFilter1.chkNameIg.Checked);
            foreach (TreeNode node in treeView1.Nodes) {
                TreeNodeRefresh(node);
            }

            treeView1.AfterCheck += treeView1_AfterCheck;
        }

        /// <summary>
        /// Shows a row only when its own node is ticked and deselects the rows it hides.
        /// </summary>
        private void TreeNodeRefresh(TreeNode node) {
            if (node.Tag != null) {
                DataGridViewRow row = node.Tag as DataGridViewRow;
                row.Visible = node.Checked;
                if (!node.Checked)
                    row.Selected = false;
            }
            foreach (TreeNode item in node.Nodes) {
                TreeNodeRefresh(item);
            }
        }

        /// <summary>
        /// Tests each ticked node at every depth; children are visited even when their parent is
        /// unticked.
        /// </summary>
        private void NodeFilter(TreeNodeCollection nodes, ToolStripButton btn, string input, string type, string func, bool lg) {
            foreach (TreeNode node in nodes) {
                if (node.Checked) {
                    var status = IsFilter(node.Text, input, type, func, lg);
                    SetStatus(btn, node, status);
                }
                NodeFilter(node.Nodes, btn, input, type, func, lg);
            }
        }

        /// <summary>
        /// Only the untick button has an effect here: a matching node is unticked, and a
        /// non-matching node stays ticked.
        /// </summary>
        private void SetStatus(ToolStripButton btn, TreeNode node, bool status) {
            if (btn == ucNodeFilter1.btnUnChecked) {
                node.Checked = !status;
            }
        }

        private void BtnCollapse_Click(object sender, EventArgs e) {
            treeView1.CollapseAll();
        }

        private void BtnExpand_Click(object sender, EventArgs e) {
            treeView1.ExpandAll();
        }

        /// <summary>
        /// Clears the tick of each selected row that is still visible.
        /// </summary>
        private void BtnUnCheckedSelectedRow_Click(object sender, EventArgs e) {
            foreach (DataGridViewRow row in dgvLanguages.SelectedRows) {
                if (!row.Visible)
                    continue;
                if (row.Selected)
                    row.Cells[0].Value = false;
            }
        }

        /// <summary>
        /// Sets the tick of each selected row that is still visible.
        /// </summary>
        private void BtnCheckedSelectedRow_Click(object sender, EventArgs e) {
            foreach (DataGridViewRow row in dgvLanguages.SelectedRows) {
                if (!row.Visible)
                    continue;
                if (row.Selected)
                    row.Cells[0].Value = true;
            }
        }

        private void FormFilter_Load(object sender, EventArgs e) {

        }

        /// <summary>
        /// The parameter hides the field, so the sorted copy goes to the parameter and to
        /// oldlanguages. The caller's dictionary itself is left as it was.
        /// </summary>
        public Dictionary<string, LanguageItem> ShowDialog(Dictionary<string, LanguageItem> languages) {
            languages = languages.OrderBy(ss => ss.Key).ToDictionary(ss => ss.Key, ss => ss.Value);
            oldlanguages = languages;

            // Keys listed in LanguageFilter.txt, one per line, start with their tick cleared.
            string[] arr = new string[] { };
            if (File.Exists(Application.StartupPath + @"\LanguageFilter.txt")) {
                arr = File.ReadAllLines(Application.StartupPath + @"\LanguageFilter.txt", Encoding.UTF8);
            }

            TreeNodeCollection nodes = treeView1.Nodes;



            foreach (var item in languages) {
                DataGridViewRow row = new DataGridViewRow();
                row.CreateCells(dgvLanguages);
                // Cell order follows the columns: tick, name, lowercased type, value.
                row.SetValues(!arr.Contains(item.Key), item.Value.Name, item.Value.LanguageItemType.ToString().ToLower(), item.Value.Value);
                row.Tag = item.Value;
                // Rows start hidden and appear only once a tree node over them is ticked.
                row.Visible = false;
                dgvLanguages.Rows.Add(row);


                // Walks or builds one tree level per dot-separated segment. Key A.B.C ends on node
                // C under B under A, and that node holds the row.
                string[] arr1 = item.Key.Split('.');
                var searchNodes = nodes;
                for (int i = 0; i < arr1.Length; i++) {
                    string s = arr1[i];

                    // GetNode returns the found node's children to descend into. For a new segment
                    // it returns the same collection and null.
                    var searchNode = GetNode(searchNodes, s);
                    searchNodes = searchNode.Key;
                    if (searchNode.Value == null) {
                        TreeNode node = new TreeNode(s);
                        searchNode.Key.Add(node);
                        searchNodes = node.Nodes;
                        // The row is attached only when the node for the last segment is newly
                        // created here.
                        if (i == arr1.Length - 1) {
                            node.Tag = row;
                        }
                    }
                }
            }
            // Blocks until the form closes, and then returns whatever btnOK_Click stored.
            ShowDialog();
            return this.languages;
        }

        private KeyValuePair<TreeNodeCollection, TreeNode> GetNode(TreeNodeCollection nodes, string key) {
            foreach (TreeNode node in nodes) {
                if (node.Text == key)
                    return new KeyValuePair<TreeNodeCollection, TreeNode>(node.Nodes, node);
            }
            return new KeyValuePair<TreeNodeCollection, TreeNode>(nodes, null);
        }

        /// <summary>
        /// Enables the input controls of the name, value or type criterion to match its checkbox.
        /// </summary>
        private void chkFilter_CheckedChanged(object sender, EventArgs e) {
            CheckBox chk = sender as CheckBox;
            bool status;
            if (chk == ucFilter1.chkFilterName) {
                ucFilter1.chkNameIg.Enabled = ucFilter1.cmbNameFunc.Enabled = ucFilter1.cmbNameType.Enabled = ucFilter1.txtName.Enabled = status = chk.Checked;
            } else if (chk == ucFilter1.chkFilterValue) {
                ucFilter1.chkValueIg.Enabled = ucFilter1.cmbValueFunc.Enabled = ucFilter1.cmbValueType.Enabled = ucFilter1.txtValue.Enabled = status = chk.Checked;
            } else {
                ucFilter1.cmbType.Enabled = chk.Checked;
            }
        }

        /// <summary>
        /// When lg is true, comparison is case-sensitive; otherwise it ignores case. Any type other
        /// than "普通文本" treats input as a regex, which btnFilter_Click has checked.
        /// Any func other than the three named ones means the negated whole-text match.
        /// </summary>
        private bool IsFilter(string text, string input, string type, string func, bool lg) {
            if (type == "普通文本") {
                if (func == "包含")
                    return lg ? text.Contains(input) : text.ToLower().Contains(input.ToLower());
                else if (func == "不包含")
                    return lg ? !text.Contains(input) : !text.ToLower().Contains(input.ToLower());
                else if (func == "匹配")
                    return lg ? text.Equals(input) : text.Equals(input, StringComparison.OrdinalIgnoreCase);
                else
                    return lg ? !text.Equals(input) : !text.Equals(input, StringComparison.OrdinalIgnoreCase);
            } else {
                if (func == "包含")
                    return Regex.IsMatch(text, input, lg ? RegexOptions.Singleline : RegexOptions.Singleline | RegexOptions.IgnoreCase);
                else if (func == "不包含")
                    return !Regex.IsMatch(text, input, lg ? RegexOptions.Singleline : RegexOptions.Singleline | RegexOptions.IgnoreCase);
                else if (func == "匹配")
                    return Regex.IsMatch(text, "^(?:" + input + ")$", lg ? RegexOptions.Singleline : RegexOptions.Singleline | RegexOptions.IgnoreCase);
                else
                    return !Regex.IsMatch(text, "^(?:" + input + ")$", lg ? RegexOptions.Singleline : RegexOptions.Singleline | RegexOptions.IgnoreCase);
            }
        }

        private void btnFilter_Click(object sender, EventArgs e) {
            ToolStripButton btn = sender as ToolStripButton;
            // A regex that does not parse is reported and no row changes.
            if (ucFilter1.chkFilterName.Checked && ucFilter1.cmbNameType.SelectedItem.ToString() != "普通文本" && !CheckPattern(this, ucFilter1.txtName.Text.Trim()))
                return;
            if (ucFilter1.chkFilterValue.Checked && ucFilter1.cmbValueType.SelectedItem.ToString() != "普通文本" && !CheckPattern(this, ucFilter1.txtValue.Text.Trim()))
                return;
            // Only visible rows are tested, and enabled criteria are combined with AND. With no
            // criterion enabled, every visible row counts as a match.
            foreach (DataGridViewRow row in dgvLanguages.Rows) {
                if (!row.Visible)
                    continue;
                LanguageItem item = row.Tag as LanguageItem;
                bool status = true;

                if (status && ucFilter1.chkFilterName.Checked) {
                    string input = ucFilter1.txtName.Text.Trim();
                    status = status && IsFilter(item.Name, input, ucFilter1.cmbNameType.SelectedItem.ToString(), ucFilter1.cmbNameFunc.SelectedItem.ToString(), ucFilter1.chkNameIg.Checked);
                }

                if (status && ucFilter1.chkFilterValue.Checked) {
                    string input = ucFilter1.txtValue.Text.Trim();
                    status = status && IsFilter(item.Value, input, ucFilter1.cmbValueType.SelectedItem.ToString(), ucFilter1.cmbValueFunc.SelectedItem.ToString(), ucFilter1.chkValueIg.Checked);
                }

                if (status && ucFilter1.chkFilterType.Checked) {
                    // Combo index 1 maps to enum value 0, and any other index maps to 1.
                    LanguageItemType type = (LanguageItemType)(ucFilter1.cmbType.SelectedIndex == 1 ? 0 : 1);
                    status = status && item.LanguageItemType == type;
                }
                SetStatus(btn, row, status);
            }
        }

        /// <summary>
        /// Shows why a regex pattern does not parse; true when it parses. FormFilter_v1 uses it too.
        /// </summary>
        internal static bool CheckPattern(IWin32Window owner, string pattern) {
            try {
                new Regex(pattern);
                return true;
            } catch (ArgumentException ex) {
                MessageBox.Show(owner, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Select replaces the selection, append-select only adds to it, and unselect applies the
        /// inverse. The three tick buttons do the same with the tick in cell 0.
        /// </summary>
        private void SetStatus(ToolStripButton btn, DataGridViewRow row, bool status) {
            if (!row.Visible)
                return;
            if (btn == ucFilter1.btnSelected) {
                row.Selected = status;
            } else if (btn == ucFilter1.btnAppendSelected) {
                if (!row.Selected)
                    row.Selected = status;
            } else if (btn == ucFilter1.btnUnSelected) {
                row.Selected = !status;
            } else if (btn == ucFilter1.btnChecked) {
                row.Cells[0].Value = status;
            } else if (btn == ucFilter1.btnAppendChecked) {
                // Append keeps existing ticks and only adds rows that now match.
                if (!(bool)row.Cells[0].Value)
                    row.Cells[0].Value = status;
            } else if (btn == ucFilter1.btnUnChecked) {
                row.Cells[0].Value = !status;
            }
        }

        /// <summary>
        /// Every row counts here, hidden ones included, so a row keeps the tick it had when it was
        /// hidden. Each unticked item is dropped from oldlanguages by its Name, and that Name is
        /// written to the file, which is overwritten on each confirm.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e) {
            using (StreamWriter writer = new StreamWriter(Application.StartupPath + @"\LanguageFilter.txt", false, Encoding.UTF8)) {
                foreach (DataGridViewRow row in dgvLanguages.Rows) {
                    LanguageItem item = row.Tag as LanguageItem;
                    if (!(bool)row.Cells[0].Value) {
                        oldlanguages.Remove(item.Name);
                        writer.WriteLine(item.Name);
                    }
                }
            }
            languages = oldlanguages;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// The handler is detached while cascading so that setting Checked on descendants does not
        /// re-enter it.
        /// </summary>
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e) {
            treeView1.AfterCheck -= treeView1_AfterCheck;
            TreeNode node = e.Node;
            if (node != null) {
                TreeNodeChecked(node, node.Checked);
            }
            treeView1.AfterCheck += treeView1_AfterCheck;
        }

        /// <summary>
        /// Applies the tick to the node and all its descendants. It shows or hides each attached
        /// row and deselects the rows it hides.
        /// </summary>
        private void TreeNodeChecked(TreeNode node, bool is_checked) {
            node.Checked = is_checked;
            if (node.Tag != null) {
                DataGridViewRow row = node.Tag as DataGridViewRow;
                row.Visible = is_checked;
                if (!is_checked)
                    row.Selected = false;
            }
            foreach (TreeNode item in node.Nodes) {
                TreeNodeChecked(item, is_checked);
            }
        }
    }
}
