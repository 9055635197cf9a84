/*
 * Translates an AntdUI Spin by its Text, lists its children, and reports one entry keyed by base
 * name and control name.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //加载中，旋转指示器
    /// <summary>
    /// 多语言化Spin(Spin:加载中)
    /// </summary>
    class MultilingualSpin : IMultiLanguageControl
    {
        /// <summary>
        /// The Text is replaced only by a non-null translation of its current value. A non-Spin
        /// argument throws at the cast.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var spin = (Spin)control;

            string textTL = MultiLanguageManager.GetText(spin.Text);
            if (textTL != null)
                spin.Text = textTL;
        }

        /// <summary>
        /// The array copies Controls in order, with length Controls.Count, which is zero when there
        /// are no children.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var spin = (Spin)control;
            object[] controls = new object[spin.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = spin.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// For baseName "Form1" and Name "spin1", the single key is "Form1.spin1.Text".
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var spin = (Spin)control;

            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + spin.Name + ".Text",                    spin.Text)
            };
        }

        public string Name(object control)
        {
            var spin = (Spin)control;

            return spin.Name;
        }

        /// <summary>
        /// This returns false for any Spin.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
