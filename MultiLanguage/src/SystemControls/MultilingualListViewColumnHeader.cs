/*
 * Translates a ListView column header's Text. Name falls back to a name built from the header's
 * position when the header has none. LanguageItems builds its key from that same Name, so the keys
 * and names stay in step.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualListViewColumnHeader : IMultiLanguageControl
    {

        public void Change(object control, string baseName)
        {
            var MultilingualListViewColumnHeader = (ColumnHeader)control;
            var result = MultiLanguageManager.GetText(MultilingualListViewColumnHeader.Text);
            if (result != null)
                MultilingualListViewColumnHeader.Text = result;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ColumnHeader MultilingualListViewColumnHeader = (ColumnHeader)control;
            // Calling Name here instead of reading .Name directly stops an unnamed header from
            // producing a key with an empty middle part.
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ Name(MultilingualListViewColumnHeader)}.Text", MultilingualListViewColumnHeader.Text)
            };
        }

        public string Name(object control)
        {
            ColumnHeader MultilingualListViewColumnHeader = (ColumnHeader)control;
            string s = MultilingualListViewColumnHeader.Name;
            // A header added without a Name gets ColumnHeader plus its Index, such as
            // ColumnHeader1 for the second column.
            if (string.IsNullOrEmpty(s))
            {
                s = "ColumnHeader" + MultilingualListViewColumnHeader.Index.ToString();
            }
            return s;
        }

        public bool ExtendBaseName() => false;
    }
}
