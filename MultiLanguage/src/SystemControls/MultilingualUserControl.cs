/*
 * Adapts a UserControl: Change translates its Text and, when the manager's RightToLeft flag is
 * set, switches the control to right-to-left and passes it to UILayout.ControlReverse; Controls
 * returns its child controls.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualUserControl : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            UserControl userControl = (UserControl)control;
            string language = MultiLanguageManager.GetText(userControl.Text);
            if (language != null)
                userControl.Text = language;
            // Only the true case is handled; with the flag false the control's RightToLeft setting
            // and layout are left as they are.
            if (MultiLanguageManager.RightToLeft)
            {
                userControl.RightToLeft = RightToLeft.Yes;
                UILayout.ControlReverse(userControl);
            }
        }
        /// <summary>
        /// Copies the Controls collection in order into a new array; a user control with no
        /// children gives a zero-length array.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            UserControl userControl = (UserControl)control;
            object[] l = new object[userControl.Controls.Count];
            for (int i = 0; i < l.Length; i++)
            {
                l[i] = userControl.Controls[i];
            }
            return l;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            UserControl userControl = (UserControl)control;
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + userControl.Name + ".Text", userControl.Text)
            };
        }
        public string Name(object control)
        {
            UserControl userControl = (UserControl)control;
            return userControl.Name;
        }

        /// <summary>
        /// True here, unlike every other adapter in this folder, so per the interface contract the
        /// parent's name is prefixed to baseName for this control's children.
        /// </summary>
        public bool ExtendBaseName()
        {
            return true;
        }
    }
}
