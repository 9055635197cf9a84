/*
 * Handles a TabControl's font under baseName.<name>.Font and passes on its pages rather than its
 * controls. A null font from the lookup leaves the current font unchanged.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualTabControl : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            TabControl tc = (TabControl)control;
            
            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + tc.Name + ".Font");
            if (f != null)
                tc.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            TabControl tc = (TabControl)control;

            // Returns the TabPages, so each page is handed on with its own text, tooltip and font;
            // a control with no tabs gives an empty array.
            object[] c = new object[tc.TabPages.Count];

            for (int i = 0; i < c.Length; i++)
            {
                c[i] = tc.TabPages[i];
            }

            return c;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            TabControl tc = (TabControl)control;
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + tc.Name + ".Font", tc.Font) };
        }

        public string Name(object control)
        {
            TabControl tc = (TabControl)control;
            return tc.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
