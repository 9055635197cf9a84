/*
 * Translates an AntdUI Slider by its Text through the IMultiLanguageControl contract. Change swaps
 * the Text for the translation of its current value. Controls copies the Slider's children into a
 * new array. LanguageItems and Name report the one key and the name that identify it. Every method
 * casts its object argument to Slider, so another type throws InvalidCastException.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //Slider
    /// <summary>
    /// 多语言化Slider(Slider:滑块)
    /// </summary>
    class MultilingualSlider : IMultiLanguageControl
    {
        /// <summary>
        /// 改变默认语言
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        public void Change(object control, string baseName)
        {
            var slider = (Slider)control;

            // The current Text is the lookup key. When GetText returns null, the assignment is
            // skipped and Text stays as it was.
            string textTL = MultiLanguageManager.GetText(slider.Text);
            if (textTL != null)
                slider.Text = textTL;
        }

        /// <summary>
        /// 获取子控件
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <param name="baseName">基础名</param>
        /// <returns>控件对象数组</returns>
        public object[] Controls(object control, string baseName)
        {
            var slider = (Slider)control;
            // The array is a fresh copy, one slot per child in Controls order, and it is empty
            // when there are none.
            object[] controls = new object[slider.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = slider.Controls[i];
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
            var slider = (Slider)control;

            // The list always has one entry. For baseName "Form1" and Name "slider1", the key is
            // "Form1.slider1.Text".
            return new List<LanguageItem>()
                {
                    new LanguageItem(baseName + "." + slider.Name + ".Text",                    slider.Text)
                };
        }

        /// <summary>
        /// 控件名
        /// </summary>
        /// <param name="control">控件对象</param>
        /// <returns>控件名</returns>
        public string Name(object control)
        {
            var slider = (Slider)control;

            return slider.Name;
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
