/*
 * Adapts a ToolStripTextBox by translating and exporting only its Text; it reports no children and
 * does not extend baseName.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualToolStripTextBox : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripTextBox tb = (ToolStripTextBox)control;
            // The box's current Text is the lookup value, so whatever it holds at call time is
            // what gets looked up; a null result leaves it as is.
            string language = MultiLanguageManager.GetText(tb.Text);
            if (language != null)
                tb.Text = language;
        }
        public object[] Controls(object control, string baseName)
        {
            return null;
        }
        /// <summary>
        /// One entry, e.g. Form1.txtSearch.Text for baseName Form1 and Name txtSearch.
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripTextBox tb = (ToolStripTextBox)control;
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + tb.Name + ".Text", tb.Text)
            };
        }
        public string Name(object control)
        {
            ToolStripTextBox tb = (ToolStripTextBox)control;
            return tb.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
