/*
 * Carries a TextBox's Text and Font under baseName.<name>.Text and .Font. Change replaces each
 * only when its lookup returns non-null, so the box's current content is overwritten whenever a
 * text entry exists. Controls returns null, so no children are passed on.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualTextBox : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            TextBox tb = (TextBox)control;

            string t = MultilingualManager.GetText(baseName + "." + tb.Name + ".Text");
            if (t != null)
                tb.Text = t;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + tb.Name + ".Font");
            if (f != null)
                tb.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            TextBox tb = (TextBox)control;
            // Lists text first, then font, using the same keys Change reads.
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + tb.Name + ".Text", tb.Text), new LanguageItem(baseName + "." + tb.Name + ".Font", tb.Font) };
        }

        public string Name(object control)
        {
            TextBox tb = (TextBox)control;
            return tb.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
