/*
 * Covers a NumericUpDown without translating it: Change alters nothing, LanguageItems and Controls
 * both return null, and Name is the control's own Name.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualNumericUpDown : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            NumericUpDown textBox = (NumericUpDown)control;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            NumericUpDown textBox = (NumericUpDown)control;
            return null;
        }

        public string Name(object control)
        {
            NumericUpDown textBox = (NumericUpDown)control;
            return textBox.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
