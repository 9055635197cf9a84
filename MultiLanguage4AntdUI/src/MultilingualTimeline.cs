/*
 * Translates an AntdUI Timeline by its Text through the IMultiLanguageControl contract. Change
 * replaces the Text with the translation of its current value. Controls copies the child controls
 * into a new array. LanguageItems and Name supply the one key and the name identifying the
 * Timeline. Each method casts its object argument to Timeline, so another type throws
 * InvalidCastException.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //Timeline
    /// <summary>
    /// 多语言化Timeline(Timeline:时间轴)
    /// </summary>
    class MultilingualTimeline : IMultiLanguageControl
    {
        /// <summary>
        /// 改变默认语言
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        public void Change(object control, string baseName)
        {
            var timeline = (Timeline)control;

            // The current Text is the lookup key, so a null result leaves it untouched.
            string textTL = MultiLanguageManager.GetText(timeline.Text);
            if (textTL != null)
                timeline.Text = textTL;
        }

        /// <summary>
        /// 获取子控件
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        /// <returns>控件对象数组</returns>
        public object[] Controls(object control, string baseName)
        {
            var timeline = (Timeline)control;
            // One slot per child, in Controls order. A Timeline with no children yields an empty
            // array, not null.
            object[] controls = new object[timeline.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = timeline.Controls[i];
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
            var timeline = (Timeline)control;
            // The list always has one entry. For baseName "Form1" and Name "timeline1", the key is
            // "Form1.timeline1.Text", paired with the current Text.
            return new List<LanguageItem>()
                {
                    new LanguageItem(baseName + "." + timeline.Name + ".Text",                    timeline.Text)
                };
        }

        /// <summary>
        /// 控件名
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <returns>控件名</returns>
        public string Name(object control)
        {
            var timeline = (Timeline)control;

            return timeline.Name;
        }

        /// <summary>
        /// 是否拼接多语言
        /// </summary>
        /// <returns></returns>
        public bool ExtendBaseName()
        {
            // This returns false on every call.
            return false;
        }
    }
}
