/*
 * Translates an AntdUI Rate by its Text, exposes its children as an object array, and reports one
 * entry keyed on base name and control name.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //Rate，评分
    /// <summary>
    /// 多语言化Rate(Rate:评分)
    /// </summary>
    class MultilingualRate : IMultiLanguageControl
    {
        /// <summary>
        /// A null result from GetText leaves Text untouched. A non-Rate argument fails at the cast.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var rate = (Rate)control;

                        string textTL = MultiLanguageManager.GetText(rate.Text);
            if (textTL != null)
                rate.Text = textTL;
        }

        /// <summary>
        /// The array holds Controls.Count references in collection order, and none for a childless
        /// Rate.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var rate = (Rate)control;
            object[] controls = new object[rate.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = rate.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// For baseName "Form1" and Name "rate1", the one key is "Form1.rate1.Text".
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var rate = (Rate)control;

            return new List<LanguageItem>()
                {
                    new LanguageItem(baseName + "." + rate.Name + ".Text", rate.Text)
                };
        }

        public string Name(object control)
        {
            var rate = (Rate)control;

            return rate.Name;
        }

        /// <summary>
        /// This is the constant false for every control.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
