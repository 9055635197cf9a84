/*
 * Handles a CheckBox like the button handler does. Its current Text is both the lookup key and the
 * exported value, filed under baseName.CheckBoxName.Text. Controls returns null because there are
 * no nested items.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    internal class MultilingualCheckBox : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            CheckBox checkBox = (CheckBox)control;
            // Only a null result means no change; any other string, empty included, replaces Text.
            string str = MultiLanguageManager.GetText(checkBox.Text);
            if (str != null)
                checkBox.Text = str;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            CheckBox checkBox = (CheckBox)control;
            List<LanguageItem> items = new List<LanguageItem>{
                new LanguageItem(baseName+"."+checkBox.Name+".Text", checkBox.Text)
            };
            return items;
        }

        public string Name(object control)
        {
            CheckBox checkBox = (CheckBox)control;
            return checkBox.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
