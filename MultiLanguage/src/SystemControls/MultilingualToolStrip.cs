/*
 * Adapts a ToolStrip: its own Text is translated and exported, while Controls hands back every
 * item on the strip so each item can be handled as a separate control.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualToolStrip : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStrip ts = (ToolStrip)control;
            string language = MultiLanguageManager.GetText(ts.Text);
            if (language != null)
                ts.Text = language;
        }
        /// <summary>
        /// Copies the Items collection into a new object[] in display order; an empty strip yields
        /// a zero-length array, not null.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            ToolStrip ts = (ToolStrip)control;
            object[] l = new object[ts.Items.Count];
            for (int i = 0; i < l.Length; i++)
            {
                l[i] = ts.Items[i];
            }
            return l;
        }
        /// <summary>
        /// Only the strip's own Text is exported, e.g. baseName Form1 and Name toolStrip1 give the
        /// key Form1.toolStrip1.Text; item texts are not included here.
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStrip ts = (ToolStrip)control;
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + ts.Name + ".Text", ts.Text)
            };
        }
        public string Name(object control)
        {
            ToolStrip ts = (ToolStrip)control;
            return ts.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
