/*
 * Translates an AntdUI Tooltip by its Text through the IMultiLanguageControl contract. Change
 * swaps the Text for its translation. Controls copies out the child controls. LanguageItems and
 * Name give the key and name identifying the Tooltip. Every method casts its untyped argument to
 * Tooltip, so any other type throws InvalidCastException.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //Tooltip
    /// <summary>
    /// 多语言化Tooltip(Tooltip:文字提示)
    /// </summary>
    class MultilingualTooltip: IMultiLanguageControl
    {
        /// <summary>
        /// 改变默认语言
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        public void Change(object control, string baseName)
        {
            var tooltip = (Tooltip)control;

            // The Tooltip's current Text is looked up as it stands, and the assignment is skipped
            // when GetText returns null.
            string textTL = MultiLanguageManager.GetText(tooltip.Text);
            if (textTL != null)
                tooltip.Text = textTL;
        }

        /// <summary>
        /// 获取子控件
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        /// <returns>控件对象数组</returns>
        public object[] Controls(object control, string baseName)
        {
            var tooltip = (Tooltip)control;

            // The array length comes from Controls.Count, and a Tooltip without children yields an
            // empty array.
            object[] controls = new object[tooltip.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = tooltip.Controls[i];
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
            var tooltip = (Tooltip)control;

            // The list always holds one entry. For baseName "Form1" and Name "tooltip1", the key
            // is "Form1.tooltip1.Text".
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + tooltip.Name + ".Text", tooltip.Text)
            };
        }

        /// <summary>
        /// 控件名
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <returns>控件名</returns>
        public string Name(object control)
        {
            var tooltip = (Tooltip)control;

            return tooltip.Name;
        }

        /// <summary>
        /// 是否拼接多语言
        /// </summary>
        /// <returns></returns>
        public bool ExtendBaseName()
        {
            // This returns false for any Tooltip.
            return false;
        }
    }
}
