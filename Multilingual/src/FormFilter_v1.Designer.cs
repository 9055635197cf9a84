using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual {
    partial class FormFilter_v1 {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFilter_v1));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnUnChecked = new Button();
            this.btnUnSelected = new Button();
            this.btnChecked = new System.Windows.Forms.Button();
            this.btnSelected = new System.Windows.Forms.Button();
            this.cmbValueFunc = new System.Windows.Forms.ComboBox();
            this.cmbNameFunc = new System.Windows.Forms.ComboBox();
            this.cmbValueType = new System.Windows.Forms.ComboBox();
            this.cmbNameType = new System.Windows.Forms.ComboBox();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.chkFilterValue = new System.Windows.Forms.CheckBox();
            this.chkFilterType = new System.Windows.Forms.CheckBox();
            this.chkFilterName = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.dgvLanguages = new System.Windows.Forms.DataGridView();
            this.Column4 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLanguages)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnUnChecked);
            this.panel1.Controls.Add(this.btnUnSelected);
            this.panel1.Controls.Add(this.btnChecked);
            this.panel1.Controls.Add(this.btnSelected);
            this.panel1.Controls.Add(this.cmbValueFunc);
            this.panel1.Controls.Add(this.cmbNameFunc);
            this.panel1.Controls.Add(this.cmbValueType);
            this.panel1.Controls.Add(this.cmbNameType);
            this.panel1.Controls.Add(this.cmbType);
            this.panel1.Controls.Add(this.txtValue);
            this.panel1.Controls.Add(this.txtName);
            this.panel1.Controls.Add(this.chkFilterValue);
            this.panel1.Controls.Add(this.chkFilterType);
            this.panel1.Controls.Add(this.chkFilterName);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(784, 101);
            this.panel1.TabIndex = 0;
            // 
            // btnUnChecked
            // 
            this.btnUnChecked.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnUnChecked.Location = new System.Drawing.Point(674, 64);
            this.btnUnChecked.Name = "btnUnChecked";
            this.btnUnChecked.Size = new System.Drawing.Size(99, 30);
            this.btnUnChecked.TabIndex = 13;
            this.btnUnChecked.Text = "筛选并反勾";
            this.btnUnChecked.UseVisualStyleBackColor = true;
            this.btnUnChecked.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // btnUnSelected
            // 
            this.btnUnSelected.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnUnSelected.Location = new System.Drawing.Point(462, 64);
            this.btnUnSelected.Name = "btnUnSelected";
            this.btnUnSelected.Size = new System.Drawing.Size(99, 30);
            this.btnUnSelected.TabIndex = 12;
            this.btnUnSelected.Text = "筛选并反选";
            this.btnUnSelected.UseVisualStyleBackColor = true;
            this.btnUnSelected.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // btnChecked
            // 
            this.btnChecked.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnChecked.Location = new System.Drawing.Point(568, 64);
            this.btnChecked.Name = "btnChecked";
            this.btnChecked.Size = new System.Drawing.Size(99, 30);
            this.btnChecked.TabIndex = 11;
            this.btnChecked.Text = "筛选并勾选";
            this.btnChecked.UseVisualStyleBackColor = true;
            this.btnChecked.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // btnSelected
            // 
            this.btnSelected.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnSelected.Location = new System.Drawing.Point(356, 64);
            this.btnSelected.Name = "btnSelected";
            this.btnSelected.Size = new System.Drawing.Size(99, 30);
            this.btnSelected.TabIndex = 10;
            this.btnSelected.Text = "筛选并选中";
            this.btnSelected.UseVisualStyleBackColor = true;
            this.btnSelected.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // cmbValueFunc
            // 
            this.cmbValueFunc.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cmbValueFunc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbValueFunc.Enabled = false;
            this.cmbValueFunc.FormattingEnabled = true;
            this.cmbValueFunc.Items.AddRange(new object[] {
            "包含",
            "不包含",
            "匹配",
            "不匹配"});
            this.cmbValueFunc.Location = new System.Drawing.Point(681, 34);
            this.cmbValueFunc.Name = "cmbValueFunc";
            this.cmbValueFunc.Size = new System.Drawing.Size(91, 25);
            this.cmbValueFunc.TabIndex = 9;
            // 
            // cmbNameFunc
            // 
            this.cmbNameFunc.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cmbNameFunc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNameFunc.Enabled = false;
            this.cmbNameFunc.FormattingEnabled = true;
            this.cmbNameFunc.Items.AddRange(new object[] {
            "包含",
            "不包含",
            "匹配",
            "不匹配"});
            this.cmbNameFunc.Location = new System.Drawing.Point(681, 5);
            this.cmbNameFunc.Name = "cmbNameFunc";
            this.cmbNameFunc.Size = new System.Drawing.Size(91, 25);
            this.cmbNameFunc.TabIndex = 8;
            // 
            // cmbValueType
            // 
            this.cmbValueType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbValueType.Enabled = false;
            this.cmbValueType.FormattingEnabled = true;
            this.cmbValueType.Items.AddRange(new object[] {
            "普通文本",
            "正则表达式"});
            this.cmbValueType.Location = new System.Drawing.Point(94, 35);
            this.cmbValueType.Name = "cmbValueType";
            this.cmbValueType.Size = new System.Drawing.Size(91, 25);
            this.cmbValueType.TabIndex = 7;
            // 
            // cmbNameType
            // 
            this.cmbNameType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNameType.Enabled = false;
            this.cmbNameType.FormattingEnabled = true;
            this.cmbNameType.Items.AddRange(new object[] {
            "普通文本",
            "正则表达式"});
            this.cmbNameType.Location = new System.Drawing.Point(94, 6);
            this.cmbNameType.Name = "cmbNameType";
            this.cmbNameType.Size = new System.Drawing.Size(91, 25);
            this.cmbNameType.TabIndex = 6;
            // 
            // cmbType
            // 
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.Enabled = false;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.Items.AddRange(new object[] {
            "font",
            "text"});
            this.cmbType.Location = new System.Drawing.Point(94, 64);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(91, 25);
            this.cmbType.TabIndex = 5;
            // 
            // txtValue
            // 
            this.txtValue.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtValue.Enabled = false;
            this.txtValue.Location = new System.Drawing.Point(191, 36);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(484, 23);
            this.txtValue.TabIndex = 4;
            // 
            // txtName
            // 
            this.txtName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtName.Enabled = false;
            this.txtName.Location = new System.Drawing.Point(191, 7);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(484, 23);
            this.txtName.TabIndex = 3;
            // 
            // chkFilterValue
            // 
            this.chkFilterValue.AutoSize = true;
            this.chkFilterValue.Location = new System.Drawing.Point(13, 37);
            this.chkFilterValue.Name = "chkFilterValue";
            this.chkFilterValue.Size = new System.Drawing.Size(63, 21);
            this.chkFilterValue.TabIndex = 2;
            this.chkFilterValue.Text = "筛选值";
            this.chkFilterValue.UseVisualStyleBackColor = true;
            // 
            // chkFilterType
            // 
            this.chkFilterType.AutoSize = true;
            this.chkFilterType.Location = new System.Drawing.Point(13, 67);
            this.chkFilterType.Name = "chkFilterType";
            this.chkFilterType.Size = new System.Drawing.Size(75, 21);
            this.chkFilterType.TabIndex = 1;
            this.chkFilterType.Text = "筛选类型";
            this.chkFilterType.UseVisualStyleBackColor = true;
            // 
            // chkFilterName
            // 
            this.chkFilterName.AutoSize = true;
            this.chkFilterName.Location = new System.Drawing.Point(13, 9);
            this.chkFilterName.Name = "chkFilterName";
            this.chkFilterName.Size = new System.Drawing.Size(75, 21);
            this.chkFilterName.TabIndex = 0;
            this.chkFilterName.Text = "筛选名称";
            this.chkFilterName.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 417);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(784, 45);
            this.panel2.TabIndex = 2;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(697, 7);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 30);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(616, 7);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 30);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "继续";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // dgvLanguages
            // 
            this.dgvLanguages.AllowUserToAddRows = false;
            this.dgvLanguages.AllowUserToDeleteRows = false;
            this.dgvLanguages.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvLanguages.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dgvLanguages.BackgroundColor = System.Drawing.Color.White;
            this.dgvLanguages.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvLanguages.ColumnHeadersHeight = 25;
            this.dgvLanguages.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvLanguages.Columns.AddRange(new DataGridViewColumn[] {
            this.Column4,
            this.Column1,
            this.Column2,
            this.Column3});
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvLanguages.DefaultCellStyle = dataGridViewCellStyle4;
            this.dgvLanguages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvLanguages.Location = new System.Drawing.Point(0, 101);
            this.dgvLanguages.Name = "dgvLanguages";
            this.dgvLanguages.RowHeadersWidth = 35;
            this.dgvLanguages.RowTemplate.Height = 23;
            this.dgvLanguages.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvLanguages.Size = new System.Drawing.Size(784, 316);
            this.dgvLanguages.TabIndex = 3;
            // 
            // Column4
            // 
            this.Column4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Column4.FillWeight = 1F;
            this.Column4.HeaderText = "选择";
            this.Column4.MinimumWidth = 40;
            this.Column4.Name = "Column4";
            this.Column4.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column4.Width = 40;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "名称";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column2
            // 
            this.Column2.FillWeight = 20F;
            this.Column2.HeaderText = "类型";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "值";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // FormFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(784, 462);
            this.Controls.Add(this.dgvLanguages);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MinimumSize = new System.Drawing.Size(800, 500);
            this.Name = "FormFilter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "筛选要多语言的项";
            this.Load += new System.EventHandler(this.FormFilter_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvLanguages)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Dictionary<string, LanguageItem> languages;
        private Dictionary<string, LanguageItem> oldlanguages;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.DataGridView dgvLanguages;
        private System.Windows.Forms.CheckBox chkFilterValue;
        private System.Windows.Forms.CheckBox chkFilterType;
        private System.Windows.Forms.CheckBox chkFilterName;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox txtValue;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.ComboBox cmbType;
        private System.Windows.Forms.ComboBox cmbValueType;
        private System.Windows.Forms.ComboBox cmbNameType;
        private System.Windows.Forms.ComboBox cmbValueFunc;
        private System.Windows.Forms.ComboBox cmbNameFunc;
        private System.Windows.Forms.Button btnUnSelected;
        private System.Windows.Forms.Button btnChecked;
        private System.Windows.Forms.Button btnSelected;
        private Button btnUnChecked;
        private DataGridViewCheckBoxColumn Column4;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
    }
}
