/*
 * Adapts a ComboBox. Its items are stored as one CRLF-joined string under
 * baseName.controlName.Items and its font under .Font. Change reads both back and applies
 * whichever translation is present.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualComboBox : IMultilingualControl
    {

        public void Change(object control, string baseName)
        {
            ComboBox ctrl = (ComboBox)control;
            string items = MultilingualManager.GetText(baseName + "." + ctrl.Name + ".Items");
            if (items != null)
            {
                // Clearing first makes the translated list replace the designer items rather than
                // append to them. The selected position is kept.
                int selected = ctrl.SelectedIndex;
                ctrl.Items.Clear();
                // Empty entries are kept, so an empty translation gives a single blank item.
                ctrl.Items.AddRange(items.Split(new string[] { "\r\n" }, System.StringSplitOptions.None));
                // SelectedIndex is -1 when nothing is selected, which passes this check and keeps
                // the selection cleared. If the new list is shorter than the old index, the
                // selection is not restored.
                if (selected < ctrl.Items.Count) ctrl.SelectedIndex = selected;
            }

            System.Drawing.Font reverse = MultilingualManager.GetFont(baseName + "." + ctrl.Name + ".Font");
            if (reverse != null)
                ctrl.Font = reverse;
        }


        public object[] Controls(object control, string baseName)
        {
            // The combo box has no child objects; only its items are translated.
            return null;
        }


        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ComboBox ctrl = (ComboBox)control;
            var l = new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + ctrl.Name + ".Font", ctrl.Font),
            };
            // Data-bound combo boxes are skipped because their items come from the data source.
            if (ctrl.DataSource == null)
            {
                string s = "";
                foreach (var item in ctrl.Items) s = s + item + "\r\n";
                if (s.Length > 0)
                    s = s.Remove(s.Length - 2);
                l.Add(new LanguageItem(baseName + "." + ctrl.Name + ".Items", s));
            }
            return l;
        }


        public string Name(object control)
        {
            ComboBox ctrl = (ComboBox)control;
            return ctrl.Name;
        }


        public bool ExtendBaseName() { return false; }
    }
}
