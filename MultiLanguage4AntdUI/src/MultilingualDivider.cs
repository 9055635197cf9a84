/*
 * Lets an AntdUI Divider's Text be exported and replaced by language. LanguageItems supplies one
 * key/value pair, Change rewrites Text from the GetText result, and Controls returns the direct
 * children as an object array.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualDivider : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            Divider divider = (Divider)control;
            // The current Text is the lookup argument, and a null result keeps the divider's Text
            // unchanged.
            string text = MultiLanguageManager.GetText(divider.Text); if (text != null) divider.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            Divider divider = (Divider)control;
            object[] controls = new object[divider.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = divider.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Divider divider = (Divider)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + divider.Name + ".Text", divider.Text)
            };
        }
        public string Name(object control)
        {
            Divider divider = (Divider)control;
            return divider.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
