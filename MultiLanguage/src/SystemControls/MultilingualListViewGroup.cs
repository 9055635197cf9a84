/*
 * Translates a ListViewGroup's Header text. LanguageItems gives the key {baseName}.{Name}.Header
 * with the current header, and Change writes back a non-null translation of it. Controls returns
 * null, because the group's items are listed by the list view rather than by the group.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    internal class MultilingualListViewGroup : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualListViewGroup = (ListViewGroup)control;
            var result = MultiLanguageManager.GetText(MultilingualListViewGroup.Header);
            if (result != null)
                MultilingualListViewGroup.Header = result;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualListViewGroup = (ListViewGroup)control;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ MultilingualListViewGroup.Name}.Header", MultilingualListViewGroup.Header)
            };
        }

        public string Name(object control)
        {
            var MultilingualListViewGroup = (ListViewGroup)control;
            return MultilingualListViewGroup.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
