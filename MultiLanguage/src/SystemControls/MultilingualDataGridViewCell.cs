/*
 * Translates the value of one DataGridViewCell. Name is built from the column index alone, so the
 * cell in column 2 gets the key {baseName}.Cell2.Value. Change looks up the cell's current Value
 * as text and writes back a non-null result.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualDataGridViewCell : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualDataGridViewCell = (DataGridViewCell)control;
            // A null Value reaches GetText as null through the ?. operator, and the cell keeps its
            // value whenever the lookup returns null.
            var result = MultiLanguageManager.GetText(MultilingualDataGridViewCell.Value?.ToString());
            if (result != null)
                MultilingualDataGridViewCell.Value = result;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualDataGridViewCell = (DataGridViewCell)control;
            // Cells whose ValueType is a value type, such as numbers, yield null; text cells produce
            // an entry.
            if (MultilingualDataGridViewCell.ValueType.IsValueType)
                return null;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ Name(MultilingualDataGridViewCell)}.Value", MultilingualDataGridViewCell.Value == null ? null : MultilingualDataGridViewCell.Value.ToString())
            };
        }

        public string Name(object control)
        {
            DataGridViewCell MultilingualDataGridViewCell = (DataGridViewCell)control;
            // Only ColumnIndex is used, so cells in the same column but different rows get the
            // same name under one baseName.
            return "Cell" + MultilingualDataGridViewCell.ColumnIndex.ToString();
        }

        public bool ExtendBaseName() => false;
    }
}
