/*
 * Translates an AntdUI StackPanel by its Text, hands its child controls on for further processing,
 * and reports one entry keyed on base name and control name.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //StackPanel
    /// <summary>
    /// 多语言化StackPanel(StackPanel:有序列控件)
    /// </summary>
    class MultilingualStackPanel : IMultiLanguageControl
    {
        /// <summary>
        /// The current Text is looked up, and a null result keeps it. The cast throws for anything
        /// but a StackPanel.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var stackPanel = (StackPanel)control;

            string textTL = MultiLanguageManager.GetText(stackPanel.Text);
            if (textTL != null)
                stackPanel.Text = textTL;
        }

        /// <summary>
        /// Each child in Controls is copied by index into the array, so an empty panel yields a
        /// zero-length array.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var stackPanel = (StackPanel)control;
            object[] controls = new object[stackPanel.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = stackPanel.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// For baseName "Form1" and Name "stackPanel1", the single key is "Form1.stackPanel1.Text".
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var stackPanel = (StackPanel)control;

            return new List<LanguageItem>()
                {
                    new LanguageItem(baseName + "." + stackPanel.Name + ".Text",stackPanel.Text)
                };
        }

        public string Name(object control)
        {
            var stackPanel = (StackPanel)control;

            return stackPanel.Name;
        }

        /// <summary>
        /// This is false for every call.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
