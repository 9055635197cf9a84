/*
 * Provides an AntdUI Window base form with a PageHeader title bar docked at the top and connects
 * it to the multilingual system. When the form is first shown, it calls MultiLanguageManager.Apply
 * with the key "MultiLanguage4AntdUI". MultiLanguageControls supplies the objects to translate:
 * the form itself, any extra objects a subclass returns, and any text list a subclass returns.
 */
using AntdUI;
using MultiLanguage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace MultiLanguage4AntdUI
{
    public class WindowBase : Window, IMultiLanguageForm
    {
        public WindowBase()
        {
            InitializeComponent();
            Invalidate();

            // Translation waits for Shown rather than running in this constructor, so controls
            // that a derived constructor adds after the base constructor are already present.
            this.Shown += FormBase_Shown;
        }

        public PageHeader myWindowBar;

        /// <summary>
        /// 标题文本
        /// </summary>
        public string FormTitle
        {
            get { return myWindowBar.Text; }
            set { myWindowBar.Text = value; }
        }

        public bool MaximizeBoxNew
        {
            get { return myWindowBar.MaximizeBox; }
            set { myWindowBar.MaximizeBox = value; }
        }


        private void FormBase_Shown(object sender, EventArgs e)
        {
            MultiLanguageManager.Apply("MultiLanguage4AntdUI", this);
        }

        #region 多语言支持

        public object[] MultiLanguageControls()
        {
            List<object> ctrls = new List<object>() { this };
            try
            {
                var extends = MultiLanguageControlsEx();
                // Null or empty results are skipped, and the extra objects are flattened into the
                // list one by one.
                if (extends != null && extends.Length > 0)
                { ctrls.AddRange(extends); }
            }
            catch (Exception ex)
            {
                MessageBox.Show("MultiLanguageControlsEx error: " + ex.Message);
                // The error is shown to the user and then rethrown, so the caller of
                // MultiLanguageControls still sees the failure.
                throw;
            }

            try
            {
                var list = MultiLanguageTextList();
                if (list != null && list.Count > 0)
                {
                    // The whole string list is added as a single element rather than flattened, so
                    // a result looks like [form, ctrlA, ctrlB, list].
                    ctrls.Add(list);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("MultiLanguageTextList error: " + ex.Message);
                throw;
            }

            return ctrls.ToArray();
        }

        protected virtual object[] MultiLanguageControlsEx()
        {
            return null;
        }

        protected virtual List<string> MultiLanguageTextList()
        {
            return null;
        }
        #endregion


        private IContainer components = null;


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
            myWindowBar = new AntdUI.PageHeader();
            SuspendLayout();
            // 
            // myWindowBar
            // 
            myWindowBar.CloseSize = 38;
            myWindowBar.Dock = DockStyle.Top;
            myWindowBar.Location = new Point(0, 0);
            myWindowBar.Name = "myWindowBar";
            myWindowBar.ShowButton = true;
            myWindowBar.Size = new Size(800, 38);
            myWindowBar.SubText = "";
            myWindowBar.TabIndex = 1;
            myWindowBar.Text = "WindowBase";
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.White;
            ClientSize = new Size(800, 450);
            Controls.Add(myWindowBar);
            Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "WindowBase";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
