using BeldaNix.ExtensionMgr.Utils;
namespace BeldaNix.ExtensionMgr.Controls
{
    partial class DownloadFileForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBarDownloader = new AntdUI.Progress();
            this.label1 = new AntdUI.Label();
            this.labelXCompleteSize = new AntdUI.Label();
            this.btnCancel = new AntdUI.Button();
            this.panelBody = new AntdUI.Panel();
            this.panelBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // myWindowBar
            // 
            this.myWindowBar.BackColor = System.Drawing.Color.FromArgb(239, 239, 242);
            this.myWindowBar.Size = new System.Drawing.Size(496, 36);
            this.myWindowBar.Text = "Downloading...";
            // 
            // progressBarDownloader
            // 
            this.progressBarDownloader.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.progressBarDownloader.BackColor = System.Drawing.Color.Transparent;
            this.progressBarDownloader.Location = new System.Drawing.Point(9, 22);
            this.progressBarDownloader.Name = "progressBarDownloader";
            this.progressBarDownloader.Radius = 2;
            this.progressBarDownloader.Shape = AntdUI.TShapeProgress.Round;
            this.progressBarDownloader.Size = new System.Drawing.Size(478, 28);
            this.progressBarDownloader.TabIndex = 8;
            this.progressBarDownloader.Value = 0.1F;
            this.progressBarDownloader.ValueRatio = 1F;
            // 
            // label1
            // 
            this.label1.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(11, 63);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 31);
            this.label1.TabIndex = 9;
            this.label1.Text = "Progress:";
            // 
            // labelXCompleteSize
            // 
            this.labelXCompleteSize.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.labelXCompleteSize.BackColor = System.Drawing.Color.Transparent;
            this.labelXCompleteSize.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelXCompleteSize.Location = new System.Drawing.Point(83, 63);
            this.labelXCompleteSize.Name = "labelXCompleteSize";
            this.labelXCompleteSize.Size = new System.Drawing.Size(74, 31);
            this.labelXCompleteSize.TabIndex = 10;
            this.labelXCompleteSize.Text = "0% (0B / 0B)";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BorderWidth = 1F;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnCancel.Ghost = true;
            this.btnCancel.Location = new System.Drawing.Point(402, 60);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Radius = 3;
            this.btnCancel.Size = new System.Drawing.Size(85, 36);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.btnCancel);
            this.panelBody.Controls.Add(this.progressBarDownloader);
            this.panelBody.Controls.Add(this.label1);
            this.panelBody.Controls.Add(this.labelXCompleteSize);
            this.panelBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBody.Location = new System.Drawing.Point(3, 39);
            this.panelBody.Name = "panelBody";
            this.panelBody.Radius = 0;
            this.panelBody.Size = new System.Drawing.Size(496, 116);
            this.panelBody.TabIndex = 15;
            // 
            // DownloadFileForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(502, 158);
            this.ControlBox = false;
            this.Controls.Add(this.panelBody);
            this.FormTitle = "Downloading...";
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloadFileForm";
            this.Text = "Downloading file...";
            this.TopMost = true;
            this.Controls.SetChildIndex(this.myWindowBar, 0);
            this.Controls.SetChildIndex(this.panelBody, 0);
            this.panelBody.ResumeLayout(false);
            this.panelBody.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private AntdUI.Progress progressBarDownloader;
        private AntdUI.Label label1;
        private AntdUI.Label labelXCompleteSize;
        private AntdUI.Button btnCancel;
        private AntdUI.Panel panelBody;
    }
}
