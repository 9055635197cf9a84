/*
 * Translates a DataGridViewColumn's header and tooltip text. LanguageItems emits two keys under
 * the column's Name, HeaderText first and then ToolTipText. Change looks up each current string on
 * its own and replaces only the ones with a non-null translation. A column has no children, so
 * Controls returns null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualDataGridViewColumn : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualDataGridViewColumn = (DataGridViewColumn)control;
            // HeaderText and ToolTipText are handled independently, so a missing translation for
            // one does not stop the other.
            var result = MultiLanguageManager.GetText(MultilingualDataGridViewColumn.HeaderText);
            if (result != null)
                MultilingualDataGridViewColumn.HeaderText = result;
            result = MultiLanguageManager.GetText(MultilingualDataGridViewColumn.ToolTipText);
            if (result != null)
                MultilingualDataGridViewColumn.ToolTipText = result;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualDataGridViewColumn = (DataGridViewColumn)control;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ MultilingualDataGridViewColumn.Name}.HeaderText", MultilingualDataGridViewColumn.HeaderText),
                new LanguageItem($"{baseName}.{ MultilingualDataGridViewColumn.Name}.ToolTipText", MultilingualDataGridViewColumn.ToolTipText),
            };
        }

        public string Name(object control)
        {
            DataGridViewColumn MultilingualDataGridViewColumn = (DataGridViewColumn)control;
            return MultilingualDataGridViewColumn.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
