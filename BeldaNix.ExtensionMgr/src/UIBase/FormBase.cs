/*
 * Base window for this module's forms. It applies the shared application icon when one was
 * assigned before the form is constructed. On load it paints the form and its title bar dark or
 * light according to Config.IsDark.
 */
using AntdUI;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BeldaNix.ExtensionMgr.UIBase
{
    public class FormBase : MultiLanguage4AntdUI.WindowBase
    {
        /// <summary>
        /// Only forms constructed after this is assigned pick up the icon, because it is read in
        /// the constructor.
        /// </summary>
        public static Icon SoftwareIcon = null;

        public FormBase()
        {
            InitializeComponent();
            Invalidate();


            if (SoftwareIcon != null)
            {
                Icon = null;
                Icon = SoftwareIcon;
            }


        }


        private void FormBase_Load(object sender, EventArgs e)
        {
            // Dark mode uses RGB 45,45,48 and light mode uses 239,239,242, applied to both the
            // form and the bar so they match.
            BackColor = myWindowBar.BackColor = Config.IsDark ? Color.FromArgb(45, 45, 48) : Color.FromArgb(239, 239, 242);
        }



        #region 设计器生成

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            myWindowBar.Location = new System.Drawing.Point(3, 3);
            myWindowBar.MaximizeBox = false;
            myWindowBar.MinimizeBox = false;
            myWindowBar.ShowIcon = false;
            myWindowBar.Size = new System.Drawing.Size(578, 36);

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(584, 440);

            this.MaximizeBoxNew = false;
            this.Name = "FormBase";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

            this.Load += new System.EventHandler(this.FormBase_Load);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
