/*
 * Lets an AntdUI Window's Text be exported and translated. LanguageItems produces one key/value
 * pair, Change replaces Text when MultiLanguageManager.GetText returns a value, and Controls
 * returns the window's direct children.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualWindow : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            Window window = (Window)control;
            // The window's current Text is both the lookup argument and, on a null result, the
            // value that remains.
            string text = MultiLanguageManager.GetText(window.Text); if (text != null) window.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            Window window = (Window)control;
            object[] controls = new object[window.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = window.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Window window = (Window)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + window.Name + ".Text", window.Text)
            };
        }
        public string Name(object control)
        {
            Window window = (Window)control;
            return window.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
