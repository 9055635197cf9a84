/*
 * Bridges an AntdUI Button to IMultiLanguageControl. Its Text is exported as one language item,
 * replaced by the GetText result in Change, and its direct children are handed back from Controls
 * as an object array.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualButton : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            // The AntdUI prefix is needed because System.Windows.Forms, also imported, defines its
            // own Button, which would make the bare name ambiguous.
            AntdUI.Button button = (AntdUI.Button)control;
            string text = MultiLanguageManager.GetText(button.Text); if (text != null) button.Text = text;
        }
        public object[] Controls(object control, string baseName)
        {
            AntdUI.Button button = (AntdUI.Button)control;
            // Children are copied by index, so the array keeps the order of the Controls
            // collection; no children gives an empty array.
            object[] controls = new object[button.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = button.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.Button button = (AntdUI.Button)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + button.Name + ".Text", button.Text)
            };
        }
        public string Name(object control)
        {
            AntdUI.Button button = (AntdUI.Button)control;
            return button.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
