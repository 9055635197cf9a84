/*
 * Adapts a ToolStripProgressBar, which carries only a tooltip here: ToolTipText is the one string
 * translated and exported, and no children are reported.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualToolStripProgressBar : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripProgressBar item = (ToolStripProgressBar)control;
            // Text is not touched; only the tooltip is looked up, and a null result leaves it
            // unchanged.
            string language = MultiLanguageManager.GetText(item.ToolTipText);
            if (language != null)
                item.ToolTipText = language;
        }
        public object[] Controls(object control, string baseName)
        {
            return null;
        }
        /// <summary>
        /// Produces a single entry, e.g. Form1.progress1.ToolTipText for baseName Form1 and Name
        /// progress1.
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripProgressBar item = (ToolStripProgressBar)control;
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + item.Name + ".ToolTipText", item.ToolTipText)
            };
        }
        public string Name(object control)
        {
            ToolStripProgressBar item = (ToolStripProgressBar)control;
            return item.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
