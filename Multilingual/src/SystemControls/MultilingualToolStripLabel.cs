/*
 * Handles a ToolStripLabel's Text, ToolTipText and Font under baseName.<name>.<property>. Each
 * property is set only when its lookup returns non-null, so missing entries keep the current
 * value. Controls returns null, so a label passes on no children.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualToolStripLabel : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            ToolStripLabel tsl = (ToolStripLabel)control;

            string t = MultilingualManager.GetText(baseName + "." + tsl.Name + ".Text");
            if (t != null)
                tsl.Text = t;

            string tt = MultilingualManager.GetText(baseName + "." + tsl.Name + ".ToolTipText");
            if (tt != null)
                tsl.ToolTipText = tt;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + tsl.Name + ".Font");
            if (f != null)
                tsl.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripLabel tsl = (ToolStripLabel)control;
            // Lists three items in the order text, tooltip, font; for example, label "status"
            // under "Main" gives "Main.status.Text", "Main.status.ToolTipText" and
            // "Main.status.Font".
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + tsl.Name + ".Text", tsl.Text), new LanguageItem(baseName + "." + tsl.Name + ".ToolTipText", tsl.ToolTipText), new LanguageItem(baseName + "." + tsl.Name + ".Font", tsl.Font) };
        }

        public string Name(object control)
        {
            ToolStripLabel tsl = (ToolStripLabel)control;
            return tsl.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
