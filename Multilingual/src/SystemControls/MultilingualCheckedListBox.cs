/*
 * Adapts a CheckedListBox, keyed as baseName.controlName.Items and .Font. Change replaces the
 * items and font when translations exist. LanguageItems exports the font and, for unbound lists,
 * the items joined by CRLF, the same separator Change splits on.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualCheckedListBox : IMultilingualControl
    {

        public void Change(object control, string baseName)
        {
            CheckedListBox ctrl = (CheckedListBox)control;
            // A null result means there is no translation, so the designer items stay as they are.
            string items = MultilingualManager.GetText(baseName + "." + ctrl.Name + ".Items");
            if (items != null)
            {
                ctrl.Items.Clear();
                // Splitting with None keeps empty entries, so an empty translated string yields
                // one blank item.
                ctrl.Items.AddRange(items.Split(new string[] { "\r\n" }, System.StringSplitOptions.None));
            }

            System.Drawing.Font reverse = MultilingualManager.GetFont(baseName + "." + ctrl.Name + ".Font");
            if (reverse != null)
                ctrl.Font = reverse;
        }


        public object[] Controls(object control, string baseName)
        {
            // The items are not controls, so there are no child objects to walk.
            return null;
        }


        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            CheckedListBox ctrl = (CheckedListBox)control;
            var l = new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + ctrl.Name + ".Font", ctrl.Font),
            };
            // A bound list takes its items from DataSource, so its items are not exported.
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
            CheckedListBox ctrl = (CheckedListBox)control;
            return ctrl.Name;
        }


        public bool ExtendBaseName() { return false; }
    }
}
