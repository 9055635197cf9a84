/*
 * Exposes an AntdUI ColorPicker's Text to MultiLanguageManager. LanguageItems lists the text with
 * its key, Change swaps it for the GetText result, and Controls copies the direct children into a
 * new object array.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualColorPicker : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ColorPicker colorPicker = (ColorPicker)control;
            // Assignment happens only on a non-null lookup result; otherwise, the picker's Text is
            // left as is.
            string text = MultiLanguageManager.GetText(colorPicker.Text); if (text != null) colorPicker.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            ColorPicker colorPicker = (ColorPicker)control;
            // The array is sized to Controls.Count and filled by index, so it mirrors the child
            // order and is empty for a picker without children.
            object[] controls = new object[colorPicker.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = colorPicker.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ColorPicker colorPicker = (ColorPicker)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + colorPicker.Name + ".Text", colorPicker.Text)
            };
        }
        public string Name(object control)
        {
            ColorPicker colorPicker = (ColorPicker)control;
            return colorPicker.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
