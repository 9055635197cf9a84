/*
 * Lets an AntdUI Battery take part in language switching. LanguageItems lists its Text under a key
 * derived from baseName and Name, Change replaces Text via MultiLanguageManager.GetText, and
 * Controls returns the child controls.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualBattery : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            // Casting a non-Battery throws InvalidCastException. A null control passes the cast
            // and then fails at the member access with NullReferenceException.
            Battery battery = (Battery)control;
            string text = MultiLanguageManager.GetText(battery.Text); if (text != null) battery.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            Battery battery = (Battery)control;
            object[] controls = new object[battery.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = battery.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Battery battery = (Battery)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + battery.Name + ".Text", battery.Text)
            };
        }
        public string Name(object control)
        {
            Battery battery = (Battery)control;
            return battery.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
