/*
 * Handles a TabPage's Text, ToolTipText and Font, each under baseName.<name>.<property>, and
 * passes on the page's child controls. Change applies each property on its own, so a missing
 * translation for one leaves only that property as it was. LanguageItems lists the three in the
 * order text, tooltip, font.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualTabPage : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            TabPage tp = (TabPage)control;

            string t = MultilingualManager.GetText(baseName + "." + tp.Name + ".Text");
            if (t != null)
                tp.Text = t;

            // The variable t is reused for the tooltip lookup, since the page text has already
            // been set.
            t = MultilingualManager.GetText(baseName + "." + tp.Name + ".ToolTipText");
            if (t != null)
                tp.ToolTipText = t;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + tp.Name + ".Font");
            if (f != null)
                tp.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            TabPage tp = (TabPage)control;

            // Copies the child controls in collection order; an empty page gives an empty array.
            object[] c = new object[tp.Controls.Count];

            for (int i = 0; i < c.Length; i++)
            {
                c[i] = tp.Controls[i];
            }

            return c;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            TabPage tp = (TabPage)control;
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + tp.Name + ".Text", tp.Text), new LanguageItem(baseName + "." + tp.Name + ".ToolTipText", tp.ToolTipText), new LanguageItem(baseName + "." + tp.Name + ".Font", tp.Font) };
        }

        public string Name(object control)
        {
            TabPage tp = (TabPage)control;
            return tp.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
