/*
 * Treats a ListView as a container: it changes no text and lists no keys itself. Controls gathers
 * the list view's items, column headers and groups into one array, and ExtendBaseName returns
 * true.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualListView : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualListView = (ListView)control;
        }

        public object[] Controls(object control, string baseName)
        {
            var MultilingualListView = (ListView)control;
            // The array holds items first, then columns, then groups, and n marks the next free
            // slot: 4 items, 2 columns and 1 group fill slots 0 to 3, 4 to 5 and 6.
            var result = new object[MultilingualListView.Items.Count + MultilingualListView.Columns.Count + MultilingualListView.Groups.Count];
            int n = 0;
            for (int i = 0; i < MultilingualListView.Items.Count; i++)
            {
                result[n] = MultilingualListView.Items[i];
                n++;
            }
            for (int i = 0; i < MultilingualListView.Columns.Count; i++)
            {
                result[n] = MultilingualListView.Columns[i];
                n++;
            }
            for (int i = 0; i < MultilingualListView.Groups.Count; i++)
            {
                result[n] = MultilingualListView.Groups[i];
                n++;
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualListView = (ListView)control;
            return null;
        }

        public string Name(object control)
        {
            var MultilingualListView = (ListView)control;
            return MultilingualListView.Name;
        }

        public bool ExtendBaseName() => true;
    }
}
