/*
 * Translates an AntdUI Badge's Text through IMultiLanguageControl. Change asks
 * MultiLanguageManager.GetText for a replacement, LanguageItems reports the current text under a
 * key, and Controls exposes the direct children.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualBadge : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            Badge badge = (Badge)control;
            // Text is assigned only when GetText returns non-null, so a missing entry keeps
            // whatever the badge already shows.
            string text = MultiLanguageManager.GetText(badge.Text); if (text != null) badge.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            Badge badge = (Badge)control;
            object[] controls = new object[badge.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = badge.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Badge badge = (Badge)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + badge.Name + ".Text", badge.Text)
            };
        }
        public string Name(object control)
        {
            Badge badge = (Badge)control;
            return badge.Name;
        }
        /// <summary>
        /// This is a constant false, whatever badge is passed in; baseName is not consulted.
        /// </summary>
        public bool ExtendBaseName() { return false; }
    }
}
