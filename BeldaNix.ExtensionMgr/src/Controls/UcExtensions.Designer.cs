namespace BeldaNix.ExtensionMgr.Controls
{
    partial class UcExtensions
    {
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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.panelFill = new System.Windows.Forms.Panel();
            this.tlPanelExtensionCenter = new System.Windows.Forms.TableLayoutPanel();
            this.panelExExtensionCenter = new AntdUI.Panel();
            this.labelX4 = new AntdUI.Label();
            this.panelSpace1 = new System.Windows.Forms.Panel();
            this.tlPanelLocalExtensions = new System.Windows.Forms.TableLayoutPanel();
            this.panelExLocalExtension = new AntdUI.Panel();
            this.btnAddLocalExtension = new AntdUI.Button();
            this.labelX3 = new AntdUI.Label();
            this.panelFill.SuspendLayout();
            this.panelExExtensionCenter.SuspendLayout();
            this.panelExLocalExtension.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFill
            // 
            this.panelFill.AutoScroll = true;
            this.panelFill.Controls.Add(this.tlPanelExtensionCenter);
            this.panelFill.Controls.Add(this.panelExExtensionCenter);
            this.panelFill.Controls.Add(this.panelSpace1);
            this.panelFill.Controls.Add(this.tlPanelLocalExtensions);
            this.panelFill.Controls.Add(this.panelExLocalExtension);
            this.panelFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFill.Location = new System.Drawing.Point(0, 0);
            this.panelFill.Margin = new System.Windows.Forms.Padding(4);
            this.panelFill.Name = "panelFill";
            this.panelFill.Size = new System.Drawing.Size(793, 442);
            this.panelFill.TabIndex = 20;
            // 
            // tlPanelExtensionCenter
            // 
            this.tlPanelExtensionCenter.ColumnCount = 3;
            this.tlPanelExtensionCenter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tlPanelExtensionCenter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tlPanelExtensionCenter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tlPanelExtensionCenter.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlPanelExtensionCenter.Location = new System.Drawing.Point(0, 137);
            this.tlPanelExtensionCenter.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.tlPanelExtensionCenter.Name = "tlPanelExtensionCenter";
            this.tlPanelExtensionCenter.RowCount = 1;
            this.tlPanelExtensionCenter.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlPanelExtensionCenter.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlPanelExtensionCenter.Size = new System.Drawing.Size(793, 10);
            this.tlPanelExtensionCenter.TabIndex = 1;
            // 
            // panelExExtensionCenter
            // 
            this.panelExExtensionCenter.BackColor = System.Drawing.Color.Transparent;
            this.panelExExtensionCenter.Controls.Add(this.labelX4);
            this.panelExExtensionCenter.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelExExtensionCenter.Location = new System.Drawing.Point(0, 99);
            this.panelExExtensionCenter.Margin = new System.Windows.Forms.Padding(0);
            this.panelExExtensionCenter.Name = "panelExExtensionCenter";
            this.panelExExtensionCenter.Padding = new System.Windows.Forms.Padding(5);
            this.panelExExtensionCenter.Size = new System.Drawing.Size(793, 38);
            this.panelExExtensionCenter.TabIndex = 27;
            // 
            // labelX4
            // 
            this.labelX4.BackColor = System.Drawing.Color.Transparent;
            this.labelX4.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelX4.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX4.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.labelX4.Location = new System.Drawing.Point(5, 5);
            this.labelX4.Margin = new System.Windows.Forms.Padding(4);
            this.labelX4.Name = "labelX4";
            this.labelX4.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.labelX4.Size = new System.Drawing.Size(783, 25);
            this.labelX4.TabIndex = 12;
            this.labelX4.Text = "Extension Center";
            // 
            // panelSpace1
            // 
            this.panelSpace1.BackColor = System.Drawing.Color.Transparent;
            this.panelSpace1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSpace1.Location = new System.Drawing.Point(0, 79);
            this.panelSpace1.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.panelSpace1.Name = "panelSpace1";
            this.panelSpace1.Size = new System.Drawing.Size(793, 20);
            this.panelSpace1.TabIndex = 28;
            // 
            // tlPanelLocalExtensions
            // 
            this.tlPanelLocalExtensions.ColumnCount = 3;
            this.tlPanelLocalExtensions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tlPanelLocalExtensions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tlPanelLocalExtensions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tlPanelLocalExtensions.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlPanelLocalExtensions.Location = new System.Drawing.Point(0, 69);
            this.tlPanelLocalExtensions.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.tlPanelLocalExtensions.Name = "tlPanelLocalExtensions";
            this.tlPanelLocalExtensions.RowCount = 1;
            this.tlPanelLocalExtensions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlPanelLocalExtensions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlPanelLocalExtensions.Size = new System.Drawing.Size(793, 10);
            this.tlPanelLocalExtensions.TabIndex = 15;
            // 
            // panelExLocalExtension
            // 
            this.panelExLocalExtension.BackColor = System.Drawing.Color.Transparent;
            this.panelExLocalExtension.Controls.Add(this.btnAddLocalExtension);
            this.panelExLocalExtension.Controls.Add(this.labelX3);
            this.panelExLocalExtension.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelExLocalExtension.Location = new System.Drawing.Point(0, 0);
            this.panelExLocalExtension.Margin = new System.Windows.Forms.Padding(0);
            this.panelExLocalExtension.Name = "panelExLocalExtension";
            this.panelExLocalExtension.Padding = new System.Windows.Forms.Padding(5);
            this.panelExLocalExtension.Size = new System.Drawing.Size(793, 69);
            this.panelExLocalExtension.TabIndex = 23;
            // 
            // btnAddLocalExtension
            // 
            this.btnAddLocalExtension.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddLocalExtension.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnAddLocalExtension.BorderWidth = 1F;
            this.btnAddLocalExtension.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnAddLocalExtension.Ghost = true;
            this.btnAddLocalExtension.Location = new System.Drawing.Point(5, 30);
            this.btnAddLocalExtension.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.btnAddLocalExtension.Name = "btnAddLocalExtension";
            this.btnAddLocalExtension.Radius = 3;
            this.btnAddLocalExtension.Size = new System.Drawing.Size(79, 36);
            this.btnAddLocalExtension.TabIndex = 67;
            this.btnAddLocalExtension.Text = "Add Extension";
            this.btnAddLocalExtension.Click += new System.EventHandler(this.btnAddLocalExtension_Click);
            // 
            // labelX3
            // 
            this.labelX3.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelX3.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX3.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.labelX3.Location = new System.Drawing.Point(5, 5);
            this.labelX3.Margin = new System.Windows.Forms.Padding(4);
            this.labelX3.Name = "labelX3";
            this.labelX3.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.labelX3.Size = new System.Drawing.Size(783, 25);
            this.labelX3.TabIndex = 12;
            this.labelX3.Text = "Local Extensions";
            // 
            // UcExtensions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelFill);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "UcExtensions";
            this.Size = new System.Drawing.Size(793, 442);
            this.panelFill.ResumeLayout(false);
            this.panelExExtensionCenter.ResumeLayout(false);
            this.panelExLocalExtension.ResumeLayout(false);
            this.panelExLocalExtension.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelFill;
        private System.Windows.Forms.TableLayoutPanel tlPanelExtensionCenter;
        private System.Windows.Forms.TableLayoutPanel tlPanelLocalExtensions;
        private AntdUI.Panel panelExExtensionCenter;
        private AntdUI.Label labelX4;
        private AntdUI.Panel panelExLocalExtension;
        private AntdUI.Label labelX3;
        private AntdUI.Button btnAddLocalExtension;
        private System.Windows.Forms.Panel panelSpace1;
    }
}
