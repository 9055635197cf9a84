/*
 * Translates an AntdUI Table by its Text and lists its child controls. Unlike the other adapters
 * here, it reports no language entries.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //表格
    /// <summary>
    /// 多语言化Table(Table:表格)
    /// </summary>
    class MultilingualTable : IMultiLanguageControl
    {
        /// <summary>
        /// The current Text is looked up, and a null result leaves it unchanged. The cast throws
        /// for a non-Table argument.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var table = (Table)control;

            string textTL = MultiLanguageManager.GetText(table.Text);
            if (textTL != null)
                table.Text = textTL;
        }

        /// <summary>
        /// The array copies Controls by index and is empty when the table has no children.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var table = (Table)control;
            object[] controls = new object[table.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = table.Controls[i];
            }
            return controls;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var table = (Table)control;
            // The list is empty, so no key such as "Form1.table1.Text" is produced for a table,
            // even though Change still translates its Text.
            return new List<LanguageItem>()
                {};
        }

        public string Name(object control)
        {
            var table = (Table)control;

            return table.Name;
        }

        /// <summary>
        /// This returns false for any table.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
