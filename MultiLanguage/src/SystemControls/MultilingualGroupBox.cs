/*
 * Translates a GroupBox caption and exposes the controls inside it. LanguageItems gives one key,
 * {baseName}.{Name}.Text, with the current caption. Change replaces the caption when GetText
 * returns non-null. Controls copies the box's direct child controls into an array in collection
 * order.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualGroupBox : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualGroupBox = (GroupBox)control;
            var result = MultiLanguageManager.GetText(MultilingualGroupBox.Text);
            if (result != null)
                MultilingualGroupBox.Text = result;
        }

        public object[] Controls(object control, string baseName)
        {
            var MultilingualGroupBox = (GroupBox)control;
            // An empty group box yields a zero-length array rather than null.
            var result = new object[MultilingualGroupBox.Controls.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = MultilingualGroupBox.Controls[i];
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualGroupBox = (GroupBox)control;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ MultilingualGroupBox.Name}.Text", MultilingualGroupBox.Text)
            };
        }

        public string Name(object control)
        {
            var MultilingualGroupBox = (GroupBox)control;
            return MultilingualGroupBox.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
