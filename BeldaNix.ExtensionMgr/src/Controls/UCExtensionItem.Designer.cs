namespace BeldaNix.ExtensionMgr.Controls
{
    partial class UCExtensionItem
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labName = new AntdUI.Label();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.labDescription = new AntdUI.Label();
            this.labAuthor = new AntdUI.Label();
            this.panelEx2 = new AntdUI.Panel();
            this.panelBtnRemove = new AntdUI.Panel();
            this.processBarStatus = new System.Windows.Forms.ProgressBar();
            this.cbEnable = new DevComponents.DotNetBar.Controls.CheckBoxX();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.panelEx2.SuspendLayout();
            this.SuspendLayout();
            // 
            // labName
            // 
            this.labName.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.labName.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labName.ForeColor = System.Drawing.Color.FromArgb(88, 88, 88);
            this.labName.Location = new System.Drawing.Point(47, 5);
            this.labName.Name = "labName";
            this.labName.Size = new System.Drawing.Size(43, 22);
            this.labName.TabIndex = 0;
            this.labName.Text = "Name";
            // 
            // picIcon
            // 
            this.picIcon.Location = new System.Drawing.Point(8, 8);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(32, 32);
            this.picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picIcon.TabIndex = 1;
            this.picIcon.TabStop = false;
            // 
            // labDescription
            // 
            this.labDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labDescription.ForeColor = System.Drawing.Color.Gray;
            this.labDescription.Location = new System.Drawing.Point(52, 39);
            this.labDescription.Name = "labDescription";
            this.labDescription.Size = new System.Drawing.Size(282, 65);
            this.labDescription.TabIndex = 0;
            this.labDescription.Text = "Description";
            // 
            // labAuthor
            // 
            this.labAuthor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labAuthor.AutoSizeMode = AntdUI.TAutoSize.Auto;
            this.labAuthor.ForeColor = System.Drawing.Color.FromArgb(88, 88, 88);
            this.labAuthor.Location = new System.Drawing.Point(10, 115);
            this.labAuthor.Name = "labAuthor";
            this.labAuthor.Size = new System.Drawing.Size(82, 16);
            this.labAuthor.TabIndex = 0;
            this.labAuthor.Tag = "Author: {0}";
            this.labAuthor.Text = "Author: Google";
            // 
            // panelEx2
            // 
            this.panelEx2.Back = System.Drawing.Color.FromArgb(45, 45, 45);
            this.panelEx2.BackColor = System.Drawing.Color.Transparent;
            this.panelEx2.Controls.Add(this.panelBtnRemove);
            this.panelEx2.Controls.Add(this.processBarStatus);
            this.panelEx2.Controls.Add(this.cbEnable);
            this.panelEx2.Controls.Add(this.labName);
            this.panelEx2.Controls.Add(this.labDescription);
            this.panelEx2.Controls.Add(this.labAuthor);
            this.panelEx2.Controls.Add(this.picIcon);
            this.panelEx2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx2.Location = new System.Drawing.Point(0, 0);
            this.panelEx2.Name = "panelEx2";
            this.panelEx2.Radius = 3;
            this.panelEx2.Shadow = 3;
            this.panelEx2.Size = new System.Drawing.Size(347, 145);
            this.panelEx2.TabIndex = 7;
            this.panelEx2.Tag = "";
            // 
            // panelBtnRemove
            // 
            this.panelBtnRemove.Back = System.Drawing.Color.Transparent;
            this.panelBtnRemove.BackgroundImage = global::BeldaNix.ExtensionMgr.Properties.Resources.trash_16;
            this.panelBtnRemove.Enabled = false;
            this.panelBtnRemove.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.panelBtnRemove.Location = new System.Drawing.Point(7, 111);
            this.panelBtnRemove.Name = "panelBtnRemove";
            this.panelBtnRemove.Size = new System.Drawing.Size(24, 24);
            this.panelBtnRemove.TabIndex = 12;
            this.panelBtnRemove.Visible = false;
            this.panelBtnRemove.Click += new System.EventHandler(this.panelBtnRemove_Click);
            // 
            // processBarStatus
            // 
            this.processBarStatus.BackColor = System.Drawing.Color.White;
            this.processBarStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.processBarStatus.ForeColor = System.Drawing.Color.Black;
            this.processBarStatus.Location = new System.Drawing.Point(3, 139);
            this.processBarStatus.Maximum = 1000;
            this.processBarStatus.Name = "processBarStatus";
            this.processBarStatus.Size = new System.Drawing.Size(341, 3);
            this.processBarStatus.Step = 1;
            this.processBarStatus.TabIndex = 4;
            this.processBarStatus.Visible = false;
            // 
            // cbEnable
            // 
            this.cbEnable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cbEnable.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cbEnable.FocusCuesEnabled = false;
            this.cbEnable.Location = new System.Drawing.Point(270, 107);
            this.cbEnable.Name = "cbEnable";
            this.cbEnable.Size = new System.Drawing.Size(72, 32);
            this.cbEnable.TabIndex = 3;
            this.cbEnable.Text = "Enable";
            // 
            // UCExtensionItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panelEx2);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "UCExtensionItem";
            this.Size = new System.Drawing.Size(347, 145);
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.panelEx2.ResumeLayout(false);
            this.panelEx2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private AntdUI.Label labName;
        private System.Windows.Forms.PictureBox picIcon;
        private AntdUI.Label labDescription;
        private AntdUI.Label labAuthor;
        private AntdUI.Panel panelEx2;
        private DevComponents.DotNetBar.Controls.CheckBoxX cbEnable;
        private System.Windows.Forms.ProgressBar processBarStatus;
        private AntdUI.Panel panelBtnRemove;
    }
}
