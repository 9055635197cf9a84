/*
 * Adapts a Form. Change applies the translated title and font, then switches the layout between
 * left-to-right and right-to-left to match the manager's current direction. Controls hands back
 * the form's direct child controls. LanguageItems exports the title and font under
 * baseName.formName keys.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Multilingual.SystemControls
{
    public class MultilingualForm : IMultilingualControl
    {

        public void Change(object control, string baseName)
        {
            Form ctrl = (Form)control;

            // A missing translation leaves the current title unchanged.
            string text = MultilingualManager.GetText(baseName + "." + ctrl.Name + ".Text");
            if (text != null)
                ctrl.Text = text;

            System.Drawing.Font reverse = MultilingualManager.GetFont(baseName + "." + ctrl.Name + ".Font");
            if (reverse != null)
                ctrl.Font = reverse;

            // Layout is mirrored once when switching to a right-to-left language, and mirrored back
            // when switching to a left-to-right one.
            if (MultilingualManager.RightToLeft && !ctrl.RightToLeftLayout)
            {
                // Repeated calls in the same direction do nothing, because RightToLeftLayout
                // already matches; this stops the layout being reversed twice.
                ctrl.RightToLeft = RightToLeft.Yes;
                ctrl.RightToLeftLayout = true;
                UILayout.FormReverse(ctrl);
            }
            else if (!MultilingualManager.RightToLeft && ctrl.RightToLeftLayout)
            {
                ctrl.RightToLeft = RightToLeft.No;
                ctrl.RightToLeftLayout = false;
                UILayout.FormReverse(ctrl);
            }
        }


        public object[] Controls(object control, string baseName)
        {
            Form ctrl = (Form)control;
            // Copies only the form's direct children into an object array, as the interface
            // requires.
            object[] ctrls = new object[ctrl.Controls.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = ctrl.Controls[i];
            }

            return ctrls;
        }


        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Form ctrl = (Form)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + ctrl.Name + ".Text", ctrl.Text),
                new LanguageItem(baseName + "." + ctrl.Name + ".Font", ctrl.Font),
            };
        }


        public string Name(object control)
        {
            Form ctrl = (Form)control;
            return ctrl.Name;
        }


        /// <summary>
        /// Unlike the list, combo box and tree wrappers, this returns true.
        /// </summary>
        public bool ExtendBaseName() { return true; }
    }
}
