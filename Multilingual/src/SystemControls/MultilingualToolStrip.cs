/*
 * Handles a ToolStrip's Font and Text under baseName.<name>.Font and .Text, and passes its items
 * on as children. Change applies font before text, each only when its lookup returns non-null. The
 * children are ToolStripItems rather than Controls, so buttons, labels and other items each go
 * through their own handling.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualToolStrip : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            ToolStrip ts = (ToolStrip)control;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + ts.Name + ".Font");
            if (f != null)
                ts.Font = f;

            string t = MultilingualManager.GetText(baseName + "." + ts.Name + ".Text");
            if (t != null)
                ts.Text = t;
        }

        public object[] Controls(object control, string baseName)
        {
            ToolStrip ts = (ToolStrip)control;

            // Copies Items, not Controls, in collection order; an empty strip gives an empty
            // array.
            object[] c = new object[ts.Items.Count];

            for (int i = 0; i < c.Length; i++)
            {
                c[i] = ts.Items[i];
            }

            return c;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStrip ts = (ToolStrip)control;
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + ts.Name + ".Text", ts.Text), new LanguageItem(baseName + "." + ts.Name + ".Font", ts.Font) };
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

        #endregion
    }
}
