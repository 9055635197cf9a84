/*
 * Handles text translation for an AntdUI Calendar. LanguageItems records the current Text, Change
 * looks up that same text through MultiLanguageManager, and Controls lists the direct child
 * controls so they can be processed as well.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualCalendar : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            Calendar calendar = (Calendar)control;
            // A null from GetText means no replacement, and the calendar's Text stays as it was.
            string text = MultiLanguageManager.GetText(calendar.Text); if (text != null) calendar.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            Calendar calendar = (Calendar)control;
            object[] controls = new object[calendar.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = calendar.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Calendar calendar = (Calendar)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + calendar.Name + ".Text", calendar.Text)
            };
        }
        public string Name(object control)
        {
            Calendar calendar = (Calendar)control;
            return calendar.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
