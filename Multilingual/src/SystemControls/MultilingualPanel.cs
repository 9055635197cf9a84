/*
 * Carries a Panel's Text and Font under baseName.<name>.Text and .Font, and hands its child
 * controls on through Controls. Change keeps any property whose lookup returns null. LanguageItems
 * lists text, then font, with the same keys Change reads.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualPanel : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            Panel p = (Panel)control;

            string t = MultilingualManager.GetText(baseName + "." + p.Name + ".Text");
            if (t != null)
                p.Text = t;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + p.Name + ".Font");
            if (f != null)
                p.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            Panel p = (Panel)control;

            // Copies the child collection into a plain array in collection order; a panel with no
            // children yields an empty array, not null.
            object[] c = new object[p.Controls.Count];

            for(int i = 0; i < c.Length; i++)
            {
                c[i] = p.Controls[i];
            }

            return c;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Panel p = (Panel)control;
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + p.Name + ".Text", p.Text), new LanguageItem(baseName + "." + p.Name + ".Font", p.Font) };
        }

        public string Name(object control)
        {
            Panel p = (Panel)control;
            return p.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
