/*
 * Exposes an AntdUI Avatar's Text for translation. LanguageItems lists one key/value pair, Change
 * rewrites Text from MultiLanguageManager, and Controls copies out the child controls. Each method
 * first casts its object argument, so anything other than an Avatar throws InvalidCastException.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualAvatar : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            Avatar avatar = (Avatar)control;
            string text = MultiLanguageManager.GetText(avatar.Text); if (text != null) avatar.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            Avatar avatar = (Avatar)control;
            // The array length follows Controls.Count, so an avatar with no children yields an
            // empty array rather than null.
            object[] controls = new object[avatar.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = avatar.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Avatar avatar = (Avatar)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + avatar.Name + ".Text", avatar.Text)
            };
        }
        public string Name(object control)
        {
            Avatar avatar = (Avatar)control;
            return avatar.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
