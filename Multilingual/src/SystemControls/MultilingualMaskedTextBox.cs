/*
 * Handles only the font of a MaskedTextBox. LanguageItems records it under baseName.<name>.Font,
 * and Change reads that key back and keeps the current font when GetFont returns null. The text is
 * neither recorded nor replaced.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualMaskedTextBox : IMultilingualControl
    {
        #region IMultilingualControl Members

        public void Change(object control, string baseName)
        {
            MaskedTextBox mtb = (MaskedTextBox)control;

            System.Drawing.Font f = MultilingualManager.GetFont(baseName + "." + mtb.Name + ".Font");
            if (f != null)
                mtb.Font = f;
        }

        public object[] Controls(object control, string baseName)
        {
            // Returns null rather than an empty array, since the box passes on no child objects.
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            MaskedTextBox mtb = (MaskedTextBox)control;
            return new List<LanguageItem>() { new LanguageItem(baseName + "." + mtb.Name + ".Font", mtb.Font) };
        }

        public string Name(object control)
        {
            MaskedTextBox mtb = (MaskedTextBox)control;
            return mtb.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }

        #endregion
    }
}
