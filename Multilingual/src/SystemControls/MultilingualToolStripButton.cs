/*
 * Handles a ToolStripButton's Text, ToolTipText and Font, each under baseName.<name>.<property>.
 * Change sets each property only when its lookup returns non-null, so missing entries keep the
 * button's current values. Controls returns null, so a button passes on no children.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualToolStripButton : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            ToolStripButton tsb = (ToolStripButton)control;

            string t = MultilingualManager.GetText(baseName + "." + tsb.Name + ".Text");
            if (t != null)
                tsb.Text = t;

            string tt = MultilingualManager.GetText(baseName + "." + tsb.Name + ".ToolTipText");
            if (tt != null)
                tsb.ToolTipText = tt;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + tsb.Name + ".Font");
            if (f != null)
                tsb.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripButton tsb = (ToolStripButton)control;
            // Builds its keys this way: baseName "Main" and button "save" give "Main.save.Text",
            // "Main.save.ToolTipText" and "Main.save.Font", in the same order Change applies them.
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + tsb.Name + ".Text", tsb.Text), new LanguageItem(baseName + "." + tsb.Name + ".ToolTipText", tsb.ToolTipText), new LanguageItem(baseName + "." + tsb.Name + ".Font", tsb.Font) };
        }

        public string Name(object control)
        {
            ToolStripButton tsb = (ToolStripButton)control;
            return tsb.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
