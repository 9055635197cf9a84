/*
 * Handles a ToolStripDropDownButton's Text, ToolTipText and Font under baseName.<name>.<property>,
 * and passes its drop-down items on as children. Change sets each property only when its lookup
 * returns non-null. LanguageItems lists text, tooltip and font in that order, using the same keys
 * Change reads.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualToolStripDropDownButton : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            ToolStripDropDownButton tsddb = (ToolStripDropDownButton)control;

            string t = MultilingualManager.GetText(baseName + "." + tsddb.Name + ".Text");
            if (t != null)
                tsddb.Text = t;

            // The variable t is reused for the tooltip, since the text has already been applied.
            t = MultilingualManager.GetText(baseName + "." + tsddb.Name + ".ToolTipText");
            if (t != null)
                tsddb.ToolTipText = t;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + tsddb.Name + ".Font");
            if (f != null)
                tsddb.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            ToolStripDropDownButton tsddb = (ToolStripDropDownButton)control;

            // Copies DropDownItems, not a Controls collection, in order, so each menu entry is
            // returned as a child; an empty drop-down gives an empty array.
            object[] c = new object[tsddb.DropDownItems.Count];

            for (int i = 0; i < c.Length; i++)
            {
                c[i] = tsddb.DropDownItems[i];
            }

            return c;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripDropDownButton ts = (ToolStripDropDownButton)control;
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + ts.Name + ".Text", ts.Text), new LanguageItem(baseName + "." + ts.Name + ".ToolTipText", ts.ToolTipText), new LanguageItem(baseName + "." + ts.Name + ".Font", ts.Font) };
        }

        public string Name(object control)
        {
            ToolStripDropDownButton ts = (ToolStripDropDownButton)control;
            return ts.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
