/*
 * Treats a DataGridViewRow as a container for its cells: it translates nothing itself and returns
 * no keys, and Controls hands back the row's cells in column order. Name is Row plus the row
 * index, such as Row3 for index 3.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualDataGridViewRow : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualDataGridViewRow = (DataGridViewRow)control;
        }

        public object[] Controls(object control, string baseName)
        {
            var MultilingualDataGridViewRow = (DataGridViewRow)control;
            // The row that a grid keeps for entering new records yields null, so none of its cells
            // are returned.
            if (MultilingualDataGridViewRow.IsNewRow)
                return null;
            var result = new object[MultilingualDataGridViewRow.Cells.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = MultilingualDataGridViewRow.Cells[i];
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualDataGridViewRow = (DataGridViewRow)control;
            return null;
        }

        public string Name(object control)
        {
            DataGridViewRow MultilingualDataGridViewRow = (DataGridViewRow)control;
            return "Row" + MultilingualDataGridViewRow.Index.ToString();
        }

        public bool ExtendBaseName() => true;
    }
}
