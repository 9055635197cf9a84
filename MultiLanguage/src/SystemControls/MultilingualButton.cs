/*
 * Translates a Button through its current Text and exports that Text under the key
 * baseName.ButtonName.Text. A button has no nested items, so Controls returns null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    internal class MultilingualButton : IMultiLanguageControl
    {
        /// <summary>
        /// The lookup key is the displayed text itself, not the key built by LanguageItems. A null
        /// result leaves Text untouched.
        /// </summary>
        public void Change(object control, string baseName)
        {
            Button button = (Button)control;
            string str = MultiLanguageManager.GetText(button.Text);
            if (str != null)
                button.Text = str;
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            Button button = (Button)control;
            List<LanguageItem> items = new List<LanguageItem>{
                new LanguageItem(baseName+"."+button.Name+".Text", button.Text)
            };
            return items;
        }

        public string Name(object control)
        {
            Button button = (Button)control;
            return button.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
