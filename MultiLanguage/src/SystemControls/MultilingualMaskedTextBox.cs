/*
 * Covers a MaskedTextBox without translating it: Change alters nothing, LanguageItems and Controls
 * both return null, and Name is the control's own Name.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualMaskedTextBox : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            MaskedTextBox textBox = (MaskedTextBox)control;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            MaskedTextBox textBox = (MaskedTextBox)control;
            return null;
        }

        public string Name(object control)
        {
            MaskedTextBox textBox = (MaskedTextBox)control;
            return textBox.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
