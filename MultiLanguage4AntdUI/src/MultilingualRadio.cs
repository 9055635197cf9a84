/*
 * Translates an AntdUI Radio by its Text, lists its child controls, and describes it as one entry
 * keyed by base name and control name.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    //单选框
    /// <summary>
    /// 多语言化Radio(Radio:单选框)
    /// </summary>
    class MultilingualRadio : IMultiLanguageControl
    {
        /// <summary>
        /// The current Text is looked up, and null keeps it. The cast throws for any non-Radio
        /// argument.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var radio = (Radio)control;

            string textTL = MultiLanguageManager.GetText(radio.Text);
            if (textTL != null)
                radio.Text = textTL;
        }

        /// <summary>
        /// Children are copied by index, so the array matches Controls in order and length, and is
        /// empty with none.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var radio = (Radio)control;
            object[] controls = new object[radio.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = radio.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// For baseName "Form1" and Name "radio1", the single key is "Form1.radio1.Text".
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var radio = (Radio)control;

            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + radio.Name + ".Text",radio.Text)
            };
        }

        public string Name(object control)
        {
            var radio = (Radio)control;

            return radio.Name;
        }

        /// <summary>
        /// This returns false for any control.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
