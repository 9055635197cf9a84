/*
 * Handles a top-level Form. Change translates its caption and, when
 * MultiLanguageManager.RightToLeft is set, switches the form to right-to-left and calls
 * UILayout.FormReverse on it. Controls hands back the form's direct child controls, LanguageItems
 * gives one Text key, and ExtendBaseName returns true.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualForm : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualForm = (Form)control;
            var result = MultiLanguageManager.GetText(MultilingualForm.Text);
            if (result != null)
                MultilingualForm.Text = result;

            // Only the switch to right-to-left is made here; when the flag is off, the form's
            // RightToLeft settings stay as they are.
            if (MultiLanguageManager.RightToLeft)
            {
                MultilingualForm.RightToLeft = RightToLeft.Yes;
                MultilingualForm.RightToLeftLayout = true;
                UILayout.FormReverse(MultilingualForm);
            }
        }

        public object[] Controls(object control, string baseName)
        {
            var MultilingualForm = (Form)control;
            // Only direct children are listed; controls placed inside panels or group boxes belong
            // to those containers' own Controls collections.
            var result = new object[MultilingualForm.Controls.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = MultilingualForm.Controls[i];
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualForm = (Form)control;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ MultilingualForm.Name}.Text", MultilingualForm.Text)
            };
        }

        public string Name(object control)
        {
            var MultilingualForm = (Form)control;
            return MultilingualForm.Name;
        }

        public bool ExtendBaseName() => true;
    }
}
