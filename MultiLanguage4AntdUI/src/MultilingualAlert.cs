/*
 * Adapts an AntdUI Alert to IMultiLanguageControl. LanguageItems exports its Text under a dotted
 * key, Change swaps that Text for the lookup result, and Controls returns the direct children as
 * an array.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualAlert : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            Alert alert = (Alert)control;
            // GetText is given the alert's current Text, not the key built in LanguageItems. A
            // null result leaves Text unchanged.
            string text = MultiLanguageManager.GetText(alert.Text); if (text != null) alert.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            Alert alert = (Alert)control;
            object[] controls = new object[alert.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = alert.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Alert alert = (Alert)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + alert.Name + ".Text", alert.Text)
            };
        }
        public string Name(object control)
        {
            Alert alert = (Alert)control;
            return alert.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
