/*
 * Translates an AntdUI IconState through the same five-method contract as the other adapters here.
 * The control's Text is its only translated value, and its children are copied out by index so a
 * caller can walk them. Every method casts its object argument to IconState, so passing any other
 * type throws InvalidCastException.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    /// <summary>
    /// 多语言化IconState(Select:头像状态图)
    /// </summary>
    class MultilingualIconState : IMultiLanguageControl
    {
        /// <summary>
        /// 改变默认语言
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        public void Change(object control, string baseName)
        {
            var iconState = (IconState)control;

            // The existing Text is looked up as it stands, and a null answer skips the assignment.
            string textTL = MultiLanguageManager.GetText(iconState.Text);
            if (textTL != null)
                iconState.Text = textTL;
        }

        /// <summary>
        /// 获取子控件
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        /// <returns>控件对象数组</returns>
        public object[] Controls(object control, string baseName)
        {
            var iconState = (IconState)control;

            // The copy has one slot per child, in the same order as the Controls collection, and
            // is empty when there are no children.
            object[] controls = new object[iconState.Controls.Count];
            for (int i=0;i< controls.Length; i++)
            {
                controls[i]= iconState.Controls[i];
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
            var iconState = (IconState)control;

            // The list always holds exactly one entry. With baseName "Form1" and Name
            // "iconState1", the key is "Form1.iconState1.Text".
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + iconState.Name + ".Text", iconState.Text)
            };
        }

        /// <summary>
        /// 控件名
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <returns>控件名</returns>
        public string Name(object control)
        {
            var iconState = (IconState)control;

            return iconState.Name;
        }

        /// <summary>
        /// 是否拼接多语言
        /// </summary>
        /// <returns></returns>
        public bool ExtendBaseName()
        {
            // This returns false on every call, whatever control is passed.
            return false;
        }
    }
}
