/*
 * Translates a Panel's Text and exposes the controls placed on it. LanguageItems gives one key,
 * {baseName}.{Name}.Text, and Change writes back a non-null translation of the current Text.
 * Controls copies the panel's direct children in collection order.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualPanel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualPanel = (Panel)control;
            var result = MultiLanguageManager.GetText(MultilingualPanel.Text);
            if (result != null)
                MultilingualPanel.Text = result;
        }

        public object[] Controls(object control, string baseName)
        {
            var MultilingualPanel = (Panel)control;
            // An empty panel gives a zero-length array, not null.
            var result = new object[MultilingualPanel.Controls.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = MultilingualPanel.Controls[i];
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualPanel = (Panel)control;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ MultilingualPanel.Name}.Text", MultilingualPanel.Text)
            };
        }

        public string Name(object control)
        {
            var MultilingualPanel = (Panel)control;
            return MultilingualPanel.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
