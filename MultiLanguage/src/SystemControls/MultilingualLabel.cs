/*
 * Translates a Label's Text. LanguageItems pairs the key {baseName}.{Name}.Text with the current
 * text, and Change looks up that current text and writes back any non-null result. A label has no
 * children, so Controls returns null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualLabel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualLabel = (Label)control;
            // A null from GetText keeps the existing text.
            var result = MultiLanguageManager.GetText(MultilingualLabel.Text);
            if (result != null)
                MultilingualLabel.Text = result;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualLabel = (Label)control;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ MultilingualLabel.Name}.Text", MultilingualLabel.Text)
            };
        }

        public string Name(object control)
        {
            var MultilingualLabel = (Label)control;
            return MultilingualLabel.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
