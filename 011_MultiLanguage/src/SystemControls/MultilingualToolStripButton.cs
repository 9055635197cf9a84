using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    /// <summary>
    /// Adapter for a ToolStripButton; both Text and ToolTipText are translated, each one
    /// independently.
    /// </summary>
    class MultilingualToolStripButton : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripButton b = (ToolStripButton)control;
            string language = MultiLanguageManager.GetText(b.Text);
            if (language != null)
                b.Text = language;
            // The tooltip is looked up on its own, so a missing translation for one text leaves
            // the other unaffected.
            language = MultiLanguageManager.GetText(b.ToolTipText);
            if (language != null)
                b.ToolTipText = language;
        }
        public object[] Controls(object control, string baseName)
        {
            return null;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
            {
            ToolStripButton b = (ToolStripButton)control;
            // Two keys per button, e.g. "Form1.btnOpen.Text" and "Form1.btnOpen.ToolTipText".
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + b.Name + ".Text", b.Text),
                new LanguageItem(baseName + "." + b.Name + ".ToolTipText", b.ToolTipText)
            };
        }
        public string Name(object control)
        {
            ToolStripButton b = (ToolStripButton)control;
            return b.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
