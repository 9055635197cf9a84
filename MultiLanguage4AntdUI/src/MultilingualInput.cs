/*
 * Adapts an AntdUI Input to IMultiLanguageControl. Only PlaceholderText is translated and
 * exported, while the typed Text is left untouched.
 */
using MultiLanguage;
using System.Collections.Generic;

namespace MultiLanguage4AntdUI
{
    //-----------------------------多语言类--------------------------------------//

    class MultilingualInput : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            AntdUI.Input input = (AntdUI.Input)control;

            // PlaceholderText is itself the lookup key. A null result keeps the old placeholder,
            // and the cast throws if the control is not an Input.
            var text = MultiLanguageManager.GetText(input.PlaceholderText);
            if (text != null)
            {
                input.PlaceholderText = text;
            }
        }

        public object[] Controls(object control, string baseName)
        {
            AntdUI.Input input = (AntdUI.Input)control;

            // The children are copied into a new array in the same order, and an Input without
            // children gives an empty array.
            object[] ctrls = new object[input.Controls.Count];
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i] = input.Controls[i];
            }

            return ctrls;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            AntdUI.Input input = (AntdUI.Input)control;

            // The key ends in ".PlaceholderText"; for example, baseName "FormLogin" and Name
            // "txtUser" give "FormLogin.txtUser.PlaceholderText".
            return new List<LanguageItem>
            {
                new LanguageItem(baseName+ "."+input.Name+".PlaceholderText", input.PlaceholderText),
            };
        }

        public string Name(object control)
        {
            AntdUI.Input input = (AntdUI.Input)control;
            return input.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
