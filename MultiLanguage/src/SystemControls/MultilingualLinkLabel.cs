/*
 * Translates a LinkLabel's Text the same way as a plain label. It uses one key built as
 * {baseName}.{Name}.Text, looks up the current text in Change, and returns null from Controls
 * because the link label has no child objects.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualLinkLabel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualLinkLabel = (LinkLabel)control;
            // Only Text is replaced, and only when GetText returns non-null; a null result keeps
            // the current text.
            var result = MultiLanguageManager.GetText(MultilingualLinkLabel.Text);
            if (result != null)
                MultilingualLinkLabel.Text = result;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualLinkLabel = (LinkLabel)control;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ MultilingualLinkLabel.Name}.Text", MultilingualLinkLabel.Text)
            };
        }

        public string Name(object control)
        {
            var MultilingualLinkLabel = (LinkLabel)control;
            return MultilingualLinkLabel.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
