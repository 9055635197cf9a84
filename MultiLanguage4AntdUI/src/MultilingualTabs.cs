/*
 * Translates an AntdUI Tabs by its Text and reports one ".Text" entry for it. Its children are
 * taken from Pages rather than Controls, so callers receive the TabPage objects.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //Tabs，选项卡
    /// <summary>
    /// 多语言化Tabs(Tabs:标签页)
    /// </summary>
    class MultilingualTabs : IMultiLanguageControl
    {
        /// <summary>
        /// The Text is replaced only by a non-null translation of its current value. A non-Tabs
        /// argument throws at the cast.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var tabs = (Tabs)control;

            string textTL = MultiLanguageManager.GetText(tabs.Text);
            if (textTL != null)
                tabs.Text = textTL;
        }

        public object[] Controls(object control, string baseName)
        {
            var tabs = (Tabs)control;
            // The array is sized from Pages.Count, not Controls.Count, so it holds one TabPage per
            // tab in page order, the type that MultilingualTabPage casts to.
            object[] controls = new object[tabs.Pages.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = tabs.Pages[i];
            }
            return controls;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var tabs = (Tabs)control;

            // For baseName "Form1" and Name "tabs1", the single key is "Form1.tabs1.Text".
            return new List<LanguageItem>()
                {
                    new LanguageItem(baseName + "." + tabs.Name + ".Text",                    tabs.Text)
                };
        }

        public string Name(object control)
        {
            var tabs = (Tabs)control;

            return tabs.Name;
        }

        /// <summary>
        /// This returns false for every Tabs.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
