/*
 * Translates a ToolStripComboBox's item list and font. LanguageItems packs all items into one
 * string under baseName.<name>.Items, joined by CRLF, and Change splits that string back on CRLF
 * to rebuild the list. The font uses baseName.<name>.Font.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualToolStripComboBox : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            ToolStripComboBox comboBox = (ToolStripComboBox)control;

            string ts = MultilingualManager.GetText(baseName + "." + comboBox.Name + ".Items");
            if (ts != null)
            {
                // Replaces the whole list rather than merging it: any string found clears the old
                // items first.
                comboBox.Items.Clear();
                // StringSplitOptions.None keeps empty entries, so an empty string gives one empty
                // item and "Red\r\n\r\nBlue" gives three.
                string[] items = ts.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                comboBox.Items.AddRange(items);
            }

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + comboBox.Name + ".Font");
            if (f != null)
                comboBox.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripComboBox comboBox = (ToolStripComboBox)control;

            List<LanguageItem> items = new List<LanguageItem>() { new LanguageItem(baseName + "." + comboBox.Name + ".Font", comboBox.Font) };

            string s = "";
            foreach (object o in comboBox.Items)
            {
                // A null item adds an empty line. For example, items "Red" and "Blue" build
                // "Red\r\nBlue\r\n".
                s += o?.ToString() + "\r\n";
            }
            // Drops the trailing CRLF, giving "Red\r\nBlue". With no items the string stays empty
            // and is still recorded.
            if (s.Length > 0)
                s = s.Remove(s.Length - 2);

            items.Add(new LanguageItem(baseName + "." + comboBox.Name + ".Items", s));

            return items;
        }

        public string Name(object control)
        {
            ToolStripComboBox comboBox = (ToolStripComboBox)control;
            return comboBox.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
