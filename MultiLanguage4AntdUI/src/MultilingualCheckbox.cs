/*
 * Connects an AntdUI Checkbox to the multilingual contract. The checkbox's Text is listed as a
 * translatable item, replaced in Change when a lookup succeeds, and its child controls are
 * returned by Controls.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualCheckbox : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            Checkbox checkbox = (Checkbox)control;
            // GetText receives the displayed label text itself. Only a non-null result is
            // assigned, so unmatched text stays put.
            string text = MultiLanguageManager.GetText(checkbox.Text); if (text != null) checkbox.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            Checkbox checkbox = (Checkbox)control;
            object[] controls = new object[checkbox.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = checkbox.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Checkbox checkbox = (Checkbox)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + checkbox.Name + ".Text", checkbox.Text)
            };
        }
        public string Name(object control)
        {
            Checkbox checkbox = (Checkbox)control;
            return checkbox.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
