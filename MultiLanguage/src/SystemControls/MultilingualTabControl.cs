/*
 * Treats a TabControl as a container for its pages: it translates nothing and gives no keys, and
 * Controls returns the TabPages in the order of the TabPages collection. Name is the control's own
 * Name.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualTabControl : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            TabControl tabControl = (TabControl)control;
        }

        public object[] Controls(object control, string baseName)
        {
            TabControl tabControl = (TabControl)control;
            // A TabControl with no pages gives a zero-length array, not null.
            var result = new object[tabControl.TabPages.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = tabControl.TabPages[i];
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            TabControl tabControl = (TabControl)control;
            return null;
        }

        public string Name(object control)
        {
            TabControl tabControl = (TabControl)control;
            return tabControl.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
