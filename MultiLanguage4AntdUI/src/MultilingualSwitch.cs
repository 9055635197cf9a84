/*
 * Translates an AntdUI Switch by its Text, copies out its children, and reports one entry keyed on
 * base name and control name.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //切换器，打开/关闭选择器
    /// <summary>
    /// 多语言化Switch(Switch:开关)
    /// </summary>
    class MultilingualSwitch : IMultiLanguageControl
    {
        /// <summary>
        /// The current Text is the lookup key, and null leaves it as it was. Any non-Switch
        /// argument throws at the cast.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var switch_ = (Switch)control;

            string textTL = MultiLanguageManager.GetText(switch_.Text);
            if (textTL != null)
                switch_.Text = textTL;
        }

        /// <summary>
        /// The array length equals Controls.Count, and entries follow the collection's order.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var switch_ = (Switch)control;
            object[] controls = new object[switch_.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = switch_.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// For baseName "Form1" and Name "switch1", the single key is "Form1.switch1.Text".
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var switch_ = (Switch)control;

            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + switch_.Name + ".Text",                switch_.Text)
            };
        }

        public string Name(object control)
        {
            var switch_ = (Switch)control;

            return switch_.Name;
        }

        /// <summary>
        /// This returns false whatever Switch is passed.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
