/*
 * Translates an AntdUI TabPage, the page type that MultilingualTabs hands out from its Controls
 * method. Change swaps the page Text for its translation. Controls copies the page's own child
 * controls into an array. LanguageItems and Name report the key and name for the page. Every
 * method casts its object argument to TabPage, so another type throws InvalidCastException.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;

namespace MultiLanguage4AntdUI
{
    /// <summary>
    /// 多语言化TabPage(Tabs:标签页)
    /// </summary>
    class MultilingualTabPage : IMultiLanguageControl
    {
        /// <summary>
        /// 改变默认语言
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        public void Change(object control, string baseName)
        {
            var tabPage = (TabPage)control;

            // The page's current Text is the lookup key. A null result skips the assignment and
            // keeps the old Text.
            string textTL = MultiLanguageManager.GetText(tabPage.Text);
            if (textTL != null)
                tabPage.Text = textTL;
        }

        /// <summary>
        /// 获取子控件
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        /// <returns>控件对象数组</returns>
        public object[] Controls(object control, string baseName)
        {
            var tabPage = (TabPage)control;
            // These are the controls placed on the page, copied by index. A page with no children
            // gives an empty array.
            object[] controls = new object[tabPage.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = tabPage.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// 多语言词条
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        /// <returns>多语言词条列表</returns>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var tabPage = (TabPage)control;

            // The list always has one entry. For baseName "Form1" and Name "tabPage1", the key is
            // "Form1.tabPage1.Text".
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + tabPage.Name + ".Text", tabPage.Text)
            };
        }

        /// <summary>
        /// 控件名
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <returns>控件名</returns>
        public string Name(object control)
        {
            var tabPage = (TabPage)control;

            return tabPage.Name;
        }

        /// <summary>
        /// 是否拼接多语言
        /// </summary>
        /// <returns></returns>
        public bool ExtendBaseName()
        {
            // This returns false for every page.
            return false;
        }
    }
}
