/*
 * Adapts an AntdUI Dropdown to IMultiLanguageControl; only its Text is exported and translated.
 */
using MultiLanguage;
using System.Collections.Generic;

namespace MultiLanguage4AntdUI
{
    class MultilingualDropdown : IMultiLanguageControl
    {
        /// <summary>
        /// The cast throws InvalidCastException if a control of another type is passed in. The
        /// current Text is the lookup key, and a null from GetText leaves the text as it is.
        /// </summary>
        public void Change(object control, string baseName)
        {
            AntdUI.Dropdown dropdown = (AntdUI.Dropdown)control;

            var text = MultiLanguageManager.GetText(dropdown.Text);
            if (text != null)
            {
                dropdown.Text = text;
            }
        }

        /// <summary>
        /// Copies the children into a new array, so an empty control yields an empty array and
        /// later changes to Controls do not affect it.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            AntdUI.Dropdown dropdown = (AntdUI.Dropdown)control;

            object[] ctrls = new object[dropdown.Controls.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = dropdown.Controls[i];
            }

            return ctrls;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.Dropdown dropdown = (AntdUI.Dropdown)control;

            // The key is baseName, the control's Name and the property joined by dots; for
            // example, "FormMain" and "dd1" give "FormMain.dd1.Text".
            return new List<LanguageItem>
            {
                new LanguageItem(baseName+ "."+dropdown.Name+".Text", dropdown.Text),
            };
        }

        public string Name(object control)
        {
            AntdUI.Dropdown dropdown = (AntdUI.Dropdown)control;
            return dropdown.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
