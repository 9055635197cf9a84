/*
 * Handles a ToolStripStatusLabel's Text, ToolTipText and Font, each under
 * baseName.<name>.<property>. Change applies a property only when its lookup returns non-null, so
 * a missing entry keeps the current value. Controls returns null, so the label passes on no
 * children.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualToolStripStatusLabel : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            ToolStripStatusLabel tssl = (ToolStripStatusLabel)control;

            string t = MultilingualManager.GetText(baseName + "." + tssl.Name + ".Text");
            if (t != null)
                tssl.Text = t;

            t = MultilingualManager.GetText(baseName + "." + tssl.Name + ".ToolTipText");
            if (t != null)
                tssl.ToolTipText = t;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + tssl.Name + ".Font");
            if (f != null)
                tssl.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripStatusLabel tssl = (ToolStripStatusLabel)control;
            // Lists three items in the order text, tooltip, font; for example, label "state" under
            // "Main" gives keys "Main.state.Text", "Main.state.ToolTipText" and "Main.state.Font".
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + tssl.Name + ".Text", tssl.Text), new LanguageItem(baseName + "." + tssl.Name + ".ToolTipText", tssl.ToolTipText), new LanguageItem(baseName + "." + tssl.Name + ".Font", tssl.Font) };
        }

        public string Name(object control)
        {
            ToolStripStatusLabel tssl = (ToolStripStatusLabel)control;
            return tssl.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
