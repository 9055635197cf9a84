/*
 * Translates a DomainUpDown's shown Text and its list of items. LanguageItems gives the Text key
 * first and then one Items key for each entry by position. Change translates Text before rewriting
 * the item list with the strings GetText returns. A DomainUpDown has no DataSource, so every item
 * is rewritten, and Controls returns null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualDomainUpDown : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            DomainUpDown MultilingualDomainUpDown = (DomainUpDown)control;
            var result = MultiLanguageManager.GetText(MultilingualDomainUpDown.Text);
            if (result != null)
                MultilingualDomainUpDown.Text = result;
            if (MultilingualDomainUpDown.Items != null)
            {
                string[] s = new string[MultilingualDomainUpDown.Items.Count];
                int i = 0;
                foreach (var item in MultilingualDomainUpDown.Items)
                {
                    s[i++] = MultiLanguageManager.GetText(item?.ToString());
                }
                // Clearing and refilling swaps each item object for its translated string and
                // keeps the order.
                MultilingualDomainUpDown.Items.Clear();
                MultilingualDomainUpDown.Items.AddRange(s);
            }
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            DomainUpDown MultilingualDomainUpDown = (DomainUpDown)control;
            List<LanguageItem> list = new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ MultilingualDomainUpDown.Name}.Text", MultilingualDomainUpDown.Text)
            };
            if (MultilingualDomainUpDown.Items != null)
            {
                int i = 0;
                foreach (var item in MultilingualDomainUpDown.Items)
                {
                    // Entries follow the Text key and are numbered from 0: a box named dudSize
                    // under Main gives Main.dudSize.Text, then Main.dudSize.Items0, Items1 and so
                    // on.
                    list.Add(new LanguageItem(string.Format("{0}.{1}.Items{2}", baseName, MultilingualDomainUpDown.Name, i++), item?.ToString()));
                }
            }
            return list;
        }

        public string Name(object control)
        {
            DomainUpDown MultilingualDomainUpDown = (DomainUpDown)control;
            return MultilingualDomainUpDown.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
