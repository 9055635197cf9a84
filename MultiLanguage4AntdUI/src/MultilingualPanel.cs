/*
 * Adapts an AntdUI Panel to IMultiLanguageControl. It exports and translates the Panel's Text and
 * hands its children to the caller through Controls.
 */
using MultiLanguage;
using System.Collections.Generic;

namespace MultiLanguage4AntdUI
{
    class MultilingualPanel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            AntdUI.Panel myControl = (AntdUI.Panel)control;

            // The current Text is the lookup key; a null result keeps it. The cast throws if the
            // control is not a Panel.
            var text = MultiLanguageManager.GetText(myControl.Text);
            if (text != null)
            {
                myControl.Text = text;
            }
        }

        public object[] Controls(object control, string baseName)
        {
            AntdUI.Panel myControl = (AntdUI.Panel)control;

            // Copies the children one by one into a new array; a Panel with no children yields an
            // empty array.
            object[] ctrls = new object[myControl.Controls.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = myControl.Controls[i];
            }

            return ctrls;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.Panel myControl = (AntdUI.Panel)control;

            // The key is baseName, Name and "Text" joined by dots, for example
            // "FormMain.panel1.Text".
            return new List<LanguageItem>
            {
                new LanguageItem(baseName+ "."+myControl.Name+".Text", myControl.Text),
            };
        }

        public string Name(object control)
        {
            AntdUI.Panel myControl = (AntdUI.Panel)control;
            return myControl.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
