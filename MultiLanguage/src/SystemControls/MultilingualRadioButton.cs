/*
 * Translates a RadioButton's Text. LanguageItems pairs the key {baseName}.{Name}.Text with the
 * current caption, and Change looks up that caption and writes back any non-null result. A radio
 * button has no children here, so Controls returns null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualRadioButton : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualRadioButton = (RadioButton)control;
            // A null from GetText keeps the current caption.
            var result = MultiLanguageManager.GetText(MultilingualRadioButton.Text);
            if (result != null)
                MultilingualRadioButton.Text = result;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualRadioButton = (RadioButton)control;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ MultilingualRadioButton.Name}.Text", MultilingualRadioButton.Text)
            };
        }

        public string Name(object control)
        {
            var MultilingualRadioButton = (RadioButton)control;
            return MultilingualRadioButton.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
