/*
 * Treats a SplitContainer as a container for its two SplitterPanels: it translates nothing and
 * lists no keys. Controls names the two panels and then returns Panel1 followed by Panel2.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualSplitContainer : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            SplitContainer container = (SplitContainer)control;
        }

        public object[] Controls(object control, string baseName)
        {
            SplitContainer MultilingualSplitContainer = (SplitContainer)control;
            // The panels are renamed from the container's name before they are returned, so a
            // container named split1 yields split1.Panel1 and split1.Panel2. Each call sets the
            // same names again.
            MultilingualSplitContainer.Panel1.Name = MultilingualSplitContainer.Name + ".Panel1";
            MultilingualSplitContainer.Panel2.Name = MultilingualSplitContainer.Name + ".Panel2";
            return new object[] { MultilingualSplitContainer.Panel1, MultilingualSplitContainer.Panel2 };
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            SplitContainer MultilingualSplitContainer = (SplitContainer)control;
            return null;
        }

        public string Name(object control)
        {
            SplitContainer MultilingualSplitContainer = (SplitContainer)control;
            return MultilingualSplitContainer.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
