/*
 * Handles a ToolStripSplitButton's Text, ToolTipText and Font under baseName.<name>.<property>,
 * and passes its drop-down items on as children. Change sets each property only when its lookup
 * returns non-null, so missing entries keep current values. LanguageItems lists text, tooltip and
 * font in that order, using the same keys Change reads.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualToolStripSplitButton : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            ToolStripSplitButton tssb = (ToolStripSplitButton)control;

            string t = MultilingualManager.GetText(baseName + "." + tssb.Name + ".Text");
            if (t != null)
                tssb.Text = t;

            // The variable t is reused for the tooltip lookup, since the text has already been
            // set.
            t = MultilingualManager.GetText(baseName + "." + tssb.Name + ".ToolTipText");
            if (t != null)
                tssb.ToolTipText = t;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + tssb.Name + ".Font");
            if (f != null)
                tssb.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            ToolStripSplitButton tssb = (ToolStripSplitButton)control;

            // Copies the drop-down part's items in collection order, not a Controls collection; a
            // split button with no drop-down entries gives an empty array.
            object[] c = new object[tssb.DropDownItems.Count];

            for (int i = 0; i < c.Length; i++)
            {
                c[i] = tssb.DropDownItems[i];
            }

            return c;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripSplitButton ts = (ToolStripSplitButton)control;
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + ts.Name + ".Text", ts.Text), new LanguageItem(baseName + "." + ts.Name + ".ToolTipText", ts.ToolTipText), new LanguageItem(baseName + "." + ts.Name + ".Font", ts.Font) };
        }

        public string Name(object control)
        {
            ToolStripSplitButton ts = (ToolStripSplitButton)control;
            return ts.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
