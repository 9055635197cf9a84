/*
 * Translates two strings on an AntdUI DatePicker, Text and PlaceholderText. LanguageItems reports
 * both under sibling keys, Change looks each one up separately through
 * MultiLanguageManager.GetText, and Controls returns the direct children as an array.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualDatePicker : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            DatePicker datePicker = (DatePicker)control;
            // Each property is looked up on its own, so a null result for Text does not stop
            // PlaceholderText from being replaced, and the reverse holds too.
            string text = MultiLanguageManager.GetText(datePicker.Text); if (text != null) datePicker.Text = text;
            text = MultiLanguageManager.GetText(datePicker.PlaceholderText); if (text != null) datePicker.PlaceholderText = text;
        }
        public object[] Controls(object control, string baseName)
        {
            DatePicker datePicker = (DatePicker)control;
            object[] controls = new object[datePicker.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = datePicker.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            DatePicker datePicker = (DatePicker)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + datePicker.Name + ".Text", datePicker.Text),
                new LanguageItem(baseName + "." + datePicker.Name + ".PlaceholderText", datePicker.PlaceholderText)
            };
        }
        public string Name(object control)
        {
            DatePicker datePicker = (DatePicker)control;
            return datePicker.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
