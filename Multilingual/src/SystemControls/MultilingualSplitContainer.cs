/*
 * Handles a SplitContainer's font and exposes its two panels as children. Only
 * baseName.<name>.Font is recorded and applied, and a null font leaves the current one.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualSplitContainer : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            SplitContainer sc = (SplitContainer)control;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + sc.Name + ".Font");
            if (f != null)
                sc.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            SplitContainer sc = (SplitContainer)control;

            // Renames both panels from the container's name, so "split" gives "split.Panel1" and
            // "split.Panel2", giving each panel a distinct name to build keys from. The rename is
            // a side effect of asking for children and gives the same result on every call.
            sc.Panel1.Name = sc.Name + ".Panel1";
            sc.Panel2.Name = sc.Name + ".Panel2";

            return new object[] { sc.Panel1, sc.Panel2 };
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            SplitContainer sc = (SplitContainer)control;
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + sc.Name + ".Font", sc.Font) };
        }

        public string Name(object control)
        {
            SplitContainer sc = (SplitContainer)control;
            return sc.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }


        #endregion
    }
}
