/*
 * Adapts a WinForms TextBox to IMultiLanguageControl: Change swaps the box's Text for the
 * translation GetText returns, LanguageItems exports that Text under a dotted key, and Controls
 * returns null, so no children are reported.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualTextBox : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            // A direct cast, so passing anything but a TextBox throws InvalidCastException;
            // baseName is not used by Change.
            TextBox tb = (TextBox)control;
            string language = MultiLanguageManager.GetText(tb.Text);
            if (language != null)
                tb.Text = language;
        }
        public object[] Controls(object control, string baseName)
        {
            return null;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            TextBox tb = (TextBox)control;
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + tb.Name + ".Text", tb.Text)
            };
        }
        public string Name(object control)
        {
            TextBox tb = (TextBox)control;
            return tb.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
