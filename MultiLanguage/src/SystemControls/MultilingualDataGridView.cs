/*
 * Treats a DataGridView as a container: it makes no text changes and lists no keys of its own.
 * Controls returns the grid's columns followed by its rows, and ExtendBaseName returns true.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualDataGridView : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualDataGridView = (DataGridView)control;
        }

        public object[] Controls(object control, string baseName)
        {
            var MultilingualDataGridView = (DataGridView)control;
            // Columns fill the front of the array and rows follow at an offset of ColumnCount:
            // with 3 columns and 2 rows, slots 0 to 2 hold columns and slots 3 to 4 hold rows.
            var result = new object[MultilingualDataGridView.ColumnCount + MultilingualDataGridView.RowCount];
            for (int i = 0; i < MultilingualDataGridView.ColumnCount; i++)
            {
                result[i] = MultilingualDataGridView.Columns[i];
            }
            for (int i = 0; i < MultilingualDataGridView.RowCount; i++)
            {
                result[i + MultilingualDataGridView.ColumnCount] = MultilingualDataGridView.Rows[i];
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualDataGridView = (DataGridView)control;
            return null;
        }

        public string Name(object control)
        {
            var MultilingualDataGridView = (DataGridView)control;
            return MultilingualDataGridView.Name;
        }

        public bool ExtendBaseName() => true;
    }
}
