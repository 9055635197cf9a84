/*
 * Handles one panel of a SplitContainer, whose name the split container handler sets to
 * "<container>.Panel1" or ".Panel2" when it lists its children. The font is recorded and applied
 * under baseName.<name>.Font, with a null lookup keeping the current font, and the panel's child
 * controls are passed on.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualSplitterPanel : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            SplitterPanel sp = (SplitterPanel)control;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + sp.Name + ".Font");
            if (f != null)
                sp.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            SplitterPanel sp = (SplitterPanel)control;

            // Fills one array slot per child control, in collection order; an empty panel gives an
            // empty array.
            object[] c = new object[sp.Controls.Count];

            for (int i = 0; i < c.Length; i++)
            {
                c[i] = sp.Controls[i];
            }

            return c;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            SplitterPanel sp = (SplitterPanel)control;
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + sp.Name + ".Font", sp.Font) };
        }

        public string Name(object control)
        {
            SplitterPanel sp = (SplitterPanel)control;
            return sp.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
