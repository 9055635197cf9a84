/*
 * Translates a List<string> in place and exports its non-empty strings. A null list is tolerated
 * by both methods and yields no change and no items.
 */
using System.Collections.Generic;

namespace MultiLanguage.SystemData
{
    internal class MultiLanguageList : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            List<string> list = (List<string>)control;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // Each element is replaced by whatever GetText returns for it, null included.
                    // The list keeps its length and order.
                    list[i] = MultiLanguageManager.GetText(list[i]);
                }
            }
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            List<string> list = (List<string>)control;
            List<LanguageItem> items = new List<LanguageItem>();
            if (list != null)
            {
                int i = 0;
                foreach (string s in list)
                {
                    // The counter advances only for non-empty strings. So ["A", "", "B"] gives the
                    // keys baseName.List.Index0 for "A" and baseName.List.Index1 for "B".
                    if(!string.IsNullOrEmpty(s))
                        items.Add(new LanguageItem($"{baseName}.List.Index{i++}", s));
                }
            }
            return items;
        }

        public string Name(object control)
        {
            return "List";
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
