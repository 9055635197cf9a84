/*
 * Handles an AntdUI DatePickerRange the same way in both directions for its Text and
 * PlaceholderText. LanguageItems emits one item per property, Change replaces each from
 * MultiLanguageManager.GetText when a result exists, and Controls exposes the child controls.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualDatePickerRange : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            DatePickerRange datePickerRange = (DatePickerRange)control;
            // Text and PlaceholderText are handled independently. A null for either one leaves
            // only that property untouched.
            string text = MultiLanguageManager.GetText(datePickerRange.Text); if (text != null) datePickerRange.Text = text;
            text = MultiLanguageManager.GetText(datePickerRange.PlaceholderText); if (text != null) datePickerRange.PlaceholderText = text;
        }
        public object[] Controls(object control, string baseName)
        {
            DatePickerRange datePickerRange = (DatePickerRange)control;
            object[] controls = new object[datePickerRange.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = datePickerRange.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            DatePickerRange datePickerRange = (DatePickerRange)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + datePickerRange.Name + ".Text", datePickerRange.Text),
                new LanguageItem(baseName + "." + datePickerRange.Name + ".PlaceholderText", datePickerRange.PlaceholderText)
            };
        }
        public string Name(object control)
        {
            DatePickerRange datePickerRange = (DatePickerRange)control;
            return datePickerRange.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
