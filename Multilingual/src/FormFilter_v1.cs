/*
 * A modal dialog lists language items in a grid with a check box per row and lets the user select
 * or check rows by name, value and type filters. On 继续 it removes every unchecked item from the
 * caller's dictionary. ShowDialog(languages) fills the grid, leaving unchecked each row whose key
 * appears in LanguageFilter.txt beside the executable, then blocks until the form closes. The four
 * filter buttons share btnFilter_Click, which runs the active filters in the order name, value,
 * type and hands each row's result to SetStatus; btnOK_Click writes the unchecked names back to
 * the same file, so they start unchecked next time. FormRemember restores a form's size and window
 * state from a three-line file and writes them back when the form closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Multilingual {
    public partial class FormFilter_v1 : Form {
        public FormFilter_v1() {
            InitializeComponent();
        }

        /// <summary>
        /// Each combo box starts on its first item, so SelectedItem is never null when
        /// btnFilter_Click calls ToString on it; the inputs themselves stay disabled until their
        /// check box is ticked.
        /// </summary>
        private void FormFilter_Load(object sender,EventArgs e) {
            cmbNameFunc.SelectedIndex = 0;
            cmbNameType.SelectedIndex = 0;
            cmbType.SelectedIndex = 0;
            cmbValueFunc.SelectedIndex = 0;
            cmbValueType.SelectedIndex = 0;

            // All three boxes share one handler, which tells them apart by sender.
            chkFilterName.CheckedChanged += chkFilter_CheckedChanged;
            chkFilterType.CheckedChanged += chkFilter_CheckedChanged;
            chkFilterValue.CheckedChanged += chkFilter_CheckedChanged;
        }

        /// <summary>
        /// Returns the caller's own dictionary, with unchecked items removed, only when 继续 is
        /// clicked; closing by 取消 or the title bar leaves this.languages unassigned, so the result
        /// is null. oldlanguages keeps the reference that btnOK_Click edits in place.
        /// </summary>
        public Dictionary<string,LanguageItem> ShowDialog(Dictionary<string,LanguageItem> languages) {
            oldlanguages = languages;
            // An absent file means an empty list, so every row starts checked.
            string[] filters = new string[0];
            if (File.Exists(Application.StartupPath + "\\LanguageFilter.txt"))
                filters = File.ReadAllLines(Application.StartupPath + "\\LanguageFilter.txt",Encoding.UTF8);
            foreach (var pair in languages) {
                DataGridViewRow row = new DataGridViewRow();
                row.CreateCells(dgvLanguages);
                // Cell order follows Column4, Column1, Column2, Column3: check state, name,
                // lowercased type name, value. The check cell is given a bool here, which
                // SetStatus and btnOK_Click later cast.
                row.SetValues(!filters.Contains(pair.Key),pair.Value.Name,pair.Value.LanguageItemType.ToString().ToLower(),pair.Value.Value);
                // Tag carries the item so the filters and btnOK_Click read its fields rather than
                // the display cells.
                row.Tag = pair.Value;
                dgvLanguages.Rows.Add(row);
            }
            base.ShowDialog();
            return this.languages;
        }

        /// <summary>
        /// The else branch is reached only for chkFilterType, the third box wired to this handler.
        /// </summary>
        private void chkFilter_CheckedChanged(object sender,EventArgs e) {
            CheckBox chk = sender as CheckBox;
            if (chk == chkFilterName) {
                txtName.Enabled = cmbNameType.Enabled = cmbNameFunc.Enabled = chk.Checked;
            } else if (chk == chkFilterValue) {
                txtValue.Enabled = cmbValueType.Enabled = cmbValueFunc.Enabled = chk.Checked;
            } else {
                cmbType.Enabled = chk.Checked;
            }
        }

        /// <summary>
        /// The clicked button decides whether SetStatus changes row selection or the check column,
        /// and whether matches are turned on or off. The name pass uses filter 0 and overwrites
        /// every row, while the value (1) and type (2) passes can only narrow that result, giving
        /// an AND of the active filters. Example with 筛选并勾选, name 包含 "ab" and value 包含 "x": a row
        /// named "abc" with value "y" is checked by the name pass and unchecked by the value pass.
        /// </summary>
        private void btnFilter_Click(object sender,EventArgs e) {
            Button btn = sender as Button;
            // A regex that does not parse is reported and no row changes.
            if (chkFilterName.Checked && cmbNameType.SelectedItem.ToString() != "普通文本" && !FormFilter.CheckPattern(this, txtName.Text.Trim()))
                return;
            if (chkFilterValue.Checked && cmbValueType.SelectedItem.ToString() != "普通文本" && !FormFilter.CheckPattern(this, txtValue.Text.Trim()))
                return;
            if (chkFilterName.Checked) {
                // An empty string is contained in every name, so 包含 with an empty box matches all
                // rows and 不包含 matches none.
                string name = txtName.Text.Trim();
                if (cmbNameType.SelectedItem.ToString() == "普通文本") {
                    if (cmbNameFunc.SelectedItem.ToString() == "包含") {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,item.Name.Contains(name));
                        }
                    } else if (cmbNameFunc.SelectedItem.ToString() == "不包含") {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,!item.Name.Contains(name));
                        }
                    } else if (cmbNameFunc.SelectedItem.ToString() == "匹配") {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            // Plain 匹配 uses string.Equals, an exact, case-sensitive comparison of
                            // the whole name.
                            SetStatus(btn,row,item.Name.Equals(name));
                        }
                    } else {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,!item.Name.Equals(name));
                        }
                    }
                } else {
                    if (cmbNameFunc.SelectedItem.ToString() == "包含") {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            // Regex 包含 succeeds if the pattern matches any part of the name, with
                            // the default case-sensitive options.
                            SetStatus(btn,row,Regex.IsMatch(item.Name,name));
                        }
                    } else if (cmbNameFunc.SelectedItem.ToString() == "不包含") {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,!Regex.IsMatch(item.Name,name));
                        }
                    } else if (cmbNameFunc.SelectedItem.ToString() == "匹配") {
                        // "匹配" in regex mode anchors the whole user pattern with ^ and $, so it must
                        // match the whole name. "包含" lets it match anywhere. The text is inserted
                        // as a pattern without escaping.
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,Regex.IsMatch(item.Name,"^(?:" + name + ")$"));
                        }
                    } else {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,!Regex.IsMatch(item.Name,"^(?:" + name + ")$"));
                        }
                    }
                }
            }
            if (chkFilterValue.Checked) {
                string value = txtValue.Text.Trim();
                if (cmbValueType.SelectedItem.ToString() == "普通文本") {
                    if (cmbValueFunc.SelectedItem.ToString() == "包含") {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            // The value passes use filter 1, so in SetStatus they can only keep or
                            // clear the state the name pass left, never newly set it.
                            SetStatus(btn,row,item.Value.Contains(value),1);
                        }
                    } else if (cmbValueFunc.SelectedItem.ToString() == "不包含") {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,!item.Value.Contains(value),1);
                        }
                    } else if (cmbValueFunc.SelectedItem.ToString() == "匹配") {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,item.Value.Equals(value),1);
                        }
                    } else {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,!item.Value.Equals(value),1);
                        }
                    }
                } else {
                    if (cmbValueFunc.SelectedItem.ToString() == "包含") {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,Regex.IsMatch(item.Value,value),1);
                        }
                    } else if (cmbValueFunc.SelectedItem.ToString() == "不包含") {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,!Regex.IsMatch(item.Value,value),1);
                        }
                    } else if (cmbValueFunc.SelectedItem.ToString() == "匹配") {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,Regex.IsMatch(item.Value,"^(?:" + value + ")$"),1);
                        }
                    } else {
                        foreach (DataGridViewRow row in dgvLanguages.Rows) {
                            LanguageItem item = row.Tag as LanguageItem;
                            SetStatus(btn,row,!Regex.IsMatch(item.Value,"^(?:" + value + ")$"),1);
                        }
                    }
                }
            }
            if (chkFilterType.Checked) {
                // Index 1 is "text" in cmbType; any other index means Font.
                LanguageItemType type = cmbType.SelectedIndex == 1 ? LanguageItemType.Text : LanguageItemType.Font;
                foreach (DataGridViewRow row in dgvLanguages.Rows) {
                    LanguageItem item = row.Tag as LanguageItem;
                    SetStatus(btn,row,item.LanguageItemType == type,2);
                }
            }
        }

        /// <summary>
        /// Applies one filter result to one row. With filter 0 the row takes status outright, or
        /// its inverse for the 反 buttons. With filter above 0 a match leaves the row as it is and a
        /// miss turns it off (选中, 勾选) or on (反选, 反勾). If the name filter is off, the value or type
        /// pass therefore narrows whatever state the grid already had. Example, 筛选并选中: a row
        /// unselected by the name pass whose value matches hits the return and stays unselected.
        /// </summary>
        private void SetStatus(Button btn,DataGridViewRow row,bool status,int filter = 0) {
            if (btn == btnSelected) {
                if (filter > 0)
                    if (status)
                        if (!row.Selected)
                            return;
                row.Selected = status;
            } else if (btn == btnUnSelected) {
                if (filter > 0)
                    if (status)
                        if (row.Selected)
                            return;
                row.Selected = !status;
            } else if (btn == btnChecked) {
                if (filter > 0)
                    if (status)
                        if (!(bool)row.Cells[0].Value)
                            return;
                row.Cells[0].Value = status;
            } else {
                // Reached for btnUnChecked, the fourth button sharing btnFilter_Click.
                if (filter > 0)
                    if (status)
                        if ((bool)row.Cells[0].Value)
                            return;
                row.Cells[0].Value = !status;
            }
        }

        /// <summary>
        /// Overwrites LanguageFilter.txt with the names of the rows left unchecked and removes
        /// those items from the caller's dictionary by their Name. Checked rows are not written, so
        /// a row checked now drops off the list and starts checked next time.
        /// </summary>
        private void btnOK_Click(object sender,EventArgs e) {
            using (StreamWriter sw = new StreamWriter(Application.StartupPath + "\\LanguageFilter.txt",false,Encoding.UTF8)) {
                foreach (DataGridViewRow row in dgvLanguages.Rows) {
                    LanguageItem item = row.Tag as LanguageItem;
                    if (!(bool)row.Cells[0].Value) {
                        oldlanguages.Remove(item.Name);
                        sw.WriteLine(item.Name);
                    }
                }
            }
            // Only this path assigns the field that ShowDialog returns.
            this.languages = oldlanguages;
            this.Close();
        }

        /// <summary>
        /// Closes without touching the file or the dictionary, so ShowDialog returns null.
        /// </summary>
        private void btnCancel_Click(object sender,EventArgs e) {
            this.Close();
        }
    }

    class FormRemember {
        private Form form;
        /// <summary>
        /// Width and Height hold the size read right after loading. They are written instead of the
        /// live size when the form closes maximized or minimized, since the live size in those
        /// states is not the normal size.
        /// </summary>
        private int Width;
        private int Height;
        private string Path;

        /// <summary>
        /// 为窗口添加记忆大小和状态的功能
        /// </summary>
        /// <param name="form">要添加此功能的窗口</param>
        /// <param name="path">保存窗口大小和状态的txt文件路径或者null</param>
        public FormRemember(Form form,string path = null) {
            this.form = form;
            // A null or empty path falls back to the executable's folder plus the form's Name plus
            // ".remember.bin", which is still read and written as plain text lines.
            if (string.IsNullOrEmpty(path))
                path = Application.StartupPath + "\\" + form.Name + ".remember.bin";
            Path = path;

            string[] arr = null;
            try {
                arr = File.ReadAllLines(path);
            } catch { }
            if (arr != null) {
                form.Size = new System.Drawing.Size(int.Parse(arr[0]),int.Parse(arr[1]));
                // The third line holds FormWindowState as an int, where 0 is Normal, 1 Minimized
                // and 2 Maximized.
                form.WindowState = (FormWindowState)int.Parse(arr[2]);
            }
            this.Width = form.Size.Width;
            this.Height = form.Size.Height;
            form.FormClosed += form_FormClosed;
        }

        // 取消代理，保存窗口大小和状态
        void form_FormClosed(object sender,FormClosedEventArgs e) {
            // Unhooks itself so the form no longer calls into this object. A saved file of "1024",
            // "768", "2" restores as 1024 by 768, maximized.
            form.FormClosed -= form_FormClosed;
            // Only in the Normal state is the live size worth saving.
            if (form.WindowState != FormWindowState.Normal)
                File.WriteAllText(Path,Width.ToString() + "\r\n" + Height.ToString() + "\r\n" + ((int)form.WindowState).ToString(),Encoding.UTF8);
            else
                File.WriteAllText(Path,form.Width.ToString() + "\r\n" + form.Height.ToString() + "\r\n" + ((int)form.WindowState).ToString(),Encoding.UTF8);
        }

        // 窗口关闭，保存窗口大小和状态
        private void form_FormClosing(object sender,FormClosingEventArgs e) {
            if (form.WindowState != FormWindowState.Normal)
                File.WriteAllText(Path,Width.ToString() + "\r\n" + Height.ToString() + "\r\n" + ((int)form.WindowState).ToString(),Encoding.UTF8);
            else
                File.WriteAllText(Path,form.Width.ToString() + "\r\n" + form.Height.ToString() + "\r\n" + ((int)form.WindowState).ToString(),Encoding.UTF8);
        }
    }
}
