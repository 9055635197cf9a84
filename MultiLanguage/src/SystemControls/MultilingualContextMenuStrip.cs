/*
 * Translates a ContextMenuStrip's own Text under one key and hands its menu items back from
 * Controls rather than translating them here. Change looks up the current text, and LanguageItems
 * pairs that text with the key {baseName}.{Name}.Text.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualContextMenuStrip : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualContextMenuStrip = (ContextMenuStrip)control;
            // GetText is given the current text, not the key; a null result leaves the text as it
            // was.
            var result = MultiLanguageManager.GetText(MultilingualContextMenuStrip.Text);
            if (result != null)
                MultilingualContextMenuStrip.Text = result;
        }

        public object[] Controls(object control, string baseName)
        {
            var MultilingualContextMenuStrip = (ContextMenuStrip)control;
            // The array is sized to Items.Count and filled by index, so a strip with no items
            // gives an empty array, not null.
            var result = new object[MultilingualContextMenuStrip.Items.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = MultilingualContextMenuStrip.Items[i];
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualContextMenuStrip = (ContextMenuStrip)control;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{MultilingualContextMenuStrip.Name}.Text", MultilingualContextMenuStrip.Text)
            };
        }

        public string Name(object control)
        {
            var MultilingualContextMenuStrip = (ContextMenuStrip)control;
            return MultilingualContextMenuStrip.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
