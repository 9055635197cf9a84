/*
 * Translates an AntdUI Collapse through the IMultiLanguageControl contract. Change replaces its
 * Text with the result of MultiLanguageManager.GetText. Controls hands its child controls on as a
 * plain object array. LanguageItems and Name expose the key and the current Text that identify the
 * Collapse. Each method casts the untyped control argument on its own, so every call must pass a
 * Collapse.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    /// <summary>
    /// 多语言化Collapse(Panel:折叠面板)
    /// </summary>
    class MultilingualCollapse : IMultiLanguageControl
    {
        /// <summary>
        /// 改变默认语言
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        public void Change(object control, string baseName)
        {
            // Any other control type makes this cast throw InvalidCastException. A null control
            // passes the cast and then fails on the next member access.
            var collapse = (Collapse)control;

            // The current Text is the lookup key, so a null result leaves Text as it was.
            string textTL = MultiLanguageManager.GetText(collapse.Text);
            if (textTL != null)
                collapse.Text = textTL;
        }

        /// <summary>
        /// 获取子控件
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        /// <returns>控件对象数组</returns>
        public object[] Controls(object control, string baseName)
        {
            var collapse = (Collapse)control;
            // The array is sized from Controls.Count, so a Collapse with no children yields an
            // empty array, not null.
            object[] controls = new object[collapse.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = collapse.Controls[i];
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
            var collapse = (Collapse)control;

            // The key joins the base name, the control name and the literal "Text". For example,
            // baseName "MainForm" and Name "collapse1" give "MainForm.collapse1.Text", which is
            // paired with the current Text.
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + collapse.Name + ".Text", collapse.Text)
            };
        }

        /// <summary>
        /// 控件名
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <returns>控件名</returns>
        public string Name(object control)
        {
            var collapse = (Collapse)control;

            return collapse.Name;
        }

        /// <summary>
        /// 是否拼接多语言
        /// </summary>
        /// <returns></returns>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
