/*
 * Base user control with the same translation contract as FormBase. It applies the current
 * language on Load and starts its own base name at MultiLanguage. MultiLanguageControls returns
 * the control first, then the MultiLanguageControlsEx results, then the MultiLanguageTextList
 * strings as one entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace MultiLanguage
{
    public class UserControlBase : UserControl, IMultiLanguageForm
    {
        public UserControlBase()
        {
            this.InitializeComponent();

            // Load occurs before the control first becomes visible, after its children exist.
            // Because the control implements IMultiLanguageForm, a hosting form's Apply skips it,
            // so this handler is where it gets translated.
            this.Load += this.UserControlBase_Load;
        }
        private void UserControlBase_Load(object sender, EventArgs e)
        {
            MultiLanguageManager.Apply("MultiLanguage", this);
        }

        private IContainer components = null;

        #region MultiLanguage

        public object[] MultiLanguageControls()
        {
            // The control must stay first, because BuildFile throws when it appears anywhere else
            // in its own list.
            List<object> multilanguagecontrols = new List<object> { this };
            try
            {
                object[] objs = this.MultiLanguageControlsEx();
                if (objs != null && objs.Length > 0)
                {
                    multilanguagecontrols.AddRange(objs);
                }
            }
            catch (Exception er)
            {
                // Errors are shown and then rethrown, so the caller never gets a partial list.
                MessageBox.Show("MultiLanguageControlsEx error: " + er.Message);
                throw;
            }
            try
            {
                List<string> strs = this.MultiLanguageTextList();
                if (strs != null && strs.Count > 0)
                {
                    multilanguagecontrols.Add(strs);
                }
            }
            catch (Exception er)
            {
                MessageBox.Show("MultiLanguageTextList error: " + er.Message);
                throw;
            }
            return multilanguagecontrols.ToArray();
        }

        /// <summary>
        /// Null or an empty array adds nothing.
        /// </summary>
        protected virtual object[] MultiLanguageControlsEx()
        {
            return null;
        }

        protected virtual List<string> MultiLanguageTextList()
        {
            return null;
        }

        #endregion
        #region 组件设计器生成的代码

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
        #endregion

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // UserControlBase
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            Margin = new System.Windows.Forms.Padding(4);
            Name = "UserControlBase";
            Size = new System.Drawing.Size(175, 188);
            ResumeLayout(false);
        }
    }
}
