/*
 * Translates an AntdUI Pagination by its Text, lists its children, and reports one entry keyed on
 * base name and control name.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //分页
    /// <summary>
    /// 多语言化Pagination(Pagination:分页)
    /// </summary>
    class MultilingualPagination : IMultiLanguageControl
    {
        /// <summary>
        /// The current Text serves as the lookup key, and a null translation keeps it unchanged. A
        /// non-Pagination argument throws on the cast.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var pagination = (Pagination)control;

            string textTL = MultiLanguageManager.GetText(pagination.Text);
            if (textTL != null)
                pagination.Text = textTL;
        }

        /// <summary>
        /// The array has one slot per entry in Controls, in the same order. No children give a
        /// zero-length array.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var pagination = (Pagination)control;
            object[] controls = new object[pagination.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = pagination.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// For baseName "Form1" and Name "pagination1", the single key is "Form1.pagination1.Text".
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var pagination = (Pagination)control;

            return new List<LanguageItem>()
                {
                    new LanguageItem(baseName + "." + pagination.Name + ".Text", pagination.Text)
                };
        }

        public string Name(object control)
        {
            var pagination = (Pagination)control;

            return pagination.Name;
        }

        /// <summary>
        /// This returns false regardless of the control.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
