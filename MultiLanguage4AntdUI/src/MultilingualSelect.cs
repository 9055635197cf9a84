/*
 * Translates an AntdUI Select through its PlaceholderText rather than its Text, so the hint shown
 * before a choice is made is the translated value. Change looks up the current placeholder and
 * replaces it on a non-null result. LanguageItems reports that same placeholder under a key ending
 * in ".PlaceholderText". Controls and Name pass on the children and the control name, and every
 * method casts its argument to Select.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //下拉选择器
    /// <summary>
    /// 多语言化Select(Select:下拉选择器)
    /// </summary>
    class MultilingualSelect : IMultiLanguageControl
    {
        /// <summary>
        /// 改变默认语言
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        public void Change(object control, string baseName)
        {
            var select = (Select)control;

            // Only PlaceholderText is translated, and Text is not read here. A null translation
            // keeps the placeholder as it was.
            string textTL = MultiLanguageManager.GetText(select.PlaceholderText);
            if (textTL != null)
                select.PlaceholderText = textTL;
        }

        /// <summary>
        /// 获取子控件
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        /// <returns>控件对象数组</returns>
        public object[] Controls(object control, string baseName)
        {
            var select = (Select)control;
            // The array length comes from Controls.Count, so a Select with no child controls
            // yields an empty array.
            object[] controls = new object[select.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = select.Controls[i];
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
            var select = (Select)control;

            // The suffix is ".PlaceholderText", not ".Text". For example, baseName "Form1" and
            // Name "select1" give "Form1.select1.PlaceholderText".
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + select.Name + ".PlaceholderText",select.PlaceholderText)
            };
        }

        /// <summary>
        /// 控件名
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <returns>控件名</returns>
        public string Name(object control)
        {
            var select = (Select)control;

            return select.Name;
        }

        /// <summary>
        /// 是否拼接多语言
        /// </summary>
        /// <returns></returns>
        public bool ExtendBaseName()
        {
            // This returns false whichever Select is passed.
            return false;
        }
    }
}
