/*
 * Covers a PropertyGrid without translating it: Change alters nothing, LanguageItems and Controls
 * return null, so no keys and no child objects come from the grid, and Name is the grid's own
 * Name.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualPropertyGrid : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            PropertyGrid PropertyGrid = (PropertyGrid)control;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            PropertyGrid PropertyGrid = (PropertyGrid)control;
            return null;
        }

        public string Name(object control)
        {
            PropertyGrid PropertyGrid = (PropertyGrid)control;
            return PropertyGrid.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
