/*
 * Handles a ToolStripProgressBar's ToolTipText and Font under baseName.<name>.ToolTipText and
 * .Font, and reads or writes no Text key. Change applies each only when its lookup returns
 * non-null. Controls returns null, so the bar passes on no children.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualToolStripProgressBar : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            ToolStripProgressBar tspb = (ToolStripProgressBar)control;        

            string t = MultilingualManager.GetText(baseName + "." + tspb.Name + ".ToolTipText");
            if (t != null)
                tspb.ToolTipText = t;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + tspb.Name + ".Font");
            if (f != null)
                tspb.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripProgressBar tspb = (ToolStripProgressBar)control;
            // Lists the tooltip first, then the font, matching the two keys Change reads.
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + tspb.Name + ".ToolTipText", tspb.ToolTipText), new LanguageItem(baseName + "." + tspb.Name + ".Font", tspb.Font) };
        }

        public string Name(object control)
        {
            ToolStripProgressBar tspb = (ToolStripProgressBar)control;
            return tspb.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
