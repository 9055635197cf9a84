/*
 * Translates an AntdUI TimePicker through its Text, hands its children on as an object array, and
 * reports one entry keyed by base name and control name.
 */
using AntdUI;
using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    /// <summary>
    /// 多语言化TimePicker(TimePicker:时间选择器)
    /// </summary>
    class MultilingualTimePicker : IMultiLanguageControl
    {
        /// <summary>
        /// The value held in Text is looked up and replaced only when GetText returns non-null. A
        /// non-TimePicker argument fails at the cast.
        /// </summary>
        public void Change(object control, string baseName)
        {
            var timePickerLine = (TimePicker)control;

            string textTL = MultiLanguageManager.GetText(timePickerLine.Text);
            if (textTL != null)
                timePickerLine.Text = textTL;
        }

        /// <summary>
        /// The array copies Controls by index, so its length equals Controls.Count and it is empty
        /// when there are no children.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            var timePickerLine = (TimePicker)control;
            object[] controls = new object[timePickerLine.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = timePickerLine.Controls[i];
            }
            return controls;
        }

        /// <summary>
        /// For baseName "Form1" and Name "timePicker1", the single key is "Form1.timePicker1.Text".
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var timePickerLine = (TimePicker)control;

            return new List<LanguageItem>()
                {
                    new LanguageItem(baseName + "." + timePickerLine.Name + ".Text",                    timePickerLine.Text)
                };
        }

        public string Name(object control)
        {
            var timePickerLine = (TimePicker)control;

            return timePickerLine.Name;
        }

        /// <summary>
        /// This returns false for any TimePicker.
        /// </summary>
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
