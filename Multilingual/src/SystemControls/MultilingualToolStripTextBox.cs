/*
 * Carries a ToolStripTextBox's Text and Font under baseName.<name>.Text and .Font. Change replaces
 * each only when its lookup returns non-null, so the box's content is overwritten whenever a text
 * entry exists. Controls returns null, so no children are passed on.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualToolStripTextBox : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            ToolStripTextBox tsti = (ToolStripTextBox)control;

            string t = MultilingualManager.GetText(baseName + "." + tsti.Name + ".Text");
            if (t != null)
                tsti.Text = t;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + tsti.Name + ".Font");
            if (f != null)
                tsti.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripTextBox tsti = (ToolStripTextBox)control;
            // Lists text first, then font, with the same keys Change reads.
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + tsti.Name + ".Text", tsti.Text), new LanguageItem(baseName + "." + tsti.Name + ".Font", tsti.Font) };
        }

        public string Name(object control)
        {
            ToolStripTextBox tsti = (ToolStripTextBox)control;
            return tsti.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
