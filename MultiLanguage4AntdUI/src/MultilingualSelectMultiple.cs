/*
 * Adapts an AntdUI SelectMultiple to IMultiLanguageControl. Both Text and PlaceholderText are
 * translated and exported, each under its own key.
 */
using MultiLanguage;
using System.Collections.Generic;

namespace MultiLanguage4AntdUI
{
    class MultilingualSelectMultiple : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            AntdUI.SelectMultiple myControl = (AntdUI.SelectMultiple)control;

            // The two lookups are independent: a null for one leaves only that property as it was.
            // The cast throws if the control is not a SelectMultiple.
            string text = MultiLanguageManager.GetText(myControl.Text);
            if (text != null) myControl.Text = text;

            text = MultiLanguageManager.GetText(myControl.PlaceholderText);
            if (text != null) myControl.PlaceholderText = text;
        }

        public object[] Controls(object control, string baseName)
        {
            AntdUI.SelectMultiple myControl = (AntdUI.SelectMultiple)control;

            // The children are copied into a new array; none gives an empty array.
            object[] ctrls = new object[myControl.Controls.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = myControl.Controls[i];
            }
            
            return ctrls;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.SelectMultiple myControl = (AntdUI.SelectMultiple)control;

            // Two entries per control, ending in ".Text" and ".PlaceholderText"; for example,
            // "FormMain.sel1.Text" and "FormMain.sel1.PlaceholderText".
            return new List<LanguageItem>
            {
                new LanguageItem(baseName+ "."+myControl.Name+".Text", myControl.Text),
                new LanguageItem(baseName+ "."+myControl.Name+".PlaceholderText", myControl.PlaceholderText),
            };
        }

        public string Name(object control)
        {
            AntdUI.SelectMultiple myControl = (AntdUI.SelectMultiple)control;
            return myControl.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
