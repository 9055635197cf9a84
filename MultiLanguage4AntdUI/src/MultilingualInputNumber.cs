/*
 * Exposes an AntdUI InputNumber's Text for translation through IMultiLanguageControl.
 * LanguageItems records the current Text with its key, Change writes back whatever non-null string
 * GetText returns for that Text, and Controls returns the direct children.
 */
using AntdUI;
 using MultiLanguage;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage4AntdUI
{
    class MultilingualInputNumber : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            InputNumber inpNumber = (InputNumber)control;
            // The lookup argument is the control's current Text, whatever it holds at the moment.
            // Text changes only on a non-null result.
            string text = MultiLanguageManager.GetText(inpNumber.Text); if (text != null) inpNumber.Text = text;

        }
        public object[] Controls(object control, string baseName)
        {
            InputNumber inpNumber = (InputNumber)control;
            object[] controls = new object[inpNumber.Controls.Count];
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i] = inpNumber.Controls[i];
            }
            return controls;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            InputNumber inpNumber = (InputNumber)control;
            return new List<LanguageItem>
            {
                new LanguageItem(baseName + "." + inpNumber.Name + ".Text", inpNumber.Text)
            };
        }
        public string Name(object control)
        {
            InputNumber inpNumber = (InputNumber)control;
            return inpNumber.Name;
        }
        public bool ExtendBaseName() { return false; }
    }
}
