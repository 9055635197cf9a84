/*
 * Adapts a TreeView as a container only: Change and LanguageItems do no translation or export for
 * the view itself, and Controls returns its top-level nodes.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualTreeView : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            // The cast is the only statement, so its one effect is an InvalidCastException for a
            // non-TreeView argument; node text is translated in MultilingualTreeNode.Change.
            TreeView tv = (TreeView)control;
        }
        public object[] Controls(object control, string baseName)
        {
            TreeView tv = (TreeView)control;
            object[] l = new object[tv.Nodes.Count];
            for (int i = 0; i < l.Length; i++)
            {
                l[i] = tv.Nodes[i];
            }
            return l;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            TreeView tv = (TreeView)control;
            // Returns null rather than an empty list, so callers get no entries for the view
            // itself.
            return null;
        }
        public string Name(object control)
        {
            TreeView tv = (TreeView)control;
            return tv.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
