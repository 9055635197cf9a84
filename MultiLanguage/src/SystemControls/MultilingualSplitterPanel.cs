/*
 * Treats a SplitterPanel as a plain container: no text of its own is translated or listed, and
 * Controls copies its direct child controls in collection order. Name returns whatever the panel
 * holds when it is read, which for panels passed through MultilingualSplitContainer.Controls is
 * the container name plus .Panel1 or .Panel2.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualSplitterPanel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            SplitterPanel splitterPanel = (SplitterPanel)control;
        }

        public object[] Controls(object control, string baseName)
        {
            SplitterPanel splitterPanel = (SplitterPanel)control;
            var result = new object[splitterPanel.Controls.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = splitterPanel.Controls[i];
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            SplitterPanel splitterPanel = (SplitterPanel)control;
            return null;
        }

        public string Name(object control)
        {
            SplitterPanel splitterPanel = (SplitterPanel)control;
            return splitterPanel.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
