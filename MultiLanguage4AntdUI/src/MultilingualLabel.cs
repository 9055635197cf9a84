/*
 * Connects an AntdUI Label to the multilingual contract. Change replaces its Text from
 * MultiLanguageManager.GetText, LanguageItems reports that Text under a dotted key, and Controls
 * returns the label's child controls as an array.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualLabel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            // The AntdUI prefix is required because the imported System.Windows.Forms namespace
            // has its own Label, which would make the bare name ambiguous.
            AntdUI.Label label = (AntdUI.Label)control;
            string text = MultiLanguageManager.GetText(label.Text); if (text != null) label.Text = text;
        }
        public object[] Controls(object control, string baseName)
        {
            AntdUI.Label label = (AntdUI.Label)control;
            object[] controls = new object[label.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = label.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.Label label = (AntdUI.Label)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + label.Name + ".Text", label.Text)
            };
        }
        public string Name(object control)
        {
            AntdUI.Label label = (AntdUI.Label)control;
            return label.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
