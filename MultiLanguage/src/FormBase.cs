/*
 * Base form that applies the current language to itself when first shown and tells
 * MultiLanguageManager which objects to translate. MultiLanguageControls always puts the form
 * itself first, then whatever a subclass returns from MultiLanguageControlsEx, then the subclass's
 * text list as a single List<string> entry. The manager's Apply and BuildFile read this array in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace MultiLanguage
{
    public class FormBase : Form, IMultiLanguageForm
    {

        public FormBase()
        {
            this.InitializeComponent();

            // Translation waits for Shown rather than running in the constructor, so subclass
            // constructors have already created their controls. Apply does nothing while
            // IsSetLanguaged is false.
            this.Shown += this.FormBase_Shown;
        }

        private void FormBase_Shown(object sender, EventArgs e)
        {
            MultiLanguageManager.Apply("MultiLanguage", this);
        }

        private IContainer components = null;

        public object[] MultiLanguageControls()
        {
            // The form must stay at index 0: Apply treats the first entry as the form and extends
            // the base name with its name, and BuildFile throws if the form appears anywhere else
            // in this list.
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
                // Failures are shown and then rethrown, so a failing override stops the caller
                // instead of returning a partial list.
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
        /// Overrides return extra objects to be translated after the form; null or an empty array
        /// adds nothing.
        /// </summary>
        protected virtual object[] MultiLanguageControlsEx()
        {
            return null;
        }

        protected virtual List<string> MultiLanguageTextList()
        {
            return null;
        }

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
            SuspendLayout();
            // 
            // FormBase
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(770, 490);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            Margin = new System.Windows.Forms.Padding(4);
            Name = "FormBase";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ResumeLayout(false);
        }

        #endregion
    }
}
